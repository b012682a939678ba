/*
 * Lets the user change how plots are drawn (color, dash style, curve style and line width) while
 * working on copies, so the caller's list changes only on "ok". The constructor copies each plot
 * from the given list, fills the function and dataset combo boxes by name, and selects a first
 * entry. That selection's handler loads the plot's pen into the color, style, curve and width
 * controls. The two selection handlers clear each other, so at most one plot is being edited at a
 * time. "setzen" validates the controls and writes them into the local copy's pen; "ok" moves the
 * copies into the caller's list, while "abbrechen" or Escape drops them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RalneMex;

namespace MVs2
{
    /// <summary>
    /// Beschreibt einen Dialog, bei dem der Nutzer
    /// das Aussehen der Plot-Kurven ändern kann (Farbe, ...).
    /// </summary>
    public class MVFormAppearance : System.Windows.Forms.Form
    {
        // members
        private List<MVSinglePlot> localPlotList;       // für den Dialog
        /// <summary>
        /// The caller's list; it is only touched in buttonOk_Click, where its contents are replaced
        /// by the edited copies.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;        // aufrufende Register
        /// <summary>
        /// Set by each successful "setzen"; buttonOk_Click reports DialogResult.OK only when this
        /// is true.
        /// </summary>
        private bool dialogDataChanged;                 // für den Durchfaller "ok" bzw. "Apply"
        /// <summary>
        /// Fills comboBoxColor while a function is selected; buttonSet_Click maps the chosen combo
        /// index straight back into this array, so its order must match the order in which the
        /// items were added.
        /// </summary>
        private readonly static string[] fctColors = new string[]
        { "Black", "Blue", "LightBlue", "Green", "LightGreen", "Red", "OrangeRed", "DarkGray" };
        /// <summary>
        /// Display names and dash styles for functions; a combo index is used as the index into
        /// this array, so entries must not be reordered between filling and reading.
        /// </summary>
        private readonly static MVComboDashStyle[] fctStyle = new MVComboDashStyle[]
        {
            new MVComboDashStyle("solid", System.Drawing.Drawing2D.DashStyle.Solid),
            new MVComboDashStyle("dash", System.Drawing.Drawing2D.DashStyle.Dash),
            new MVComboDashStyle("dot", System.Drawing.Drawing2D.DashStyle.Dot)
        };
        /// <summary>
        /// Curve styles offered for functions, indexed by comboBoxCurve.SelectedIndex in
        /// buttonSet_Click.
        /// </summary>
        public readonly static MVComboCurveStyle[] fctCurve = new MVComboCurveStyle[]
        {
            new MVComboCurveStyle("linear", MVPen.MVCurveStyle.MVLINEAR),
            new MVComboCurveStyle("stairs", MVPen.MVCurveStyle.MVSTAIRS),
            new MVComboCurveStyle("crosses", MVPen.MVCurveStyle.MVCROSSES),
            new MVComboCurveStyle("circles", MVPen.MVCurveStyle.MVCIRCLES),
            new MVComboCurveStyle("bars vertical", MVPen.MVCurveStyle.MVBARS_VERTICAL)
        };
        /// <summary>
        /// Same colors as fctColors, but used only while a dataset is selected; the two can be
        /// changed independently as long as each handler and buttonSet_Click keep using the
        /// matching array.
        /// </summary>
        private readonly static string[] dsColors = new string[]
        { "Black", "Blue", "LightBlue", "Green", "LightGreen", "Red", "OrangeRed", "DarkGray" };
        /// <summary>
        /// Dash styles for datasets, read back by combo index in buttonSet_Click.
        /// </summary>
        private readonly static MVComboDashStyle[] dsStyle = new MVComboDashStyle[]
        {
            new MVComboDashStyle("solid", System.Drawing.Drawing2D.DashStyle.Solid),
            new MVComboDashStyle("dash", System.Drawing.Drawing2D.DashStyle.Dash),
            new MVComboDashStyle("dot", System.Drawing.Drawing2D.DashStyle.Dot)
        };
        /// <summary>
        /// Curve styles for datasets, read back by combo index in buttonSet_Click.
        /// </summary>
        public readonly static MVComboCurveStyle[] dsCurve = new MVComboCurveStyle[]
        {
            new MVComboCurveStyle("linear", MVPen.MVCurveStyle.MVLINEAR),
            new MVComboCurveStyle("stairs", MVPen.MVCurveStyle.MVSTAIRS),
            new MVComboCurveStyle("crosses", MVPen.MVCurveStyle.MVCROSSES),
            new MVComboCurveStyle("circles", MVPen.MVCurveStyle.MVCIRCLES),
            new MVComboCurveStyle("bars vertical", MVPen.MVCurveStyle.MVBARS_VERTICAL)
        };
        /// <summary>
        /// Inclusive lower bound checked in validationCheck, so a width of 0 is accepted.
        /// </summary>
        private const float  MIN_LINEWIDTH = 0.0f;      // min Breite für Striche
        /// <summary>
        /// Inclusive upper bound: 25 passes, while 25.5 or 30 adds the range message in
        /// validationCheck.
        /// </summary>
        private const float  MAX_LINEWIDTH = 25.0f;     // max Breite für Striche

        // subclass for handling combo-boxen with DashStyle
        private class MVComboDashStyle
        {
            /// <summary>
            /// Text shown in comboBoxStyle; the paired dashStyle is what gets written to the pen.
            /// </summary>
            public string name;
            public System.Drawing.Drawing2D.DashStyle dashStyle;
            public MVComboDashStyle(string v, System.Drawing.Drawing2D.DashStyle s)
            {
                this.name = v;
                this.dashStyle = s;
            }
        }
        // subclass for handling combo-boxen with MVCurveStyle
        public class MVComboCurveStyle
        {
            /// <summary>
            /// Text shown in comboBoxCurve; the paired curveStyle is what gets written to the pen.
            /// </summary>
            public string name;
            public MVPen.MVCurveStyle curveStyle;
            public MVComboCurveStyle(string v, MVPen.MVCurveStyle s)
            {
                this.name = v;
                this.curveStyle = s;
            }
        }
        //Required designer variable.
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelFct;
        private System.Windows.Forms.Label labelOr;
        private System.Windows.Forms.Label labelDataset;
        private System.Windows.Forms.Label labelColor;
        private System.Windows.Forms.Label labelStyle;
        private System.Windows.Forms.Label labelCurve;
        private System.Windows.Forms.Label labelWidth;
        private System.Windows.Forms.ComboBox comboBoxFct;
        private System.Windows.Forms.ComboBox comboBoxColor;
        private System.Windows.Forms.ComboBox comboBoxStyle;
        private System.Windows.Forms.ComboBox comboBoxCurve;
        private System.Windows.Forms.TextBox textBoxWidth;
        private System.Windows.Forms.Button buttonSet;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.ComboBox comboBoxDataset;
        /// <summary>
        /// c'tor
        /// </summary>
        public MVFormAppearance(object sender, List<MVSinglePlot> pOSPL)
        {
            // Must run first: it creates the combo boxes and wires their SelectedIndexChanged
            // handlers, which the selection at the end of this constructor relies on.
            InitializeComponent();

            this.Icon = new Icon(this.GetType(), "MVs2_Icon18.ico");
            this.localPlotList = new List<MVSinglePlot>();
            this.pOrgPlotList = pOSPL;
            this.dialogDataChanged = false;
            // With a null list nothing is copied, both combo boxes stay empty and "setzen" returns
            // without action.
            if (this.pOrgPlotList != null)
            {
                foreach (MVSinglePlot pl in this.pOrgPlotList)
                {
                    // Edits go to these copies, so "abbrechen" can drop them without touching the
                    // caller's plots.
                    this.localPlotList.Add(pl.getCopy());
                }
            }
            // Must follow the copying, because the combo items are built from localPlotList.
            this.updateComboBoxen();
            // die erste Funktion anwählen (falls vorhanden)
            if (this.comboBoxFct.Items.Count > 0)
            {
                // Setting the index fires comboBoxFct_SelectedIndexChanged, which loads that
                // function's pen into the controls; functions take precedence over datasets.
                this.comboBoxFct.SelectedIndex = 0;
            }
            else
            {
                // sonst erste Datenreihe anwählen (falls vorhanden)
                if (this.comboBoxDataset.Items.Count > 0)
                {
                    // Fires comboBoxDs_SelectedIndexChanged in the same way; with no plots at all,
                    // nothing is selected and the appearance controls stay empty.
                    this.comboBoxDataset.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Fehlermeldung auf den screen schreiben
        /// </summary>
        /// <param name="exc"></param>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            // Passes the optional lead text through, so callers can add context such as the input
            // hint used in buttonSet_Click.
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// die beiden comboBoxen mit Funktionen und Datenreihen updaten
        /// </summary>
        private void updateComboBoxen()
        {
            // Only names are stored as items, so later lookups find the plot by matching name and
            // kind (function or dataset) in localPlotList.
            this.comboBoxFct.Items.Clear();
            foreach (MVSinglePlot pl in this.localPlotList)
            {
                if (pl.isFunction())
                { 
                    this.comboBoxFct.Items.Add(pl.name);
                }
            }
            // A plot is listed here when isDataset() is true, independently of the function check
            // above.
            this.comboBoxDataset.Items.Clear();
            foreach (MVSinglePlot pl in this.localPlotList)
            {
                if (pl.isDataset())
                { 
                    this.comboBoxDataset.Items.Add(pl.name);
                }
            }
        }

        /// <summary>
        /// Überprüft die eingegebenen Daten auf Gültigkeit
        /// bzw. Werteebereich (auszugsweise überprüft).
        /// </summary>
        /// <returns>true wenn ok, false im Fehlerfall</returns>
        private bool validationCheck(out string rc_Str)
        {
            // Every failed check appends one tab-indented line, so the user sees all problems in a
            // single message instead of one at a time.
            rc_Str = string.Empty;

            // Überprüfung Farbe
            if (this.comboBoxColor.SelectedIndex < 0)
            {
                rc_Str += "\t- Keine gültige Farbe!\r\n";
            }
            // Überprüfung Stil
            if (this.comboBoxStyle.SelectedIndex < 0)
            {
                rc_Str += "\t- Kein gültiger Stil!\r\n";
            }
            // Überprüfung Kurventyp
            if (this.comboBoxCurve.SelectedIndex < 0)
            {
                rc_Str += "\t- Kein gültiger Kurventyp!\r\n";
            }
            // Überprüfung Breite
            double dval;
            // A width that cannot be parsed adds the format message; the range check below still
            // runs on whatever value dval received.
            if (!MVExpression.getDoubleFromString(this.textBoxWidth.Text, out dval))
            {
                rc_Str += "\t- Formatfehler bei der Breite!\r\n";
            }
            // The range is checked on the float value, the same conversion buttonSet_Click stores
            // in pen.width.
            float fval = (float)dval;
            if ((fval < MIN_LINEWIDTH) || (fval > MAX_LINEWIDTH))
            {
                rc_Str += "\t- Breite nicht im gültigen Bereich ["
                + MIN_LINEWIDTH.ToString() + " , "
                + MAX_LINEWIDTH.ToString() + "]!\r\n";
            }

            // An empty message means every check passed.
            return rc_Str.Length == 0;
        }

        /// <summary>
        /// Handler für Selektions-Event der Funktionsauswahl.
        /// </summary>
        private void comboBoxFct_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Indizes für die einzelnen Auswahl-Bos
                int idx_col = -1, idx_sty = -1, idx_crv = -1;

                // Also reached when comboBoxDs_SelectedIndexChanged clears this box; returning
                // here stops the two handlers from clearing each other endlessly.
                if (this.comboBoxFct.SelectedIndex == -1)
                {
                    return;
                }
                // Datenreihe ggf. abwählen
                this.comboBoxDataset.SelectedIndex = -1;
                // An empty text means there is nothing to look up, so the controls keep their
                // current content.
                if (this.comboBoxFct.Text.Length == 0)
                {
                    // use ".Text" method to prevent triggering of this event handler if empty
                    return;
                }
                // data für den Anwender bereitstellen!
                MVPen pen = this.localPlotList.Find(x => (x.isFunction() && (String.Compare(x.name, this.comboBoxFct.SelectedItem.ToString()) == 0)))?.mvPen;
                // Find returns the first plot that is a function with the selected name, so with
                // duplicate names only the first one is shown and edited; no match at all is
                // reported as a data error.
                if (pen == null)
                { 
                    throw new Exception("Datenfehler: Die angewählten Daten der Funktion konnten nicht gefunden werden!");
                }
                
                // get data for comboColor into it
                this.comboBoxColor.Items.Clear();
                // The color list is rebuilt on every selection so that item i always equals
                // fctColors[i], which buttonSet_Click relies on.
                for (int i = 0; i < fctColors.Length; i++)
                {
                    this.comboBoxColor.Items.Add(fctColors[i]);
                    // The comparison is case-sensitive, so a pen color of "blue" matches no entry
                    // and idx_col stays -1.
                    if (String.Compare(pen.color, fctColors[i]) == 0)
                    {
                        idx_col = i;
                    }
                }
                // get data for comboStyle into it
                this.comboBoxStyle.Items.Clear();
                for (int i = 0; i < fctStyle.Length; i++)
                {
                    this.comboBoxStyle.Items.Add(fctStyle[i].name);
                    if (pen.dashStyle == fctStyle[i].dashStyle)
                    {
                        idx_sty = i;
                    }
                }
                // get data for comboCurve into it
                this.comboBoxCurve.Items.Clear();
                for (int i = 0; i < fctCurve.Length; i++)
                {
                    this.comboBoxCurve.Items.Add(fctCurve[i].name);
                    if (pen.curveStyle == fctCurve[i].curveStyle)
                    {
                        idx_crv = i;
                    }
                }
                // items anwählen auf dem Bildschirm
                this.comboBoxColor.SelectedIndex = idx_col;
                // An index left at -1 clears that box; for example, a pen color not in fctColors
                // leaves comboBoxColor empty, and validationCheck then blocks "setzen" until the
                // user picks a color.
                this.comboBoxStyle.SelectedIndex = idx_sty;
                this.comboBoxCurve.SelectedIndex = idx_crv;
                // Breite
                this.textBoxWidth.Text = pen.width.ToString(MVExpression.cultureProvider);
            }
            catch (Exception exc)
            {
                // Errors are shown and swallowed, so the dialog stays open in whatever state the
                // controls reached.
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Handler für Selektions-Event der Datensatzauswahl.
        /// </summary>
        private void comboBoxDs_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Indizes für die einzelnen Auswahl-Bos
                int idx_col = -1, idx_sty = -1, idx_crv = -1;

                // Also reached when comboBoxFct_SelectedIndexChanged clears this box; returning
                // here ends the mutual clearing.
                if (this.comboBoxDataset.SelectedIndex == -1)
                {
                    return;
                }
                // Funktion ggf. abwählen
                this.comboBoxFct.SelectedIndex = -1;
                if (this.comboBoxDataset.Text.Length == 0)
                {
                    // use ".Text" method to prevent triggering of this event handler if empty
                    return;
                }
                // data für den Anwender bereitstellen!
                MVPen pen = this.localPlotList.Find(x => (x.isDataset() && (String.Compare(x.name, this.comboBoxDataset.SelectedItem.ToString()) == 0)))?.mvPen;
                // Same first-match-by-name lookup as for functions, but restricted to datasets.
                if (pen == null)
                { 
                    throw new Exception("Datenfehler: Die angewählten Daten der Datenreihe konnten nicht gefunden werden!");
                }
                // get data for comboColor into it
                this.comboBoxColor.Items.Clear();
                // Rebuilt from dsColors so that combo index i maps back to dsColors[i] in
                // buttonSet_Click.
                for (int i = 0; i < dsColors.Length; i++)
                {
                    this.comboBoxColor.Items.Add(dsColors[i]);
                    if (String.Compare(pen.color, dsColors[i]) == 0)
                    {
                        idx_col = i;
                    }
                }
                // get data for comboStyle into it
                this.comboBoxStyle.Items.Clear();
                for (int i = 0; i < dsStyle.Length; i++)
                {
                    this.comboBoxStyle.Items.Add(dsStyle[i].name);
                    if (pen.dashStyle == dsStyle[i].dashStyle)
                    {
                        idx_sty = i;
                    }
                }
                // get data for comboCurve into it
                this.comboBoxCurve.Items.Clear();
                for (int i = 0; i < dsCurve.Length; i++)
                {
                    this.comboBoxCurve.Items.Add(dsCurve[i].name);
                    if (pen.curveStyle == dsCurve[i].curveStyle)
                    {
                        idx_crv = i;
                        }
                }
                // items anwählen auf dem Bildschirm
                this.comboBoxColor.SelectedIndex = idx_col;
                // As for functions, -1 leaves the box empty, and validationCheck rejects "setzen"
                // until a value is chosen.
                this.comboBoxStyle.SelectedIndex = idx_sty;
                this.comboBoxCurve.SelectedIndex = idx_crv;
                // Breite
                this.textBoxWidth.Text = pen.width.ToString(MVExpression.cultureProvider);
            }
            catch (Exception exc)
            {
                // Errors are shown and swallowed; the dialog stays open.
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Button "setzen" wurde betätigt.
        /// </summary>
        private void buttonSet_Click(object sender, EventArgs e)
        {
            try
            {
                // With no plots at all there is nothing to edit, so the click is silently ignored.
                if ((this.comboBoxFct.Items.Count == 0) && (this.comboBoxDataset.Items.Count == 0))
                {
                    return;
                }
                // Die Plausibilität der Daten ZUERST überprüfen!
                string s;
                // Validation runs before any write, so a pen is never left half-updated by invalid
                // input.
                if (!this.validationCheck(out s))
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + s);
                    return;
                }
                // The two selection handlers keep the boxes exclusive, so exactly one of these two
                // branches applies when a plot is selected.
                if ((this.comboBoxDataset.SelectedIndex == -1) && (this.comboBoxFct.SelectedIndex > -1))
                {   // Funktion ausgewählt
                    MVPen pen = this.localPlotList.Find(x => (x.isFunction() && (String.Compare(x.name, this.comboBoxFct.SelectedItem.ToString()) == 0)))?.mvPen;
                    // The pen is looked up again by the name in the combo box; since it belongs to
                    // the local copy, changes stay invisible to the caller until "ok".
                    if (pen == null)
                    {
                        throw new Exception("Datenfehler: Die angewählten Daten der Funktion konnten nicht gefunden werden!");
                    }
                    // nach Überprüfung: data ans Datenfeld
                    pen.color = fctColors[this.comboBoxColor.SelectedIndex];
                    // Valid indices are guaranteed by validationCheck, and the arrays match the
                    // ones used to fill the boxes in comboBoxFct_SelectedIndexChanged.
                    pen.dashStyle = fctStyle[this.comboBoxStyle.SelectedIndex].dashStyle;
                    pen.curveStyle = fctCurve[this.comboBoxCurve.SelectedIndex].curveStyle;
                    double dval;
                    // The parse result is ignored because validationCheck already accepted this
                    // text.
                    MVExpression.getDoubleFromString(this.textBoxWidth.Text, out dval);
                    pen.width = (float)dval;
                    // merken, daß sich die Daten ändern (für OK-Button)
                    this.dialogDataChanged = true;
                }   // Funtkion ausgewählt
                else if ((this.comboBoxFct.SelectedIndex == -1) && (this.comboBoxDataset.SelectedIndex > -1))
                {   // Datenreihe ausgewählt
                    MVPen pen = this.localPlotList.Find(x => (x.isDataset() && (String.Compare(x.name, this.comboBoxDataset.SelectedItem.ToString()) == 0)))?.mvPen;
                    // Same lookup as in comboBoxDs_SelectedIndexChanged, with the first dataset of
                    // that name being changed.
                    if (pen == null)
                    {
                        throw new Exception("Datenfehler: Die angewählten Daten der Datenreihe konnten nicht gefunden werden!");
                    }
                    // nach Überprüfung: data ans Datenfeld
                    pen.color = dsColors[this.comboBoxColor.SelectedIndex];
                    // Uses the ds* arrays, which filled the boxes while a dataset was selected.
                    pen.dashStyle = dsStyle[this.comboBoxStyle.SelectedIndex].dashStyle;
                    pen.curveStyle = dsCurve[this.comboBoxCurve.SelectedIndex].curveStyle;
                    double dval;
                    // Parse result ignored for the same reason as in the function branch.
                    MVExpression.getDoubleFromString(this.textBoxWidth.Text, out dval);
                    pen.width = (float)dval;
                    // merken, daß sich die Daten ändern (für OK-Button)
                    this.dialogDataChanged = true;
                }   // Datenreihe ausgewählt
                else
                {
                    // Reached when neither box has a selection.
                    MessageBox.Show("Wählen Sie zuerst eine Funktion oder Datenreihe aus!");
                }

            }
            catch (Exception exc)
            {
                // The extra text is shown ahead of the standard exception message.
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!");
            }
        }

        /// <summary>
        /// Button "cancel" wurde betätigt.
        /// </summary>
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Drops the edited copies; the caller's list and its plots stay as they were.
                this.localPlotList.Clear();
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Button "ok" wurde betätigt.
        /// </summary>
        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The caller keeps the same list object, but its entries are replaced by the local
                // copies, so every holder of that list sees the edited plots.
                this.pOrgPlotList.Clear();
                foreach (MVSinglePlot pl in this.localPlotList)
                {
                    this.pOrgPlotList.Add(pl);
                }
                // The copies now belong to the caller's list; clearing only empties this dialog's
                // list.
                this.localPlotList.Clear();
                // Without any "setzen" the dialog does not set OK here, even though the caller's
                // list was still refilled with copies.
                if (this.dialogDataChanged)
                {
                    this.DialogResult = DialogResult.OK;
                }
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// key-handling
        /// </summary>
        private void MVAppearanceForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is enabled in InitializeComponent, so the form gets these keys even while
            // a child control has focus.
            if (e.KeyCode == Keys.F1)
            {   // HTML-Help starten
                Help.ShowHelp(this, "MVs2Help.chm", HelpNavigator.KeywordIndex, "Zeichenstile");
            }
            if (e.KeyCode == Keys.Escape)
            {
                // Passing null is possible because buttonCancel_Click does not read its arguments.
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed components are disposed only on an explicit Dispose, not during
            // finalization.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelFct = new System.Windows.Forms.Label();
            this.labelOr = new System.Windows.Forms.Label();
            this.labelDataset = new System.Windows.Forms.Label();
            this.labelColor = new System.Windows.Forms.Label();
            this.labelStyle = new System.Windows.Forms.Label();
            this.labelCurve = new System.Windows.Forms.Label();
            this.labelWidth = new System.Windows.Forms.Label();
            this.comboBoxFct = new System.Windows.Forms.ComboBox();
            this.comboBoxDataset = new System.Windows.Forms.ComboBox();
            this.comboBoxColor = new System.Windows.Forms.ComboBox();
            this.comboBoxStyle = new System.Windows.Forms.ComboBox();
            this.comboBoxCurve = new System.Windows.Forms.ComboBox();
            this.textBoxWidth = new System.Windows.Forms.TextBox();
            this.buttonSet = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelFct
            // 
            this.labelFct.AutoSize = true;
            this.labelFct.Location = new System.Drawing.Point(39, 43);
            this.labelFct.Name = "labelFct";
            this.labelFct.Size = new System.Drawing.Size(51, 13);
            this.labelFct.TabIndex = 0;
            this.labelFct.Text = "Funktion:";
            // 
            // labelOr
            // 
            this.labelOr.AutoSize = true;
            this.labelOr.Location = new System.Drawing.Point(98, 63);
            this.labelOr.Name = "labelOr";
            this.labelOr.Size = new System.Drawing.Size(28, 13);
            this.labelOr.TabIndex = 1;
            this.labelOr.Text = "oder";
            // 
            // labelDataset
            // 
            this.labelDataset.AutoSize = true;
            this.labelDataset.Location = new System.Drawing.Point(39, 81);
            this.labelDataset.Name = "labelDataset";
            this.labelDataset.Size = new System.Drawing.Size(62, 13);
            this.labelDataset.TabIndex = 2;
            this.labelDataset.Text = "Datenreihe:";
            // 
            // labelColor
            // 
            this.labelColor.AutoSize = true;
            this.labelColor.Location = new System.Drawing.Point(39, 143);
            this.labelColor.Name = "labelColor";
            this.labelColor.Size = new System.Drawing.Size(37, 13);
            this.labelColor.TabIndex = 3;
            this.labelColor.Text = "Farbe:";
            // 
            // labelStyle
            // 
            this.labelStyle.AutoSize = true;
            this.labelStyle.Location = new System.Drawing.Point(39, 182);
            this.labelStyle.Name = "labelStyle";
            this.labelStyle.Size = new System.Drawing.Size(24, 13);
            this.labelStyle.TabIndex = 4;
            this.labelStyle.Text = "Stil:";
            // 
            // labelCurve
            // 
            this.labelCurve.AutoSize = true;
            this.labelCurve.Location = new System.Drawing.Point(39, 221);
            this.labelCurve.Name = "labelCurve";
            this.labelCurve.Size = new System.Drawing.Size(38, 13);
            this.labelCurve.TabIndex = 5;
            this.labelCurve.Text = "Kurve:";
            // 
            // labelWidth
            // 
            this.labelWidth.AutoSize = true;
            this.labelWidth.Location = new System.Drawing.Point(39, 260);
            this.labelWidth.Name = "labelWidth";
            this.labelWidth.Size = new System.Drawing.Size(37, 13);
            this.labelWidth.TabIndex = 6;
            this.labelWidth.Text = "Breite:";
            // 
            // comboBoxFct
            // 
            this.comboBoxFct.FormattingEnabled = true;
            this.comboBoxFct.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.comboBoxFct.Location = new System.Drawing.Point(132, 40);
            this.comboBoxFct.MaxLength = 48;
            this.comboBoxFct.Name = "comboBoxFct";
            this.comboBoxFct.Size = new System.Drawing.Size(198, 21);
            this.comboBoxFct.TabIndex = 7;
            this.comboBoxFct.SelectedIndexChanged += new System.EventHandler(this.comboBoxFct_SelectedIndexChanged);
            // 
            // comboBoxDataset
            // 
            this.comboBoxDataset.FormattingEnabled = true;
            this.comboBoxDataset.Location = new System.Drawing.Point(132, 78);
            this.comboBoxDataset.MaxLength = 48;
            this.comboBoxDataset.Name = "comboBoxDataset";
            this.comboBoxDataset.Size = new System.Drawing.Size(198, 21);
            this.comboBoxDataset.TabIndex = 8;
            this.comboBoxDataset.SelectedIndexChanged += new System.EventHandler(this.comboBoxDs_SelectedIndexChanged);
            // 
            // comboBoxColor
            // 
            this.comboBoxColor.FormattingEnabled = true;
            this.comboBoxColor.Location = new System.Drawing.Point(132, 140);
            this.comboBoxColor.MaxLength = 32;
            this.comboBoxColor.Name = "comboBoxColor";
            this.comboBoxColor.Size = new System.Drawing.Size(121, 21);
            this.comboBoxColor.TabIndex = 9;
            // 
            // comboBoxStyle
            // 
            this.comboBoxStyle.FormattingEnabled = true;
            this.comboBoxStyle.Location = new System.Drawing.Point(132, 179);
            this.comboBoxStyle.MaxLength = 32;
            this.comboBoxStyle.Name = "comboBoxStyle";
            this.comboBoxStyle.Size = new System.Drawing.Size(121, 21);
            this.comboBoxStyle.TabIndex = 10;
            // 
            // comboBoxCurve
            // 
            this.comboBoxCurve.FormattingEnabled = true;
            this.comboBoxCurve.Location = new System.Drawing.Point(132, 218);
            this.comboBoxCurve.MaxLength = 32;
            this.comboBoxCurve.Name = "comboBoxCurve";
            this.comboBoxCurve.Size = new System.Drawing.Size(121, 21);
            this.comboBoxCurve.TabIndex = 11;
            // 
            // textBoxWidth
            // 
            this.textBoxWidth.Location = new System.Drawing.Point(132, 257);
            this.textBoxWidth.MaxLength = 5;
            this.textBoxWidth.Name = "textBoxWidth";
            this.textBoxWidth.Size = new System.Drawing.Size(63, 20);
            this.textBoxWidth.TabIndex = 12;
            // 
            // buttonSet
            // 
            this.buttonSet.Location = new System.Drawing.Point(377, 43);
            this.buttonSet.Name = "buttonSet";
            this.buttonSet.Size = new System.Drawing.Size(75, 56);
            this.buttonSet.TabIndex = 13;
            this.buttonSet.Text = "setzen";
            this.buttonSet.UseVisualStyleBackColor = true;
            this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(48, 310);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(160, 23);
            this.buttonCancel.TabIndex = 14;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(279, 310);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(160, 23);
            this.buttonOk.TabIndex = 15;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // MVFormAppearance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(499, 375);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSet);
            this.Controls.Add(this.textBoxWidth);
            this.Controls.Add(this.comboBoxCurve);
            this.Controls.Add(this.comboBoxStyle);
            this.Controls.Add(this.comboBoxColor);
            this.Controls.Add(this.comboBoxDataset);
            this.Controls.Add(this.comboBoxFct);
            this.Controls.Add(this.labelWidth);
            this.Controls.Add(this.labelCurve);
            this.Controls.Add(this.labelStyle);
            this.Controls.Add(this.labelColor);
            this.Controls.Add(this.labelDataset);
            this.Controls.Add(this.labelOr);
            this.Controls.Add(this.labelFct);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(515, 414);
            this.MinimumSize = new System.Drawing.Size(515, 414);
            this.Name = "MVAppearanceForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Zeichenstile";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVAppearanceForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
