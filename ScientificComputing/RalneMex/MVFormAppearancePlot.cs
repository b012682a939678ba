/*
 * Dialog that edits the drawing pen (color, dash style, curve style, width) of exactly one plot,
 * working on a copy made with getCopy and writing that copy back into the caller's array only on
 * Ok. For differential-equation plots, comboBoxMethod lists the methods or system functions first,
 * then an optional separator line, then the drawable additional functions; separatorIndex and
 * localAddFctList turn a combo index back into the pen it stands for. Picking an entry loads that
 * pen into the style controls through fillData. "setzen" checks the controls with validationCheck,
 * builds a pen with getDataItem and copies it onto the selected pen when the values differ,
 * setting dialogDataChanged. Ok sets DialogResult.OK only when at least one pen was changed that
 * way.
 */
using MCAnalysis;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace RalneMex
{
    /// <summary>
    /// Formular zur Festlegung der Zeichenstile einer Plot-Kurve
    /// </summary>
    public class MVFormAppearancePlot : Form
    {
        #region Member

        /// <summary>
        /// Model whose scalar list feeds the expression evaluator used for the width field.
        /// </summary>
        private MVModel pOrgModel;
        /// <summary>
        /// Working copy that all edits go into; the caller's plot is replaced by it only in
        /// buttonOk_Click.
        /// </summary>
        private MVSinglePlot localPlot;
        /// <summary>
        /// Caller's one-element array; slot 0 is overwritten with localPlot on Ok.
        /// </summary>
        private MVSinglePlot[] org_mvSp_Array;
        /// <summary>
        /// Drawable additional functions in the same order as their entries after the separator in
        /// comboBoxMethod, so entry index k maps to element k - separatorIndex - 1.
        /// </summary>
        private List<MVAddDglFct> localAddFctList;
        /// <summary>
        /// Number of method/function entries, which is also the index the separator line takes; -1
        /// while the list is being rebuilt or when the plot has no method list.
        /// </summary>
        private int separatorIndex;
        /// <summary>
        /// Built over the model's scalar list and passed to every parse of the width text.
        /// </summary>
        private MCExpressionEval mcExpressionEval;

        /// <summary>
        /// Set only when buttonSet_Click actually changed a pen; decides whether Ok reports
        /// DialogResult.OK.
        /// </summary>
        private bool dialogDataChanged;

        /// <summary>
        /// The combo boxes get these tables' entries in array order, so a combo index equals the
        /// array index; fillData and getDataItem rely on that.
        /// </summary>
        private static readonly string[] plotColors = MVFormAppearance.plotColors;
        private static readonly MVFormAppearance.MVComboDashStyle[] plotStyle = MVFormAppearance.plotStyle;
        private static readonly MVFormAppearance.MVComboCurveStyle[] plotCurve = MVFormAppearance.plotCurve;

        /// <summary>
        /// Inclusive bounds for the line width checked in validationCheck, so 0 and 25 are both
        /// accepted.
        /// </summary>
        private const float MIN_LINEWIDTH = 0.0f;
        private const float MAX_LINEWIDTH = 25.0f;

        #endregion

        #region Konstruktoren

        public MVFormAppearancePlot(object sender, MVModel pOM, MVSinglePlot[] pOSP_Array, string addFctName)
        {
            InitializeComponent();
            this.Icon = new System.Drawing.Icon(GetType(), "RalneMex_Icon18.ico");
            // Set after InitializeComponent, so it overrides the designer's MaxLength of 48.
            this.comboBoxName.MaxLength = MVFormMain.Const_ComboBoxName_MaxLength;

            this.pOrgModel = pOM;
            // The dialog handles exactly one plot; anything else is rejected before any state is
            // built.
            if (pOSP_Array == null || pOSP_Array.Length != 1)
            {
                throw new Exception("Interner Fehler in den Übergabeparametern: [Array" + (pOSP_Array == null ? "=null" : ".Length=" + pOSP_Array.Length.ToString() + "!=1") + "]!");
            }
            this.org_mvSp_Array = pOSP_Array;        // *** extern object
            // Editing a copy keeps the caller's plot untouched until Ok replaces the array slot.
            this.localPlot = this.org_mvSp_Array[0].getCopy();    // * intern copy
            this.localAddFctList = new List<MVAddDglFct>();
            this.separatorIndex = -1;
            this.mcExpressionEval = new MCExpressionEval(this.pOrgModel.mcScalarList, null, null);
            this.dialogDataChanged = false;

            for (int i = 0; i < plotColors.Length; i++) this.comboBoxColor.Items.Add(plotColors[i]);
            for (int i = 0; i < plotStyle.Length; i++) this.comboBoxStyle.Items.Add(plotStyle[i].name);
            for (int i = 0; i < plotCurve.Length; i++) this.comboBoxCurve.Items.Add(plotCurve[i].name);
            this.labelAddFctType.Text = string.Empty;

            // Selecting index 0 fires comboBoxName_SelectedIndexChanged, which fills
            // comboBoxMethod and sets separatorIndex; the preselection loop below depends on both
            // being ready.
            this.updateComboBoxName();
            this.comboBoxName.SelectedIndex = 0;

            // Preselects the additional function named by the caller, searching only the entries
            // after the separator and comparing with the same decorated text that the list was
            // filled with.
            if (localPlot.isDglGew() && addFctName.Length > 0)
            {
                for (int i = (this.separatorIndex + 1); i < this.comboBoxMethod.Items.Count; i++)
                {
                    if (string.Compare(this.comboBoxMethod.Items[i].ToString(), this.getAddFctMethodBoxString(localPlot, addFctName)) == 0)
                    {
                        this.comboBoxMethod.SelectedIndex = i;
                        break;
                    }
                }
            }
        } // MVFormAppearancePlot (Konstruktor)


        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst);
        } // showStdExceptionMessage

        /// <summary>
        /// The name box only ever holds the single plot's name.
        /// </summary>
        private void updateComboBoxName()
        {
            this.comboBoxName.Items.Clear();
            this.comboBoxName.Items.Add(this.localPlot.name);
        } // updateComboBoxName


        /// <summary>
        /// Maps the pen's values to combo indexes by linear search; when several entries match, the
        /// last one wins, and when none matches the index stays -1, which clears the selection and
        /// later fails validationCheck. A null pen leaves all controls as they were.
        /// </summary>
        private void fillData(MVPen mvPen)
        {
            if (mvPen == null) return;

            int i;
            int colorItem = -1, styleItem = -1, curveItem = -1;
            // Farbe
            for (i = 0; i < plotColors.Length; i++)
            {
                if (String.Compare(plotColors[i], mvPen.color) == 0) colorItem = i;
            }
            // Stil
            for (i = 0; i < plotStyle.Length; i++)
                if (plotStyle[i].dashStyle == mvPen.dashStyle) styleItem = i;
            // Kurve
            for (i = 0; i < plotCurve.Length; i++)
                if (plotCurve[i].curveStyle == mvPen.curveStyle) curveItem = i;

            this.comboBoxColor.SelectedIndex = colorItem;
            this.comboBoxStyle.SelectedIndex = styleItem;
            this.comboBoxCurve.SelectedIndex = curveItem;

            // Width is formatted with the culture from the main options so it parses back with the
            // same decimal separator.
            this.textBoxWidth.Text = mvPen.width.ToString(MCOptions.getMainOptionElement().cultureProvider);
        } // fillData


        /// <summary>
        /// Reads the selected indexes directly, so it must run only after validationCheck has
        /// passed; an index of -1 would throw here.
        /// </summary>
        private MVPen getDataItem(out String rc_Str)
        {
            MVPen mvPen = new MVPen();
            string errMsg = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\n";
            rc_Str = string.Empty;

            mvPen.color = plotColors[this.comboBoxColor.SelectedIndex];
            mvPen.dashStyle = plotStyle[this.comboBoxStyle.SelectedIndex].dashStyle;
            mvPen.curveStyle = plotCurve[this.comboBoxCurve.SelectedIndex].curveStyle;

            // The parse result code is not looked at here because validationCheck has already
            // parsed the same text.
            MVExpression.getDoubleFromStringWithErrorCode(this.textBoxWidth.Text, out double widthValue, this.mcExpressionEval);
            mvPen.width = (float)widthValue;

            if (rc_Str.Length > 0) rc_Str = errMsg + rc_Str;
            return mvPen;
        } // getDataItem


        /// <summary>
        /// Collects every problem into one message instead of stopping at the first; returns true
        /// only when nothing was added.
        /// </summary>
        private bool validationCheck(out String rc_Str)
        {
            MVExpression.RCDouble parseError;
            rc_Str = string.Empty;

            if (this.comboBoxColor.SelectedIndex < 0)
            {
                rc_Str += "- Keine gültige Farbe!\r\n";
            }
            if (this.comboBoxStyle.SelectedIndex < 0)
            {
                rc_Str += "- Kein gültiger Stil!\r\n";
            }
            if (this.comboBoxCurve.SelectedIndex < 0)
            {
                rc_Str += "- Kein gültiger Kurventyp!\r\n";
            }
            if ((parseError = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxWidth.Text, out double widthValue, this.mcExpressionEval)) != MVExpression.RCDouble.RC_OK)
            {
                rc_Str += "- Formatfehler bei der Breite! \t- ErrorCode [" + parseError.ToString() + "]\r\n";
            }
            // The range check runs even after a parse error, using whatever value the parser left;
            // e.g. "30" parses fine but fails here because 30 > 25.
            float width = (float)widthValue;
            if (width < MIN_LINEWIDTH || width > MAX_LINEWIDTH)
            {
                rc_Str += "- Breite nicht im gültigen Bereich [" + MIN_LINEWIDTH.ToString() + ", " + MAX_LINEWIDTH.ToString() + "]!\r\n";
            }
            return (rc_Str.Length == 0);
        } // validationCheck


        /// <summary>
        /// Adds " (AddFct)" when an additional function shares its name with a system function or a
        /// method type name, e.g. method "Euler" and add function "Euler" give the entry "Euler
        /// (AddFct)"; otherwise the name is returned unchanged.
        /// </summary>
        private string getAddFctMethodBoxString(MVSinglePlot pt, string addFctName)
        {
            if (pt.isDglSysGew())
            {
                foreach (RalneMexSysGew.RalneMexSysFct ralneMexSysFct in ((RalneMexSysGew)(pt)).ralneMexSysFctList)
                {
                    if (string.Compare(ralneMexSysFct.name, addFctName) == 0) return addFctName + " (AddFct)";
                }
            }
            else if (pt.isDglGew())
            {
                foreach (RalneMexMethod ralneMexMethod in ((RalneMexGew)(pt)).mvMethodList)
                {
                    if (string.Compare(ralneMexMethod.typeName, addFctName) == 0) return addFctName + " (AddFct)";
                }
            }
            return addFctName;
        } // getAddFctMethodBoxString


        #endregion

        #region Event-Handler

        /// <summary>
        /// Rebuilds comboBoxMethod for the plot, or, for a plot without methods, shows its own pen
        /// directly.
        /// </summary>
        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                MVSinglePlot pt = this.localPlot;
                if (pt == null) return;
                MVPen mvPen = pt.mvPen;
                this.localAddFctList.Clear();
                // Reset before the SelectedIndex = -1 below: that assignment can fire
                // comboBoxMethod_SelectedIndexChanged, and with separatorIndex at -1 the handler
                // sees index == separatorIndex and returns instead of indexing the cleared list.
                this.separatorIndex = -1;

                if (pt.isDglSysGew())
                {
                    this.labelMethod.Text = "Funktion:";
                    this.comboBoxMethod.SelectedIndex = -1;
                    this.comboBoxMethod.Items.Clear();
                    foreach (RalneMexSysGew.RalneMexSysFct ralneMexSysFct in ((RalneMexSysGew)(pt)).ralneMexSysFctList)
                    {
                        this.comboBoxMethod.Items.Add(ralneMexSysFct.name);
                    }
                    // Example: 3 system functions and 2 drawable add functions give entries 0–2
                    // functions, 3 separator, 4–5 add functions, with separatorIndex 3.
                    this.separatorIndex = this.comboBoxMethod.Items.Count;

                    // The separator is added only when at least one add function is drawable;
                    // without it separatorIndex equals the item count and no index reaches the
                    // add-function branch.
                    int drawableAddFcts = ((RalneMexSysGew)(pt)).mvAddFctList.Count(x => x.isDrawable() == true);
                    if (drawableAddFcts > 0)
                    {
                        this.comboBoxMethod.Items.Add("--------------------");
                        foreach (MVAddDglFct mvAddDglFct in ((RalneMexSysGew)(pt)).mvAddFctList)
                        {
                            if (mvAddDglFct.isDrawable())
                            {
                                this.comboBoxMethod.Items.Add(getAddFctMethodBoxString(pt, mvAddDglFct.name));
                                this.localAddFctList.Add(mvAddDglFct);
                            }
                        }
                    }
                    // Selecting the first entry fires comboBoxMethod_SelectedIndexChanged, which
                    // loads its pen; if the list starts with the separator, nothing is loaded.
                    this.comboBoxMethod.SelectedIndex = this.comboBoxMethod.Items.Count > 0 ? 0 : -1;
                }
                else if (pt.isDglGew())
                {
                    this.labelMethod.Text = "Verfahren:";
                    this.comboBoxMethod.SelectedIndex = -1;
                    this.comboBoxMethod.Items.Clear();
                    foreach (RalneMexMethod ralneMexMethod in ((RalneMexGew)(pt)).mvMethodList)
                    {
                        this.comboBoxMethod.Items.Add(ralneMexMethod.typeName);
                    }
                    this.separatorIndex = this.comboBoxMethod.Items.Count;

                    int drawableAddFcts = ((RalneMexGew)(pt)).mvAddFctList.Count(x => x.isDrawable() == true);
                    if (drawableAddFcts > 0)
                    {
                        this.comboBoxMethod.Items.Add("--------------------");
                        foreach (MVAddDglFct mvAddDglFct in ((RalneMexGew)(pt)).mvAddFctList)
                        {
                            if (mvAddDglFct.isDrawable())
                            {
                                this.comboBoxMethod.Items.Add(getAddFctMethodBoxString(pt, mvAddDglFct.name));
                                this.localAddFctList.Add(mvAddDglFct);
                            }
                        }
                    }
                    this.comboBoxMethod.SelectedIndex = this.comboBoxMethod.Items.Count > 0 ? 0 : -1;
                }
                else
                {
                    // Plain plot: no method list, so its own pen fills the controls.
                    this.labelMethod.Text = "Verfahren:";
                    this.comboBoxMethod.SelectedIndex = -1;
                    this.comboBoxMethod.Items.Clear();
                    fillData(mvPen);
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // comboBoxName_SelectedIndexChanged


        /// <summary>
        /// Resolves the selected entry to a pen and loads it; the separator entry is ignored so the
        /// controls keep their values.
        /// </summary>
        private void comboBoxMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                MVSinglePlot mvSPt = this.localPlot;
                if (mvSPt == null) return;
                MVPen mvPen = mvSPt.mvPen;
                this.labelAddFctType.Text = string.Empty;

                if (mvSPt.isDglSysGew())
                {
                    if (this.comboBoxMethod.SelectedIndex == this.separatorIndex)
                    {
                        return;
                    }
                    else if (this.comboBoxMethod.SelectedIndex < this.separatorIndex)
                    {
                        // Looked up by display text; a missing match gives a null pen, which
                        // fillData ignores.
                        string fctName = this.comboBoxMethod.SelectedItem != null ? this.comboBoxMethod.SelectedItem.ToString() : string.Empty;
                        RalneMexSysGew.RalneMexSysFct dglSysFct = ((RalneMexSysGew)(mvSPt)).ralneMexSysFctList.Find(x => String.Compare(x.name, fctName) == 0);
                        mvPen = dglSysFct != null ? dglSysFct.mvPen : null;
                    }
                    else
                    {
                        // Example from the list above: entry 5 with separatorIndex 3 gives
                        // localAddFctList[5 - 3 - 1] = element 1.
                        MVAddDglFct mvAddFct = this.localAddFctList[this.comboBoxMethod.SelectedIndex - this.separatorIndex - 1];
                        mvPen = mvAddFct.mvPen;
                        // The type info label is shown only for add functions; it was cleared
                        // above for every other selection.
                        this.labelAddFctType.Text = mvAddFct.getAddFctTypeInfoString();
                    }
                }
                else if (mvSPt.isDglGew())
                {
                    if (this.comboBoxMethod.SelectedIndex == this.separatorIndex)
                    {
                        return;
                    }
                    else if (this.comboBoxMethod.SelectedIndex < this.separatorIndex)
                    {
                        string typeName = this.comboBoxMethod.SelectedItem != null ? this.comboBoxMethod.SelectedItem.ToString() : string.Empty;
                        RalneMexMethod dglMethod = ((RalneMexGew)(mvSPt)).mvMethodList.Find(x => String.Compare(x.typeName, typeName) == 0);
                        mvPen = dglMethod != null ? dglMethod.mvPen : null;
                    }
                    else
                    {
                        MVAddDglFct mvAddFct = this.localAddFctList[this.comboBoxMethod.SelectedIndex - this.separatorIndex - 1];
                        mvPen = mvAddFct.mvPen;
                        this.labelAddFctType.Text = mvAddFct.getAddFctTypeInfoString();
                    }
                }
                // For plots without methods mvPen is still the plot's own pen.
                fillData(mvPen);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // comboBoxMethod_SelectedIndexChanged


        /// <summary>
        /// Daten in den aktiven Bereich übernehmen
        /// </summary>
        private void buttonSet_Click(object sender, EventArgs e)
        {
            try
            {
                MVPen mvPen = null;

                // Validation runs first because getDataItem indexes the style tables with the
                // selected indexes without checking them.
                if (!this.validationCheck(out String rc_Str))
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + rc_Str);
                    return;
                }

                // Despite its name, mvPenOld holds the new values read from the controls; mvPen
                // below is the stored pen they are copied onto.
                MVPen mvPenOld = this.getDataItem(out rc_Str);
                if (rc_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + rc_Str, "Fehler");
                    return;
                }

                MVSinglePlot mvSPt = this.localPlot;
                // Default target for plots without a method list is the plot's own pen.
                mvPen = mvSPt?.mvPen;
                RalneMexMethod ralneMexMethod = null;
                // Same index-to-pen resolution as comboBoxMethod_SelectedIndexChanged, but
                // matching by the combo's Text instead of SelectedItem.
                if (mvSPt?.isDglSysGew() == true)
                {
                    if (this.comboBoxMethod.SelectedIndex == this.separatorIndex)
                    {
                        return;
                    }
                    else if (this.comboBoxMethod.SelectedIndex < this.separatorIndex)
                    {
                        // nur jede Funktion soll ein individuelles PenStyle erhalten, wenn ausgewählt
                        mvPen = ((RalneMexSysGew)(mvSPt)).ralneMexSysFctList.Find(x => string.Compare(x.name, this.comboBoxMethod.Text) == 0)?.mvPen;
                    }
                    else
                    {
                        mvPen = this.localAddFctList[this.comboBoxMethod.SelectedIndex - this.separatorIndex - 1].mvPen;
                    }
                }
                else if (mvSPt?.isDglGew() == true)
                {
                    if (this.comboBoxMethod.SelectedIndex == this.separatorIndex)
                    {
                        return;
                    }
                    else if (this.comboBoxMethod.SelectedIndex < this.separatorIndex)
                    {
                        // nur jedes Verfahren soll ein individuelles PenStyle erhalten, wenn ausgewählt
                        ralneMexMethod = ((RalneMexGew)(mvSPt)).mvMethodList.Find(x => string.Compare(x.typeName, this.comboBoxMethod.Text) == 0);
                        mvPen = ralneMexMethod?.mvPen;
                    }
                    else
                    {
                        mvPen = this.localAddFctList[this.comboBoxMethod.SelectedIndex - this.separatorIndex - 1].mvPen;
                    }
                }

                // Richtungwsfeld nur lineare Darstellung der Differentialgleichung ermöglichen
                if (ralneMexMethod != null && ralneMexMethod.mvMethodType == RalneMexMethod.MVMethodType.DIRECTION_FIELD)
                    mvPenOld.curveStyle = MVPen.MVCurveStyle.MVLINEAR;

                // Copying only on a real difference keeps dialogDataChanged false when "setzen" is
                // pressed without edits.
                if (mvPen != null && mvPenOld.isDifferentFrom(mvPen))
                {
                    mvPenOld.copyTo(mvPen);
                    this.dialogDataChanged = true;
                }
                else if (mvPen == null)
                {
                    MessageBox.Show("Wählen Sie zuerst eine Funktion, Datenreihe oder Differentialgleichung mit ggf. einem Verfahren aus! Es konnte keine Zeichenstil-Auswahl erkannt werden!");
                }
                return;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!");
            }
        } // buttonSet_Click

        /// <summary>
        /// Abbruch Dialog, halte alte Einstellungen
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Closing without touching org_mvSp_Array leaves the caller's plot as it was.
            try
            {
                this.localAddFctList.Clear();
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // buttonCancel_Click

        /// <summary>
        /// Ok: ggf. Änderungen übernehmen
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // The slot is replaced even when nothing changed; the caller learns about changes
                // only through DialogResult.
                this.org_mvSp_Array[0] = this.localPlot;
                this.localAddFctList.Clear();

                // Without a change, DialogResult is not set here.
                if (this.dialogDataChanged)
                {
                    this.DialogResult = DialogResult.OK;
                }
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // buttonOk_Click


        /// <summary>
        /// Works form-wide because KeyPreview is enabled in InitializeComponent; F1 opens the help
        /// file at the keyword index "Zeichenstile", Escape acts like the cancel button.
        /// </summary>
        private void MVAppearanceForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Zeichenstile");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        } // MVAppearanceForm_KeyDown

        #endregion

        #region Form Designer Support | nicht manuell updaten

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private IContainer components = null;
        private Label labelPlot;
        private Label labelColor;
        private Label labelStyle;
        private Label labelCurve;
        private Label labelWidth;
        private ComboBox comboBoxName;
        private ComboBox comboBoxColor;
        private ComboBox comboBoxStyle;
        private ComboBox comboBoxCurve;
        private TextBox textBoxWidth;
        private Button buttonSet;
        private Button buttonCancel;
        private Button buttonOk;
        private Label labelMethod;
        private ComboBox comboBoxMethod;
        private Label labelAddFctType;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on explicit disposal, not when called from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelPlot = new System.Windows.Forms.Label();
            this.labelColor = new System.Windows.Forms.Label();
            this.labelStyle = new System.Windows.Forms.Label();
            this.labelCurve = new System.Windows.Forms.Label();
            this.labelWidth = new System.Windows.Forms.Label();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.comboBoxColor = new System.Windows.Forms.ComboBox();
            this.comboBoxStyle = new System.Windows.Forms.ComboBox();
            this.comboBoxCurve = new System.Windows.Forms.ComboBox();
            this.textBoxWidth = new System.Windows.Forms.TextBox();
            this.buttonSet = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.labelMethod = new System.Windows.Forms.Label();
            this.comboBoxMethod = new System.Windows.Forms.ComboBox();
            this.labelAddFctType = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // labelPlot
            this.labelPlot.AutoSize = true;
            this.labelPlot.Location = new System.Drawing.Point(39, 43);
            this.labelPlot.Name = "labelPlot";
            this.labelPlot.Size = new System.Drawing.Size(28, 13);
            this.labelPlot.TabIndex = 0;
            this.labelPlot.Text = "Plot:";

            // labelColor
            this.labelColor.AutoSize = true;
            this.labelColor.Location = new System.Drawing.Point(39, 133);
            this.labelColor.Name = "labelColor";
            this.labelColor.Size = new System.Drawing.Size(37, 13);
            this.labelColor.TabIndex = 4;
            this.labelColor.Text = "Farbe:";

            // labelStyle
            this.labelStyle.AutoSize = true;
            this.labelStyle.Location = new System.Drawing.Point(39, 169);
            this.labelStyle.Name = "labelStyle";
            this.labelStyle.Size = new System.Drawing.Size(24, 13);
            this.labelStyle.TabIndex = 6;
            this.labelStyle.Text = "Stil:";

            // labelCurve
            this.labelCurve.AutoSize = true;
            this.labelCurve.Location = new System.Drawing.Point(39, 205);
            this.labelCurve.Name = "labelCurve";
            this.labelCurve.Size = new System.Drawing.Size(38, 13);
            this.labelCurve.TabIndex = 8;
            this.labelCurve.Text = "Kurve:";

            // labelWidth
            this.labelWidth.AutoSize = true;
            this.labelWidth.Location = new System.Drawing.Point(39, 241);
            this.labelWidth.Name = "labelWidth";
            this.labelWidth.Size = new System.Drawing.Size(37, 13);
            this.labelWidth.TabIndex = 10;
            this.labelWidth.Text = "Breite:";

            // comboBoxName
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.comboBoxName.Location = new System.Drawing.Point(132, 40);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(198, 21);
            this.comboBoxName.TabIndex = 1;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);

            // comboBoxColor
            this.comboBoxColor.FormattingEnabled = true;
            this.comboBoxColor.Location = new System.Drawing.Point(132, 130);
            this.comboBoxColor.MaxLength = 48;
            this.comboBoxColor.Name = "comboBoxColor";
            this.comboBoxColor.Size = new System.Drawing.Size(121, 21);
            this.comboBoxColor.TabIndex = 5;

            // comboBoxStyle
            this.comboBoxStyle.FormattingEnabled = true;
            this.comboBoxStyle.Location = new System.Drawing.Point(132, 166);
            this.comboBoxStyle.MaxLength = 48;
            this.comboBoxStyle.Name = "comboBoxStyle";
            this.comboBoxStyle.Size = new System.Drawing.Size(121, 21);
            this.comboBoxStyle.TabIndex = 7;

            // comboBoxCurve
            this.comboBoxCurve.FormattingEnabled = true;
            this.comboBoxCurve.Location = new System.Drawing.Point(132, 202);
            this.comboBoxCurve.MaxLength = 48;
            this.comboBoxCurve.Name = "comboBoxCurve";
            this.comboBoxCurve.Size = new System.Drawing.Size(121, 21);
            this.comboBoxCurve.TabIndex = 9;

            // textBoxWidth
            this.textBoxWidth.Location = new System.Drawing.Point(132, 238);
            this.textBoxWidth.MaxLength = 5;
            this.textBoxWidth.Name = "textBoxWidth";
            this.textBoxWidth.Size = new System.Drawing.Size(63, 20);
            this.textBoxWidth.TabIndex = 11;

            // buttonSet
            this.buttonSet.Location = new System.Drawing.Point(377, 40);
            this.buttonSet.Name = "buttonSet";
            this.buttonSet.Size = new System.Drawing.Size(75, 21);
            this.buttonSet.TabIndex = 12;
            this.buttonSet.Text = "setzen";
            this.buttonSet.UseVisualStyleBackColor = true;
            this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);

            // buttonCancel
            this.buttonCancel.Location = new System.Drawing.Point(48, 294);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(160, 23);
            this.buttonCancel.TabIndex = 13;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);

            // buttonOk
            this.buttonOk.Location = new System.Drawing.Point(279, 294);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(160, 23);
            this.buttonOk.TabIndex = 14;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);

            // labelMethod
            this.labelMethod.AutoSize = true;
            this.labelMethod.Location = new System.Drawing.Point(129, 82);
            this.labelMethod.Name = "labelMethod";
            this.labelMethod.Size = new System.Drawing.Size(56, 13);
            this.labelMethod.TabIndex = 2;
            this.labelMethod.Text = "Verfahren:";

            // comboBoxMethod
            this.comboBoxMethod.FormattingEnabled = true;
            this.comboBoxMethod.Location = new System.Drawing.Point(191, 79);
            this.comboBoxMethod.MaxLength = 48;
            this.comboBoxMethod.Name = "comboBoxMethod";
            this.comboBoxMethod.Size = new System.Drawing.Size(139, 21);
            this.comboBoxMethod.TabIndex = 3;
            this.comboBoxMethod.SelectedIndexChanged += new System.EventHandler(this.comboBoxMethod_SelectedIndexChanged);

            // labelAddFctType
            this.labelAddFctType.AutoSize = true;
            this.labelAddFctType.Location = new System.Drawing.Point(347, 82);
            this.labelAddFctType.Name = "labelAddFctType";
            this.labelAddFctType.Size = new System.Drawing.Size(67, 13);
            this.labelAddFctType.TabIndex = 15;
            this.labelAddFctType.Text = "addFct-Type";

            // MVFormAppearancePlot
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(499, 348);
            this.Controls.Add(this.labelAddFctType);
            this.Controls.Add(this.comboBoxMethod);
            this.Controls.Add(this.labelMethod);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSet);
            this.Controls.Add(this.textBoxWidth);
            this.Controls.Add(this.comboBoxCurve);
            this.Controls.Add(this.comboBoxStyle);
            this.Controls.Add(this.comboBoxColor);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelWidth);
            this.Controls.Add(this.labelCurve);
            this.Controls.Add(this.labelStyle);
            this.Controls.Add(this.labelColor);
            this.Controls.Add(this.labelPlot);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(515, 387);
            this.MinimumSize = new System.Drawing.Size(515, 387);
            this.Name = "MVFormAppearancePlot";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Zeichenstile";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVAppearanceForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        } // InitializeComponent

        #endregion
    } // class
} // Namespace
