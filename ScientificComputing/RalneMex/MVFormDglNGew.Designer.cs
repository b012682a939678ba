namespace RalneMex {
    partial class MVFormDglNGew {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MVFormDglNGew));
            textBoxSteps = new System.Windows.Forms.TextBox();
            labelSteps = new System.Windows.Forms.Label();
            buttonMethods = new System.Windows.Forms.Button();
            textBox_h = new System.Windows.Forms.TextBox();
            label_h = new System.Windows.Forms.Label();
            labelFunction = new System.Windows.Forms.Label();
            buttonGraphics = new System.Windows.Forms.Button();
            buttonCalculator = new System.Windows.Forms.Button();
            checkBoxVisible = new System.Windows.Forms.CheckBox();
            buttonOk = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            textBox_x0 = new System.Windows.Forms.TextBox();
            label_x0 = new System.Windows.Forms.Label();
            textBox_xmax = new System.Windows.Forms.TextBox();
            label_xmax = new System.Windows.Forms.Label();
            textBox_xmin = new System.Windows.Forms.TextBox();
            label_xmin = new System.Windows.Forms.Label();
            labelVariable = new System.Windows.Forms.Label();
            buttonDelete = new System.Windows.Forms.Button();
            buttonAdd = new System.Windows.Forms.Button();
            comboBoxName = new System.Windows.Forms.ComboBox();
            labelName = new System.Windows.Forms.Label();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            label_ys0 = new System.Windows.Forms.Label();
            label_orderN = new System.Windows.Forms.Label();
            textBoxOrderN = new System.Windows.Forms.TextBox();
            buttonInitialConditions = new System.Windows.Forms.Button();
            pictureBox2 = new System.Windows.Forms.PictureBox();
            textBoxFunctionYGreek = new MVTextBoxGreek();
            textBoxVariableXGreek = new MVTextBoxGreek();
            textBox_DglFctGreek = new MVTextBoxGreek();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox2).BeginInit();
            SuspendLayout();
            // 
            // textBoxSteps
            // 
            textBoxSteps.Enabled = false;
            textBoxSteps.Location = new System.Drawing.Point(101, 382);
            textBoxSteps.MaxLength = 64;
            textBoxSteps.Name = "textBoxSteps";
            textBoxSteps.Size = new System.Drawing.Size(108, 20);
            textBoxSteps.TabIndex = 15;
            // 
            // labelSteps
            // 
            labelSteps.AutoSize = true;
            labelSteps.Location = new System.Drawing.Point(28, 385);
            labelSteps.Name = "labelSteps";
            labelSteps.Size = new System.Drawing.Size(46, 13);
            labelSteps.TabIndex = 14;
            labelSteps.Text = "Schritte:";
            // 
            // buttonMethods
            // 
            buttonMethods.Location = new System.Drawing.Point(69, 450);
            buttonMethods.Name = "buttonMethods";
            buttonMethods.Size = new System.Drawing.Size(110, 23);
            buttonMethods.TabIndex = 23;
            buttonMethods.Text = "Verfahren...";
            buttonMethods.UseVisualStyleBackColor = true;
            buttonMethods.Click += buttonMethods_Click;
            // 
            // textBox_h
            // 
            textBox_h.Location = new System.Drawing.Point(101, 356);
            textBox_h.MaxLength = 64;
            textBox_h.Name = "textBox_h";
            textBox_h.Size = new System.Drawing.Size(108, 20);
            textBox_h.TabIndex = 13;
            textBox_h.TextChanged += textBoxXMinXMaxHOrX0_TextChanged;
            // 
            // label_h
            // 
            label_h.AutoSize = true;
            label_h.Location = new System.Drawing.Point(28, 359);
            label_h.Name = "label_h";
            label_h.Size = new System.Drawing.Size(16, 13);
            label_h.TabIndex = 12;
            label_h.Text = "h:";
            // 
            // labelFunction
            // 
            labelFunction.AutoSize = true;
            labelFunction.Location = new System.Drawing.Point(28, 129);
            labelFunction.Name = "labelFunction";
            labelFunction.Size = new System.Drawing.Size(59, 13);
            labelFunction.TabIndex = 3;
            labelFunction.Text = "Funktion y:";
            // 
            // buttonGraphics
            // 
            buttonGraphics.Location = new System.Drawing.Point(322, 450);
            buttonGraphics.Name = "buttonGraphics";
            buttonGraphics.Size = new System.Drawing.Size(110, 23);
            buttonGraphics.TabIndex = 25;
            buttonGraphics.Text = "in Grafiken...";
            buttonGraphics.UseVisualStyleBackColor = true;
            buttonGraphics.Click += buttonGraphics_Click;
            // 
            // buttonCalculator
            // 
            buttonCalculator.Location = new System.Drawing.Point(357, 302);
            buttonCalculator.Name = "buttonCalculator";
            buttonCalculator.Size = new System.Drawing.Size(75, 23);
            buttonCalculator.TabIndex = 16;
            buttonCalculator.Text = "Rechner...";
            buttonCalculator.UseVisualStyleBackColor = true;
            buttonCalculator.Click += buttonCalculator_Click;
            // 
            // checkBoxVisible
            // 
            checkBoxVisible.AutoSize = true;
            checkBoxVisible.Checked = true;
            checkBoxVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxVisible.Location = new System.Drawing.Point(322, 427);
            checkBoxVisible.Name = "checkBoxVisible";
            checkBoxVisible.Size = new System.Drawing.Size(56, 17);
            checkBoxVisible.TabIndex = 24;
            checkBoxVisible.Text = "Visible";
            checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            buttonOk.Location = new System.Drawing.Point(307, 495);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(140, 23);
            buttonOk.TabIndex = 29;
            buttonOk.Text = "ok";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new System.Drawing.Point(54, 495);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(140, 23);
            buttonCancel.TabIndex = 28;
            buttonCancel.Text = "abbrechen";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // textBox_x0
            // 
            textBox_x0.Location = new System.Drawing.Point(345, 356);
            textBox_x0.MaxLength = 64;
            textBox_x0.Name = "textBox_x0";
            textBox_x0.Size = new System.Drawing.Size(87, 20);
            textBox_x0.TabIndex = 20;
            textBox_x0.TextChanged += textBoxXMinXMaxHOrX0_TextChanged;
            // 
            // label_x0
            // 
            label_x0.AutoSize = true;
            label_x0.Location = new System.Drawing.Point(277, 359);
            label_x0.Name = "label_x0";
            label_x0.Size = new System.Drawing.Size(21, 13);
            label_x0.TabIndex = 19;
            label_x0.Text = "x0:";
            // 
            // textBox_xmax
            // 
            textBox_xmax.Location = new System.Drawing.Point(101, 330);
            textBox_xmax.MaxLength = 64;
            textBox_xmax.Name = "textBox_xmax";
            textBox_xmax.Size = new System.Drawing.Size(108, 20);
            textBox_xmax.TabIndex = 11;
            textBox_xmax.TextChanged += textBoxXMinXMaxHOrX0_TextChanged;
            // 
            // label_xmax
            // 
            label_xmax.AutoSize = true;
            label_xmax.Location = new System.Drawing.Point(28, 333);
            label_xmax.Name = "label_xmax";
            label_xmax.Size = new System.Drawing.Size(40, 13);
            label_xmax.TabIndex = 10;
            label_xmax.Text = "x_max:";
            // 
            // textBox_xmin
            // 
            textBox_xmin.Location = new System.Drawing.Point(101, 304);
            textBox_xmin.MaxLength = 64;
            textBox_xmin.Name = "textBox_xmin";
            textBox_xmin.Size = new System.Drawing.Size(108, 20);
            textBox_xmin.TabIndex = 9;
            textBox_xmin.TextChanged += textBoxXMinXMaxHOrX0_TextChanged;
            // 
            // label_xmin
            // 
            label_xmin.AutoSize = true;
            label_xmin.Location = new System.Drawing.Point(28, 307);
            label_xmin.Name = "label_xmin";
            label_xmin.Size = new System.Drawing.Size(37, 13);
            label_xmin.TabIndex = 8;
            label_xmin.Text = "x_min:";
            // 
            // labelVariable
            // 
            labelVariable.AutoSize = true;
            labelVariable.Location = new System.Drawing.Point(28, 158);
            labelVariable.Name = "labelVariable";
            labelVariable.Size = new System.Drawing.Size(56, 13);
            labelVariable.TabIndex = 5;
            labelVariable.Text = "Variable x:";
            // 
            // buttonDelete
            // 
            buttonDelete.Location = new System.Drawing.Point(372, 57);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.Size = new System.Drawing.Size(75, 23);
            buttonDelete.TabIndex = 27;
            buttonDelete.Text = "löschen";
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += buttonDelete_Click;
            // 
            // buttonAdd
            // 
            buttonAdd.Location = new System.Drawing.Point(372, 28);
            buttonAdd.Name = "buttonAdd";
            buttonAdd.Size = new System.Drawing.Size(75, 23);
            buttonAdd.TabIndex = 26;
            buttonAdd.Text = "setzen";
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += buttonAdd_Click;
            // 
            // comboBoxName
            // 
            comboBoxName.FormattingEnabled = true;
            comboBoxName.Location = new System.Drawing.Point(101, 28);
            comboBoxName.MaxLength = 48;
            comboBoxName.Name = "comboBoxName";
            comboBoxName.Size = new System.Drawing.Size(224, 21);
            comboBoxName.TabIndex = 2;
            comboBoxName.SelectedIndexChanged += comboBoxName_SelectedIndexChanged;
            // 
            // labelName
            // 
            labelName.AutoSize = true;
            labelName.Location = new System.Drawing.Point(28, 31);
            labelName.Name = "labelName";
            labelName.Size = new System.Drawing.Size(38, 13);
            labelName.TabIndex = 1;
            labelName.Text = "Name:";
            // 
            // pictureBox1
            // 
            pictureBox1.Image = (System.Drawing.Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new System.Drawing.Point(101, 77);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(224, 30);
            pictureBox1.TabIndex = 56;
            pictureBox1.TabStop = false;
            // 
            // label_ys0
            // 
            label_ys0.AutoSize = true;
            label_ys0.Location = new System.Drawing.Point(277, 385);
            label_ys0.Name = "label_ys0";
            label_ys0.Size = new System.Drawing.Size(32, 13);
            label_ys0.TabIndex = 21;
            label_ys0.Text = "y(x0):";
            // 
            // label_orderN
            // 
            label_orderN.AutoSize = true;
            label_orderN.Location = new System.Drawing.Point(277, 332);
            label_orderN.Name = "label_orderN";
            label_orderN.Size = new System.Drawing.Size(60, 13);
            label_orderN.TabIndex = 17;
            label_orderN.Text = "Ordnung n:";
            // 
            // textBoxOrderN
            // 
            textBoxOrderN.Location = new System.Drawing.Point(345, 329);
            textBoxOrderN.MaxLength = 64;
            textBoxOrderN.Name = "textBoxOrderN";
            textBoxOrderN.Size = new System.Drawing.Size(87, 20);
            textBoxOrderN.TabIndex = 18;
            // 
            // buttonInitialConditions
            // 
            buttonInitialConditions.Location = new System.Drawing.Point(345, 380);
            buttonInitialConditions.Name = "buttonInitialConditions";
            buttonInitialConditions.Size = new System.Drawing.Size(87, 23);
            buttonInitialConditions.TabIndex = 22;
            buttonInitialConditions.Text = "Anfangsbed.";
            buttonInitialConditions.UseVisualStyleBackColor = true;
            buttonInitialConditions.Click += buttonInitialConditions_Click;
            // 
            // pictureBox2
            // 
            pictureBox2.Image = (System.Drawing.Image)resources.GetObject("pictureBox2.Image");
            pictureBox2.Location = new System.Drawing.Point(31, 197);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new System.Drawing.Size(56, 25);
            pictureBox2.TabIndex = 68;
            pictureBox2.TabStop = false;
            // 
            // textBoxFunctionYGreek
            // 
            textBoxFunctionYGreek.AcceptsReturn = false;
            textBoxFunctionYGreek.AcceptsTab = false;
            textBoxFunctionYGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            textBoxFunctionYGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            textBoxFunctionYGreek.IsReadOnly = false;
            textBoxFunctionYGreek.Location = new System.Drawing.Point(101, 124);
            textBoxFunctionYGreek.Margin = new System.Windows.Forms.Padding(0);
            textBoxFunctionYGreek.MaxLength = 32767;
            textBoxFunctionYGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            textBoxFunctionYGreek.Name = "textBoxFunctionYGreek";
            textBoxFunctionYGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            textBoxFunctionYGreek.Size = new System.Drawing.Size(148, 23);
            textBoxFunctionYGreek.TabIndex = 4;
            textBoxFunctionYGreek.WordWrap = false;
            // 
            // textBoxVariableXGreek
            // 
            textBoxVariableXGreek.AcceptsReturn = false;
            textBoxVariableXGreek.AcceptsTab = false;
            textBoxVariableXGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            textBoxVariableXGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            textBoxVariableXGreek.IsReadOnly = false;
            textBoxVariableXGreek.Location = new System.Drawing.Point(101, 153);
            textBoxVariableXGreek.Margin = new System.Windows.Forms.Padding(0);
            textBoxVariableXGreek.MaxLength = 32767;
            textBoxVariableXGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            textBoxVariableXGreek.Name = "textBoxVariableXGreek";
            textBoxVariableXGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            textBoxVariableXGreek.Size = new System.Drawing.Size(148, 23);
            textBoxVariableXGreek.TabIndex = 6;
            textBoxVariableXGreek.WordWrap = false;
            // 
            // textBox_DglFctGreek
            // 
            textBox_DglFctGreek.AcceptsReturn = false;
            textBox_DglFctGreek.AcceptsTab = false;
            textBox_DglFctGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            textBox_DglFctGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            textBox_DglFctGreek.IsReadOnly = false;
            textBox_DglFctGreek.Location = new System.Drawing.Point(101, 196);
            textBox_DglFctGreek.Margin = new System.Windows.Forms.Padding(0);
            textBox_DglFctGreek.MaxLength = 32767;
            textBox_DglFctGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            textBox_DglFctGreek.Name = "textBox_DglFctGreek";
            textBox_DglFctGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            textBox_DglFctGreek.Size = new System.Drawing.Size(346, 89);
            textBox_DglFctGreek.TabIndex = 7;
            textBox_DglFctGreek.WordWrap = false;
            // 
            // MVFormDglNGew
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(487, 545);
            Controls.Add(textBox_DglFctGreek);
            Controls.Add(textBoxVariableXGreek);
            Controls.Add(textBoxFunctionYGreek);
            Controls.Add(pictureBox2);
            Controls.Add(buttonInitialConditions);
            Controls.Add(textBoxOrderN);
            Controls.Add(label_orderN);
            Controls.Add(label_ys0);
            Controls.Add(pictureBox1);
            Controls.Add(textBoxSteps);
            Controls.Add(labelSteps);
            Controls.Add(buttonMethods);
            Controls.Add(textBox_h);
            Controls.Add(label_h);
            Controls.Add(labelFunction);
            Controls.Add(buttonGraphics);
            Controls.Add(buttonCalculator);
            Controls.Add(checkBoxVisible);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(textBox_x0);
            Controls.Add(label_x0);
            Controls.Add(textBox_xmax);
            Controls.Add(label_xmax);
            Controls.Add(textBox_xmin);
            Controls.Add(label_xmin);
            Controls.Add(labelVariable);
            Controls.Add(buttonDelete);
            Controls.Add(buttonAdd);
            Controls.Add(comboBoxName);
            Controls.Add(labelName);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            KeyPreview = true;
            MaximumSize = new System.Drawing.Size(503, 584);
            MinimumSize = new System.Drawing.Size(503, 584);
            Name = "MVFormDglNGew";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Gewöhnliche Dgl. n-ter Ordnung";
            KeyDown += RalneMexNGewForm_KeyDown;
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox2).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.TextBox textBoxSteps;
        private System.Windows.Forms.Label labelSteps;
        private System.Windows.Forms.Button buttonMethods;
        private System.Windows.Forms.TextBox textBox_h;
        private System.Windows.Forms.Label label_h;
        private System.Windows.Forms.Label labelFunction;
        private System.Windows.Forms.Button buttonGraphics;
        private System.Windows.Forms.Button buttonCalculator;
        private System.Windows.Forms.CheckBox checkBoxVisible;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TextBox textBox_x0;
        private System.Windows.Forms.Label label_x0;
        private System.Windows.Forms.TextBox textBox_xmax;
        private System.Windows.Forms.Label label_xmax;
        private System.Windows.Forms.TextBox textBox_xmin;
        private System.Windows.Forms.Label label_xmin;
        private System.Windows.Forms.Label labelVariable;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.ComboBox comboBoxName;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label_ys0;
        private System.Windows.Forms.Label label_orderN;
        private System.Windows.Forms.TextBox textBoxOrderN;
        private System.Windows.Forms.Button buttonInitialConditions;
        private System.Windows.Forms.PictureBox pictureBox2;
        private MVTextBoxGreek textBoxFunctionYGreek;
        private MVTextBoxGreek textBoxVariableXGreek;
        private MVTextBoxGreek textBox_DglFctGreek;
    }
}
