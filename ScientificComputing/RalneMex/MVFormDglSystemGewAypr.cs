/*
 * A dialog for editing the matrix A and the vector r(t) of a linear differential equation system.
 * The constructor works on copies of the caller's matrices and function list, and it builds a
 * local scalar list so that typed expressions can be test-evaluated. It then rebuilds both grids
 * from those copies. Ok reads the grid strings back into the copies, test-evaluates them, and
 * writes them into the caller's objects with copyTo. Cancel discards the copies, so the caller's
 * matrices change only through Ok.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MCAnalysis;

namespace RalneMex
{

    /// <summary>
    /// MV-Form zur Eingabe der Matrix A und des Vektors r(t) eines Differentialgleichungssystems der Form y' = Ay + r.
    /// </summary>
    public class MVFormDglSystemGewAypr : Form
    {
        /// <summary>
        /// References to the caller's objects. Of these, only pOrgA and pOrgRt are written, at the
        /// end of buttonOk_Click.
        /// </summary>
        private MVModel                     pOrgModel;
        private List<MCScalar>              pOrgScalarList;
        private List<RalneMexSysGew.RalneMexSysFct> pOrgSysFctList;
        private MCMat                       pOrgA;
        private MCMat                       pOrgRt;
        private String                      pOrgVariable;

        /// <summary>
        /// Working copies that the grids are filled from and read back into. The originals stay
        /// untouched until Ok.
        /// </summary>
        private List<RalneMexSysGew.RalneMexSysFct> sysFctList;
        private MCMat                       A;
        private MCMat                       rt;
        /// <summary>
        /// Holds the row count of A, set in the constructor.
        /// </summary>
        private Int32                       nth_order; 

        /// <summary>
        /// Copies of the model scalars, plus one scalar per derivative name and the time variable.
        /// mcExpressionEval resolves names against this list during the test evaluation.
        /// </summary>
        private List<MCScalar> localScalarList;
        private MCExpressionEval mcExpressionEval;

        private const Int32 Const_MaxPlotErrorsToShow = 5;

        /// <summary>
        /// These column settings are applied in fillDataGridViewA to every rebuilt column, so they
        /// replace what the designer set.
        /// </summary>
        private const Int32 Const_A_ColWidth = 110;
        private const Boolean Const_A_ColReadOnly = false;
        private const DataGridViewTriState Const_A_ColResizable = DataGridViewTriState.True;
        private const DataGridViewColumnSortMode Const_A_ColSortMode = DataGridViewColumnSortMode.NotSortable;
        private const Int32 Const_A_MaxInputLength = 1024;

        private const Int32 Const_Rt_ColWidth = 110;
        private const Boolean Const_Rt_ColReadOnly = false;
        private const DataGridViewTriState Const_Rt_ColResizable = DataGridViewTriState.False;
        private const DataGridViewColumnSortMode Const_Rt_ColSortMode = DataGridViewColumnSortMode.NotSortable;
        private const Int32 Const_Rt_MaxInputLength = 1024;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dataGridViewRt;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.DataGridView dataGridViewA;
        private System.Windows.Forms.Label labelAyprPlus;
        private System.Windows.Forms.PictureBox pictureBoxYp;
        private System.Windows.Forms.PictureBox pictureBoxAy;
        private System.Windows.Forms.PictureBox pictureBoxR;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnRt;
        private System.Windows.Forms.DataGridViewTextBoxColumn GraphicPage;
        private MVTextBoxGreek textBoxGreekSymbols;

        /* -------------------------------------------------------- */
        /*  METHODEN                       METHODEN                 */
        /* -------------------------------------------------------- */

        /// <summary>
        /// Konstruktor - schlanke Übergabe, alle notwendigen Werte werden DIREKT eingelesen.
        /// </summary>
        /// <param name="pOM">MVModel - die Mathematische GUI (i. d. R. aus MVFormDataMain aufgerufen)</param>
        /// <param name="pODSG">RalneMexSysGew - das Differentialgleichungssystem mit Funktionsliste und Variable</param>
        /// <param name="pOA">MCMat - die Matrix A</param>
        /// <param name="pORt">MCMat - der Vektor r(t)</param>
        public MVFormDglSystemGewAypr(Object sender, MVModel pOM, RalneMexSysGew pODSG,
            MCMat pOA, MCMat pORt)
        {

            // Must run first, because the grids and the text box it creates are used further down
            // in the constructor.
            InitializeComponent();
            this.Icon = new System.Drawing.Icon(this.GetType(), "RalneMex_Icon18.ico");

            this.pOrgModel = pOM;
            // pOM may be null. The list is then null, and the copy loop below is skipped.
            this.pOrgScalarList = pOM?.mcScalarList;
            this.pOrgSysFctList = pODSG.ralneMexSysFctList;
            this.pOrgA = pOA;
            this.pOrgRt = pORt;
            this.pOrgVariable = pODSG.variable;

            // Construction stops here, before any copy is made or any grid is filled.
            if (pOrgSysFctList == null || pOA == null || pORt == null)
            {
                throw new Exception("Mindestens ein Übergabeparameter ist null! - interner Datenfehler!");
            }

            // geliehene ScalarListe localScalarList um InterediateDerivates erweitern:
            localScalarList = new List<MCScalar>();
            if (pOrgScalarList != null)
            {
                foreach (MCScalar pOrgSc in pOrgScalarList) {
                    localScalarList.Add(pOrgSc.getCopy());
                }
            }
            if (pOrgSysFctList != null)
            {
                foreach (RalneMexSysGew.RalneMexSysFct pDglSysFct in pOrgSysFctList)
                {
                    // Loops nth_order + 1 times, so the derivatives 0 through n all become names.
                    // For example, a function of order 2 adds three names (indices 0, 1 and 2),
                    // each with value 1.0. A name that already exists is not added again.
                    for (int i = 0; i < pDglSysFct.nth_order + 1; i++)
                    {
                        MCScalar pMyScalar = new MCScalar(pDglSysFct.getDiff_N_name(i), 1.0, MCScalar.MCScalarType.INTERMEDIATE);
                        if (localScalarList.Find(x => String.Compare(x.name, pMyScalar.name) == 0) == null)
                        {
                            localScalarList.Add(pMyScalar);
                        }
                    }
                }
            }
            // Die Variable "t" - die Zeitvariable - darf / muss ausgewertet werden können:
            if (localScalarList.Find(x => String.Compare(x.name, pOrgVariable) == 0) == null)
            {
                localScalarList.Add(new MCScalar(pOrgVariable, MCScalar.MCScalarType.INTERMEDIATE,
                    MCScalar.MCScalarValueType.REAL));
            }

            // Created only after the list is complete, so every derivative name and the time
            // variable can be evaluated.
            this.mcExpressionEval = new MCExpressionEval(localScalarList);

            // The grids edit these copies. The caller's pOA and pORt stay unchanged until Ok.
            this.A = pOA.getCopy();
            this.rt = pORt.getCopy();
            this.nth_order = pOA.rows;

            //- Kopieren der Liste für den Umgang im Editor:
            sysFctList = new List<RalneMexSysGew.RalneMexSysFct>();
            // Each function is copied. The grid headers are built from this copy, not from the
            // caller's list.
            foreach (RalneMexSysGew.RalneMexSysFct pSysFct in pOrgSysFctList)
            {
                sysFctList.Add(pSysFct.getCopy());
            }

            textBoxGreekSymbols.Height = 21;
            textBoxGreekSymbols.MaxLength = 16;

            setDataGridsHeaderStyles(dataGridViewA);
            setDataGridsHeaderStyles(dataGridViewRt);
            // Needs A, rt and sysFctList to be set, which is why it comes last.
            fillDataGridViewA();
            fillDataGridViewRt();
        }


        ///----------------------------------------------------------------------------
        ///  Alle Buttons werden unten definiert!
        ///----------------------------------------------------------------------------

        /// <summary>
        /// Fehlermeldung anzeigen
        /// </summary>
        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst);
        }

        // set the style of the headers of a DataGridView:
        private void setDataGridsHeaderStyles(System.Windows.Forms.DataGridView dataGridView)
        {
            MVVarious.setDataGridsHeaderStyles(dataGridView);
        }

        // Füllen der Tabelle mit der Matrix A
        private void fillDataGridViewA()
        {
            // Clearing the columns also removes the designer's "Matrix A" column. The columns are
            // then rebuilt from the function list.
            dataGridViewA.Rows.Clear();
            dataGridViewA.Columns.Clear();

            Int32 j = 0;
            foreach (RalneMexSysGew.RalneMexSysFct sysFct in sysFctList)
            {
                for (Int32 i = 0; i < sysFct.nth_order; i++)
                {
                    // One column per derivative index 0 to nth_order-1 of each function. For
                    // example, orders 2 and 1 give three columns: two names from the first
                    // function and one from the second.
                    dataGridViewA.Columns.Add("Col_" + j.ToString(), sysFct.getDiff_N_name(i));
                    j += 1;
                }
            }
            //- Attribute in den Columns einstellen
            foreach (DataGridViewTextBoxColumn column in dataGridViewA.Columns)
            {
                column.Width = Const_A_ColWidth;
                column.ReadOnly = Const_A_ColReadOnly;
                column.Resizable = Const_A_ColResizable;
                column.SortMode = Const_A_ColSortMode;
                column.MaxInputLength = Const_A_MaxInputLength;
            }

            //- Jetzt die Zeile mit Werten
            for (int i = 0; i < A.rows; i++)
            {
                // Every cell starts as an empty string, and then entry j of row i is filled from
                // A.m[i, j].
                String[] columnwerte = new String[(dataGridViewA.Columns).Count];
                for (Int32 k = 0; k < columnwerte.Length; k++) columnwerte[k] = String.Empty;

                j = 0;
                foreach (RalneMexSysGew.RalneMexSysFct sysFct in sysFctList)
                {
                    for (Int32 k = 0; k < sysFct.nth_order; k++)
                    {
                        // A must have at least as many columns as the summed function orders,
                        // since j runs up to that sum.
                        columnwerte[j] = A.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH);
                        j += 1;
                    }
                }
                dataGridViewA.Rows.Add(columnwerte);
            }
            //- Headercell manipulieren:
            j = 0;
            // Row headers use index k+1, one derivative higher than the matching column. With
            // orders 2 and 1, the rows are labelled with names 1 and 2 of the first function and
            // name 1 of the second. Rows[j] must exist, so A.rows must be at least the summed
            // orders.
            foreach (RalneMexSysGew.RalneMexSysFct sysFct in sysFctList)
            {
                for (Int32 k = 0; k < sysFct.nth_order; k++)
                {
                    dataGridViewA.Rows[j].HeaderCell.Value = sysFct.getDiff_N_name(k + 1);
                    j += 1;
                }
            }
        }

        // Füllen der Tabelle mit dem Vektor r(t)
        private void fillDataGridViewRt()
        {
            dataGridViewRt.Rows.Clear();
            dataGridViewRt.Columns.Clear();
            // The header is built from the system's variable name, for example "r(t)" when the
            // variable is t.
            dataGridViewRt.Columns.Add("Col_0", "r("+ pOrgVariable +")");

            foreach (DataGridViewTextBoxColumn column in dataGridViewRt.Columns)
            {
                column.Width = Const_Rt_ColWidth;
                column.ReadOnly = Const_Rt_ColReadOnly;
                column.Resizable = Const_Rt_ColResizable;
                column.SortMode = Const_Rt_ColSortMode;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                column.MaxInputLength = Const_Rt_MaxInputLength;
            }

            //- Jetzt die Zeile mit Werten
            Int32 j = 0;
            foreach (RalneMexSysGew.RalneMexSysFct sysFct in sysFctList)
            {
                for (Int32 k = 0; k < sysFct.nth_order; k++)
                {
                    // One row per derivative, in the same order as the rows of A, so row j of this
                    // grid lines up with row j of A.
                    dataGridViewRt.Rows.Add(new Object[] {
                        rt.m[j,0].getStringValue(MCOptions.MCPrecision.HIGH)});
                    //- Headercell manipulieren:
                    dataGridViewRt.Rows[j].HeaderCell.Value = sysFct.getDiff_N_name(k + 1);
                    j += 1;
                }
            }
        }

        private void getDataA()
        {
            // Copies every cell's text into str_value of the matching A entry. A cell that is
            // still null throws a message with its 1-based position and headers. Cells read before
            // it keep their new text in the working copy.
            for (Int32 i = 0; i < dataGridViewA.Rows.Count; i++)
            {
                //- Zeilenweises Übernehmen der eingegebenen Werte:
                DataGridViewRow dgvRow = dataGridViewA.Rows[i];
                for (Int32 j = 0; j < dgvRow.Cells.Count; j++)
                {
                    //- Falls ein Feld mit null gefunden wird, mit Exception verlassen!
                    if (dgvRow.Cells[j].Value == null)
                    {
                        throw (new Exception("In der Matrix A fehlt noch die Eingabe des Felds A[" + (i + 1) + "," + (j + 1) + "], also:\r\nReihe ["
    + dgvRow.HeaderCell.Value + "], Spalte [" + dataGridViewA.Columns[j].HeaderText + "]"));
                    }
                    // The cells were filled with strings, so the cast expects string values.
                    A.m[i, j].str_value = (String)dgvRow.Cells[j].Value;
                }
            }
        }

        private void getDataRt()
        {
            // Works like getDataA for the single column. Row i maps to rt.m[i, 0].
            for (Int32 i = 0; i < dataGridViewRt.Rows.Count; i++)
            {
                //- Zeilenweises Übernehmen der eingegebenen Werte:
                DataGridViewRow dgvRow = dataGridViewRt.Rows[i];

                //- Falls eine Zelle mit null gefunden wird, mit Exception verlassen!
                if (dgvRow.Cells[0].Value == null)
                {
                    throw (new Exception("In der Matrix r(t) fehlt noch die Eingabe des Felds r[" + (i + 1) + "], also:\r\nReihe ["
+ dgvRow.HeaderCell.Value + "]"));
                }
                rt.m[i,0].str_value = (String)dgvRow.Cells[0].Value;
            }
        }

        /// <summary>
        /// Der Button "Cancel":
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the working copies are dropped. pOrgA and pOrgRt are not touched.
                sysFctList.Clear();
                this.A = null;
                this.rt = null;

                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Der Button "Ok":
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // A missing cell throws out of either reader into the outer catch. The message is
                // shown and the form stays open.
                getDataA();
                getDataRt();

                // Test, ob man die Funktionen zumindest syntaktisch auswerten kann:
                try
                {
                    // Evaluates every entry against the local scalar list. Each derivative scalar
                    // holds 1.0, so this checks that the expressions can be parsed and evaluated,
                    // not what they compute.
                    MCMatSymbolic.evalMat(this.mcExpressionEval, A);
                    MCMatSymbolic.evalMat(this.mcExpressionEval, rt);
                }
                catch (Exception fctException)
                {
                    //- Die Exception wird gemeldet, die Übernahme erfolgt nur auf Nachfrage:
                    DialogResult pDR = MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n" +
                        "Eine Test-Berechnung führte zu einem Fehler:\r\n\r\n" + fctException.Message +
                        "\r\n\r\nSollen die Matrix A und der Vektor r (vorerst) dennoch mit"
                        + " dieser Definition übernommen werden?", "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    // No or Cancel returns with the form still open. The working copies keep the
                    // text just read in, so the user can correct it.
                    if (pDR != DialogResult.Yes)
                    {
                        return;
                    }
                }

                sysFctList.Clear();

                // copyTo writes into the caller's existing objects, so any other references to
                // pOrgA and pOrgRt see the new values.
                this.A.copyTo(pOrgA);
                this.rt.copyTo(pOrgRt);

                // This is the only path that sets OK. Cancel and Escape close the form without
                // setting it.
                this.DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }

        private void MVFormAypr_KeyDown(object sender, KeyEventArgs e)
        {

            // KeyPreview is on, so the form receives keys before its controls. F1 opens help only
            // when the form itself is the sender, while Escape works from any sender and passes
            // null EventArgs, which buttonCancel_Click does not read.
            if (sender == this && e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Dgl.-System Matrix");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components along with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The columns added here for both grids are removed when the fill methods
        /// rebuild the grids, so their settings last only until construction finishes.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MVFormDglSystemGewAypr));
            this.dataGridViewRt = new System.Windows.Forms.DataGridView();
            this.ColumnRt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.dataGridViewA = new System.Windows.Forms.DataGridView();
            this.GraphicPage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelAyprPlus = new System.Windows.Forms.Label();
            this.pictureBoxYp = new System.Windows.Forms.PictureBox();
            this.pictureBoxAy = new System.Windows.Forms.PictureBox();
            this.pictureBoxR = new System.Windows.Forms.PictureBox();
            this.textBoxGreekSymbols = new MVTextBoxGreek();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxYp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxR)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewRt
            // 
            this.dataGridViewRt.AllowUserToAddRows = false;
            this.dataGridViewRt.AllowUserToDeleteRows = false;
            this.dataGridViewRt.AllowUserToResizeColumns = false;
            this.dataGridViewRt.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ButtonShadow;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewRt.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewRt.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewRt.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnRt});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewRt.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewRt.GridColor = System.Drawing.SystemColors.ActiveBorder;
            this.dataGridViewRt.Location = new System.Drawing.Point(605, 53);
            this.dataGridViewRt.MultiSelect = false;
            this.dataGridViewRt.Name = "dataGridViewRt";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.ButtonShadow;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewRt.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewRt.RowHeadersWidth = 67;
            this.dataGridViewRt.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewRt.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewRt.RowTemplate.Height = 27;
            this.dataGridViewRt.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewRt.Size = new System.Drawing.Size(220, 328);
            this.dataGridViewRt.TabIndex = 3;
            // 
            // ColumnRt
            // 
            this.ColumnRt.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnRt.HeaderText = "Funktion r(t)";
            this.ColumnRt.MaxInputLength = 1024;
            this.ColumnRt.MinimumWidth = 50;
            this.ColumnRt.Name = "ColumnRt";
            this.ColumnRt.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnRt.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(109, 428);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(150, 35);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(354, 428);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(150, 35);
            this.buttonOk.TabIndex = 5;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // dataGridViewA
            // 
            this.dataGridViewA.AllowUserToAddRows = false;
            this.dataGridViewA.AllowUserToDeleteRows = false;
            this.dataGridViewA.AllowUserToResizeRows = false;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.ButtonShadow;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewA.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewA.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewA.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.GraphicPage});
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewA.DefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewA.GridColor = System.Drawing.SystemColors.ActiveBorder;
            this.dataGridViewA.Location = new System.Drawing.Point(62, 53);
            this.dataGridViewA.MultiSelect = false;
            this.dataGridViewA.Name = "dataGridViewA";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.ButtonShadow;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewA.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridViewA.RowHeadersWidth = 67;
            this.dataGridViewA.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewA.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewA.RowTemplate.Height = 27;
            this.dataGridViewA.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewA.Size = new System.Drawing.Size(488, 328);
            this.dataGridViewA.TabIndex = 1;
            // 
            // GraphicPage
            // 
            this.GraphicPage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.GraphicPage.HeaderText = "Matrix A";
            this.GraphicPage.MaxInputLength = 48;
            this.GraphicPage.Name = "GraphicPage";
            this.GraphicPage.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.GraphicPage.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // labelAyprPlus
            // 
            this.labelAyprPlus.AutoSize = true;
            this.labelAyprPlus.Location = new System.Drawing.Point(570, 199);
            this.labelAyprPlus.Name = "labelAyprPlus";
            this.labelAyprPlus.Size = new System.Drawing.Size(13, 13);
            this.labelAyprPlus.TabIndex = 2;
            this.labelAyprPlus.Text = "+";
            // 
            // pictureBoxYp
            // 
            this.pictureBoxYp.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxYp.Image")));
            this.pictureBoxYp.Location = new System.Drawing.Point(12, 189);
            this.pictureBoxYp.Name = "pictureBoxYp";
            this.pictureBoxYp.Size = new System.Drawing.Size(40, 25);
            this.pictureBoxYp.TabIndex = 69;
            this.pictureBoxYp.TabStop = false;
            // 
            // pictureBoxAy
            // 
            this.pictureBoxAy.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxAy.Image")));
            this.pictureBoxAy.Location = new System.Drawing.Point(62, 22);
            this.pictureBoxAy.Name = "pictureBoxAy";
            this.pictureBoxAy.Size = new System.Drawing.Size(44, 25);
            this.pictureBoxAy.TabIndex = 70;
            this.pictureBoxAy.TabStop = false;
            // 
            // pictureBoxR
            // 
            this.pictureBoxR.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxR.Image")));
            this.pictureBoxR.Location = new System.Drawing.Point(605, 22);
            this.pictureBoxR.Name = "pictureBoxR";
            this.pictureBoxR.Size = new System.Drawing.Size(39, 25);
            this.pictureBoxR.TabIndex = 71;
            this.pictureBoxR.TabStop = false;
            // 
            // textBoxGreekSymbols
            // 
            this.textBoxGreekSymbols.AcceptsReturn = false;
            this.textBoxGreekSymbols.AcceptsTab = false;
            this.textBoxGreekSymbols.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxGreekSymbols.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxGreekSymbols.IsReadOnly = false;
            this.textBoxGreekSymbols.Location = new System.Drawing.Point(589, 432);
            this.textBoxGreekSymbols.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxGreekSymbols.MaxLength = 32767;
            this.textBoxGreekSymbols.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            this.textBoxGreekSymbols.Name = "textBoxGreekSymbols";
            this.textBoxGreekSymbols.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.textBoxGreekSymbols.Size = new System.Drawing.Size(150, 23);
            this.textBoxGreekSymbols.TabIndex = 6;
            this.textBoxGreekSymbols.WordWrap = false;
            // 
            // MVFormDglSystemGewAypr
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(849, 498);
            this.Controls.Add(this.textBoxGreekSymbols);
            this.Controls.Add(this.pictureBoxR);
            this.Controls.Add(this.pictureBoxAy);
            this.Controls.Add(this.pictureBoxYp);
            this.Controls.Add(this.labelAyprPlus);
            this.Controls.Add(this.dataGridViewA);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.dataGridViewRt);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(865, 537);
            this.MinimumSize = new System.Drawing.Size(865, 537);
            this.Name = "MVFormDglSystemGewAypr";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Eingabe des Differentialgleichungssystems Ay+r";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormAypr_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxYp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxR)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
