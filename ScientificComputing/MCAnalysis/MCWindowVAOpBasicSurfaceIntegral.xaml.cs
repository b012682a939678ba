/*
 * A WPF dialog that computes a surface integral over a parametrized position vector r(u,v), either
 * numerically or symbolically. The constructor wraps the caller's four lists in an
 * MCWindowVAOpLists and fills the combo boxes. It then checks a radio button, whose Checked
 * handler sets vaIntegralType and fills the field selection. The action button builds an
 * MCSymbolicObjPassed through getDataItem, disables the inputs and starts symbolicActionWorker as
 * a Task. The worker returns through the Dispatcher to showSymbolicActionWorkerResult, which
 * re-enables the dialog and shows either the value or an error. Every button handler and the
 * closing handler first call questionForCancellation with the running task and stop if it returns
 * true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis;

/// <summary>
/// Interaktionslogik für MCWindowVAOpBasicSurfaceIntegral.xaml: Oberflächenintegrale über eine
/// Fläche r(u,v) (ein parametrisierter Vektor), numerisch oder symbolisch.
/// </summary>
public partial class MCWindowVAOpBasicSurfaceIntegral : Window
{
    /// <summary>
    /// All lookups by name, combo box filling, result storage and the transfer back to the caller's
    /// lists go through this wrapper.
    /// </summary>
    private readonly MCWindowVAOpLists lists;
    /// <summary>
    /// Numeric settings are read from the main options once, can be edited through the numeric
    /// parameters dialog, and serve as the template for each integrationParameter call in
    /// getDataItem.
    /// </summary>
    private readonly MCIntegrationParameters mcIntParaForMethod;
    /// <summary>
    /// Restored by dialogIsEnabled(true) after the wait cursor.
    /// </summary>
    private readonly Cursor orgCursor;
    /// <summary>
    /// Written only by radioButton_AllOps_Checked; it stays UNDEF until a radio button is checked,
    /// and getDataItem rejects UNDEF.
    /// </summary>
    private VASurfaceIntegration.VAIntegral_Type vaIntegralType = VASurfaceIntegration.VAIntegral_Type.UNDEF;
    /// <summary>
    /// The last started worker; questionForCancellation receives it so that buttons and closing can
    /// be held back while it runs.
    /// </summary>
    private Task symbolicActionWorker_Task;
    /// <summary>
    /// The last successful result, or null after a failed calculation; the view button does nothing
    /// while it is null.
    /// </summary>
    private MCSymbolicObjPassed mcObjForView;
    /// <summary>
    /// Set by Apply so that Window_Closing can still report DialogResult true when the window is
    /// closed without OK.
    /// </summary>
    private bool dialogDataChanged;

    public MCWindowVAOpBasicSurfaceIntegral(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL)
    {
        InitializeComponent();
        Icon = BitmapFrame.Create(new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute));
        orgCursor = Cursor;

        lists = new MCWindowVAOpLists(pOSL, pOML, pOFL, pOVAL);
        mcIntParaForMethod = new MCIntegrationParameters();
        mcIntParaForMethod.getNumericsFromOptions(MCOptions.getMainOptionElement());

        foreach (MCControlTextBoxGreek tb in new[] { textBoxTarget, textBoxLowerBound_u, textBoxUpperBound_u, textBoxLowerBound_v, textBoxUpperBound_v })
        {
            tb.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            tb.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
        }
        textBoxTarget.Text = "I_Surface";

        // Only position vectors are offered as the surface r.
        lists.names(x => x.isPosVector()).ForEach(n => comboBox_r.Items.Add(n));
        lists.fillScalarComboBoxes(comboBox_u, comboBox_v);
        if (comboBox_r.Items.Count > 0) comboBox_r.SelectedIndex = 0;
        if (comboBox_u.Items.Count > 0) comboBox_u.SelectedIndex = 0;
        // v is preset to the second scalar so that u and v start out different; with only one
        // scalar, v stays unselected and getDataItem reads it as an empty string.
        if (comboBox_v.Items.Count > 1) comboBox_v.SelectedIndex = 1;

        // Checked füllt die Auswahl für Ω bzw. F
        if (lists.names(x => x.isScalarField()).Count > 0) radioButton_OmdS.IsChecked = true;
        else if (lists.names(x => x.isVectorField()).Count > 0) radioButton_FdSVec.IsChecked = true;
        else radioButton_dS.IsChecked = true;

        // The result label and the view button stay hidden until a calculation succeeds.
        showResult(null);
    }

    /// <summary>
    /// OM_DS and OM_DSVEC need a scalar field Ω; DS needs no field at all.
    /// </summary>
    private bool isScalarFieldIntegral()
    {
        return vaIntegralType == VASurfaceIntegration.VAIntegral_Type.OM_DS || vaIntegralType == VASurfaceIntegration.VAIntegral_Type.OM_DSVEC;
    }

    /// <summary>
    /// F_DS, F_DSVEC and F_X_DSVEC need a vector field F.
    /// </summary>
    private bool isVectorFieldIntegral()
    {
        return vaIntegralType == VASurfaceIntegration.VAIntegral_Type.F_DS || vaIntegralType == VASurfaceIntegration.VAIntegral_Type.F_DSVEC
            || vaIntegralType == VASurfaceIntegration.VAIntegral_Type.F_X_DSVEC;
    }

    /// <summary>
    /// Shared Checked handler; the sender's identity picks the type, and any other sender leaves
    /// the type unchanged. The two predicates then tell fillFieldComboBox whether scalar fields,
    /// vector fields or neither belong in the field selection.
    /// </summary>
    private void radioButton_AllOps_Checked(object sender, RoutedEventArgs e)
    {
        if (sender == radioButton_OmdS) vaIntegralType = VASurfaceIntegration.VAIntegral_Type.OM_DS;
        else if (sender == radioButton_OmdSVec) vaIntegralType = VASurfaceIntegration.VAIntegral_Type.OM_DSVEC;
        else if (sender == radioButton_dS) vaIntegralType = VASurfaceIntegration.VAIntegral_Type.DS;
        else if (sender == radioButton_FdS) vaIntegralType = VASurfaceIntegration.VAIntegral_Type.F_DS;
        else if (sender == radioButton_FdSVec) vaIntegralType = VASurfaceIntegration.VAIntegral_Type.F_DSVEC;
        else if (sender == radioButton_FxdSVec) vaIntegralType = VASurfaceIntegration.VAIntegral_Type.F_X_DSVEC;

        lists.fillFieldComboBox(label_OmF, comboBox_OmF, isScalarFieldIntegral(), isVectorFieldIntegral());
    }

    private bool questionForCancellation()
    {
        return MCTask.questionForCancellation(symbolicActionWorker_Task);
    }

    /// <summary>
    /// Only the input controls are toggled, not the buttons, which is why each button handler
    /// checks questionForCancellation itself.
    /// </summary>
    private void dialogIsEnabled(bool isEn)
    {
        groupBoxIntegralType.IsEnabled = isEn;
        comboBox_OmF.IsEnabled = isEn;
        comboBox_r.IsEnabled = isEn;
        comboBox_u.IsEnabled = isEn;
        comboBox_v.IsEnabled = isEn;
        textBoxLowerBound_u.IsEnabled = isEn;
        textBoxUpperBound_u.IsEnabled = isEn;
        textBoxLowerBound_v.IsEnabled = isEn;
        textBoxUpperBound_v.IsEnabled = isEn;
        textBoxTarget.IsEnabled = isEn;
        checkBoxNumeric.IsEnabled = isEn;
        Cursor = isEn ? orgCursor : Cursors.Wait;
        // Runs on both disable and enable, so the token that buttonAction_Click reads right after
        // dialogIsEnabled(false) is a fresh one for the new task.
        MCTask.resetCtsAndToken();
    }

    /// <summary>
    /// Die Eingaben für die Rechnung; null (mit Meldung) bei Fehlern.
    /// </summary>
    private MCSymbolicObjPassed getDataItem()
    {
        // Each failed check appends one line to err, so the user sees every problem in a single
        // message.
        string err = string.Empty;
        bool numeric = checkBoxNumeric.IsChecked == true;
        // A missing selection becomes an empty string rather than null, which keeps the string
        // comparisons below valid.
        string fieldName = comboBox_OmF.SelectedItem?.ToString() ?? string.Empty;
        string u = comboBox_u.SelectedItem?.ToString() ?? string.Empty;
        string v = comboBox_v.SelectedItem?.ToString() ?? string.Empty;
        // The selected name is looked up among position vectors only; r is null when nothing is
        // selected or no match is found.
        VAPosVector r = (VAPosVector)lists.find(x => x.isPosVector(), comboBox_r.SelectedItem?.ToString() ?? string.Empty);

        // Om and F are filled only for the types that use them, and the surface is built only when
        // r was found.
        MCSymbolicObjPassed obj = new MCSymbolicObjPassed
        {
            vaIntegralType = vaIntegralType,
            targetName = MCExpression.getPreparedNameString(textBoxTarget.Text),
            Om = isScalarFieldIntegral() ? (VAScalarField)lists.find(x => x.isScalarField(), fieldName) : null,
            F = isVectorFieldIntegral() ? (VAVectorField)lists.find(x => x.isVectorField(), fieldName) : null,
            vaSurface = r == null ? null : new VASurface("IntegrationSurface", r, u, v)
        };
        // Both parameters are built even when earlier checks failed, so integrationParameter can
        // add its own messages about the bounds to err. The order u then v matches the parameter
        // order given to the VASurface.
        obj.mcIntPara = new[]
        {
            lists.integrationParameter(mcIntParaForMethod, u, textBoxLowerBound_u.Text, textBoxUpperBound_u.Text, numeric, ref err),
            lists.integrationParameter(mcIntParaForMethod, v, textBoxLowerBound_v.Text, textBoxUpperBound_v.Text, numeric, ref err)
        };

        // An empty target name is accepted and skips name validation.
        if (obj.targetName.Length > 0) MCExpression.isValidName(obj.targetName, ref err);
        if (vaIntegralType == VASurfaceIntegration.VAIntegral_Type.UNDEF) err += "- Es ist kein Oberflächenintegraltyp ausgewählt.\r\n";
        if (isScalarFieldIntegral() && obj.Om == null) err += "- Es ist kein Skalarfeld Ω ausgewählt.\r\n";
        if (isVectorFieldIntegral() && obj.F == null) err += "- Es ist kein Vektorfeld F ausgewählt.\r\n";
        if (r == null) err += "- Es ist keine Fläche r(u,v) ausgewählt.\r\n";
        // The length guard keeps two empty selections from being reported as equal. For example, u
        // = "t" and v = "t" produces this message.
        if (u.Length > 0 && u == v) err += "- Die Parameter u und v müssen verschiedene Skalare sein.\r\n";

        if (err.Length > 0)
        {
            MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + err, "Fehler");
            return null;
        }
        return obj;
    }

    /// <summary>
    /// Validation runs before the dialog is disabled, so invalid input leaves the dialog usable and
    /// the old result visible.
    /// </summary>
    private void buttonAction_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (questionForCancellation()) return;
            MCSymbolicObjPassed mcObjPassed = getDataItem();
            if (mcObjPassed == null) return;

            showResult(null);
            dialogIsEnabled(false);
            // The catch re-enables the dialog in case starting the task throws after the inputs
            // were disabled.
            symbolicActionWorker_Task = Task.Factory.StartNew(() => symbolicActionWorker(mcObjPassed), MCTask.cancellationToken);
        }
        catch (Exception exc)
        {
            dialogIsEnabled(true);
            MCVarious.showStdExceptionMessage(exc);
        }
    }

    /// <summary>
    /// Läuft als Task; das Ergebnis geht über den Dispatcher zurück.
    /// </summary>
    private void symbolicActionWorker(MCSymbolicObjPassed mcObj)
    {
        try
        {
            // The simplifier is built from the wrapper's current scalar, matrix and function
            // lists.
            MCExpressionSimplify mcSimp = new MCExpressionSimplify(lists.S, lists.M, lists.F);
            // Types differ in their output: OM_DS, DS and F_DSVEC fill resultScalar, while
            // OM_DSVEC, F_DS and F_X_DSVEC fill resultVector.
            switch (mcObj.vaIntegralType)
            {
                case VASurfaceIntegration.VAIntegral_Type.OM_DS:
                    mcObj.rc = VASurfaceIntegration.calc_Int_OmdSLen(mcObj.Om, mcObj.vaSurface, mcObj.mcIntPara, out mcObj.resultScalar, mcSimp, out mcObj.rcIntegration);
                    break;
                case VASurfaceIntegration.VAIntegral_Type.OM_DSVEC:
                    mcObj.rc = VASurfaceIntegration.calc_Int_OmdSVec(mcObj.Om, mcObj.vaSurface, mcObj.mcIntPara, out mcObj.resultVector, mcSimp, out mcObj.rcIntegration);
                    break;
                case VASurfaceIntegration.VAIntegral_Type.DS:
                    mcObj.rc = VASurfaceIntegration.calc_Int_dSLen(mcObj.vaSurface, mcObj.mcIntPara, out mcObj.resultScalar, mcSimp, out mcObj.rcIntegration);
                    break;
                case VASurfaceIntegration.VAIntegral_Type.F_DS:
                    mcObj.rc = VASurfaceIntegration.calc_Int_FdSLen(mcObj.F, mcObj.vaSurface, mcObj.mcIntPara, out mcObj.resultVector, mcSimp, out mcObj.rcIntegration);
                    break;
                case VASurfaceIntegration.VAIntegral_Type.F_DSVEC:
                    mcObj.rc = VASurfaceIntegration.calc_Int_FdSVec(mcObj.F, mcObj.vaSurface, mcObj.mcIntPara, out mcObj.resultScalar, mcSimp, out mcObj.rcIntegration);
                    break;
                case VASurfaceIntegration.VAIntegral_Type.F_X_DSVEC:
                    mcObj.rc = VASurfaceIntegration.calc_Int_FxdSVec(mcObj.F, mcObj.vaSurface, mcObj.mcIntPara, out mcObj.resultVector, mcSimp, out mcObj.rcIntegration);
                    break;
                default:
                    mcObj.rc = VASurfaceIntegration.VASurfaceIntError.ERROR_UNDEFINED_METHOD;
                    break;
            }
            mcObj.setResultFct();
        }
        catch (Exception exc)
        {
            // A cancellation is told apart from other exceptions; errorText falls back to excStr
            // for codes it has no text for.
            mcObj.rc = MCTask.isOperationCanceledException(exc) ? VASurfaceIntegration.VASurfaceIntError.CANCELLED_BY_USER : VASurfaceIntegration.VASurfaceIntError.EXCEPTION;
            mcObj.excStr = exc.Message;
        }
        // Reached on every path, including after an exception, so the dialog is always re-enabled
        // on the UI thread.
        Dispatcher.Invoke(() => showSymbolicActionWorkerResult(mcObj));
    }

    private void showSymbolicActionWorkerResult(MCSymbolicObjPassed mcObj)
    {
        try
        {
            // The dialog is re-enabled before any outcome is handled, so an error message never
            // leaves it locked.
            dialogIsEnabled(true);
            // A call can return NO_ERROR and still fail if one of the single integrations did not
            // succeed.
            if (mcObj.rc != VASurfaceIntegration.VASurfaceIntError.NO_ERROR || !mcObj.integrationsSucceeded())
            {
                // The result was already hidden when the task started, so clearing this reference
                // is enough to keep the view button from showing a stale result.
                mcObjForView = null;
                MCWindowVAOpLists.showCalculationError(mcObj.rc, errorText(mcObj));
                return;
            }

            mcObjForView = mcObj;
            showResult(mcObj);
            // When storeIntegralResult returns true, the u and v combo boxes are refilled from the
            // lists.
            if (lists.storeIntegralResult(mcObj)) lists.fillScalarComboBoxes(comboBox_u, comboBox_v);
        }
        catch (Exception exc)
        {
            MCVarious.showStdExceptionMessage(exc);
        }
    }

    private static string errorText(MCSymbolicObjPassed mcObj)
    {
        switch (mcObj.rc)
        {
            // Reached only when rc was NO_ERROR but integrationsSucceeded was false, so the
            // per-integration codes are listed.
            case VASurfaceIntegration.VASurfaceIntError.NO_ERROR:
                return "Fehler in der symbolischen Berechnung des Integrals: " + string.Join(", ", mcObj.rcIntegration);
            case VASurfaceIntegration.VASurfaceIntError.COORDSYS_SELECTION_ERROR:
                return "Das Skalarfeld oder Vektorfeld muss kartesisch oder im Koordinatensystem der Fläche definiert sein!";
            case VASurfaceIntegration.VASurfaceIntError.COORDSYS_PARAMETER_NOSCALAR_ERROR:
                return "Mindestens einer der Parameter 'x', 'y', 'z' des kartesischen Koordinatensystems oder u, v ist nicht als Skalar eingetragen!";
            case VASurfaceIntegration.VASurfaceIntError.SURFACE_INTEGRATION_COORDSYSDEF_ERROR:
                return "Diese Definition der Fläche lässt eine Integration nicht zu! Mindestens eine Parameterdefinition ist eine Funktion von sich selbst!";
            case VASurfaceIntegration.VASurfaceIntError.ERROR_IN_CALCULATION_OF_DS:
                return "Fehler in der Berechnung des Flächenelements dS!";
            case VASurfaceIntegration.VASurfaceIntError.ERROR_IN_NR_OF_NUMERIC_INTEGRATION:
                return "Beide Integrationen müssen numerisch oder beide symbolisch sein!";
            case VASurfaceIntegration.VASurfaceIntError.DATA_NULL_ERROR:
                return "Es fehlen Daten des Feldes oder der Fläche!";
            default:
                // The worker sets excStr only in its catch block.
                return mcObj.excStr;
        }
    }

    private void showResult(MCSymbolicObjPassed mcObj)
    {
        // Null hides the result controls and clears the shown value.
        Visibility vis = mcObj == null ? Visibility.Hidden : Visibility.Visible;
        labelEqualResult.Visibility = vis;
        buttonViewResult.Visibility = vis;
        labelViewResult.Content = mcObj?.valueToShow() ?? string.Empty;
    }

    private void buttonViewResult_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Needs a successful result from showSymbolicActionWorkerResult.
            if (questionForCancellation() || mcObjForView == null) return;
            lists.viewIntegralResult(mcObjForView);
        }
        catch (Exception exc)
        {
            MCVarious.showStdExceptionMessage(exc);
        }
    }

    private void buttonNumericParameters_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (questionForCancellation()) return;
            // The shared mcIntParaForMethod is passed, and getDataItem uses it for the next
            // calculation.
            new MCWindowOpFctIntNumericParameters(mcIntParaForMethod).ShowDialog();
        }
        catch (Exception exc)
        {
            MCVarious.showStdExceptionMessage(exc);
        }
    }

    private void buttonApply_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (questionForCancellation()) return;
            // Unlike OK, the dialog stays open; dialogDataChanged records that the lists were
            // written back.
            lists.transferBack(true);
            dialogDataChanged = true;
        }
        catch (Exception exc)
        {
            MCVarious.showStdExceptionMessage(exc);
        }
    }

    private void buttonCancel_Click(object sender, RoutedEventArgs e)
    {
        if (questionForCancellation()) return;
        Close();
    }

    private void buttonOk_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (questionForCancellation()) return;
            lists.transferBack(false);
            DialogResult = true;
            Close();
        }
        catch (Exception exc)
        {
            MCVarious.showStdExceptionMessage(exc);
        }
    }

    private void Window_Closing(object sender, CancelEventArgs e)
    {
        // Closing is refused while questionForCancellation returns true.
        if (questionForCancellation())
        {
            e.Cancel = true;
            return;
        }
        // nach Übernehmen erfährt der Aufrufer auch beim Schließen, dass sich seine Listen geändert haben
        if (dialogDataChanged && DialogResult != true) DialogResult = true;
    }

    /// <summary>
    /// Datentransfer vom Arbeits-Task zur Anzeige.
    /// </summary>
    private class MCSymbolicObjPassed : MCVAIntegralObjPassed
    {
        public VASurface vaSurface;
        public VASurfaceIntegration.VAIntegral_Type vaIntegralType;
        /// <summary>
        /// Starts as UNDEF; the worker overwrites it on every path, including the exception path.
        /// </summary>
        public VASurfaceIntegration.VASurfaceIntError rc = VASurfaceIntegration.VASurfaceIntError.UNDEF;
    }
}
