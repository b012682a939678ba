/*
 * A WPF dialog that computes a volume integral over a parametrized position vector r(u,v,w),
 * numerically or symbolically. It supports three types: a scalar field Ω times dV, dV alone, and a
 * vector field F times dV. The constructor fills the combo boxes from an MCWindowVAOpLists and
 * checks a radio button, whose Checked handler sets vaIntegralType and fills the field selection.
 * The action button validates the input into an MCSymbolicObjPassed, disables the inputs and runs
 * symbolicActionWorker as a Task. The worker returns through the Dispatcher to
 * showSymbolicActionWorkerResult, and every button and the closing handler first call
 * questionForCancellation with that task.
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
/// Interaktionslogik für MCWindowVAOpBasicVolumeIntegral.xaml: Volumenintegrale über ein
/// Volumen r(u,v,w) (ein parametrisierter Vektor), numerisch oder symbolisch.
/// </summary>
public partial class MCWindowVAOpBasicVolumeIntegral : Window
{
    /// <summary>
    /// Wraps the caller's scalar, matrix, function and element lists for lookups, combo filling,
    /// storing results and transferring them back.
    /// </summary>
    private readonly MCWindowVAOpLists lists;
    /// <summary>
    /// Numeric settings loaded from the main options; the numeric parameters dialog receives this
    /// object, and getDataItem uses it as the template for all three integration parameters.
    /// </summary>
    private readonly MCIntegrationParameters mcIntParaForMethod;
    private readonly Cursor orgCursor;
    /// <summary>
    /// Set only by the radio button handler; it stays UNDEF until one is checked, and getDataItem
    /// rejects that.
    /// </summary>
    private VAVolumeIntegration.VAIntegral_Type vaIntegralType = VAVolumeIntegration.VAIntegral_Type.UNDEF;
    private Task symbolicActionWorker_Task;
    /// <summary>
    /// Null after a failed calculation, which turns the view button into a no-op.
    /// </summary>
    private MCSymbolicObjPassed mcObjForView;
    /// <summary>
    /// Set by Apply; Window_Closing turns it into DialogResult true.
    /// </summary>
    private bool dialogDataChanged;

    public MCWindowVAOpBasicVolumeIntegral(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL)
    {
        InitializeComponent();
        Icon = BitmapFrame.Create(new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute));
        orgCursor = Cursor;

        lists = new MCWindowVAOpLists(pOSL, pOML, pOFL, pOVAL);
        mcIntParaForMethod = new MCIntegrationParameters();
        mcIntParaForMethod.getNumericsFromOptions(MCOptions.getMainOptionElement());

        foreach (MCControlTextBoxGreek tb in new[] { textBoxTarget, textBoxLowerBound_u, textBoxUpperBound_u, textBoxLowerBound_v, textBoxUpperBound_v, textBoxLowerBound_w, textBoxUpperBound_w })
        {
            tb.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            tb.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
        }
        textBoxTarget.Text = "I_Volume";

        // Only position vectors are offered as the volume r.
        lists.names(x => x.isPosVector()).ForEach(n => comboBox_r.Items.Add(n));
        lists.fillScalarComboBoxes(comboBox_u, comboBox_v, comboBox_w);
        if (comboBox_r.Items.Count > 0) comboBox_r.SelectedIndex = 0;
        if (comboBox_u.Items.Count > 0) comboBox_u.SelectedIndex = 0;
        if (comboBox_v.Items.Count > 1) comboBox_v.SelectedIndex = 1;
        // u, v and w are preset to the first three scalars so they start out distinct; with fewer
        // scalars, the later boxes stay unselected and read as empty strings.
        if (comboBox_w.Items.Count > 2) comboBox_w.SelectedIndex = 2;

        // Checked füllt die Auswahl für Ω bzw. F
        if (lists.names(x => x.isScalarField()).Count > 0) radioButton_OmdV.IsChecked = true;
        else if (lists.names(x => x.isVectorField()).Count > 0) radioButton_FdV.IsChecked = true;
        else radioButton_dV.IsChecked = true;

        // Result controls stay hidden until a calculation succeeds.
        showResult(null);
    }

    /// <summary>
    /// Only OM_DV needs Ω; DV needs no field.
    /// </summary>
    private bool isScalarFieldIntegral()
    {
        return vaIntegralType == VAVolumeIntegration.VAIntegral_Type.OM_DV;
    }

    /// <summary>
    /// Only F_DV needs a vector field F.
    /// </summary>
    private bool isVectorFieldIntegral()
    {
        return vaIntegralType == VAVolumeIntegration.VAIntegral_Type.F_DV;
    }

    /// <summary>
    /// The sender picks the type, and an unknown sender keeps the previous one. The refill then
    /// shows scalar fields, vector fields or no field, matching the new type.
    /// </summary>
    private void radioButton_AllOps_Checked(object sender, RoutedEventArgs e)
    {
        if (sender == radioButton_OmdV) vaIntegralType = VAVolumeIntegration.VAIntegral_Type.OM_DV;
        else if (sender == radioButton_dV) vaIntegralType = VAVolumeIntegration.VAIntegral_Type.DV;
        else if (sender == radioButton_FdV) vaIntegralType = VAVolumeIntegration.VAIntegral_Type.F_DV;

        lists.fillFieldComboBox(label_OmF, comboBox_OmF, isScalarFieldIntegral(), isVectorFieldIntegral());
    }

    private bool questionForCancellation()
    {
        return MCTask.questionForCancellation(symbolicActionWorker_Task);
    }

    /// <summary>
    /// Buttons are not disabled; their handlers rely on questionForCancellation instead.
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
        comboBox_w.IsEnabled = isEn;
        textBoxLowerBound_w.IsEnabled = isEn;
        textBoxUpperBound_w.IsEnabled = isEn;
        textBoxTarget.IsEnabled = isEn;
        checkBoxNumeric.IsEnabled = isEn;
        Cursor = isEn ? orgCursor : Cursors.Wait;
        // Resetting here, before the task is started, gives each new task a fresh token from
        // MCTask.cancellationToken.
        MCTask.resetCtsAndToken();
    }

    /// <summary>
    /// Die Eingaben für die Rechnung; null (mit Meldung) bei Fehlern.
    /// </summary>
    private MCSymbolicObjPassed getDataItem()
    {
        // Messages accumulate in err so that all input problems are shown together.
        string err = string.Empty;
        bool numeric = checkBoxNumeric.IsChecked == true;
        string fieldName = comboBox_OmF.SelectedItem?.ToString() ?? string.Empty;
        string u = comboBox_u.SelectedItem?.ToString() ?? string.Empty;
        string v = comboBox_v.SelectedItem?.ToString() ?? string.Empty;
        // An empty w selection becomes an empty string, not null.
        string w = comboBox_w.SelectedItem?.ToString() ?? string.Empty;
        // A null r means either no selection or no position vector of that name.
        VAPosVector r = (VAPosVector)lists.find(x => x.isPosVector(), comboBox_r.SelectedItem?.ToString() ?? string.Empty);

        // The volume is built only when r exists, and Om or F only for the types that need them.
        MCSymbolicObjPassed obj = new MCSymbolicObjPassed
        {
            vaIntegralType = vaIntegralType,
            targetName = MCExpression.getPreparedNameString(textBoxTarget.Text),
            Om = isScalarFieldIntegral() ? (VAScalarField)lists.find(x => x.isScalarField(), fieldName) : null,
            F = isVectorFieldIntegral() ? (VAVectorField)lists.find(x => x.isVectorField(), fieldName) : null,
            vaVolume = r == null ? null : new VAVolume("IntegrationVolume", r, u, v, w)
        };
        // All three parameters are built in the order u, v, w, which matches the VAVolume, even
        // when earlier checks failed, so integrationParameter can append its own messages about
        // the bounds.
        obj.mcIntPara = new[]
        {
            lists.integrationParameter(mcIntParaForMethod, u, textBoxLowerBound_u.Text, textBoxUpperBound_u.Text, numeric, ref err),
            lists.integrationParameter(mcIntParaForMethod, v, textBoxLowerBound_v.Text, textBoxUpperBound_v.Text, numeric, ref err),
            lists.integrationParameter(mcIntParaForMethod, w, textBoxLowerBound_w.Text, textBoxUpperBound_w.Text, numeric, ref err)
        };

        // An empty target name skips name validation.
        if (obj.targetName.Length > 0) MCExpression.isValidName(obj.targetName, ref err);
        if (vaIntegralType == VAVolumeIntegration.VAIntegral_Type.UNDEF) err += "- Es ist kein Volumenintegraltyp ausgewählt.\r\n";
        if (isScalarFieldIntegral() && obj.Om == null) err += "- Es ist kein Skalarfeld Ω ausgewählt.\r\n";
        if (isVectorFieldIntegral() && obj.F == null) err += "- Es ist kein Vektorfeld F ausgewählt.\r\n";
        if (r == null) err += "- Es ist kein Volumen r(u,v,w) ausgewählt.\r\n";
        // Any pair of equal names fails, for example u = "x", v = "y", w = "x". The u length guard
        // suppresses the message when u is empty.
        if (u.Length > 0 && (u == v || u == w || v == w)) err += "- Die Parameter u, v und w müssen verschiedene Skalare sein.\r\n";

        if (err.Length > 0)
        {
            MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + err, "Fehler");
            return null;
        }
        return obj;
    }

    /// <summary>
    /// Input is validated before disabling, so a rejected input leaves the dialog and the previous
    /// result untouched.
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
            symbolicActionWorker_Task = Task.Factory.StartNew(() => symbolicActionWorker(mcObjPassed), MCTask.cancellationToken);
        }
        catch (Exception exc)
        {
            // Re-enables the inputs if starting the task throws after they were disabled.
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
            MCExpressionSimplify mcSimp = new MCExpressionSimplify(lists.S, lists.M, lists.F);
            // OM_DV and DV produce resultScalar, while F_DV produces resultVector.
            switch (mcObj.vaIntegralType)
            {
                case VAVolumeIntegration.VAIntegral_Type.OM_DV:
                    mcObj.rc = VAVolumeIntegration.calc_Int_OmdV(mcObj.Om, mcObj.vaVolume, mcObj.mcIntPara, out mcObj.resultScalar, mcSimp, out mcObj.rcIntegration);
                    break;
                case VAVolumeIntegration.VAIntegral_Type.DV:
                    mcObj.rc = VAVolumeIntegration.calc_Int_dV(mcObj.vaVolume, mcObj.mcIntPara, out mcObj.resultScalar, mcSimp, out mcObj.rcIntegration);
                    break;
                case VAVolumeIntegration.VAIntegral_Type.F_DV:
                    mcObj.rc = VAVolumeIntegration.calc_Int_FdV(mcObj.F, mcObj.vaVolume, mcObj.mcIntPara, out mcObj.resultVector, mcSimp, out mcObj.rcIntegration);
                    break;
                default:
                    mcObj.rc = VAVolumeIntegration.VAVolumeIntError.ERROR_UNDEFINED_METHOD;
                    break;
            }
            mcObj.setResultFct();
        }
        catch (Exception exc)
        {
            // Cancellation gets its own code; any other exception keeps its message in excStr for
            // errorText.
            mcObj.rc = MCTask.isOperationCanceledException(exc) ? VAVolumeIntegration.VAVolumeIntError.CANCELLED_BY_USER : VAVolumeIntegration.VAVolumeIntError.EXCEPTION;
            mcObj.excStr = exc.Message;
        }
        // Runs on every path, so the UI thread always re-enables the dialog.
        Dispatcher.Invoke(() => showSymbolicActionWorkerResult(mcObj));
    }

    private void showSymbolicActionWorkerResult(MCSymbolicObjPassed mcObj)
    {
        try
        {
            dialogIsEnabled(true);
            // Failure means either a non-NO_ERROR code or a single integration that did not
            // succeed.
            if (mcObj.rc != VAVolumeIntegration.VAVolumeIntError.NO_ERROR || !mcObj.integrationsSucceeded())
            {
                mcObjForView = null;
                MCWindowVAOpLists.showCalculationError(mcObj.rc, errorText(mcObj));
                return;
            }

            mcObjForView = mcObj;
            showResult(mcObj);
            // A true return from storeIntegralResult triggers a refill of all three parameter
            // combo boxes.
            if (lists.storeIntegralResult(mcObj)) lists.fillScalarComboBoxes(comboBox_u, comboBox_v, comboBox_w);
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
            // Only reached when rc is NO_ERROR but an integration failed, so the per-integration
            // codes are joined into the text.
            case VAVolumeIntegration.VAVolumeIntError.NO_ERROR:
                return "Fehler in der symbolischen Berechnung des Integrals: " + string.Join(", ", mcObj.rcIntegration);
            case VAVolumeIntegration.VAVolumeIntError.COORDSYS_SELECTION_ERROR:
                return "Das Skalarfeld oder Vektorfeld muss kartesisch oder im Koordinatensystem des Volumens definiert sein!";
            case VAVolumeIntegration.VAVolumeIntError.COORDSYS_PARAMETER_NOSCALAR_ERROR:
                return "Mindestens einer der Parameter 'x', 'y', 'z' des kartesischen Koordinatensystems ist nicht als Skalar eingetragen!";
            case VAVolumeIntegration.VAVolumeIntError.VOLUME_INTEGRATION_COORDSYSDEF_ERROR:
                return "Diese Definition des Volumens lässt eine Integration nicht zu! Mindestens eine Parameterdefinition ist eine Funktion von sich selbst!";
            case VAVolumeIntegration.VAVolumeIntError.ERROR_IN_CALCULATION_OF_DV:
                return "Fehler in der Berechnung des Volumenelements dV!";
            case VAVolumeIntegration.VAVolumeIntError.ERROR_IN_NR_OF_NUMERIC_INTEGRATION:
                return "Alle drei Integrationen müssen numerisch oder alle symbolisch sein!";
            case VAVolumeIntegration.VAVolumeIntError.DATA_NULL_ERROR:
                return "Es fehlen Daten des Feldes oder des Volumens!";
            default:
                // excStr is filled only by the worker's catch block.
                return mcObj.excStr;
        }
    }

    private void showResult(MCSymbolicObjPassed mcObj)
    {
        Visibility vis = mcObj == null ? Visibility.Hidden : Visibility.Visible;
        labelEqualResult.Visibility = vis;
        buttonViewResult.Visibility = vis;
        labelViewResult.Content = mcObj?.valueToShow() ?? string.Empty;
    }

    private void buttonViewResult_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Ignored while no successful result is held.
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
            // The window stays open, and the flag makes a later close report DialogResult true.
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
        public VAVolume vaVolume;
        public VAVolumeIntegration.VAIntegral_Type vaIntegralType;
        /// <summary>
        /// Starts as UNDEF and is always overwritten by the worker, either in the switch or in the
        /// catch.
        /// </summary>
        public VAVolumeIntegration.VAVolumeIntError rc = VAVolumeIntegration.VAVolumeIntError.UNDEF;
    }
}
