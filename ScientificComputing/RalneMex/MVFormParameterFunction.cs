/*
 * A modal WinForms dialog that edits parametric plots, each a pair of formulas x(t) and y(t) over
 * a t range, for one model. The constructor copies the model's scalars and the caller's plot list
 * into local lists, and all later editing happens on those copies. Picking a name in the combo box
 * loads that plot into the controls through fillData. Add reads the controls with getDataItem,
 * checks them with validationCheck, then overwrites, replaces or appends in the local list; delete
 * removes by name. OK moves the local plots into the caller's list, while cancel drops them;
 * checkedGraphicsList carries the page assignment between loading, the graphics dialog and add.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MCAnalysis;

namespace RalneMex {
    public class MVFormParameterFunction : System.Windows.Forms.Form {
        #region Private Attributes

        /// <summary>
        /// Supplies the scalar list, the current graphics page name and the page list passed to the
        /// graphics dialog.
        /// </summary>
        private MVModel pOrgModel;
        /// <summary>
        /// The caller's plot list; buttonOk_Click is the only place that writes it.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;
        private List<MCScalar> pOrgScalarList;

        /// <summary>
        /// Working copies of every plot, of all kinds, not only parameter functions; select, add
        /// and delete all act on this list.
        /// </summary>
        private List<MVSinglePlot> localPlotList;
        /// <summary>
        /// Copies of the model's scalars, used for the variable-name conflict check and handed to
        /// the calculator.
        /// </summary>
        private List<MCScalar> localScalarList;

        /// <summary>
        /// Set by add and delete, and read on OK to decide whether the dialog returns
        /// DialogResult.OK.
        /// </summary>
        private bool dialogDataChanged;
        /// <summary>
        /// Graphics page names for the plot being edited; fillData replaces it, the graphics dialog
        /// receives it, and getDataItem copies it into the new definition.
        /// </summary>
        private List<string> checkedGraphicsList;

        /// <summary>
        /// Lets the min, max and step fields hold expressions rather than only literal numbers.
        /// </summary>
        private MCExpressionEval mcExpressionEval;

        #endregion Private Attributes

        #region Private Constants

        /// <summary>
        /// Valid step range for validationCheck, inclusive at both ends.
        /// </summary>
        private const int MVSTEPS_MAX = 5000;
        private const int MVSTEPS_MIN = 1;

        #endregion Private Constants

        #region Designer Fields

        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.ComboBox comboBoxName;
        private System.Windows.Forms.Label labelFctXt;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Label labelVariable;
        private System.Windows.Forms.Label labelMin;
        private System.Windows.Forms.TextBox textBoxMin;
        private System.Windows.Forms.Label labelMax;
        private System.Windows.Forms.TextBox textBoxMax;
        private System.Windows.Forms.Label labelSteps;
        private System.Windows.Forms.TextBox textBoxSteps;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.CheckBox checkBoxVisible;
        private System.Windows.Forms.Button buttonCalculator;
        private System.Windows.Forms.Button buttonGraphics;
        private System.Windows.Forms.Label labelFctYt;
        private System.Windows.Forms.GroupBox groupBoxXStyle;
        private System.Windows.Forms.RadioButton radioButtonTlog;
        private System.Windows.Forms.RadioButton radioButtonTlinear;
        private MVTextBoxGreek textBoxFctYtGreek;
        private MVTextBoxGreek textBoxFctXtGreek;
        private MVTextBoxGreek textBoxVariableGreek;

        #endregion Designer Fields

        #region Constructor

        public MVFormParameterFunction(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, string plotName = null) {
            // Must run first, because every step below sets properties on controls that it
            // creates.
            this.InitializeComponent();

            // Loads the icon from a resource stored alongside this form's runtime type in its
            // assembly.
            base.Icon = new System.Drawing.Icon(base.GetType(), "RalneMex_Icon18.ico");

            // Replaces the designer's limit of 48 for plot names.
            comboBoxName.MaxLength = MVFormMain.Const_ComboBoxName_MaxLength;

            this.pOrgModel = pOM;
            this.pOrgPlotList = pOSPL;
            // Kept only as the source for the copies below; the dialog never writes to it.
            this.pOrgScalarList = this.pOrgModel.mcScalarList;

            // The dialog edits copies of the plots and scalars. The caller's plot list is only
            // changed on OK.
            this.localPlotList = new List<MVSinglePlot>();
            this.localScalarList = new List<MCScalar>();

            this.dialogDataChanged = false;

            // Min, max and step expressions are evaluated against the model's own scalar list, not
            // the local copies.
            this.mcExpressionEval = new MCExpressionEval(this.pOrgModel.mcScalarList, null, null);

            // A null list leaves the matching local list empty instead of failing.
            if (this.pOrgScalarList != null) {
                foreach (MCScalar scalar in this.pOrgScalarList) {
                    this.localScalarList.Add(scalar.getCopy());
                }
            }

            if (this.pOrgPlotList != null) {
                foreach (MVSinglePlot plot in this.pOrgPlotList) {
                    localPlotList.Add(plot.getCopy());
                }
            }

            //formula box...
            textBoxFctXtGreek.setStyleToFormulaBox();
            // Replaces the designer's 32767 for both formula boxes.
            textBoxFctXtGreek.MaxLength = MVFormMain.Const_greekFormula_maxLength;

            textBoxFctYtGreek.setStyleToFormulaBox();
            textBoxFctYtGreek.MaxLength = MVFormMain.Const_greekFormula_maxLength;

            textBoxVariableGreek.Height = 21;
            // This overrides the designer's 32767 for the variable name.
            textBoxVariableGreek.MaxLength = 16;

            // Keeps the x(t) and y(t) labels showing the current variable name.
            textBoxVariableGreek.textBox.TextChanged += new System.EventHandler(this.textBoxVariableGreek_TextChanged);

            // By default a plot belongs to the page this dialog was opened for.
            this.checkedGraphicsList = new List<string>() { this.pOrgModel.mvGraphics.name };

            // Must follow the copying above, since updateComboBoxName reads localPlotList; setting
            // a selection below raises SelectedIndexChanged, which loads the plot into the
            // controls.
            this.updateComboBoxName();

            // updateComboBoxName always adds the separator, so the list is never empty here. With
            // items ["--------------------", "P1"], no plot is on this page and index 1 is chosen;
            // with only the separator, nothing is selected and the controls keep the designer
            // defaults.
            if (this.comboBoxName.Items.Count > 0) {
                if (plotName?.Length > 0) {
                    this.comboBoxName.SelectedItem = plotName;
                }
                else if (string.Compare(this.comboBoxName.Items[0].ToString(), "--------------------") != 0) {
                    this.comboBoxName.SelectedIndex = 0;
                }
                else if (this.comboBoxName.Items.Count > 1) {
                    this.comboBoxName.SelectedIndex = 1;
                }
            }
        }
        #endregion Constructor

        #region private methods

        private void showStdExceptionMessage(Exception exc, string msgFirst = "") {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// Update the combobox name
        /// </summary>
        private void updateComboBoxName() {
            // The selection is remembered by name because clearing the items drops it.
            string name = (string)this.comboBoxName.SelectedItem;

            comboBoxName.Items.Clear();

            // Plots on the current page are listed first, in the order they appear in
            // localPlotList.
            foreach (MVSinglePlot plot in localPlotList) {
                if (plot.isParameterFct() && plot.mvGraphicNamesList.Contains(this.pOrgModel.mvGraphics.name)) {
                    comboBoxName.Items.Add(plot.name);
                }
            }

            // This separator splits plots on the current page (above) from those on other pages
            // (below). The same literal is compared in the constructor and in the selection
            // handler, so all three must stay identical.
            comboBoxName.Items.Add("--------------------");

            foreach (MVSinglePlot plot in localPlotList) {
                if (plot.isParameterFct() && !plot.mvGraphicNamesList.Contains(this.pOrgModel.mvGraphics.name)) {
                    comboBoxName.Items.Add(plot.name);
                }
            }

            // Restoring the selection can raise SelectedIndexChanged and so reload the controls
            // through fillData.
            comboBoxName.SelectedItem = name;
        }

        /// <summary>
        /// Fill all fields with relevant data
        /// </summary>
        private void fillData(MVParameterFct mvFctDef) {
            // Writes every stored value back into the controls, so a selection fully replaces what
            // was typed before.
            this.textBoxFctXtGreek.Text = mvFctDef.mcFctXt.fctStr;
            this.textBoxFctYtGreek.Text = mvFctDef.mcFctYt.fctStr;

            this.textBoxVariableGreek.Text = mvFctDef.variable_t;
            // tmin and tmax are shown as formatted values, not as the expressions they may have
            // been typed as.
            this.textBoxMin.Text = MVExpression.getValueString(mvFctDef.tmin, null);
            this.textBoxMax.Text = MVExpression.getValueString(mvFctDef.tmax, null);
            this.textBoxSteps.Text = mvFctDef.steps.ToString();

            this.checkBoxVisible.Checked = mvFctDef.visible;

            // Any style other than LOGARITHM shows as linear.
            if (mvFctDef.tStyle == MVParameterFct.MVtStyle.LOGARITHM) {
                this.radioButtonTlog.Checked = true;
            }
            else {
                this.radioButtonTlinear.Checked = true;
            }

            // A copy, so edits in the graphics dialog don't change the stored plot until the next
            // add.
            this.checkedGraphicsList = new List<string>(mvFctDef.mvGraphicNamesList);
        }

        /// <summary>
        /// Collect all dialog relevant data
        /// </summary>
        private MVParameterFct getDataItem(out string rc_Str) {
            // Builds a new definition from the controls without checking ranges. Parse failures
            // are collected rather than thrown, so all bad fields show up in one message; min
            // "abc" and an empty steps field, for example, give two lines under the header.
            MVParameterFct mvFctDef = new MVParameterFct();
            MVExpression.RCDouble rcDouble;
            double value;

            string diagMsg = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
            rc_Str = string.Empty;

            // The name comes from the combo box text, so a typed name that matches no entry leads
            // to a new plot on add.
            mvFctDef.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text);

            mvFctDef.mcFctXt.fctStr = MVExpression.prepareForProcessing(this.textBoxFctXtGreek.Text);
            mvFctDef.mcFctYt.fctStr = MVExpression.prepareForProcessing(this.textBoxFctYtGreek.Text);
            mvFctDef.variable_t = MVExpression.getPreparedNameString(this.textBoxVariableGreek.Text);

            // Each field's error code is appended under the field's label, and parsing goes on
            // with the next field.
            if ((rcDouble = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxMin.Text, out mvFctDef.tmin, this.mcExpressionEval)) != MVExpression.RCDouble.OK) {
                rc_Str += "- tMin \t\t- ErrorCode [" + rcDouble.ToString() + "]\r\n";
            }

            if ((rcDouble = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxMax.Text, out mvFctDef.tmax, this.mcExpressionEval)) != MVExpression.RCDouble.OK) {
                rc_Str += "- tMax \t\t- ErrorCode [" + rcDouble.ToString() + "]\r\n";
            }

            // Steps are parsed as a double through the same evaluator, so an expression is
            // accepted here too.
            if ((rcDouble = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxSteps.Text, out value, this.mcExpressionEval)) != MVExpression.RCDouble.OK) {
                rc_Str += "- Schritte \t- ErrorCode [" + rcDouble.ToString() + "]\r\n";
            }
            // The cast truncates toward zero, e.g. 10.7 becomes 10. The range check is left to
            // validationCheck.
            mvFctDef.steps = (int)value;

            mvFctDef.tStyle = (this.radioButtonTlog.Checked) ? MVParameterFct.MVtStyle.LOGARITHM : MVParameterFct.MVtStyle.LINEAR;

            mvFctDef.visible = this.checkBoxVisible.Checked;
            // This is a copy, so later changes to the working page list do not reach the stored
            // plot.
            mvFctDef.mvGraphicNamesList = new List<string>(this.checkedGraphicsList);

            // The header is prepended only when errors exist, so callers treat an empty rc_Str as
            // success.
            if (rc_Str.Length > 0) {
                rc_Str = diagMsg + rc_Str;
            }

            return mvFctDef;
        }

        /// <summary>
        /// Creates the functions x(t) and y(t) for the calculator
        /// </summary>
        private List<MVSinglePlot> getOnlyNecessaryDataForCalculator() {
            // Builds two throwaway definitions named "x(t)" and "y(t)" straight from the controls,
            // without touching localPlotList, so the calculator can evaluate formulas that haven't
            // been added yet.
            List<MVSinglePlot> mvFctList = new List<MVSinglePlot>();

            MVFctDefinition mvFctDef1 = new MVFctDefinition();
            mvFctDef1.name = "x(t)";
            mvFctDef1.mcFct.fctStr = MVExpression.prepareForProcessing(this.textBoxFctXtGreek.Text);
            // Falls back to "t" when no variable is entered, so the calculator always has a
            // variable name. Only the minimum is passed, and a parse error there is ignored.
            mvFctDef1.variable = (MVExpression.getPreparedNameString(this.textBoxVariableGreek.Text).Length > 0) ? MVExpression.getPreparedNameString(this.textBoxVariableGreek.Text) : "t";
            MVExpression.getDoubleFromStringWithErrorCode(this.textBoxMin.Text, out mvFctDef1.xmin, this.mcExpressionEval);

            MVFctDefinition mvFctDef2 = new MVFctDefinition();
            mvFctDef2.name = "y(t)";
            mvFctDef2.mcFct.fctStr = MVExpression.prepareForProcessing(this.textBoxFctYtGreek.Text);
            // Both share one variable and one minimum, so the calculator evaluates them at the
            // same starting t.
            mvFctDef2.variable = mvFctDef1.variable;
            mvFctDef2.xmin = mvFctDef1.xmin;

            mvFctList.Add(mvFctDef1);
            mvFctList.Add(mvFctDef2);

            return mvFctList;
        }

        /// <summary>
        /// Gathers every problem in one pass and shows them together, returning false. The
        /// name-conflict question comes only after all checks pass, so the user is never asked to
        /// confirm a definition that fails anyway. For example, tmin 2, tmax 1 and steps 0 give two
        /// lines in one box.
        /// </summary>
        private bool validationCheck(MVParameterFct mvFctDef, out string rc_Str) {
            bool rc = true;
            rc_Str = string.Empty;

            // These helpers append their messages to rc_Str through the ref parameter.
            MVExpression.isValidPlotName(mvFctDef.name, ref rc_Str);

            if (mvFctDef.mcFctXt.fctStr.Length == 0) {
                rc_Str += "- Keine Funktion x(t)!\r\n";
            }

            if (mvFctDef.mcFctYt.fctStr.Length == 0) {
                rc_Str += "- Keine Funktion y(t)!\r\n";
            }

            MVExpression.isValidName(mvFctDef.variable_t, ref rc_Str, "Variable");

            // tmin equal to tmax is accepted.
            if (mvFctDef.tmin > mvFctDef.tmax) {
                rc_Str += "- Minimum größer als Maximum!\r\n";
            }

            // The negated comparison also rejects a NaN t_min, which "tmin <= 0" would let
            // through.
            if ((mvFctDef.tStyle == MVParameterFct.MVtStyle.LOGARITHM && !(mvFctDef.tmin > 0))) {
                rc_Str += "- t logarithmisch und t_min kleiner oder gleich 0!\r\n";
            }

            // With steps parsed from "0.9", truncation gives 0, which is rejected; 5000 passes and
            // 5001 fails.
            if (mvFctDef.steps < MVSTEPS_MIN || mvFctDef.steps > MVSTEPS_MAX) {
                rc_Str += "- Schritte nicht im gültigen Bereich [" + MVSTEPS_MIN.ToString() + ", " + MVSTEPS_MAX.ToString() + "]!\r\n";
            }

            if (mvFctDef.mvGraphicNamesList == null) {
                rc_Str += "- Grafik-Seiten-Objekt nicht definiert!\r\n";
            }

            // rc_Str starts empty, and only the checks above and the two helpers can add text to
            // it.
            if (rc_Str.Length > 0) {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                rc = false;
                return rc;
            }
            else {
                // This scalar only serves as a lookup key for Contains, so the conflict check
                // depends on how MCScalar defines equality.
                MCScalar scalar = new MCScalar(mvFctDef.variable_t, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                if (this.localScalarList.Contains(scalar)) {
                    DialogResult dr = MessageBox.Show("Die Variable [" + scalar.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\nSoll die Parameterfunktion dennoch mit dieser Variablen definiert werden?", "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    // Both No and Cancel reject the definition.
                    if (dr != DialogResult.Yes) {
                        rc = false;
                        return rc;
                    }
                }
            }

            return rc;
        }

        #endregion private methods

        #region controls events

        /// <summary>
        /// Wired in the constructor, so the labels follow each keystroke in the variable box.
        /// </summary>
        private void textBoxVariableGreek_TextChanged(object sender, EventArgs e) {
            try {
                this.labelFctXt.Text = "x( " + this.textBoxVariableGreek.Text + " ) =";
                this.labelFctYt.Text = "y( " + this.textBoxVariableGreek.Text + " ) =";
            }
            catch (Exception exc) {
                this.showStdExceptionMessage(exc);
            }
        }

        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                string plotName = comboBoxName.SelectedItem?.ToString() ?? string.Empty;
                // Matches on both name and kind, so a plot of another kind with the same name is
                // not loaded here.
                MVParameterFct mvFctData = (MVParameterFct)this.localPlotList.Find(x => string.Compare(x.name, plotName) == 0 && x.isParameterFct());
                if (mvFctData != null) {
                    this.fillData(mvFctData);
                }
                else if (string.Compare(plotName, "--------------------") != 0) {
                    MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                }
            }
            catch (Exception exc) {
                this.showStdExceptionMessage(exc);
            }
        }

        private void buttonGraphics_Click(object sender, EventArgs e) {
            try {
                // Uses the combo box text, so a name that has been typed but not yet added is
                // passed to the dialog as well.
                string plotName = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);
                // Passes the working page list itself, not a copy, so anything the dialog does to
                // it is used by the next add.
                using (MVFormPlotGraphics dlg = new MVFormPlotGraphics(this.pOrgModel.mvGraphicsList, plotName, this.checkedGraphicsList)) {
                    dlg.ShowDialog();
                }
            }
            catch (Exception exc) {
                this.showStdExceptionMessage(exc);
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e) {
            try {
                // Nothing is selected when only typed text is present, so typing a name alone
                // deletes nothing.
                if (this.comboBoxName.SelectedItem == null) {
                    return;
                }

                string plotName = this.comboBoxName.SelectedItem.ToString();
                // Removal relies on MVSinglePlot equality matching a plot built from the name
                // alone.
                this.localPlotList.Remove(new MVSinglePlot(plotName));

                // dialogDataChanged is set below whether or not Remove found a match.
                this.updateComboBoxName();
                this.dialogDataChanged = true;
            }
            catch (Exception exc) {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// The steps run in a fixed order: read, report parse errors, validate, then store. A name
        /// matching a stored parameter function overwrites it. A name matching a plot of another
        /// kind replaces that plot. A new name is appended unless the list is already full.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e) {
            string rc_Str;
            MVParameterFct mvFctDef;
            MVSinglePlot findMvPlot = null;
            try {
                mvFctDef = this.getDataItem(out rc_Str);

                // Parse errors are reported before validation, so validation only sees values that
                // were read correctly.
                if (rc_Str.Length > 0) {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                    return;
                }

                // validationCheck shows its own messages, so a false result needs no further
                // handling here.
                if (this.validationCheck(mvFctDef, out rc_Str)) {
                    // The lookup is by name regardless of plot kind.
                    findMvPlot = this.localPlotList.Find(x => string.Compare(x.name, mvFctDef.name) == 0);

                    // Overwrites the existing parameter function in place. Its pen and legend are
                    // copied into the new definition first, so the copy back to the stored plot
                    // keeps its style; reversing these steps would reset them.
                    if (findMvPlot?.isParameterFct() == true) {
                        // überschreiben...
                        findMvPlot.mvPen.copyTo(mvFctDef.mvPen);
                        findMvPlot.mvLegend.copyTo(mvFctDef.mvLegend);
                        mvFctDef.copyTo((MVParameterFct)findMvPlot);
                    }
                    else {
                        // A plot of another kind with the same name is replaced, so names stay
                        // unique across all plot kinds. The list does not grow here, so the 300
                        // limit is not checked.
                        if (findMvPlot != null) {
                            this.localPlotList.Remove(findMvPlot);
                        }
                        else if (this.localPlotList.Count >= MVModel.Const_MaxPlots) {
                            // The button the user picks is not read, and either one ends the add.
                            MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlots.ToString() + "] von Plots ist bereits erreicht! Die Parameterfunktion kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            return;
                        }

                        // A new plot is always assigned to the current graphics page only, and the
                        // working page list is reset to match.
                        this.checkedGraphicsList = new List<string>() { this.pOrgModel.mvGraphics.name };
                        // A separate copy, so later changes to checkedGraphicsList don't reach the
                        // stored plot.
                        mvFctDef.mvGraphicNamesList = new List<string>(this.checkedGraphicsList);
                        this.localPlotList.Add(mvFctDef);
                    }

                    // Rebuilds the list so a new name appears, then restores the selection that
                    // was active before.
                    this.updateComboBoxName();
                    this.dialogDataChanged = true;
                }
            }
            catch (Exception exc) {
                this.showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }

        private void buttonCalculator_Click(object sender, EventArgs e) {
            try {
                // The definitions come from the current control text, even if a field would fail
                // validation.
                List<MVSinglePlot> mvFctList = this.getOnlyNecessaryDataForCalculator();

                // The calculator receives the local scalar copies, so scalar changes it makes stay
                // with this dialog until OK.
                using (MVFormCalculator dlg = new MVFormCalculator(this, this.pOrgModel, this.localScalarList, mvFctList)) {
                    dlg.ShowDialog();
                }

                // Nothing is read back from the calculator, and the temporary list is dropped
                // afterwards.
                mvFctList.Clear();
                mvFctList = null;
            }
            catch (Exception exc) {
                this.showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben! Ein Fehler ist aufgetreten!");
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e) {
            try {
                // Only the working copies are discarded. The caller's plot list is untouched on
                // cancel.
                this.localPlotList.Clear();
                this.Close();
            }
            catch (Exception exc) {
                this.showStdExceptionMessage(exc);
            }
        }

        private void buttonOk_Click(object sender, EventArgs e) {
            try {
                // The caller's list is refilled rather than replaced, so it keeps its identity. It
                // receives the edited copies.
                this.pOrgPlotList.Clear();
                // The caller's list now holds the local copies themselves, and the original plot
                // objects are no longer in it.
                foreach (MVSinglePlot plot in this.localPlotList) {
                    this.pOrgPlotList.Add(plot);
                }
                // Clearing the local list leaves the caller's list filled, because it received the
                // plot references, not the list.
                this.localPlotList.Clear();

                // Only an add or a delete sets OK. Otherwise the modal dialog closes with Cancel,
                // even though the caller's list was refilled.
                if (this.dialogDataChanged) {
                    this.DialogResult = DialogResult.OK;
                }

                this.Close();
            }
            catch (Exception exc) {
                this.showStdExceptionMessage(exc);
            }
        }

        private void MVFunctionForm_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.F1) {
                // F1 opens the help file's keyword index at the entry for this dialog.
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Parameterfunktionen");
            }
            else if (e.KeyCode == Keys.Escape) {
                // Escape behaves like the cancel button. KeyPreview lets the form see the key
                // before the focused control.
                this.buttonCancel_Click(sender, null);
            }
        }

        #endregion control events

        #region Designer

        protected override void Dispose(bool disposing) {
            // Disposes the designer container when one exists, then lets the base form release the
            // controls.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls, sets tab order and wires the combo box, button and form
        /// KeyDown handlers. Equal minimum and maximum sizes make the dialog fixed-size, and
        /// KeyPreview routes keys to MVFunctionForm_KeyDown first.
        /// </summary>
        private void InitializeComponent() {
            this.labelName = new System.Windows.Forms.Label();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.labelFctXt = new System.Windows.Forms.Label();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.labelVariable = new System.Windows.Forms.Label();
            this.labelMin = new System.Windows.Forms.Label();
            this.textBoxMin = new System.Windows.Forms.TextBox();
            this.labelMax = new System.Windows.Forms.Label();
            this.textBoxMax = new System.Windows.Forms.TextBox();
            this.labelSteps = new System.Windows.Forms.Label();
            this.textBoxSteps = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.checkBoxVisible = new System.Windows.Forms.CheckBox();
            this.buttonCalculator = new System.Windows.Forms.Button();
            this.buttonGraphics = new System.Windows.Forms.Button();
            this.labelFctYt = new System.Windows.Forms.Label();
            this.groupBoxXStyle = new System.Windows.Forms.GroupBox();
            this.radioButtonTlog = new System.Windows.Forms.RadioButton();
            this.radioButtonTlinear = new System.Windows.Forms.RadioButton();
            this.textBoxFctYtGreek = new MVTextBoxGreek();
            this.textBoxFctXtGreek = new MVTextBoxGreek();
            this.textBoxVariableGreek = new MVTextBoxGreek();
            this.groupBoxXStyle.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(32, 32);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // comboBoxName
            // 
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.Location = new System.Drawing.Point(97, 29);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(185, 21);
            this.comboBoxName.TabIndex = 1;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // labelFctXt
            // 
            this.labelFctXt.AutoSize = true;
            this.labelFctXt.Location = new System.Drawing.Point(32, 201);
            this.labelFctXt.Name = "labelFctXt";
            this.labelFctXt.Size = new System.Drawing.Size(36, 13);
            this.labelFctXt.TabIndex = 4;
            this.labelFctXt.Text = "x( t ) =";
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(323, 29);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(93, 23);
            this.buttonAdd.TabIndex = 19;
            this.buttonAdd.Text = "setzen";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(323, 58);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(93, 23);
            this.buttonDelete.TabIndex = 20;
            this.buttonDelete.Text = "löschen";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // labelVariable
            // 
            this.labelVariable.AutoSize = true;
            this.labelVariable.Location = new System.Drawing.Point(32, 334);
            this.labelVariable.Name = "labelVariable";
            this.labelVariable.Size = new System.Drawing.Size(48, 13);
            this.labelVariable.TabIndex = 6;
            this.labelVariable.Text = "Variable:";
            // 
            // labelMin
            // 
            this.labelMin.AutoSize = true;
            this.labelMin.Location = new System.Drawing.Point(32, 368);
            this.labelMin.Name = "labelMin";
            this.labelMin.Size = new System.Drawing.Size(26, 13);
            this.labelMin.TabIndex = 8;
            this.labelMin.Text = "min:";
            // 
            // textBoxMin
            // 
            this.textBoxMin.Location = new System.Drawing.Point(97, 365);
            this.textBoxMin.MaxLength = 64;
            this.textBoxMin.Name = "textBoxMin";
            this.textBoxMin.Size = new System.Drawing.Size(68, 20);
            this.textBoxMin.TabIndex = 9;
            // 
            // labelMax
            // 
            this.labelMax.AutoSize = true;
            this.labelMax.Location = new System.Drawing.Point(32, 402);
            this.labelMax.Name = "labelMax";
            this.labelMax.Size = new System.Drawing.Size(29, 13);
            this.labelMax.TabIndex = 10;
            this.labelMax.Text = "max:";
            // 
            // textBoxMax
            // 
            this.textBoxMax.Location = new System.Drawing.Point(97, 399);
            this.textBoxMax.MaxLength = 64;
            this.textBoxMax.Name = "textBoxMax";
            this.textBoxMax.Size = new System.Drawing.Size(68, 20);
            this.textBoxMax.TabIndex = 11;
            // 
            // labelSteps
            // 
            this.labelSteps.AutoSize = true;
            this.labelSteps.Location = new System.Drawing.Point(236, 334);
            this.labelSteps.Name = "labelSteps";
            this.labelSteps.Size = new System.Drawing.Size(46, 13);
            this.labelSteps.TabIndex = 12;
            this.labelSteps.Text = "Schritte:";
            // 
            // textBoxSteps
            // 
            this.textBoxSteps.Location = new System.Drawing.Point(297, 331);
            this.textBoxSteps.MaxLength = 64;
            this.textBoxSteps.Name = "textBoxSteps";
            this.textBoxSteps.Size = new System.Drawing.Size(93, 20);
            this.textBoxSteps.TabIndex = 13;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(62, 479);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(130, 23);
            this.buttonCancel.TabIndex = 21;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(277, 479);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(130, 23);
            this.buttonOk.TabIndex = 22;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // checkBoxVisible
            // 
            this.checkBoxVisible.AutoSize = true;
            this.checkBoxVisible.Checked = true;
            this.checkBoxVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxVisible.Location = new System.Drawing.Point(239, 439);
            this.checkBoxVisible.Name = "checkBoxVisible";
            this.checkBoxVisible.Size = new System.Drawing.Size(56, 17);
            this.checkBoxVisible.TabIndex = 17;
            this.checkBoxVisible.Text = "Visible";
            this.checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // buttonCalculator
            // 
            this.buttonCalculator.Location = new System.Drawing.Point(297, 295);
            this.buttonCalculator.Name = "buttonCalculator";
            this.buttonCalculator.Size = new System.Drawing.Size(93, 23);
            this.buttonCalculator.TabIndex = 12;
            this.buttonCalculator.Text = "Rechner...";
            this.buttonCalculator.UseVisualStyleBackColor = true;
            this.buttonCalculator.Click += new System.EventHandler(this.buttonCalculator_Click);
            // 
            // buttonGraphics
            // 
            this.buttonGraphics.Location = new System.Drawing.Point(297, 435);
            this.buttonGraphics.Name = "buttonGraphics";
            this.buttonGraphics.Size = new System.Drawing.Size(93, 23);
            this.buttonGraphics.TabIndex = 18;
            this.buttonGraphics.Text = "in Grafiken...";
            this.buttonGraphics.UseVisualStyleBackColor = true;
            this.buttonGraphics.Click += new System.EventHandler(this.buttonGraphics_Click);
            // 
            // labelFctYt
            // 
            this.labelFctYt.AutoSize = true;
            this.labelFctYt.Location = new System.Drawing.Point(32, 112);
            this.labelFctYt.Name = "labelFctYt";
            this.labelFctYt.Size = new System.Drawing.Size(36, 13);
            this.labelFctYt.TabIndex = 2;
            this.labelFctYt.Text = "y( t ) =";
            // 
            // groupBoxXStyle
            // 
            this.groupBoxXStyle.Controls.Add(this.radioButtonTlog);
            this.groupBoxXStyle.Controls.Add(this.radioButtonTlinear);
            this.groupBoxXStyle.Location = new System.Drawing.Point(299, 357);
            this.groupBoxXStyle.Name = "groupBoxXStyle";
            this.groupBoxXStyle.Size = new System.Drawing.Size(91, 60);
            this.groupBoxXStyle.TabIndex = 14;
            this.groupBoxXStyle.TabStop = false;
            // 
            // radioButtonTlog
            // 
            this.radioButtonTlog.AutoSize = true;
            this.radioButtonTlog.Location = new System.Drawing.Point(35, 36);
            this.radioButtonTlog.Name = "radioButtonTlog";
            this.radioButtonTlog.Size = new System.Drawing.Size(39, 17);
            this.radioButtonTlog.TabIndex = 16;
            this.radioButtonTlog.Text = "log";
            this.radioButtonTlog.UseVisualStyleBackColor = true;
            // 
            // radioButtonTlinear
            // 
            this.radioButtonTlinear.AutoSize = true;
            this.radioButtonTlinear.Checked = true;
            this.radioButtonTlinear.Location = new System.Drawing.Point(35, 13);
            this.radioButtonTlinear.Name = "radioButtonTlinear";
            this.radioButtonTlinear.Size = new System.Drawing.Size(50, 17);
            this.radioButtonTlinear.TabIndex = 15;
            this.radioButtonTlinear.TabStop = true;
            this.radioButtonTlinear.Text = "linear";
            this.radioButtonTlinear.UseVisualStyleBackColor = true;
            // 
            // textBoxFctYtGreek
            // 
            this.textBoxFctYtGreek.AcceptsReturn = false;
            this.textBoxFctYtGreek.AcceptsTab = false;
            this.textBoxFctYtGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxFctYtGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxFctYtGreek.IsReadOnly = false;
            this.textBoxFctYtGreek.Location = new System.Drawing.Point(97, 107);
            this.textBoxFctYtGreek.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxFctYtGreek.MaxLength = 32767;
            this.textBoxFctYtGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            this.textBoxFctYtGreek.Name = "textBoxFctYtGreek";
            this.textBoxFctYtGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.textBoxFctYtGreek.Size = new System.Drawing.Size(319, 72);
            this.textBoxFctYtGreek.TabIndex = 3;
            this.textBoxFctYtGreek.WordWrap = false;
            // 
            // textBoxFctXtGreek
            // 
            this.textBoxFctXtGreek.AcceptsReturn = false;
            this.textBoxFctXtGreek.AcceptsTab = false;
            this.textBoxFctXtGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxFctXtGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxFctXtGreek.IsReadOnly = false;
            this.textBoxFctXtGreek.Location = new System.Drawing.Point(97, 196);
            this.textBoxFctXtGreek.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxFctXtGreek.MaxLength = 32767;
            this.textBoxFctXtGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            this.textBoxFctXtGreek.Name = "textBoxFctXtGreek";
            this.textBoxFctXtGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.textBoxFctXtGreek.Size = new System.Drawing.Size(319, 72);
            this.textBoxFctXtGreek.TabIndex = 5;
            this.textBoxFctXtGreek.WordWrap = false;
            // 
            // textBoxVariableGreek
            // 
            this.textBoxVariableGreek.AcceptsReturn = false;
            this.textBoxVariableGreek.AcceptsTab = false;
            this.textBoxVariableGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxVariableGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxVariableGreek.IsReadOnly = false;
            this.textBoxVariableGreek.Location = new System.Drawing.Point(97, 330);
            this.textBoxVariableGreek.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxVariableGreek.MaxLength = 32767;
            this.textBoxVariableGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            this.textBoxVariableGreek.Name = "textBoxVariableGreek";
            this.textBoxVariableGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.textBoxVariableGreek.Size = new System.Drawing.Size(108, 23);
            this.textBoxVariableGreek.TabIndex = 7;
            this.textBoxVariableGreek.WordWrap = false;
            // 
            // MVFormParameterFunction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 536);
            this.Controls.Add(this.textBoxVariableGreek);
            this.Controls.Add(this.textBoxFctXtGreek);
            this.Controls.Add(this.textBoxFctYtGreek);
            this.Controls.Add(this.groupBoxXStyle);
            this.Controls.Add(this.labelFctYt);
            this.Controls.Add(this.buttonGraphics);
            this.Controls.Add(this.buttonCalculator);
            this.Controls.Add(this.checkBoxVisible);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBoxSteps);
            this.Controls.Add(this.labelSteps);
            this.Controls.Add(this.textBoxMax);
            this.Controls.Add(this.labelMax);
            this.Controls.Add(this.textBoxMin);
            this.Controls.Add(this.labelMin);
            this.Controls.Add(this.labelVariable);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.labelFctXt);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelName);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(480, 575);
            this.MinimumSize = new System.Drawing.Size(480, 575);
            this.Name = "MVFormParameterFunction";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Parameterfunktionen";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFunctionForm_KeyDown);
            this.groupBoxXStyle.ResumeLayout(false);
            this.groupBoxXStyle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Designer
    }
}
