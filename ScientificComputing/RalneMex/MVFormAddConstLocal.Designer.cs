namespace RalneMex
{
    partial class MVFormAddConstLocal
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.labelValue = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.mvTextBoxValueGreek = new MVTextBoxGreek();
            this.mvTextBoxNameGreek = new MVTextBoxGreek();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(43, 40);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // labelValue
            // 
            this.labelValue.AutoSize = true;
            this.labelValue.Location = new System.Drawing.Point(43, 74);
            this.labelValue.Name = "labelValue";
            this.labelValue.Size = new System.Drawing.Size(33, 13);
            this.labelValue.TabIndex = 1;
            this.labelValue.Text = "Wert:";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(46, 116);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(91, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(181, 116);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(91, 23);
            this.buttonOk.TabIndex = 5;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // mvTextBoxValueGreek
            // 
            this.mvTextBoxValueGreek.AcceptsReturn = false;
            this.mvTextBoxValueGreek.AcceptsTab = false;
            this.mvTextBoxValueGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.mvTextBoxValueGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.mvTextBoxValueGreek.IsReadOnly = false;
            this.mvTextBoxValueGreek.Location = new System.Drawing.Point(112, 70);
            this.mvTextBoxValueGreek.Margin = new System.Windows.Forms.Padding(0);
            this.mvTextBoxValueGreek.MaxLength = 32767;
            this.mvTextBoxValueGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            this.mvTextBoxValueGreek.Name = "mvTextBoxValueGreek";
            this.mvTextBoxValueGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.mvTextBoxValueGreek.Size = new System.Drawing.Size(160, 23);
            this.mvTextBoxValueGreek.TabIndex = 3;
            this.mvTextBoxValueGreek.WordWrap = false;
            // 
            // mvTextBoxNameGreek
            // 
            this.mvTextBoxNameGreek.AcceptsReturn = false;
            this.mvTextBoxNameGreek.AcceptsTab = false;
            this.mvTextBoxNameGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.mvTextBoxNameGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.mvTextBoxNameGreek.IsReadOnly = false;
            this.mvTextBoxNameGreek.Location = new System.Drawing.Point(112, 36);
            this.mvTextBoxNameGreek.Margin = new System.Windows.Forms.Padding(0);
            this.mvTextBoxNameGreek.MaxLength = 32767;
            this.mvTextBoxNameGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            this.mvTextBoxNameGreek.Name = "mvTextBoxNameGreek";
            this.mvTextBoxNameGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.mvTextBoxNameGreek.Size = new System.Drawing.Size(160, 23);
            this.mvTextBoxNameGreek.TabIndex = 2;
            this.mvTextBoxNameGreek.WordWrap = false;
            // 
            // MVFormAddConstLocal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 177);
            this.Controls.Add(this.mvTextBoxValueGreek);
            this.Controls.Add(this.mvTextBoxNameGreek);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.labelName);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(340, 216);
            this.MinimumSize = new System.Drawing.Size(340, 216);
            this.Name = "MVFormAddConstLocal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Konstanten definieren";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVAddConstForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelValue;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private MVTextBoxGreek mvTextBoxValueGreek;
        private MVTextBoxGreek mvTextBoxNameGreek;
    }
}
