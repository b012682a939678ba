/*
 * Edits the function-type plots of a model in a dialog that works on copies. The constructor
 * copies the model's scalars and the caller's plot list into local lists, and every set or delete
 * action changes only those copies. The name box lists functions shown on the current graphic
 * first, then a separator, then functions on other graphics. Choosing an entry fills the fields
 * through fillData, and "setzen" reads them back through getDataItem, checks them with
 * validationCheck, and stores the result. OK replaces the contents of the caller's list with the
 * local plots, while cancel or Escape discards them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using MCAnalysis;

namespace RalneMex
{
    public partial class MVFormFunction : Form
    {
        /// <summary>
        /// Source of the scalar list, the current graphic's name and the list of all graphics.
        /// </summary>
        private MVModel pOrgModel;
        /// <summary>
        /// Caller's list; it is written only in buttonOk_Click, where its contents are replaced.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;
        private List<MCScalar> pOrgScalarList;
        /// <summary>
        /// Working copies that every edit in this dialog changes; localScalarList is never copied
        /// back.
        /// </summary>
        private List<MVSinglePlot> localPlotList;
        private List<MCScalar> localScalarList;
        /// <summary>
        /// Set by a set or delete action; only when it is true does OK report DialogResult.OK to
        /// the caller.
        /// </summary>
        private bool dialogDataChanged;
        /// <summary>
        /// Inclusive range for steps checked in validationCheck: 1 and 5000 pass, 0 and 5001 fail.
        /// </summary>
        private const int MVSTEPS_MAX = 5000;
        private const int MVSTEPS_MIN = 1;
        /// <summary>
        /// Graphic pages assigned to the function being edited; fillData replaces it and
        /// MVFormPlotGraphics receives this very list object.
        /// </summary>
        private List<String> checkedGraphicsList;
        /// <summary>
        /// Passed to getDoubleFromStringWithErrorCode when min, max and steps are read.
        /// </summary>
        private MCExpressionEval mcExpressionEval;

        public MVFormFunction(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, String plotName = null)
        {
            InitializeComponent();
            // Loads the icon from a resource embedded alongside this form's type.
            Icon = new Icon(GetType(), "RalneMex_Icon18.ico");

            // Replaces the designer's length limit of 48 with the shared constant.
            comboBoxName.MaxLength = MVFormMain.Const_ComboBoxName_MaxLength;
            
            pOrgModel = pOM;
            pOrgPlotList = pOSPL;
            pOrgScalarList = pOrgModel.mcScalarList;
            localPlotList = new List<MVSinglePlot>();
            localScalarList = new List<MCScalar>();
            dialogDataChanged = false;

            // The evaluator is built on the model's own scalar list, not on the local copies.
            mcExpressionEval = new MCExpressionEval(pOrgModel.mcScalarList, null, null);

            // A null list leaves the matching local list empty.
            if (pOrgScalarList != null)
                foreach (MCScalar scalar in pOrgScalarList)
                    localScalarList.Add(scalar.getCopy());
            if (pOrgPlotList != null)
                foreach (MVSinglePlot plot in pOrgPlotList)
                    localPlotList.Add(plot.getCopy());

            textBoxFctGreek.setStyleToFormulaBox();
            textBoxFctGreek.MaxLength = MVFormMain.Const_greekFormula_maxLength;
            textBoxVariableGreek.Height = 21;
            textBoxVariableGreek.MaxLength = 16;

            // Subscribes to the inner text box so the f( x ) label follows the variable name.
            textBoxVariableGreek.textBox.TextChanged += textBoxVariableGreek_TextChanged;    

            // Until a function is loaded, a new entry is assigned only to the current graphic.
            checkedGraphicsList = new List<String> { pOrgModel.mvGraphics.name };

            // Items always holds at least the separator, so the count check always passes.
            // Selection order is the given plotName, then the first item unless it is the
            // separator, then the item after it. For example, with items [separator, "g"] the
            // entry "g" is selected, and with only the separator nothing is. Each selection raises
            // SelectedIndexChanged, which fills the fields.
            updateComboBoxName();
            if (comboBoxName.Items.Count > 0)
                if (plotName?.Length > 0)
                    comboBoxName.SelectedItem = plotName;
                else
                    if (String.Compare(comboBoxName.Items[0].ToString(), "--------------------") != 0)
                        comboBoxName.SelectedIndex = 0;
                    else
                        if (comboBoxName.Items.Count > 1)
                            comboBoxName.SelectedIndex = 1;
        }

        /// <summary>
        /// Standard-Behandlung für die Bearbeitung von Ausnahmen.
        /// </summary>
        /// 
        /// <param name="exc">.net-Ausnahme.</param>
        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            // Forwards to the shared handler with an empty third argument.
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        private void updateComboBoxName()
        {
            // The selection is remembered because Items.Clear discards it; the last line of the
            // method tries to restore it.
            var name = (String)comboBoxName.SelectedItem;

            comboBoxName.Items.Clear();
            // First pass: functions on the current graphic; plots that are not functions are
            // skipped in both passes.
            foreach (MVSinglePlot plot in localPlotList)
            {
                if (plot.isFunction() && plot.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                { 
                    comboBoxName.Items.Add(plot.name);
                }
            }
            // This literal must match the separator checks in the constructor and in
            // comboBoxName_SelectedIndexChanged.
            comboBoxName.Items.Add("--------------------");
            foreach (MVSinglePlot plot in localPlotList)
            {
                if (plot.isFunction() && !plot.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                {
                    comboBoxName.Items.Add(plot.name);
                }
            }
            comboBoxName.SelectedItem = name;
        }

        /// <summary>
        /// The graphic names are copied into a new list, so changes made in the graphics dialog
        /// reach a stored definition only through a later set.
        /// </summary>
        private void fillData(MVFctDefinition mvFctDef)
        {
            textBoxFctGreek.Text = mvFctDef.mcFct.fctStr;
            textBoxVariableGreek.Text = mvFctDef.variable;

            // Numbers are turned back into text through MVExpression.getValueString.
            textBoxMin.Text = MVExpression.getValueString(mvFctDef.xmin);
            textBoxMax.Text = MVExpression.getValueString(mvFctDef.xmax);
            textBoxSteps.Text = mvFctDef.steps.ToString();
            checkBoxVisible.Checked = mvFctDef.visible;

            checkedGraphicsList = new List<String>(mvFctDef.mvGraphicNamesList);
        }

        /// <summary>
        /// Reads every field into a new definition. Each value that fails to parse adds one line to
        /// rc_Str, and the header is put in front only when at least one line was added. The
        /// definition is returned even on errors, so the caller must check rc_Str first.
        /// </summary>
        private MVFctDefinition getDataItem(out String rc_Str)
        {
            const String rc_StrHeader = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
            MVFctDefinition mvFctDef = new MVFctDefinition();
            MVExpression.RCDouble rcDouble;
            double valueDouble;
            rc_Str = String.Empty;

            // Uses the combo box's Text, so a newly typed name counts as well as a selected one.
            mvFctDef.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
            mvFctDef.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxFctGreek.Text);
            mvFctDef.variable = MVExpression.getPreparedNameString(textBoxVariableGreek.Text);

            // Für Min, Max und Steps wird anschließend ein Parser verwendet, welcher das Limit von TEI_MAX 
            // nicht mehr berücksichtigt. Somit kann es hier zu kurzen deutlichen Zeitverzögerungen kommen.
            if (MVExpression.RCDouble.rcOK != (rcDouble = MVExpression.getDoubleFromStringWithErrorCode(textBoxMin.Text, out mvFctDef.xmin, mcExpressionEval)))
                rc_Str += "- xMin \t\t- ErrorCode [" + rcDouble.ToString() + "]\r\n";
            if (MVExpression.RCDouble.rcOK != (rcDouble = MVExpression.getDoubleFromStringWithErrorCode(textBoxMax.Text, out mvFctDef.xmax, mcExpressionEval)))
                rc_Str += "- xMax \t\t- ErrorCode [" + rcDouble.ToString() + "]\r\n";
            if (MVExpression.RCDouble.rcOK != (rcDouble = MVExpression.getDoubleFromStringWithErrorCode(textBoxSteps.Text, out valueDouble, mcExpressionEval)))
                rc_Str += "- Schritte \t- ErrorCode [" + rcDouble.ToString() + "]\r\n";

            // Steps are parsed as a double and truncated, so 12.7 gives 12.
            mvFctDef.steps = (int) valueDouble;
            mvFctDef.visible = checkBoxVisible.Checked;
            mvFctDef.mvGraphicNamesList = new List<String>(checkedGraphicsList);

            if (rc_Str.Length > 0)
                rc_Str = rc_StrHeader + rc_Str;

            return mvFctDef;
        }

        /// <summary>
        /// A lenient read for the calculator only: an empty name becomes "tmp", an empty variable
        /// becomes "x", the min parse result is ignored, and max and steps are not read.
        /// </summary>
        private MVFctDefinition getOnlyNecessaryDataForCalculator()
        {
            MVFctDefinition mvFctDef = new MVFctDefinition();

            mvFctDef.name = (MVExpression.getPreparedPlotNameString(comboBoxName.Text)).Length > 0 ? MVExpression.getPreparedPlotNameString(comboBoxName.Text) : "tmp";
            mvFctDef.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxFctGreek.Text);
            mvFctDef.variable = (MVExpression.getPreparedNameString(textBoxVariableGreek.Text)).Length > 0 ? MVExpression.getPreparedNameString(textBoxVariableGreek.Text) : "x";

            // Für Min wird anschließend ein Parser verwendet, welcher das Limit von TEI_MAX 
            // nicht mehr berücksichtigt. Somit kann es hier zu kurzen deutlichen Zeitverzögerungen kommen.
            MVExpression.getDoubleFromStringWithErrorCode(textBoxMin.Text, out mvFctDef.xmin, mcExpressionEval);

            return mvFctDef;
        }

        /// <summary>
        /// Collects messages in rc_Str, with the two MVExpression checks appending through ref. Any
        /// message shows one error box and returns false. After that, a No to the name-conflict
        /// warning also returns false.
        /// </summary>
        private bool validationCheck(MVFctDefinition mvFctDef, out String rc_Str)
        {
            bool b = true;
            rc_Str = String.Empty;

            MVExpression.isValidPlotName(mvFctDef.name, ref rc_Str);

            if (mvFctDef.mcFct.fctStr.Length == 0)
                rc_Str += "- Keine Funktion!\r\n";

            MVExpression.isValidName(mvFctDef.variable, ref rc_Str, "Variable");
                
            // Equal minimum and maximum pass this check.
            if (mvFctDef.xmin > mvFctDef.xmax)
                rc_Str += "- Minimum größer als Maximum!\r\n";

            if (mvFctDef.steps < MVSTEPS_MIN || mvFctDef.steps > MVSTEPS_MAX)
                rc_Str += "- Schritte nicht im gültigen Bereich [" + MVSTEPS_MIN.ToString() + ", " + MVSTEPS_MAX.ToString() + "]!\r\n";

            if (mvFctDef.mvGraphicNamesList == null)
                rc_Str += "- Grafik-Seiten-Objekt nicht definiert!\r\n";

            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                // Returns false, since b is still true here.
                return (!b);
            }

            // Expandierte Namen mit den Konstanten!
            MCScalar mcScalarVariable = new MCScalar(mvFctDef.variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            // List.Contains uses MCScalar's equality to compare the temporary scalar with the
            // local constants.
            if (this.localScalarList.Contains(mcScalarVariable))
                if (MessageBox.Show("Die Variable [" + mcScalarVariable.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\nSoll die Funktion dennoch mit dieser Variablen definiert werden?",
                    "Warnung", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return (!b);

            return b;
        }

        // ----------------------------------------------------------------------------------------

        private void textBoxVariableGreek_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // For example, variable t gives the label "f( t ) =".
                labelFct.Text = "f( " + textBoxVariableGreek.Text + " ) =";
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
                var name = comboBoxName.SelectedItem?.ToString() ?? string.Empty;
                // The isFunction test in the predicate makes the cast to MVFctDefinition valid.
                // For the separator the search finds nothing, and no message is shown.
                var mvFctDef = (MVFctDefinition)localPlotList.Find(x =>
                {
                    return string.Compare(x.name, name) == 0 && x.isFunction();
                });
                if (mvFctDef != null)
                    fillData(mvFctDef);
                else
                    if (String.Compare(name, "--------------------") != 0)
                        MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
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
                if (comboBoxName.SelectedItem == null)
                    return;

                var name = comboBoxName.SelectedItem.ToString();
                // Removes by a probe object built from the name, so this depends on MVSinglePlot's
                // equality.
                localPlotList.Remove(new MVSinglePlot(name));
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
                // Parse errors stop here, before validationCheck runs and before anything in
                // localPlotList changes.
                var mvFctDef = getDataItem(out string rc_Str);
                
                if (rc_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                    return;
                }

                if (validationCheck(mvFctDef, out rc_Str))
                {
                    var mvPlot = localPlotList.Find(x =>
                    {
                        return string.Compare(x.name, mvFctDef.name) == 0;
                    });
                    // An existing function with the same name keeps its pen and legend. They are
                    // first copied into the new definition, which is then copied over the existing
                    // object, so the entry keeps its place in the list.
                    if (mvPlot?.isFunction() == true)
                    {
                        mvPlot.mvPen.copyTo(mvFctDef.mvPen);
                        mvPlot.mvLegend.copyTo(mvFctDef.mvLegend);

                        mvFctDef.copyTo((MVFctDefinition)mvPlot);
                    }
                    else
                    {
                        // A non-function plot with the same name is removed and replaced. The plot
                        // limit applies only to names that are not yet in the list.
                        if (mvPlot != null)
                            localPlotList.Remove(mvPlot);
                        else if (localPlotList.Count >= MVModel.Const_MaxPlots)
                        {
                            MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlots.ToString() + "] von Plots ist bereits erreicht! " +
                                "Die Funktion kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            return;
                        }

                        // A new function is assigned only to the current graphic, whatever the
                        // graphics dialog chose before.
                        checkedGraphicsList = new List<string> { pOrgModel.mvGraphics.name };
                        mvFctDef.mvGraphicNamesList = new List<string>(checkedGraphicsList);

                        localPlotList.Add(mvFctDef);
                    }

                    // Rebuilds the name list and tries to reselect the previous entry.
                    updateComboBoxName();
                    dialogDataChanged = true;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }

        private void buttonGraphics_Click(object sender, EventArgs e)
        {
            try
            {
                String objName = MVExpression.getPreparedPlotNameString(comboBoxName.Text);

                using MVFormPlotGraphics myDialog = new MVFormPlotGraphics(pOrgModel.mvGraphicsList, objName, checkedGraphicsList);
                myDialog.ShowDialog();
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
                MVFctDefinition mvFctDef = getOnlyNecessaryDataForCalculator();

                // The calculator gets a one-element plot list and the local scalar copies.
                List<MVSinglePlot> plotList = new List<MVSinglePlot> { mvFctDef };
                using MVFormCalculator myDialog = new MVFormCalculator(this, pOrgModel, localScalarList, plotList);
                myDialog.ShowDialog();

                plotList.Clear();
                plotList = null;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben! Ein Fehler ist aufgetreten!");
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Local edits are dropped, the caller's list is left unchanged, and no
                // DialogResult is set here.
                localPlotList.Clear();
                Close();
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
                // The caller's list object is kept and refilled with the local plot objects
                // themselves, in local order.
                pOrgPlotList.Clear();
                foreach (MVSinglePlot plot in localPlotList)
                    pOrgPlotList.Add(plot);
                localPlotList.Clear();
                if (dialogDataChanged)
                    DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void MVFunctionForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is enabled in the designer, so the form sees F1 and Escape before its
            // controls do. Escape takes the same path as the cancel button.
            if (e.KeyCode == Keys.F1)
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Funktionen");
            else if (e.KeyCode == Keys.Escape)
                buttonCancel_Click(sender, null);
        }
    }
}
