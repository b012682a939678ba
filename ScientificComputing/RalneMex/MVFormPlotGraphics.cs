/*
 * Shows a dialog that lets the user pick which graphics pages a named plot appears in, and writes
 * the choice back into a list the caller owns. The constructor keeps references to the caller's
 * graphics list and checked-names list, works on a copy of the names, and fills one grid row per
 * graphic. On OK, getData rebuilds the copy from the grid's checkboxes; if testForDataChanged
 * finds a difference, the caller's list is rewritten in place and DialogResult becomes OK. Cancel
 * and Escape close the dialog without touching the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RalneMex
{
    public class MVFormPlotGraphics : Form
    {
        #region Klasseninterne Variablen
        // interne Variablen
        string plotName;
        /// <summary>
        /// Shared with the caller and only read here; it supplies the rows in its own order.
        /// </summary>
        List<MVGraphics> pOrgGraphicsList;  // Liste mit den Ursprungsgrafiken (Referenz)
        /// <summary>
        /// Shared with the caller and changed in place on OK, which is how the result reaches the
        /// caller.
        /// </summary>
        List<string> pOrgCheckedGraphicsNamesList; // Liste mit den ausgewählten Ursprungsgrafiknamen (Referenz)
        /// <summary>
        /// Working copy that the grid is filled from and rebuilt into, so the caller's list changes
        /// only when OK finds a difference.
        /// </summary>
        List<string> localCheckedGraphicsNamesList;

        /// <summary>
        /// Column indexes must match the order of the AddRange call in InitializeComponent:
        /// checkbox first, then name.
        /// </summary>
        private const int Const_ColumnCheckBox = 0;
        private const int Const_ColumnGraphicName = 1;

        #endregion

        private System.ComponentModel.IContainer components = null;
        private DataGridView dataGridView;
        private Button buttonCancel;
        private Button buttonOk;
        private DataGridViewCheckBoxColumn ColumnCheckBox;
        private DataGridViewTextBoxColumn ColumnGraphicsName;

        /// <summary>
        /// Initialize the plot graphics dialog from outside
        /// </summary>
        /// <param name="pOGL">List<MVGraphics> all graphics</param>
        /// <param name="pName">name of the plot</param>
        /// <param name="pOCGNL">List<string> (can be null) plot checked graphics names - it will be org name
        /// </param>
        public MVFormPlotGraphics(List<MVGraphics> pOGL, string pName, List<string> pOCGNL)
        {
            InitializeComponent();
            // Loads the icon as an embedded resource found through this type, not from a file.
            Icon = new Icon(GetType(), "RalneMex_Icon18.ico");
            
            this.plotName = pName;

            pOrgGraphicsList = pOGL;
            pOrgCheckedGraphicsNamesList = pOCGNL;

            if (pOrgCheckedGraphicsNamesList == null) 
            {
                MessageBox.Show("plotGraphicsNameList ist null! - interner Datenfehler!", "Fehler");
                // Only this field gets the empty list; the caller still holds null, so a choice
                // made in this case does not reach the caller.
                pOrgCheckedGraphicsNamesList = [];
            }
            // gerade und elementweise in lokale Liste kopieren
            localCheckedGraphicsNamesList = new List<string>(pOrgCheckedGraphicsNamesList);
            
            Text = "Plot \"" + plotName + "\" in Grafikseiten:";

            // Header styles are set before fillData adds the rows.
            setDataGridsHeaderStyles(dataGridView);
            fillData();
        }

        /// <summary>
        /// show exception
        /// </summary>
        /// <param name="exc"></param>
        /// <param name="msgFirst"></param>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// initialize header cell styles for a datagrid
        /// </summary>
        /// <param name="dataGridView"></param>
        private void setDataGridsHeaderStyles(DataGridView dataGridView)
        {
            MVVarious.setDataGridsHeaderStyles(dataGridView);
        }

        /// <summary>
        /// fill the graphical elements with the plot values
        /// </summary>
        private void fillData()
        {
            try
            {
                dataGridView.Rows.Clear();
                foreach (MVGraphics mvg in pOrgGraphicsList) 
                {
                    // Case-sensitive string match, so a stored name that differs only in case
                    // leaves its row unchecked.
                    bool isChecked = localCheckedGraphicsNamesList.Contains(mvg.name);
                    // The cell values follow the column order: a bool for the checkbox and the
                    // name for the read-only text column.
                    dataGridView.Rows.Add(new object[] { isChecked, mvg.name });
                }
            }
            catch (Exception excp)
            {
                MessageBox.Show("Exception aufgetreten!:\r\n[ " + excp.Message + " ]", "Fehler");
            }
        }

        /// <summary>
        /// copy all values from the screen into the class variables
        /// </summary>
        /// <param name="rc_str">out fehler text</param>
        /// <returns>true/false</returns>
        private bool getData(out string rc_str)
        {
            rc_str = string.Empty;
            // Cleared first so the list mirrors the grid exactly; each checked row adds its name
            // once, in grid order.
            localCheckedGraphicsNamesList.Clear();
            foreach (DataGridViewRow dgvr in dataGridView.Rows)
            {
                bool f = (bool)dgvr.Cells[Const_ColumnCheckBox].Value;
                string s = (string)dgvr.Cells[Const_ColumnGraphicName].Value;
                if (f) {
                    localCheckedGraphicsNamesList.Add(s);
                }
            }
            // No step here sets rc_str, so the method returns true and buttonOk_Click takes its
            // else branch.
            return rc_str.Length == 0;
        }

        /// <summary>
        /// test if data values changed (for message that user can save the data
        /// </summary>
        /// <returns>true/false</returns>
        private bool testForDataChanged()
        {
            // prüfen, ob anzahl der Namen gleich ist, wenn nein, dann geändert
            if (localCheckedGraphicsNamesList.Count != pOrgCheckedGraphicsNamesList.Count)
            {
                // A different count already proves a change, e.g. two stored names against three
                // checked.
                return true;
            }
            // prüfen, ob jeder Name aus localArray auch in Orglist enthalten ist
            foreach (string s in localCheckedGraphicsNamesList)
            {
                // Order is ignored: stored [A, B] and checked [B, A] pass both loops and count as
                // unchanged.
                if (!pOrgCheckedGraphicsNamesList.Contains(s))
                {
                    return true;
                }
            }
            // prüfen, ob jeder Name aus Orglist auch in localArray enthalten ist
            foreach (string s in pOrgCheckedGraphicsNamesList)
            {
                if (!localCheckedGraphicsNamesList.Contains(s))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Event: Cancel button was clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the working copy is cleared; the caller's list stays as it was and
                // DialogResult is not set to OK.
                localCheckedGraphicsNamesList.Clear();
                Close();
            }
            catch (Exception excp)
            {
                showStdExceptionMessage(excp);
            }
        }

        /// <summary>
        /// Event: Ok button was clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOk_Click(object sender, EventArgs e)
        {

            try
            {
                string fehlerText;
                getData(out fehlerText);
                if (fehlerText.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + fehlerText, "Fehler");
                }
                else
                {
                    // prüfen, ob etwas geändert wurde
                    if (testForDataChanged())
                    {
                        // Cleared and refilled rather than replaced, because the caller sees the
                        // result only through this shared reference.
                        pOrgCheckedGraphicsNamesList.Clear();
                        foreach (string s in localCheckedGraphicsNamesList)
                        {
                            pOrgCheckedGraphicsNamesList.Add(s);
                        }
                        // Set only when something changed; an unchanged OK closes without setting
                        // OK, like a cancel.
                        DialogResult = DialogResult.OK;
                    }
                    localCheckedGraphicsNamesList.Clear();
                    Close();
                }
            }
            catch (Exception excp)
            {
                showStdExceptionMessage(excp, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }

        /// <summary>
        /// KeyPreview is true, so this handler gets F1 and Escape before the grid.
        /// </summary>
        private void MVFormPlotGraphics_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.Topic, "Plots in Grafiken");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // abbruch
                buttonCancel_Click(sender, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The name column is read-only, so the checkbox is the only cell the user can edit; equal
        /// minimum and maximum sizes fix the dialog at 400 by 450.
        /// </summary>
        private void InitializeComponent()
        {
            dataGridView = new DataGridView();
            ColumnCheckBox = new DataGridViewCheckBoxColumn();
            ColumnGraphicsName = new DataGridViewTextBoxColumn();
            buttonCancel = new Button();
            buttonOk = new Button();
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
            dataGridView.Columns.AddRange(new DataGridViewColumn[] { ColumnCheckBox, ColumnGraphicsName });
            dataGridView.GridColor = SystemColors.ActiveBorder;
            dataGridView.Location = new Point(12, 12);
            dataGridView.MultiSelect = false;
            dataGridView.Name = "dataGridView";
            dataGridView.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.LightSteelBlue;
            dataGridView.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            dataGridView.RowTemplate.Height = 19;
            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView.Size = new Size(360, 330);
            dataGridView.TabIndex = 1;
            // 
            // ColumnCheckBox
            // 
            ColumnCheckBox.FillWeight = 47.71574F;
            ColumnCheckBox.HeaderText = "Anzeige";
            ColumnCheckBox.MinimumWidth = 55;
            ColumnCheckBox.Name = "ColumnCheckBox";
            ColumnCheckBox.Resizable = DataGridViewTriState.False;
            ColumnCheckBox.Width = 76;
            // 
            // ColumnGraphicsName
            // 
            ColumnGraphicsName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnGraphicsName.FillWeight = 152.2843F;
            ColumnGraphicsName.HeaderText = "... in Grafik";
            ColumnGraphicsName.MaxInputLength = 64;
            ColumnGraphicsName.MinimumWidth = 150;
            ColumnGraphicsName.Name = "ColumnGraphicsName";
            ColumnGraphicsName.ReadOnly = true;
            ColumnGraphicsName.Resizable = DataGridViewTriState.False;
            ColumnGraphicsName.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new Point(50, 367);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(100, 23);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "abbrechen";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            // 
            // buttonOk
            // 
            buttonOk.Location = new Point(230, 367);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(100, 23);
            buttonOk.TabIndex = 3;
            buttonOk.Text = "ok";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += new EventHandler(buttonOk_Click);
            // 
            // MVFormPlotGraphics
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(384, 411);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(dataGridView);
            Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            KeyPreview = true;
            MaximumSize = new Size(400, 450);
            MinimumSize = new Size(400, 450);
            Name = "MVFormPlotGraphics";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Plot in Grafiken";
            KeyDown += new KeyEventHandler(MVFormPlotGraphics_KeyDown);
            ((System.ComponentModel.ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
        }
    }
}
