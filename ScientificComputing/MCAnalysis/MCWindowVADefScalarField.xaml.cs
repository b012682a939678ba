/*
 * Edits scalar-field definitions on working copies of the caller's scalar, matrix, function and VA
 * lists, and writes those copies back only on Apply or OK. Without a field passed in, the user
 * picks, creates or deletes fields by name in localVAList; with one passed in (isExclusive), only
 * that field is edited, and results are held in memScalarField until applied. Setting a field
 * builds a VAScalarField from the controls in getDataItem and validates it. Its expression is then
 * evaluated on a background task, whose result symbolicActionWorker posts through the Dispatcher
 * to showSymbolicActionWorkerResult on the UI thread. Each action that touches shared state first
 * calls questionForCancellation, so it does not run while that task is pending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowVADefScalarField.xaml
    /// </summary>
    public partial class MCWindowVADefScalarField : System.Windows.Window
    {
        /// <summary>
        /// The caller's lists. Besides being read in the constructor, they are only overwritten, in
        /// buttonApply_Click and buttonOk_Click.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        private List<VAElement> pOrgVAList;
        /// <summary>
        /// Working lists that the dialog edits. symbolicActionWorker reads them from the background
        /// thread.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        private List<VAElement> localVAList;
        /// <summary>
        /// Parallel to comboBoxCoordSys.Items, entry for entry. The handlers index it with the
        /// combo's SelectedIndex, so both must always be filled in the same order.
        /// </summary>
        private List<VACoordSys> vaCoordSysComboList;
        /// <summary>
        /// Set by Apply, so that Window_Closing still reports DialogResult true when the window is
        /// closed another way.
        /// </summary>
        private bool dialogDataChanged;
        private MCOptions mcOpt;
        private MCExpressionEval mcExpressionEval;
        /// <summary>
        /// vaScalarField is the passed-in field in exclusive mode; otherwise it is the field last
        /// looked up by name from localVAList. memScalarField stays null until an evaluation
        /// succeeds in exclusive mode, and while it is null, Apply and OK leave vaScalarField
        /// unchanged.
        /// </summary>
        private VAScalarField vaScalarField, memScalarField;
        private bool isExclusive { get; set; }
        /// <summary>
        /// Task of the most recent evaluation. It is null before the first one.
        /// </summary>
        private Task symbolicActionWorker_Task;
        private System.Windows.Input.Cursor orgCursor;

        /// <summary>
        /// Carries the field to the worker and brings back the result code and exception message.
        /// Because excStr defaults to empty, an empty excStr means no exception was caught.
        /// </summary>
        private class MCSymbolicObjPassed
        {
            public VAScalarField vaField;
            public VAScalarField.VAScalarFieldError rc;
            public String excStr;

            public MCSymbolicObjPassed()
            {
                vaField = null;
                rc = VAScalarField.VAScalarFieldError.UNDEF;
                excStr = string.Empty;
            }
        }

        /// <summary>
        /// Signature used when the worker posts its result back through Dispatcher.BeginInvoke.
        /// </summary>
        delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);

        /// <summary>
        /// Any of the four lists may be null; it is then simply not copied. In non-exclusive mode,
        /// name chooses the initially selected field, and name.Length is read, so name must not be
        /// null there.
        /// </summary>
        public MCWindowVADefScalarField(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL, String name, VAScalarField vaSF = null)
        {
            InitializeComponent();

            var uri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(uri);

            symbolicActionWorker_Task = null;
            orgCursor = this.Cursor;

            mcOpt = MCOptions.getMainOptionElement();

            pOrgScalarList  = pOSL;
            pOrgMatList     = pOML;
            pOrgFctList     = pOFL;
            pOrgVAList      = pOVAL;

            localScalarList = new List<MCScalar>();
            localMatList    = new List<MCMat>();
            localFctList    = new List<MCFct>();
            localVAList     = new List<VAElement>();

            vaCoordSysComboList = new List<VACoordSys>();

            dialogDataChanged = false;

            vaScalarField = vaSF;
            isExclusive = (vaSF != null);

            memScalarField = null;

            textBox_fct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBox_fct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // Built on the caller's lists. symbolicActionWorker replaces it with an evaluator on
            // the local lists before each evaluation.
            mcExpressionEval = new MCExpressionEval(pOrgScalarList, pOrgMatList, pOrgFctList);

            // The local lists receive the getCopy result of each original item. Edits in this
            // dialog go to these lists, and the caller's lists are rewritten only in Apply or OK.
            if (pOrgFctList != null)
            {
                foreach (MCFct srcItem in pOrgFctList)
                    localFctList.Add(srcItem.getCopy());
            }
            if (pOrgMatList != null)
            {
                foreach (MCMat srcItem in pOrgMatList)
                    localMatList.Add(srcItem.getCopy());
            }
            if (pOrgScalarList != null)
            {
                foreach (MCScalar srcItem in pOrgScalarList)
                    localScalarList.Add(srcItem.getCopy());
            }
            if (pOrgVAList != null)
            {
                foreach (VAElement srcItem in pOrgVAList)
                    localVAList.Add(srcItem.getCopy());
            }

            // The name combo holds only this field's name, cannot be edited, and New and Delete
            // are off. The coordinate combo gets the Cartesian system first, plus the field's own
            // system if that is non-Cartesian and not a draft. Selecting the last entry starts on
            // the field's own system when it was added, and on Cartesian otherwise.
            if (isExclusive)
            {
                comboBoxScalarFieldName.Items.Add(vaScalarField.name);
                comboBoxScalarFieldName.IsEditable = false;

                buttonDeleteScalarField.IsEnabled = false;
                buttonNewScalarField.IsEnabled = false;

                comboBoxCoordSys.Items.Add(MCVarious.vaCoordSys_Kartesian.name);
                vaCoordSysComboList.Add((VACoordSys)MCVarious.vaCoordSys_Kartesian);

                if (vaScalarField.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN)
                {
                    if (vaScalarField.vaCoordSys?.isDraft == false)
                    {
                        vaCoordSysComboList.Add(vaScalarField.vaCoordSys);
                        comboBoxCoordSys.Items.Add(vaScalarField.vaCoordSys.name);
                    }
                }
                comboBoxScalarFieldName.SelectedIndex = 0;
                comboBoxCoordSys.SelectedIndex = comboBoxCoordSys.Items.Count - 1;
            }
            else
            {
                labelDef.Content = "Definition von Ω( u, v, w ):";
                labelDef_fct.Content = "Ω :";

                // Offers every coordinate system that is not a draft. Null entries are skipped
                // because null?.isDraft == false is false.
                foreach (VACoordSys srcItem in MCVarious.vaCoordSys_List)
                {
                    if (srcItem?.isDraft == false)
                    {
                        vaCoordSysComboList.Add(srcItem);
                        comboBoxCoordSys.Items.Add(srcItem.name);
                    }
                }
                // Selecting index 0 raises comboBoxCoordSys_SelectionChanged, which sets the
                // definition labels.
                comboBoxCoordSys.SelectedIndex = 0;

                // If name is found, it is selected; otherwise the selection is -1, and an empty
                // name falls back to the first field.
                update_ComboBoxScalarFieldName(name);
                if ((name.Length == 0) && (comboBoxScalarFieldName.Items.Count > 0))
                    comboBoxScalarFieldName.SelectedIndex = 0;
            }
        }

        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Always rewrites the two labels, taking the argument names from the coordinate system's
        /// u[0..2]. The expression, value and draft box are filled only when cp uses exactly this
        /// coordinate system; otherwise they keep whatever was shown before.
        /// </summary>
        private void fillWithFieldData(VAScalarField cp, VACoordSys vaCoordSys)
        {
            MCOptions mcOption = MCOptions.getMainOptionElement();
            string notAvail = "n.b.";

            if (vaCoordSys != null)
            {
                labelDef.Content = "Definition von Ω( " + vaCoordSys.u[0] + ", "
                                                        + vaCoordSys.u[1] + ", "
                                                        + vaCoordSys.u[2] + " ):";
                labelDef_fct.Content = "Ω :";
            }
            else
            {
                labelDef.Content = "Definition von Ω( u, v, w ):";
                labelDef_fct.Content = "Ω :";
            }

            if ((cp != null) &&
                (vaCoordSys != null) &&
                (vaCoordSys.Equals(cp.vaCoordSys)))
            {
                textBox_fct.Text = cp.mcScalar?.getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
                // Draft fields show the notAvail text instead of a computed value.
                label_fct_Value.Content = !cp.isDraft ? cp.mcScalar?.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) ?? string.Empty : notAvail;
                checkBoxDraft.IsChecked = cp.isDraft;
            }
        }

        /// <summary>
        /// Only active in non-exclusive mode. It replaces vaScalarField with the scalar field of
        /// the selected name, which may be null. If the coordinate combo already shows that field's
        /// system, the field is filled in directly. Otherwise, selecting the system's name lets
        /// comboBoxCoordSys_SelectionChanged do the filling.
        /// </summary>
        private void comboBoxScalarFieldName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (isExclusive == false)
                {
                    if (comboBoxScalarFieldName.SelectedIndex > -1)
                    {
                        if (comboBoxScalarFieldName.SelectedItem != null)
                        {
                            string fieldName = comboBoxScalarFieldName.SelectedItem.ToString();

                            vaScalarField = (VAScalarField)localVAList.Find(x => (x.isScalarField() && (String.Compare(x.name, fieldName) == 0)));
                            if (vaScalarField != null)
                            {
                                if ((comboBoxCoordSys.SelectedIndex > -1) &&
                                    (vaCoordSysComboList[comboBoxCoordSys.SelectedIndex].Equals(vaScalarField.vaCoordSys)))
                                {
                                    fillWithFieldData(vaScalarField, vaScalarField.vaCoordSys);
                                }
                                else
                                {
                                    comboBoxCoordSys.SelectedItem = vaScalarField.vaCoordSys?.name;
                                }
                            }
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
        /// The index check guards against combo entries without a partner in vaCoordSysComboList. A
        /// Cartesian choice always passes the current field, but fillWithFieldData still fills the
        /// text only when the field really uses that system.
        /// </summary>
        private void comboBoxCoordSys_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxCoordSys.SelectedIndex < 0)
                    return;

                if (comboBoxCoordSys.SelectedIndex < vaCoordSysComboList.Count)
                {
                    VACoordSys vaCoordSys = vaCoordSysComboList[comboBoxCoordSys.SelectedIndex];

                    if ((vaCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN) ||
                        (vaCoordSys.Equals(vaScalarField?.vaCoordSys)))
                    {
                        fillWithFieldData(vaScalarField, vaCoordSys);
                    }
                    else
                    {
                        fillWithFieldData(null, vaCoordSys);
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// In exclusive mode, name is ignored, and the controls are refilled from memScalarField if
        /// set, otherwise from the passed field. In the other mode, the name list is rebuilt from
        /// the scalar fields in localVAList, in list order. The one matching name (case-sensitive
        /// compare) is selected, or -1 if there is none, and this fires the selection handler.
        /// </summary>
        private void update_ComboBoxScalarFieldName(string name)
        {
            if (isExclusive)
            {
                if (comboBoxCoordSys.SelectedIndex > -1)
                {
                    fillWithFieldData(memScalarField ?? vaScalarField, vaCoordSysComboList[comboBoxCoordSys.SelectedIndex]);
                }
            }
            else
            {
                int selIdx = -1;

                comboBoxScalarFieldName.Items.Clear();
                foreach (VAElement vaElement in localVAList)
                {
                    if (vaElement.isScalarField())
                    {
                        comboBoxScalarFieldName.Items.Add(vaElement.name);

                        if (String.Compare(vaElement.name, name) == 0)
                            selIdx = comboBoxScalarFieldName.Items.Count - 1;
                    }
                }
                comboBoxScalarFieldName.SelectedIndex = selIdx;
            }
        }

        /// <summary>
        /// errInfo is passed by ref to MCExpression.isValidName, and any text left there counts as
        /// an error. A non-draft field also needs a coordinate system. All messages are shown
        /// together, and false tells the caller to stop.
        /// </summary>
        private bool validationCheck(VAScalarField vaField)
        {
            bool run = true;
            string errInfo = string.Empty;

            MCExpression.isValidName(vaField.name, ref errInfo);

            if ((vaField.isDraft == false) && (vaField.vaCoordSys == null))
                errInfo += "- Koordinatensystem ist nicht angegeben.\r\n";

            if (errInfo.Length > 0)
            {
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n"
                                                            + errInfo, "Fehler");
                run = false;
            }
            return run;
        }

        /// <summary>
        /// Returns null when no valid coordinate system is selected; otherwise it returns a new
        /// field built from the combo text, the prepared expression and that system. Failure
        /// messages from the coordinate system's check land in rc_str, and buttonAction_Click
        /// treats non-empty rc_str as a rejection.
        /// </summary>
        private VAScalarField getDataItem(ref string rc_str)
        {
            VACoordSys vaCoordSys = null;
            int index = comboBoxCoordSys.SelectedIndex;

            if ((index > -1) && (index < vaCoordSysComboList.Count))
                vaCoordSys = vaCoordSysComboList[index];
            else
                return null;

            string fName = comboBoxScalarFieldName.Text;
            string fDef = MCExpression.prepareForProcessing(textBox_fct.Text);
            VAScalarField vaField = new VAScalarField(fName, new MCScalar("ScalarField", fDef), vaCoordSys);

            // A draft coordinate system forces the draft box on, so the field is stored as a draft
            // too.
            if (vaCoordSys.isDraft)
                checkBoxDraft.IsChecked = true;

            vaField.isDraft = checkBoxDraft.IsChecked == true;

            if (vaField.isDraft == false)
            {
                // Only for non-draft fields: the system is checked against the local lists, and
                // only on success are its scalars registered into them.
                MCExpression expression = new MCExpressionSimplify(localScalarList, localMatList, localFctList);

                if (vaCoordSys.validationCheck(expression, ref rc_str))
                    vaCoordSys.registerScalars(localScalarList, localMatList, localFctList);
            }

            return vaField;
        }

        /// <summary>
        /// Called with false just before the worker starts, and with true after its result was
        /// waited for or its start failed. Both directions also call MCTask.resetCtsAndToken.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            comboBoxScalarFieldName.IsEnabled = isEn;
            comboBoxCoordSys.IsEnabled        = isEn;
            checkBoxDraft.IsEnabled           = isEn;
            textBox_fct.IsEnabled             = isEn;

            this.Cursor = (isEn == true) ? this.orgCursor : System.Windows.Input.Cursors.Wait;
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Counts the scalar fields before and after the name dialog, which works directly on the
        /// local lists. If the count changed, the last scalar field in the list is taken as the new
        /// one. It receives the current inputs but keeps its new name, and is then selected. If
        /// nothing was added, nothing changes.
        /// </summary>
        private void buttonNewScalarField_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                    return;

                string rc_str = String.Empty;
                int amount = localVAList.Count(vaElement => vaElement.isScalarField());
                // Taken from the controls before the name dialog opens. It is null when no
                // coordinate system is selected, and the new field then keeps whatever the name
                // dialog gave it.
                VAScalarField vaField = getDataItem(ref rc_str);

                MCWindowVADefUniversalName windowDefVAUniversal =
                new MCWindowVADefUniversalName(MCWindowVADefUniversalName.MCUniversalType.SCALARFIELD,
                                                localScalarList, localMatList, localFctList, localVAList,
                                                null);
                windowDefVAUniversal.ShowDialog();

                if (amount != localVAList.Count(vaElement => vaElement.isScalarField()))
                {
                    // This local hides the field of the same name. The field itself is updated
                    // only when update_ComboBoxScalarFieldName triggers the selection handler.
                    VAScalarField vaScalarField = (VAScalarField)localVAList.Last(vaElement => vaElement.isScalarField());

                    if (vaField != null)
                    {
                        String name = vaScalarField.name;

                        vaField.copyTo(vaScalarField);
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

        /// <summary>
        /// Setting a field uses the same path as the action button.
        /// </summary>
        private void buttonSetScalarField_Click(object sender, RoutedEventArgs e)
        {
            buttonAction_Click(sender, e);
        }

        /// <summary>
        /// The name comes from the combo text. An element with that name that is not a scalar field
        /// raises an exception, which the catch below shows. After a removal, the rebuilt list no
        /// longer holds the name, so the selection becomes -1. An unknown name does nothing.
        /// </summary>
        private void buttonDeleteScalarField_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                    return;

                string name = comboBoxScalarFieldName.Text;

                if (name.Length > 0)
                {
                    VAElement vaElement = localVAList.Find(x => String.Compare(x.name, name) == 0);

                    if (vaElement != null)
                    {
                        if (vaElement.isScalarField())
                        {
                            localVAList.Remove(vaElement);
                            update_ComboBoxScalarFieldName(name);
                        }
                        else
                            throw new Exception("Das zu löschende Element [" + name +
                                                "] ist kein Skalarfeld - und kann hier nicht gelöscht werden!");
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Returns MCTask.questionForCancellation's answer for the current task. Every caller
        /// treats true as "abandon this action".
        /// </summary>
        private bool questionForCancellation()
        {
            string str = "Angewählter Vorgang nicht möglich! "
                            + "Symbolische Berechnung dauert noch an!" + "\r\n\r\n"
                            + "Soll die Berechnung abgebrochen werden?";

            return MCTask.questionForCancellation(symbolicActionWorker_Task, str);
        }

        /// <summary>
        /// Order matters: getDataItem may register scalars into the local lists and fill rc_str,
        /// and validationCheck shows its own message before the incomplete-input message is
        /// considered. Only then are the controls disabled and the worker started with
        /// MCTask.cancellationToken. The catch re-enables the controls if the start fails.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCOptions mcOption = MCOptions.getMainOptionElement();

            try
            {
                if (questionForCancellation() == true)
                    return;

                VAScalarField vaField;
                string rc_str = String.Empty;

                vaField = getDataItem(ref rc_str);
                if (vaField != null)
                {
                    if (validationCheck(vaField) == false)
                        return;
                }

                if ((vaField == null) || (rc_str.Length > 0))
                {
                    System.Windows.MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben!"+"\r\nDie Eingabedaten sind unvollständig "+
                                                "oder nicht gültig und können nicht zugewiesen werden." + 
                                                "\r\n\n" + rc_str
                                                , "Fehler");
                    return;
                }

                MCSymbolicObjPassed mcObjPassed = new MCSymbolicObjPassed();

                mcObjPassed.vaField = vaField;

                dialogIsEnabled(false);

                symbolicActionWorker_Task =
                    Task.Factory.StartNew(() => symbolicActionWorker(mcObjPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                dialogIsEnabled(true);
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on the UI thread. The worker posts it as its very last step, so the wait lets that
        /// task finish. The controls are re-enabled before ret is checked, so the dialog never
        /// stays disabled.
        /// </summary>
        private void showSymbolicActionWorkerResult(MCSymbolicObjPassed mcObjPassed)
        {
            try
            {
                bool ret = MCTask.waitForTask(symbolicActionWorker_Task,
                                                MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);

                dialogIsEnabled(true);

                if (ret == false)
                    return;

                MCOptions mcOption = MCOptions.getMainOptionElement();
                VAScalarField.VAScalarFieldError rc = mcObjPassed.rc;
                VAScalarField vaField = mcObjPassed.vaField;

                if (rc == VAScalarField.VAScalarFieldError.NO_ERROR)
                {
                    // In exclusive mode, a copy is kept and nothing reaches the passed field
                    // before Apply or OK.
                    if (isExclusive)
                    {
                        memScalarField = (VAScalarField)vaField.getCopy();
                    }
                    else
                    {
                        // Merges by name. A non-scalar element of the same name is replaced by the
                        // new field, an existing scalar field takes the new data in place via
                        // copyTo, and an unknown name is appended.
                        VAElement vaElement =
                                localVAList.Find(x => String.Compare(x.name, vaField.name) == 0);
                        if (vaElement != null)
                        {
                            if (vaElement.isScalarField() == false)
                            {
                                localVAList.Remove(vaElement);
                                localVAList.Add(vaField);
                            }
                            else
                            {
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
                else
                {
                    // An empty excStr means the worker returned a result code without catching an
                    // exception.
                    if (mcObjPassed.excStr.Length == 0)
                        System.Windows.MessageBox.Show("Setzen mit Berechnung kehrt mit Fehlercode zurück!" +
                                                        "\r\n[ rc = " + mcObjPassed.rc.ToString() + "]", "Fehler aufgetreten!");
                    else
                        System.Windows.MessageBox.Show("Exception aufgetreten!" +
                                                        "\r\n\r\n[" + mcObjPassed.excStr +
                                                        "]\r\nrc=[" + mcObjPassed.rc.ToString() + "]", "Fehler");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on the background task. Draft fields skip evaluation and succeed. Otherwise the
        /// display string is evaluated against the local lists. A real scalar stores its value with
        /// NO_ERROR. A non-real scalar or a matrix sets the value to 0 and returns its own error
        /// code. Any other result leaves the value untouched. The result is posted back in every
        /// case, including after an exception.
        /// </summary>
        private void symbolicActionWorker(object obj_para)
        {
            MCSymbolicObjPassed mcObjPassed = (MCSymbolicObjPassed)obj_para;
            string rc_str = string.Empty;

            try
            {
                VAScalarField vaField = mcObjPassed.vaField;

                if (vaField.isDraft == false)
                {
                    mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);

                    MCSymTab symTab = mcExpressionEval.eval(vaField.mcScalar.getStringValue(MCOptions.MCPrecision.DISPLAY), 0);

                    if (symTab.isRealScalar())
                    {
                        vaField.mcScalar.d_value = symTab.mcScalar.d_value;
                        mcObjPassed.rc = VAScalarField.VAScalarFieldError.NO_ERROR;
                    }
                    else
                    {
                        if (symTab.isScalar())
                        {
                            vaField.mcScalar.d_value = 0;
                            mcObjPassed.rc = VAScalarField.VAScalarFieldError.NO_REAL_SCALAR;
                        }
                        else
                        {
                            if (symTab.isMatrix())
                            {
                                vaField.mcScalar.d_value = 0;
                                mcObjPassed.rc = VAScalarField.VAScalarFieldError.FIELD_IS_MATRIX_OR_VEKTOR;
                            }
                            else
                            {
                                mcObjPassed.rc = VAScalarField.VAScalarFieldError.FIELD_NO_SCALAR_NOR_MATRIX_NOR_VECTOR;
                            }
                        }
                    }
                }
                else
                {
                    mcObjPassed.rc = VAScalarField.VAScalarFieldError.NO_ERROR;
                }
            }
            catch (Exception exc)
            {
                // Cancellation through the token is reported apart from other exceptions, and both
                // keep the exception message.
                mcObjPassed.rc = (MCTask.isOperationCanceledException(exc)) ? VAScalarField.VAScalarFieldError.ERROR_CANCELLED
                                                                            : VAScalarField.VAScalarFieldError.ERROR_EXCEPTION;
                mcObjPassed.excStr = exc.Message;
            }

            this.Dispatcher.BeginInvoke(new showSymbolicActionWorkerResultDelegate(showSymbolicActionWorkerResult), mcObjPassed);
        }

        /// <summary>
        /// In non-exclusive mode, the caller's lists are replaced by getCopy results of the local
        /// items, so editing can go on locally. dialogDataChanged then makes Window_Closing report
        /// DialogResult true. In exclusive mode, only the last successful evaluation, if any, is
        /// copied into the passed field.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                    return;

                if (isExclusive == false)
                {
                    pOrgFctList.Clear();
                    pOrgMatList.Clear();
                    pOrgScalarList.Clear();
                    pOrgVAList.Clear();

                    foreach (MCFct srcItem in localFctList)
                        pOrgFctList.Add(srcItem.getCopy());
                    foreach (MCMat srcItem in localMatList)
                        pOrgMatList.Add(srcItem.getCopy());
                    foreach (MCScalar srcItem in localScalarList)
                        pOrgScalarList.Add(srcItem.getCopy());
                    foreach (VAElement srcItem in localVAList)
                        pOrgVAList.Add(srcItem.getCopy());

                    dialogDataChanged = true;
                }
                else
                {
                    if (memScalarField != null)
                    {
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
        /// Clears the local lists and closes. The caller's lists keep the state of the last Apply,
        /// if there was one. Closing runs Window_Closing, which asks about the task again.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                    return;

                localFctList.Clear();
                localMatList.Clear();
                localScalarList.Clear();
                localVAList.Clear();

                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Unlike Apply, this moves the local item objects themselves into the caller's lists, then
        /// empties the local lists. Exclusive mode only copies memScalarField into the passed field
        /// and sets no DialogResult.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                    return;

                if (isExclusive == false)
                {
                    pOrgFctList.Clear();
                    pOrgMatList.Clear();
                    pOrgScalarList.Clear();
                    pOrgVAList.Clear();

                    foreach (MCFct srcItem in localFctList)
                        pOrgFctList.Add(srcItem);
                    foreach (MCMat srcItem in localMatList)
                        pOrgMatList.Add(srcItem);
                    foreach (MCScalar srcItem in localScalarList)
                        pOrgScalarList.Add(srcItem);
                    foreach (VAElement srcItem in localVAList)
                        pOrgVAList.Add(srcItem);

                    localFctList.Clear();
                    localMatList.Clear();
                    localScalarList.Clear();
                    localVAList.Clear();

                    this.DialogResult = true;
                }
                else
                {
                    if (memScalarField != null)
                    {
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
        /// F1 opens the help file's keyword index at the scalar-field entry. Escape behaves like
        /// the Cancel button, with null event arguments.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                Help.ShowHelp(null, "MCAnaHelp.chm", HelpNavigator.KeywordIndex, "Skalarfelder");
            }
            else if (e.Key == Key.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Cancels the close when questionForCancellation answers true. Otherwise, an earlier Apply
        /// makes the dialog report DialogResult true, even when it is closed with Cancel or the
        /// close box.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    e.Cancel = true;
                    return;
                }

                if (dialogDataChanged == true)
                    DialogResult = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
    }
}
