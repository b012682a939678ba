namespace RalneMex
{
    partial class MVFormFunction
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            labelName = new System.Windows.Forms.Label();
            comboBoxName = new System.Windows.Forms.ComboBox();
            labelFct = new System.Windows.Forms.Label();
            buttonAdd = new System.Windows.Forms.Button();
            buttonDelete = new System.Windows.Forms.Button();
            labelVariable = new System.Windows.Forms.Label();
            labelMin = new System.Windows.Forms.Label();
            textBoxMin = new System.Windows.Forms.TextBox();
            labelMax = new System.Windows.Forms.Label();
            textBoxMax = new System.Windows.Forms.TextBox();
            labelSteps = new System.Windows.Forms.Label();
            textBoxSteps = new System.Windows.Forms.TextBox();
            buttonCancel = new System.Windows.Forms.Button();
            buttonOk = new System.Windows.Forms.Button();
            checkBoxVisible = new System.Windows.Forms.CheckBox();
            buttonCalculator = new System.Windows.Forms.Button();
            buttonGraphics = new System.Windows.Forms.Button();
            textBoxFctGreek = new MVTextBoxGreek();
            textBoxVariableGreek = new MVTextBoxGreek();
            SuspendLayout();
            // 
            // labelName
            // 
            labelName.AutoSize = true;
            labelName.Location = new System.Drawing.Point(32, 32);
            labelName.Name = "labelName";
            labelName.Size = new System.Drawing.Size(38, 13);
            labelName.TabIndex = 0;
            labelName.Text = "Name:";
            // 
            // comboBoxName
            // 
            comboBoxName.FormattingEnabled = true;
            comboBoxName.Location = new System.Drawing.Point(97, 29);
            comboBoxName.MaxLength = 48;
            comboBoxName.Name = "comboBoxName";
            comboBoxName.Size = new System.Drawing.Size(171, 21);
            comboBoxName.TabIndex = 1;
            comboBoxName.SelectedIndexChanged += comboBoxName_SelectedIndexChanged;
            // 
            // labelFct
            // 
            labelFct.AutoSize = true;
            labelFct.Location = new System.Drawing.Point(32, 112);
            labelFct.Name = "labelFct";
            labelFct.Size = new System.Drawing.Size(36, 13);
            labelFct.TabIndex = 2;
            labelFct.Text = "f( x ) =";
            // 
            // buttonAdd
            // 
            buttonAdd.Location = new System.Drawing.Point(300, 29);
            buttonAdd.Name = "buttonAdd";
            buttonAdd.Size = new System.Drawing.Size(90, 23);
            buttonAdd.TabIndex = 11;
            buttonAdd.Text = "setzen";
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += buttonAdd_Click;
            // 
            // buttonDelete
            // 
            buttonDelete.Location = new System.Drawing.Point(300, 58);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.Size = new System.Drawing.Size(90, 23);
            buttonDelete.TabIndex = 12;
            buttonDelete.Text = "löschen";
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += buttonDelete_Click;
            // 
            // labelVariable
            // 
            labelVariable.AutoSize = true;
            labelVariable.Location = new System.Drawing.Point(32, 258);
            labelVariable.Name = "labelVariable";
            labelVariable.Size = new System.Drawing.Size(48, 13);
            labelVariable.TabIndex = 6;
            labelVariable.Text = "Variable:";
            // 
            // labelMin
            // 
            labelMin.AutoSize = true;
            labelMin.Location = new System.Drawing.Point(32, 298);
            labelMin.Name = "labelMin";
            labelMin.Size = new System.Drawing.Size(26, 13);
            labelMin.TabIndex = 8;
            labelMin.Text = "min:";
            // 
            // textBoxMin
            // 
            textBoxMin.Location = new System.Drawing.Point(97, 295);
            textBoxMin.MaxLength = 64;
            textBoxMin.Name = "textBoxMin";
            textBoxMin.Size = new System.Drawing.Size(93, 20);
            textBoxMin.TabIndex = 5;
            // 
            // labelMax
            // 
            labelMax.AutoSize = true;
            labelMax.Location = new System.Drawing.Point(32, 338);
            labelMax.Name = "labelMax";
            labelMax.Size = new System.Drawing.Size(29, 13);
            labelMax.TabIndex = 10;
            labelMax.Text = "max:";
            // 
            // textBoxMax
            // 
            textBoxMax.Location = new System.Drawing.Point(97, 335);
            textBoxMax.MaxLength = 64;
            textBoxMax.Name = "textBoxMax";
            textBoxMax.Size = new System.Drawing.Size(93, 20);
            textBoxMax.TabIndex = 6;
            // 
            // labelSteps
            // 
            labelSteps.AutoSize = true;
            labelSteps.Location = new System.Drawing.Point(239, 298);
            labelSteps.Name = "labelSteps";
            labelSteps.Size = new System.Drawing.Size(46, 13);
            labelSteps.TabIndex = 12;
            labelSteps.Text = "Schritte:";
            // 
            // textBoxSteps
            // 
            textBoxSteps.Location = new System.Drawing.Point(300, 295);
            textBoxSteps.MaxLength = 64;
            textBoxSteps.Name = "textBoxSteps";
            textBoxSteps.Size = new System.Drawing.Size(90, 20);
            textBoxSteps.TabIndex = 8;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new System.Drawing.Point(75, 384);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(125, 23);
            buttonCancel.TabIndex = 13;
            buttonCancel.Text = "abbrechen";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonOk
            // 
            buttonOk.Location = new System.Drawing.Point(275, 384);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(125, 23);
            buttonOk.TabIndex = 14;
            buttonOk.Text = "ok";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // checkBoxVisible
            // 
            checkBoxVisible.AutoSize = true;
            checkBoxVisible.Checked = true;
            checkBoxVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxVisible.Location = new System.Drawing.Point(242, 339);
            checkBoxVisible.Name = "checkBoxVisible";
            checkBoxVisible.Size = new System.Drawing.Size(56, 17);
            checkBoxVisible.TabIndex = 9;
            checkBoxVisible.Text = "Visible";
            checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // buttonCalculator
            // 
            buttonCalculator.Location = new System.Drawing.Point(300, 253);
            buttonCalculator.Name = "buttonCalculator";
            buttonCalculator.Size = new System.Drawing.Size(90, 23);
            buttonCalculator.TabIndex = 7;
            buttonCalculator.Text = "Rechner...";
            buttonCalculator.UseVisualStyleBackColor = true;
            buttonCalculator.Click += buttonCalculator_Click;
            // 
            // buttonGraphics
            // 
            buttonGraphics.Location = new System.Drawing.Point(300, 335);
            buttonGraphics.Name = "buttonGraphics";
            buttonGraphics.Size = new System.Drawing.Size(90, 23);
            buttonGraphics.TabIndex = 10;
            buttonGraphics.Text = "in Grafiken...";
            buttonGraphics.UseVisualStyleBackColor = true;
            buttonGraphics.Click += buttonGraphics_Click;
            // 
            // textBoxFctGreek
            // 
            textBoxFctGreek.AcceptsReturn = false;
            textBoxFctGreek.AcceptsTab = false;
            textBoxFctGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            textBoxFctGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            textBoxFctGreek.IsReadOnly = false;
            textBoxFctGreek.Location = new System.Drawing.Point(97, 106);
            textBoxFctGreek.Margin = new System.Windows.Forms.Padding(0);
            textBoxFctGreek.MaxLength = 32767;
            textBoxFctGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            textBoxFctGreek.Name = "textBoxFctGreek";
            textBoxFctGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            textBoxFctGreek.Size = new System.Drawing.Size(323, 123);
            textBoxFctGreek.TabIndex = 3;
            textBoxFctGreek.WordWrap = false;
            // 
            // textBoxVariableGreek
            // 
            textBoxVariableGreek.AcceptsReturn = false;
            textBoxVariableGreek.AcceptsTab = false;
            textBoxVariableGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            textBoxVariableGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            textBoxVariableGreek.IsReadOnly = false;
            textBoxVariableGreek.Location = new System.Drawing.Point(97, 254);
            textBoxVariableGreek.Margin = new System.Windows.Forms.Padding(0);
            textBoxVariableGreek.MaxLength = 32767;
            textBoxVariableGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            textBoxVariableGreek.Name = "textBoxVariableGreek";
            textBoxVariableGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            textBoxVariableGreek.Size = new System.Drawing.Size(133, 23);
            textBoxVariableGreek.TabIndex = 7;
            textBoxVariableGreek.WordWrap = false;
            // 
            // MVFormFunction
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(467, 448);
            Controls.Add(textBoxVariableGreek);
            Controls.Add(textBoxFctGreek);
            Controls.Add(buttonGraphics);
            Controls.Add(buttonCalculator);
            Controls.Add(checkBoxVisible);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(textBoxSteps);
            Controls.Add(labelSteps);
            Controls.Add(textBoxMax);
            Controls.Add(labelMax);
            Controls.Add(textBoxMin);
            Controls.Add(labelMin);
            Controls.Add(labelVariable);
            Controls.Add(buttonDelete);
            Controls.Add(buttonAdd);
            Controls.Add(labelFct);
            Controls.Add(comboBoxName);
            Controls.Add(labelName);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            KeyPreview = true;
            MaximumSize = new System.Drawing.Size(483, 487);
            MinimumSize = new System.Drawing.Size(483, 487);
            Name = "MVFormFunction";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Funktionen";
            KeyDown += MVFunctionForm_KeyDown;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.ComboBox comboBoxName;
        private System.Windows.Forms.Label labelFct;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Label labelVariable;
        private System.Windows.Forms.Label labelMin;
        private System.Windows.Forms.TextBox textBoxMin;
        private System.Windows.Forms.Label labelMax;
        private System.Windows.Forms.TextBox textBoxMax;
        private System.Windows.Forms.Label labelSteps;
        private System.Windows.Forms.TextBox textBoxSteps;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.CheckBox checkBoxVisible;
        private System.Windows.Forms.Button buttonCalculator;
        private System.Windows.Forms.Button buttonGraphics;
        private MVTextBoxGreek textBoxFctGreek;
        private MVTextBoxGreek textBoxVariableGreek;
    }
}
