/*
 * Runs a modal editor for first-order ordinary differential equation plots that works on copies of
 * the caller's plot and scalar lists. The constructor copies the lists and fills the name combo
 * box. Selecting a name loads that plot into the fields through fillData. The set button reads the
 * fields with getDataItem, checks them with validationCheck and then updates or adds the entry in
 * localPlotList. Only the ok button writes the local plots back into the caller's list, and cancel
 * discards them. Helper dialogs for the calculator, graphics pages and integration methods get
 * temporary definitions built from the current field contents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RalneMex
{
    public partial class MVFormDgl1Gew : Form
    {
        /// <summary>
        /// The caller's model. It supplies the current graphics page name, the graphics list and
        /// the scalar list that mcExpressionEval is built on.
        /// </summary>
        private MVModel pOrgModel;                                      // Referenz auf das aktuelle Origin Model
        /// <summary>
        /// The caller's own list object. The dialog writes to it only in buttonOk_Click, where its
        /// contents are replaced in place.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;                        // Referenz auf die Liste der Plots im Origin Model
        private List<MCAnalysis.MCScalar> pOrgScalarList;               // Referenz auf die Liste der Scalare im Origin Model
        /// <summary>
        /// Working copies of the caller's plots. Every add, update and delete in this dialog acts
        /// on this list until ok is pressed.
        /// </summary>
        private List<MVSinglePlot> localPlotList;                       // Kopie der Liste der Plots
        /// <summary>
        /// Copies of the model's scalars, used for the name-conflict warnings in validationCheck
        /// and handed to the calculator dialog.
        /// </summary>
        private List<MCAnalysis.MCScalar> localScalarList;              // Kopie der Liste der Scalare
        /// <summary>
        /// Set by the set and delete buttons. buttonOk_Click returns DialogResult.OK only when this
        /// is true.
        /// </summary>
        private bool dialogDataChanged;                                 // Dialog hat die Plot-Daten geändert
        /// <summary>
        /// Reloaded as copies from each plot selected in fillData and copied back out by
        /// getDataItem. A newly added equation gets an empty list instead.
        /// </summary>
        private List<MVAddDglFct> checkedAddFctList;                    // Liste der zum Plot hinzugefügten Funktionen
        /// <summary>
        /// Names of the graphics pages the edited plot appears on. It starts with only the current
        /// page and is replaced by a copy whenever a plot is loaded.
        /// </summary>
        private List<string> checkedGraphicsList;                       // aktuelle Liste der in Grafiken dargestellten Plot-Objekte
        /// <summary>
        /// Starts as a copy of the method matching the program option's default type. It stays
        /// empty if no listed method has that type.
        /// </summary>
        private List<RalneMexMethod> mvMethodList;                         // Art der anzuwendenden Methode
        /// <summary>
        /// Direction-field arrow counts. They start from the program options and are then
        /// overwritten by a loaded plot or by the methods dialog.
        /// </summary>
        private int nrOfX;                                              // Anzahl der Pfeile in x-Richtung (Richtungsfeld)
        private int nrOfY;                                              // Anzahl der Pfeile in y-Richtung (Richtungsfeld)
        /// <summary>
        /// Evaluates the numeric text fields, so they are parsed as expressions over the model's
        /// scalar list rather than as plain numbers.
        /// </summary>
        private MCAnalysis.MCExpressionEval mcExpressionEval;           // Auswerter für mathematische Ausdrücke
        private MVOptions mvOpt;                                        // Programm-Optionen

        /// <summary>
        /// Inclusive bounds on the derived step count. For example, steps of 1 and 5000 pass, while
        /// 0 or 5001 are rejected in validationCheck.
        /// </summary>
        private const int MVSTEPS_MIN = 1;
        private const int MVSTEPS_MAX = 5000;

        /// <summary>
        /// plotName, when given, preselects that entry. Otherwise the first entry shown for the
        /// current graphics page is selected, or failing that the first entry after the separator.
        /// </summary>
        public MVFormDgl1Gew(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, string plotName = null)
        {
            InitializeComponent();

            this.Icon = new System.Drawing.Icon(this.GetType(), "RalneMex_Icon18.ico");

            // Replaces the combo box length limit set in the designer with the program-wide
            // constant.
            comboBoxName.MaxLength = MVFormMain.Const_ComboBoxName_MaxLength;

            pOrgModel = pOM;
            pOrgPlotList = pOSPL;
            pOrgScalarList = pOrgModel.mcScalarList;
            localPlotList = new List<MVSinglePlot>();
            localScalarList = new List<MCAnalysis.MCScalar>();
            dialogDataChanged = false;
            mcExpressionEval = new MCAnalysis.MCExpressionEval(pOrgModel.mcScalarList, null, null);
            mvOpt = MVOptions.getMainOptionElement();

            // Each scalar and plot is copied with getCopy, so edits made in the dialog do not
            // reach the originals until ok is pressed.
            if (pOrgScalarList != null)
            {
                foreach (MCAnalysis.MCScalar scalarItem in pOrgScalarList)
                {
                    localScalarList.Add(scalarItem.getCopy());
                }
            }
            if (pOrgPlotList != null)
            {
                foreach (MVSinglePlot plotItem in pOrgPlotList)
                {
                    localPlotList.Add(plotItem.getCopy());
                }
            }

            // DGL-Fct.
            textBoxDglFctGreek.setStyleToFormulaBox();
            textBoxDglFctGreek.MaxLength = MVFormMain.Const_greekFormula_maxLength;
            
            // Name von Variable
            textBoxVariableXGreek.Height = 21;
            textBoxVariableXGreek.MaxLength = 16;

            // Name von Funktion
            textBoxFunctionYGreek.Height = 21;
            textBoxFunctionYGreek.MaxLength = 13;

            checkedAddFctList = new List<MVAddDglFct>();

            // A new definition belongs to the current graphics page until the graphics dialog or a
            // loaded plot changes this.
            checkedGraphicsList = new List<string>() {pOrgModel.mvGraphics.name};

            this.mvMethodList = new List<RalneMexMethod>();
            RalneMexMethod addDglMethod = MVVarious.ralneMexMethodList.Find(x => x.mvMethodType == mvOpt.ralneMex1MethodType);
            if (addDglMethod != null)
            {
                this.mvMethodList.Add(addDglMethod.getCopy());
            }

            nrOfX = mvOpt.ralneMex1NrOfDirFieldX;
            nrOfY = mvOpt.ralneMex1NrOfDirFieldY;

            // Runs before the selection logic below, because that logic reads the items this call
            // fills.
            updateComboBoxName();

            textBoxVariableXGreek.Text = "x";
            textBoxFunctionYGreek.Text = "y";

            if (comboBoxName.Items.Count > 0)
            {
                // A null plotName yields null here, which compares as false and falls through to
                // the default choice.
                if (plotName?.Length > 0)
                {
                    comboBoxName.SelectedItem = plotName;
                }
                else
                {
                    // Item 0 is the separator when no differential-equation plot belongs to the
                    // current graphics page. In that case index 1, the first plot on other pages,
                    // is chosen if it exists.
                    if (String.Compare(comboBoxName.Items[0].ToString(), "--------------------") != 0)
                    {
                        comboBoxName.SelectedIndex = 0;
                    }
                    else
                    {
                        if (comboBoxName.Items.Count > 1)
                        {
                            comboBoxName.SelectedIndex = 1;
                        }
                    }
                }
            }
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// Lists differential-equation plots on the current graphics page first, then a separator,
        /// then those on other pages. Afterwards it restores the previous selection when that name
        /// is still present, which reloads its fields through the SelectedIndexChanged handler.
        /// </summary>
        private void updateComboBoxName()
        {   
            string origItemName = (string)comboBoxName.SelectedItem;
            comboBoxName.Items.Clear();

            foreach (MVSinglePlot plot in localPlotList)
            {
                if (plot.isDgl1Gew() && plot.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                {
                    comboBoxName.Items.Add(plot.name);
                }
            }

            comboBoxName.Items.Add("--------------------");

            foreach (MVSinglePlot plot in localPlotList)
            {
                if (plot.isDgl1Gew() && !plot.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                {
                    comboBoxName.Items.Add(plot.name);
                }
            }

            comboBoxName.SelectedItem = origItemName;
        }

        /// <summary>
        /// Copies every field of the selected plot into the controls. The list fields are copied
        /// element by element, so later edits in the dialog do not touch the plot held in
        /// localPlotList.
        /// </summary>
        private void fillData(RalneMex1Gew ralneMex1Def)
        {
            textBoxDglFctGreek.Text = ralneMex1Def.mcDglFct?.fctStr ?? String.Empty;

            textBoxFunctionYGreek.Text = ralneMex1Def.mcYFct?.name ?? String.Empty;

            textBoxVariableXGreek.Text = ralneMex1Def.variable;

            this.textBox_xmin.Text = MVExpression.getValueString(ralneMex1Def.xmin, null);

            this.textBox_xmax.Text = MVExpression.getValueString(ralneMex1Def.xmax, null);

            this.textBox_h.Text = MVExpression.getValueString(ralneMex1Def.h, null);

            this.textBox_x0.Text = MVExpression.getValueString(ralneMex1Def.x0, null);

            this.textBox_y0.Text = MVExpression.getValueString(ralneMex1Def.y0, null);

            checkBoxVisible.Checked = ralneMex1Def.visible;

            checkedAddFctList = new List<MVAddDglFct>();
            foreach (MVAddDglFct elem in ralneMex1Def.mvAddFctList)
            {
                checkedAddFctList.Add((MVAddDglFct)elem.getCopy());
            }

            // Setting the x_min, x_max, h and x0 texts above also fires
            // textBoxXMinXMaxHOrX0_TextChanged, which recomputes the steps display.
            checkedGraphicsList = new List<string>(ralneMex1Def.mvGraphicNamesList);

            this.mvMethodList = new List<RalneMexMethod>();
            foreach (RalneMexMethod elem in ralneMex1Def.mvMethodList)
            {
                this.mvMethodList.Add(elem.getCopy());
            }

            nrOfX = ralneMex1Def.nrOfDirFieldX;
            nrOfY = ralneMex1Def.nrOfDirFieldY;
        }

        /// <summary>
        /// Parses all fields into a new definition. Every numeric failure is collected rather than
        /// stopping at the first one, so an empty rc_Str means all five values were read. The list
        /// fields are copied so the returned object shares no list with the dialog's state.
        /// </summary>
        private RalneMex1Gew getDataItem(out string rc_Str)
        {
            RalneMex1Gew ralneMex1Def = new RalneMex1Gew();
            string rcBasic_Str = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
            MVExpression.RCDouble rc;

            rc_Str = String.Empty;

            ralneMex1Def.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
            ralneMex1Def.mcDglFct.fctStr = MVExpression.prepareForProcessing(textBoxDglFctGreek.Text);
            ralneMex1Def.mcYFct.name = MVExpression.getPreparedNameString(textBoxFunctionYGreek.Text);
            ralneMex1Def.variable = MVExpression.getPreparedNameString(textBoxVariableXGreek.Text);

            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out ralneMex1Def.xmin, mcExpressionEval)) != MVExpression.RCDouble.OKAY)
            {
                rc_Str += "- xMin \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            }
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmax.Text, out ralneMex1Def.xmax, mcExpressionEval)) != MVExpression.RCDouble.OKAY)
            {
                rc_Str += "- xMax \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            }
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_h.Text, out ralneMex1Def.h, mcExpressionEval)) != MVExpression.RCDouble.OKAY)
            {
                rc_Str += "- Schrittweite h \t- ErrorCode [" + rc.ToString() + "]\r\n";
            }
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out ralneMex1Def.x0, mcExpressionEval)) != MVExpression.RCDouble.OKAY)
            {
                rc_Str += "- x0 \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            }
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_y0.Text, out ralneMex1Def.y0, mcExpressionEval)) != MVExpression.RCDouble.OKAY)
            {
                rc_Str += "- y0 \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            }

            ralneMex1Def.visible = checkBoxVisible.Checked;

            ralneMex1Def.mvAddFctList = new List<MVAddDglFct>();
            foreach (MVAddDglFct elem in checkedAddFctList)
            {
                ralneMex1Def.mvAddFctList.Add((MVAddDglFct)elem.getCopy());
            }

            ralneMex1Def.mvGraphicNamesList = new List<string>(checkedGraphicsList);

            ralneMex1Def.mvMethodList = new List<RalneMexMethod>();
            foreach (RalneMexMethod elem in mvMethodList)
            {
                ralneMex1Def.mvMethodList.Add(elem.getCopy());
            }

            ralneMex1Def.nrOfDirFieldX = nrOfX;
            ralneMex1Def.nrOfDirFieldY = nrOfY;

            // The heading is added only when at least one field failed, so callers can keep
            // testing rc_Str.Length for success.
            if (rc_Str.Length > 0)
            {
                rc_Str = rcBasic_Str + rc_Str;
            }

            return ralneMex1Def;
        }
        /// <summary>
        /// Fills only the name, the variable and xmin for the calculator. Empty entries fall back
        /// to "tmp" and "x", and the function string is left empty.
        /// </summary>
        private MVFctDefinition getOnlyNecessaryDataForCalculator()
        {
            MVFctDefinition mvFctDef = new MVFctDefinition();

            mvFctDef.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text).Length > 0 ? MVExpression.getPreparedPlotNameString(comboBoxName.Text) : "tmp";
            mvFctDef.mcFct.fctStr = String.Empty;
            mvFctDef.variable = MVExpression.getPreparedNameString(textBoxVariableXGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(textBoxVariableXGreek.Text) : "x";

            MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out mvFctDef.xmin, mcExpressionEval);

            return mvFctDef;
        }
        /// <summary>
        /// Builds a throwaway definition for the methods dialog from the current texts, with
        /// fallbacks "tmp", "y" and "x", and the current arrow counts. buttonMethods_Click reads
        /// the dialog's result back from this same object.
        /// </summary>
        private RalneMex1Gew getOnlyNecessaryDataForMethods()
        {
            RalneMex1Gew ralneMex1Def = new RalneMex1Gew();

            ralneMex1Def.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text).Length > 0 ? MVExpression.getPreparedPlotNameString(comboBoxName.Text) : "tmp";
            ralneMex1Def.mcDglFct.fctStr = MVExpression.prepareForProcessing(textBoxDglFctGreek.Text);
            ralneMex1Def.mcYFct.name = MVExpression.getPreparedNameString(textBoxFunctionYGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(textBoxFunctionYGreek.Text) : "y";
            ralneMex1Def.variable = MVExpression.getPreparedNameString(textBoxVariableXGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(textBoxVariableXGreek.Text) : "x";
            ralneMex1Def.nrOfDirFieldX = nrOfX;
            ralneMex1Def.nrOfDirFieldY = nrOfY;

            return ralneMex1Def;
        }
        /// <summary>
        /// Runs in two phases. Hard errors are shown and return false without any choice. After
        /// that, name clashes with existing scalars are only warnings, and the method returns true
        /// when there are none or when the user answers Yes.
        /// </summary>
        private bool validationCheck(RalneMex1Gew ralneMex1Def, out string rc_Str)
        {
            bool valid = true;
            rc_Str = String.Empty;

            // The name checks receive rc_Str by ref, so any text they append counts as an error in
            // the test below.
            MVExpression.isValidPlotName(ralneMex1Def.name, ref rc_Str);

            if (ralneMex1Def.mcDglFct.fctStr.Length == 0)
            {
                rc_Str += "- Keine Differentialgleichungs-Funktion!\r\n";
            }


            MVExpression.isValidName(ralneMex1Def.mcYFct.name, ref rc_Str, "Funktion y");
            MVExpression.isValidName(ralneMex1Def.variable, ref rc_Str, "Variable x");

            if (String.Compare(ralneMex1Def.mcYFct.name, ralneMex1Def.variable) == 0)
            {
                rc_Str += "- Funktions- und Variablen-Name [" + ralneMex1Def.variable + "] sind identisch!\r\n";
            }
            // Compares each derivative name from 1 to nth_order with the variable name. The later
            // loop starts at 0 and also checks the function name itself.
            for(int i = 1; i <= ralneMex1Def.nth_order; ++i)
            {
                if (String.Compare(ralneMex1Def.getDiff_N_name(i), ralneMex1Def.variable) == 0)
                {
                    rc_Str += "- Ableitungs- und Variablen-Name [" + ralneMex1Def.variable + "] sind identisch!\r\n";
                }
            }

            if (ralneMex1Def.xmin > ralneMex1Def.xmax)
            {
                rc_Str += "- Minimum xmin größer als Maximum xmax!\r\n";
            }
            if (ralneMex1Def.h <= 0.0)
            {
                rc_Str += "- Schrittweite h ist negativ oder 0!\r\n";
            }
            // steps is derived by RalneMex1Gew from h, x0, xmin and xmax. This check bounds the
            // number of integration steps to [MVSTEPS_MIN, MVSTEPS_MAX].
            if ((ralneMex1Def.steps < MVSTEPS_MIN) || (ralneMex1Def.steps > MVSTEPS_MAX))
            {
                rc_Str += "- Schritte (mit h, x0, xmin und xmax definiert) nicht im gültigen Bereich [" + MVSTEPS_MIN.ToString() + ", " + MVSTEPS_MAX.ToString() + "]!\r\n";
            }

            if (ralneMex1Def.mvGraphicNamesList == null)
            {
                rc_Str += "- Grafik-Seiten-Objekt nicht definiert!\r\n";
            }

            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                return !valid;
            }

            //
            // Namens-Konflikt von Namen des Scalars und der Variablen in der Dgl-Funktion mit Konstanten -> Berechnungsfehler möglich!
            //

            MCAnalysis.MCScalar tmpScalar = new MCAnalysis.MCScalar(ralneMex1Def.variable, MCAnalysis.MCScalar.MCScalarType.INTERMEDIATE, MCAnalysis.MCScalar.MCScalarValueType.REAL);

            // Contains relies on the scalar type's equality, tested against a temporary scalar
            // built with the variable's name. The loop below reuses the same object by renaming
            // it.
            if (localScalarList.Contains(tmpScalar))
            {
                rc_Str += "- Die Variable [" + tmpScalar.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";
            }

            for (int i = 0; i < (ralneMex1Def.nth_order + 1); ++i)
            {
                tmpScalar.name = ralneMex1Def.getDiff_N_name(i);
                if (localScalarList.Contains(tmpScalar))
                {
                    rc_Str += "- Die Dgl.-Funktion oder ihre Ableitung [" + tmpScalar.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";
                }
            }

            // The warning dialog appears only when the hard checks passed and at least one
            // conflict was found. Any answer other than Yes cancels the add.
            if ((rc_Str.Length > 0) && (MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str + "Soll die Differentialgleichung dennoch mit dieser Definition angelegt werden?", "Warnung", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes))
            {
                return !valid;
            }

            return valid;
        }

        /// <summary>
        /// Rebuilds the label showing the equation's form from the current function and variable
        /// names. For example, function u and variable t give "u'=f(t,u)=".
        /// </summary>
        private void textBoxXorYGreek_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.labelDglFct.Text = textBoxFunctionYGreek.Text + "'=f(" + textBoxVariableXGreek.Text + "," + textBoxFunctionYGreek.Text + ")=";
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Wired to the x_min, x_max, h and x0 boxes. The steps box is cleared first, so it stays
        /// empty as long as any of the four fails to parse. Otherwise it shows the step count the
        /// plot type derives from them.
        /// </summary>
        private void textBoxXMinXMaxHOrX0_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.textBoxSteps.Text = String.Empty;

                RalneMex1Gew tmpPlotItem = new RalneMex1Gew();

                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out tmpPlotItem.xmin, mcExpressionEval) != MVExpression.RCDouble.OKAY)
                {
                    return;
                }
                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmax.Text, out tmpPlotItem.xmax, mcExpressionEval) != MVExpression.RCDouble.OKAY)
                {
                    return;
                }
                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_h.Text, out tmpPlotItem.h, mcExpressionEval) != MVExpression.RCDouble.OKAY)
                {
                    return;
                }
                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out tmpPlotItem.x0, mcExpressionEval) != MVExpression.RCDouble.OKAY)
                {
                    return;
                }

                this.textBoxSteps.Text = tmpPlotItem.steps.ToString();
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
                // A missing selection becomes an empty name. Any unmatched name other than the
                // separator, including that empty one, produces the not-found message.
                string tmpName = comboBoxName.SelectedItem?.ToString() ?? String.Empty;

                // Matches both name and plot type, so a non-equation plot with the same name is
                // not loaded here.
                RalneMex1Gew fItem = (RalneMex1Gew)(localPlotList.Find(x => (string.Compare(x.name, tmpName) == 0) && x.isDgl1Gew()));

                if (fItem != null)
                {
                    fillData(fItem);
                }
                else
                {
                    if (String.Compare(tmpName, "--------------------") != 0)
                    {
                        MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                    }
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
                MVFctDefinition myFctDef = getOnlyNecessaryDataForCalculator();

                // The calculator receives the local scalar copies and a one-element plot list
                // holding the temporary definition.
                List<MVSinglePlot> tmpPlotList = new List<MVSinglePlot>() {myFctDef};

                using MVFormCalculator dlg = new MVFormCalculator(this, pOrgModel, localScalarList, tmpPlotList);

                dlg.ShowDialog();

                tmpPlotList.Clear();
                tmpPlotList = null;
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
                string plotItemName = MVExpression.getPreparedPlotNameString(comboBoxName.Text);

                using MVFormPlotGraphics dlg = new MVFormPlotGraphics(pOrgModel.mvGraphicsList, plotItemName, checkedGraphicsList);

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
                // The current method list is passed into the dialog. mvMethodList is replaced only
                // when the dialog returns OK.
                RalneMex1Gew ralneMex1 = getOnlyNecessaryDataForMethods();
                MVFormDglGewVerfahren dlg = new MVFormDglGewVerfahren(this.pOrgModel, ralneMex1, mvMethodList);
                
                // The methods dialog returns its result through the temporary ralneMex1. Only on OK
                // are its method list and direction-field counts taken over. Otherwise the
                // previous values stay.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    mvMethodList = ralneMex1.mvMethodList;
                    nrOfX = ralneMex1.nrOfDirFieldX;
                    nrOfY = ralneMex1.nrOfDirFieldY;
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
                // Without a selection nothing is removed and dialogDataChanged stays unchanged.
                if (comboBoxName.SelectedItem == null)
                {
                    return;
                }

                string tmpName = comboBoxName.SelectedItem.ToString();

                // Removal uses the equality of a new plot built from the selected name. It affects
                // only the local copies until ok is pressed.
                localPlotList.Remove(new MVSinglePlot(tmpName));

                updateComboBoxName();

                dialogDataChanged = true;
            }
            catch(Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Reads and validates the fields, then updates the entry with the same name or adds a new
        /// one. Parse errors and failed validation leave localPlotList untouched.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            RalneMex1Gew ralneMex1Def;
            MVSinglePlot modifiedPlotItem = null;

            try
            {
                ralneMex1Def = getDataItem(out string rc_Str);

                if (rc_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                    return;
                }
                if (validationCheck(ralneMex1Def, out rc_Str) == true)
                {
                    // Looks up the name regardless of plot type. The branches below treat a
                    // matching equation plot differently from any other plot with that name.
                    modifiedPlotItem = localPlotList.Find(x => string.Compare(x.name, ralneMex1Def.name) == 0);

                    if ((modifiedPlotItem != null) && (modifiedPlotItem.isDgl1Gew() == true))
                    {
                        // bestehende DGL
                        ((RalneMex1Gew)modifiedPlotItem).mvPen.copyTo(ralneMex1Def.mvPen);

                        ((RalneMex1Gew)modifiedPlotItem).mvLegend.copyTo(ralneMex1Def.mvLegend);

                        // The existing pen and legend are first carried into the new definition.
                        // Copying onto the existing object then keeps that object in the list with
                        // its styling while all other fields are replaced.
                        ralneMex1Def.copyTo((RalneMex1Gew)modifiedPlotItem);
                    }
else
                    {
                        // A same-named plot of another kind is removed and replaced, so the plot
                        // count does not grow. The maximum is checked only when a new name would
                        // add an entry.
                        if (modifiedPlotItem != null)
                        {
                            //  bestehende Funktion mit gleichem Namen, aber bisher ohne Gleichungs-Funktion, ersetzen/löschen
                            localPlotList.Remove(modifiedPlotItem);
                        }
                        else if (localPlotList.Count >= MVModel.Const_MaxPlots)
                        {
                            MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlots.ToString() + "] von Plots ist bereits erreicht! " +
                                "Die Differentialgleichung kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            return;
                        }

                        // A newly added equation starts with no added functions and belongs only
                        // to the current graphics page. The dialog's checked list is reset to
                        // match.
                        ralneMex1Def.mvAddFctList = new List<MVAddDglFct>();

                        //  hinzugefügte Dgl. in aktuelles Origin Graph-Objekt einfügen
                        checkedGraphicsList = new List<string>() { pOrgModel.mvGraphics.name };
                        ralneMex1Def.mvGraphicNamesList = new List<string>(checkedGraphicsList);

                        localPlotList.Add(ralneMex1Def);
                    }

                    // Rebuilds the combo box so a new name appears in the correct group and the
                    // selection is restored.
                    updateComboBoxName();

                    dialogDataChanged = true;
                }
            }
            catch(Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the working copies are dropped. The caller's lists were never written, so
                // nothing needs undoing.
                localPlotList.Clear();

                this.Close();
            }
            catch(Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // The caller's list is cleared and refilled in place, so any holder of that list
                // object sees the dialog's copies. Clearing localPlotList afterwards leaves those
                // items in pOrgPlotList.
                pOrgPlotList.Clear();
                foreach (MVSinglePlot item in localPlotList)
                {
                    pOrgPlotList.Add(item);
                }

                localPlotList.Clear();

                // When nothing was added or deleted, DialogResult is left unset here.
                if (dialogDataChanged)
                {
                    this.DialogResult = DialogResult.OK;
                }

                this.Close();
            }
            catch(Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void RalneMex1GewForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is enabled in the designer, so these keys reach the form even while a
            // child control has focus. F1 opens the help file's keyword index.
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "gewöhnliche Dgl. 1.Ordnung");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape behaves exactly like the cancel button. The null event arguments are not
                // read by that handler.
                buttonCancel_Click(sender, null);
            }
        }
    }
}
