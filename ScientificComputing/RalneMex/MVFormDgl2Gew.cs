/*
 * Provides a dialog for editing second-order differential equations that works entirely on copies
 * of the model's constants and of the caller's plot list. Selecting a name in the combo box loads
 * that equation's fields and per-equation lists through fillData. "setzen" parses every field with
 * getDataItem, checks it with validationCheck, and then updates or appends the equation in the
 * local list. Only OK writes the local list back into the caller's list object. Cancel or Escape
 * discards the edits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RalneMex
{
    /// <summary>
    /// Dialog for the ordinary differential equations of 2nd order y'' = f(x, y, y'), in the form
    /// of MVFormDgl1Gew: it edits copies of the plots, "setzen" adds or replaces one by name, OK
    /// refills the caller's list in place.
    /// </summary>
    public partial class MVFormDgl2Gew : Form
    {
        /// <summary>
        /// the caller's model; its constants feed the expression evaluator, and its current graphic
        /// decides the combo box order and where new equations are placed.
        /// </summary>
        private MVModel pOrgModel;
        /// <summary>
        /// the caller's list; it is read once for copying and only written again in buttonOk_Click,
        /// which refills this same list object.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;
        /// <summary>
        /// working copies of all plots, not only second-order equations; every add, replace and
        /// delete acts here first.
        /// </summary>
        private List<MVSinglePlot> localPlotList;
        /// <summary>
        /// copies of the model constants, used for the name-conflict warnings and passed to the
        /// calculator.
        /// </summary>
        private List<MCAnalysis.MCScalar> localScalarList;
        /// <summary>
        /// set by every successful add or delete; only then does OK report DialogResult.OK.
        /// </summary>
        private bool dialogDataChanged;
        /// <summary>
        /// the add functions of the equation currently in the fields; fillData loads copies of them
        /// and getDataItem stores copies.
        /// </summary>
        private List<MVAddDglFct> checkedAddFctList;
        /// <summary>
        /// names of the graphics the current equation is drawn in, handed by reference to the
        /// graphics dialog.
        /// </summary>
        private List<string> checkedGraphicsList;
        private List<RalneMexMethod> mvMethodList;
        /// <summary>
        /// evaluates the numeric fields as expressions against the original model constants, not
        /// against localScalarList.
        /// </summary>
        private MCAnalysis.MCExpressionEval mcExpressionEval;

        /// <summary>
        /// valid range for the step count derived from h, x0, xmin and xmax; validationCheck
        /// refuses anything outside 1 to 5000.
        /// </summary>
        private const int MVSTEPS_MIN = 1;
        private const int MVSTEPS_MAX = 5000;

        public MVFormDgl2Gew(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, string plotName = null)
        {
            InitializeComponent();
            this.Icon = new System.Drawing.Icon(this.GetType(), "RalneMex_Icon18.ico");

            pOrgModel = pOM;
            pOrgPlotList = pOSPL;
            localPlotList = new List<MVSinglePlot>();
            localScalarList = new List<MCAnalysis.MCScalar>();
            dialogDataChanged = false;
            mcExpressionEval = new MCAnalysis.MCExpressionEval(pOrgModel.mcScalarList, null, null);

            if (pOrgModel.mcScalarList != null)
            {
                // copying means constant edits made in the calculator cannot reach the model
                // through this dialog.
                foreach (MCAnalysis.MCScalar scalarItem in pOrgModel.mcScalarList) localScalarList.Add(scalarItem.getCopy());
            }
            if (pOrgPlotList != null)
            {
                // copies, so edits here leave the caller's plots untouched until OK.
                foreach (MVSinglePlot plotItem in pOrgPlotList) localPlotList.Add(plotItem.getCopy());
            }

            textBoxDglFctGreek.setStyleToFormulaBox();
            textBoxDglFctGreek.MaxLength = MVFormMain.Const_greekFormula_maxLength;
            textBoxVariableXGreek.Height = 21;
            textBoxVariableXGreek.MaxLength = 16;
            textBoxFunctionYGreek.Height = 21;
            textBoxFunctionYGreek.MaxLength = 13;

            checkedAddFctList = new List<MVAddDglFct>();
            // a fresh equation starts out shown only in the current graphic.
            checkedGraphicsList = new List<string>() { pOrgModel.mvGraphics.name };

            // the default method of the equations of higher order
            mvMethodList = new List<RalneMexMethod>();
            // looks up the method type set in the main options; if none matches, the list stays
            // empty.
            RalneMexMethod addDglMethod = MVVarious.ralneMexMethodList.Find(x => x.mvMethodType == MVOptions.getMainOptionElement().ralneMexNMethodType);
            if (addDglMethod != null)
            {
                mvMethodList.Add(addDglMethod.getCopy());
            }

            updateComboBoxName();

            textBoxVariableXGreek.Text = "x";
            textBoxFunctionYGreek.Text = "y";

            // picks the initial selection: a given plotName wins; otherwise the first equation of
            // the current graphic. If the first item is the separator, there is no such equation,
            // so index 1 takes the first equation of another graphic. Example: items ["A",
            // separator, "B"] select A, and [separator, "B"] select B. With only the separator,
            // nothing is selected and the x/y defaults stay.
            if (comboBoxName.Items.Count > 0)
            {
                // a null plotName gives null from ?.Length, and null > 0 is false, so it falls
                // through to the default choice.
                if (plotName?.Length > 0)
                {
                    comboBoxName.SelectedItem = plotName;
                }
                else if (String.Compare(comboBoxName.Items[0].ToString(), "--------------------") != 0)
                {
                    comboBoxName.SelectedIndex = 0;
                }
                else if (comboBoxName.Items.Count > 1)
                {
                    comboBoxName.SelectedIndex = 1;
                }
            }
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        // the equations of the current graphic, the separator, the others
        private void updateComboBoxName()
        {
            // remembered so the same name can be selected again after the list is rebuilt.
            string origItemName = (string)comboBoxName.SelectedItem;
            comboBoxName.Items.Clear();
            foreach (MVSinglePlot plot in localPlotList)
            {
                // the first block holds equations of the current graphic; the loop below adds the
                // rest after the separator.
                if (plot.isDgl2Gew() && plot.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)) comboBoxName.Items.Add(plot.name);
            }
            comboBoxName.Items.Add("--------------------");
            foreach (MVSinglePlot plot in localPlotList)
            {
                if (plot.isDgl2Gew() && !plot.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)) comboBoxName.Items.Add(plot.name);
            }
            comboBoxName.SelectedItem = origItemName;
        }

        /// <summary>
        /// loads one stored equation into the fields. The three lists are copied so that edits in
        /// the sub-dialogs only reach the stored equation through a later "setzen".
        /// </summary>
        private void fillData(RalneMex2Gew ralneMex2Def)
        {
            // a missing function object gives an empty field instead of an exception.
            textBoxDglFctGreek.Text = ralneMex2Def.mcDglFct?.fctStr ?? String.Empty;
            textBoxFunctionYGreek.Text = ralneMex2Def.mcYFct?.name ?? String.Empty;
            textBoxVariableXGreek.Text = ralneMex2Def.variable;
            textBox_xmin.Text = MVExpression.getValueString(ralneMex2Def.xmin, null);
            textBox_xmax.Text = MVExpression.getValueString(ralneMex2Def.xmax, null);
            textBox_h.Text = MVExpression.getValueString(ralneMex2Def.h, null);
            textBox_x0.Text = MVExpression.getValueString(ralneMex2Def.x0, null);
            textBox_y0.Text = MVExpression.getValueString(ralneMex2Def.y0, null);
            textBox_yd0.Text = MVExpression.getValueString(ralneMex2Def.yd0, null);
            checkBoxVisible.Checked = ralneMex2Def.visible;

            checkedAddFctList = new List<MVAddDglFct>();
            foreach (MVAddDglFct elem in ralneMex2Def.mvAddFctList) checkedAddFctList.Add((MVAddDglFct)elem.getCopy());
            checkedGraphicsList = new List<string>(ralneMex2Def.mvGraphicNamesList);
            mvMethodList = new List<RalneMexMethod>();
            foreach (RalneMexMethod elem in ralneMex2Def.mvMethodList) mvMethodList.Add(elem.getCopy());
        }

        // every field is read, so all errors are listed at once; a non-empty rc_Str discards the result
        private RalneMex2Gew getDataItem(out string rc_Str)
        {
            // starts from the defaulted names, but the next three lines overwrite them without
            // defaults. Empty fields therefore reach validationCheck as empty names and are
            // reported there.
            RalneMex2Gew ralneMex2Def = getOnlyNecessaryDataForMethods();
            MVExpression.RCDouble rc;
            rc_Str = String.Empty;

            ralneMex2Def.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
            ralneMex2Def.mcYFct.name = MVExpression.getPreparedNameString(textBoxFunctionYGreek.Text);
            ralneMex2Def.variable = MVExpression.getPreparedNameString(textBoxVariableXGreek.Text);

            // each failed field adds one line and parsing continues, so one message can list, for
            // example, both xMin and h.
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(textBox_xmin.Text, out ralneMex2Def.xmin, mcExpressionEval)) != MVExpression.RCDouble.OK)
            {
                rc_Str += "- xMin \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            }
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(textBox_xmax.Text, out ralneMex2Def.xmax, mcExpressionEval)) != MVExpression.RCDouble.OK)
            {
                rc_Str += "- xMax \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            }
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(textBox_h.Text, out ralneMex2Def.h, mcExpressionEval)) != MVExpression.RCDouble.OK)
            {
                rc_Str += "- Schrittweite h \t- ErrorCode [" + rc.ToString() + "]\r\n";
            }
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(textBox_x0.Text, out ralneMex2Def.x0, mcExpressionEval)) != MVExpression.RCDouble.OK)
            {
                rc_Str += "- x0 \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            }
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(textBox_y0.Text, out ralneMex2Def.y0, mcExpressionEval)) != MVExpression.RCDouble.OK)
            {
                rc_Str += "- y0 \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            }
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(textBox_yd0.Text, out ralneMex2Def.yd0, mcExpressionEval)) != MVExpression.RCDouble.OK)
            {
                rc_Str += "- y'0 \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            }

            ralneMex2Def.visible = checkBoxVisible.Checked;
            // copies the working lists so the stored equation does not share list objects with the
            // dialog state.
            ralneMex2Def.mvAddFctList = new List<MVAddDglFct>();
            foreach (MVAddDglFct elem in checkedAddFctList) ralneMex2Def.mvAddFctList.Add((MVAddDglFct)elem.getCopy());
            ralneMex2Def.mvGraphicNamesList = new List<string>(checkedGraphicsList);
            ralneMex2Def.mvMethodList = new List<RalneMexMethod>();
            foreach (RalneMexMethod elem in mvMethodList) ralneMex2Def.mvMethodList.Add(elem.getCopy());

            if (rc_Str.Length > 0)
            {
                rc_Str = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n" + rc_Str;
            }
            return ralneMex2Def;
        }

        // the equation and names only, with "tmp", "y" and "x" for empty fields
        private RalneMex2Gew getOnlyNecessaryDataForMethods()
        {
            RalneMex2Gew ralneMex2Def = new RalneMex2Gew();
            // the empty-name fallbacks let the method and calculator dialogs open before the
            // fields are complete. Example: an empty name box gives "tmp", and empty function and
            // variable boxes give "y" and "x".
            ralneMex2Def.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text).Length > 0 ? MVExpression.getPreparedPlotNameString(comboBoxName.Text) : "tmp";
            ralneMex2Def.mcDglFct.fctStr = MVExpression.prepareForProcessing(textBoxDglFctGreek.Text);
            ralneMex2Def.mcYFct.name = MVExpression.getPreparedNameString(textBoxFunctionYGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(textBoxFunctionYGreek.Text) : "y";
            ralneMex2Def.variable = MVExpression.getPreparedNameString(textBoxVariableXGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(textBoxVariableXGreek.Text) : "x";
            return ralneMex2Def;
        }

        // hard errors refuse; name clashes with constants only warn
        private bool validationCheck(RalneMex2Gew ralneMex2Def, out string rc_Str)
        {
            rc_Str = String.Empty;
            MVExpression.isValidPlotName(ralneMex2Def.name, ref rc_Str);
            if (ralneMex2Def.mcDglFct.fctStr.Length == 0)
            {
                rc_Str += "- Keine Differentialgleichungs-Funktion!\r\n";
            }
            MVExpression.isValidName(ralneMex2Def.mcYFct.name, ref rc_Str, "Funktion y");
            MVExpression.isValidName(ralneMex2Def.variable, ref rc_Str, "Variable x");
            // the bound is inclusive, so the names for i = 0 through nth_order are each compared
            // with the variable name.
            for (int i = 0; i <= ralneMex2Def.nth_order; ++i)
            {
                if (String.Compare(ralneMex2Def.getDiff_N_name(i), ralneMex2Def.variable) == 0)
                {
                    rc_Str += "- Funktions- bzw. Ableitungs- und Variablen-Name [" + ralneMex2Def.variable + "] sind identisch!\r\n";
                }
            }
            // an equal xmin and xmax passes this check; the step-count range below decides whether
            // such input is accepted.
            if (ralneMex2Def.xmin > ralneMex2Def.xmax)
            {
                rc_Str += "- Minimum xmin größer als Maximum xmax!\r\n";
            }
            if (ralneMex2Def.h <= 0.0)
            {
                rc_Str += "- Schrittweite h ist negativ oder 0!\r\n";
            }
            // steps is read from the equation object after xmin, xmax, h and x0 have been parsed
            // into it.
            if ((ralneMex2Def.steps < MVSTEPS_MIN) || (ralneMex2Def.steps > MVSTEPS_MAX))
            {
                rc_Str += "- Schritte (mit h, x0, xmin und xmax definiert) nicht im gültigen Bereich [" + MVSTEPS_MIN.ToString() + ", " + MVSTEPS_MAX.ToString() + "]!\r\n";
            }
            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                return false;
            }

            // one probe scalar is reused, renamed in turn for the variable and each derivative
            // name. List.Contains compares it by the scalar type's equality.
            MCAnalysis.MCScalar tmpScalar = new MCAnalysis.MCScalar(ralneMex2Def.variable, MCAnalysis.MCScalar.MCScalarType.INTERMEDIATE, MCAnalysis.MCScalar.MCScalarValueType.REAL);
            if (localScalarList.Contains(tmpScalar))
            {
                rc_Str += "- Die Variable [" + tmpScalar.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";
            }
            for (int i = 0; i <= ralneMex2Def.nth_order; ++i)
            {
                tmpScalar.name = ralneMex2Def.getDiff_N_name(i);
                if (localScalarList.Contains(tmpScalar))
                {
                    rc_Str += "- Die Dgl.-Funktion oder ihre Ableitung [" + tmpScalar.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";
                }
            }
            // rc_Str is empty at this point unless a warning was added, so a clean input returns
            // true without any dialog.
            return rc_Str.Length == 0 || MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str + "Soll die Differentialgleichung dennoch mit dieser Definition angelegt werden?", "Warnung", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void textBoxXMinXMaxHOrX0_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // cleared first, so any field that fails to parse leaves the step display empty
                // rather than stale.
                textBoxSteps.Text = String.Empty;
                // a throwaway equation used only to let it compute steps from the four values.
                RalneMex2Gew tmpPlotItem = new RalneMex2Gew();
                // returns at the first field that does not parse; the later fields are not read.
                if (MVExpression.getDoubleFromStringWithErrorCode(textBox_xmin.Text, out tmpPlotItem.xmin, mcExpressionEval) != MVExpression.RCDouble.OK) return;
                if (MVExpression.getDoubleFromStringWithErrorCode(textBox_xmax.Text, out tmpPlotItem.xmax, mcExpressionEval) != MVExpression.RCDouble.OK) return;
                if (MVExpression.getDoubleFromStringWithErrorCode(textBox_h.Text, out tmpPlotItem.h, mcExpressionEval) != MVExpression.RCDouble.OK) return;
                if (MVExpression.getDoubleFromStringWithErrorCode(textBox_x0.Text, out tmpPlotItem.x0, mcExpressionEval) != MVExpression.RCDouble.OK) return;
                textBoxSteps.Text = tmpPlotItem.steps.ToString();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string tmpName = comboBoxName.SelectedItem?.ToString() ?? String.Empty;
                // matches by name and second-order type, so a plot of another type with the same
                // name is not loaded.
                RalneMex2Gew fItem = (RalneMex2Gew)localPlotList.Find(x => (string.Compare(x.name, tmpName) == 0) && x.isDgl2Gew());
                if (fItem != null)
                {
                    fillData(fItem);
                }
                else if (String.Compare(tmpName, "--------------------") != 0)
                {
                    MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonCalculator_Click(object sender, EventArgs e)
        {
            try
            {
                RalneMex2Gew names = getOnlyNecessaryDataForMethods();
                MVFctDefinition myFctDef = new MVFctDefinition();
                myFctDef.name = names.name;
                // only the name, variable and xmin are passed; the function text is deliberately
                // empty.
                myFctDef.mcFct.fctStr = String.Empty;
                myFctDef.variable = names.variable;
                // the parse result is ignored here, so a failed xmin parse still opens the
                // calculator.
                MVExpression.getDoubleFromStringWithErrorCode(textBox_xmin.Text, out myFctDef.xmin, mcExpressionEval);
                using (MVFormCalculator dlg = new MVFormCalculator(this, pOrgModel, localScalarList, new List<MVSinglePlot>() { myFctDef }))
                    dlg.ShowDialog();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben! Ein Fehler ist aufgetreten!");
            }
        }

        private void buttonGraphics_Click(object sender, EventArgs e)
        {
            try
            {
                // the graphics dialog receives checkedGraphicsList itself, not a copy; whatever it
                // leaves in that list is what getDataItem stores.
                using (MVFormPlotGraphics dlg = new MVFormPlotGraphics(pOrgModel.mvGraphicsList, MVExpression.getPreparedPlotNameString(comboBoxName.Text), checkedGraphicsList))
                    dlg.ShowDialog();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonMethods_Click(object sender, EventArgs e)
        {
            try
            {
                RalneMex2Gew ralneMex2 = getOnlyNecessaryDataForMethods();
                // the method dialog gets a defaulted equation built from the current fields. After
                // OK the list is taken from that equation's mvMethodList; any other result keeps
                // the previous list.
                if (new MVFormDglGewVerfahren(pOrgModel, ralneMex2, mvMethodList).ShowDialog() == DialogResult.OK)
                {
                    mvMethodList = ralneMex2.mvMethodList;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (comboBoxName.SelectedItem == null) return;
                // List.Remove deletes the first element that the plot type's equality matches with
                // a plot built from the selected name.
                localPlotList.Remove(new MVSinglePlot(comboBoxName.SelectedItem.ToString()));
                updateComboBoxName();
                dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // parse errors stop here before validationCheck, so no range checks run on fields
                // that failed to parse.
                RalneMex2Gew ralneMex2Def = getDataItem(out string rc_Str);
                if (rc_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                    return;
                }
                if (!validationCheck(ralneMex2Def, out rc_Str)) return;

                // the lookup ignores the plot type, so a plot of another type with this name is
                // also found.
                MVSinglePlot modifiedPlotItem = localPlotList.Find(x => string.Compare(x.name, ralneMex2Def.name) == 0);
                if (modifiedPlotItem != null && modifiedPlotItem.isDgl2Gew())
                {
                    // an existing equation keeps its style and its place in the list
                    modifiedPlotItem.mvPen.copyTo(ralneMex2Def.mvPen);
                    modifiedPlotItem.mvLegend.copyTo(ralneMex2Def.mvLegend);
                    // writes the new data into the existing object, keeping its identity and list
                    // position along with the pen and legend copied above.
                    ralneMex2Def.copyTo((RalneMex2Gew)modifiedPlotItem);
                }
                else
                {
                    // same name but a different plot type: the old plot is removed and the
                    // equation is appended at the end. This does not grow the list, so the plot
                    // limit is not checked on this path.
                    if (modifiedPlotItem != null)
                    {
                        localPlotList.Remove(modifiedPlotItem);
                    }
                    else if (localPlotList.Count >= MVModel.Const_MaxPlots)
                    {
                        // the button the user presses is not evaluated; the equation is rejected
                        // either way.
                        MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlots.ToString() + "] von Plots ist bereits erreicht! " +
                            "Die Differentialgleichung kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                        return;
                    }
                    // a new equation: no add functions, only in the current graphic
                    ralneMex2Def.mvAddFctList = new List<MVAddDglFct>();
                    // the dialog's graphics list is reset as well, so the fields match what was
                    // just stored.
                    checkedGraphicsList = new List<string>() { pOrgModel.mvGraphics.name };
                    ralneMex2Def.mvGraphicNamesList = new List<string>(checkedGraphicsList);
                    localPlotList.Add(ralneMex2Def);
                }
                // rebuilt so a new name appears in the correct block of the combo box.
                updateComboBoxName();
                dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // nothing has been written back, so the caller's list keeps its original plots.
            localPlotList.Clear();
            Close();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // the caller's list object is cleared and refilled in place, so references held
                // elsewhere see the new content. This happens even when nothing changed, but only
                // changes set DialogResult.OK.
                pOrgPlotList.Clear();
                foreach (MVSinglePlot item in localPlotList) pOrgPlotList.Add(item);
                localPlotList.Clear();
                if (dialogDataChanged)
                {
                    DialogResult = DialogResult.OK;
                }
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void RalneMex2GewForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "gewöhnliche Dgl. 2.Ordnung");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // the cancel handler ignores its arguments, so passing null is enough.
                buttonCancel_Click(sender, null);
            }
        }
    }
}
