using System.Drawing;
using System.Windows.Forms;

namespace RalneMex
{
    public partial class MVFormDglNGewInitialConditions
    {
        private System.ComponentModel.IContainer components = null;

        private DataGridView dataGridView;
        private Button buttonCancel;
        private Button buttonOk;
        private Label labelInitialValuesText;
        private DataGridViewTextBoxColumn LabelColumn;
        private DataGridViewTextBoxColumn ValueColumn;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        private void InitializeComponent()
        {
            dataGridView = new DataGridView();
            LabelColumn = new DataGridViewTextBoxColumn();
            ValueColumn = new DataGridViewTextBoxColumn();
            buttonCancel = new Button();
            buttonOk = new Button();
            labelInitialValuesText = new Label();
            ((System.ComponentModel.ISupportInitialize)dataGridView).BeginInit();
            SuspendLayout();
            // 
            // dataGridView
            // 
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeColumns = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.Columns.AddRange(new DataGridViewColumn[] { LabelColumn, ValueColumn });
            dataGridView.GridColor = SystemColors.ActiveBorder;
            dataGridView.Location = new System.Drawing.Point(23, 34);
            dataGridView.Name = "dataGridView";
            dataGridView.RowTemplate.DefaultCellStyle.BackColor = Color.White;
            dataGridView.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.LightSteelBlue;
            dataGridView.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            dataGridView.RowTemplate.Height = 23;
            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView.Size = new System.Drawing.Size(260, 163);
            dataGridView.TabIndex = 2;
            // 
            // LabelColumn
            // 
            LabelColumn.HeaderText = "Funktion";
            LabelColumn.MaxInputLength = 64;
            LabelColumn.Name = "LabelColumn";
            LabelColumn.ReadOnly = true;
            LabelColumn.Resizable = DataGridViewTriState.False;
            LabelColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // ValueColumn
            // 
            ValueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ValueColumn.HeaderText = "Wert";
            ValueColumn.Name = "ValueColumn";
            ValueColumn.Resizable = DataGridViewTriState.False;
            ValueColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new System.Drawing.Point(38, 214);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(100, 23);
            buttonCancel.TabIndex = 3;
            buttonCancel.Text = "abbrechen";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonOk
            // 
            buttonOk.Location = new System.Drawing.Point(168, 214);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(100, 23);
            buttonOk.TabIndex = 4;
            buttonOk.Text = "ok";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // labelInitialValuesText
            // 
            labelInitialValuesText.AutoSize = true;
            labelInitialValuesText.Location = new System.Drawing.Point(23, 15);
            labelInitialValuesText.Name = "labelInitialValuesText";
            labelInitialValuesText.Size = new System.Drawing.Size(92, 13);
            labelInitialValuesText.TabIndex = 1;
            labelInitialValuesText.Text = "... an der Stelle x0";
            // 
            // MVFormDglNGewInitialConditions
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(306, 253);
            Controls.Add(labelInitialValuesText);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(dataGridView);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            KeyPreview = true;
            MaximumSize = new System.Drawing.Size(322, 292);
            MinimumSize = new System.Drawing.Size(322, 292);
            Name = "MVFormDglNGewInitialConditions";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Anfangsbedingungen";
            Load += MVFormDglNGewInitialConditions_Load;
            KeyDown += MVFormDglNGewInitialConditions_KeyDown;
            ((System.ComponentModel.ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
