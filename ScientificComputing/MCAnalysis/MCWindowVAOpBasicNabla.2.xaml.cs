/*
 * Runs a WPF dialog that applies one vector-analysis differential operation (gradient, divergence,
 * rotation, or Laplacian of a scalar or vector field) to a field taken from working copies of the
 * caller's scalar, matrix, function and vector-analysis lists. On Action, getDataItem packs the
 * checked operation, the named field, the target name and the numeric flag into an
 * MCSymbolicObjPassed, and validationCheck vets it. symbolicActionWorker then computes the result
 * on a background task while the dialog is disabled. The worker hands the same object to
 * showSymbolicActionWorkerResult on the UI thread, which re-enables the dialog, shows the result
 * or an error and, given a target name, stores the result in the local list. Apply and OK write
 * the local lists back into the caller's lists, and Cancel discards them. Every button handler,
 * the double-click and window closing first call questionForCancellation and stop there when it
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Imaging;


namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowVAOpBasicNabla.xaml
    /// </summary>
    public partial class MCWindowVAOpBasicNabla : System.Windows.Window
    {
        /// <summary>
        /// Carries one request to the worker task and its outcome back: the inputs (Om or F,
        /// operation, target name, numeric flag) are filled on the UI thread, while rc, excStr and
        /// one of resultOm or resultF are filled by symbolicActionWorker.
        /// </summary>
        private class MCSymbolicObjPassed     // passed together with a click
        {
            public VAScalarField Om { get; set; } // Scalarfeld Ω

            public VAVectorField F { get; set; } // Vektorfeld F

            /// <summary>
            /// Taken from the checked radio button in getDataItem; UNDEF fails validationCheck, and
            /// if it reached the worker it would set rc to ERROR_UNDEFINED_METHOD.
            /// </summary>
            public VANabla.VANabla_Type vaNablaType { get; set; } // Art der Operation

            /// <summary>
            /// The worker sets this to NO_ERROR before computing, so any other value afterwards
            /// means the default case or the catch block ran.
            /// </summary>
            public VANabla.VANablaError rc { get; set; }

            public string excStr { get; set; } // Exceptionstring

            /// <summary>
            /// When true the worker passes no simplifier to VANabla, and a scalar result is shown
            /// as a value label instead of through the view button.
            /// </summary>
            public bool numeric { get; set; } // True, wenn numerisches Ergebnis

            /// <summary>
            /// Filled by div and by the Laplacian of a scalar field; resultF is filled by grad, rot
            /// and the Laplacian of a vector field, as the switch in symbolicActionWorker assigns
            /// them.
            /// </summary>
            public VAScalarField resultOm { get; set; } // result Scalarfield from div, rot, lap

            public VAVectorField resultF { get; set; } // result Vektorfeld from grad, lap

            /// <summary>
            /// Copied from textBoxTarget; when empty, the name check is skipped and the result is
            /// not stored in the local list.
            /// </summary>
            public string targetName { get; set; } // Name of the result


            /// <summary>
            /// Starts every member empty, null or UNDEF so validationCheck can see what getDataItem
            /// did not fill.
            /// </summary>
            public MCSymbolicObjPassed()
            {
                this.Om = null ;
                this.F = null ;

                this.vaNablaType = VANabla.VANabla_Type.UNDEF ;
                this.rc = VANabla.VANablaError.UNDEF ;
                this.excStr = string.Empty ;
                this.numeric = false ;
                this.resultOm = null ;
                this.resultF = null ;
                this.targetName = string.Empty ;
            }
            /// <summary>
            /// Copies inputs and results by reference, so the copy shares the same field objects,
            /// but resets rc and excStr; used to keep the last successful result for the view
            /// button.
            /// </summary>
            public MCSymbolicObjPassed(MCSymbolicObjPassed org)
            {
                this.Om = org.Om ;
                this.F = org.F ;

                this.vaNablaType = org.vaNablaType ;
                this.rc = VANabla.VANablaError.UNDEF ;
                this.excStr = string.Empty ;
                this.numeric = org.numeric ;
                this.resultOm = org.resultOm ;
                this.resultF = org.resultF ;
                this.targetName = org.targetName ;
            }
        }

        /// <summary>
        /// The caller's lists; only Apply (with copies) and OK (with the local objects themselves)
        /// write to them.
        /// </summary>
        private List<MCScalar> pOrgScalarList ;
        private List<MCMat> pOrgMatList ;
        private List<MCFct> pOrgFctList ;
        private List<VAElement> pOrgVAList ;

        /// <summary>
        /// Working copies made in the constructor; lookups, calculations and sub-dialogs in this
        /// window use these, so the caller's data stays unchanged until Apply or OK.
        /// </summary>
        private List<MCScalar> localScalarList ;
        private List<MCMat> localMatList ;
        private List<MCFct> localFctList ;
        private List<VAElement> localVAList ;

        /// <summary>
        /// Set by Apply so that closing the window by any path still reports DialogResult true.
        /// </summary>
        private bool dialogDataChanged ;
        // ---
        private MCOptions mcOpt ;       // hier nur zum Genugtuung der Optimierung
        /// <summary>
        /// The running calculation, or null before the first Action; every guarded handler passes
        /// it to MCTask.questionForCancellation.
        /// </summary>
        private Task? symbolicActionWorker_Task ;
        /// <summary>
        /// Last successful result, read by the view button; cleared after a failed calculation and
        /// whenever text is typed into the target box.
        /// </summary>
        private MCSymbolicObjPassed? mcObjForView ;        // symbolic objects passed

        /// <summary>
        /// Saved once so dialogIsEnabled(true) can restore it after the wait cursor.
        /// </summary>
        private Cursor orgCursor ;      // Standard cursor for this window - Wait cursor while action


        public MCWindowVAOpBasicNabla(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL)
        {
            this.InitializeComponent() ;

            BitmapFrame bmFrame = BitmapFrame.Create(new System.Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute)) ;
            this.Icon = bmFrame ;

            this.symbolicActionWorker_Task = null ;
            this.orgCursor = this.Cursor ;

            this.mcOpt = MCOptions.getMainOptionElement() ;

            this.pOrgScalarList = pOSL ;
            this.pOrgMatList = pOML ;
            this.pOrgFctList = pOFL ;
            this.pOrgVAList = pOVAL ;

            this.localScalarList = new List<MCScalar>() ;
            this.localMatList = new List<MCMat>() ;
            this.localFctList = new List<MCFct>() ;
            this.localVAList = new List<VAElement>() ;

            this.dialogDataChanged = false ;

            this.mcObjForView = null ;

            this.textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL) ;
            this.textBoxTarget.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL) ;

            // Preset target name, so a result is stored under this name unless the box is emptied.
            this.textBoxTarget.Text = "D_Nabla" ;

            // A null caller list leaves its local list empty; otherwise each element is added as a
            // getCopy copy, so edits made in this dialog do not reach the caller before Apply or
            // OK.
            if (this.pOrgScalarList != null)  // meistens eher null
            {
                foreach (MCScalar elem in this.pOrgScalarList)
                {
                    this.localScalarList.Add(elem.getCopy()) ;
                }
            }
            if (this.pOrgFctList != null)
            {
                foreach (MCFct elem in this.pOrgFctList)
                {
                    this.localFctList.Add(elem.getCopy()) ;
                }
            }
            if (this.pOrgMatList != null)
            {
                foreach (MCMat elem in this.pOrgMatList)
                {
                    this.localMatList.Add(elem.getCopy()) ;
                }
            }
            if (this.pOrgVAList != null)
            {
                foreach (VAElement elem in this.pOrgVAList)
                {
                    this.localVAList.Add(elem.getCopy()) ;
                }
            }


            this.radioButton_grad_Om.Content = "grad Ω" ;
            this.radioButton_lap_Om.Content = "\u0394 Ω" ;     // \u0394 Ω DELTA Cap Omega

            this.radioButton_div_F.Content = "div F" ;

            this.radioButton_rot_F.Content = "rot F" ;
            this.radioButton_lap_F.Content = "\u0394 F" ;   // \u0394 F DELTA Capital F

            this.updateComboBoxen_Om() ;
            this.updateComboBoxen_F() ;

            // Preselect the first field in each box that has entries; empty boxes stay unselected.
            if (this.comboBox_grad_Om.Items.Count > 0)
            {
                this.comboBox_grad_Om.SelectedIndex = 0 ;
            }
            if (this.comboBox_lap_Om.Items.Count > 0)
            {
                this.comboBox_lap_Om.SelectedIndex = 0 ;
            }

            if (this.comboBox_div_F.Items.Count > 0)
            {
                this.comboBox_div_F.SelectedIndex = 0 ;
            }
            if (this.comboBox_rot_F.Items.Count > 0)
            {
                this.comboBox_rot_F.SelectedIndex = 0 ;
            }
            if (this.comboBox_lap_F.Items.Count > 0)
            {
                this.comboBox_lap_F.SelectedIndex = 0 ;
            }

            // Default operation: grad when at least one usable scalar field exists, otherwise div
            // when a usable vector field exists; with neither, grad is still checked and its box
            // is empty.
            if (this.comboBox_grad_Om.Items.Count > 0)
            {
                this.radioButton_grad_Om.IsChecked = true ;
            }
            else if (this.comboBox_div_F.Items.Count > 0)
            {
                this.radioButton_div_F.IsChecked = true ;
            }
            else
            {
                this.radioButton_grad_Om.IsChecked = true ;
            }


            // The result display stays hidden until a calculation succeeds.
            this.labelEqualResult.Visibility = System.Windows.Visibility.Hidden ;
            this.buttonViewResult.Visibility = System.Windows.Visibility.Hidden ;
            this.labelViewResult.Visibility = System.Windows.Visibility.Hidden ;
        }

        //  helping functions
        private void showStdExceptionMessage(Exception exc,       // exception
                                             string msgFirst = "") // may be an additional string
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst) ;
        }

        /// <summary>
        /// Rebuilds both scalar-field boxes from localVAList and then reselects the names that were
        /// selected before, so a refresh keeps the user's choice while that name still exists.
        /// </summary>
        private void updateComboBoxen_Om()
        {
            // The names are captured before Clear, because clearing the items drops the selection.
            string str1 = this.comboBox_grad_Om.SelectedItem?.ToString() ?? "" ;
            string str2 = this.comboBox_lap_Om.SelectedItem?.ToString() ?? "" ;

            this.comboBox_grad_Om.Items.Clear() ;
            this.comboBox_lap_Om.Items.Clear() ;

            foreach (VAElement elem in this.localVAList)
            {
                if (elem.isScalarField() == true && elem.isDraft == false)
                {
                    // A scalar field qualifies only if it is not a draft and has a coordinate
                    // system that is not a draft; a null vaCoordSys makes ?. yield null, which is
                    // not equal to false, so such a field is left out.
                    if (((VAScalarField)elem).vaCoordSys?.isDraft == false)
                    {
                        this.comboBox_grad_Om.Items.Add(elem.name) ;
                        this.comboBox_lap_Om.Items.Add(elem.name) ;
                    }
                }
            }

            // If the saved name is not among the new items, or was empty, the box ends with no
            // selection.
            this.comboBox_grad_Om.SelectedItem = str1 ;
            this.comboBox_lap_Om.SelectedItem = str2 ;
        }

        /// <summary>
        /// Same rebuild as updateComboBoxen_Om for the three vector-field boxes, using the same
        /// draft and coordinate-system filter.
        /// </summary>
        private void updateComboBoxen_F()
        {
            string str1 = this.comboBox_div_F.SelectedItem?.ToString() ?? "" ;
            string str2 = this.comboBox_rot_F.SelectedItem?.ToString() ?? "" ;
            string str3 = this.comboBox_lap_F.SelectedItem?.ToString() ?? "" ;

            this.comboBox_div_F.Items.Clear() ;
            this.comboBox_rot_F.Items.Clear() ;
            this.comboBox_lap_F.Items.Clear() ;

            foreach (VAElement elem in this.localVAList)
            {
                if (elem.isVectorField() == true && elem.isDraft == false)
                {
                    if (((VAVectorField)elem).vaCoordSys?.isDraft == false)
                    {
                        this.comboBox_div_F.Items.Add(elem.name) ;
                        this.comboBox_rot_F.Items.Add(elem.name) ;
                        this.comboBox_lap_F.Items.Add(elem.name) ;
                    }
                }
            }

            this.comboBox_div_F.SelectedItem = str1 ;
            this.comboBox_rot_F.SelectedItem = str2 ;
            this.comboBox_lap_F.SelectedItem = str3 ;

        }

        /// <summary>
        /// Shows the coordinate-system label of the scalar field named in the grad box, or empty
        /// text when none matches; sender and e are not read, so the method can be called directly
        /// with nulls.
        /// </summary>
        private void ComboBox_grad_Om_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                string vaElName = this.comboBox_grad_Om.SelectedItem?.ToString() ?? string.Empty ;

                // string.Compare without options compares case-sensitively, and only scalar fields
                // are considered, so a vector field with the same name is skipped.
                VAScalarField? vaScalar = (VAScalarField)this.localVAList.Find(x => x.isScalarField() && (string.Compare(x.name, vaElName) == 0)) ;

                this.label_grad_Om_CoordSys.Content = vaScalar != null ? vaScalar.vaCoordSys.label : string.Empty ;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc) ;
            }
        }

        /// <summary>
        /// Same as the grad handler, for the div box and vector fields.
        /// </summary>
        private void ComboBox_div_F_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                string vaElName = this.comboBox_div_F.SelectedItem?.ToString() ?? string.Empty ;

                VAVectorField? vaVector = (VAVectorField)this.localVAList.Find(x => x.isVectorField() && (string.Compare(x.name, vaElName) == 0)) ;

                this.label_div_F_CoordSys.Content = vaVector != null ? vaVector.vaCoordSys.label : string.Empty ;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc) ;
            }
        }

        /// <summary>
        /// Same as the grad handler, for the rot box and vector fields.
        /// </summary>
        private void ComboBox_rot_F_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                string vaElName = this.comboBox_rot_F.SelectedItem?.ToString() ?? string.Empty ;

                VAVectorField? vaVector = (VAVectorField)this.localVAList.Find(x => x.isVectorField() && (string.Compare(x.name, vaElName) == 0)) ;

                this.label_rot_F_CoordSys.Content = vaVector != null ? vaVector.vaCoordSys.label : string.Empty ;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc) ;
            }
        }

        /// <summary>
        /// Same as the grad handler, for the scalar Laplacian box.
        /// </summary>
        private void ComboBox_lap_Om_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                string vaElName = this.comboBox_lap_Om.SelectedItem?.ToString() ?? string.Empty ;

                VAScalarField? vaScalar = (VAScalarField)this.localVAList.Find(x => x.isScalarField() && (string.Compare(x.name, vaElName) == 0)) ;

                this.label_lap_Om_CoordSys.Content = vaScalar != null ? vaScalar.vaCoordSys.label : string.Empty ;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc) ;
            }
        }

        /// <summary>
        /// Same as the grad handler, for the vector Laplacian box and vector fields.
        /// </summary>
        private void ComboBox_lap_F_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                string vaElName = this.comboBox_lap_F.SelectedItem?.ToString() ?? string.Empty ;

                VAVectorField? vaVector = (VAVectorField)this.localVAList.Find(x => x.isVectorField() && (string.Compare(x.name, vaElName) == 0)) ;

                this.label_lap_F_CoordSys.Content = vaVector != null ? vaVector.vaCoordSys.label : string.Empty ;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc) ;
            }
        }

        /// <summary>
        /// Handles a double-click in any of the five boxes by opening the scalar-field or
        /// vector-field definition window on the local lists, for the name shown in that box.
        /// </summary>
        private void ComboBox_AllOps_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // ein Element wurde doppelt angeklickt
            try
            {
                if (this.questionForCancellation() == true)
                {
                    return ;
                }

                Window? mcScalarDef = null ;

                // The box's Text, not its SelectedItem, names the field to open.
                string vaElName = ((System.Windows.Controls.ComboBox)sender).Text ;

                // Scalar boxes open the scalar-field window and vector boxes the vector-field
                // window; any other sender leaves mcScalarDef null, and nothing opens.
                if (sender == this.comboBox_grad_Om || sender == this.comboBox_lap_Om)
                {
                    mcScalarDef = new MCWindowVADefScalarField(this.localScalarList, this.localMatList, this.localFctList, this.localVAList, vaElName, null) ;
                }
                else if (sender == this.comboBox_div_F || sender == this.comboBox_rot_F || sender == this.comboBox_lap_F)
                {
                    mcScalarDef = new MCWindowVADefVectorField(this.localScalarList, this.localMatList, this.localFctList, this.localVAList, vaElName, null) ;
                }


                if (mcScalarDef != null)
                {
                    bool? res = mcScalarDef.ShowDialog() ;

                    // Only when the window closes with true are the boxes rebuilt, since it works
                    // on the same local lists; the selection handlers are then called directly to
                    // refresh the coordinate-system labels.
                    if (res == true)
                    {
                        // update ComboBoxes:
                        this.updateComboBoxen_Om() ;
                        this.ComboBox_grad_Om_SelectionChanged(null, null) ;
                        this.ComboBox_lap_Om_SelectionChanged(null, null) ;

                        this.updateComboBoxen_F() ;
                        this.ComboBox_div_F_SelectionChanged(null, null) ;
                        this.ComboBox_rot_F_SelectionChanged(null, null) ;
                        this.ComboBox_lap_F_SelectionChanged(null, null) ;
                    }
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc) ;
            }
        }

        /// <summary>
        /// Any typed text drops the stored result, so the view button returns without opening
        /// anything until the next successful calculation.
        /// </summary>
        private void TextBoxTarget_TextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // reset stored symbolic MCMat object
            this.mcObjForView = null ;
        }

        /// <summary>
        /// Collects every problem found in mcObj into one German message box and returns false if
        /// any was found; otherwise it returns true and shows nothing.
        /// </summary>
        private bool validationCheck(MCSymbolicObjPassed mcObj)
        {
            bool retVal = true ;
            string errTxt = string.Empty ;
            // check the items
            {
                // An empty target name is allowed and skips the name check;
                // MCExpression.isValidName receives errTxt by reference, and any text in errTxt
                // after all checks makes the whole check fail.
                if (mcObj.targetName.Length > 0)
                {
                    MCExpression.isValidName(mcObj.targetName, ref errTxt, null) ;
                }

                if (mcObj.vaNablaType == VANabla.VANabla_Type.UNDEF)
                {
                    errTxt += "- Es ist keine Differentialoperation ausgewählt." + "\r\n" ;
                }

                // Om and F are both null when no field with the box's name was found in
                // localVAList, for example when the box is empty.
                if ((mcObj.Om == null) && (mcObj.F == null) )
                {
                    errTxt += "- Es ist weder ein Skalarfeld noch ein Vektorfeld zur Differentialoperation ausgewählt." + "\r\n" ;
                }

                // The remaining checks look only at the field that is set, for missing function or
                // vector data and a missing coordinate system.
                if (mcObj.Om != null && mcObj.Om.mcScalar == null)
                {
                    errTxt += "- Das Skalarfeld enthält keine Daten (keine Funktion)." + "\r\n" ;
                }
                if (mcObj.Om != null && mcObj.Om.vaCoordSys == null)
                {
                    errTxt += "- Das Skalarfeld enthält keine Daten eines Koordinatensystems." + "\r\n" ;
                }

                if (mcObj.F != null && mcObj.F.v_uvw == null)
                {
                    errTxt += "- Das Vektorfeld enthält keine Daten (keinen Vektor)." + "\r\n" ;
                }
                if (mcObj.F != null && mcObj.F.vaCoordSys == null)
                {
                    errTxt += "- Das Vektorfeld enthält keine Daten zum Koordinatensystems." + "\r\n" ;
                }
            }
            // falls Error-Text gefüllt ist, dann zeigen
            if (errTxt.Length > 0)
            {
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :" + "\r\n\r\n" + errTxt, "Fehler") ;
                retVal = false ;
            }
            return retVal ;
        }

        /// <summary>
        /// Builds a request from the current controls; the radio buttons are tested in the order
        /// grad, div, rot, Laplacian of Ω, Laplacian of F, and the first checked one wins; returns
        /// null when none is checked.
        /// </summary>
        private MCSymbolicObjPassed? getDataItem()
        {
            MCSymbolicObjPassed? mcObj ;

            string vaElName ;

            mcObj = new MCSymbolicObjPassed() ;

            if (this.radioButton_grad_Om.IsChecked == true)
            {
                mcObj.vaNablaType = VANabla.VANabla_Type.GRAD_OM ;

                vaElName = this.comboBox_grad_Om.Text ;
                // Find returns null when no scalar field has that name, leaving Om null for
                // validationCheck to report.
                mcObj.Om = (VAScalarField?)this.localVAList.Find(x => x.isScalarField() && (string.Compare(x.name, vaElName) == 0)) ;
            }
            else if (this.radioButton_div_F.IsChecked == true)
            {
                mcObj.vaNablaType = VANabla.VANabla_Type.DIV_F ;

                vaElName = this.comboBox_div_F.Text ;
                mcObj.F = (VAVectorField?)this.localVAList.Find(x => x.isVectorField() && (string.Compare(x.name, vaElName) == 0)) ;
            }
            else if (this.radioButton_rot_F.IsChecked == true)
            {
                mcObj.vaNablaType = VANabla.VANabla_Type.ROT_F ;

                vaElName = this.comboBox_rot_F.Text ;
                mcObj.F = (VAVectorField?)this.localVAList.Find(x => x.isVectorField() && (string.Compare(x.name, vaElName) == 0)) ;
            }
            else if (this.radioButton_lap_Om.IsChecked == true)
            {
                mcObj.vaNablaType = VANabla.VANabla_Type.LAP_OM ;

                vaElName = this.comboBox_lap_Om.Text ;
                mcObj.Om = (VAScalarField?)this.localVAList.Find(x => x.isScalarField() && (string.Compare(x.name, vaElName) == 0)) ;
            }
            else if (this.radioButton_lap_F.IsChecked == true)
            {
                mcObj.vaNablaType = VANabla.VANabla_Type.LAP_F ;

                vaElName = this.comboBox_lap_F.Text ;
                mcObj.F = (VAVectorField?)this.localVAList.Find(x => x.isVectorField() && (string.Compare(x.name, vaElName) == 0)) ;
            }
            else
            {
                return null ;
            }

            // Runs on the UI thread before the task starts, with the same local lists that the
            // worker later passes to MCExpressionEval and MCExpressionSimplify; ?. limits the call
            // to the field that was set.
            mcObj.Om?.vaCoordSys.registerScalars(this.localScalarList, this.localMatList, this.localFctList); // register variables for scalar field 
            mcObj.F?.vaCoordSys.registerScalars(this.localScalarList, this.localMatList, this.localFctList); // register variables for vector field 


            mcObj.targetName = this.textBoxTarget.Text ;

            // Comparing with true maps an unchecked or indeterminate check box (false or null) to
            // false.
            mcObj.numeric = this.checkBoxNumeric.IsChecked == true ? true : false ;

            return (mcObj) ;
        }

        /// <summary>
        /// Opens the stored result in a definition window: a result stored under a name is opened
        /// from localVAList by that name, and an unnamed result is passed as the object itself; a
        /// scalar result is checked before a vector result.
        /// </summary>
        private void buttonViewResult_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation() == true)
                {
                    return ;
                }


                // mcObjForView is null before the first success, after a failure and after typing
                // in the target box.
                if (this.mcObjForView == null)
                {
                    return ;
                }

                if (this.mcObjForView.resultOm != null)
                {
                    Window? mcScalarFieldView ;
                    if (this.mcObjForView.resultOm.name.Length > 0)
                    {
                        mcScalarFieldView = new MCWindowVADefScalarField(this.localScalarList, this.localMatList, this.localFctList, this.localVAList,
                                                                         this.mcObjForView.resultOm.name, null) ;
                    }
                    else
                    {
                        mcScalarFieldView = new MCWindowVADefScalarField(this.localScalarList, this.localMatList, this.localFctList, this.localVAList,
                                                                         string.Empty, this.mcObjForView.resultOm) ;
                    }
                    mcScalarFieldView.ShowDialog() ;
                }
                else if (this.mcObjForView.resultF != null)
                {
                    Window? mcVectorFieldView ;
                    if (this.mcObjForView.resultF.name.Length > 0)
                    {
                        mcVectorFieldView = new MCWindowVADefVectorField(this.localScalarList, this.localMatList, this.localFctList, this.localVAList,
                                                                         this.mcObjForView.resultF.name, null) ;
                    }
                    else
                    {
                        mcVectorFieldView = new MCWindowVADefVectorField(this.localScalarList, this.localMatList, this.localFctList, this.localVAList,
                                                                         string.Empty, this.mcObjForView.resultF) ;
                    }
                    mcVectorFieldView.ShowDialog() ;
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc) ;
            }

        }

        /// <summary>
        /// Switches the inputs and the cursor together; it is called with false just before the
        /// task starts and with true when the result arrives or starting fails, and each call also
        /// runs MCTask.resetCtsAndToken.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            this.groupBoxOperation.IsEnabled = isEn ;

            this.textBoxTarget.IsEnabled = isEn ;

            this.checkBoxNumeric.IsEnabled = isEn ;

            this.comboBox_div_F.IsEnabled = isEn ;
            this.comboBox_grad_Om.IsEnabled = isEn ;
            this.comboBox_lap_F.IsEnabled = isEn ;
            this.comboBox_lap_Om.IsEnabled = isEn ;
            this.comboBox_rot_F.IsEnabled = isEn ;

            // Wait cursor while disabled, the saved original cursor otherwise.
            this.Cursor = (isEn == true) ? this.orgCursor : Cursors.Wait ;

            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Asks through MCTask about symbolicActionWorker_Task; callers treat true as a signal to
        /// return without acting.
        /// </summary>
        private bool questionForCancellation()
        {
            string questionText = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\n" + "Soll die Berechnung abgebrochen werden?" ;
            return (MCTask.questionForCancellation(this.symbolicActionWorker_Task, questionText)) ;

        }

        /// <summary>
        /// Starts one calculation: checks for a running task, reads and validates the request,
        /// hides the previous result, disables the dialog, then runs symbolicActionWorker on a new
        /// task.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCSymbolicObjPassed? mcObjPassed ;

            try
            {
                // Check, whether an already running task should be cancelled
                if (this.questionForCancellation() == true)
                {
                    return ;
                }

                // A null request (no operation checked) or a failed validation ends the handler
                // with the dialog still enabled.
                mcObjPassed = this.getDataItem() ;

                // Parameterüberprüfung
                if (mcObjPassed == null || this.validationCheck(mcObjPassed) == false)
                {
                    return;
                }

                this.labelEqualResult.Visibility = System.Windows.Visibility.Hidden ;
                this.buttonViewResult.Visibility = System.Windows.Visibility.Hidden ;
                this.labelViewResult.Visibility = System.Windows.Visibility.Hidden ;

                // dialogIsEnabled(false) runs first, so the token passed to StartNew is read after
                // its reset call; a cancellation during the work is recognised in the catch block
                // of symbolicActionWorker.
                this.dialogIsEnabled(false) ;


                // start calculation as a task because of possibility to cancel ...
                this.symbolicActionWorker_Task = Task.Factory.StartNew(() => symbolicActionWorker(mcObjPassed), MCTask.cancellationToken) ;
            }
            catch (Exception exc)
            {
                // If starting failed, re-enable the dialog so it is not left locked with a wait
                // cursor.
                this.dialogIsEnabled(true) ;
                this.showStdExceptionMessage(exc) ;
            }
        }

        /// <summary>
        /// Delegate type used with Dispatcher.Invoke to run showSymbolicActionWorkerResult on the
        /// UI thread.
        /// </summary>
        private delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed? objPassed) ;
        /// <summary>
        /// Runs on the UI thread after each calculation: re-enables the dialog, then either shows
        /// and stores the result (rc is NO_ERROR) or clears the stored result and reports the
        /// error.
        /// </summary>
        private void showSymbolicActionWorkerResult(MCSymbolicObjPassed? mcObj)
        {
            try
            {
                this.dialogIsEnabled(true) ;

                if (mcObj.rc == VANabla.VANablaError.NO_ERROR)
                {
                    // The kept copy shares the result field objects, so the renaming below also
                    // gives it the target name, and the view button then opens the stored entry by
                    // that name.
                    this.mcObjForView = new MCSymbolicObjPassed(mcObj) ;

                    // A numeric scalar result (numeric div or Laplacian of Ω) is shown directly as
                    // text; a vector result or any symbolic result shows the view button instead.
                    if (mcObj.numeric == true && mcObj.resultOm != null)
                    {
                        this.labelEqualResult.Visibility = System.Windows.Visibility.Visible ;
                        this.labelViewResult.Content = mcObj.resultOm.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) ;
                        this.labelViewResult.Visibility = System.Windows.Visibility.Visible ;
                    }
                    else
                    {
                        this.labelEqualResult.Visibility = System.Windows.Visibility.Visible ;
                        this.buttonViewResult.Visibility = System.Windows.Visibility.Visible ;
                    }

                    // store the result under the target name
                    if (mcObj.targetName.Length > 0)
                    {
                        // With a target name, the result takes that name and goes into
                        // localVAList, and both sets of boxes are rebuilt so it can be picked as
                        // input; for example, grad Ω with the preset target adds a vector field
                        // "D_Nabla" or overwrites an existing one.
                        if (mcObj.resultOm != null)
                        {
                            mcObj.resultOm.name = mcObj.targetName ;
                            this.saveScalarFieldInLocalVAList(mcObj.resultOm) ;

                            this.updateComboBoxen_Om() ;
                            this.updateComboBoxen_F() ;
                        }
                        else if (mcObj.resultF != null)
                        {
                            mcObj.resultF.name = mcObj.targetName ;
                            this.saveVectorFieldInLocalVAList(mcObj.resultF) ;

                            this.updateComboBoxen_Om() ;
                            this.updateComboBoxen_F() ;
                        }
                    }
                }
                else
                {
                    this.mcObjForView = null ;

                    // A cancellation, or any error without exception text (such as
                    // ERROR_UNDEFINED_METHOD), shows only the operation and rc; EXCEPTION shows
                    // the exception message; any other rc with text shows both.
                    if (mcObj.rc == VANabla.VANablaError.CANCELLED_BY_USER || mcObj.excStr.Length == 0)
                    {
                        System.Windows.MessageBox.Show("Berechnung [" + mcObj.vaNablaType.ToString() + "] kehrt mit Fehlercode zurück!" + "\r\n" +
                                                       "[rc=" + mcObj.rc.ToString() + "]",
                                                       "Fehler aufgetreten!") ;
                    }
                    else if (mcObj.rc == VANabla.VANablaError.EXCEPTION)
                    {
                        System.Windows.MessageBox.Show("Exception aufgetreten!" + "\r\n" +
                                                       "\n" + mcObj.excStr,
                                                       "Fehler") ;
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Exception mit Fehler [rc=" + mcObj.rc.ToString() + "] aufgetreten!" + "\r\n" +
                                                       "\n" + mcObj.excStr,
                                                       "Fehler") ;
                    }
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc) ;
            }
        }

        /// <summary>
        /// Runs on the worker task with the request object, computes into it, and always ends by
        /// handing it to the UI thread, even after an exception.
        /// </summary>
        private void symbolicActionWorker(object? obj_para)
        {
            MCSymbolicObjPassed? mcObj = (MCSymbolicObjPassed?)obj_para ;
            try
            {
                MCExpressionEval mcEval = new MCExpressionEval(this.localScalarList, this.localMatList, this.localFctList) ;

                // Numeric mode passes a null simplifier to VANabla; symbolic mode creates one over
                // the local lists.
                MCExpressionSimplify? mcSimp = ((mcObj != null && mcObj.numeric == true) ?
                                                null :
                                                new MCExpressionSimplify(this.localScalarList, this.localMatList, this.localFctList)) ;

                if (mcObj != null)
                {
                    // Preset to NO_ERROR, so only the default case or the catch block can change
                    // it.
                    mcObj.rc = VANabla.VANablaError.NO_ERROR ;

                    // Berechnung
                    switch (mcObj.vaNablaType)
                    {
                        case VANabla.VANabla_Type.GRAD_OM:

                            mcObj.resultF = VANabla.grad(mcObj.Om, mcSimp, mcEval) ;
                            break ;

                        case VANabla.VANabla_Type.DIV_F:

                            mcObj.resultOm = VANabla.div(mcObj.F, mcSimp, mcEval) ;
                            break ;

                        case VANabla.VANabla_Type.ROT_F:

                            mcObj.resultF = VANabla.rot(mcObj.F, mcSimp, mcEval) ;
                            break ;

                        case VANabla.VANabla_Type.LAP_OM:

                            mcObj.resultOm = VANabla.laplace(mcObj.Om, mcSimp, mcEval) ;
                            break ;

                        case VANabla.VANabla_Type.LAP_F:

                            mcObj.resultF = VANabla.laplace(mcObj.F, mcSimp, mcEval) ;
                            break ;

                        // UNDEF is normally stopped by validationCheck; reaching this case marks
                        // the request with ERROR_UNDEFINED_METHOD rather than throwing.
                        case VANabla.VANabla_Type.UNDEF:
                        default:

                            mcObj.rc = VANabla.VANablaError.ERROR_UNDEFINED_METHOD ;
                            break ;
                    }
                }
            }
            catch (Exception exc)
            {
                if (mcObj != null)
                {
                    // MCTask.isOperationCanceledException tells a cancellation apart from other
                    // exceptions; the message is kept for the error box.
                    mcObj.rc = MCTask.isOperationCanceledException(exc) ? VANabla.VANablaError.CANCELLED_BY_USER : VANabla.VANablaError.EXCEPTION ;
                    mcObj.excStr = exc.Message ;
                }
            }

            // Invoke blocks this task until the UI thread has run the result handler, which
            // touches the window's controls and so must run on the UI thread.
            this.Dispatcher.Invoke(new showSymbolicActionWorkerResultDelegate(this.showSymbolicActionWorkerResult), mcObj) ;
        }

        /// <summary>
        /// Stores F in localVAList by name: a new name appends F, and an existing vector field with
        /// that name receives F's data through copyTo, so that list object stays in place; null or
        /// unnamed input is ignored.
        /// </summary>
        private void saveVectorFieldInLocalVAList(VAVectorField? F)
        {
            if (F != null && F.name.Length > 0)
            {
                VAElement? el = this.localVAList.Find(x => (string.Compare(x.name, F.name) == 0)) ;
                if (el == null)
                {
                    this.localVAList.Add((VAElement)F) ;
                }
                else
                {
                    if (el.isVectorField() == true)
                    {
                        F.copyTo((VAVectorField)el) ;
                    }
                    else
                    {
                        // An element of another kind with the same name is replaced: for example,
                        // a scalar field "X" is removed and the vector field F named "X" is
                        // appended at the end.
                        this.localVAList.Remove(el) ;
                        this.localVAList.Add((VAElement)F) ;
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as saveVectorFieldInLocalVAList, for scalar fields: a scalar field with the
        /// same name is overwritten through copyTo, and an element of another kind with that name
        /// is removed before Om is appended.
        /// </summary>
        private void saveScalarFieldInLocalVAList(VAScalarField? Om)
        {
            if (Om != null && Om.name.Length > 0)
            {
                VAElement? el = this.localVAList.Find(x => (string.Compare(x.name, Om.name) == 0)) ;
                if (el == null)
                {
                    this.localVAList.Add((VAElement)Om) ;
                }
                else
                {
                    if (el.isScalarField() == true)
                    {
                        Om.copyTo((VAScalarField)el) ;
                    }
                    else
                    {
                        this.localVAList.Remove(el) ;
                        this.localVAList.Add((VAElement)Om) ;
                    }
                }
            }
        }

        /// <summary>
        /// Publishes the current working state without closing: the caller's lists are emptied and
        /// refilled with getCopy copies, so later work in this dialog does not change what was
        /// applied.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation() == true)
                {
                    return ;
                }


                // The caller's list objects are cleared and refilled in place; assigning new lists
                // to these fields would not reach the caller.
                this.pOrgFctList.Clear() ;
                this.pOrgMatList.Clear() ;
                this.pOrgScalarList.Clear() ;
                this.pOrgVAList.Clear() ;

                foreach (MCFct elem in this.localFctList)
                {
                    this.pOrgFctList.Add(elem.getCopy()) ;
                }
                foreach (MCMat elem in this.localMatList)
                {
                    this.pOrgMatList.Add(elem.getCopy()) ;
                }
                foreach (MCScalar elem in this.localScalarList)
                {
                    this.pOrgScalarList.Add(elem.getCopy()) ;
                }
                foreach (VAElement elem in this.localVAList)
                {
                    this.pOrgVAList.Add(elem.getCopy()) ;
                }

                // Makes Window_Closing report DialogResult true, even if the window is later
                // closed with Cancel or Escape.
                this.dialogDataChanged = true ;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc) ;
            }
        }

        /// <summary>
        /// Discards the working copies and closes; anything already written by Apply stays in the
        /// caller's lists.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation() == true)
                {
                    return ;
                }

                // Clearing the local lists does not touch the caller's lists, which are separate
                // list objects.
                this.localFctList.Clear() ;
                this.localMatList.Clear() ;
                this.localScalarList.Clear() ;
                this.localVAList.Clear() ;

                this.Close() ;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc) ;
            }
        }

        /// <summary>
        /// Hands the local objects themselves to the caller's lists, empties the local lists, and
        /// closes with DialogResult true.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation() == true)
                {
                    return ;
                }


                this.pOrgFctList.Clear() ;
                this.pOrgMatList.Clear() ;
                this.pOrgScalarList.Clear() ;
                this.pOrgVAList.Clear() ;

                // No getCopy here: the caller receives the very objects this dialog worked on.
                foreach (MCFct elem in this.localFctList)
                {
                    this.pOrgFctList.Add(elem) ;
                }
                foreach (MCMat elem in this.localMatList)
                {
                    this.pOrgMatList.Add(elem) ;
                }
                foreach (MCScalar elem in this.localScalarList)
                {
                    this.pOrgScalarList.Add(elem) ;
                }
                foreach (VAElement elem in this.localVAList)
                {
                    this.pOrgVAList.Add(elem) ;
                }

                this.localFctList.Clear() ;
                this.localMatList.Clear() ;
                this.localScalarList.Clear() ;
                this.localVAList.Clear() ;

                this.DialogResult = true ;

                this.Close() ;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc) ;
            }
        }

        /// <summary>
        /// F1 opens the help file at a keyword; Escape behaves like the Cancel button.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Differentialoperatoren") ;
            }
            else if (e.Key == Key.Escape)
            {
                // buttonCancel_Click does not read its event argument, so passing null works.
                this.buttonCancel_Click(sender, null) ;     // abort (no changes)
            }
        }

        /// <summary>
        /// Vetoes closing while the guard returns true; otherwise, once Apply has been used, sets
        /// DialogResult true so the caller sees that changes were made, even when the window closes
        /// through Cancel, Escape or the title bar.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Check, whether an already running task should be cancelled
                if (this.questionForCancellation() == true)
                {
                    e.Cancel = true;
                    return;
                }

                if (this.dialogDataChanged == true)
                {
                    this.DialogResult = true ;
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc) ;
            }
        }
    }
}
