/*
 * Edits the drawing styles (color, dash style, curve style, width) of the model's plots on working
 * copies. The constructor fills localPlotList with the objects returned by getCopy, and "setzen"
 * writes the control values only into pens reached through those objects. Choosing a plot in
 * comboBoxName fills comboBoxMethod with the plot's functions or methods, a separator and its
 * drawable add functions. Choosing an entry there loads the matching pen into the style controls
 * through fillData. separatorIndex and localAddFctList are shared by the handlers to map a
 * method-combo index back to an add function; OK replaces the contents of the model's plot list
 * with the copies, cancel drops them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using MCAnalysis;

namespace RalneMex
{
    public partial class MVFormAppearance : Form
    {
        //
        // "static" data propertys
        //
        public const float MIN_LINEWIDTH = 0F;
        /// <summary>
        /// Both bounds are inclusive in validationCheck: widths 0 and 25 pass, 25.5 or -1 are
        /// rejected.
        /// </summary>
        public const float MAX_LINEWIDTH = 25F;

        /// <summary>
        /// The color combo is filled in this order, so a combo index is also an index into this
        /// array; fillData and getDataItem both rely on that.
        /// </summary>
        public static readonly string[] plotColors = {"Black", "Blue", "LightBlue", "Green", "LightGreen", 
                                                     "Red", "OrangeRed", "DarkGray" };

        /// <summary>
        /// Same index relation as plotColors, here for comboBoxStyle: entry i of the combo is
        /// plotStyle[i].
        /// </summary>
        public static readonly MVComboDashStyle[] plotStyle = { new MVComboDashStyle("solid", DashStyle.Solid), 
                                                               new MVComboDashStyle("dash", DashStyle.Dash), 
                                                               new MVComboDashStyle("dot", DashStyle.Dot) };

        /// <summary>
        /// Same index relation for comboBoxCurve; the combo shows the names, the pen stores the
        /// matching curveStyle value.
        /// </summary>
        public static readonly MVComboCurveStyle[] plotCurve = { new MVComboCurveStyle("linear", MVPen.MVCurveStyle.MVLINEAR), 
                                                                new MVComboCurveStyle("stairs", MVPen.MVCurveStyle.MVSTAIRS), 
                                                                new MVComboCurveStyle("crosses", MVPen.MVCurveStyle.MVCROSSES),
                                                                new MVComboCurveStyle("circles", MVPen.MVCurveStyle.MVCIRCLES),
                                                                new MVComboCurveStyle("bars vertical", MVPen.MVCurveStyle.MVBARS_VERTICAL) };

        //
        // my propertys
        //
        private MVModel pOrgModel;
        /// <summary>
        /// Working copies that every handler searches by plot name; all style edits land in pens
        /// reachable from here.
        /// </summary>
        private List<MVSinglePlot> localPlotList;
        /// <summary>
        /// The model's own list object; only the OK handler changes it, by clearing and refilling
        /// it.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;
        /// <summary>
        /// Holds the drawable add functions in combo order: the combo entry at separatorIndex + 1 +
        /// k belongs to localAddFctList[k].
        /// </summary>
        private List<MVAddDglFct> localAddFctList;
        /// <summary>
        /// Index of the separator row in comboBoxMethod, equal to the number of functions or
        /// methods listed before it. Example: 3 methods and 2 drawable add functions give rows 0-2
        /// methods, row 3 separator, rows 4 and 5 add functions; row 5 maps to localAddFctList[5 -
        /// 3 - 1] = [1]. It is -1 while no entries are listed.
        /// </summary>
        private int separatorIndex;
        /// <summary>
        /// Passed to the width parsing, so the width text is read with the model's scalar list
        /// available.
        /// </summary>
        private MCExpressionEval mcExpressionEval;

        /// <summary>
        /// Set only when "setzen" actually changes a pen; decides whether closing with OK reports
        /// DialogResult.OK.
        /// </summary>
        private bool dialogDataChanged;

        //
        // constructor
        //
        public MVFormAppearance(object sender, MVModel pOM)
        {
            // Must run first; all controls used below are created here.
            InitializeComponent();

            // Loads the icon as an embedded resource located relative to this form's type.
            this.Icon = new Icon(GetType(), "RalneMex_Icon18.ico");

            // Replaces the designer's length limit with the value shared with the main form.
            comboBoxName.MaxLength = MVFormMain.Const_ComboBoxName_MaxLength;
            pOrgModel = pOM;
            pOrgPlotList = pOrgModel.mvSinglePlotList;
            localPlotList = new List<MVSinglePlot>();
            localAddFctList = new List<MVAddDglFct>();
            separatorIndex = -1;
            mcExpressionEval = new MCExpressionEval(pOrgModel.mcScalarList, null, null);

            dialogDataChanged = false;

            // A null model list leaves the working list empty, so the name combo later holds only
            // the separator.
            if(pOrgPlotList != null)
            {
                foreach(MVSinglePlot pt in pOrgPlotList)
                {
                    localPlotList.Add(pt.getCopy());
                }
            }

            // The three loops keep array order, which preserves the combo-index-to-array-index
            // mapping.
            for (int i = 0; i < plotColors.Length; i++)
            {
                comboBoxColor.Items.Add(plotColors[i]);
            }

            for (int i = 0; i < plotStyle.Length; i++)
            {
                comboBoxStyle.Items.Add(plotStyle[i].name);
            }

            for (int i = 0; i < plotCurve.Length; i++)
            {
                comboBoxCurve.Items.Add(plotCurve[i].name);
            }
            // Stays empty until an add function is chosen in comboBoxMethod.
            labelAddFctType.Text = string.Empty;

            // Filling the list puts plots of the current graphic first, then the separator. If the
            // separator is first, no plot belongs to this graphic and index 1 picks the first
            // other plot. Setting SelectedIndex raises comboBoxName_SelectedIndexChanged, which
            // fills the method combo and the style controls.
            updateComboBoxName();
            if(comboBoxName.Items.Count > 0)
            {
                if(string.Compare(comboBoxName.Items[0].ToString(), "--------------------") != 0)
                {
                    comboBoxName.SelectedIndex = 0;
                }
                else
                {
                    if(comboBoxName.Items.Count > 1)
                    {
                        comboBoxName.SelectedIndex = 1;
                    }
                }

            }
        }

        //
        // all my methods
        //
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// Each plot lands in exactly one of the two groups, so every name appears once, with the
        /// separator between the groups.
        /// </summary>
        private void updateComboBoxName()
        {
            // Read before Clear, which drops the current selection; restored by text at the end.
            string comboboxSelectedText = comboBoxName.SelectedItem as string;

            comboBoxName.Items.Clear();

            // zuerst alle Plots, die zur aktuellen Grafik gehören
            foreach(MVSinglePlot pt in localPlotList)
            {
                if(pt.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                {
                    comboBoxName.Items.Add(pt.name);
                }
            }
            // Added even when a group is empty; buttonSet_Click treats a list with only this row
            // as having no plots.
            comboBoxName.Items.Add("--------------------");

            foreach(MVSinglePlot pt in localPlotList)
            {
                if(!pt.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                {
                    comboBoxName.Items.Add(pt.name);
                }
            }
            comboBoxName.SelectedItem = comboboxSelectedText;
        }

        /// <summary>
        /// Finds the array position of each pen property and selects it; a value with no match
        /// leaves -1, which clears that combo so validationCheck reports it later. Example: color
        /// "Red" gives vPos 5.
        /// </summary>
        private void fillData(MVPen mvPen)
        {
            // A null pen, e.g. from a failed name lookup, leaves the controls showing their
            // previous values.
            if(mvPen is null) return;

            int vPos = -1;
            int vPosDashStyle = -1;
            int vPosLineStyle = -1;

            for (int i = 0; i < plotColors.Length; i++)
            {
                if (string.Compare(plotColors[i], mvPen.color) == 0)
                    vPos = i;
            }
            for (int i = 0; i < plotStyle.Length; i++)
            {
                if (plotStyle[i].dashStyle == mvPen.dashStyle)
                    vPosDashStyle = i;
            }
            for (int i = 0; i < plotCurve.Length; i++)
            {
                if (plotCurve[i].curveStyle == mvPen.curveStyle)
                    vPosLineStyle = i;
            }
            comboBoxColor.SelectedIndex = vPos;
            comboBoxStyle.SelectedIndex = vPosDashStyle;
            comboBoxCurve.SelectedIndex = vPosLineStyle;

            // Formatted with the culture from the main options, the same options the width text is
            // parsed under elsewhere.
            textBoxWidth.Text = mvPen.width.ToString(MCOptions.getMainOptionElement().cultureProvider);
        }

        /// <summary>
        /// Requires validationCheck to have passed: a combo index of -1 would index the arrays out
        /// of range here.
        /// </summary>
        private MVPen getDataItem(out string rc_Str)
        {
            MVPen pm = new MVPen();

            string msgFront = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\n";
            rc_Str = string.Empty;

            pm.color = plotColors[comboBoxColor.SelectedIndex];
            pm.dashStyle = plotStyle[comboBoxStyle.SelectedIndex].dashStyle;
            pm.curveStyle = plotCurve[comboBoxCurve.SelectedIndex].curveStyle;

            // The error code is not checked here; validationCheck has already rejected bad width
            // text.
            MVExpression.RCDouble excErrorCode = MVExpression.getDoubleFromStringWithErrorCode(textBoxWidth.Text, out double widthValue, 
                                                                                                        mcExpressionEval);
            pm.width = (float)widthValue;

            if(rc_Str.Length > 0)
            {
                rc_Str = msgFront + rc_Str;
            }

            return pm;
        }

        /// <summary>
        /// Collects every problem into one message instead of stopping at the first; returns true
        /// only when the message is empty. Example: width "30" with all combos set yields just the
        /// range line.
        /// </summary>
        private bool validationCheck(out string rc_Str)
        {
            rc_Str = string.Empty;

            if (comboBoxColor.SelectedIndex < 0)
                rc_Str += "- Keine gültige Farbe!\r\n";

            if (comboBoxStyle.SelectedIndex < 0)
                rc_Str += "- Kein gültiger Stil!\r\n";

            if (comboBoxCurve.SelectedIndex < 0)
                rc_Str += "- Kein gültiger Kurventyp!\r\n";

            MVExpression.RCDouble excErrorCode = MVExpression.getDoubleFromStringWithErrorCode(textBoxWidth.Text, out double widthValue, mcExpressionEval);
            if(excErrorCode != MVExpression.RCDouble.OK)
            {
                rc_Str += "- Formatfehler bei der Breite! \t- ErrorCode ["+ excErrorCode.ToString()+"]" + "\r\n";
            }
            float pWid = (float)widthValue;
            // Checked after the format check, so a malformed width can report both lines.
            if (pWid < MIN_LINEWIDTH || pWid > MAX_LINEWIDTH)
                rc_Str += "- Breite nicht im gültigen Bereich ["+ MIN_LINEWIDTH.ToString() + ", "+ MAX_LINEWIDTH.ToString()+"]!\r\n";

            return (rc_Str.Length == 0);
        }

        /// <summary>
        /// Appends " (AddFct)" when an add function shares its name with a system function or a
        /// method type of the plot, so the two rows differ in the list; otherwise the name is
        /// returned unchanged.
        /// </summary>
        private string getAddFctMethodBoxString(MVSinglePlot pt, string addFctName)
        {
            if(pt.isDglSysGew())
            {
                foreach(RalneMexSysGew.RalneMexSysFct sFct in ((RalneMexSysGew)pt).ralneMexSysFctList)
                {
                    if(string.Compare(sFct.name, addFctName) == 0)
                    {
                        return addFctName + " (AddFct)";
                    }
                }
            }
            else if(pt.isDglGew())
            {
                foreach(RalneMexMethod dm in ((RalneMexGew)pt).mvMethodList)
                {
                    if(string.Compare(dm.typeName, addFctName) == 0)
                    {
                        return addFctName + " (AddFct)";
                    }
                }
            }
            return addFctName;
        }

        //
        // event methods
        //
        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds comboBoxMethod for the chosen plot, or loads the plot's own pen directly
            // when it is neither kind of differential equation plot.
            try
            {
                string pSelStr = comboBoxName.SelectedItem?.ToString() ?? string.Empty;
                // Selecting the separator row finds no plot, so the handler returns and the
                // controls keep their values.
                MVSinglePlot? pt = localPlotList.Find(x => string.Compare(x.name, pSelStr) == 0);
                if (pt == null) return;
                MVPen? pm = pt.mvPen;

                // remember list of add Fct to avoid comparison of strings by fetching index of comboBoxMethod
                localAddFctList.Clear();
                // Reset before refilling so stale add-function indices can't survive a plot
                // change.
                separatorIndex = -1;

                // schreibe vorhandene Werte des Zeichenstils in gewählter ComboBox rein
                // und fülle die ComboBoxMethod mit den entspechenden Methoden
                if (pt.isDglSysGew())
                {
                    labelMethod.Text = "Funktion:";
                    // With separatorIndex at -1, the method handler raised by this line returns at
                    // its separator check.
                    comboBoxMethod.SelectedIndex = -1;
                    comboBoxMethod.Items.Clear();
                    foreach (RalneMexSysGew.RalneMexSysFct sfct in ((RalneMexSysGew)pt).ralneMexSysFctList)
                        comboBoxMethod.Items.Add(sfct.name);
                    separatorIndex = comboBoxMethod.Items.Count;
                    // The separator row is added only when at least one drawable add function
                    // exists; otherwise separatorIndex equals the item count and no row sits
                    // there.
                    if(((RalneMexSysGew)pt).mvAddFctList.Count(x => x.isDrawable()) > 0)
                    {
                        comboBoxMethod.Items.Add("--------------------");
                        foreach(MVAddDglFct dglFct in ((RalneMexSysGew)pt).mvAddFctList)
                        {
                            if(dglFct.isDrawable())
                            {
                                comboBoxMethod.Items.Add(getAddFctMethodBoxString(pt, dglFct.name));
                                localAddFctList.Add(dglFct);
                            }
                        }
                    }
                    // Selecting row 0 raises comboBoxMethod_SelectedIndexChanged, which loads that
                    // entry's pen into the controls.
                    comboBoxMethod.SelectedIndex = comboBoxMethod.Items.Count > 0 ? 0 : -1;
                }
                else if(pt.isDglGew())
                {
                    labelMethod.Text = "Verfahren:";
                    comboBoxMethod.SelectedIndex = -1;
                    comboBoxMethod.Items.Clear();
                    foreach (RalneMexMethod dm in ((RalneMexGew)pt).mvMethodList)
                        comboBoxMethod.Items.Add(dm.typeName);
                    separatorIndex = comboBoxMethod.Items.Count;
                    if (((RalneMexGew)pt).mvAddFctList.Count(x => x.isDrawable()) > 0)
                    {
                        comboBoxMethod.Items.Add("--------------------");
                        foreach (MVAddDglFct dglFct in ((RalneMexGew)pt).mvAddFctList)
                        {
                            if (dglFct.isDrawable())
                            {
                                comboBoxMethod.Items.Add(getAddFctMethodBoxString(pt, dglFct.name));
                                localAddFctList.Add(dglFct);
                            }
                        }
                    }
                    comboBoxMethod.SelectedIndex = comboBoxMethod.Items.Count > 0 ? 0 : -1;
                }
                else
                {
                    labelMethod.Text = "Verfahren:";
                    comboBoxMethod.SelectedIndex = -1;
                    comboBoxMethod.Items.Clear();

                    // Plain plots carry a single pen, so the method combo stays empty.
                    fillData(pm);
                }

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Loads the pen of the chosen function, method or add function into the style controls.
        /// </summary>
        private void comboBoxMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string pSelStr = comboBoxName.SelectedItem?.ToString() ?? string.Empty;
                MVSinglePlot? pt = localPlotList.Find(x => string.Compare(x.name, pSelStr) == 0);
                if (pt == null) return;
                MVPen? pm = pt.mvPen;

                labelAddFctType.Text = string.Empty;

                // lies die Eigenschaften des Zeichenstils und setze sie in das GUI ein
                if (pt.isDglSysGew())
                {
                    // The separator row holds no pen; the controls keep the previous values.
                    if (comboBoxMethod.SelectedIndex == separatorIndex) return;
                    if (comboBoxMethod.SelectedIndex < separatorIndex)
                    {
                        string methName = comboBoxMethod.SelectedItem?.ToString() ?? string.Empty;
                        // Lookup by name; no match gives null and fillData then ignores it.
                        pm = ((RalneMexSysGew)pt).ralneMexSysFctList.Find(x => string.Compare(x.name, methName) == 0)?.mvPen;
                    }
                    else
                    {
                        // Rows after the separator map into localAddFctList, skipping the
                        // separator row itself.
                        MVAddDglFct dglFct = localAddFctList[comboBoxMethod.SelectedIndex - separatorIndex - 1];
                        pm = dglFct.mvPen;
                        labelAddFctType.Text = dglFct.getAddFctTypeInfoString();
                    }
                 }
                else if (pt.isDglGew())
                {
                    if (comboBoxMethod.SelectedIndex == separatorIndex) return;
                    if(comboBoxMethod.SelectedIndex < separatorIndex)
                    {
                        string eqtName = comboBoxMethod.SelectedItem?.ToString() ?? string.Empty;
                        pm = ((RalneMexGew)pt).mvMethodList.Find(x => string.Compare(x.typeName, eqtName) == 0)?.mvPen;
                    }
                    else
                    {
                        MVAddDglFct dglFct = localAddFctList[comboBoxMethod.SelectedIndex - separatorIndex - 1];
                        pm = dglFct.mvPen;
                        labelAddFctType.Text = dglFct.getAddFctTypeInfoString();
                    }
                }
                // For plain plots pm is still the plot's own pen.
                fillData(pm);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Writes the control values into the currently chosen pen of the working copy.
        /// </summary>
        private void buttonSet_Click(object sender, EventArgs e)
        {
            try
            {
                // A single row is the separator alone, meaning there are no plots.
                if (comboBoxName.Items.Count == 1) return;

                // betrachte nur die localen Einträge
                // kopiere die aktuellen Werte von der GUI in die Pen, falls die Werte zum Zeichenstil oder AddFct gehört
                RalneMexMethod? dglMethod = null;
                // Validation must come before getDataItem, which indexes the arrays with the
                // selected combo indices.
                if (! validationCheck(out string rc_Str))
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + rc_Str);
                    return;
                }

                MVPen pen = getDataItem(out rc_Str);
                if (rc_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + rc_Str, "Fehler");
                    return;
                }

                // Lookup uses the combo text; the separator or an empty selection finds nothing
                // and leaves pm null.
                MVSinglePlot? sPlt = localPlotList.Find(x => string.Compare(x.name, comboBoxName.Text) == 0);
                MVPen? pm = sPlt?.mvPen;
                // Compared with true because the null-conditional call yields a nullable bool.
                if (sPlt?.isDglSysGew() == true)
                {
                    if (comboBoxMethod.SelectedIndex == separatorIndex) return;
                    if (comboBoxMethod.SelectedIndex < separatorIndex)
                    {
                        pm = ((RalneMexSysGew)sPlt).ralneMexSysFctList.Find(x => string.Compare(x.name, comboBoxMethod.Text) == 0)?.mvPen;
                    }
                    else
                    {
                        pm = localAddFctList[comboBoxMethod.SelectedIndex - separatorIndex - 1].mvPen;
                    }
                }
                else if (sPlt?.isDglGew() == true)
                {
                    if (comboBoxMethod.SelectedIndex == separatorIndex) return;
                    if (comboBoxMethod.SelectedIndex < separatorIndex)
                    {
                        dglMethod = ((RalneMexGew)sPlt).mvMethodList.Find(x => string.Compare(x.typeName, comboBoxMethod.Text) == 0);
                        pm = dglMethod?.mvPen;
                    }
                    else
                    {
                        pm = localAddFctList[comboBoxMethod.SelectedIndex - separatorIndex - 1].mvPen;
                    }
                }
                // Richtungsfeldverfahren immer als Linie zeichnen
                if(dglMethod?.mvMethodType == RalneMexMethod.MVMethodType.DIRECTION_FIELD)
                    pen.curveStyle = MVPen.MVCurveStyle.MVLINEAR;

                // Copying only on a real difference keeps dialogDataChanged false when nothing
                // changed.
                if (pm != null && pen.isDifferentFrom(pm))
                {
                    pen.copyTo(pm);
                    dialogDataChanged = true;
                }
                else if (pm == null)
                {
                    // Reached when no plot matched or the function or method name lookup failed.
                    MessageBox.Show("Wählen Sie zuerst eine Funktion, Datenreihe oder Differentialgleichung mit ggf. einem Verfahren aus! Es konnte keine Zeichenstil-Auswahl erkannt werden!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!");
            }
        }

        /// <summary>
        /// Only the working copies are dropped; the model's list is left as it was.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                localPlotList.Clear();
                localAddFctList.Clear();
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // alle Daten entsprechen kopieren in die pOrig-Listen
                pOrgPlotList.Clear();
                // The model keeps the same list object; only its contents are replaced by the
                // working copies, so holders of that list see the edited plots.
                foreach(MVSinglePlot pt in localPlotList)
                {
                    pOrgPlotList.Add(pt);
                }
                // Clearing the local list does not affect the objects, which the model's list now
                // holds.
                localPlotList.Clear();
                localAddFctList.Clear();

                // The result is set to OK only if some pen changed.
                if (dialogDataChanged)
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
        /// KeyPreview is enabled, so these keys reach the form even while a control has focus; F1
        /// opens the help file at the keyword "Zeichenstile".
        /// </summary>
        private void MVAppearanceForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1) //Helpaufruf
            {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Zeichenstile");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape behaves like the cancel button; the null event args are not read there.
                buttonCancel_Click(sender, null);
            }
        }

        // 
        // my internal classes
        //
        public class MVComboDashStyle
        {
            /// <summary>
            /// Pairs the text shown in comboBoxStyle with the dash style stored in the pen.
            /// </summary>
            public string name;
            public DashStyle dashStyle;
            public MVComboDashStyle(string v, DashStyle s)
            {
                name = v;
                dashStyle = s;
            }
        }

        public class MVComboCurveStyle
        {
            /// <summary>
            /// Pairs the text shown in comboBoxCurve with the curve style stored in the pen.
            /// </summary>
            public string name;
            public MVPen.MVCurveStyle curveStyle;
            public MVComboCurveStyle(string v, MVPen.MVCurveStyle s)
            {
                name = v;
                curveStyle = s;
            }
        }
    }
}
