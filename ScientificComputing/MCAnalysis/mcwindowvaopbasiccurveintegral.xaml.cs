/*
 * A modal dialog that sets up a curve integral over a parametrised space curve r(t), runs it on a
 * background task and can store the result under a user-given name. The constructor fills local
 * working lists from the caller's scalars, matrices, functions and vector-analysis elements
 * through getCopy. Radio buttons pick one of six integral kinds, and that kind decides which
 * fields the Ω/F combo box lists. The action button reads the selections and bound texts into an
 * MCSymbolicObjPassed, checks them, disables the inputs and starts symbolicActionWorker. The
 * worker hands the filled object back to the UI thread through the Dispatcher. Apply and OK write
 * the local lists back into the caller's lists, while Cancel discards them.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace MCAnalysis;

/// <summary>
/// Interaktionslogik für MCWindowVAOpBasicCurveIntegral.xaml
/// </summary>
public partial class MCWindowVAOpBasicCurveIntegral : Window
{
    /// <summary>
    /// Lists owned by the caller. They are read once in the constructor and written only by Apply
    /// (as getCopy results) or OK (the local objects themselves); Cancel never touches them.
    /// </summary>
    private List<MCScalar> pOrgScalarList;
    private List<MCMat> pOrgMatList;
    private List<MCFct> pOrgFctList;
    private List<VAElement> pOrgVAList;
    /// <summary>
    /// Working lists for the whole dialog: sub-dialogs add definitions to them, bounds are
    /// evaluated against them, the worker simplifies with them, and stored results are placed into
    /// them.
    /// </summary>
    private List<MCScalar> localScalarList;
    private List<MCMat> localMatList;
    private List<MCFct> localFctList;
    private List<VAElement> localVAList;
    /// <summary>
    /// Set only by Apply; Window_Closing turns it into DialogResult = true, so an Apply followed by
    /// Cancel or closing the window frame still reports changes.
    /// </summary>
    private bool dialogDataChanged;
    private MCOptions mcOpt;

    /// <summary>
    /// Current selections, resolved by name from the local lists in the SelectionChanged handlers.
    /// Om is read only for OM_DS/OM_DR, F only for F_DR, F_X_DR and F_DS, so each keeps its last
    /// pick while the other kind is active.
    /// </summary>
    private VAScalarField Om;
    private VAVectorField F;
    private VAPosVector rt;
    private MCScalar t;
    /// <summary>
    /// Set by radioButton_AllOps_Checked; it decides what comboBox_OmF lists, which checks
    /// validationCheck makes and which calc_Int_* routine the worker calls.
    /// </summary>
    private VACurveIntegration.VAIntegral_Type vaIntegralType;
    /// <summary>
    /// Numeric integration settings taken from the global options in the constructor; the
    /// numeric-parameters dialog receives this same instance, and getDataItem copies its numeric
    /// options into every new request.
    /// </summary>
    private MCIntegrationParameters mcIntParaForMethod;

    /// <summary>
    /// Stays null until the first calculation starts; questionForCancellation passes it to MCTask
    /// so handlers can tell whether a calculation is still running.
    /// </summary>
    private Task? symbolicActionWorker_Task;

    /// <summary>
    /// Holds the last successful result for the view button, which does nothing while this is null;
    /// a failed run and any text input in the target box clear it.
    /// </summary>
    private MCSymbolicObjPassed mcObjForView;

    // start: Waiting-Cursor
    private Cursor orgCursor;

    // end: Waiting-Cursor

    public MCWindowVAOpBasicCurveIntegral(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL,
                                          List<VAElement> pOVAL)
    {
        InitializeComponent();

        var uriSource = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
        Icon = BitmapFrame.Create(uriSource);

        // Task MUSS vor zu benutzenden Buttons gesetzt werden!!!
        this.symbolicActionWorker_Task = null;

        this.orgCursor = this.Cursor; // start: Waiting-Cursor

        this.mcOpt = MCOptions.getMainOptionElement();

        this.pOrgScalarList = pOSL;
        this.pOrgMatList = pOML;
        this.pOrgFctList = pOFL;
        this.pOrgVAList = pOVAL;
        this.localScalarList = new List<MCScalar>();
        this.localMatList = new List<MCMat>();
        this.localFctList = new List<MCFct>();
        this.localVAList = new List<VAElement>();
        this.dialogDataChanged = false;

        this.Om = null;
        this.F = null;
        this.rt = null;
        this.t = null;

        this.vaIntegralType = VACurveIntegration.VAIntegral_Type.UNDEF;

        this.mcObjForView = null;

        this.mcIntParaForMethod = new MCIntegrationParameters();
        // The numeric settings are read from the options once per dialog; later option changes
        // reach this dialog only through the numeric-parameters window.
        this.mcIntParaForMethod.getNumericsFromOptions(this.mcOpt);

        this.textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
        this.textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
        // Default name for the stored result; an empty target text makes the result display only,
        // because showSymbolicActionWorkerResult stores nothing when targetName is empty.
        this.textBoxTarget.Text = "I_Curve";

        this.textBoxLowerBound.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
        this.textBoxLowerBound.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
        this.textBoxUpperBound.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
        this.textBoxUpperBound.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

        // Each caller list may be null, in which case the matching local list just stays empty;
        // every element that does exist is added through its getCopy.
        if (this.pOrgScalarList != null)
        {
            foreach (MCScalar s in this.pOrgScalarList)
            {
                this.localScalarList.Add(s.getCopy());
            }
        }

        if (this.pOrgFctList != null)
        {
            foreach (MCFct f in this.pOrgFctList)
            {
                this.localFctList.Add(f.getCopy());
            }
        }

        if (this.pOrgMatList != null)
        {
            foreach (MCMat m in this.pOrgMatList)
            {
                this.localMatList.Add(m.getCopy());
            }
        }

        if (this.pOrgVAList != null)
        {
            foreach (VAElement v in this.pOrgVAList)
            {
                this.localVAList.Add(v.getCopy());
            }
        }

        this.label_OmF.Content = "Ω:";
        this.label_rt.Content = "r(t):";
        this.label_t.Content = "t:";

        // bei (1) mit Skalarfunktion  und
        // bei (2) mit Vektorfunktion ist als Default-Button siehe folgende if schwächere Operation des
        // VA-Operatoren-Satzes auswählen!
        if (this.localVAList.Count(x => x.isScalarField()) > 0)
        {
            this.radioButton_Omdr.IsChecked = true;
        }
        else if (this.localVAList.Count(x => x.isVectorField()) > 0)
        {
            this.radioButton_Fdr.IsChecked = true;
        }
        else
        {
            this.radioButton_Omdr.IsChecked = true;
        }

        // Both helpers restore a previous selection by name; here nothing is selected yet, so the
        // lists come up empty of selection and the following checks pick the first entries.
        this.updateComboBox_t();
        this.updateComboBox_rt();

        // Selecting index 0 is what lets the SelectionChanged handlers resolve Om or F, rt and t,
        // so a user who changes nothing still starts with concrete objects.
        if (this.comboBox_OmF.Items.Count > 0)
        {
            this.comboBox_OmF.SelectedIndex = 0;
        }

        if (this.comboBox_rt.Items.Count > 0)
        {
            this.comboBox_rt.SelectedIndex = 0;
        }

        // The extra SelectedItem test keeps an existing parameter selection and only falls back to
        // the first scalar when none is set.
        if (this.comboBox_t.Items.Count > 0 && this.comboBox_t.SelectedItem == null)
        {
            this.comboBox_t.SelectedIndex = 0;
        }

        // Result widgets stay hidden until showSymbolicActionWorkerResult reports a success.
        this.labelEqualResult.Visibility = Visibility.Hidden;
        this.buttonViewResult.Visibility = Visibility.Hidden;
        this.labelViewResult.Visibility = Visibility.Hidden;
    }

    private void showStdExceptionMessage(Exception exc, string msgFirst = "")
    {
        // The third argument is always passed as an empty string; only the exception and the
        // optional leading text vary per call.
        MCVarious.showStdExceptionMessage(exc, msgFirst, string.Empty);
    }

    /// <summary>
    /// Rebuilds the Ω/F list for the current integral kind. For the pure ds integral the list stays
    /// empty and the label becomes "-:". For UNDEF only the selection is cleared, and the label
    /// keeps its last text.
    /// </summary>
    private void updateComboBox_OmF()
    {
        this.comboBox_OmF.Items.Clear();

        if (this.isPureDSIntegral())
        {
            this.label_OmF.Content = "-:";
            this.comboBox_OmF.SelectedItem = null;
        }
        else if (this.isScalarFunctionIntegral())
        {
            this.label_OmF.Content = "Ω:";
            foreach (VAElement v in this.localVAList)
            {
                // Only non-draft fields whose coordinate system exists and is not a draft are
                // offered; a null vaCoordSys makes the ?. expression null, and null == false is
                // false, so such fields are skipped too.
                if (v.isScalarField() && v.isDraft == false)
                {
                    if (((VAScalarField) v).vaCoordSys?.isDraft == false)
                    {
                        this.comboBox_OmF.Items.Add(v.name);
                    }
                }
            }

            // With no field chosen yet the first entry is taken; otherwise the stored field is
            // reselected by name, which keeps the user's choice when switching between Ω·ds and
            // Ω·dr.
            if (this.Om == null && this.comboBox_OmF.Items.Count > 0)
            {
                this.comboBox_OmF.SelectedIndex = 0;
            }
            else
            {
                this.comboBox_OmF.SelectedItem = this.Om?.name;
            }
        }
        else if (this.isVectorFieldIntegral())
        {
            this.label_OmF.Content = "F:";
            foreach (VAElement v in this.localVAList)
            {
                if (v.isVectorField() && v.isDraft == false)
                {
                    // Same filter as for scalar fields: the vector field and its coordinate system
                    // must both be non-draft, and a missing coordinate system excludes the field.
                    if (((VAVectorField) v).vaCoordSys?.isDraft == false)
                    {
                        this.comboBox_OmF.Items.Add(v.name);
                    }
                }
            }

            if (this.F == null && this.comboBox_OmF.Items.Count > 0)
            {
                this.comboBox_OmF.SelectedIndex = 0;
            }
            else
            {
                this.comboBox_OmF.SelectedItem = this.F?.name;
            }
        }
        else
        {
            this.comboBox_OmF.SelectedItem = null;
        }
    }

    private void updateComboBox_rt()
    {
        // The current name is read before Clear, because clearing the items drops the selection;
        // it is then assigned back after refilling.
        var selected = this.comboBox_rt.SelectedItem?.ToString();
        this.comboBox_rt.Items.Clear();
        foreach (VAElement v in this.localVAList)
        {
            // Position vectors follow the same draft rules as the fields: both the element and its
            // coordinate system must be non-draft and the coordinate system must exist.
            if (v.isPosVector() && v.isDraft == false)
            {
                if (((VAPosVector) v).vaCoordSys?.isDraft == false)
                {
                    this.comboBox_rt.Items.Add(v.name);
                }
            }
        }

        this.comboBox_rt.SelectedItem = selected;
    }

    private void updateComboBox_t()
    {
        // Every local scalar is offered as parameter t, with no draft filter; the previous
        // selection is restored by name after refilling, as for r(t).
        var sel = this.comboBox_t.SelectedItem?.ToString();
        this.comboBox_t.Items.Clear();
        foreach (MCScalar s in this.localScalarList)
        {
            this.comboBox_t.Items.Add(s.name);
        }

        this.comboBox_t.SelectedItem = sel;
    }

    #region alle Operationen

    /// <summary>
    /// Shared Checked handler for all six radio buttons. Each block sets the kind only when its
    /// button is the sender and otherwise collapses its own info image. Example: checking
    /// radioButton_Fdr sets F_DR, shows imageFdr_info and collapses the other visible images. The
    /// Ω/F combo is then rebuilt for the new kind.
    /// </summary>
    private void radioButton_AllOps_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            if (sender == this.radioButton_Omds)
            {
                this.vaIntegralType = VACurveIntegration.VAIntegral_Type.OM_DS;
                this.imageOmds_info.Visibility = Visibility.Visible;
            }
            else if (this.imageOmds_info.Visibility == Visibility.Visible)
            {
                this.imageOmds_info.Visibility = Visibility.Collapsed;
            }

            if (sender == this.radioButton_Omdr)
            {
                this.vaIntegralType = VACurveIntegration.VAIntegral_Type.OM_DR;
                this.imageOmdr_info.Visibility = Visibility.Visible;
            }
            else if (this.imageOmdr_info.Visibility == Visibility.Visible)
            {
                this.imageOmdr_info.Visibility = Visibility.Collapsed;
            }

            if (sender == this.radioButton_ds)
            {
                this.vaIntegralType = VACurveIntegration.VAIntegral_Type.DS;
                this.imageds_info.Visibility = Visibility.Visible;
            }
            else if (this.imageds_info.Visibility == Visibility.Visible)
            {
                this.imageds_info.Visibility = Visibility.Collapsed;
            }

            if (sender == this.radioButton_Fdr)
            {
                this.vaIntegralType = VACurveIntegration.VAIntegral_Type.F_DR;
                this.imageFdr_info.Visibility = Visibility.Visible;
            }
            else if (this.imageFdr_info.Visibility == Visibility.Visible)
            {
                this.imageFdr_info.Visibility = Visibility.Collapsed;
            }

            if (sender == this.radioButton_Fxdr)
            {
                this.vaIntegralType = VACurveIntegration.VAIntegral_Type.F_X_DR;
                this.imageFxdr_info.Visibility = Visibility.Visible;
            }
            else if (this.imageFxdr_info.Visibility == Visibility.Visible)
            {
                this.imageFxdr_info.Visibility = Visibility.Collapsed;
            }

            if (sender == this.radioButton_Fds)
            {
                this.vaIntegralType = VACurveIntegration.VAIntegral_Type.F_DS;
                this.imageFds_info.Visibility = Visibility.Visible;
            }
            else if (this.imageFds_info.Visibility == Visibility.Visible)
            {
                this.imageFds_info.Visibility = Visibility.Collapsed;
            }

            this.updateComboBox_OmF();
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    /// <summary>
    /// The three kind helpers do not overlap, and UNDEF matches none of them, which sends
    /// updateComboBox_OmF and the selection handler to their fallback paths.
    /// </summary>
    private bool isPureDSIntegral()
    {
        return this.vaIntegralType == VACurveIntegration.VAIntegral_Type.DS;
    }

    private bool isScalarFunctionIntegral()
    {
        return this.vaIntegralType == VACurveIntegration.VAIntegral_Type.OM_DS ||
               this.vaIntegralType == VACurveIntegration.VAIntegral_Type.OM_DR;
    }

    private bool isVectorFieldIntegral()
    {
        return this.vaIntegralType == VACurveIntegration.VAIntegral_Type.F_DR ||
               this.vaIntegralType == VACurveIntegration.VAIntegral_Type.F_X_DR ||
               this.vaIntegralType == VACurveIntegration.VAIntegral_Type.F_DS;
    }

    private void comboBox_OmF_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            // An empty selection returns early and keeps the previous Om or F, so clearing the
            // combo during a rebuild does not wipe the chosen field.
            string name = this.comboBox_OmF.SelectedItem?.ToString() ?? "";
            if (name.Length == 0)
            {
                return;
            }

            if (this.isPureDSIntegral())
            {
                return;
            }
            else if (this.isScalarFunctionIntegral())
            {
                // Find returns null when no scalar field of that name exists, and casting null
                // leaves Om null, which validationCheck later reports.
                this.Om = (VAScalarField?) this.localVAList.Find(x => x.isScalarField() &&
                                                                      string.Compare(x.name, name) == 0);
            }
            else if (this.isVectorFieldIntegral())
            {
                this.F = (VAVectorField?) this.localVAList.Find(x => x.isVectorField() &&
                                                                     string.Compare(x.name, name) == 0);
            }
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    private void comboBox_rt_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            // There is no early return here: an empty selection is looked up as an empty name, so
            // rt becomes null unless a position vector has an empty name.
            string name = this.comboBox_rt.SelectedItem?.ToString() ?? "";
            this.rt = (VAPosVector?) this.localVAList.Find(x => x.isPosVector() &&
                                                                string.Compare(x.name, name) == 0);
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    private void comboBox_t_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            string name = this.comboBox_t.SelectedItem?.ToString() ?? "";
            // Any local scalar with a matching name becomes t; the same object is later handed to
            // the integration parameters in getDataItem.
            this.t = this.localScalarList.Find(x => string.Compare(x.name, name) == 0);
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    /// <summary>
    /// Double-click opens the definition dialog that fits the combo box and the current integral
    /// kind, prefilled with the combo text. Definition windows receive the local lists, so anything
    /// they define lands in the dialog's working set.
    /// </summary>
    private void comboBox_AllOps_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        try
        {
            // Opening definition windows is refused while a calculation runs, because they would
            // edit the lists the worker is using.
            if (this.questionForCancellation())
            {
                return;
            }

            string str = ((ComboBox) sender).Text;

            // The ds integral has no field to define, so this return also skips the parameter
            // refresh at the end.
            if (sender == this.comboBox_OmF && this.isPureDSIntegral())
            {
                // Derklaration bleibt immer leer, defaultmäßig auch nicht verfügbar!
                return;
            }
            else if (sender == this.comboBox_OmF && this.isScalarFunctionIntegral())
            {
                var w = new MCWindowVADefScalarField(this.localScalarList, this.localMatList, this.localFctList,
                                                     this.localVAList, str);
                // Only an accepted dialog refreshes the list. The selection handler is then called
                // directly with null arguments, which it never reads, so Om or F is resolved again
                // from the new definitions.
                if (w.ShowDialog() == true)
                {
                    this.updateComboBox_OmF();
                    this.comboBox_OmF_SelectionChanged(null, null);
                }
            }
            else if (sender == this.comboBox_OmF && this.isVectorFieldIntegral())
            {
                var w = new MCWindowVADefVectorField(this.localScalarList, this.localMatList, this.localFctList,
                                                     this.localVAList, str);
                if (w.ShowDialog() == true)
                {
                    this.updateComboBox_OmF();
                    this.comboBox_OmF_SelectionChanged(null, null);
                }
            }
            else if (sender == this.comboBox_rt)
            {
                var w = new MCWindowVADefPosVector(this.localScalarList, this.localMatList, this.localFctList,
                                                   this.localVAList, str);
                if (w.ShowDialog() == true)
                {
                    this.updateComboBox_rt();
                    this.comboBox_rt_SelectionChanged(null, null);
                }
            }
            else if (sender == this.comboBox_t)
            {
                // The scalar dialog's result is ignored; the unconditional parameter refresh below
                // picks up whatever it changed.
                var w = new MCWindowDefScalar(this.localScalarList, this.localMatList, this.localFctList, str);
                w.ShowDialog();
            }

            // Runs after every branch except the ds return, so scalars added by any definition
            // window appear as candidates for t and t is resolved again by name.
            this.updateComboBox_t();
            this.comboBox_t_SelectionChanged(null, null);
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    private void TextBoxTarget_TextInput(object sender, TextCompositionEventArgs e)
    {
        // Any typed change of the target name drops the stored result, so the view button has
        // nothing to show until the next calculation.
        this.mcObjForView = null;
    }

    /// <summary>
    /// Collects every problem into one message instead of stopping at the first. The name check
    /// runs only for a non-empty target. A field is demanded only by the kinds that use one, and
    /// r(t) and t are always required. Returns false after showing the message.
    /// </summary>
    private bool validationCheck(MCSymbolicObjPassed mcObj)
    {
        bool success = true;
        string errorString = string.Empty;

        if (mcObj.targetName.Length > 0)
        {
            // errorString is passed by ref, so any name error is added to the same text as the
            // checks below.
            MCExpression.isValidName(mcObj.targetName, ref errorString);
        }

        if (mcObj.vaIntegralType == VACurveIntegration.VAIntegral_Type.UNDEF)
        {
            errorString += "- Es ist kein Kurvenintegraltyp ausgewählt.\r\n";
        }

        if (mcObj.vaIntegralType == VACurveIntegration.VAIntegral_Type.OM_DS ||
            mcObj.vaIntegralType == VACurveIntegration.VAIntegral_Type.OM_DR)
        {
            if (mcObj.Om == null)
            {
                errorString += "- Es ist kein Skalarfeld Ω ausgewählt.\r\n";
            }
        }

        if (mcObj.vaIntegralType == VACurveIntegration.VAIntegral_Type.F_DR ||
            mcObj.vaIntegralType == VACurveIntegration.VAIntegral_Type.F_X_DR ||
            mcObj.vaIntegralType == VACurveIntegration.VAIntegral_Type.F_DS)
        {
            if (mcObj.F == null)
            {
                errorString += "- Es ist kein Vektorfeld F ausgewählt.\r\n";
            }
        }

        // r(t) is checked through the space curve built in getDataItem rather than through rt
        // directly; vaSpaceCurve itself is always non-null at that point.
        if (mcObj.vaSpaceCurve?.a == null)
        {
            errorString += "- Es ist keine Parameterfunktion r(t) ausgewählt.\r\n";
        }

        if (mcObj.mcIntPara.variable == null)
        {
            errorString += "- Es ist kein Parameter t der Parameterfunktion r(t) ausgewählt.\r\n";
        }

        if (errorString.Length > 0)
        {
            MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errorString, "Fehler");
            success = false;
        }

        return success;
    }

    private MCSymbolicObjPassed? getDataItem()
    {

        // Builds the request from the dialog state. Om, F and rt are passed as the same object
        // references, not through getCopy. Any input error shows a single message and returns
        // null, which buttonAction_Click treats as "do not start".
        var obj = new MCSymbolicObjPassed()
        {
            Om = this.Om,
            F = this.F,
            vaSpaceCurve = new VASpaceCurve("IntegrationCurve", this.rt, this.t?.name),
            vaIntegralType = this.vaIntegralType,
            targetName = this.textBoxTarget.Text
        };

        obj.numeric = this.checkBoxNumeric.IsChecked ?? false;

        string errorString = string.Empty;
        MCSymTab? symTab = null;
        string tempStr;
        int limitPara = 0;
        var mcEval = new MCExpressionEval(this.localScalarList, this.localMatList, this.localFctList);

        // Operationen für Integral
        // -------------------------
        obj.mcIntPara = new MCIntegrationParameters();
        // The dialog's numeric settings are copied into a fresh parameter object per run, and the
        // variable is the very scalar object held in the local scalar list.
        obj.mcIntPara.getNumericOptionParametersFrom(this.mcIntParaForMethod);
        obj.mcIntPara.variable = this.t;

        // setToUsableVariable acts on that shared scalar, so a fixed-value t is changed in the
        // local list itself and stays changed after the run.
        if (obj.mcIntPara.variable != null && obj.mcIntPara.variable.isFixValue())
        {
            obj.mcIntPara.variable.setToUsableVariable();
        }

        // Each bound text is evaluated against the local definitions and must give a real scalar;
        // the prepared input text is kept in str_value next to the copied value.
        tempStr = MCExpression.prepareForProcessing(this.textBoxLowerBound.Text);
        if (tempStr.Length > 0)
        {
            try
            {
                symTab = mcEval.eval(tempStr, 0);

                if (symTab.isRealScalar() == false)
                {
                    errorString += "- untere Grenze a ist kein reeller Skalar.\r\n";
                }
                else
                {
                    obj.mcIntPara.a = symTab.mcScalar.getCopy();
                    obj.mcIntPara.a.str_value = MCIntegrationParameters.assignStrValue(tempStr);
                }
            }
            catch
            {
                errorString += "- untere Grenze nicht lesbar.\r\n";
            }
        }
        else
        {
            // A missing bound is an error only for numeric integration; for the symbolic method
            // limitPara counts the missing bounds and is judged further down.
            if (this.checkBoxNumeric.IsChecked == true)
            {
                errorString +=
                    "- Es ist ein numerisches Verfahren angewählt, aber keine untere Grenze eingegeben.\r\n";
            }

            limitPara++;
        }

        tempStr = MCExpression.prepareForProcessing(this.textBoxUpperBound.Text);
        if (tempStr.Length > 0)
        {
            try
            {
                symTab = mcEval.eval(tempStr, 0);

                if (symTab.isRealScalar() == false)
                {
                    errorString += "- obere Grenze b ist kein reeller Skalar.\r\n";
                }
                else
                {
                    obj.mcIntPara.b = symTab.mcScalar.getCopy();
                    obj.mcIntPara.b.str_value = MCIntegrationParameters.assignStrValue(tempStr);
                }
            }
            catch
            {
                errorString += "- obere Grenze nicht lesbar.\r\n";
            }
        }
        else
        {
            if (this.checkBoxNumeric.IsChecked == true)
            {
                errorString +=
                    "- Es ist ein numerisches Verfahren angewählt, aber keine obere Grenze eingegeben.\r\n";
            }

            limitPara++;
        }

        // Symbolisches Verfahren entscheidet, ob es mit oder ohne Grenzen rechnet!
        if (this.checkBoxNumeric.IsChecked == false)
        {
            obj.mcIntPara.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;

            if (limitPara == 1)
            {
                // nur eine der beiden Grenzen fehlt
                errorString +=
                    "- Es ist nicht klar, ob das Integral symbolisch mit oder ohne Grenzen berechnet werden soll!" +
                    " Es ist nur eine Grenze angegeben.\r\n";
            }
            else if (limitPara == 2) // beide Grenzen fehlen
            {
                obj.mcIntPara.isBestimmt = false; // unbestimmt
            }
        }

        // All parsing problems are reported together; a null return makes the caller skip
        // validationCheck and the start of the task.
        if (errorString.Length > 0)
        {
            MessageBox.Show(
                "Bitte prüfen Sie Ihre Eingaben! :\r\nEs konnten nicht alle Felder fehlerfrei eingelesen werden!\r\n\r\n" +
                errorString, "Fehler");
            return null;
        }

        return obj;
    }

    /// <summary>
    /// Shows the stored result in order of preference: function, then vector, then scalar. A
    /// symbolic scalar result arrives here as resultFct, because the worker converts it, so the
    /// scalar branch shows only the remaining scalar results.
    /// </summary>
    private void buttonViewResult_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (this.questionForCancellation())
            {
                return;
            }

            if (this.mcObjForView == null)
            {
                return;
            }

            if (this.mcObjForView.resultFct != null)
            {
                var w = new MCWindowDefFctResultFunction(this.mcObjForView.resultFct.fctStr);
                w.ShowDialog();
            }
            else if (this.mcObjForView.resultVector != null)
            {
                var w = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList,
                                                  this.mcObjForView.resultVector);
                w.ShowDialog();
                // The matrix window is disposed right after its modal run; the two function-result
                // windows get no such call.
                w.Dispose();
            }
            else if (this.mcObjForView.resultScalar != null)
            {
                var w = new MCWindowDefFctResultFunction(
                                                         this.mcObjForView.resultScalar.getStringValue(MCOptions
                                                             .MCPrecision
                                                             .DISPLAY));
                w.ShowDialog();
            }
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    private void buttonNumericParameters_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (this.questionForCancellation())
            {
                return;
            }

            // The dialog receives mcIntParaForMethod itself, so changes made there reach the next
            // getDataItem without being copied back.
            var w = new MCWindowOpFctIntNumericParameters(this.mcIntParaForMethod);
            w.ShowDialog();
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    #endregion alle Operationen

    #region Thread-Fkt

    // ganzes Dialog-Fenster ein- und ausschalten
    // -------------------------------------------
    private void dialogIsEnabled(bool isEn)
    {
        // Locks the input controls and sets the wait cursor during a calculation. The command
        // buttons stay enabled, which is why their handlers guard with questionForCancellation.
        // The cancellation source is reset on both disabling and enabling, and the disabling call
        // comes right before StartNew takes MCTask.cancellationToken.
        this.groupBoxIntegralType.IsEnabled = isEn;
        this.comboBox_OmF.IsEnabled = isEn;
        this.comboBox_rt.IsEnabled = isEn;
        this.comboBox_t.IsEnabled = isEn;
        this.textBoxLowerBound.IsEnabled = isEn;
        this.textBoxUpperBound.IsEnabled = isEn;
        this.textBoxTarget.IsEnabled = isEn;
        this.checkBoxNumeric.IsEnabled = isEn;
        // start: Waiting-Cursor
        this.Cursor = isEn == true ? this.orgCursor : Cursors.Wait;
        // end: Waiting-Cursor

        MCTask.resetCtsAndToken();
    }

    // Thread abfragen und ggfs. abbrechen
    // ------------------------------------
    private bool questionForCancellation()
    {
        // Every handler that starts work, opens windows, changes the lists or closes the window
        // returns early when MCTask reports a running task for this dialog through this question.
        string questionString = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!" +
                                "\r\n\r\nSoll die Berechnung abgebrochen werden?";

        return MCTask.questionForCancellation(this.symbolicActionWorker_Task, questionString);
    }

    #endregion Thread-Fkt

    #region Symbolische-Button-Aktion

    /// <summary>
    /// Order matters: guard against a running task, build and check the request, hide the previous
    /// result, lock the dialog, then start the worker. The worker's Dispatcher callback unlocks the
    /// dialog again; the catch unlocks it directly when starting fails.
    /// </summary>
    private void buttonAction_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (this.questionForCancellation())
            {
                return;
            }

            var mcObjPassed = this.getDataItem();
            if (mcObjPassed == null || this.validationCheck(mcObjPassed) == false)
            {
                return;
            }

            this.labelEqualResult.Visibility = Visibility.Hidden;
            this.buttonViewResult.Visibility = Visibility.Hidden;
            this.labelEqualResult2.Visibility = Visibility.Hidden;
            this.labelViewResult.Visibility = Visibility.Hidden;

            this.dialogIsEnabled(false);

            // The worker runs off the UI thread with the request object; it reaches the UI only
            // through base.Dispatcher.Invoke at its end.
            this.symbolicActionWorker_Task = Task.Factory.StartNew(() =>
                                                                       symbolicActionWorker(mcObjPassed),
                                                                   MCTask.cancellationToken);
        }
        catch (Exception exc)
        {
            this.dialogIsEnabled(true);
            this.showStdExceptionMessage(exc);
        }
    }

    /// <summary>
    /// Ergebnisanzeige bearbeiten
    /// </summary>
    /// <param name="mcObj">Resultatobjekt</param>
    private void showSymbolicActionWorkerResult(MCSymbolicObjPassed mcObj)
    {
        // Runs on the UI thread with the worker's filled object. It unlocks the dialog first,
        // decides between success and failure, and on success shows and optionally stores the
        // result.
        try
        {
            this.dialogIsEnabled(true);

            // Per-component integration codes count as success when every one is NO_ERROR or
            // PARTIALLY_OR_COMPLETELY_NO_SOLUTION, and a null array counts as success. Example:
            // [NO_ERROR, PARTIALLY_OR_COMPLETELY_NO_SOLUTION, NO_ERROR] gives success true and
            // errorCount 1, so the result is kept with a warning.
            bool success = mcObj.rcIntegration == null ||
                           mcObj.rcIntegration.All(x => x == MCIntegration.MCIntegrationReturnCode.NO_ERROR ||
                                                        x == MCIntegration.MCIntegrationReturnCode
                                                                          .PARTIALLY_OR_COMPLETELY_NO_SOLUTION);
            int errorCount = mcObj.rcIntegration?.Count(x => x == MCIntegration.MCIntegrationReturnCode
                                                                          .PARTIALLY_OR_COMPLETELY_NO_SOLUTION) ?? 0;

            if (mcObj.rc == VACurveIntegration.VACurveIntError.NO_ERROR && success)
            {
                // The copy constructor shares every reference with mcObj, so the later renaming of
                // the result for storage is also seen by the view.
                this.mcObjForView = new MCSymbolicObjPassed(mcObj);
                // The inline value label is shown only for a definite scalar result with no
                // partial code; other results are reached through the view button alone.
                if (mcObj.mcIntPara.isBestimmt && mcObj.resultScalar != null && errorCount == 0)
                {
                    this.labelEqualResult2.Visibility = Visibility.Visible;
                    this.labelViewResult.Content =
                        mcObj.resultScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
                    this.labelViewResult.Visibility = Visibility.Visible;
                }

                this.labelEqualResult.Visibility = Visibility.Visible;
                this.buttonViewResult.Visibility = Visibility.Visible;

                // With partial codes the message depends on the result: an indefinite integral
                // keeps unsolved partial integrals, a scalar value is flagged as unreliable,
                // vector values are reset, and a function is flagged.
                if (errorCount > 0)
                {
                    string ss = "Berechnung kehrt mit Fehlercode zurück!\r\n\n" +
                                "Es ist bei der Berechnung der Return-Code [" +
                                MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION
                                             .ToString() + "] aufgetreten.\r\n\n";
                    string caption = "Unvollständiges Berechnungsergebnis!";
                    if (mcObj.isCompletelyUnbestimmt())
                    {
                        ss += "Die nicht gelösten Teile des Integrals stehen weiterhin als Teil-Integrale im Ergebnis!";
                        MessageBox.Show(ss, caption);
                    }
                    else if (mcObj.resultScalar != null)
                    {
                        ss += "Der \"Wert\" der symbolischen Integral-Berechnung konnte im (bestimmten) Integral "
                              + "nicht vollständig richtig berechnet werden!";
                        MessageBox.Show(ss, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else if (mcObj.resultVector != null)
                    {
                        // Every element of the result vector takes its numeric value from this
                        // single 0.0 scalar, matching the message about values set to 0.
                        MCScalar s = new MCScalar(0.0);

                        for (int r = 0; r < mcObj.resultVector.rows; r++)
                            for (int c = 0; c < mcObj.resultVector.columns; c++)
                            {
                                mcObj.resultVector.m[r, c].getNumericValueFrom(s);
                            }

                        ss += "Die \"Werte\" des Ergebnis-Vektors konnten im (bestimmten) Integral "
                              + "der symbolischen Berechnung nicht vollständig richtig berechnet werden. "
                              + "Sie wurden wieder einheitlich auf 0 gesetzt! "
                              + "In der Ansicht können ggf. die Werte mit \"übernehmen\" numerisch ermittelt werden.";
                        MessageBox.Show(ss, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else if (mcObj.resultFct != null)
                    {
                        ss += "Der \"Wert\" der Ergebnis-Funktion konnte im (bestimmten) Integral "
                              + "der symbolischen Berechnung nicht vollständig richtig berechnet werden.";
                        MessageBox.Show(ss, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }

                // The result is stored only with a non-empty target name, with the function
                // preferred over the scalar over the vector. A scalar with partial codes is not
                // stored. Since the worker turns symbolic scalars into resultFct, those are stored
                // as functions.
                if (mcObj.targetName.Length > 0)
                {
                    MCVarious.MCReg? reg = null;

                    if (mcObj.resultFct != null)
                    {
                        mcObj.resultFct.name = mcObj.targetName;
                        if (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList,
                                                      mcObj.resultFct))
                        {
                            reg = MCVarious.placeMCFctInList(this.localScalarList, this.localMatList,
                                                             this.localFctList, mcObj.resultFct);
                        }
                    }
                    else if (mcObj.resultScalar != null && errorCount == 0)
                    {
                        mcObj.resultScalar.name = mcObj.targetName;
                        if (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList,
                                                      mcObj.resultScalar))
                        {
                            reg = MCVarious.placeMCScalarInList(this.localScalarList, this.localMatList,
                                                                this.localFctList, mcObj.resultScalar);
                        }
                    }
                    else if (mcObj.resultVector != null)
                    {
                        mcObj.resultVector.name = mcObj.targetName;
                        if (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList,
                                                      mcObj.resultVector))
                        {
                            reg = MCVarious.placeMCMatInList(this.localScalarList, this.localMatList,
                                                             this.localFctList, mcObj.resultVector);
                        }
                    }

                    // Storing a scalar can change the list that feeds the t combo, so it is
                    // rebuilt; the current parameter stays selected by name.
                    if (reg?.scalarListChanged == true)
                    {
                        this.updateComboBox_t();
                    }
                }
            }
            else
            {
                // Failure clears the view result, and the specific return codes are checked before
                // the generic cases. NO_ERROR with failed components lists every component code,
                // and a failure without exception text shows only the code. Any other code shows
                // the exception text, in one of two wordings depending on whether the code is
                // EXCEPTION.
                this.mcObjForView = null;

                if (mcObj.rc == VACurveIntegration.VACurveIntError.CANCELLED_BY_USER)
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n" + "[rc=" + mcObj.rc.ToString() + "]",
                                    "Fehler aufgetreten!");
                }
                else if (mcObj.rc == VACurveIntegration.VACurveIntError.COORDSYS_NOT_KARTESIAN_ERROR)
                {
                    string ss =
                        "Das Skalarfeld oder das Vektorfeld muss kartesisch definiert sein! Mit diesem Koordinatensystem " +
                        "lässt sich das ausgewählte Kurven-Integral nicht berechnen! " +
                        "(siehe auch Hinweis in der Hilfe).";
                    MessageBox.Show(
                                    "Berechnung kehrt mit Fehlercode zurück!\r\n" + "[rc=" + mcObj.rc.ToString() +
                                    "]\r\n\n" + ss, "Fehler aufgetreten!");
                }
                else if (mcObj.rc == VACurveIntegration.VACurveIntError.COORDSYS_PARAMETER_NOSCALAR_ERROR)
                {
                    string ss =
                        "Mindestens einer der Parameter 'x', 'y' oder 'z' des kartesischen Koordinatensytems ist nicht " +
                        "als Skalar eingetragen!";
                    MessageBox.Show(
                                    "Berechnung kehrt mit Fehlercode zurück!\r\n" + "[rc=" + mcObj.rc.ToString() +
                                    "]\r\n\n" + ss, "Fehler aufgetreten!");
                }
                else if (mcObj.rc == VACurveIntegration.VACurveIntError.CURVE_INTEGRATION_COORDSYSDEF_ERROR)
                {
                    string ss =
                        "Diese Definition des Kurvenvektors lässt eine Integration nicht zu! Mindestens " +
                        "eine Parameterdefinition ist eine Funktion von sich selbst!";
                    MessageBox.Show(
                                    "Berechnung kehrt mit Fehlercode zurück!\r\n" + "[rc=" + mcObj.rc.ToString() +
                                    "]\r\n\n" + ss, "Fehler aufgetreten!");
                }
                else if (mcObj.rc == VACurveIntegration.VACurveIntError.ERROR_IN_CALCULATION_OF_DRDT)
                {
                    string ss = "Fehler in der Berechnung des Tangentenvektors dr/dt!";
                    MessageBox.Show(
                                    "Berechnung kehrt mit Fehlercode zurück!\r\n" + "[rc=" + mcObj.rc.ToString() +
                                    "]\r\n\n" + ss, "Fehler aufgetreten!");
                }
                else if (mcObj.rc == VACurveIntegration.VACurveIntError.NO_ERROR && success == false)
                {
                    string ss = "Fehler\r\n";
                    // When rcIntegration is null the lifted comparison is false and the loop does
                    // not run. Example: two codes print two tab-indented lines and the plural "in
                    // den Komponenten" wording below.
                    for (int n = 0; n < mcObj.rcIntegration?.Length; n++)
                    {
                        ss += "\t[" + mcObj.rcIntegration[n] + "]\r\n";
                    }

                    ss += (mcObj.rcIntegration?.Length > 1 ? "\r\nin den Komponenten " : "\r\nin ")
                          + "der symbolischen Berechnung des bestimmten Integrals!";

                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\n" + ss, "Fehler aufgetreten!");
                }
                else if (mcObj.excStr.Length == 0)
                {
                    MessageBox.Show("Berechnung [" + mcObj.vaIntegralType.ToString() + "] kehrt mit Fehlercode zurück!\r\n" +
                                    "[ rc = " + mcObj.rc.ToString() + "]", "Fehler aufgetreten!");
                }
                else if (mcObj.rc != VACurveIntegration.VACurveIntError.EXCEPTION)
                {
                    MessageBox.Show("Exception mit Fehler [rc=" + mcObj.rc.ToString() +
                                    "] aufgetreten!\r\n\n" + mcObj.excStr, "Fehler");
                }
                else
                {
                    MessageBox.Show("Exception [rc=" + mcObj.rc.ToString() + "] aufgetreten!\r\n\n" + mcObj.excStr,
                                    "Fehler");
                }
            }
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    /// <summary>
    /// Funktion ist Task fähig - sollte daher von der UI-Ebene AUSGELAGERT werden
    /// </summary>
    /// <param name="obj_para">Zu verarbeitender Datensatz</param>
    private void symbolicActionWorker(object obj_para)
    {
        // Runs on a pool thread. It maps the integral kind to its calculation and result slot:
        // OM_DS, DS and F_DR fill resultScalar; OM_DR, F_X_DR and F_DS fill resultVector. Every
        // path, including exceptions, ends in the Dispatcher call.
        MCSymbolicObjPassed mcObj = (MCSymbolicObjPassed) obj_para;

        try
        {
            // The simplifier works on the dialog's local lists, the same instances the UI thread
            // reads, so it sees the definitions made in this dialog.
            MCExpressionSimplify mcSimp =
                new MCExpressionSimplify(this.localScalarList, this.localMatList, this.localFctList);

            // rc starts at NO_ERROR, so only the selected calculation, the UNDEF fallback or the
            // catch below can change it.
            mcObj.rc = VACurveIntegration.VACurveIntError.NO_ERROR;

            switch (mcObj.vaIntegralType)
            {
                case VACurveIntegration.VAIntegral_Type.OM_DS:
                    mcObj.rc = VACurveIntegration.calc_Int_Omds(mcObj.Om, mcObj.vaSpaceCurve, mcObj.mcIntPara,
                                                                out mcObj.resultScalar, mcSimp, out mcObj.rcIntegration);
                    break;
                case VACurveIntegration.VAIntegral_Type.OM_DR:
                    mcObj.rc = VACurveIntegration.calc_Int_Omdr(mcObj.Om, mcObj.vaSpaceCurve, mcObj.mcIntPara,
                                                                out mcObj.resultVector, mcSimp,
                                                                out mcObj.rcIntegration);
                    break;
                case VACurveIntegration.VAIntegral_Type.DS:
                    mcObj.rc = VACurveIntegration.calc_Int_ds(mcObj.vaSpaceCurve, mcObj.mcIntPara,
                                                              out mcObj.resultScalar, mcSimp, out mcObj.rcIntegration);
                    break;
                case VACurveIntegration.VAIntegral_Type.F_DR:
                    mcObj.rc = VACurveIntegration.calc_Int_Fdr(mcObj.F, mcObj.vaSpaceCurve, mcObj.mcIntPara,
                                                               out mcObj.resultScalar, mcSimp, out mcObj.rcIntegration);
                    break;
                case VACurveIntegration.VAIntegral_Type.F_X_DR:
                    mcObj.rc = VACurveIntegration.calc_Int_Fxdr(mcObj.F, mcObj.vaSpaceCurve, mcObj.mcIntPara,
                                                                out mcObj.resultVector, mcSimp, out mcObj.rcIntegration);
                    break;
                case VACurveIntegration.VAIntegral_Type.F_DS:
                    mcObj.rc = VACurveIntegration.calc_Int_Fds(mcObj.F, mcObj.vaSpaceCurve, mcObj.mcIntPara,
                                                               out mcObj.resultVector, mcSimp, out mcObj.rcIntegration);
                    break;
                // UNDEF is rejected by validationCheck before a run starts, so this case is left
                // only as a fallback that sets ERROR_UNDEFINED_METHOD.
                case VACurveIntegration.VAIntegral_Type.UNDEF:
                default:
                    mcObj.rc = VACurveIntegration.VACurveIntError.ERROR_UNDEFINED_METHOD;
                    break;
            }

            // A symbolic scalar result is also wrapped as an unnamed function built from its
            // HIGH-precision text, so viewing and storing take the function path.
            if (mcObj.resultScalar?.isSymbolic() ?? false)
            {
                mcObj.resultFct = new MCFct(string.Empty, mcObj.resultScalar.getStringValue(MCOptions.MCPrecision.HIGH));
            }
        }
        catch (Exception exc)
        {
            // Exceptions are turned into return codes by casting MCTask's task codes to the
            // curve-integral error type, and the message text goes into excStr for the result
            // dialog.
            if (MCTask.isOperationCanceledException(exc))
            {
                mcObj.rc = (VACurveIntegration.VACurveIntError) MCTask.TaskReturnCodes.ERROR_CANCELLED;
            }
            else
            {
                mcObj.rc = (VACurveIntegration.VACurveIntError) MCTask.TaskReturnCodes.ERROR_EXCEPTION;
            }

            mcObj.excStr = exc.Message;
        }

        // Invoke blocks the worker until the UI handler has finished, and it runs after the catch
        // too, so the dialog is always unlocked again.
        base.Dispatcher.Invoke(new showSymbolicActionWorkerResultDelegate(showSymbolicActionWorkerResult), mcObj);
    }

    /// <summary>
    /// Delegate type used to hand the filled request object back to the UI thread.
    /// </summary>
    private delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);

    /// <summary>
    /// Klasse zum Datentransfer vom Arbeitsthread (symbolisches Berechnen) in die 'ui-Ebene'
    /// </summary>
    private class MCSymbolicObjPassed
    {
        /// <summary>
        /// Om and F hold the selected field references; only the one matching vaIntegralType is
        /// read by the worker.
        /// </summary>
        public VAScalarField? Om;
        public VAVectorField? F;
        public VASpaceCurve? vaSpaceCurve;
        /// <summary>
        /// Set to null! here and always assigned by getDataItem before use; isCompletelyUnbestimmt
        /// depends on it.
        /// </summary>
        public MCIntegrationParameters mcIntPara;
        public VACurveIntegration.VAIntegral_Type vaIntegralType;
        /// <summary>
        /// Overall outcome of the curve integration, starting at UNDEF until the worker sets it;
        /// rcIntegration holds the per-component codes when the calculation returns them.
        /// </summary>
        public VACurveIntegration.VACurveIntError rc;
        public MCIntegration.MCIntegrationReturnCode[]? rcIntegration;
        public string excStr;

        public bool numeric;

        /// <summary>
        /// Only the slot that fits the chosen integral kind is filled, plus resultFct when the
        /// scalar is symbolic; the others stay null.
        /// </summary>
        public MCFct resultFct;
        public MCScalar resultScalar;
        public MCMat resultVector;

        /// <summary>
        /// An empty target name means the result is shown but not stored.
        /// </summary>
        public string targetName;

        public MCSymbolicObjPassed()
        {
            this.Om = null;
            this.F = null;
            this.vaSpaceCurve = null;
            this.mcIntPara = null!;
            this.vaIntegralType = VACurveIntegration.VAIntegral_Type.UNDEF;
            this.rc = VACurveIntegration.VACurveIntError.UNDEF;
            this.rcIntegration = null;
            this.excStr = string.Empty;
            this.numeric = false;
            this.resultFct = null!;
            this.resultScalar = null!;
            this.resultVector = null!;
            this.targetName = string.Empty;
        }

        /// <summary>
        /// Shallow copy: the new object shares every reference with org, including the results and
        /// the parameter object.
        /// </summary>
        public MCSymbolicObjPassed(MCSymbolicObjPassed org)
        {
            this.Om = org.Om;
            this.F = org.F;
            this.vaSpaceCurve = org.vaSpaceCurve;
            this.mcIntPara = org.mcIntPara;
            this.vaIntegralType = org.vaIntegralType;
            this.rc = org.rc;
            this.rcIntegration = org.rcIntegration;
            this.excStr = org.excStr;
            this.numeric = org.numeric;
            this.resultFct = org.resultFct;
            this.resultScalar = org.resultScalar;
            this.resultVector = org.resultVector;
            this.targetName = org.targetName;
        }

        public bool isCompletelyUnbestimmt()
        {
            // True for an indefinite integral, that is when getDataItem found no bounds for a
            // symbolic run.
            return !this.mcIntPara.isBestimmt;
        }
    }

    #endregion Symbolische-Button-Aktion

    #region OK-, Abbruch- und Uebernahme-Button

    /// <summary>
    /// Replaces the contents of the caller's lists with getCopy results of the local lists while
    /// the dialog stays open, so later local edits do not alter what was applied. It also marks the
    /// data as changed.
    /// </summary>
    private void buttonApply_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (this.questionForCancellation())
            {
                return;
            }

            this.pOrgFctList.Clear();
            this.pOrgMatList.Clear();
            this.pOrgScalarList.Clear();
            this.pOrgVAList.Clear();

            foreach (MCFct f in this.localFctList)
            {
                this.pOrgFctList.Add(f.getCopy());
            }

            foreach (MCMat m in this.localMatList)
            {
                this.pOrgMatList.Add(m.getCopy());
            }

            foreach (MCScalar s in this.localScalarList)
            {
                this.pOrgScalarList.Add(s.getCopy());
            }

            foreach (VAElement v in this.localVAList)
            {
                this.pOrgVAList.Add(v.getCopy());
            }

            this.dialogDataChanged = true;
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    /// <summary>
    /// Discards the working lists and closes; the caller's lists keep whatever the last Apply put
    /// there, if any.
    /// </summary>
    private void buttonCancel_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (this.questionForCancellation())
            {
                return;
            }

            this.localFctList.Clear();
            this.localMatList.Clear();
            this.localScalarList.Clear();
            this.localVAList.Clear();

            this.Close();
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    /// <summary>
    /// Unlike Apply, the local objects themselves are added to the caller's lists. Clearing the
    /// local lists afterwards only empties the dialog's own List instances, so the caller keeps the
    /// objects. Setting DialogResult to true is what tells the caller the dialog was accepted.
    /// </summary>
    private void buttonOk_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (this.questionForCancellation())
            {
                return;
            }

            this.pOrgFctList.Clear();
            this.pOrgMatList.Clear();
            this.pOrgScalarList.Clear();
            this.pOrgVAList.Clear();

            foreach (MCFct f in this.localFctList)
            {
                this.pOrgFctList.Add(f);
            }

            foreach (MCMat m in this.localMatList)
            {
                this.pOrgMatList.Add(m);
            }

            foreach (MCScalar s in this.localScalarList)
            {
                this.pOrgScalarList.Add(s);
            }

            foreach (VAElement v in this.localVAList)
            {
                this.pOrgVAList.Add(v);
            }

            this.localFctList.Clear();
            this.localMatList.Clear();
            this.localScalarList.Clear();
            this.localVAList.Clear();

            this.DialogResult = true;
            this.Close();
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    #endregion OK-, Abbruch- und Uebernahme-Button

    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.F1)
        {
            // F1 opens the help file at the keyword index entry for curve integrals.
            System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm",
                                               System.Windows.Forms.HelpNavigator.KeywordIndex, "Kurvenintegrale");
            return;
        }

        if (e.Key == Key.Enter)
        {
            // Enter runs the Cancel handler with a null event argument, which that handler never
            // reads.
            buttonCancel_Click(sender, null);
        }
    }

    // überschreiben des Close-Ereignisses
    // ------------------------------------
    private void Window_Closing(object? sender, CancelEventArgs e)
    {
        try
        {
            // Closing is refused while a calculation runs and questionForCancellation answers
            // true.
            if (this.questionForCancellation())
            {
                e.Cancel = true;
                return;
            }

            // After an Apply this reports success to the caller, whichever way the window is
            // closed.
            if (this.dialogDataChanged)
            {
                this.DialogResult = true;
            }
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }
}
