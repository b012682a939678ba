namespace RalneMex
{
    partial class MVFormDgl2Gew
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            labelName = new System.Windows.Forms.Label();
            comboBoxName = new System.Windows.Forms.ComboBox();
            labelDglFct = new System.Windows.Forms.Label();
            buttonAdd = new System.Windows.Forms.Button();
            buttonDelete = new System.Windows.Forms.Button();
            labelVariable = new System.Windows.Forms.Label();
            labelXMin = new System.Windows.Forms.Label();
            textBox_xmin = new System.Windows.Forms.TextBox();
            labelXMax = new System.Windows.Forms.Label();
            textBox_xmax = new System.Windows.Forms.TextBox();
            labelX0 = new System.Windows.Forms.Label();
            textBox_x0 = new System.Windows.Forms.TextBox();
            buttonCancel = new System.Windows.Forms.Button();
            buttonOk = new System.Windows.Forms.Button();
            checkBoxVisible = new System.Windows.Forms.CheckBox();
            buttonCalculator = new System.Windows.Forms.Button();
            buttonGraphics = new System.Windows.Forms.Button();
            labelFunction = new System.Windows.Forms.Label();
            textBox_h = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            textBox_y0 = new System.Windows.Forms.TextBox();
            labelY0 = new System.Windows.Forms.Label();
            buttonMethods = new System.Windows.Forms.Button();
            textBox_yd0 = new System.Windows.Forms.TextBox();
            labelYd0 = new System.Windows.Forms.Label();
            textBoxSteps = new System.Windows.Forms.TextBox();
            labelSteps = new System.Windows.Forms.Label();
            textBoxDglFctGreek = new MVTextBoxGreek();
            textBoxFunctionYGreek = new MVTextBoxGreek();
            textBoxVariableXGreek = new MVTextBoxGreek();
            SuspendLayout();
            // 
            // labelName
            // 
            labelName.AutoSize = true;
            labelName.Location = new System.Drawing.Point(30, 32);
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
            comboBoxName.Size = new System.Drawing.Size(224, 21);
            comboBoxName.TabIndex = 1;
            comboBoxName.SelectedIndexChanged += comboBoxName_SelectedIndexChanged;
            // 
            // labelDglFct
            // 
            labelDglFct.AutoSize = true;
            labelDglFct.Location = new System.Drawing.Point(30, 113);
            labelDglFct.MaximumSize = new System.Drawing.Size(60, 0);
            labelDglFct.Name = "labelDglFct";
            labelDglFct.Size = new System.Drawing.Size(60, 26);
            labelDglFct.TabIndex = 2;
            labelDglFct.Text = "y''=f(x,y,y')=";
            // 
            // buttonAdd
            // 
            buttonAdd.Location = new System.Drawing.Point(368, 29);
            buttonAdd.Name = "buttonAdd";
            buttonAdd.Size = new System.Drawing.Size(75, 23);
            buttonAdd.TabIndex = 24;
            buttonAdd.Text = "setzen";
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += buttonAdd_Click;
            // 
            // buttonDelete
            // 
            buttonDelete.Location = new System.Drawing.Point(368, 58);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.Size = new System.Drawing.Size(75, 23);
            buttonDelete.TabIndex = 25;
            buttonDelete.Text = "löschen";
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += buttonDelete_Click;
            // 
            // labelVariable
            // 
            labelVariable.AutoSize = true;
            labelVariable.Location = new System.Drawing.Point(30, 248);
            labelVariable.Name = "labelVariable";
            labelVariable.Size = new System.Drawing.Size(56, 13);
            labelVariable.TabIndex = 6;
            labelVariable.Text = "Variable x:";
            // 
            // labelXMin
            // 
            labelXMin.AutoSize = true;
            labelXMin.Location = new System.Drawing.Point(30, 294);
            labelXMin.Name = "labelXMin";
            labelXMin.Size = new System.Drawing.Size(37, 13);
            labelXMin.TabIndex = 8;
            labelXMin.Text = "x_min:";
            // 
            // textBox_xmin
            // 
            textBox_xmin.Location = new System.Drawing.Point(97, 291);
            textBox_xmin.MaxLength = 64;
            textBox_xmin.Name = "textBox_xmin";
            textBox_xmin.Size = new System.Drawing.Size(108, 20);
            textBox_xmin.TabIndex = 9;
            textBox_xmin.TextChanged += textBoxXMinXMaxHOrX0_TextChanged;
            // 
            // labelXMax
            // 
            labelXMax.AutoSize = true;
            labelXMax.Location = new System.Drawing.Point(30, 326);
            labelXMax.Name = "labelXMax";
            labelXMax.Size = new System.Drawing.Size(40, 13);
            labelXMax.TabIndex = 10;
            labelXMax.Text = "x_max:";
            // 
            // textBox_xmax
            // 
            textBox_xmax.Location = new System.Drawing.Point(97, 323);
            textBox_xmax.MaxLength = 64;
            textBox_xmax.Name = "textBox_xmax";
            textBox_xmax.Size = new System.Drawing.Size(108, 20);
            textBox_xmax.TabIndex = 11;
            textBox_xmax.TextChanged += textBoxXMinXMaxHOrX0_TextChanged;
            // 
            // labelX0
            // 
            labelX0.AutoSize = true;
            labelX0.Location = new System.Drawing.Point(284, 295);
            labelX0.Name = "labelX0";
            labelX0.Size = new System.Drawing.Size(21, 13);
            labelX0.TabIndex = 15;
            labelX0.Text = "x0:";
            // 
            // textBox_x0
            // 
            textBox_x0.Location = new System.Drawing.Point(320, 291);
            textBox_x0.MaxLength = 64;
            textBox_x0.Name = "textBox_x0";
            textBox_x0.Size = new System.Drawing.Size(108, 20);
            textBox_x0.TabIndex = 16;
            textBox_x0.TextChanged += textBoxXMinXMaxHOrX0_TextChanged;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new System.Drawing.Point(50, 466);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(140, 23);
            buttonCancel.TabIndex = 26;
            buttonCancel.Text = "abbrechen";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonOk
            // 
            buttonOk.Location = new System.Drawing.Point(303, 466);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(140, 23);
            buttonOk.TabIndex = 27;
            buttonOk.Text = "ok";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // checkBoxVisible
            // 
            checkBoxVisible.AutoSize = true;
            checkBoxVisible.Checked = true;
            checkBoxVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxVisible.Location = new System.Drawing.Point(318, 398);
            checkBoxVisible.Name = "checkBoxVisible";
            checkBoxVisible.Size = new System.Drawing.Size(56, 17);
            checkBoxVisible.TabIndex = 22;
            checkBoxVisible.Text = "Visible";
            checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // buttonCalculator
            // 
            buttonCalculator.Location = new System.Drawing.Point(353, 242);
            buttonCalculator.Name = "buttonCalculator";
            buttonCalculator.Size = new System.Drawing.Size(75, 23);
            buttonCalculator.TabIndex = 14;
            buttonCalculator.Text = "Rechner...";
            buttonCalculator.UseVisualStyleBackColor = true;
            buttonCalculator.Click += buttonCalculator_Click;
            // 
            // buttonGraphics
            // 
            buttonGraphics.Location = new System.Drawing.Point(318, 421);
            buttonGraphics.Name = "buttonGraphics";
            buttonGraphics.Size = new System.Drawing.Size(110, 23);
            buttonGraphics.TabIndex = 23;
            buttonGraphics.Text = "in Grafiken...";
            buttonGraphics.UseVisualStyleBackColor = true;
            buttonGraphics.Click += buttonGraphics_Click;
            // 
            // labelFunction
            // 
            labelFunction.AutoSize = true;
            labelFunction.Location = new System.Drawing.Point(30, 215);
            labelFunction.Name = "labelFunction";
            labelFunction.Size = new System.Drawing.Size(59, 13);
            labelFunction.TabIndex = 4;
            labelFunction.Text = "Funktion y:";
            // 
            // textBox_h
            // 
            textBox_h.Location = new System.Drawing.Point(97, 355);
            textBox_h.MaxLength = 64;
            textBox_h.Name = "textBox_h";
            textBox_h.Size = new System.Drawing.Size(108, 20);
            textBox_h.TabIndex = 13;
            textBox_h.TextChanged += textBoxXMinXMaxHOrX0_TextChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(30, 358);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(16, 13);
            label1.TabIndex = 12;
            label1.Text = "h:";
            // 
            // textBox_y0
            // 
            textBox_y0.Location = new System.Drawing.Point(320, 323);
            textBox_y0.MaxLength = 64;
            textBox_y0.Name = "textBox_y0";
            textBox_y0.Size = new System.Drawing.Size(108, 20);
            textBox_y0.TabIndex = 18;
            // 
            // labelY0
            // 
            labelY0.AutoSize = true;
            labelY0.Location = new System.Drawing.Point(273, 327);
            labelY0.Name = "labelY0";
            labelY0.Size = new System.Drawing.Size(32, 13);
            labelY0.TabIndex = 17;
            labelY0.Text = "y(x0):";
            // 
            // buttonMethods
            // 
            buttonMethods.Location = new System.Drawing.Point(65, 421);
            buttonMethods.Name = "buttonMethods";
            buttonMethods.Size = new System.Drawing.Size(110, 23);
            buttonMethods.TabIndex = 21;
            buttonMethods.Text = "Verfahren...";
            buttonMethods.UseVisualStyleBackColor = true;
            buttonMethods.Click += buttonMethods_Click;
            // 
            // textBox_yd0
            // 
            textBox_yd0.Location = new System.Drawing.Point(320, 355);
            textBox_yd0.MaxLength = 64;
            textBox_yd0.Name = "textBox_yd0";
            textBox_yd0.Size = new System.Drawing.Size(108, 20);
            textBox_yd0.TabIndex = 19;
            // 
            // labelYd0
            // 
            labelYd0.AutoSize = true;
            labelYd0.Location = new System.Drawing.Point(270, 359);
            labelYd0.Name = "labelYd0";
            labelYd0.Size = new System.Drawing.Size(35, 13);
            labelYd0.TabIndex = 18;
            labelYd0.Text = "y'(x0):";
            // 
            // textBoxSteps
            // 
            textBoxSteps.Enabled = false;
            textBoxSteps.Location = new System.Drawing.Point(97, 387);
            textBoxSteps.MaxLength = 64;
            textBoxSteps.Name = "textBoxSteps";
            textBoxSteps.Size = new System.Drawing.Size(108, 20);
            textBoxSteps.TabIndex = 20;
            // 
            // labelSteps
            // 
            labelSteps.AutoSize = true;
            labelSteps.Location = new System.Drawing.Point(30, 390);
            labelSteps.Name = "labelSteps";
            labelSteps.Size = new System.Drawing.Size(46, 13);
            labelSteps.TabIndex = 19;
            labelSteps.Text = "Schritte:";
            // 
            // textBoxDglFctGreek
            // 
            textBoxDglFctGreek.AcceptsReturn = false;
            textBoxDglFctGreek.AcceptsTab = false;
            textBoxDglFctGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            textBoxDglFctGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            textBoxDglFctGreek.IsReadOnly = false;
            textBoxDglFctGreek.Location = new System.Drawing.Point(97, 107);
            textBoxDglFctGreek.Margin = new System.Windows.Forms.Padding(0);
            textBoxDglFctGreek.MaxLength = 32767;
            textBoxDglFctGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            textBoxDglFctGreek.Name = "textBoxDglFctGreek";
            textBoxDglFctGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            textBoxDglFctGreek.Size = new System.Drawing.Size(346, 86);
            textBoxDglFctGreek.TabIndex = 3;
            textBoxDglFctGreek.WordWrap = false;
            // 
            // textBoxFunctionYGreek
            // 
            textBoxFunctionYGreek.AcceptsReturn = false;
            textBoxFunctionYGreek.AcceptsTab = false;
            textBoxFunctionYGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            textBoxFunctionYGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            textBoxFunctionYGreek.IsReadOnly = false;
            textBoxFunctionYGreek.Location = new System.Drawing.Point(97, 210);
            textBoxFunctionYGreek.Margin = new System.Windows.Forms.Padding(0);
            textBoxFunctionYGreek.MaxLength = 32767;
            textBoxFunctionYGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            textBoxFunctionYGreek.Name = "textBoxFunctionYGreek";
            textBoxFunctionYGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            textBoxFunctionYGreek.Size = new System.Drawing.Size(148, 23);
            textBoxFunctionYGreek.TabIndex = 5;
            textBoxFunctionYGreek.WordWrap = false;
            // 
            // textBoxVariableXGreek
            // 
            textBoxVariableXGreek.AcceptsReturn = false;
            textBoxVariableXGreek.AcceptsTab = false;
            textBoxVariableXGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            textBoxVariableXGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            textBoxVariableXGreek.IsReadOnly = false;
            textBoxVariableXGreek.Location = new System.Drawing.Point(97, 243);
            textBoxVariableXGreek.Margin = new System.Windows.Forms.Padding(0);
            textBoxVariableXGreek.MaxLength = 32767;
            textBoxVariableXGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            textBoxVariableXGreek.Name = "textBoxVariableXGreek";
            textBoxVariableXGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            textBoxVariableXGreek.Size = new System.Drawing.Size(148, 23);
            textBoxVariableXGreek.TabIndex = 7;
            textBoxVariableXGreek.WordWrap = false;
            // 
            // MVFormDgl2Gew
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(487, 515);
            Controls.Add(textBoxVariableXGreek);
            Controls.Add(textBoxFunctionYGreek);
            Controls.Add(textBoxDglFctGreek);
            Controls.Add(textBox_yd0);
            Controls.Add(labelYd0);
            Controls.Add(textBoxSteps);
            Controls.Add(labelSteps);
            Controls.Add(buttonMethods);
            Controls.Add(textBox_y0);
            Controls.Add(labelY0);
            Controls.Add(textBox_h);
            Controls.Add(label1);
            Controls.Add(labelFunction);
            Controls.Add(buttonGraphics);
            Controls.Add(buttonCalculator);
            Controls.Add(checkBoxVisible);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(textBox_x0);
            Controls.Add(labelX0);
            Controls.Add(textBox_xmax);
            Controls.Add(labelXMax);
            Controls.Add(textBox_xmin);
            Controls.Add(labelXMin);
            Controls.Add(labelVariable);
            Controls.Add(buttonDelete);
            Controls.Add(buttonAdd);
            Controls.Add(labelDglFct);
            Controls.Add(comboBoxName);
            Controls.Add(labelName);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            KeyPreview = true;
            MaximumSize = new System.Drawing.Size(503, 554);
            MinimumSize = new System.Drawing.Size(503, 554);
            Name = "MVFormDgl2Gew";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Gewöhnliche Dgl. 2.Ordnung";
            KeyDown += RalneMex2GewForm_KeyDown;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.ComboBox comboBoxName;
        private System.Windows.Forms.Label labelDglFct;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Label labelVariable;
        private System.Windows.Forms.Label labelXMin;
        private System.Windows.Forms.TextBox textBox_xmin;
        private System.Windows.Forms.Label labelXMax;
        private System.Windows.Forms.TextBox textBox_xmax;
        private System.Windows.Forms.Label labelX0;
        private System.Windows.Forms.TextBox textBox_x0;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.CheckBox checkBoxVisible;
        private System.Windows.Forms.Button buttonCalculator;
        private System.Windows.Forms.Button buttonGraphics;
        private System.Windows.Forms.Label labelFunction;
        private System.Windows.Forms.TextBox textBox_h;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox_y0;
        private System.Windows.Forms.Label labelY0;
        private System.Windows.Forms.Button buttonMethods;
        private System.Windows.Forms.TextBox textBox_yd0;
        private System.Windows.Forms.Label labelYd0;
        private System.Windows.Forms.TextBox textBoxSteps;
        private System.Windows.Forms.Label labelSteps;
        private MVTextBoxGreek textBoxDglFctGreek;
        private MVTextBoxGreek textBoxFunctionYGreek;
        private MVTextBoxGreek textBoxVariableXGreek;
    }
}
