/*
 * Lets the user define scalar fields, each a formula over a coordinate system, and evaluates the
 * formula on a background task before storing it. The dialog works on private copies of the
 * caller's scalar, matrix, function and element lists and writes them back only on Apply or OK;
 * Cancel drops them. With a field passed in, the dialog edits only that field, keeps the latest
 * evaluated result in memScalarField and copies it into the caller's object on Apply or OK. Set
 * validates the input with getDataItem and validationCheck, disables the dialog, runs
 * symbolicActionWorker, and the worker posts its result back to the UI thread for
 * showSymbolicActionWorkerResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    public partial class MCWindowVADefScalarField : Window
    {
        /// <summary>
        /// True when the constructor received a field; the name combo is then fixed and New and
        /// Delete are disabled.
        /// </summary>
        private bool isExclusive { get; set; }

        /// <summary>
        /// The caller's lists, written only by Apply and OK; Apply fills them with copies, OK with
        /// the local objects themselves.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        private List<VAElement> pOrgVAList;

        /// <summary>
        /// Working copies that all edits, evaluations and the naming dialog act on until Apply or
        /// OK.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        private List<VAElement> localVAList;

        /// <summary>
        /// Parallel to comboBoxCoordSys.Items: index i of the combo holds the name of element i
        /// here, so handlers map SelectedIndex through this list.
        /// </summary>
        private List<VACoordSys> vaCoordSysComboList;

        /// <summary>
        /// Set by Apply in the shared-list mode so that closing still reports DialogResult true
        /// even after a later Cancel.
        /// </summary>
        private bool dialogDataChanged;

        private MCOptions mcOpt;

        /// <summary>
        /// Built over the caller's lists in the constructor and replaced in the worker by one over
        /// the local lists.
        /// </summary>
        private MCExpressionEval mcExpressionEval;

        /// <summary>
        /// vaScalarField is the field currently shown, or the caller's field in single-field mode;
        /// memScalarField holds the last successful evaluation in single-field mode and is null
        /// until then.
        /// </summary>
        VAScalarField vaScalarField, memScalarField;

        /// <summary>
        /// Checked by questionForCancellation before every action so that nothing changes the lists
        /// while an evaluation runs.
        /// </summary>
        private Task symbolicActionWorker_Task;

        /// <summary>
        /// Saved so that dialogIsEnabled can restore the cursor after showing the wait cursor.
        /// </summary>
        private Cursor orgCursor;

        /// <summary>
        /// Carries the field to the worker and brings back its result code and exception message;
        /// rc starts as UNDEF and excStr as empty, and the result handler tells a plain error code
        /// from an exception by that empty string.
        /// </summary>
        private class MCSymbolicObjPassed
        {
            public VAScalarField vaField;
            public VAScalarField.VAScalarFieldError rc;
            public string excStr;

            public MCSymbolicObjPassed()
            {
                vaField = null;
                rc = VAScalarField.VAScalarFieldError.UNDEF;
                excStr = string.Empty;
            }
        }

        /// <summary>
        /// Used with Dispatcher.BeginInvoke so the result is handled on the UI thread.
        /// </summary>
        private delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);

        /// <summary>
        /// vaSF decides the mode: null edits the shared lists and preselects name, a field
        /// restricts the dialog to that field.
        /// </summary>
        public MCWindowVADefScalarField(
            List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL,
            List<VAElement> pOVAL,
            string name, VAScalarField vaSF = null)
        {
            InitializeComponent();

            // Loads the window icon from the application's resources through a pack URI.
            Uri iconURI = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            Icon = BitmapFrame.Create(iconURI);

            symbolicActionWorker_Task = null;

            orgCursor = Cursor;

            mcOpt = MCOptions.getMainOptionElement();

            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
            pOrgVAList = pOVAL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();
            localVAList = new List<VAElement>();

            vaCoordSysComboList = new List<VACoordSys>();

            dialogDataChanged = false;

            vaScalarField = vaSF;

            isExclusive = vaSF != null;

            memScalarField = null;

            // Loads both small and capital Greek letters into the formula box.
            textBox_fct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBox_fct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            mcExpressionEval = new MCExpressionEval(pOrgScalarList, pOrgMatList, pOrgFctList);

            // Each source list may be null; it is then skipped and its local list stays empty.
            if (pOrgFctList != null) {
                foreach (MCFct mcFct in pOrgFctList) {
                    localFctList.Add(mcFct.getCopy());
                }
            }
            if (pOrgMatList != null) {
                foreach (MCMat mcMat in pOrgMatList)
                {
                    localMatList.Add(mcMat.getCopy());
                }
            }
            if (pOrgScalarList != null) {
                foreach (MCScalar mcScalar in pOrgScalarList)
                {
                    localScalarList.Add(mcScalar.getCopy());
                }
            }
            if (pOrgVAList != null) {
                foreach (VAElement vaOrg in pOrgVAList)
                {
                    localVAList.Add(vaOrg.getCopy());
                }
            }

            // In single-field mode only the Cartesian system and the field's own non-draft system
            // are offered, so selecting the last entry picks the field's system if it was added
            // and Cartesian otherwise.
            if (isExclusive)
            {
                this.comboBoxScalarFieldName.Items.Add(vaScalarField.name);
                this.comboBoxScalarFieldName.IsEditable = false;
                this.buttonDeleteScalarField.IsEnabled = false;
                this.buttonNewScalarField.IsEnabled = false;

                this.comboBoxCoordSys.Items.Add(MCVarious.vaCoordSys_Kartesian.name);
                vaCoordSysComboList.Add(MCVarious.vaCoordSys_Kartesian);
                if (vaScalarField.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN)
                {
                    if (vaScalarField.vaCoordSys?.isDraft == false)
                    {
                        vaCoordSysComboList.Add(vaScalarField.vaCoordSys);
                        this.comboBoxCoordSys.Items.Add(vaScalarField.vaCoordSys.name);
                    }
                }
                // The name handler ignores this selection in this mode; setting the coordinate
                // index is what raises comboBoxCoordSys_SelectionChanged and fills in the field's
                // formula and value.
                this.comboBoxScalarFieldName.SelectedIndex = 0;
                this.comboBoxCoordSys.SelectedIndex = this.comboBoxCoordSys.Items.Count - 1;
            } 
            else
            {
                this.labelDef.Content = "Definition von Ω( u, v, w ):";
                this.labelDef_fct.Content = "Ω :";

                // Only non-draft systems are offered, and null entries are skipped by the ?. test.
                foreach (VACoordSys vaCS in MCVarious.vaCoordSys_List)
                {
                    if (vaCS?.isDraft == false)
                    {
                        vaCoordSysComboList.Add(vaCS);
                        comboBoxCoordSys.Items.Add(vaCS.name);
                    }
                }
                // The coordinate combo must be filled before names are selected, because the name
                // handler indexes vaCoordSysComboList through comboBoxCoordSys.SelectedIndex.
                this.comboBoxCoordSys.SelectedIndex = 0;

                update_ComboBoxScalarFieldName(name);

                // With an empty name the first scalar field is selected; with a name not found
                // nothing is selected.
                if (name.Length == 0 && comboBoxScalarFieldName.Items.Count > 0) {
                    comboBoxScalarFieldName.SelectedIndex = 0;
                }
            }
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// Always relabels the definition with the system's coordinate names, for example u[0..2] =
        /// x, y, z gives "Ω( x, y, z )"; formula, value and draft box are only overwritten when cp
        /// uses exactly vaCoordSys, otherwise the previous text stays in place.
        /// </summary>
        private void fillWithFieldData(VAScalarField cp, VACoordSys vaCoordSys)
        {
            MCOptions.getMainOptionElement();
            string strNA = "n.b.";

            if (vaCoordSys != null) {
                this.labelDef.Content = "Definition von Ω( " + vaCoordSys.u[0] + ", " + vaCoordSys.u[1] + ", " + vaCoordSys.u[2] + " ):";
                this.labelDef_fct.Content = "Ω :";
            }
            else {
                this.labelDef.Content = "Definition von Ω( u, v, w ):";
                this.labelDef_fct.Content = "Ω :";
            }

            if (cp != null && vaCoordSys != null && vaCoordSys.Equals(cp.vaCoordSys)) 
            {
                textBox_fct.Text = cp.mcScalar?.getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
                // Draft fields were never evaluated, so "n.b." is shown instead of a value.
                this.label_fct_Value.Content =
                    (!cp.isDraft) ? (cp.mcScalar?.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) ?? string.Empty) : strNA;
                this.checkBoxDraft.IsChecked = cp.isDraft;
            }
         }

        /// <summary>
        /// Looks the selected name up among local scalar fields with a culture-sensitive,
        /// case-sensitive compare and makes it the current field.
        /// </summary>
        private void comboBoxScalarFieldName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try {
                if (!isExclusive && comboBoxScalarFieldName.SelectedIndex > -1 && comboBoxScalarFieldName.SelectedItem != null)
                {
                    string fieldName = comboBoxScalarFieldName.SelectedItem.ToString();

                    vaScalarField = (VAScalarField?)localVAList.Find(x => x.isScalarField() && string.Compare(x.name, fieldName) == 0);
                    if (vaScalarField != null) {
                        // If the field's system is already selected the data are filled in
                        // directly; otherwise changing the coordinate selection lets
                        // comboBoxCoordSys_SelectionChanged fill them.
                        if (comboBoxCoordSys.SelectedIndex > -1 && vaCoordSysComboList[comboBoxCoordSys.SelectedIndex].Equals(vaScalarField.vaCoordSys))
                        {
                            fillWithFieldData(vaScalarField, vaScalarField.vaCoordSys);
                        }
                        else {
                            comboBoxCoordSys.SelectedItem = vaScalarField.vaCoordSys?.name;
                        }
                    }
                 }
            }
            catch (Exception exc) {
                showStdExceptionMessage(exc);
            }

        }

        /// <summary>
        /// Offers the current field's data for Cartesian or for the field's own system;
        /// fillWithFieldData still checks equality, so a Cartesian switch shows field data only if
        /// the field itself is Cartesian.
        /// </summary>
        private void comboBoxCoordSys_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxCoordSys.SelectedIndex < 0) {
                    return;
                }

                // Guards against the combo items and vaCoordSysComboList getting out of step.
                if (comboBoxCoordSys.SelectedIndex < vaCoordSysComboList.Count)
                {
                    VACoordSys vaCS = vaCoordSysComboList[comboBoxCoordSys.SelectedIndex];
                    if (vaCS.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN || vaCS.Equals(vaScalarField?.vaCoordSys))
                    {
                        fillWithFieldData(vaScalarField, vaCS);
                    }
                    else
                    {
                        fillWithFieldData(null, vaCS);
                    }
                }
            }
            catch (Exception exc) {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// In single-field mode the names are fixed, so only the display is refreshed, preferring
        /// the latest evaluated result over the caller's original.
        /// </summary>
        private void update_ComboBoxScalarFieldName(string name)
        {
            if (isExclusive)
            {
                if (comboBoxCoordSys.SelectedIndex > -1)
                {
                    fillWithFieldData(memScalarField ?? vaScalarField, vaCoordSysComboList[comboBoxCoordSys.SelectedIndex]);
                }
                return;
            }

            // Rebuilds the name list from localVAList; with duplicate names the last match is
            // selected, and a missing name, as after a delete, leaves the selection at -1.
            int idxFound = -1;
            this.comboBoxScalarFieldName.Items.Clear();
            foreach (VAElement vaElement in localVAList)
            {
                if (vaElement.isScalarField())
                {
                    this.comboBoxScalarFieldName.Items.Add(vaElement.name);
                    if (string.Compare(vaElement.name, name) == 0) {
                        idxFound = this.comboBoxScalarFieldName.Items.Count - 1;
                    }
                }
            }
            this.comboBoxScalarFieldName.SelectedIndex = idxFound;
        }

        /// <summary>
        /// Collects every message before showing one box, so the user sees all problems at once;
        /// returns false when any message was collected.
        /// </summary>
        private bool validationCheck(VAScalarField vaField)
        {
            bool bRC = true;
            string errorMsg = string.Empty;

            // Only the text appended to errorMsg counts; the boolean result is discarded.
            _ = MCExpression.isValidName(vaField.name, ref errorMsg, null, 16);

            // Drafts may be stored without a coordinate system; non-drafts may not.
            if (!vaField.isDraft)
            {
                if (vaField.vaCoordSys == null)
                {
                    errorMsg += "- Koordinatensystem ist nicht angegeben.\r\n";
                }
            }

            if (errorMsg.Length > 0) {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errorMsg, "Fehler");
                bRC = false;
            }
            return bRC;
        }

        /// <summary>
        /// Builds a new field from the typed name, the prepared formula and the selected system,
        /// returning null when no system is selected; problems with the system are reported through
        /// rc_str, and the field is still returned.
        /// </summary>
        private VAScalarField? getDataItem(ref string rc_str)
        {
            VACoordSys vaCoordSys = null;
            int idx = comboBoxCoordSys.SelectedIndex;

            if (idx > -1 && idx < vaCoordSysComboList.Count)
            {
                vaCoordSys = vaCoordSysComboList[idx];
            } 
            else {                
                return null;
            }

            string scalarFieldName;
            string funcStr;

            // The combo is editable, so Text holds a newly typed name as well as a selected one.
            scalarFieldName = comboBoxScalarFieldName.Text;

            funcStr = MCExpression.prepareForProcessing(this.textBox_fct.Text);

            VAScalarField vaField = new VAScalarField(scalarFieldName,
                                    new MCScalar("ScalarField", funcStr),
                                     vaCoordSys);

            // A draft coordinate system forces the field to draft too, and the check box is
            // updated so the user sees it.
            if (vaCoordSys.isDraft)
            {
                checkBoxDraft.IsChecked = true;
            }
            vaField.isDraft = checkBoxDraft.IsChecked.GetValueOrDefault();

            if (!vaField.isDraft)
            {
                // For non-drafts the coordinate system validates itself against the local lists
                // and, on success, registers its scalars into them, so a later Apply or OK carries
                // those scalars along.
                MCExpression mcExpression = new MCExpressionSimplify(localScalarList, localMatList, localFctList);

                if (vaCoordSys.validationCheck(mcExpression, ref rc_str)) {
                    vaCoordSys.registerScalars(localScalarList, localMatList, localFctList);
                }
            }

            return vaField;
        }

        /// <summary>
        /// Used in pairs around the background evaluation: false before the task starts and true
        /// when its result arrives.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            this.comboBoxScalarFieldName.IsEnabled = isEn;
            this.comboBoxCoordSys.IsEnabled = isEn;
            this.checkBoxDraft.IsEnabled = isEn;
            this.textBox_fct.IsEnabled = isEn;
            Cursor = isEn ? orgCursor : Cursors.Wait;

            // Called on both transitions; because the disable call comes before
            // Task.Factory.StartNew, the task receives the token read after this reset.
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Opens the naming dialog over the local lists and, if it added a scalar field, gives the
        /// new field the formula and system currently entered.
        /// </summary>
        private void buttonNewScalarField_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) {
                    return;
                }

                string rc_str = string.Empty;

                // The naming dialog reports no change flag, so the scalar-field count before and
                // after is compared; for example 2 before and 3 after means the last scalar field
                // is the new one.
                int vecContCntOrg = localVAList.Count(vaElement => vaElement.isScalarField());
                // Taken before the naming dialog opens so the inputs are captured as they are;
                // null when no system is selected, in which case the new field keeps whatever the
                // naming dialog gave it.
                VAScalarField? vaTmpScalarField = getDataItem(ref rc_str);

                MCWindowVADefUniversalName mcWindowMat = new MCWindowVADefUniversalName(
                            MCWindowVADefUniversalName.MCUniversalType.SCALARFIELD,
                            localScalarList,
                            localMatList,
                            localFctList,
                            localVAList,
                            null
                        );
                mcWindowMat.ShowDialog();

                // da beim Schließen von MCWindowVADefUniversalName kein dialogDataChanged-Flag zurückkommt,
                // wird geprüft, ob in localVAList mind. ein Skalarfeld mehr ist als davor ...

                int vecContCnt = localVAList.Count(vaElement => vaElement.isScalarField());
                if (vecContCntOrg != vecContCnt)
                {
                    VAScalarField vaScalarField = (VAScalarField)localVAList.Last(vaElement => vaElement.isScalarField());
                    if (vaTmpScalarField != null)
                    {
                        // copyTo would overwrite the name as well, so the name chosen in the
                        // naming dialog is saved and put back.
                        string name = vaScalarField.name;
                        vaTmpScalarField.copyTo(vaScalarField);
                        vaScalarField.name = name;
                    }

                    update_ComboBoxScalarFieldName(vaScalarField.name);
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonSetScalarField_Click(object sender, RoutedEventArgs e) {
            buttonAction_Click(sender, e);
        }

        /// <summary>
        /// Deletes only a scalar field of the typed name from the local lists; an element of
        /// another kind with that name raises an exception that is shown as a message.
        /// </summary>
        private void buttonDeleteScalarField_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) {
                    return;
                }

                string name = this.comboBoxScalarFieldName.Text;
                if (name.Length > 0)
                {
                    VAElement vaElement = (VAElement?)localVAList.Find(x => string.Compare(x.name, name) == 0);
                    if (vaElement != null) {
                        if (vaElement.isScalarField()) {
                            localVAList.Remove(vaElement);
                            update_ComboBoxScalarFieldName(name);
                        }
                        else {
                            throw new Exception("Das zu löschende Element [" + name + "] ist kein Skalarfeld - und kann hier nicht gelöscht werden!");
                        }
                    }

                 }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Callers abort their action when this returns true.
        /// </summary>
        private bool questionForCancellation()
        {
            string msg = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\n" +
                        "Soll die Berechnung abgebrochen werden?";
            return MCTask.questionForCancellation(symbolicActionWorker_Task, msg);
        }

        /// <summary>
        /// Runs for Set: builds and validates the field, then evaluates it on a background task;
        /// the dialog stays disabled until showSymbolicActionWorkerResult runs.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCOptions mcOpt = MCOptions.getMainOptionElement();

            try
            {
                if (questionForCancellation()) {
                    return;
                }

                VAScalarField? vaField;
                string rc_str = string.Empty;

                vaField = getDataItem(ref rc_str);

                if (vaField != null) {
                    if (!validationCheck(vaField)) {
                        return;
                    }
                }

                // A non-empty rc_str from getDataItem blocks the evaluation even though a field
                // was built.
                if (vaField == null || rc_str.Length > 0)
                {
                    MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben!\r\n"
                        + "Die Eingabedaten sind unvollständig oder nicht gültig und können nicht zugewiesen werden.\r\n\n"
                        + rc_str, "Fehler");
                    return;
                }

                MCSymbolicObjPassed objPassed = new MCSymbolicObjPassed();
                objPassed.vaField = vaField;

                dialogIsEnabled(false);

                this.symbolicActionWorker_Task = Task.Factory.StartNew(() => symbolicActionWorker(objPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // Re-enables the dialog if starting the task throws, since no result would arrive
                // to do so.
                dialogIsEnabled(true);

                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on the UI thread after the worker posts; the post happens inside the task, so the
        /// task may not have finished yet and is waited for first.
        /// </summary>
        private void showSymbolicActionWorkerResult(MCSymbolicObjPassed objPassed)
        {
            try {
                bool rc = MCTask.waitForTask(symbolicActionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);

                // The dialog is re-enabled before the result is checked, so a failed wait or an
                // error never leaves it locked.
                dialogIsEnabled(true);

                if (!rc) { 
                    return;
                }

                MCOptions.getMainOptionElement();

                VAScalarField.VAScalarFieldError error = objPassed.rc;
                VAScalarField vaField = objPassed.vaField;

                if (error == VAScalarField.VAScalarFieldError.NO_ERROR)
                {
                    if (isExclusive) {
                        // In single-field mode the result is only remembered; the caller's field
                        // changes on Apply or OK.
                        memScalarField = (VAScalarField?)vaField.getCopy();
                    }
                    else {
                        // Another kind of element with the same name is replaced by the new field,
                        // which is appended at the end; an existing scalar field is overwritten in
                        // place, so references to it see the new data.
                        VAElement vaElement = (VAElement?)localVAList.Find(x => string.Compare(x.name, vaField.name) == 0);
                        if (vaElement != null)
                        {
                            if (!vaElement.isScalarField()) {
                                localVAList.Remove(vaElement);
                                localVAList.Add(vaField);
                            }
                            else {
                                vaField.copyTo((VAScalarField)vaElement);
                            }
                        }
                        else
                        {
                            localVAList.Add(vaField);
                        }
                    }

                    update_ComboBoxScalarFieldName(vaField.name);
                }
                else if (objPassed.excStr.Length == 0)
                {
                    MessageBox.Show("Setzen mit Berechnung kehrt mit Fehlercode zurück!\r\n"
                                   + "[ rc = " + objPassed.rc.ToString() + "]", "Fehler aufgetreten!");
                }
                else
                {
                    MessageBox.Show("Exception aufgetreten!\r\n"
                                   + "\r\n[" + objPassed.excStr + "]\r\nrc=[" + objPassed.rc.ToString() + "]", "Fehler");
                }
            } catch (Exception exc) {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Evaluates the formula over the local lists on a worker thread and stores the outcome in
        /// objPassed; it never touches controls directly.
        /// </summary>
        private void symbolicActionWorker(object? obj_para)
        {
            MCSymbolicObjPassed objPassed = (MCSymbolicObjPassed)obj_para;
            string rc_str = string.Empty;

            try {
                VAScalarField vaField = (VAScalarField)objPassed.vaField;
                // Drafts skip evaluation and count as success, leaving d_value untouched.
                if (!vaField.isDraft)
                {
                    mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);

                    MCSymTab mcSymTabElement = mcExpressionEval.eval(vaField.mcScalar.getStringValue(MCOptions.MCPrecision.DISPLAY), 0);

                    // Only a real scalar result is a valid field value; complex scalars, matrices
                    // or vectors and other results each get their own error code, and d_value is
                    // reset to 0.0 for the first two.
                    if (mcSymTabElement.isRealScalar())
                    {
                        vaField.mcScalar.d_value = mcSymTabElement.mcScalar.d_value;
                        objPassed.rc = VAScalarField.VAScalarFieldError.NO_ERROR;
                    }
                    else if (mcSymTabElement.isScalar()) {
                        vaField.mcScalar.d_value = 0.0;
                        objPassed.rc = VAScalarField.VAScalarFieldError.NO_REAL_SCALAR;
                    }
                    else if (mcSymTabElement.isMatrix()) {
                        vaField.mcScalar.d_value = 0.0;
                        objPassed.rc = VAScalarField.VAScalarFieldError.FIELD_IS_MATRIX_OR_VEKTOR;
                    }
                    else
                    {
                        objPassed.rc = VAScalarField.VAScalarFieldError.FIELD_NO_SCALAR_NOR_MATRIX_NOR_VECTOR;
                    }
                }
                else {
                    objPassed.rc = VAScalarField.VAScalarFieldError.NO_ERROR;
                }
            }
            catch (Exception exc) {
                // A cancellation is told apart from other exceptions so that the user-cancel code
                // is reported instead of the exception code.
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? (VAScalarField.VAScalarFieldError)MCTask.TASK_IS_CANCELED_BY_USER_ERROR_CODE :
                                                       VAScalarField.VAScalarFieldError.ACTION_POINT_SET_EXCEPTION_ERROR;
                objPassed.excStr = exc.Message;
            }

            // Posted after both success and failure, because the result handler is what re-enables
            // the dialog.
            this.Dispatcher.BeginInvoke(new showSymbolicActionWorkerResultDelegate(showSymbolicActionWorkerResult), objPassed);
        }

        /// <summary>
        /// Keeps the dialog open; the caller's lists receive copies, so later edits in the dialog
        /// do not reach the applied objects.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) {
                    return;
                }

                if (!isExclusive) {
                    pOrgFctList.Clear();
                    pOrgMatList.Clear();
                    pOrgScalarList.Clear();
                    pOrgVAList.Clear();

                    foreach (MCFct mcFct in localFctList)
                    {
                        pOrgFctList.Add(mcFct.getCopy());
                    }
                    foreach (MCMat mcMat in localMatList)
                    {
                        pOrgMatList.Add(mcMat.getCopy());
                    }
                    foreach (MCScalar mcScalar in localScalarList)
                    {
                        pOrgScalarList.Add(mcScalar.getCopy());
                    }
                    foreach (VAElement vaOrg in localVAList) {
                        pOrgVAList.Add(vaOrg.getCopy());
                    }
                    // Makes Window_Closing report DialogResult true, so a Cancel after Apply still
                    // tells the caller that data changed.
                    dialogDataChanged = true;
                }
                else
                {
                    // Without a successful evaluation there is nothing to write back to the
                    // caller's field.
                    if (memScalarField != null) {
                        memScalarField.copyTo(vaScalarField);
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// The caller's lists are never touched here, so everything since the last Apply is
        /// dropped.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) {
                    return;
                }

                this.localFctList.Clear();
                this.localMatList.Clear();
                this.localScalarList.Clear();
                this.localVAList.Clear();

                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Hands the local objects themselves to the caller, not copies, since the dialog ends;
        /// clearing the local lists afterwards leaves those objects in the caller's lists.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) {
                    return;
                }

                // In single-field mode no DialogResult is set here; the caller sees the change
                // only through its own field object.
                if (!isExclusive) {
                    pOrgFctList.Clear();
                    pOrgMatList.Clear();
                    pOrgScalarList.Clear();
                    pOrgVAList.Clear();

                    foreach (MCFct mcFct in localFctList)
                    {
                        pOrgFctList.Add(mcFct);
                    }
                    foreach (MCMat mcMat in localMatList)
                    {
                        pOrgMatList.Add(mcMat);
                    }
                    foreach (MCScalar mcScalar in localScalarList)
                    {
                        pOrgScalarList.Add(mcScalar);
                    }
                    foreach (VAElement vaOrg in localVAList) {
                        pOrgVAList.Add(vaOrg);
                    }

                     this.localFctList.Clear();
                    this.localMatList.Clear();
                    this.localScalarList.Clear();
                    this.localVAList.Clear();

                    this.DialogResult = true;
                } 
                else 
                {
                    if (memScalarField != null) {
                        memScalarField.copyTo(vaScalarField);
                    }
                }

                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Escape follows the Cancel path, including the question about a running evaluation; F1
        /// opens the help file at the keyword "Skalarfelder".
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape: buttonCancel_Click(sender, null); break;
                case Key.F1: System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm",
                                System.Windows.Forms.HelpNavigator.KeywordIndex, "Skalarfelder"); break;
            }
        }

        /// <summary>
        /// Closing by any means is refused while the user keeps a running evaluation going.
        /// </summary>
        private void Window_Closing(object? sender, System.ComponentModel.CancelEventArgs e) {
            try {
                
                if (questionForCancellation()) {
                    e.Cancel = true;
                    return;
                }

                if (dialogDataChanged) {
                    this.DialogResult = true;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
    }
}
