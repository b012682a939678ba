/*
 * A WPF dialog that applies one of five nabla operations to a field chosen from the caller's
 * vector-analysis elements: gradient or Laplacian of a scalar field, or divergence, rot or
 * Laplacian of a vector field. The constructor copies the caller's scalar, matrix, function and
 * field lists into local lists, and the combo boxes, the definition sub-dialogs and the
 * computation all read and change only these copies. The action button collects the choice in
 * getDataItem and checks it in validationCheck. It then disables the inputs and runs
 * symbolicActionWorker on a task, whose result comes back through the dispatcher to
 * showSymbolicActionWorkerResult to be shown and, if a target name is set, stored in the local
 * field list. Almost every handler first calls questionForCancellation and stops while that task
 * still runs. OK hands the local objects to the caller's lists, Apply copies them there and keeps
 * the dialog open, and Cancel discards them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using static MCAnalysis.MCExpression;
using static MCAnalysis.VANabla;
using static System.Windows.Forms.Help;


namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowVAOpBasicNabla.xaml
    /// </summary>

    #region Interface
    public partial class MCWindowVAOpBasicNabla : Window
    {
        #region private class - Types

        /// <summary>
        /// Carries one request and its result between the UI thread and the worker task: the input
        /// field and operation go in, and rc, excStr and resultOm or resultF come back.
        /// </summary>
        private class MCSymbolicObjPassed
        {
            /// <summary>
            /// Starts with no field, an undefined operation and an undefined return code, so an
            /// object that getDataItem never fills in fails validationCheck.
            /// </summary>
            public MCSymbolicObjPassed()
            {
                Om = null;
                F = null;
                vaNablaType = VANabla.VANabla_Type.UNDEF;
                rc = VANabla.VANablaError.UNDEF;
                excStr = string.Empty;
                //
                numeric = false;
                resultOm = null;
                resultF = null;
                targetName = string.Empty;
            }

            /// <summary>
            /// Copies the input, the results and the target name, but resets rc and excStr. The
            /// result fields are shared references, not clones, so a later change to a result's
            /// name is also visible through the copy.
            /// </summary>
            public MCSymbolicObjPassed(MCSymbolicObjPassed org)
            {
                Om = org.Om;
                F = org.F;
                vaNablaType = org.vaNablaType;
                rc = VANabla.VANablaError.UNDEF;
                excStr = string.Empty;
                //
                numeric = org.numeric;
                resultOm = org.resultOm;
                resultF = org.resultF;
                targetName = org.targetName;
            }
            //
            public VAScalarField? Om;
            /// <summary>
            /// getDataItem sets only one of Om and F, matching vaNablaType; the other stays null.
            /// </summary>
            public VAVectorField? F;
            public VANabla.VANabla_Type vaNablaType;
            public VANabla.VANablaError rc;
            public string excStr;
            public bool numeric;
            /// <summary>
            /// Each operation fills exactly one result: div F and Laplacian of Om fill resultOm,
            /// while grad Om, rot F and Laplacian of F fill resultF.
            /// </summary>
            public VAScalarField? resultOm;
            public VAVectorField? resultF;
            /// <summary>
            /// Empty means the result is only shown, not stored in the local field list.
            /// </summary>
            public string targetName;
        }
        #endregion

        #region private Data

        /// <summary>
        /// The caller's lists. They are left untouched until OK or Apply writes the local state
        /// back into them.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        private List<VAElement> pOrgVAList;
        //
        private List<MCScalar> localScalarList;
        /// <summary>
        /// Working copies that the combo boxes, the sub-dialogs and the worker task all operate on.
        /// </summary>
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        private List<VAElement> localVAList;
        //
        private Boolean dialogDataChanged;
        private MCOptions? mcOpt;
        //
        private Task? symbolicActionWorker_Task;
        /// <summary>
		/// Klassenobjekt für Datenübergabe anzuzeigende Funktion
		/// </summary>
		private MCSymbolicObjPassed? mcObjForView;
        //
        private Cursor orgCursor;
        #endregion

        #region Constructor

        /// <summary>
        /// Konstruktor für Fenster
        /// </summary>
        public MCWindowVAOpBasicNabla(List<MCScalar>? pOSL, List<MCMat>? pOML, List<MCFct>? pOFL, List<VAElement>? pOVAL)
        {
            // Builds the working copies and fills the field combo boxes. It also picks a default
            // operation: grad Ω if any usable scalar field exists, otherwise div F if any usable
            // vector field exists, otherwise grad Ω anyway.
            InitializeComponent();
            //
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);
            //
            symbolicActionWorker_Task = null;
            //
            this.orgCursor = this.Cursor;
            this.mcOpt = MCOptions.getMainOptionElement();
            //
            this.pOrgScalarList = pOSL;
            this.pOrgMatList = pOML;
            this.pOrgFctList = pOFL;
            this.pOrgVAList = pOVAL;
            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();
            this.localVAList = new List<VAElement>();
            //
            this.dialogDataChanged = false;
            this.mcObjForView = null;
            //
            this.textBoxTarget.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxTarget.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            // Default name under which a successful result is stored; clearing the box leaves
            // results unsaved.
            this.textBoxTarget.Text = "D_Nabla";
            //
            if (this.pOrgScalarList != null)
            {
                // Each element is copied with getCopy, so editing here does not reach the caller's
                // objects before OK or Apply. A null list simply gives an empty local list.
                foreach (MCScalar scl in this.pOrgScalarList)
                {
                    this.localScalarList.Add(scl.getCopy());
                }
            }
            if (this.pOrgFctList != null)
            {
                foreach (MCFct fct in this.pOrgFctList)
                {
                    this.localFctList.Add(fct.getCopy());
                }
            }
            if (this.pOrgMatList != null)
            {
                foreach (MCMat mat in this.pOrgMatList)
                {
                    this.localMatList.Add(mat.getCopy());
                }
            }
            if (this.pOrgVAList != null)
            {
                foreach (VAElement va in this.pOrgVAList)
                {
                    this.localVAList.Add(va.getCopy());
                }
            }
            //
            this.radioButton_grad_Om.Content = "grad Ω";
            this.radioButton_lap_Om.Content = "Δ Ω";
            this.radioButton_div_F.Content = "div F";
            this.radioButton_rot_F.Content = "rot F";
            this.radioButton_lap_F.Content = "Δ F";
            //
            updateComboBoxen_Om();
            updateComboBoxen_F();
            if (this.comboBox_grad_Om.Items.Count > 0)
            {
                this.comboBox_grad_Om.SelectedIndex = 0;
            }
            if (this.comboBox_lap_Om.Items.Count > 0)
            {
                this.comboBox_lap_Om.SelectedIndex = 0;
            }
            if (this.comboBox_div_F.Items.Count > 0)
            {
                this.comboBox_div_F.SelectedIndex = 0;
            }
            if (this.comboBox_rot_F.Items.Count > 0)
            {
                this.comboBox_rot_F.SelectedIndex = 0;
            }
            if (this.comboBox_lap_F.Items.Count > 0)
            {
                this.comboBox_lap_F.SelectedIndex = 0;
            }
            //
            if (this.comboBox_grad_Om.Items.Count > 0)
            {
                // Only the grad and div counts are checked. With no scalar fields but some vector
                // fields, div F becomes the default, for example.
                this.radioButton_grad_Om.IsChecked = true;
            }
            else if (this.comboBox_div_F.Items.Count > 0)
            {
                this.radioButton_div_F.IsChecked = true;
            }
            else
            {
                this.radioButton_grad_Om.IsChecked = true;
            }
            //
            this.labelEqualResult.Visibility = Visibility.Hidden;
            // The result controls stay hidden until a computation succeeds.
            this.buttonViewResult.Visibility = Visibility.Hidden;
            this.labelViewResult.Visibility = Visibility.Hidden;
        }
        #endregion

        #region private Methods

        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Rebuilds both scalar-field boxes from the local list and keeps the previous selection by
        /// name. A field shows up only when neither it nor its coordinate system is marked as a
        /// draft.
        /// </summary>
        private void updateComboBoxen_Om()
        {
            String? grad_Om = this.comboBox_grad_Om.SelectedItem?.ToString();
            String? lap_Om = this.comboBox_lap_Om.SelectedItem?.ToString();
            this.comboBox_grad_Om.Items.Clear();
            this.comboBox_lap_Om.Items.Clear();
            //
            foreach (VAElement va in this.localVAList)
            {
                if (va.isScalarField() == true && va.isDraft == false)
                {
                    // A field without a coordinate system yields null here, and null is not equal
                    // to false, so such a field is left out.
                    if (((VAScalarField)va).vaCoordSys?.isDraft == false)
                    {
                        this.comboBox_grad_Om.Items.Add(va.name);
                        this.comboBox_lap_Om.Items.Add(va.name);
                    }
                }
            }
            //
            this.comboBox_grad_Om.SelectedItem = grad_Om;
            // Items are plain name strings, so the old name reselects the matching entry. A name
            // that is no longer listed cannot be selected again.
            this.comboBox_lap_Om.SelectedItem = lap_Om;
        }
        /// <summary>
        /// Vector-field counterpart of updateComboBoxen_Om. It fills the div, rot and Laplacian
        /// boxes with the same non-draft names and restores each box's selection.
        /// </summary>
        private void updateComboBoxen_F()
        {
            String? div_F = this.comboBox_div_F.SelectedItem?.ToString();
            String? rot_F = this.comboBox_rot_F.SelectedItem?.ToString();
            String? lap_F = this.comboBox_lap_F.SelectedItem?.ToString();
            this.comboBox_div_F.Items.Clear();
            this.comboBox_rot_F.Items.Clear();
            this.comboBox_lap_F.Items.Clear();
            //
            foreach (VAElement va in this.localVAList)
            {
                if (va.isVectorField() == true && va.isDraft == false)
                {
                    if (((VAVectorField)va).vaCoordSys?.isDraft == false)
                    {
                        this.comboBox_div_F.Items.Add(va.name);
                        this.comboBox_rot_F.Items.Add(va.name);
                        this.comboBox_lap_F.Items.Add(va.name);
                    }
                }
            }
            //
            this.comboBox_div_F.SelectedItem = div_F;
            this.comboBox_rot_F.SelectedItem = rot_F;
            this.comboBox_lap_F.SelectedItem = lap_F;
        }
        #endregion

        #region private Events


        /// <summary>
        /// Shows the coordinate-system label of the selected scalar field. This and the four
        /// handlers below are also called with null arguments only to refresh their labels after
        /// the lists change.
        /// </summary>
        private void ComboBox_grad_Om_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                String name = this.comboBox_grad_Om.SelectedItem?.ToString() ?? string.Empty;
                // The lookup matches by exact name and by kind, so a vector field with the same
                // name is not found. No selection gives an empty name and an empty label.
                VAScalarField? fieldOb = (VAScalarField?)this.localVAList.Find(x => x.isScalarField() && string.Compare(x.name, name) == 0);
                this.label_grad_Om_CoordSys.Content = (fieldOb != null) ? fieldOb.vaCoordSys.label : string.Empty;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private void ComboBox_div_F_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                String name = this.comboBox_div_F.SelectedItem?.ToString() ?? string.Empty;
                VAVectorField? fieldOb = (VAVectorField?)this.localVAList.Find(x => x.isVectorField() && string.Compare(x.name, name) == 0);
                this.label_div_F_CoordSys.Content = (fieldOb != null) ? fieldOb.vaCoordSys.label : string.Empty;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private void ComboBox_rot_F_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                String name = this.comboBox_rot_F.SelectedItem?.ToString() ?? string.Empty;
                VAVectorField? fieldOb = (VAVectorField?)this.localVAList.Find(x => x.isVectorField() && string.Compare(x.name, name) == 0);
                this.label_rot_F_CoordSys.Content = (fieldOb != null) ? fieldOb.vaCoordSys.label : string.Empty;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private void ComboBox_lap_Om_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                String name = this.comboBox_lap_Om.SelectedItem?.ToString() ?? string.Empty;
                VAScalarField? fieldOb = (VAScalarField?)this.localVAList.Find(x => x.isScalarField() && string.Compare(x.name, name) == 0);
                this.label_lap_Om_CoordSys.Content = (fieldOb != null) ? fieldOb.vaCoordSys.label : string.Empty;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private void ComboBox_lap_F_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                String name = this.comboBox_lap_F.SelectedItem?.ToString() ?? string.Empty;
                VAVectorField? fieldOb = (VAVectorField?)this.localVAList.Find(x => x.isVectorField() && string.Compare(x.name, name) == 0);
                this.label_lap_F_CoordSys.Content = (fieldOb != null) ? fieldOb.vaCoordSys.label : string.Empty;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Shared by all five boxes. A double click opens the definition dialog for the chosen
        /// field, working on the local lists, so edits made there land in the working copies.
        /// </summary>
        private void ComboBox_AllOps_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                Window? winOb = null;
                // Text is used, so the dialog opens for whatever name the box currently shows.
                String chosenName = ((ComboBox)sender).Text;
                if (sender == this.comboBox_grad_Om || sender == this.comboBox_lap_Om)
                {
                    winOb = new MCWindowVADefScalarField(this.localScalarList, this.localMatList, this.localFctList, this.localVAList, chosenName, null);
                }
                else if (sender == this.comboBox_div_F || sender == this.comboBox_rot_F || sender == this.comboBox_lap_F)
                {
                    winOb = new MCWindowVADefVectorField(this.localScalarList, this.localMatList, this.localFctList, this.localVAList, chosenName, null);
                }
                if (winOb != null)
                {
                    // Only a confirmed sub-dialog triggers a refresh. Both kinds of boxes are
                    // rebuilt and relabelled because that dialog receives the whole local field
                    // list.
                    if (winOb.ShowDialog() == true)
                    {
                        this.updateComboBoxen_Om();
                        this.ComboBox_grad_Om_SelectionChanged(null, null);
                        this.ComboBox_lap_Om_SelectionChanged(null, null);
                        //
                        this.updateComboBoxen_F();
                        this.ComboBox_div_F_SelectionChanged(null, null);
                        this.ComboBox_rot_F_SelectionChanged(null, null);
                        this.ComboBox_lap_F_SelectionChanged(null, null);
                    }
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Changing the target name drops the remembered result, so the view button does nothing
        /// until the next successful run.
        /// </summary>
        private void TextBoxTarget_TextInput(object sender, TextCompositionEventArgs e)
        {
            this.mcObjForView = null;                           // ungültig machen
        }


        /// <summary>
        /// Collects every problem into one text and shows it in a single message box. It returns
        /// false if anything was found, and the action then does not start.
        /// </summary>
        private bool validationCheck(MCSymbolicObjPassed mcObj)
        {
            bool isReady = true;
            String chkStr = String.Empty;
            // The name check runs only for a non-empty target. isValidName gets chkStr by ref so
            // it can add its own complaint to the collected text.
            if (mcObj.targetName.Length > 0)
            {
                isValidName(mcObj.targetName, ref chkStr);
            }
            //
            if (mcObj.vaNablaType == VANabla.VANabla_Type.UNDEF)
            {
                chkStr += "- Es ist keine Differentialoperation ausgewählt.\r\n";
            }
            //
            if (mcObj.Om == null && mcObj.F == null)
            {
                chkStr += "- Es ist weder ein Skalarfeld noch ein Vektorfeld zur Differentialoperation ausgewählt.\r\n";
            }
            // These checks only look at a field that is present. A missing field was already
            // reported by the check above.
            if (mcObj.Om != null && mcObj.Om.mcScalar == null)
            {
                chkStr += "- Das Skalarfeld enthält keine Daten (keine Funktion).\r\n";
            }
            if (mcObj.Om != null && mcObj.Om.vaCoordSys == null)
            {
                chkStr += "- Das Skalarfeld enthält keine Daten eines Koordinatensystems.\r\n";
            }
            if (mcObj.F != null && mcObj.F.v_uvw == null)
            {
                chkStr += "- Das Vektorfeld enthält keine Daten (keinen Vektor).\r\n";
            }
            if (mcObj.F != null && mcObj.F.vaCoordSys == null)
            {
                chkStr += "- Das Vektorfeld enthält keine Daten zum Koordinatensystems.\r\n";
            }
            //
            if (chkStr.Length > 0)
            {
                // Any collected text at all counts as an error, including text added by
                // isValidName.
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + chkStr, "Fehler");
                isReady = false;
            }
            //
            return isReady;
        }

        /// <summary>
        /// Turns the checked radio button and its combo box into a request object. It returns null
        /// when no operation is checked. A name that matches no field of the right kind leaves Om
        /// or F null, which validationCheck then reports.
        /// </summary>
        private MCSymbolicObjPassed? getDataItem()
        {

            MCSymbolicObjPassed mcOb = new MCSymbolicObjPassed();

            // The if chain stops at the first checked button, so at most one operation is chosen.
            if (this.radioButton_grad_Om.IsChecked == true)
            {
                mcOb.vaNablaType = VANabla.VANabla_Type.GRAD_OM;
                String name = this.comboBox_grad_Om.Text;
                mcOb.Om = (VAScalarField?)this.localVAList.Find(x => x.isScalarField() && string.Compare(x.name, name) == 0);
            }
            else if (this.radioButton_div_F.IsChecked == true)
            {
                mcOb.vaNablaType = VANabla.VANabla_Type.DIV_F;
                String name = this.comboBox_div_F.Text;
                mcOb.F = (VAVectorField?)this.localVAList.Find(x => x.isVectorField() && string.Compare(x.name, name) == 0);
            }
            else if (this.radioButton_rot_F.IsChecked == true)
            {
                mcOb.vaNablaType = VANabla.VANabla_Type.ROT_F;
                String name = this.comboBox_rot_F.Text;
                mcOb.F = (VAVectorField?)this.localVAList.Find(x => x.isVectorField() && string.Compare(x.name, name) == 0);
            }
            else if (this.radioButton_lap_Om.IsChecked == true)
            {
                mcOb.vaNablaType = VANabla.VANabla_Type.LAP_OM;
                String name = this.comboBox_lap_Om.Text;
                mcOb.Om = (VAScalarField?)this.localVAList.Find(x => x.isScalarField() && string.Compare(x.name, name) == 0);
            }
            else if (this.radioButton_lap_F.IsChecked == true)
            {
                mcOb.vaNablaType = VANabla.VANabla_Type.LAP_F;
                String name = this.comboBox_lap_F.Text;
                mcOb.F = (VAVectorField?)this.localVAList.Find(x => x.isVectorField() && string.Compare(x.name, name) == 0);
            }
            else
            {
                return null;
            }
            //
            mcOb.Om?.vaCoordSys.registerScalars(this.localScalarList, this.localMatList, this.localFctList);
            // The local lists go to the field's coordinate system before the worker builds its
            // evaluators from those same lists.
            mcOb.F?.vaCoordSys.registerScalars(this.localScalarList, this.localMatList, this.localFctList);
            //
            mcOb.targetName = this.textBoxTarget.Text;
            //
            mcOb.numeric = this.checkBoxNumeric.IsChecked == true;
            // The numeric flag later decides whether the worker uses a simplifier.
            return mcOb;
        }
        /// <summary>
        /// Opens the remembered result in the matching definition dialog. With a name, the dialog
        /// opens by that name, so it shows the entry stored in the local list. Without a name, the
        /// result object itself is passed in.
        /// </summary>
        private void buttonViewResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                if (this.mcObjForView == null)
                {
                    return;
                }
                //
                if (this.mcObjForView.resultOm != null)
                {
                    Window w;
                    // The name set in showSymbolicActionWorkerResult is visible here because
                    // mcObjForView shares the result object.
                    if (this.mcObjForView.resultOm.name.Length > 0)
                    {
                        w = new MCWindowVADefScalarField(this.localScalarList, this.localMatList, this.localFctList, this.localVAList, this.mcObjForView.resultOm.name, null);
                    }
                    else
                    {
                        w = new MCWindowVADefScalarField(this.localScalarList, this.localMatList, this.localFctList, this.localVAList, string.Empty, this.mcObjForView.resultOm);
                    }
                    w.ShowDialog();
                }
                else if (this.mcObjForView.resultF != null)
                {
                    Window w;
                    if (this.mcObjForView.resultF.name.Length > 0)
                    {
                        w = new MCWindowVADefVectorField(this.localScalarList, this.localMatList, this.localFctList, this.localVAList, this.mcObjForView.resultF.name, null);
                    }
                    else
                    {
                        w = new MCWindowVADefVectorField(this.localScalarList, this.localMatList, this.localFctList, this.localVAList, string.Empty, this.mcObjForView.resultF);
                    }
                    w.ShowDialog();
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Switches the inputs and the wait cursor for the duration of a computation. It also
        /// resets the cancellation source on every call, both before a run starts and after it
        /// ends.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            this.groupBoxOperation.IsEnabled = isEn;
            this.textBoxTarget.IsEnabled = isEn;
            this.checkBoxNumeric.IsEnabled = isEn;
            this.comboBox_div_F.IsEnabled = isEn;
            this.comboBox_grad_Om.IsEnabled = isEn;
            this.comboBox_lap_F.IsEnabled = isEn;
            this.comboBox_lap_Om.IsEnabled = isEn;
            this.comboBox_rot_F.IsEnabled = isEn;
            // orgCursor, saved in the constructor, is restored when the inputs are enabled again.
            this.Cursor = (isEn == true) ? this.orgCursor : Cursors.Wait;
            //
            MCTask.resetCtsAndToken();                          // CancellationTokenSoure zurücksetzen
        }

        /// <summary>
        /// Callers abandon their action when this returns true. The message says the requested step
        /// is not possible while the symbolic computation is still running and asks whether to
        /// cancel it.
        /// </summary>
        private bool questionForCancellation()
        {
            String msg = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\n" +
            "Soll die Berechnung abgebrochen werden?";
            return MCTask.questionForCancellation(this.symbolicActionWorker_Task, msg);
        }

        /// <summary>
        /// Starts one computation: it gathers and validates the input, hides old result controls,
        /// disables the dialog and runs symbolicActionWorker on a task. If starting fails, the
        /// dialog is enabled again.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCSymbolicObjPassed? mcObjPassed;
            try
            {
                if (questionForCancellation() == true)          // Rechnung läuft eventuell
                {
                    return;
                }
                //
                mcObjPassed = getDataItem();
                //
                if (mcObjPassed == null || this.validationCheck(mcObjPassed) == false)
                {
                    return;
                }
                //
                this.labelEqualResult.Visibility = Visibility.Hidden;
                this.buttonViewResult.Visibility = Visibility.Hidden;
                this.labelViewResult.Visibility = Visibility.Hidden;
                // This must come before StartNew, because the reset it performs decides which
                // cancellation token the new task receives.
                this.dialogIsEnabled(false);
                //
                this.symbolicActionWorker_Task = Task.Factory.StartNew(() => symbolicActionWorker(mcObjPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                this.dialogIsEnabled(true);
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Signature used to marshal the worker's result back onto the UI thread through
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);
        /// <summary>
        /// Runs on the UI thread after each computation. It re-enables the dialog, then either
        /// shows and possibly stores the result or reports the error.
        /// </summary>
        void showSymbolicActionWorkerResult(MCSymbolicObjPassed mcObj)
        {
            try
            {
                this.dialogIsEnabled(true);
                if (mcObj.rc == VANabla.VANablaError.NO_ERROR)
                {
                    // The copy is what the view button opens later.
                    this.mcObjForView = new MCSymbolicObjPassed(mcObj);     // anzuzeigende Funktion merken
                    //
                    if (mcObj.numeric == true && mcObj.resultOm != null)
                    {
                        // A numeric scalar result is shown directly as text. Any other result,
                        // including a numeric vector result, is reached through the view button.
                        this.labelEqualResult.Visibility = Visibility.Visible;
                        this.labelViewResult.Content = mcObj.resultOm.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                        this.labelViewResult.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.labelEqualResult.Visibility = Visibility.Visible;
                        this.buttonViewResult.Visibility = Visibility.Visible;
                    }
                    //
                    if (mcObj.targetName.Length > 0)
                    {
                        // With a target name, the result takes that name and goes into the local
                        // list, and the boxes are rebuilt so it can be chosen as input at once.
                        // For example, rot F with target D_Nabla adds a vector field D_Nabla to
                        // the div, rot and Laplacian boxes.
                        if (mcObj.resultOm != null)
                        {
                            mcObj.resultOm.name = mcObj.targetName;
                            this.saveScalarFieldInLocalVAList(mcObj.resultOm);
                            this.updateComboBoxen_Om();
                            this.updateComboBoxen_F();
                        }
                        else if (mcObj.resultF != null)
                        {
                            mcObj.resultF.name = mcObj.targetName;
                            this.saveVectorFieldInLocalVAList(mcObj.resultF);
                            this.updateComboBoxen_Om();
                            this.updateComboBoxen_F();
                        }
                    }
                }
                else
                {
                    // The stale result is dropped so the view button cannot show it.
                    this.mcObjForView = null;
                    //
                    if ((mcObj.rc == VANabla.VANablaError.CANCELLED_BY_USER) || (mcObj.excStr.Length == 0))
                    {
                        // A user cancellation, or any error without exception text, shows only the
                        // operation and return code. An exception text with another code shows
                        // both, and a plain exception shows only the text.
                        MessageBox.Show("Berechnung [" + mcObj.vaNablaType.ToString() + "] kehrt mit Fehlercode zurück!\r\n" +
                            "[rc=" + mcObj.rc.ToString() + "]", "Fehler aufgetreten!");
                    }
                    else if (mcObj.rc != VANabla.VANablaError.EXCEPTION)
                    {
                        MessageBox.Show("Exception mit Fehler [rc=" + mcObj.rc.ToString() + "] aufgetreten!\r\n\n" + mcObj.excStr, "Fehler");
                    }
                    else
                    {
                        MessageBox.Show("Exception aufgetreten!\r\n\n" + mcObj.excStr, "Fehler");
                    }
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on the task's thread. It picks the nabla function by vaNablaType and turns any
        /// exception into a return code. It then always hands the request object to the UI thread
        /// through Dispatcher.Invoke, because the result controls may only be touched there.
        /// </summary>
        private void symbolicActionWorker(Object obj_para)
        {
            MCSymbolicObjPassed mcObj = (MCSymbolicObjPassed)obj_para;
            //
            try
            {
                // Both are built on the local lists. A null simplifier in numeric mode is what
                // lets the VANabla functions know to skip symbolic simplification.
                MCExpressionEval mcEval = new MCExpressionEval(this.localScalarList, this.localMatList, this.localFctList);
                MCExpressionSimplify? mcCalcSimp = (mcObj.numeric == true) ? null : new MCExpressionSimplify(this.localScalarList, this.localMatList, this.localFctList);
                // Set before the switch, so a completed call counts as success unless the default
                // branch or the catch overwrites it.
                mcObj.rc = VANabla.VANablaError.NO_ERROR;
                //
                switch (mcObj.vaNablaType)
                {
                    // grad turns a scalar field into a vector field, div turns a vector field into
                    // a scalar field, and rot keeps a vector field. Each Laplacian keeps the kind
                    // of field it gets.
                    case VANabla.VANabla_Type.GRAD_OM:
                        mcObj.resultF = VANabla.grad(mcObj.Om, mcCalcSimp, mcEval);
                        break;
                    case VANabla.VANabla_Type.DIV_F:
                        mcObj.resultOm = VANabla.div(mcObj.F, mcCalcSimp, mcEval);
                        break;
                    case VANabla.VANabla_Type.ROT_F:
                        mcObj.resultF = VANabla.rot(mcObj.F, mcCalcSimp, mcEval);
                        break;
                    case VANabla.VANabla_Type.LAP_OM:
                        mcObj.resultOm = VANabla.laplace(mcObj.Om, mcCalcSimp, mcEval);
                        break;
                    case VANabla.VANabla_Type.LAP_F:
                        mcObj.resultF = VANabla.laplace(mcObj.F, mcCalcSimp, mcEval);
                        break;
                    // Reached only for UNDEF, which validationCheck already rejects.
                    default:
                        mcObj.rc = VANabla.VANablaError.ERROR_UNDEFINED_METHOD;
                        break;
                }

            }
            catch (Exception exc)
            {
                // A cancelled operation maps to CANCELLED_BY_USER and any other exception to
                // EXCEPTION. The message is kept either way for showSymbolicActionWorkerResult.
                mcObj.rc = (MCTask.isOperationCanceledException(exc) == true) ? VANabla.VANablaError.CANCELLED_BY_USER : VANabla.VANablaError.EXCEPTION;
                mcObj.excStr = exc.Message;
            }
            //
            this.Dispatcher.Invoke(new showSymbolicActionWorkerResultDelegate(showSymbolicActionWorkerResult), new object[] { mcObj });
        }

        /// <summary>
        /// Stores a named result in the local field list. An unnamed field is ignored, and names
        /// are matched exactly whatever the element's kind.
        /// </summary>
        private void saveVectorFieldInLocalVAList(VAVectorField F)
        {
            if (F == null || F.name.Length == 0)
            {
                return;
            }
            //
            VAElement? foundElem = this.localVAList.Find(x => string.Compare(x.name, F.name) == 0);
            // A name not yet present is added as the object itself.
            if (foundElem == null)
            {
                this.localVAList.Add(F);
                return;
            }
            //
            if (foundElem.isVectorField() == true)
            {
                // A vector field of the same name keeps its object identity and takes over the new
                // content, so anything holding a reference to it sees the update.
                F.copyTo((VAVectorField)foundElem);
            }
            else
            {
                // An element of another kind with that name is replaced. A scalar field called
                // D_Nabla, for example, gives way to the new vector result, which is appended at
                // the end.
                this.localVAList.Remove(foundElem);
                this.localVAList.Add(F);
            }
        }
        /// <summary>
        /// Scalar-field counterpart of saveVectorFieldInLocalVAList, with the same rules on empty
        /// names, copying into a matching scalar field and replacing an element of another kind.
        /// </summary>
        private void saveScalarFieldInLocalVAList(VAScalarField Om)
        {
            if (Om == null || Om.name.Length == 0)
            {
                return;
            }
            VAElement? foundElem = this.localVAList.Find(x => string.Compare(x.name, Om.name) == 0);
            if (foundElem == null)
            {
                this.localVAList.Add(Om);
                return;
            }
            //
            if (foundElem.isScalarField() == true)
            {
                Om.copyTo((VAScalarField)foundElem);
            }
            else
            {
                this.localVAList.Remove(foundElem);
                this.localVAList.Add(Om);
            }
        }
        /// <summary>
        /// Replaces the caller's lists with fresh copies of the local state but keeps the dialog
        /// open. Later edits therefore do not reach the caller's new objects.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                //
                this.pOrgFctList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgScalarList.Clear();
                this.pOrgVAList.Clear();
                foreach (MCFct fct in this.localFctList)
                {
                    this.pOrgFctList.Add(fct.getCopy());
                }
                foreach (MCMat mat in this.localMatList)
                {
                    this.pOrgMatList.Add(mat.getCopy());
                }
                foreach (MCScalar scal in this.localScalarList)
                {
                    this.pOrgScalarList.Add(scal.getCopy());
                }
                foreach (VAElement va in this.localVAList)
                {
                    this.pOrgVAList.Add(va.getCopy());
                }
                // This flag makes Window_Closing report a positive result even if the dialog is
                // later left without OK.
                dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Discards the working copies and closes. The caller's lists keep whatever the last Apply,
        /// if any, put into them.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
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
        /// Commits the local state to the caller's lists and closes with a positive result.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    return;
                }
                this.pOrgFctList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgScalarList.Clear();
                this.pOrgVAList.Clear();
                // Unlike Apply, the local objects themselves are handed over, not copies.
                foreach (MCFct fct in this.localFctList)
                {
                    this.pOrgFctList.Add(fct);
                }
                foreach (MCMat mat in this.localMatList)
                {
                    this.pOrgMatList.Add(mat);
                }
                foreach (MCScalar scal in this.localScalarList)
                {
                    this.pOrgScalarList.Add(scal);
                }
                foreach (VAElement va in this.localVAList)
                {
                    this.pOrgVAList.Add(va);
                }
                // Clearing the local lists afterwards leaves the handed-over objects owned only by
                // the caller's lists.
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

        /// <summary>
        /// F1 opens the help file at the keyword for differential operators, and Escape behaves
        /// like the Cancel button.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Differentialoperatoren");
                return;
            }
            if (e.Key == Key.Escape)
            {
                // The null event argument is acceptable because buttonCancel_Click never reads it.
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Prevents closing while the computation is still running, and reports a positive result
        /// after an Apply.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (questionForCancellation() == true)
                {
                    // Setting Cancel keeps the window open.
                    e.Cancel = true;
                    return;
                }
                if (this.dialogDataChanged == true)
                {
                    // Makes ShowDialog return true after an Apply, even when the window is closed
                    // some other way than with OK.
                    this.DialogResult = true;
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
        #endregion

        // End
    }
    #endregion
}
