namespace RalneMex {
    partial class MVFormGraphicsAdmin {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.dataGridViewPlots = new System.Windows.Forms.DataGridView();
            this.ColumnCheckBox = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnGraphicsName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonInsert = new System.Windows.Forms.Button();
            this.dataGridViewGraphics = new System.Windows.Forms.DataGridView();
            this.GraphicPage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonMoveDownGraphics = new System.Windows.Forms.Button();
            this.buttonMoveUpGraphics = new System.Windows.Forms.Button();
            this.labelTabelleGraphics = new System.Windows.Forms.Label();
            this.labelTabellePlots = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPlots)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGraphics)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewPlots
            // 
            this.dataGridViewPlots.AllowUserToAddRows = false;
            this.dataGridViewPlots.AllowUserToDeleteRows = false;
            this.dataGridViewPlots.AllowUserToResizeColumns = false;
            this.dataGridViewPlots.AllowUserToResizeRows = false;
            this.dataGridViewPlots.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewPlots.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnCheckBox,
            this.ColumnGraphicsName});
            this.dataGridViewPlots.GridColor = System.Drawing.SystemColors.ActiveBorder;
            this.dataGridViewPlots.Location = new System.Drawing.Point(416, 53);
            this.dataGridViewPlots.MultiSelect = false;
            this.dataGridViewPlots.Name = "dataGridViewPlots";
            this.dataGridViewPlots.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewPlots.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewPlots.RowTemplate.Height = 19;
            this.dataGridViewPlots.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewPlots.Size = new System.Drawing.Size(350, 270);
            this.dataGridViewPlots.TabIndex = 8;
            this.dataGridViewPlots.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewPlots_CellMouseDown);
            // 
            // ColumnCheckBox
            // 
            this.ColumnCheckBox.FillWeight = 47.71574F;
            this.ColumnCheckBox.HeaderText = "Anzeige";
            this.ColumnCheckBox.MinimumWidth = 55;
            this.ColumnCheckBox.Name = "ColumnCheckBox";
            this.ColumnCheckBox.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnCheckBox.Width = 76;
            // 
            // ColumnGraphicsName
            // 
            this.ColumnGraphicsName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnGraphicsName.FillWeight = 152.2843F;
            this.ColumnGraphicsName.HeaderText = "... der Plots";
            this.ColumnGraphicsName.MaxInputLength = 48;
            this.ColumnGraphicsName.MinimumWidth = 150;
            this.ColumnGraphicsName.Name = "ColumnGraphicsName";
            this.ColumnGraphicsName.ReadOnly = true;
            this.ColumnGraphicsName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnGraphicsName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(196, 403);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(150, 35);
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(416, 403);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(150, 35);
            this.buttonOk.TabIndex = 10;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(213, 341);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(110, 23);
            this.buttonDelete.TabIndex = 6;
            this.buttonDelete.Text = "löschen";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonInsert
            // 
            this.buttonInsert.Location = new System.Drawing.Point(44, 341);
            this.buttonInsert.Name = "buttonInsert";
            this.buttonInsert.Size = new System.Drawing.Size(110, 23);
            this.buttonInsert.TabIndex = 5;
            this.buttonInsert.Text = "einfügen";
            this.buttonInsert.UseVisualStyleBackColor = true;
            this.buttonInsert.Click += new System.EventHandler(this.buttonInsert_Click);
            // 
            // dataGridViewGraphics
            // 
            this.dataGridViewGraphics.AllowUserToAddRows = false;
            this.dataGridViewGraphics.AllowUserToDeleteRows = false;
            this.dataGridViewGraphics.AllowUserToResizeColumns = false;
            this.dataGridViewGraphics.AllowUserToResizeRows = false;
            this.dataGridViewGraphics.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewGraphics.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.GraphicPage});
            this.dataGridViewGraphics.GridColor = System.Drawing.SystemColors.ActiveBorder;
            this.dataGridViewGraphics.Location = new System.Drawing.Point(28, 53);
            this.dataGridViewGraphics.MultiSelect = false;
            this.dataGridViewGraphics.Name = "dataGridViewGraphics";
            this.dataGridViewGraphics.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewGraphics.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewGraphics.RowTemplate.Height = 19;
            this.dataGridViewGraphics.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewGraphics.Size = new System.Drawing.Size(318, 270);
            this.dataGridViewGraphics.TabIndex = 2;
            this.dataGridViewGraphics.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGraphics_CellEndEdit);
            this.dataGridViewGraphics.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewGraphics_CellMouseDown);
            this.dataGridViewGraphics.SelectionChanged += new System.EventHandler(this.dataGridViewGraphics_SelectionChanged);
            this.dataGridViewGraphics.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormGraphicsPlots_KeyDown);
            // 
            // GraphicPage
            // 
            this.GraphicPage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.GraphicPage.HeaderText = "Grafik-Seiten";
            this.GraphicPage.MaxInputLength = 48;
            this.GraphicPage.Name = "GraphicPage";
            this.GraphicPage.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.GraphicPage.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // buttonMoveDownGraphics
            // 
            this.buttonMoveDownGraphics.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonMoveDownGraphics.Location = new System.Drawing.Point(352, 193);
            this.buttonMoveDownGraphics.Name = "buttonMoveDownGraphics";
            this.buttonMoveDownGraphics.Size = new System.Drawing.Size(37, 30);
            this.buttonMoveDownGraphics.TabIndex = 4;
            this.buttonMoveDownGraphics.Text = "v";
            this.buttonMoveDownGraphics.UseVisualStyleBackColor = true;
            this.buttonMoveDownGraphics.Click += new System.EventHandler(this.buttonMoveGraphicsUpOrDown_Click);
            // 
            // buttonMoveUpGraphics
            // 
            this.buttonMoveUpGraphics.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonMoveUpGraphics.Location = new System.Drawing.Point(352, 145);
            this.buttonMoveUpGraphics.Name = "buttonMoveUpGraphics";
            this.buttonMoveUpGraphics.Size = new System.Drawing.Size(37, 30);
            this.buttonMoveUpGraphics.TabIndex = 3;
            this.buttonMoveUpGraphics.Text = "^";
            this.buttonMoveUpGraphics.UseVisualStyleBackColor = true;
            this.buttonMoveUpGraphics.Click += new System.EventHandler(this.buttonMoveGraphicsUpOrDown_Click);
            // 
            // labelTabelleGraphics
            // 
            this.labelTabelleGraphics.AutoSize = true;
            this.labelTabelleGraphics.Location = new System.Drawing.Point(25, 27);
            this.labelTabelleGraphics.Name = "labelTabelleGraphics";
            this.labelTabelleGraphics.Size = new System.Drawing.Size(106, 13);
            this.labelTabelleGraphics.TabIndex = 1;
            this.labelTabelleGraphics.Text = "Tabelle der Grafiken:";
            // 
            // labelTabellePlots
            // 
            this.labelTabellePlots.AutoSize = true;
            this.labelTabellePlots.Location = new System.Drawing.Point(413, 27);
            this.labelTabellePlots.Name = "labelTabellePlots";
            this.labelTabellePlots.Size = new System.Drawing.Size(89, 13);
            this.labelTabellePlots.TabIndex = 7;
            this.labelTabellePlots.Text = "Tabelle der Plots:";
            // 
            // MVFormGraphicsAdmin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(797, 467);
            this.Controls.Add(this.labelTabellePlots);
            this.Controls.Add(this.labelTabelleGraphics);
            this.Controls.Add(this.buttonMoveUpGraphics);
            this.Controls.Add(this.buttonMoveDownGraphics);
            this.Controls.Add(this.dataGridViewGraphics);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonInsert);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.dataGridViewPlots);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(813, 506);
            this.MinimumSize = new System.Drawing.Size(813, 506);
            this.Name = "MVFormGraphicsAdmin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Grafikseiten-Verwaltung";
            this.Load += new System.EventHandler(this.MVFormGraphicsAdmin_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormGraphicsPlots_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPlots)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGraphics)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.DataGridView dataGridViewPlots;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonInsert;
        private System.Windows.Forms.DataGridView dataGridViewGraphics;
        private System.Windows.Forms.Button buttonMoveDownGraphics;
        private System.Windows.Forms.Button buttonMoveUpGraphics;
        private System.Windows.Forms.Label labelTabelleGraphics;
        private System.Windows.Forms.Label labelTabellePlots;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnCheckBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGraphicsName;
        private System.Windows.Forms.DataGridViewTextBoxColumn GraphicPage;
    }
}
