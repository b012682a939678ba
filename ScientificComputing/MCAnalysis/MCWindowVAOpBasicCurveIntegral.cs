/*
 * Implements a WPF dialog that computes a curve integral of a scalar field Ω or a vector field F
 * along a position-vector curve r(t) with parameter t. The constructor copies the caller's scalar,
 * matrix, function and vector-analysis lists into local working lists. Radio buttons and combo
 * boxes set vaIntegralType, Om, F, rt and t. The action button goes through getDataItem and
 * validationCheck, then runs symbolicActionWorker on a Task, which marshals its result back
 * through the Dispatcher to showSymbolicActionWorkerResult. Apply and OK write the local lists
 * back to the caller's lists, and Cancel discards them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using static MCAnalysis.MCExpression;
using static MCAnalysis.VACurveIntegration;

namespace MCAnalysis
{
   public partial class MCWindowVAOpBasicCurveIntegral : Window
   {
      #region class MCSymbolicObjPassed
      /// <summary>
      /// Carries one calculation request across threads. getDataItem fills the inputs on the UI
      /// thread, the worker writes rc, rcIntegration, the results and excStr, and
      /// showSymbolicActionWorkerResult reads them back and may keep a copy in mcObjForView.
      /// </summary>
      private class MCSymbolicObjPassed
      {
         public VAScalarField  Om;         // scalar field
         public VAVectorField  F;          // vector field
         public VASpaceCurve   vaSpaceCurve;
         public MCIntegrationParameters  mcIntPara; // integration parameter object
         public VAIntegral_Type vaIntegralType;
         /// <summary>
         /// Overall outcome of the curve integral; rcIntegration holds separate integration codes,
         /// one per array entry, which showSymbolicActionWorkerResult checks on their own.
         /// </summary>
         public VACurveIntError rc;              // Return code
         public MCIntegration.MCIntegrationReturnCode[] rcIntegration;
         public string  excStr;  // Exception String
         /// <summary>
         /// Set from checkBoxNumeric in getDataItem.
         /// </summary>
         public bool    numeric;  // true behandlen, false nicht behandeln

         /// <summary>
         /// The worker sets only one of resultScalar or resultVector, depending on the integral
         /// type. It creates resultFct only when resultScalar is symbolic.
         /// </summary>
         public MCFct      resultFct;
         public MCScalar   resultScalar;
         public MCMat      resultVector;
         public string     targetName;

         /// <summary>
         /// UNDEF codes and null references mark a request that no calculation has touched yet.
         /// </summary>
         public MCSymbolicObjPassed()
         {
            this.Om            = null;
            this.F             = null;
            this.vaSpaceCurve  = null;
            this.mcIntPara     = null;
            this.vaIntegralType= VAIntegral_Type.UNDEF;
            this.rc            = VACurveIntError.UNDEF;
            this.rcIntegration = null;
            this.excStr        = string.Empty;
            this.numeric       = false;

            this.resultFct     = null;
            this.resultScalar  = null;
            this.resultVector  = null;
            this.targetName    = string.Empty;
         }
         /// <summary>
         /// Copies references only, so the copy shares mcIntPara, rcIntegration and the result
         /// objects with org. Later changes to org.resultVector's elements also show through the
         /// copy.
         /// </summary>
         public MCSymbolicObjPassed(MCSymbolicObjPassed org)
         {
            this.Om             = org.Om;
            this.F              = org.F;
            this.vaSpaceCurve   = org.vaSpaceCurve;
            this.mcIntPara      = org.mcIntPara;
            this.vaIntegralType = org.vaIntegralType;
            this.rc             = org.rc;
            this.rcIntegration  = org.rcIntegration;
            this.excStr         = org.excStr;
            this.numeric        = org.numeric;

            this.resultFct      = org.resultFct;
            this.resultScalar   = org.resultScalar;
            this.resultVector   = org.resultVector;
            this.targetName     = org.targetName;
         }

         /// <summary>
         /// Dereferences mcIntPara without a null check; getDataItem always assigns it. True means
         /// the integral is indefinite, which getDataItem sets when both bounds are left empty in
         /// symbolic mode.
         /// </summary>
         public bool isCompletelyUnbestimmt()
         {
            if( mcIntPara.isBestimmt ) return false;
            return true;
         }
      };
      #endregion

      /// <summary>
      /// Lists owned by the caller. They are changed only by Apply and OK.
      /// </summary>
      private List<MCScalar>    pOrgScalarList;
      private List<MCMat>       pOrgMatList;
      private List<MCFct>       pOrgFctList;
      private List<VAElement>   pOrgVAList;
      /// <summary>
      /// Working lists that the sub-dialogs, the bound evaluator and the worker operate on, so
      /// edits here do not reach the caller until Apply or OK.
      /// </summary>
      private List<MCScalar>    localScalarList;
      private List<MCMat>       localMatList;
      private List<MCFct>       localFctList;
      private List<VAElement>   localVAList;

      /// <summary>
      /// Set by Apply; Window_Closing turns it into DialogResult = true, so the caller learns about
      /// applied data even if the window is later cancelled.
      /// </summary>
      private bool dialogDataChanged;
      private MCOptions mcOpt;

      /// <summary>
      /// Current selections, kept in step by the combo-box SelectionChanged handlers. Om and F are
      /// kept apart, so switching the integral type keeps the earlier choice of the other kind.
      /// </summary>
      private VAScalarField    Om;         // scalar field
      private VAVectorField     F;          // vector field
      private VAPosVector      rt;
      private MCScalar         t;
      private VAIntegral_Type vaIntegralType;

      /// <summary>
      /// Holds the numeric integration settings that the numeric-parameters dialog receives.
      /// getDataItem copies them into every new request.
      /// </summary>
      private MCIntegrationParameters mcIntParaForMethod;

      // Operation Variables
      private Task symbolicActionWorker_Task;

      // Calculations
      private MCSymbolicObjPassed mcObjForView;

      /// <summary>
      /// Saved cursor that dialogIsEnabled(true) restores after the wait cursor.
      /// </summary>
      private Cursor orgCursor;


      /// <summary>
      /// Constructor for integral-operation call
      /// </summary>
      public MCWindowVAOpBasicCurveIntegral(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL)
      {
         InitializeComponent();
         // Loads the window icon from a pack URI resource of the application.
         var uriSource = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
         Icon = BitmapFrame.Create(uriSource);


         symbolicActionWorker_Task = null;

         // Captured before any calculation can switch to the wait cursor.
         this.orgCursor = this.Cursor;
         mcOpt = MCOptions.getMainOptionElement();

         pOrgScalarList = pOSL;
         pOrgMatList    = pOML;
         pOrgFctList    = pOFL;
         pOrgVAList     = pOVAL;

         localScalarList = new List<MCScalar>();
         localMatList    = new List<MCMat>();
         localFctList    = new List<MCFct>();
         localVAList     = new List<VAElement>();


         dialogDataChanged = false;

         Om = null;
         F  = null;
         rt = null;
         t  = null;

         vaIntegralType = VAIntegral_Type.UNDEF;

         this.mcObjForView = null;

         // Numeric defaults come from the global options object and can be changed later through
         // buttonNumericParameters_Click.
         mcIntParaForMethod = new MCIntegrationParameters();
         mcIntParaForMethod.getNumericsFromOptions(mcOpt);

         this.textBoxTarget.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
         this.textBoxTarget.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
         // Default target name, so a result is stored as a new variable unless the user clears
         // this field.
         this.textBoxTarget.Text = "I_Curve";


         this.textBoxLowerBound.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
         this.textBoxLowerBound.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

         this.textBoxUpperBound.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
         this.textBoxUpperBound.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

         // The local lists receive getCopy() results rather than the caller's objects. Each null
         // caller list is skipped, leaving its local list empty.
         if( pOrgScalarList != null )
         {
            foreach( MCScalar scl in pOrgScalarList )
            {
               localScalarList.Add( scl.getCopy() );
            }
         }
         if( pOrgFctList != null )
         {
            foreach( MCFct mfu in pOrgFctList )
            {
               localFctList.Add( mfu.getCopy() );
            }
         }
         if( pOrgMatList != null )
         {
            foreach( MCMat mat in pOrgMatList )
            {
               localMatList.Add( mat.getCopy() );
            }
         }
         if( pOrgVAList != null )
         {
            foreach (VAElement va in pOrgVAList)
            {
               localVAList.Add(va.getCopy());
            }
         }

         label_OmF.Content = "Ω:";
         label_rt.Content  = "r(t):";
         label_t.Content   = "t:";

         // Preselects Ω·dr when any scalar field exists, F·dr when only vector fields exist, and
         // Ω·dr when there are no fields at all. For example, with two vector fields and no scalar
         // field, radioButton_Fdr is checked.
         if( localVAList.Count(x => x.isScalarField()) > 0 )
         {
            radioButton_Omdr.IsChecked = true;
         }
         else if( localVAList.Count(x => x.isVectorField()) > 0 )
         {
            radioButton_Fdr.IsChecked = true;
         }
         else
         {
            radioButton_Omdr.IsChecked = true;
         }


         // The t list must exist before rt and Ω/F, because every combo-box default below depends
         // on filled item lists.
         updateComboBox_t();
         updateComboBox_rt();

         if( comboBox_OmF.Items.Count > 0 ) comboBox_OmF.SelectedIndex = 0;
         if( comboBox_rt.Items.Count > 0 )  comboBox_rt.SelectedIndex  = 0;
         // The extra SelectedItem test keeps a selection that updateComboBox_t restored, and
         // otherwise falls back to the first scalar.
         if (comboBox_t.Items.Count > 0 && comboBox_t.SelectedItem == null ) comboBox_t.SelectedIndex = 0;


         // prepare dialog display
         labelEqualResult.Visibility = Visibility.Hidden;
         // The result controls stay hidden until showSymbolicActionWorkerResult reports a
         // successful calculation.
         buttonViewResult.Visibility = Visibility.Hidden;
         labelViewResult.Visibility  = Visibility.Hidden;
      }

      private void showStdExceptionMessage(Exception exc, string msgFirst = "")
      {
         MCVarious.showStdExceptionMessage(exc, msgFirst, "");
      }

      /// <summary>
      /// Rebuilds the Ω/F list for the current integral type: scalar fields for OM_DS and OM_DR,
      /// vector fields for F_DR, F_X_DR and F_DS, and nothing for DS or UNDEF. The label shows
      /// which kind is expected.
      /// </summary>
      private void updateComboBox_OmF()
      {
         comboBox_OmF.Items.Clear();
         if( isPureDSIntegral() )
         {
            label_OmF.Content = "-:";
            // A pure ds integral needs no field, so the list stays empty.
            comboBox_OmF.SelectedItem = null;
         }
         else if( isScalarFunctionIntegral() )
         {
            label_OmF.Content = "Ω:";
            foreach( var va in localVAList )
            {
               if( va.isScalarField() && !va.isDraft )
               {
                  // The `?.isDraft == false` test also drops fields whose vaCoordSys is null, so
                  // only fields with a finished coordinate system are offered.
                  if( ((VAScalarField)va).vaCoordSys?.isDraft == false )
                  {
                     comboBox_OmF.Items.Add( va.name );
                  }
               }
            }
            // With no earlier choice, the first entry is taken; otherwise the stored field is
            // reselected by name.
            if( this.Om == null && comboBox_OmF.Items.Count > 0 )
            {
               comboBox_OmF.SelectedIndex = 0;
            }
            else
            {
               comboBox_OmF.SelectedItem  = this.Om?.name;
            }
         }
         else if( isVectorFieldIntegral() )
         {
            label_OmF.Content = "F:";
            foreach( var va in localVAList )
            {
               if( va.isVectorField() && !va.isDraft )
               {
                  if( ((VAVectorField)va).vaCoordSys?.isDraft == false )
                  {
                     comboBox_OmF.Items.Add( va.name );
                  }
               }
            }
            if( this.F == null && comboBox_OmF.Items.Count > 0 )
            {
               comboBox_OmF.SelectedIndex = 0;
            }
            else
            {
               comboBox_OmF.SelectedItem  = this.F?.name;
            }
         }
         else
         {
            comboBox_OmF.SelectedItem  = null;
         }
      }
      /// <summary>
      /// Rebuilds the curve list from non-draft position vectors with a non-draft coordinate
      /// system, then tries to restore the previous selection by name.
      /// </summary>
      private void updateComboBox_rt()
      {
         string oSel = comboBox_rt.SelectedItem?.ToString();

         comboBox_rt.Items.Clear();
         foreach( var va in localVAList )
         {
            if( va.isPosVector() && !va.isDraft )
            {
               if( ((VAPosVector)va).vaCoordSys?.isDraft == false )
               {
                  comboBox_rt.Items.Add( va.name );
               }
            }
         }

         comboBox_rt.SelectedItem  = oSel;
      }
      /// <summary>
      /// Offers every local scalar as the parameter t, with no filter, and tries to restore the
      /// previous selection by name.
      /// </summary>
      private void updateComboBox_t()
      {
         string oSel = comboBox_t.SelectedItem?.ToString();

         comboBox_t.Items.Clear();

         foreach( var sc in localScalarList )
         {
            comboBox_t.Items.Add(sc.name);
         }

         comboBox_t.SelectedItem = oSel;
      }

      /// <summary>
      /// One handler serves all six integral-type radio buttons. It stores the type of the sender,
      /// shows that type's info image, and collapses any other visible info image. For example,
      /// clicking radioButton_Fds sets F_DS, shows imageFds_info, and hides imageOmdr_info if it
      /// was visible.
      /// </summary>
      private void radioButton_AllOps_Checked( object sender, RoutedEventArgs e )
      {
         try
         {
            if( sender == radioButton_Omds   )
            {
               this.vaIntegralType    = VAIntegral_Type.OM_DS;
               imageOmds_info.Visibility = Visibility.Visible;
            }
            else if( imageOmds_info.Visibility == Visibility.Visible )
            {
               imageOmds_info.Visibility = Visibility.Collapsed;
            }

            if( sender == radioButton_Omdr   )
            {
               this.vaIntegralType    = VAIntegral_Type.OM_DR;
               imageOmdr_info.Visibility = Visibility.Visible;
            }
            else if( imageOmdr_info.Visibility == Visibility.Visible )
            {
               imageOmdr_info.Visibility = Visibility.Collapsed;
            }

            if( sender == radioButton_ds     )
            {
               this.vaIntegralType    = VAIntegral_Type.DS;
               imageds_info.Visibility = Visibility.Visible;
            }
            else if( imageds_info.Visibility == Visibility.Visible )
            {
               imageds_info.Visibility = Visibility.Collapsed;
            }

            if( sender == radioButton_Fdr   )
            {
               this.vaIntegralType    = VAIntegral_Type.F_DR;
               imageFdr_info.Visibility = Visibility.Visible;
            }
            else if( imageFdr_info.Visibility == Visibility.Visible )
            {
               imageFdr_info.Visibility = Visibility.Collapsed;
            }

            if( sender == radioButton_Fxdr   )
            {
               this.vaIntegralType    = VAIntegral_Type.F_X_DR;
               imageFxdr_info.Visibility = Visibility.Visible;
            }
            else if( imageFxdr_info.Visibility == Visibility.Visible )
            {
               imageFxdr_info.Visibility = Visibility.Collapsed;
            }

            if( sender == radioButton_Fds    )
            {
               this.vaIntegralType    = VAIntegral_Type.F_DS;
               imageFds_info.Visibility = Visibility.Visible;
            }
            else if( imageFds_info.Visibility == Visibility.Visible )
            {
               imageFds_info.Visibility = Visibility.Collapsed;
            }

            // The required field kind may have changed, so the Ω/F list is rebuilt after the type
            // is set.
            updateComboBox_OmF();
         }
         catch (Exception exc)
         {
            showStdExceptionMessage(exc);
         }
      }
      bool isPureDSIntegral()
      {
         return (vaIntegralType == VAIntegral_Type.DS);
      }
      bool isScalarFunctionIntegral()
      {
         // OM_DS and OM_DR integrate a scalar field; UNDEF matches none of the three predicates.
         return (vaIntegralType == VAIntegral_Type.OM_DS ||
                 vaIntegralType == VAIntegral_Type.OM_DR);
      }
      bool isVectorFieldIntegral()
      {
         return (vaIntegralType == VAIntegral_Type.F_DR  ||
                 vaIntegralType == VAIntegral_Type.F_X_DR  ||
                 vaIntegralType == VAIntegral_Type.F_DS );
      }
      /// <summary>
      /// Resolves the selected name to the field object in localVAList and stores it in Om or F,
      /// depending on the current integral type.
      /// </summary>
      private void comboBox_OmF_SelectionChanged( object sender, SelectionChangedEventArgs e )
      {
         try
         {
            string omegaName = comboBox_OmF.SelectedItem?.ToString() ?? string.Empty;
            // An empty selection, as while the list is being cleared, returns early and leaves Om
            // and F unchanged.
            if( omegaName.Length == 0 ) return;

            if(isPureDSIntegral())
            {
               return;
            }
            else if( isScalarFunctionIntegral() )
            {
               // Find returns null when no scalar field has that name, and validationCheck then
               // reports the missing Ω.
               Om = (VAScalarField)localVAList.Find(x => x.isScalarField() && string.Compare(x.name,omegaName) == 0);
            }
            else if( isVectorFieldIntegral() )
            {
               F = (VAVectorField)localVAList.Find(x => x.isVectorField() && string.Compare(x.name,omegaName) == 0);
            }
         }
         catch (Exception exc)
         {
            showStdExceptionMessage(exc);
         }
      }


      /// <summary>
      /// Unlike the Ω/F handler there is no early return, so rt follows every selection change,
      /// including a cleared list.
      /// </summary>
      private void comboBox_rt_SelectionChanged( object sender, SelectionChangedEventArgs e )
      {
         try
         {
            string selName = comboBox_rt.SelectedItem?.ToString() ?? string.Empty;

            rt = (VAPosVector)localVAList.Find(x => x.isPosVector() && string.Compare(x.name,selName) == 0);
         }
         catch (Exception exc)
         {
            showStdExceptionMessage(exc);
         }
      }
      private void comboBox_t_SelectionChanged( object sender, SelectionChangedEventArgs e )
      {
         try
         {
            string selName = comboBox_t.SelectedItem?.ToString() ?? string.Empty;

            // Looks the name up among all local scalars; the result becomes the integration
            // variable in getDataItem.
            t = localScalarList.Find(x => string.Compare(x.name,selName) == 0);
         }
         catch (Exception exc)
         {
            showStdExceptionMessage(exc);
         }
      }

      /// <summary>
      /// A double-click opens the definition dialog for the typed name on the local lists. After a
      /// confirmed dialog, the list is rebuilt and the selection handler is called directly; the
      /// handlers ignore their null arguments.
      /// </summary>
      private void comboBox_AllOps_MouseDoubleClick( object sender, MouseButtonEventArgs e )
      {
         try
         {
            // While a calculation is running, no definition dialog may change the lists the worker
            // uses.
            if( questionForCancellation( ) ) return;

            // Definition oder Berechnungsfunktionen erzeugen neue MCScalar/Mat(Vect)/Fct-Variable

            string itemName = ((ComboBox)sender).Text;

            if( sender == comboBox_OmF && isPureDSIntegral() )
            {
               return;
            }
            
            if( sender == comboBox_OmF && isScalarFunctionIntegral() )
            {
               MCWindowVADefScalarField dsClass = new MCWindowVADefScalarField( localScalarList, localMatList, localFctList, localVAList,
                                                                                itemName, null );
               if( dsClass.ShowDialog().GetValueOrDefault() )
               {
                  updateComboBox_OmF();
                  comboBox_OmF_SelectionChanged(null,null);
               }
            }
            else if( sender == comboBox_OmF && isVectorFieldIntegral() )
            {
               MCWindowVADefVectorField dsClass = new MCWindowVADefVectorField( localScalarList, localMatList, localFctList, localVAList,
                                                                                itemName, null );
               if( dsClass.ShowDialog().GetValueOrDefault() )
               {
                  updateComboBox_OmF();
                  comboBox_OmF_SelectionChanged(null,null);
               }
            }
            else
            if( sender == comboBox_rt )
            {
               MCWindowVADefPosVector dsClass = new MCWindowVADefPosVector( localScalarList, localMatList, localFctList, localVAList,
                                                                            itemName, null );
               if( dsClass.ShowDialog().GetValueOrDefault() )
               {
                  updateComboBox_rt();
                  comboBox_rt_SelectionChanged(null,null);
               }
            }
            else if( sender == comboBox_t )
            {
               // The scalar dialog's result is not checked; the t list is refreshed below in every
               // case.
               MCWindowDefScalar dsClass = new MCWindowDefScalar( localScalarList, localMatList, localFctList, itemName );
               dsClass.ShowDialog();
            }

            // Runs after every branch, because any definition dialog can add or change scalars in
            // localScalarList.
            updateComboBox_t();
            comboBox_t_SelectionChanged(null,null);

         }
         catch (Exception exc)
         {
            showStdExceptionMessage(exc);
         }
      }

      /// <summary>
      /// Typing in the target box drops the previous result, so buttonViewResult_Click then shows
      /// nothing.
      /// </summary>
      private void TextBoxTarget_TextInput( object sender, TextCompositionEventArgs e )
      {
         mcObjForView = null;
      }

      /// <summary>
      /// Collects every problem into one message and shows a single box. It returns false when
      /// anything was found.
      /// </summary>
      private bool validationCheck(MCSymbolicObjPassed mcObj)
      {
         bool check_ok = true;
         string errMsg = string.Empty;

         if( mcObj.targetName.Length > 0 )
         {
            // Any complaint about the target name is appended through the ref errMsg. An empty
            // target skips the check, and the result is then not stored as a variable.
            MCExpression.isValidName(mcObj.targetName, ref errMsg, null, 16);
         }

         if( mcObj.vaIntegralType == VAIntegral_Type.UNDEF )
         {
            errMsg += "- Es ist kein Kurvenintegraltyp ausgewählt.\r\n";
         }
         if( mcObj.vaIntegralType == VAIntegral_Type.OM_DS ||  mcObj.vaIntegralType == VAIntegral_Type.OM_DR )
         {
            if( mcObj.Om == null )
            {
               errMsg += "- Es ist kein Skalarfeld Ω ausgewählt.\r\n";
            }
         }
         if( mcObj.vaIntegralType == VAIntegral_Type.F_DR ||  mcObj.vaIntegralType == VAIntegral_Type.F_X_DR || mcObj.vaIntegralType == VAIntegral_Type.F_DS )
         {
            if( mcObj.F == null )
            {
               errMsg += "- Es ist kein Vektorfeld F ausgewählt.\r\n";
            }
         }
         // Reports a missing curve when vaSpaceCurve or its a member is null.
         if( mcObj.vaSpaceCurve?.a == null )
         {
            errMsg += "- Es ist keine Parameterfunktion r(t) ausgewählt.\r\n";
         }
         // The variable is null when no t was selected, because getDataItem copies the t field
         // into it.
         if( mcObj.mcIntPara.variable == null )
         {
            errMsg += "- Es ist kein Parameter t der Parameterfunktion r(t) ausgewählt.\r\n";
         }

         if (errMsg.Length > 0)
         {
            MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errMsg, "Fehler");
            check_ok = false;
         }

         return check_ok;
      }

      /// <summary>
      /// Builds a request from the current selections and the bound text boxes. On any input error
      /// it shows one message and returns null. In symbolic mode: both bounds empty gives an
      /// indefinite integral (isBestimmt = false), exactly one empty bound is an error, and two
      /// bounds leave isBestimmt as initialized. In numeric mode each empty bound is an error.
      /// </summary>
      private MCSymbolicObjPassed getDataItem()
      {
         MCSymbolicObjPassed obj = new MCSymbolicObjPassed();
         obj.Om              = Om;
         obj.F               = F;
         // The curve is built from rt and the name of t; t being null passes a null name.
         obj.vaSpaceCurve    = new VASpaceCurve("IntegrationCurve", rt, t?.name);
         obj.vaIntegralType  = vaIntegralType;
         obj.targetName      = this.textBoxTarget.Text;
         obj.numeric         = this.checkBoxNumeric.IsChecked == true;

         string  errMsg  = string.Empty;
         MCSymTab        tmpTab     = null;

         int  boundsCount = 0;

         // The evaluator works on the local lists, so the bounds may refer to variables defined in
         // this dialog.
         MCExpressionEval evalCls = new MCExpressionEval( localScalarList, localMatList, localFctList );

         MCIntegrationParameters  mcIntPara = new MCIntegrationParameters();
         obj.mcIntPara = mcIntPara;
         // Takes the numeric settings edited through buttonNumericParameters_Click.
         mcIntPara.getNumericOptionParametersFrom(this.mcIntParaForMethod);

         mcIntPara.variable = t;
         // mcIntPara.variable is the same object as t in localScalarList, so setToUsableVariable
         // changes that local scalar itself.
         if( mcIntPara.variable?.isFixValue() == true )
         {
            mcIntPara.variable.setToUsableVariable();
         }
         
         string tmpStr = MCExpression.prepareForProcessing(textBoxLowerBound.Text);
         if (tmpStr.Length > 0)
         {
            try
            {
               // A bound must evaluate to a real scalar, for example "2*pi". The copy keeps its
               // processed source text in str_value.
               tmpTab = evalCls.eval(tmpStr, 0);
               if (!tmpTab.isRealScalar())
               {
                  errMsg += "- untere Grenze a ist kein reeller Skalar.\r\n";
               }
               else
               {
                  mcIntPara.a = tmpTab.mcScalar.getCopy();
                  mcIntPara.a.str_value = MCIntegrationParameters.assignStrValue(tmpStr);
               }
            }
            catch
            {
               errMsg += "- untere Grenze nicht lesbar.\r\n";
            }
         }
         else
         {
            if( this.checkBoxNumeric.IsChecked == true )
            {
               errMsg += "- Es ist ein numerisches Verfahren angewählt, aber keine untere Grenze eingegeben.\r\n";
            }
            // Counts empty bounds; the count is checked only in symbolic mode below.
            boundsCount++;
         }

         tmpStr = MCExpression.prepareForProcessing(textBoxUpperBound.Text);
         if (tmpStr.Length > 0)
         {
            try
            {
               tmpTab = evalCls.eval(tmpStr, 0);
               if (!tmpTab.isRealScalar())
               {
                  errMsg += "- obere Grenze b ist kein reeller Skalar.\r\n";
               }
               else
               {
                  mcIntPara.b = tmpTab.mcScalar.getCopy();
                  mcIntPara.b.str_value = MCIntegrationParameters.assignStrValue(tmpStr);
               }
            }
            catch
            {
               errMsg += "- obere Grenze nicht lesbar.\r\n";
            }
         }
         else
         {
            if( this.checkBoxNumeric.IsChecked == true )
            {
               errMsg += "- Es ist ein numerisches Verfahren angewählt, aber keine obere Grenze eingegeben.\r\n";
            }
            boundsCount++;
         }
         
         // Compares with false, so a null IsChecked leaves the method from the copied options,
         // just as the numeric checks above use true.
         if( this.checkBoxNumeric.IsChecked == false )
         {
            mcIntPara.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;
            // Example: lower bound "0" and upper bound empty gives boundsCount 1, which is
            // ambiguous and rejected; both empty gives 2, an indefinite integral.
            if( boundsCount == 1 )
            {
               errMsg += "- Es ist nicht klar, ob das Integral symbolisch mit oder ohne Grenzen berechnet werden soll! Es ist nur eine Grenze angegeben.\r\n";
            }
            else if( boundsCount == 2 )
            {
               mcIntPara.isBestimmt = false;
            }
         }

         if (errMsg.Length > 0)
         {
            MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n" + "Es konnten nicht alle Felder fehlerfrei eingelesen werden!" + "\r\n\r\n" + errMsg, "Fehler");
            return null;
         }

         return obj;
      }

      /// <summary>
      /// Shows the stored result in the matching viewer, trying resultFct first, then resultVector,
      /// then resultScalar. A symbolic scalar therefore appears as a function.
      /// </summary>
      private void buttonViewResult_Click( object sender, RoutedEventArgs e )
      {
         try
         {
            if( questionForCancellation( ) ) return;

            if( mcObjForView == null ) return;

            if (mcObjForView.resultFct != null)
            {
               MCWindowDefFctResultFunction frwd = new MCWindowDefFctResultFunction(mcObjForView.resultFct.fctStr);
               frwd.ShowDialog();
            }
            else if (mcObjForView.resultVector != null)
            {
               MCWindowDefMatrixData dmClass = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, mcObjForView.resultVector);
               dmClass.ShowDialog();
               // The matrix viewer is disposed explicitly after its modal run.
               dmClass.Dispose();
            }
            else if (mcObjForView.resultScalar != null)
            {
               MCWindowDefFctResultFunction frwd = new MCWindowDefFctResultFunction(mcObjForView.resultScalar.getStringValue(MCOptions.MCPrecision.DISPLAY));
               frwd.ShowDialog();
            }
         }
         catch (Exception exc)
         {
            showStdExceptionMessage(exc);
         }

      }

      /// <summary>
      /// Opens the numeric settings dialog on mcIntParaForMethod, which getDataItem reads on every
      /// later run.
      /// </summary>
      private void buttonNumericParameters_Click( object sender, RoutedEventArgs e )
      {
         try
         {
            if( questionForCancellation( ) ) return;

            MCWindowOpFctIntNumericParameters frwdClass = new MCWindowOpFctIntNumericParameters(this.mcIntParaForMethod);
            frwdClass.ShowDialog();
         }
         catch (Exception exc)
         {
            showStdExceptionMessage(exc);
            return;
         }
      } // buttonNumericParameters

      /// <summary>
      /// Toggles the input controls and the wait cursor around a calculation. The buttons stay
      /// enabled, and their handlers rely on questionForCancellation instead.
      /// </summary>
      private void dialogIsEnabled( bool isEn )
      {
         groupBoxIntegralType.IsEnabled = isEn;

         comboBox_OmF.IsEnabled         = isEn;
         comboBox_rt.IsEnabled          = isEn;
         comboBox_t.IsEnabled           = isEn;
         textBoxLowerBound.IsEnabled    = isEn;
         textBoxUpperBound.IsEnabled    = isEn;
         textBoxTarget.IsEnabled        = isEn;
         checkBoxNumeric.IsEnabled      = isEn;

         if( isEn ) this.Cursor = orgCursor;
         else       this.Cursor = Cursors.Wait;
         // Runs on both transitions. Since buttonAction_Click disables the dialog before starting
         // the Task, the token passed to StartNew comes from this reset.
         MCTask.resetCtsAndToken();
      }
      /// <summary>
      /// Delegates to MCTask with the running Task. Callers abandon their action when it returns
      /// true.
      /// </summary>
      private bool questionForCancellation()
      {
         string question = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\n" +
                           "Soll die Berechnung abgebrochen werden?";
         return MCTask.questionForCancellation(symbolicActionWorker_Task, question);
      }

      /// <summary>
      /// Order: guard against a running Task, build the request, validate it, hide old results,
      /// disable the inputs, and only then start the worker, so a rejected input never starts a
      /// calculation.
      /// </summary>
      private void buttonAction_Click( object sender, RoutedEventArgs e )
      {
         MCSymbolicObjPassed mcObjPassed;

         try
         {
            if( questionForCancellation( ) ) return;

            mcObjPassed = this.getDataItem();

            // getDataItem has already shown its own message when it returns null.
            if( mcObjPassed == null ) return;                      // Eingaben prüfen
            if( !validationCheck( mcObjPassed ) ) return;          //        "


            labelEqualResult.Visibility = Visibility.Hidden;
            buttonViewResult.Visibility = Visibility.Hidden;
            labelEqualResult2.Visibility= Visibility.Hidden;
            labelViewResult.Visibility  = Visibility.Hidden;

            dialogIsEnabled(false);


            // start worker thread
            symbolicActionWorker_Task = Task.Factory.StartNew( () => symbolicActionWorker( mcObjPassed ), MCTask.cancellationToken);
         }
         catch (Exception exc)
         {
            // Re-enables the dialog if starting the Task threw, so the window does not stay
            // locked.
            dialogIsEnabled(true);
            showStdExceptionMessage(exc);
         }
      }

      /// <summary>
      /// Runs on the UI thread via Dispatcher.Invoke from the worker. It re-enables the dialog,
      /// shows the result or the error, and may store the result under the target name.
      /// </summary>
      private void showSymbolicActionWorkerResult( MCSymbolicObjPassed mcObj )
      {
         try
         {
            dialogIsEnabled(true);

            // A null code array counts as success. Otherwise every code must be NO_ERROR or
            // PARTIALLY_OR_COMPLETELY_NO_SOLUTION. Example: [NO_ERROR,
            // PARTIALLY_OR_COMPLETELY_NO_SOLUTION] gives bc_all_ok true and button_count 1.
            bool bc_all_ok = (mcObj.rcIntegration == null || mcObj.rcIntegration.All( x => x == MCIntegration.MCIntegrationReturnCode.NO_ERROR ||
                                                                                           x == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION)); // check all return codes for right returns
            int  button_count = (mcObj.rcIntegration == null ? 0 : mcObj.rcIntegration.Count( x => x == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION)); // check all return codes for unresolved integrals

            if( mcObj.rc == VACurveIntError.NO_ERROR && bc_all_ok )
            {
               // Shallow copy for the view button. It shares resultVector, so the zeroing below
               // also affects what the view shows.
               mcObjForView = new MCSymbolicObjPassed(mcObj);

               // The value appears inline only for a definite integral with a scalar result and no
               // unresolved parts.
               if (mcObj.mcIntPara.isBestimmt && mcObj.resultScalar != null && button_count == 0)
               {
                  labelEqualResult2.Visibility = Visibility.Visible;
                  labelViewResult.Content  = mcObj.resultScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                  labelViewResult.Visibility = Visibility.Visible;
               }
               labelEqualResult.Visibility = Visibility.Visible;
               buttonViewResult.Visibility = Visibility.Visible;

               if( button_count > 0 )
               {
                  string msgTxt = "Berechnung kehrt mit Fehlercode zurück!\r\n\n" +
                                  "Es ist bei der Berechnung der Return-Code [" + MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION.ToString() + "] aufgetreten.\r\n\n";
                  string msgCap = "Unvollständiges Berechnungsergebnis!";

                  // Indefinite results keep the unsolved parts as sub-integrals, so this case gets
                  // only an information box rather than a warning.
                  if( mcObj.isCompletelyUnbestimmt() )
                  {
                     msgTxt += "Die nicht gelösten Teile des Integrals stehen weiterhin als Teil-Integrale im Ergebnis!";
                     MessageBox.Show(msgTxt, msgCap);
                  }
                  else if( mcObj.resultScalar != null )
                  {
                     msgTxt += "Der \"Wert\" der symbolischen Integral-Berechnung konnte im (bestimmten) Integral nicht vollständig richtig berechnet werden!";
                     MessageBox.Show(msgTxt, msgCap, MessageBoxButton.OK, MessageBoxImage.Warning);
                  }
                  else if( mcObj.resultVector != null )
                  {
                     // Each element of the vector result takes its numeric value from a scalar
                     // 0.0, matching the message that the values were reset to zero.
                     MCScalar dummyScalar = new MCScalar(0.0);
                     for( int i = 0; i < mcObj.resultVector.rows; i++ )
                     {
                        for( int j = 0; j < mcObj.resultVector.columns; j++ )
                        {
                           mcObj.resultVector.m[i, j].getNumericValueFrom(dummyScalar);
                        }
                     }
                     msgTxt += "Die \"Werte\" des Ergebnis-Vektors konnten im (bestimmten) Integral der symbolischen Berechnung nicht vollständig richtig berechnet werden. Sie wurden wieder einheitlich auf 0 gesetzt! In der Ansicht können ggf. die Werte mit \"übernehmen\" numerisch ermittelt werden.";
                     MessageBox.Show(msgTxt, msgCap, MessageBoxButton.OK, MessageBoxImage.Warning);
                  }
                  else if( mcObj.resultFct != null )
                  {
                     msgTxt += "Der \"Wert\" der Ergebnis-Funktion konnte im (bestimmten) Integral der symbolischen Berechnung nicht vollständig richtig berechnet werden.";
                     MessageBox.Show(msgTxt, msgCap, MessageBoxButton.OK, MessageBoxImage.Warning);
                  }
               }

               // Ergebnis in eine neue Variable zuweisen
               if( mcObj.targetName.Length > 0 )
               {
                  MCVarious.MCReg mcReg = null;
                  // Checked before resultScalar, so a symbolic scalar result is stored as a
                  // function under the target name.
                  if( mcObj.resultFct != null )
                  {
                     mcObj.resultFct.name = mcObj.targetName;
                     if( MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcObj.resultFct) )
                     {
                        mcReg = MCVarious.placeMCFctInList(localScalarList, localMatList, localFctList, mcObj.resultFct);
                     }
                  }
                  else if ( mcObj.resultScalar != null && button_count == 0 )
                  {
                     mcObj.resultScalar.name = mcObj.targetName;
                     if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcObj.resultScalar))
                     {
                        mcReg = MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, mcObj.resultScalar);
                     }
                  }
                  else if (mcObj.resultVector != null)
                  {
                     mcObj.resultVector.name = mcObj.targetName;
                     if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcObj.resultVector))
                     {
                        mcReg = MCVarious.placeMCMatInList( localScalarList, localMatList, localFctList, mcObj.resultVector);
                     }
                  }

                  // Liste im Dialog updaten
                  if( mcReg?.scalarListChanged == true )
                  {
                     // Storing a scalar can change the t candidates, so that list is refreshed
                     // when placeMCScalarInList reports a change.
                     updateComboBox_t();
                  }
               }
            }
            else
            {
               // Any failure clears the viewable result, so the view button shows nothing.
               mcObjForView = null;

               if (mcObj.rc == VACurveIntError.CANCELLED_BY_USER)
               {
                  // A user cancellation gets only the short message and returns.
                  MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n[rc=" + mcObj.rc.ToString() + "]", "Fehler aufgetreten!");
                  return;
               }

               if ( mcObj.rc == VACurveIntError.COORDSYS_NOT_KARTESIAN_ERROR )
               {
                  string msgTxt = "Das Skalarfeld oder das Vektorfeld muss kartesisch definiert sein! Mit diesem Koordinatensystem "
                                + "lässt sich das ausgewählte Kurven-Integral nicht berechnen! (siehe auch Hinweis in der Hilfe).";
                  MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n[rc=" + mcObj.rc.ToString() + "]\r\n\n" + msgTxt, "Fehler aufgetreten!");
               }
               else if (mcObj.rc == VACurveIntError.COORDSYS_PARAMETER_NOSCALAR_ERROR)
               {
                  string msgTxt = "Mindestens einer der Parameter 'x', 'y' oder 'z' des kartesischen Koordinatensytems ist nicht als Skalar eingetragen!";
                  MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n[rc=" + mcObj.rc.ToString() + "]\r\n\n"+ msgTxt, "Fehler aufgetreten!");
               }
               else if (mcObj.rc == VACurveIntError.CURVE_INTEGRATION_COORDSYSDEF_ERROR)
               {
                  string msgTxt = "Diese Definition des Kurvenvektors lässt eine Integration nicht zu! Mindestens eine Parameterdefinition ist eine Funktion von sich selbst!";
                  MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n[rc=" + mcObj.rc.ToString() + "]\r\n\n" + msgTxt, "Fehler aufgetreten!");
               }
               else if (mcObj.rc == VACurveIntError.ERROR_IN_CALCULATION_OF_DRDT)
               {
                  string msgTxt = "Fehler in der Berechnung des Tangentenvektors dr/dt!";
                  MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n[rc=" + mcObj.rc.ToString() + "]\r\n\n" + msgTxt, "Fehler aufgetreten!");
               }
               else if (mcObj.rc == VACurveIntError.NO_ERROR && (bc_all_ok == false))
               {
                  string msgTxt = "Fehler" + "\r\n";
                  for( int i = 0; i < mcObj.rcIntegration.Length; i++  )
                  {
                     msgTxt += "\t[" + mcObj.rcIntegration[i].ToString() + "]\r\n";
                  }
                  msgTxt += "\r\n" + "in " + (mcObj.rcIntegration.Length > 1 ? "den Komponenten " : "")
                          + "der symbolischen Berechnung des bestimmten Integrals!";
                  MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\n" + msgTxt, "Fehler aufgetreten!");
               }
               else if (mcObj.excStr.Length == 0)
               {
                  MessageBox.Show("Berechnung [" + mcObj.vaIntegralType.ToString() + "] kehrt mit Fehlercode zurück!\r\n[ rc = " + mcObj.rc.ToString() + "]", "Fehler aufgetreten!");
               }
               else if (mcObj.rc != VACurveIntError.EXCEPTION)
               {
                  MessageBox.Show("Exception mit Fehler [rc=" + mcObj.rc.ToString() + "] aufgetreten!" + "\r\n\n" + mcObj.excStr, "Fehler");
               }
               else
               {
                  MessageBox.Show("Exception [rc=" + mcObj.rc.ToString() + "] aufgetreten!" + "\r\n\n" + mcObj.excStr, "Fehler");
               }
            }
         }
         catch (Exception exc)
         {
            showStdExceptionMessage(exc);
         }
      }
      /// <summary>
      /// Signature used with Dispatcher.Invoke to pass the finished request back to the UI thread.
      /// </summary>
      private delegate void showSymbolicActionWorkerResultDelegate( MCSymbolicObjPassed objPassed );

      /// <summary>
      /// verarbeitet alle Symbolischen Operationen
      /// </summary>
      private void symbolicActionWorker(object obj_para)
      {
         // The request object is shared with the UI thread; the worker writes its results into it.
         MCSymbolicObjPassed mcObj = (MCSymbolicObjPassed)obj_para;

         try
         {  // Berechnungsroutine
            // The simplifier is built on the local lists, so definitions made in this dialog are
            // visible to the calculation.
            MCExpressionSimplify eSimple = new MCExpressionSimplify( this.localScalarList, this.localMatList, this.localFctList );
            mcObj.rc = VACurveIntError.NO_ERROR;

            // OM_DS, DS and F_DR produce resultScalar; OM_DR, F_X_DR and F_DS produce
            // resultVector. Every calculation also fills rcIntegration through its out parameter.
            switch(mcObj.vaIntegralType)
            {
               case VAIntegral_Type.OM_DS:
                  mcObj.rc = calc_Int_Omds( mcObj.Om, mcObj.vaSpaceCurve, mcObj.mcIntPara, out mcObj.resultScalar, eSimple, out mcObj.rcIntegration );
                  break;
               case VAIntegral_Type.OM_DR:
                  mcObj.rc = calc_Int_Omdr( mcObj.Om, mcObj.vaSpaceCurve, mcObj.mcIntPara, out mcObj.resultVector, eSimple, out mcObj.rcIntegration );
                  break;
               case VAIntegral_Type.DS:
                  mcObj.rc = calc_Int_ds( mcObj.vaSpaceCurve, mcObj.mcIntPara, out mcObj.resultScalar, eSimple, out mcObj.rcIntegration );
                  break;
               case VAIntegral_Type.F_DR:
                  mcObj.rc = calc_Int_Fdr( mcObj.F, mcObj.vaSpaceCurve, mcObj.mcIntPara, out mcObj.resultScalar, eSimple, out mcObj.rcIntegration );
                  break;
               case VAIntegral_Type.F_X_DR:
                  mcObj.rc = calc_Int_Fxdr( mcObj.F, mcObj.vaSpaceCurve, mcObj.mcIntPara, out mcObj.resultVector, eSimple, out mcObj.rcIntegration );
                  break;
               case VAIntegral_Type.F_DS:
                  mcObj.rc = calc_Int_Fds( mcObj.F, mcObj.vaSpaceCurve, mcObj.mcIntPara, out mcObj.resultVector, eSimple, out mcObj.rcIntegration );
                  break;
               default:
                  mcObj.rc = VACurveIntError.ERROR_UNDEFINED_METHOD;
                  break;
            }

            // A symbolic scalar is also kept as an unnamed function built from its high-precision
            // string; the target name is applied later on the UI thread.
            if( mcObj.resultScalar?.isSymbolic() == true )
            {
               mcObj.resultFct = new MCFct( string.Empty, mcObj.resultScalar.getStringValue(MCOptions.MCPrecision.HIGH) );
            }
         }
         catch (Exception ex)
         {
            // Fehler ausgeben!
            mcObj.rc = MCTask.isOperationCanceledException( ex ) ? VACurveIntError.CANCELLED_BY_USER : VACurveIntError.EXCEPTION;
            // Cancellation is told apart from other exceptions through MCTask. The message text is
            // kept for the error box.
            mcObj.excStr = ex.Message;
         }

         // Invoke is synchronous, so the worker ends only after the UI handler has finished.
         this.Dispatcher.Invoke(new showSymbolicActionWorkerResultDelegate(showSymbolicActionWorkerResult), mcObj);
         // .. Ende der Berechnungsroutine!
      }

      /// <summary>
      /// Refills the caller's list instances with getCopy() results of the local lists. The local
      /// lists stay in use, and dialogDataChanged marks that the caller's data changed.
      /// </summary>
      private void buttonApply_Click( object sender, RoutedEventArgs e )
      {
         try
         {
            if( questionForCancellation( ) ) return;

            pOrgFctList.Clear();
            pOrgMatList.Clear();
            pOrgScalarList.Clear();
            pOrgVAList.Clear();

            foreach( MCFct mfu in localFctList )
            {
               pOrgFctList.Add( mfu.getCopy() );
            }
            foreach( MCMat mat in localMatList )
            {
               pOrgMatList.Add( mat.getCopy() );
            }
            foreach( MCScalar scl in localScalarList )
            {
               pOrgScalarList.Add( scl.getCopy() );
            }
            foreach (VAElement va in localVAList)
            {
               pOrgVAList.Add(va.getCopy());
            }

            dialogDataChanged = true;
         }
         catch (Exception exc)
         {
            showStdExceptionMessage(exc);
         }
      }

      /// <summary>
      /// Clears the local lists and closes the window. Whatever Apply already wrote stays in the
      /// caller's lists.
      /// </summary>
      private void buttonCancel_Click( object sender, RoutedEventArgs e )
      {
         try
         {
            if( questionForCancellation( ) ) return;

            localFctList.Clear();
            localMatList.Clear();
            localScalarList.Clear();
            localVAList.Clear();
            this.Close();
         }
         catch (Exception exc)
         {
            showStdExceptionMessage(exc);
         }
      }

      /// <summary>
      /// Refills the caller's lists with the local objects themselves, not copies, then empties the
      /// local lists. The caller's lists keep the references.
      /// </summary>
      private void buttonOk_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            if( questionForCancellation( ) ) return;

            pOrgFctList.Clear();
            pOrgMatList.Clear();
            pOrgScalarList.Clear();
            pOrgVAList.Clear();
            foreach( MCFct mfu in localFctList )
            {
               pOrgFctList.Add( mfu );
            }
            foreach( MCMat mat in localMatList )
            {
               pOrgMatList.Add( mat );
            }
            foreach( MCScalar scl in localScalarList )
            {
               pOrgScalarList.Add( scl );
            }
            foreach (VAElement va in localVAList)
            {
               pOrgVAList.Add(va);
            }
            localFctList.Clear();
            localMatList.Clear();
            localScalarList.Clear();
            localVAList.Clear();

            // Setting DialogResult reports success to the ShowDialog caller.
            this.DialogResult = true;
            this.Close();
         }
         catch (Exception exc)
         {
            showStdExceptionMessage(exc);
         }
      }

      private void Window_KeyDown( object sender, KeyEventArgs e )
      {
         if( e.Key == Key.F1 )
         {
            // F1 opens the help file at the keyword index entry for curve integrals.
            System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Kurvenintegrale");
         }
         else if (e.Key == Key.Escape)
         {
            // Escape behaves like the Cancel button, including the running-Task guard.
            buttonCancel_Click(sender, null);
         }
      }

      private void Window_Closing(object sender, CancelEventArgs e)
      {
         try
         {
            // When questionForCancellation returns true, the close is refused and the window stays
            // open.
            if( questionForCancellation() ) { e.Cancel = true; return; }

            // An earlier Apply makes any close report true to the caller.
            if( dialogDataChanged )
               this.DialogResult = true;
         }
         catch (Exception exc)
         {
            showStdExceptionMessage(exc);
         }
      }
   }

}
