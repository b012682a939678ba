/*
 * Edits ordinary differential equations of order n, the entries of the model's plot list for which
 * isDglNGew() is true, on a working copy of that list. The constructor copies the scalars and
 * plots and fills the name combo box. Picking a name calls fillData, which loads the stored
 * definition into the controls and into form-level state: start values, added functions, graphic
 * names and methods. The setzen button reads the fields with getDataItem, checks them with
 * validationCheck and merges the result into localPlotList. Side dialogs edit the form-level state
 * in between. Only the ok button writes localPlotList back into the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MCAnalysis;

namespace RalneMex {
    public partial class MVFormDglNGew : Form {

        /// <summary>
        /// The caller's model. Its scalar list feeds the expression evaluator, and its current
        /// graphic name decides how the combo box is split.
        /// </summary>
        MVModel? pOrgModel = null;                                  // Model
        /// <summary>
        /// The caller's list. It is left alone until buttonOk_Click replaces its contents.
        /// </summary>
        List<MVSinglePlot>? pOrgPlotList = null;                    // originale Liste der Plots
        List<MCScalar> pOrgScalarList;                              // Liste der Konstanten
        /// <summary>
        /// Working copies made in the constructor. Every edit goes here so that cancelling leaves
        /// the caller's list unchanged.
        /// </summary>
        List<MVSinglePlot> localPlotList = [];                      // lokale Kopie der Liste der Plots
        List<MCScalar> localScalarList;                             // lokale Kopie der Konstanten

        /// <summary>
        /// Set by adding or deleting an entry. buttonOk_Click sets DialogResult.OK only when this
        /// is true.
        /// </summary>
        bool dialogDataChanged = false;

        List<MVAddDglFct> checkedAddFctList = [];                   // Liste der markierten Funktionen
        List<string> checkedGraphicsList = [];
        /// <summary>
        /// One entry per derivative order, from index 0 to n-1. getDataItem accepts the definition
        /// only when this array's length equals the typed order.
        /// </summary>
        MCScalar[]? ydStartValues = null;                           // Anfangsbedingungen y(x0), y'(x0), ....
        List<RalneMexMethod> mvMethodList = [];                        // Liste der Methoden
        /// <summary>
        /// Passed to every numeric field parse in this form. It is built on the model's scalar
        /// list.
        /// </summary>
        MCExpressionEval? mcExpressionEval = null;
        MVOptions mvOpt;
        /// <summary>
        /// Allowed range for the derived step count, checked in validationCheck.
        /// </summary>
        const int MVSTEPS_MIN = 1;                                  // Minimum Anzahl Schritte
        const int MVSTEPS_MAX = 5000;                               // Maximum Anzahl Schritte

        /// <summary>
        /// Allowed range for the order n, checked when reading the data and again in
        /// validationCheck.
        /// </summary>
        const int Const_MinOrderN = 1;
        const int Const_MaxOrderN = 10;

        public MVFormDglNGew(object? sender, MVModel pOM, List<MVSinglePlot> pOSPL, string? plotName = null)
        {
            InitializeComponent();
            // Loads the icon from a resource embedded next to this type.
            Icon = new System.Drawing.Icon(GetType(), "RalneMex_Icon18.ico");
            comboBoxName.MaxLength = MVFormMain.Const_ComboBoxName_MaxLength;

            // The following fields must be set before the copy loops and updateComboBoxName run,
            // because both read them.
            pOrgModel = pOM;
            pOrgPlotList = pOSPL;
            pOrgScalarList = pOrgModel.mcScalarList;
            localPlotList = [];
            localScalarList = [];
            dialogDataChanged = false;
            mcExpressionEval = new MCExpressionEval(pOrgModel.mcScalarList, null, null);
            mvOpt = MVOptions.getMainOptionElement();

            // Kopieren Konstantenliste und Plot-Liste
            if (pOrgScalarList != null) {
                // Each scalar and plot is copied with getCopy. Edits made in the dialog therefore
                // stay on the local objects.
                foreach (MCScalar lp in pOrgScalarList) {
                    localScalarList.Add(lp.getCopy());
                }
            }
            if (pOrgPlotList != null) {
                foreach (MVSinglePlot sp in pOrgPlotList) {
                    localPlotList.Add(sp.getCopy());
                }
            }

            textBoxFunctionYGreek.Height = 21;
            textBoxFunctionYGreek.MaxLength = 13;
            textBoxFunctionYGreek.textBox.TextChanged += textBoxXorYGreek_TextChanged;
            textBoxVariableXGreek.Height = 21;
            textBoxVariableXGreek.MaxLength = 16;
            textBoxVariableXGreek.textBox.TextChanged += textBoxXorYGreek_TextChanged;
            textBox_DglFctGreek.setStyleToFormulaBox();
            textBox_DglFctGreek.MaxLength = MVFormMain.Const_greekFormula_maxLength;

            checkedAddFctList = [];
            // A new equation is assigned by default to the graphic that is currently active.
            checkedGraphicsList = [pOrgModel.mvGraphics.name];
            mvMethodList = [];
            // Picks the method whose type matches the one stored in the options and adds a copy of
            // it. If no method matches, the method list stays empty.
            RalneMexMethod? mpt = MVVarious.ralneMexMethodList.Find(x => x.mvMethodType == mvOpt.ralneMexNMethodType);
            if (mpt != null) {
                mvMethodList.Add(mpt.getCopy());
            }

            // comboBoxName
            updateComboBoxName();
            // Defaultwerte
            textBoxVariableXGreek.Text = "x";
            textBoxFunctionYGreek.Text = "y";

            // comboBoxName,...
            if (comboBoxName.Items.Count > 0) {
                // updateComboBoxName always adds the separator, so the list is never empty here. A
                // name passed in by the caller takes precedence over the default choice.
                if (plotName?.Length > 0) {
                    comboBoxName.SelectedItem = plotName;    // Es wurde eine neue Dgl. von außen gerufen
                    return;
                }
                // Die Dgln. der aktuellen Grafik werden vor dem Trenner "--------------------" angezeigt
                // die erste Dgl. wird ausgewählt
                if (string.Compare(comboBoxName.Items[0].ToString(), "--------------------") != 0) {
                    comboBoxName.SelectedIndex = 0;
                    return;
                }
                if (comboBoxName.Items.Count > 1) {
                    comboBoxName.SelectedIndex = 1;
                    return;
                }
            }
        }

        /// <summary>
        /// Forwards to the shared message helper with an empty third argument.
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "") {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// Rebuilds the list in two groups around the separator: first the equations shown in the
        /// current graphic, then all other equations. The selection that existed before is restored
        /// by name. When that name is gone, for example after a delete, no equation matches.
        /// </summary>
        private void updateComboBoxName() {
            string oldSelection = comboBoxName.SelectedItem as string;
            comboBoxName.Items.Clear();
            foreach (MVSinglePlot sp in localPlotList) {
                if (sp.isDglNGew() && sp.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)) {
                    comboBoxName.Items.Add(sp.name);
                }
            }
            comboBoxName.Items.Add("--------------------");
            foreach (MVSinglePlot sp in localPlotList) {
                if (sp.isDglNGew() && !sp.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)) {
                    comboBoxName.Items.Add(sp.name);
                }
            }
            // After Clear the index is -1. Restoring a name that still exists changes the index
            // and therefore reloads its fields through comboBoxName_SelectedIndexChanged.
            comboBoxName.SelectedItem = oldSelection;
        }

        /// <summary>
        /// Copies one stored definition into the controls and into the form-level state. Lists and
        /// start values are copied, so that editing them does not touch the stored object until
        /// setzen is pressed.
        /// </summary>
        private void fillData(RalneMexNGew ralneMexNDef) {
            // Ansicht der Daten
            textBoxFunctionYGreek.Text = ralneMexNDef.mcYFct?.name ?? string.Empty;
            textBoxVariableXGreek.Text = ralneMexNDef.variable;
            textBox_DglFctGreek.Text = ralneMexNDef.mcDglFct_F?.fctStr ?? string.Empty;
            textBox_xmin.Text = MVExpression.getValueString(ralneMexNDef.xmin);
            textBox_xmax.Text = MVExpression.getValueString(ralneMexNDef.xmax);
            textBox_h.Text = MVExpression.getValueString(ralneMexNDef.h);
            textBox_x0.Text = MVExpression.getValueString(ralneMexNDef.x0);
            textBoxOrderN.Text = MVExpression.getValueString(ralneMexNDef.nth_order);
            // The start-value array takes the stored order as its length. The stored y0 must
            // therefore hold at least nth_order entries. Null entries stay null.
            ydStartValues = new MCScalar[ralneMexNDef.nth_order];
            for (int i = 0; i < ydStartValues.Length; i++) {
                ydStartValues[i] = ralneMexNDef.y0[i]?.getCopy();
            }
            checkBoxVisible.Checked = ralneMexNDef.visible;
            checkedAddFctList = new List<MVAddDglFct>();
            foreach (MVAddDglFct fct in ralneMexNDef.mvAddFctList) {
                checkedAddFctList.Add((MVAddDglFct) fct.getCopy());
            }
            checkedGraphicsList = new List<string>(ralneMexNDef.mvGraphicNamesList);
            mvMethodList = new List<RalneMexMethod>();
            foreach (RalneMexMethod mv in ralneMexNDef.mvMethodList) {
                mvMethodList.Add(mv.getCopy());
            }
        }

        /// <summary>
        /// Always returns a new definition built from the fields. Read errors collect in rc_Str,
        /// one line per field, and the caller must treat a non-empty rc_Str as a rejection.
        /// </summary>
        private RalneMexNGew getDataItem(out string rc_Str) {
            RalneMexNGew cp = new RalneMexNGew();       // Hilfsobjekt

            string rc_StrFirst = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
            rc_Str = string.Empty;
            cp.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
            cp.mcYFct.name = MVExpression.getPreparedNameString(textBoxFunctionYGreek.Text);
            cp.variable = MVExpression.getPreparedNameString(textBoxVariableXGreek.Text);
            cp.mcDglFct_F.fctStr = MVExpression.prepareForProcessing(textBox_DglFctGreek.Text);
            MVExpression.RCDouble rcD;
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(textBox_xmin.Text, out cp.xmin, mcExpressionEval)) != MVExpression.RCDouble.FCT_TRUE) {
                rc_Str += "- xMin \t\t- ErrorCode [" + rcD.ToString() + "]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(textBox_xmax.Text, out cp.xmax, mcExpressionEval)) != MVExpression.RCDouble.FCT_TRUE) {
                rc_Str += "- xMax \t\t- ErrorCode [" + rcD.ToString() + "]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(textBox_h.Text, out cp.h, mcExpressionEval)) != MVExpression.RCDouble.FCT_TRUE) {
                rc_Str += "- Schrittweite h \t- ErrorCode [" + rcD.ToString() + "]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(textBox_x0.Text, out cp.x0, mcExpressionEval)) != MVExpression.RCDouble.FCT_TRUE) {
                rc_Str += "- x0 \t\t- ErrorCode [" + rcD.ToString() + "]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(textBoxOrderN.Text, out double order, mcExpressionEval)) != MVExpression.RCDouble.FCT_TRUE) {
                rc_Str += "- Ordnung n \t- ErrorCode [" + rcD.ToString() + "]\r\n";
            }
            // A fractional order is cut to an integer, for example 2.7 becomes 2.
            cp.nth_order = (int)order;
            // The start values must match the typed order. With two stored values and an order of
            // 3, the definition is rejected until the initial-conditions dialog has been opened
            // again. When no start values exist, the null length never equals the order, so this
            // branch is taken as well.
            if (cp.nth_order != ydStartValues?.Length) {
                rc_Str += "- Die Definition der Anfangsbedingungen.\r\n";
            }
            else if (cp.nth_order < Const_MinOrderN || cp.nth_order > Const_MaxOrderN) {
                rc_Str += "- Ordnung n der Dgl. nicht im gültigen Bereich [" + Const_MinOrderN.ToString() + ", " + Const_MaxOrderN.ToString() + "].\r\n";
            }
            else {
                // The start values are rebuilt under the names given by getDiff_N_name for the
                // current function name. Only the numeric value of each stored scalar is kept, so
                // renaming y carries over to its start values.
                cp.y0 = new MCScalar[cp.nth_order];
                for (int i = 0; i < cp.y0.Length; i++) {
                    cp.y0[i] = new MCScalar(cp.getDiff_N_name(i), ydStartValues[i].d_value, MCScalar.MCScalarType.INTERMEDIATE);
                }
            }
            cp.visible = checkBoxVisible.Checked;
            cp.mvAddFctList = new List<MVAddDglFct>();
            foreach (MVAddDglFct fct in checkedAddFctList) {
                cp.mvAddFctList.Add((MVAddDglFct)fct.getCopy());
            }
            cp.mvGraphicNamesList = new List<string>(checkedGraphicsList);
            cp.mvMethodList = new List<RalneMexMethod>();
            foreach (RalneMexMethod mv in mvMethodList) {
                cp.mvMethodList.Add(mv.getCopy());
            }
            // The header is added only when at least one error line exists. The caller can then
            // keep testing rc_Str for emptiness.
            if (rc_Str.Length > 0) {
                rc_Str = rc_StrFirst + rc_Str;
            }
            return cp;
        }

        // return: Es wird das zum Kalkulatror abgeschnittene Objekt zurück gegeben
        private MVFctDefinition getOnlyNecessaryDataForCalculator() {
            MVFctDefinition cp = new MVFctDefinition();       // Hilfsobjekt
            cp.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text).Length > 0 ? MVExpression.getPreparedPlotNameString(comboBoxName.Text) : "tmp";
            cp.mcFct.fctStr = string.Empty;
            cp.variable = MVExpression.getPreparedNameString(textBoxVariableXGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(textBoxVariableXGreek.Text) : "x";
            MVExpression.getDoubleFromStringWithErrorCode(textBox_xmin.Text, out cp.xmin, mcExpressionEval);
            return cp;
        }

        // return: Es wird das zur Übergabe der Funktion, Variablen, xmin, xmax, ... abgeschnittene Objekt zurück gegeben
        private RalneMexNGew getOnlyNecessaryDataForMethods() {
            RalneMexNGew cp = new RalneMexNGew();                             // Hilfsobjekt
            cp.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text).Length > 0 ? MVExpression.getPreparedPlotNameString(comboBoxName.Text) : "tmp";
            cp.mcYFct.name = MVExpression.getPreparedNameString(textBoxFunctionYGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(textBoxFunctionYGreek.Text) : "y";
            cp.variable = MVExpression.getPreparedNameString(textBoxVariableXGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(textBoxVariableXGreek.Text) : "x";
            cp.mcDglFct_F.fctStr = MVExpression.prepareForProcessing(textBox_DglFctGreek.Text);
            return cp;      
        }

        /// <summary>
        /// Needs only the function name and a readable order inside [Const_MinOrderN,
        /// Const_MaxOrderN]. It returns false whenever any message was collected.
        /// </summary>
        private bool getOnlyNecessaryDataForInitialConditions(out RalneMexNGew cp, out string rc_Str) {
            bool dataOK = true;
            rc_Str = string.Empty;
            cp = new RalneMexNGew();                                   // Hilfsobjekt
            cp.mcYFct.name = MVExpression.getPreparedNameString(textBoxFunctionYGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(textBoxFunctionYGreek.Text) : "y";
            MVExpression.RCDouble rcD;
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(textBoxOrderN.Text, out double order, mcExpressionEval)) != MVExpression.RCDouble.FCT_TRUE) {
                rc_Str += "- Ordnung n der Dgl. nicht lesbar! \t- ErrorCode [" + rcD.ToString() + "]\r\n";
            }
            // The order is cut to an integer before the range test, so 10.9 passes as 10 while 0.5
            // fails as 0.
            cp.nth_order = (int)order;
            if (cp.nth_order < Const_MinOrderN || cp.nth_order > Const_MaxOrderN) {
                rc_Str += "- Ordnung n der Dgl. nicht im gültigen Bereich [" + Const_MinOrderN.ToString() + ", " + Const_MaxOrderN.ToString() + "]!\r\n";
            }
            if (rc_Str.Length > 0) {
                dataOK = false;
            }
            return dataOK;
        }

        /// <summary>
        /// Works in two stages. Hard errors are shown in one message and the method returns false.
        /// If there are none, the variable or derivative names that clash with a defined constant
        /// are collected as warnings, and only a Yes answer lets the method return true.
        /// </summary>
        private bool validationCheck(RalneMexNGew ralneMexNDef, out string rc_Str) {
            bool dataOK = true;
            rc_Str = string.Empty;
            MVExpression.isValidPlotName(ralneMexNDef.name, ref rc_Str);
            if (ralneMexNDef.mcDglFct_F.fctStr.Length == 0) {
                rc_Str += "- Keine Differentialgleichungs-Funktion F[x,y,y',...]!\r\n";
            }
            MVExpression.isValidName(ralneMexNDef.mcYFct.name, ref rc_Str, "Funktion y");
            MVExpression.isValidName(ralneMexNDef.variable, ref rc_Str, "Variable x");
            if (string.Compare(ralneMexNDef.mcYFct.name, ralneMexNDef.variable) == 0) {
                rc_Str += "- Funktions- und Variablen-Name [" + ralneMexNDef.variable + "] sind identisch!\r\n";
            }
            // Compares the derivative names for orders 1 to n with the variable name. Order 0 is
            // covered by the function-name check above.
            for (int i = 1; i <= ralneMexNDef.nth_order; i++) {
                if (string.Compare(ralneMexNDef.getDiff_N_name(i), ralneMexNDef.variable) == 0) {
                    rc_Str += "- Ableitungs- und Variablen-Name [" + ralneMexNDef.variable + "] sind identisch!\r\n";
                }
            }
            if (ralneMexNDef.xmin > ralneMexNDef.xmax) {
                rc_Str += "- Minimum xmin größer als Maximum xmax!\r\n";
            }
            if (ralneMexNDef.h <= 0) {
                rc_Str += "- Schrittweite h ist negativ oder 0!\r\n";
            }
            if (ralneMexNDef.nth_order < Const_MinOrderN || ralneMexNDef.nth_order > Const_MaxOrderN) {
                rc_Str += "- Ordnung n der Dgl. nicht im gültigen Bereich [" + Const_MinOrderN.ToString() + ", " + Const_MaxOrderN.ToString() + "]!\r\n";
            }
            if (ralneMexNDef.y0 == null || ralneMexNDef.y0.Length != ralneMexNDef.nth_order) {
                rc_Str += "- Fehlende Anfangsbedingungen!\r\n";
            }
            // steps is read from the definition after xmin, xmax, h and x0 have been set. The same
            // property feeds the read-only step field.
            if (ralneMexNDef.steps < MVSTEPS_MIN || ralneMexNDef.steps > MVSTEPS_MAX) {
                rc_Str += "- Schritte (mit h, x0, xmin und xmax definiert) nicht im gültigen Bereich [" + MVSTEPS_MIN.ToString() + ", " + MVSTEPS_MAX.ToString() + "]!\r\n";
            }
            if (ralneMexNDef.mvGraphicNamesList == null) {
                rc_Str += "- Grafik-Seiten-Objekt nicht definiert!\r\n";
            }
            if (rc_Str.Length > 0) {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n" + "\r\n" + rc_Str, "Fehler");
                // dataOK is still true at this point, so this returns false.
                return !dataOK;
            }

            // Warnung, falls ein Konstanten-Name benutzt wird
            MCScalar ms = new MCScalar(ralneMexNDef.variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            if (localScalarList.Contains(ms)) {
                rc_Str += "- Die Variable [" + ms.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!" + "\r\n\r\n";
            }
            // Unlike the check above, this loop also includes index 0, so the function name itself
            // is checked against the constants.
            for (int i = 0; i <= ralneMexNDef.nth_order; i++) {
                ms.name = ralneMexNDef.getDiff_N_name(i);
                if (localScalarList.Contains(ms)) {
                    rc_Str += "- Die Dgl.-Funktion oder ihre Ableitung [" + ms.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!" + "\r\n\r\n";
                }
            }
            if (rc_Str.Length > 0) {
                if (MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n" + "\r\n" + rc_Str +
                    "Soll die Differentialgleichung dennoch mit dieser Definition angelegt werden?", "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) {
                    // No and Cancel both reject the definition. Only Yes keeps it.
                    return !dataOK;
                }
            }
            return dataOK;
        }

        // Ereignismethode der X-Funktions- bzw. Y-MVTextBoxIters des Formulars
        private void textBoxXorYGreek_TextChanged(object sender, EventArgs e) {
        }

        // Ereignismethode der XMin-, XMax-, H- oder X0-TextBox des Formulars
        private void textBoxXMinXMaxHOrX0_TextChanged(object sender, EventArgs e) {
            // The step field is cleared first, so it stays empty unless all four values parse.
            // Each field that cannot be read ends the update quietly, without a message.
            try {
                textBoxSteps.Text = string.Empty;
                RalneMexNGew ralneMex = new RalneMexNGew();
                if (MVExpression.getDoubleFromStringWithErrorCode(textBox_xmin.Text, out ralneMex.xmin, mcExpressionEval) != MVExpression.RCDouble.FCT_TRUE) {
                    return;
                }
                if (MVExpression.getDoubleFromStringWithErrorCode(textBox_xmax.Text, out ralneMex.xmax, mcExpressionEval) != MVExpression.RCDouble.FCT_TRUE) {
                    return;
                }
                if (MVExpression.getDoubleFromStringWithErrorCode(textBox_h.Text, out ralneMex.h, mcExpressionEval) != MVExpression.RCDouble.FCT_TRUE) {
                    return;
                }
                if (MVExpression.getDoubleFromStringWithErrorCode(textBox_x0.Text, out ralneMex.x0, mcExpressionEval) != MVExpression.RCDouble.FCT_TRUE) {
                    return;
                }
                textBoxSteps.Text = ralneMex.steps.ToString();
            }
            catch (Exception e1) {
                showStdExceptionMessage(e1);
            }
            return;
        }

        // Ereignismethode der ComboBox der Formlars
        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                string? selItem = comboBoxName.SelectedItem?.ToString() ?? string.Empty;
                // Finds the equation by exact name among the local entries for which isDglNGew()
                // is true. The cast succeeds for those entries.
                RalneMexNGew ralneMex = (RalneMexNGew)(localPlotList.Find(x => string.Compare(x.name, selItem) == 0 && x.isDglNGew()));
                if (ralneMex != null) {
                    fillData(ralneMex);
                }
                else {
                    // Selecting the separator finds nothing and is passed over without a message.
                    if (string.Compare(selItem, "--------------------") != 0) {
                        MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                    }
                }
            }
            catch (Exception e1) {
                showStdExceptionMessage(e1);
            }
        }

        // Ereignismethode der Button des Formulars
        private void buttonCalculator_Click(object sender, EventArgs e) {
            try {
                // The calculator gets a one-element plot list with the stripped-down definition,
                // together with the local constants, so it works with the dialog's current state.
                MVFctDefinition cp = getOnlyNecessaryDataForCalculator();
                List<MVSinglePlot> tmpPlotList = [cp];
                using MVFormCalculator mvDlg = new MVFormCalculator(this, pOrgModel, localScalarList, tmpPlotList);
                mvDlg.ShowDialog();
                tmpPlotList.Clear();
                tmpPlotList = null;
            }
            catch (Exception e1) {
                showStdExceptionMessage(e1, "Bitte prüfen Sie Ihre Eingaben! Ein Fehler ist aufgetreten!");
            }
        }
        private void buttonGraphics_Click(object sender, EventArgs e) {
            try {
                string plotName = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
                using MVFormPlotGraphics mvDlg = new MVFormPlotGraphics(pOrgModel.mvGraphicsList, plotName, checkedGraphicsList);
                mvDlg.ShowDialog();
            }
            catch (Exception e1) {
                showStdExceptionMessage(e1);
            }
        }
        private void buttonMethods_Click(object sender, EventArgs e) {
            try {
                RalneMexNGew cp2 = getOnlyNecessaryDataForMethods();                               // Hilfsobjekt
                // The dialog gets the current method list together with cp2.
                MVFormDglGewVerfahren mvDlg = new MVFormDglGewVerfahren(pOrgModel, cp2, mvMethodList);
                if (mvDlg.ShowDialog() == DialogResult.OK) {
                    // On OK the form adopts cp2's method list, not the list it passed in. Any
                    // other result keeps the previous methods.
                    mvMethodList = cp2.mvMethodList;
                }
            }
            catch (Exception e3) {
                showStdExceptionMessage(e3);
            }
        }
        private void buttonInitialConditions_Click(object sender, EventArgs e) {
            try {
                if (!getOnlyNecessaryDataForInitialConditions(out RalneMexNGew cp2, out string rc_Str)) {// Hilfsobjekt
                    rc_Str = "Zur Eingabe der Anfangsbedingungen: Es müssen vorher einige Datenfelder korrekt eingegeben werden! Dazu gehört der Funktionsname für y und die Ordnung n der Differentialgleichung.\r\n\n" + rc_Str;
                    MessageBox.Show(rc_Str, "Hinweis!", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }
                // A temporary array sized to the current order. Values at indices that existed
                // before are kept and the rest start as new empty real scalars. For example, two
                // stored values and an order of 4 keep indices 0 and 1 and create indices 2 and 3.
                // Everything is renamed for the current function name.
                MCScalar[] tmpYdStartValues = new MCScalar[cp2.nth_order];
                for (int i = 0; i < tmpYdStartValues.Length; i++) {
                    if (i < ydStartValues?.Length) {
                        tmpYdStartValues[i] = new MCScalar(cp2.getDiff_N_name(i), ydStartValues[i].d_value, MCScalar.MCScalarType.INTERMEDIATE);
                    }
                    else {
                        tmpYdStartValues[i] = new MCScalar(cp2.getDiff_N_name(i), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    }
                }
                string x0str = string.Empty;
                string x2str = MVExpression.getPreparedNameString(textBoxVariableXGreek.Text);
                string x1str = string.Empty;

                if (MVExpression.getDoubleFromStringWithErrorCode(textBox_x0.Text, out double x0, mcExpressionEval) == MVExpression.RCDouble.FCT_TRUE) {
                    x1str = MVExpression.getValueString(x0);
                }

                // Builds the label for the dialog. Variable t with x0 = 0 gives "t=0". Only x0
                // gives "x=0". Only the variable gives "t0". Neither gives "x0".
                if (x2str.Length > 0 && x1str.Length > 0) {
                    x0str = x2str + "=" + x1str;
                }
                else if (x1str.Length > 0) {
                    x0str = "x=" + x1str;
                }
                else if (x2str.Length > 0) {
                    x0str = x2str + "0";
                }
                else {
                    x0str = "x0";
                }
                MVFormDglNGewInitialConditions mvDlg = new MVFormDglNGewInitialConditions(pOrgModel, tmpYdStartValues, x0str);
                if (mvDlg.ShowDialog() == DialogResult.OK) {
                    // ydStartValues is replaced only on OK, so a cancelled dialog leaves the
                    // earlier start values and their length unchanged.
                    ydStartValues = tmpYdStartValues;
                }
            }
            catch (Exception e3) {
                showStdExceptionMessage(e3);
            }
        }
        private void buttonDelete_Click(object sender, EventArgs e) {
            try {
                if (comboBoxName.SelectedItem == null) {
                    return;
                }
                string plotName = comboBoxName.SelectedItem.ToString();
                // Removal matches by MVSinglePlot's equality on a plot built only from the name.
                // The change flag is set even when nothing was removed.
                localPlotList.Remove(new MVSinglePlot(plotName));
                updateComboBoxName();
                dialogDataChanged = true;
            }
            catch (Exception e2) {
                showStdExceptionMessage(e2);
            }
        }

        // Ereignismethode des Formlars
        private void buttonAdd_Click(object sender, EventArgs e) {
            RalneMexNGew ralneMexNDef;
            MVSinglePlot? spl = null;

            try {
                if (1 == 1) {
                    // Read errors stop the add before validation. Validation then shows its own
                    // messages.
                    ralneMexNDef = getDataItem(out string rc_Str);            // RalneMexNGew-Objekt kann in diesem Fall nie null zurück gegeben werden
                    if (rc_Str.Length > 0) {
                        MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n" + "\r\n" + rc_Str, "Fehler");
                        return;
                    }
                    if (validationCheck(ralneMexNDef, out rc_Str)) {
                        // Suche den Index mit dem vorhandenen Namen
                        spl = localPlotList.Find(x => string.Compare(x.name, ralneMexNDef.name) == 0);
                        // An equation with the same name is overwritten in place. Its pen and
                        // legend are first copied into the new definition, so they survive, and
                        // the object keeps its position and identity in the list.
                        if (spl != null && spl.isDglNGew()) {               // Name ist bereits vorhanden!
                            spl.mvPen.copyTo(ralneMexNDef.mvPen);              // Stift-Definition
                            spl.mvLegend.copyTo(ralneMexNDef.mvLegend);        // Legenden-Definition
                            ralneMexNDef.copyTo((RalneMexNGew) spl);              // Kopie an Ort und Stelle
                        }
                        else {
                            // The name belongs to a plot of another kind, which is removed and
                            // replaced by the new equation. Since the list does not grow, the plot
                            // limit is not checked.
                            if (spl != null) { // Name ist vorhanden, aber an der falschen Stelle in der Liste ist noch die alte Definition:
                                localPlotList.Remove(spl);
                            }
                            else {
                                // Only a genuinely new name can push the list past
                                // MVModel.Const_MaxPlots.
                                if (localPlotList.Count >= MVModel.Const_MaxPlots) {  // Test auf Maximal-Anzahl der Plots
                                    MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlots.ToString() + "] von Plots ist bereits erreicht! Die Differentialgleichung kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                    return;
                                }
                            }
                            // A replaced or newly added equation starts with no added functions
                            // and is shown only in the current graphic. The dialog's graphic list
                            // is reset to match.
                            ralneMexNDef.mvAddFctList = new List<MVAddDglFct>();
                            checkedGraphicsList = new List<string>() { pOrgModel.mvGraphics.name };
                            ralneMexNDef.mvGraphicNamesList = new List<string>(checkedGraphicsList);
                            localPlotList.Add(ralneMexNDef); // Eine neue Funktion hat in der linken Liste einen neuen Index
                        }
                        updateComboBoxName();
                        dialogDataChanged = true;
                    }
                }
            }
            catch (Exception e4) {
                showStdExceptionMessage(e4, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e) {
            try {
                // Discards the working copy. The caller's list was never touched, and DialogResult
                // is left at its default.
                localPlotList.Clear();
                Close();
            }
            catch (Exception e1){
                showStdExceptionMessage(e1);
            }
        }

        private void buttonOk_Click(object sender, EventArgs e) {
            try {
                // Replaces the caller's list contents with the local objects themselves. These are
                // the copies made in the constructor, so the caller receives all edits.
                pOrgPlotList.Clear();
                foreach (MVSinglePlot sp in localPlotList) {
                    pOrgPlotList.Add(sp);
                }
                localPlotList.Clear();
                // Without an add or delete, the dialog closes without reporting OK, even after
                // sub-dialog edits that were never saved with setzen.
                if (dialogDataChanged) {
                    DialogResult = DialogResult.OK;
                }
                Close();
            }
            catch (Exception e2) {
                showStdExceptionMessage(e2);
            }
        }

        /// <summary>
        /// KeyPreview is enabled on the form, so these keys reach it before the focused control
        /// does. F1 opens the help file at a keyword, and Escape behaves like the abbrechen button.
        /// </summary>
        private void RalneMexNGewForm_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.F1) {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "gewöhnliche Dgl. n-ter Ordnung");
                return;
            }
            if (e.KeyCode == Keys.Escape) {
                buttonCancel_Click(sender, null);
                return;
            }
        }
    }
}
