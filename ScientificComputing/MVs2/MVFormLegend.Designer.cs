using System.Resources;
using System.Windows.Forms;
using RalneMex;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;

namespace MVs2
{
    partial class MVFormLegend
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSet = new System.Windows.Forms.Button();
            this.comboBoxDataset = new System.Windows.Forms.ComboBox();
            this.comboBoxFct = new System.Windows.Forms.ComboBox();
            this.labelText = new System.Windows.Forms.Label();
            this.labelDataset = new System.Windows.Forms.Label();
            this.labelOr = new System.Windows.Forms.Label();
            this.labelFct = new System.Windows.Forms.Label();
            this.labelActive = new System.Windows.Forms.Label();
            this.textBoxText = new System.Windows.Forms.TextBox();
            this.checkBoxActive = new System.Windows.Forms.CheckBox();
            this.textBoxPosition = new System.Windows.Forms.TextBox();
            this.labelPosition = new System.Windows.Forms.Label();
            this.labelVisible = new System.Windows.Forms.Label();
            this.checkBoxLegendVisible = new System.Windows.Forms.CheckBox();
            this.labelFrame = new System.Windows.Forms.Label();
            this.checkBoxFrame = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(298, 343);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(160, 23);
            this.buttonOk.TabIndex = 11;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(67, 343);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(160, 23);
            this.buttonCancel.TabIndex = 10;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonSet
            // 
            this.buttonSet.Location = new System.Drawing.Point(396, 109);
            this.buttonSet.Name = "buttonSet";
            this.buttonSet.Size = new System.Drawing.Size(75, 56);
            this.buttonSet.TabIndex = 9;
            this.buttonSet.Text = "setzen";
            this.buttonSet.UseVisualStyleBackColor = true;
            this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
            // 
            // comboBoxDataset
            // 
            this.comboBoxDataset.FormattingEnabled = true;
            this.comboBoxDataset.Location = new System.Drawing.Point(151, 144);
            this.comboBoxDataset.MaxLength = 48;
            this.comboBoxDataset.Name = "comboBoxDataset";
            this.comboBoxDataset.Size = new System.Drawing.Size(198, 21);
            this.comboBoxDataset.TabIndex = 4;
            this.comboBoxDataset.SelectedIndexChanged += new System.EventHandler(this.comboBoxDs_SelectedIndexChanged);
            // 
            // comboBoxFct
            // 
            this.comboBoxFct.FormattingEnabled = true;
            this.comboBoxFct.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.comboBoxFct.Location = new System.Drawing.Point(151, 106);
            this.comboBoxFct.MaxLength = 48;
            this.comboBoxFct.Name = "comboBoxFct";
            this.comboBoxFct.Size = new System.Drawing.Size(198, 21);
            this.comboBoxFct.TabIndex = 3;
            this.comboBoxFct.SelectedIndexChanged += new System.EventHandler(this.comboBoxFct_SelectedIndexChanged);
            // 
            // labelText
            // 
            this.labelText.AutoSize = true;
            this.labelText.Location = new System.Drawing.Point(9, 58);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(31, 13);
            this.labelText.TabIndex = 20;
            this.labelText.Text = "Text:";
            // 
            // labelDataset
            // 
            this.labelDataset.AutoSize = true;
            this.labelDataset.Location = new System.Drawing.Point(58, 147);
            this.labelDataset.Name = "labelDataset";
            this.labelDataset.Size = new System.Drawing.Size(62, 13);
            this.labelDataset.TabIndex = 18;
            this.labelDataset.Text = "Datenreihe:";
            // 
            // labelOr
            // 
            this.labelOr.AutoSize = true;
            this.labelOr.Location = new System.Drawing.Point(117, 129);
            this.labelOr.Name = "labelOr";
            this.labelOr.Size = new System.Drawing.Size(28, 13);
            this.labelOr.TabIndex = 17;
            this.labelOr.Text = "oder";
            // 
            // labelFct
            // 
            this.labelFct.AutoSize = true;
            this.labelFct.Location = new System.Drawing.Point(58, 109);
            this.labelFct.Name = "labelFct";
            this.labelFct.Size = new System.Drawing.Size(51, 13);
            this.labelFct.TabIndex = 16;
            this.labelFct.Text = "Funktion:";
            // 
            // labelActive
            // 
            this.labelActive.AutoSize = true;
            this.labelActive.Location = new System.Drawing.Point(9, 28);
            this.labelActive.Name = "labelActive";
            this.labelActive.Size = new System.Drawing.Size(33, 13);
            this.labelActive.TabIndex = 19;
            this.labelActive.Text = "aktiv:";
            // 
            // textBoxText
            // 
            this.textBoxText.Location = new System.Drawing.Point(102, 55);
            this.textBoxText.MaxLength = 32;
            this.textBoxText.Name = "textBoxText";
            this.textBoxText.Size = new System.Drawing.Size(121, 20);
            this.textBoxText.TabIndex = 7;
            // 
            // checkBoxActive
            // 
            this.checkBoxActive.AutoSize = true;
            this.checkBoxActive.Location = new System.Drawing.Point(102, 28);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.Size = new System.Drawing.Size(15, 14);
            this.checkBoxActive.TabIndex = 6;
            this.checkBoxActive.UseVisualStyleBackColor = true;
            // 
            // textBoxPosition
            // 
            this.textBoxPosition.Location = new System.Drawing.Point(102, 85);
            this.textBoxPosition.MaxLength = 3;
            this.textBoxPosition.Name = "textBoxPosition";
            this.textBoxPosition.Size = new System.Drawing.Size(58, 20);
            this.textBoxPosition.TabIndex = 8;
            // 
            // labelPosition
            // 
            this.labelPosition.AutoSize = true;
            this.labelPosition.Location = new System.Drawing.Point(9, 88);
            this.labelPosition.Name = "labelPosition";
            this.labelPosition.Size = new System.Drawing.Size(47, 13);
            this.labelPosition.TabIndex = 34;
            this.labelPosition.Text = "Position:";
            // 
            // labelVisible
            // 
            this.labelVisible.AutoSize = true;
            this.labelVisible.Location = new System.Drawing.Point(58, 32);
            this.labelVisible.Name = "labelVisible";
            this.labelVisible.Size = new System.Drawing.Size(92, 13);
            this.labelVisible.TabIndex = 35;
            this.labelVisible.Text = "Legende sichtbar:";
            // 
            // checkBoxLegendVisible
            // 
            this.checkBoxLegendVisible.AutoSize = true;
            this.checkBoxLegendVisible.Location = new System.Drawing.Point(151, 32);
            this.checkBoxLegendVisible.Name = "checkBoxLegendVisible";
            this.checkBoxLegendVisible.Size = new System.Drawing.Size(15, 14);
            this.checkBoxLegendVisible.TabIndex = 1;
            this.checkBoxLegendVisible.UseVisualStyleBackColor = true;
            // 
            // labelFrame
            // 
            this.labelFrame.AutoSize = true;
            this.labelFrame.Location = new System.Drawing.Point(58, 62);
            this.labelFrame.Name = "labelFrame";
            this.labelFrame.Size = new System.Drawing.Size(50, 13);
            this.labelFrame.TabIndex = 36;
            this.labelFrame.Text = "Rahmen:";
            // 
            // checkBoxFrame
            // 
            this.checkBoxFrame.AutoSize = true;
            this.checkBoxFrame.Location = new System.Drawing.Point(151, 62);
            this.checkBoxFrame.Name = "checkBoxFrame";
            this.checkBoxFrame.Size = new System.Drawing.Size(15, 14);
            this.checkBoxFrame.TabIndex = 2;
            this.checkBoxFrame.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBoxText);
            this.groupBox1.Controls.Add(this.labelActive);
            this.groupBox1.Controls.Add(this.labelText);
            this.groupBox1.Controls.Add(this.checkBoxActive);
            this.groupBox1.Controls.Add(this.labelPosition);
            this.groupBox1.Controls.Add(this.textBoxPosition);
            this.groupBox1.Location = new System.Drawing.Point(51, 191);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(298, 127);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Legendeneintrag";
            // 
            // MVFormLegend
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(529, 394);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.checkBoxFrame);
            this.Controls.Add(this.labelFrame);
            this.Controls.Add(this.checkBoxLegendVisible);
            this.Controls.Add(this.labelVisible);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSet);
            this.Controls.Add(this.comboBoxDataset);
            this.Controls.Add(this.comboBoxFct);
            this.Controls.Add(this.labelDataset);
            this.Controls.Add(this.labelOr);
            this.Controls.Add(this.labelFct);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(545, 433);
            this.MinimumSize = new System.Drawing.Size(545, 433);
            this.Name = "MVLegendForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Legende";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVLegendForm_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private bool dialogDataChanged;
        private List<MVSinglePlot> localPlotList, pOrgPlotList;
        private MVSettings pOrgSettings;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonSet;
        private System.Windows.Forms.ComboBox comboBoxDataset;
        private System.Windows.Forms.ComboBox comboBoxFct;
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.Label labelDataset;
        private System.Windows.Forms.Label labelOr;
        private System.Windows.Forms.Label labelFct;
        private System.Windows.Forms.Label labelActive;
        private System.Windows.Forms.TextBox textBoxText;
        private System.Windows.Forms.CheckBox checkBoxActive;
        private System.Windows.Forms.TextBox textBoxPosition;
        private System.Windows.Forms.Label labelPosition;
        private System.Windows.Forms.Label labelVisible;
        private System.Windows.Forms.CheckBox checkBoxLegendVisible;
        private System.Windows.Forms.Label labelFrame;
        private System.Windows.Forms.CheckBox checkBoxFrame;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
