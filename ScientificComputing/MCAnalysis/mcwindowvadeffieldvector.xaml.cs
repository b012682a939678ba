/*
 * Provides a WPF dialog that defines, deletes and computes three-component field vectors. It works
 * on private copies of the caller's scalar, matrix, function and vector lists. With a vector
 * passed in (exclusive mode) it edits only that vector; otherwise it lists every field vector in
 * the local copy. Entered component expressions are collected by getDataItem and checked by
 * validationCheck, then evaluated numerically on a background task whose result is posted back to
 * the UI thread and merged into the local lists or into memFieldVector. Apply, OK and the Closing
 * handler hand changes back to the caller, and the buttons first check whether a running
 * computation must be cancelled.
 */
using MCAnalysis.MCExpression;
using MCAnalysis.MCExpression.MCLinAlg;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
/// <summary>
/// Interaktionslogik für MCWindowVADefFieldVector.xaml
/// </summary>
public partial class MCWindowVADefFieldVector : Window
{
   /// <summary>
   /// True when a vector was passed to the constructor. In that mode the dialog edits only that
   /// vector, leaves the caller's lists alone and routes results through memFieldVector.
   /// </summary>
   private bool                          isExclusive { get; set; }
   /// <summary>
   /// The caller's lists. In non-exclusive mode they are written back only by Apply (as copies) or
   /// by OK (the local objects themselves).
   /// </summary>
   private List<MCScalar>               pOrgScalarList;
   private List<MCMat>                  pOrgMatList;
   private List<MCFct>                  pOrgFctList;
   private List<VAElement>              pOrgVAList;

   /// <summary>
   /// Working copies made in the constructor. All edits and evaluation use these, so Cancel can
   /// discard them.
   /// </summary>
   private List<MCScalar>               localScalarList;
   private List<MCMat>                  localMatList;
   private List<MCFct>                  localFctList;
   private List<VAElement>              localVAList;
   /// <summary>
   /// Parallel to comboBoxCoordSys.Items: the combo's SelectedIndex indexes this list, so both must
   /// always be filled together.
   /// </summary>
   private List<VACoordSys>            vaCoordSysComboList;

   /// <summary>
   /// Set by Apply so that Window_Closing reports DialogResult true even if the user later closes
   /// without OK.
   /// </summary>
   private bool                         dialogDataChanged;

   private MCExpressionEval            mcExpressionEval;

   /// <summary>
   /// The vector currently shown. In exclusive mode this is the caller's object; otherwise it is
   /// the localVAList entry picked in the name combo, or null when no entry matches.
   /// </summary>
   private VAFieldVector                vaFieldVector;
   /// <summary>
   /// In exclusive mode, holds the last successfully computed copy. Apply and OK copy it into
   /// vaFieldVector, and redisplay prefers it.
   /// </summary>
   private VAFieldVector?               memFieldVector;
   /// <summary>
   /// Source of position data that getDataItem reuses while the selected coordinate system still
   /// matches.
   /// </summary>
   private VAPosVector?                 selectedPosVector;

   /// <summary>
   /// The background evaluation started by buttonAction_Click; questionForCancellation consults it
   /// before further actions.
   /// </summary>
   private Task?                        symbolicActionWorker_Task;
   private Cursor                       orgCursor;

   /// <summary>
   /// Carries the vector to symbolicActionWorker and the outcome back. rc starts as UNDEF and
   /// excStr as empty, so the result handler can tell a plain error code from an exception.
   /// </summary>
   private class MCSymbolicObjPassed
   {
      public VAFieldVector          vaVector;
      public VAPosVector.VAVectorError rc;
      public string?                excStr;

      public MCSymbolicObjPassed()
      {
         vaVector = null!; rc = VAPosVector.VAVectorError.UNDEF; excStr = string.Empty;
      }
   }

   /// <summary>
   /// Copies each non-null caller list into the local lists, so edits stay private until Apply or
   /// OK. With vaFV given, the dialog locks onto that vector: the name combo is fixed, New and
   /// Delete are disabled, and the coordinate systems are limited to Cartesian plus the vector's
   /// own non-draft system. Without vaFV, all non-draft systems are offered, and the name combo is
   /// built from the local field vectors. It then selects name, or the first entry when name is
   /// empty.
   /// </summary>
   public MCWindowVADefFieldVector( List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL,
                                    List<VAElement> pOVAL, string name, VAFieldVector ?vaFV = null )
   {
      InitializeComponent();

      Uri iconUri = new Uri( "pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute );
      this.Icon = BitmapFrame.Create(iconUri);

      // orgCursor is saved so dialogIsEnabled can restore it after showing the wait cursor.
      symbolicActionWorker_Task = null; orgCursor = this.Cursor;

      pOrgScalarList = pOSL; pOrgMatList = pOML; pOrgFctList = pOFL; pOrgVAList = pOVAL;
      localScalarList = new List<MCScalar>(); localMatList = new List<MCMat>(); localFctList = new List<MCFct>(); localVAList = new List<VAElement>();
      vaCoordSysComboList = new List<VACoordSys>(); dialogDataChanged = false;

      // Exclusive mode is decided here once and holds for the dialog's lifetime.
      vaFieldVector = vaFV; isExclusive = vaFV != null;
      memFieldVector = null; selectedPosVector = null;

      this.textBox_vu.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);   this.textBox_vu.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
      this.textBox_vv.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);   this.textBox_vv.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
      this.textBox_vw.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);   this.textBox_vw.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

      if( pOrgFctList != null ) foreach( MCFct fct in pOrgFctList ) localFctList.Add( fct.getCopy() );
      if( pOrgMatList != null ) foreach( MCMat mat in pOrgMatList ) localMatList.Add( mat.getCopy() );
      if( pOrgScalarList != null ) foreach( MCScalar scal in pOrgScalarList ) localScalarList.Add( scal.getCopy() );
      if( pOrgVAList != null ) foreach (VAElement vaElement in pOrgVAList) localVAList.Add(vaElement.getCopy());

      if( isExclusive )     // Feldvektor ist vorhanden!
      {
         comboBoxVectorName.Items.Add( vaFieldVector.name );
         comboBoxVectorName.IsEditable = false;
         buttonDeleteVector.IsEnabled = false;
         buttonNewVector.IsEnabled = false;

         // Cartesian is always index 0 in this mode, so the SelectedIndex 0 below shows the
         // Cartesian components first.
         this.vaCoordSysComboList.Add( MCVarious.vaCoordSys_Kartesian );
         this.comboBoxCoordSys.Items.Add( MCVarious.vaCoordSys_Kartesian.name );
         if( vaFieldVector.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN )    // kein kartesisches KS, dann + in der Liste anbieten:
         {
            if( vaFieldVector.vaCoordSys?.isDraft == false )
            {
               vaCoordSysComboList.Add( vaFieldVector.vaCoordSys ); comboBoxCoordSys.Items.Add( vaFieldVector.vaCoordSys.name );
            }
         }
         comboBoxVectorName.SelectedIndex = 0; comboBoxCoordSys.SelectedIndex = 0;
      }
      else
      {
         // Draft systems are skipped; a null entry also fails the isDraft == false test and is
         // skipped.
         foreach( VACoordSys vaCS in MCVarious.vaCoordSys_List ) if( vaCS?.isDraft == false ) { vaCoordSysComboList.Add( vaCS ); comboBoxCoordSys.Items.Add( vaCS.name ); }
         comboBoxCoordSys.SelectedIndex = 0;

         this.update_ComboBoxVectorName( name ); 
         if( (name.Length == 0) && (this.comboBoxVectorName.Items.Count > 0) ) comboBoxVectorName.SelectedIndex = 0; 
      }
   }

   private void showStdExceptionMessage( Exception exc, string msgFirst = "" ) => MCVarious.showStdExceptionMessage(exc, msgFirst);

   /// <summary>
   /// Sets the axis labels from vaCoordSys's coordinate names, or from generic u, v, w when it is
   /// null. Text boxes and value labels are filled only when both arguments exist: with the
   /// curvilinear v_uvw if vaCoordSys is the vector's own system, or with the Cartesian v_kart if
   /// vaCoordSys is Cartesian. In every other case the text boxes keep their previous content.
   /// Value labels show the placeholder NO for drafts or for missing matrices.
   /// </summary>
   private void fillWithVectorData( VAFieldVector? cp, VACoordSys? vaCoordSys )
   {
      var currOpt = MCOptions.getMainOptionElement(); string NO = "n.b.";
      if( vaCoordSys != null )
      {
         labelDef.Content = "Definition von v( " + vaCoordSys.u[0] + ", " + vaCoordSys.u[1] + ", " + vaCoordSys.u[2] + " ):";
         labelDef_vu.Content = "e__" + vaCoordSys.u[0] + ":"; labelDef_vv.Content = "e__" + vaCoordSys.u[1] + ":"; labelDef_vw.Content = "e__" + vaCoordSys.u[2] + ":";
      }
      else { labelDef.Content = "Definition von v( u, v, w ):"; labelDef_vu.Content = "e__u:"; labelDef_vv.Content = "e__v:"; labelDef_vw.Content = "e__w:"; }

      if( (cp is not null) && (vaCoordSys is not null) )
      {
         // The heading names the vector's own coordinates even while the Cartesian components are
         // displayed.
         if( cp?.vaCoordSys is not null )
            labelDef.Content = "Definition von v( " + cp.vaCoordSys.u[0] + ", " + cp.vaCoordSys.u[1] + ", " + cp.vaCoordSys.u[2] + " ):";
         if( vaCoordSys.Equals( cp?.vaCoordSys ) )
         {
            this.textBox_vu.Text = cp?.v_uvw?.m[0,0].getStringValue() ?? string.Empty;
            this.textBox_vv.Text = cp?.v_uvw?.m[1,0].getStringValue() ?? string.Empty;
            this.textBox_vw.Text = cp?.v_uvw?.m[2,0].getStringValue() ?? string.Empty;

            label_vu_Value.Content = ( cp.isDraft || (cp.v_uvw == null) ) ? NO: cp.v_uvw.m[0,0].getValueAsStringToShow();
            label_vv_Value.Content = ( cp.isDraft || (cp.v_uvw == null) ) ? NO: cp.v_uvw.m[1,0].getValueAsStringToShow();
            label_vw_Value.Content = ( cp.isDraft || (cp.v_uvw == null) ) ? NO: cp.v_uvw.m[2,0].getValueAsStringToShow();

            checkBoxDraft.IsChecked = cp?.isDraft;
         }
         else if( vaCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN )
         {
            this.textBox_vu.Text = cp?.v_kart?.m[0,0].getStringValue() ?? string.Empty;
            this.textBox_vv.Text = cp?.v_kart?.m[1,0].getStringValue() ?? string.Empty;
            this.textBox_vw.Text = cp?.v_kart?.m[2,0].getStringValue() ?? string.Empty;

            label_vu_Value.Content = ( cp.isDraft || (cp.v_kart == null) ) ? NO: cp.v_kart.m[0,0].getValueAsStringToShow();
            label_vv_Value.Content = ( cp.isDraft || (cp.v_kart == null) ) ? NO: cp.v_kart.m[1,0].getValueAsStringToShow();
            label_vw_Value.Content = ( cp.isDraft || (cp.v_kart == null) ) ? NO: cp.v_kart.m[2,0].getValueAsStringToShow();

            checkBoxDraft.IsChecked = cp?.isDraft;
         }
      }
   }

   private void comboBoxVectorName_SelectionChanged( object sender, SelectionChangedEventArgs e )
   {
      try
      {
         // Ignored in exclusive mode and for the -1 selection that occurs while
         // update_ComboBoxVectorName clears the items.
         if( !isExclusive && (comboBoxVectorName.SelectedIndex > -1) && (comboBoxVectorName.SelectedItem != null) )
         {
            string vectorName = comboBoxVectorName.SelectedItem.ToString() ?? string.Empty;
            // Only field vectors with exactly this name match; when none is found, the display is
            // left unchanged.
            vaFieldVector = (VAFieldVector)localVAList.Find( x => x.isFieldVector() && (string.Compare( x.name, vectorName ) == 0) ); 
            if( vaFieldVector != null )
            {
               selectedPosVector = vaFieldVector;

               // If the coordinate combo already shows the vector's system, the vector is
               // displayed directly. Otherwise, changing SelectedItem raises
               // comboBoxCoordSys_SelectionChanged, which does the display.
               if( (comboBoxCoordSys.SelectedIndex > -1) && vaCoordSysComboList[comboBoxCoordSys.SelectedIndex].Equals( vaFieldVector.vaCoordSys ) )
                  this.fillWithVectorData( vaFieldVector, vaFieldVector.vaCoordSys );
               else this.comboBoxCoordSys.SelectedItem =  vaFieldVector.vaCoordSys?.name;
            }
         }
      }
      catch( Exception exc )
      {
         showStdExceptionMessage( exc );
      }
   }

   private void comboBoxCoordSys_SelectionChanged( object sender, SelectionChangedEventArgs e )
   {
      try
      {
         if( comboBoxCoordSys.SelectedIndex < 0 ) return;
         // This guard keeps the index inside the parallel list.
         if( comboBoxCoordSys.SelectedIndex < vaCoordSysComboList.Count )
         {
            VACoordSys selVACoordSys = vaCoordSysComboList[comboBoxCoordSys.SelectedIndex];
            // Stored components exist only for the vector's own system and for Cartesian. For any
            // other system, fillWithVectorData gets null and updates just the labels.
            if( (selVACoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN) || selVACoordSys.Equals( vaFieldVector?.vaCoordSys ) )
               this.fillWithVectorData( vaFieldVector, selVACoordSys );
            else this.fillWithVectorData( null, selVACoordSys ); 
         }
      }
      catch( Exception exc )
      {
         showStdExceptionMessage( exc );
      }
   }

   /// <summary>
   /// In exclusive mode this only redisplays, preferring memFieldVector so a fresh result is shown.
   /// Otherwise it rebuilds the name list from the field vectors in localVAList and selects name.
   /// If name is absent, as after a delete, the index stays -1 and nothing is selected.
   /// </summary>
   private void update_ComboBoxVectorName( string name )
   {
      if( isExclusive )
      {
         if( comboBoxCoordSys.SelectedIndex > -1 ) this.fillWithVectorData( memFieldVector ?? vaFieldVector, vaCoordSysComboList[comboBoxCoordSys.SelectedIndex] );
         return;
      }

      int index = -1; this.comboBoxVectorName.Items.Clear();
      foreach( VAElement vaElement in localVAList )
         if( vaElement.isFieldVector() )
         {
            comboBoxVectorName.Items.Add( vaElement.name ); if( string.Compare( vaElement.name, name ) == 0 ) index = comboBoxVectorName.Items.Count - 1;
         }
      comboBoxVectorName.SelectedIndex = index;
   }

   /// <summary>
   /// Collects all problems into one message instead of stopping at the first. The name is always
   /// checked. Coordinate system, position vector r_uvw and field vector v_uvw are checked only for
   /// non-drafts, each needing a 3x1 matrix with three non-null entries. Returns false after
   /// showing the message.
   /// </summary>
   private bool validationCheck( VAFieldVector vaVector )
   {
      bool retCode = true;
      string errorStr = string.Empty; MCExpression.isValidName( vaVector.name, ref errorStr, null );
      if( vaVector.isDraft == false )
      {
         if( vaVector.vaCoordSys == null ) errorStr += "- Koordinatensystem ist nicht angegeben.\r\n";

         if( vaVector.r_uvw == null ) errorStr += "- Der Ortsvektor wurde nicht initialisiert!\r\n";
         else if( vaVector.r_uvw.m == null || vaVector.r_uvw.rows != 3 || vaVector.r_uvw.columns != 1) errorStr += "- Der Ortsektor wurde fehlerhaft initialisiert!\r\n";
         else if( vaVector.r_uvw.m[0,0] == null || vaVector.r_uvw.m[1,0] == null || vaVector.r_uvw.m[2,0] == null ) errorStr += "- Der Ortsvektor wurde nicht mit Daten initialisiert!\r\n";


         if( vaVector.v_uvw == null ) errorStr += "- Der Feldvektor wurde nicht initialisiert!\r\n";
         else if( vaVector.v_uvw.m == null || vaVector.v_uvw.rows != 3 || vaVector.v_uvw.columns != 1) errorStr += "- Der Feldvektor wurde fehlerhaft initialisiert!\r\n";
         else if( vaVector.v_uvw.m[0,0] == null || vaVector.v_uvw.m[1,0] == null || vaVector.v_uvw.m[2,0] == null ) errorStr += "- Der Feldvektor wurde nicht mit Daten initialisiert!\r\n";
      }
      if( errorStr.Length > 0 ) { MessageBox.Show( "Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errorStr, "Fehler" ); retCode = false; }
      return retCode;
   }

   /// <summary>
   /// Builds a new vector from the form, or returns null when no coordinate system is selected.
   /// rc_str receives the coordinate system's validation text, and buttonAction_Click treats any
   /// non-empty rc_str as a failure.
   /// </summary>
   private VAFieldVector ?getDataItem( ref string rc_str )
   {
      VACoordSys? vaCoordSys = null; int i = this.comboBoxCoordSys.SelectedIndex;
      if( (i > -1) && (i < vaCoordSysComboList.Count) ) vaCoordSys = vaCoordSysComboList[i];
      else return null;

      string name = this.comboBoxVectorName.Text; 
      VAFieldVector vaVector = new VAFieldVector(name, vaCoordSys);
      // Position and other data come from the selected vector only while the coordinate system is
      // unchanged, because they are expressed in that system. The name is restored afterwards
      // because copyTo overwrites it.
      if( (selectedPosVector != null) && vaCoordSys.Equals( selectedPosVector.vaCoordSys ) )
      {
         selectedPosVector.copyTo( vaVector ); vaVector.name = name;
      }

      // Each component is stored as expression text, not as a number; symbolicActionWorker
      // supplies the numeric values later.
      vaVector.v_uvw.m[0,0] = new MCScalar( "vu", MCExpression.prepareForProcessing( this.textBox_vu.Text ) );
      vaVector.v_uvw.m[1,0] = new MCScalar( "vv", MCExpression.prepareForProcessing( this.textBox_vv.Text ) );
      vaVector.v_uvw.m[2,0] = new MCScalar( "vw", MCExpression.prepareForProcessing( this.textBox_vw.Text ) );

      // A draft coordinate system forces the vector to be a draft too, and the checkbox is updated
      // to show this.
      if( vaCoordSys.isDraft ) checkBoxDraft.IsChecked = true;
      vaVector.isDraft = checkBoxDraft.IsChecked ?? false;

      // For non-drafts, the scalars are registered (only if the system validates), the components
      // are converted to Cartesian form, and the position vector is substituted and checked for
      // plausibility. Drafts skip all symbolic work.
      if( vaVector.isDraft == false )
      {
         MCExpressionSimplify mcExprSmpl = new MCExpressionSimplify(localScalarList, localMatList, localFctList);
         if( vaCoordSys.validationCheck( mcExprSmpl, ref rc_str ) )
            vaCoordSys.registerScalars( localScalarList, localMatList, localFctList );
         vaVector.transfer_vUVW_To_vKart( mcExprSmpl );

         MCExpressionPlausibility mcPlb = new MCExpressionPlausibility( mcExprSmpl, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL );
         vaVector.substituteUVWToKartesian(); 
         mcPlb.checkPlausibility( vaVector.r_kart );
      }
      return vaVector;
   }

   /// <summary>
   /// Also resets the shared cancellation source. buttonAction_Click relies on this order: it
   /// disables the dialog before reading MCTask.cancellationToken, so each new task gets a fresh
   /// token.
   /// </summary>
   private void dialogIsEnabled( bool isEn )
   {
      this.comboBoxVectorName.IsEnabled = isEn;
      this.comboBoxCoordSys.IsEnabled = isEn;
      this.checkBoxDraft.IsEnabled = isEn;
      this.textBox_vu.IsEnabled = isEn;
      this.textBox_vv.IsEnabled = isEn;
      this.textBox_vw.IsEnabled = isEn;
      this.Cursor = isEn ? orgCursor : Cursors.Wait;
      MCTask.resetCtsAndToken();
   }

   /// <summary>
   /// Saves the current form input, then lets the naming dialog add a vector to localVAList.
   /// Success is detected by a change in the field vector count, and the newest vector is taken to
   /// be the last field vector in the list.
   /// </summary>
   private void buttonNewVector_Click( object sender, RoutedEventArgs e )
   {
      try
      {
         if( questionForCancellation() ) return;

         string rc_str = string.Empty;
         int count = localVAList.Count( vaElement => vaElement.isFieldVector() ); 
         VAFieldVector? vaVectorBefore = getDataItem( ref rc_str );
         MCWindowVADefUniversalName mcName = new MCWindowVADefUniversalName( MCWindowVADefUniversalName.MCUniversalType.FIELDVECTOR, 
                                                localScalarList, localMatList, localFctList, localVAList ); mcName.ShowDialog();
         if( count != localVAList.Count( vaElement => vaElement.isFieldVector() ) )
         {
            VAFieldVector vaVector = (VAFieldVector)localVAList.Last( vaElement => vaElement.isFieldVector() );
            if( vaVectorBefore != null )     // es wurden Daten von der Oberfläche abgeholt, die nach erfolgter Neudefinition übertragen werden sollen:
            {
               // The name given in the naming dialog is kept; all other data comes from the saved
               // input.
               var na = vaVector.name; vaVectorBefore.copyTo( vaVector ); vaVector.name = na;
            }
            update_ComboBoxVectorName( vaVector.name ); 
         }
      }
      catch( Exception exc )
      {
         showStdExceptionMessage( exc );
      }
   }

   private void buttonSetVector_Click( object sender, RoutedEventArgs e ) => buttonAction_Click( sender, e );    // kein PosVektor mehr erforderlich!

   /// <summary>
   /// Deletes only field vectors. A same-named element of another kind raises an exception, which
   /// is reported as a message. After removal the name no longer exists, so the refreshed combo has
   /// no selection.
   /// </summary>
   private void buttonDeleteVector_Click( object sender, RoutedEventArgs e )
   {
      try
      {
         if( questionForCancellation() ) return;
         string name = comboBoxVectorName.Text;
         if( name.Length > 0 )
         {
            VAElement vaElement = localVAList.Find( x => string.Compare( x.name, name ) == 0 );
            if( vaElement != null )
            {
               if( vaElement.isFieldVector() ) { localVAList.Remove( vaElement ); this.update_ComboBoxVectorName( name ); }
               else throw new Exception( "Das zu löschende Element [" + name + "] ist kein FeldVektor - und kann hier nicht gelöscht werden!" );
            }
         }
      }
      catch( Exception exc )
      {
         showStdExceptionMessage( exc );
      }
   }

   /// <summary>
   /// Needs a vector with a coordinate system and both position representations. The vector is
   /// handed to the position dialog, so afterwards the display is refreshed the same way as on a
   /// name change.
   /// </summary>
   private void buttonViewPosVector_Click( object sender, RoutedEventArgs e )
   {
      try
      {
         if( questionForCancellation() ) return;

         if( this.vaFieldVector?.vaCoordSys == null || this.vaFieldVector?.r_kart == null || this.vaFieldVector?.r_uvw == null ) return;

         MCWindowVADefPosVector mcVADefPosVector = new MCWindowVADefPosVector( this.pOrgScalarList, this.pOrgMatList, this.pOrgFctList, 
                                                                               this.localVAList, string.Empty, this.vaFieldVector );
         mcVADefPosVector.ShowDialog();

         // Aktualisierung in der Ansicht

         if( (comboBoxCoordSys.SelectedIndex > -1) && vaCoordSysComboList[comboBoxCoordSys.SelectedIndex].Equals( vaFieldVector?.vaCoordSys ) )
            this.fillWithVectorData( vaFieldVector, vaFieldVector?.vaCoordSys );
         else this.comboBoxCoordSys.SelectedItem =  vaFieldVector?.vaCoordSys.name;

      }
      catch( Exception exc )
      {
         showStdExceptionMessage( exc );
      }
   }

   /// <summary>
   /// Callers stop when this returns true; the handling of the running task and of the user's
   /// answer is left to MCTask.questionForCancellation.
   /// </summary>
   private bool questionForCancellation()
   {
      string messageBoxText = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\n" +
                              "Soll die Berechnung abgebrochen werden?";
      return MCTask.questionForCancellation( symbolicActionWorker_Task, messageBoxText );
   }

   /// <summary>
   /// Validation runs in two stages: validationCheck shows its own message, while a null result or
   /// coordinate system errors in rc_str get the generic message. Only after both pass is the
   /// dialog disabled and the evaluation started on a background task.
   /// </summary>
   private void buttonAction_Click( object sender, RoutedEventArgs e )
   {
      var currOpt = MCOptions.getMainOptionElement(); string rc_str = string.Empty;
      try
      {
         if( questionForCancellation() ) return;

         VAFieldVector? vaVector; rc_str = string.Empty;

         vaVector = getDataItem( ref rc_str );
         if( vaVector != null &&  validationCheck( vaVector ) == false ) return; 
         if( (vaVector == null) || (rc_str.Length > 0) )
         {
            MessageBox.Show( "Bitte überprüfen Sie Ihre Eingaben!\r\n" +
                             "Die Eingabedaten sind unvollständig oder nicht gültig und können nicht zugewiesen werden.\r\n\n" + rc_str, "Fehler" ); 
            return;
         }

         MCSymbolicObjPassed? mcObjPassed = new MCSymbolicObjPassed(); 
         mcObjPassed.vaVector = vaVector;
         this.dialogIsEnabled( false );
         this.symbolicActionWorker_Task = Task.Factory.StartNew( () => this.symbolicActionWorker( mcObjPassed ), MCTask.cancellationToken );
      }
      catch( Exception exc )
      {
         // Re-enabling here keeps the dialog usable if building the data or starting the task
         // throws.
         this.dialogIsEnabled( true ); showStdExceptionMessage( exc );
      }
   }

   private delegate void showSymbolicActionWorkerResultDelegate( MCSymbolicObjPassed objPassed );
   /// <summary>
   /// Runs on the UI thread through the dispatcher. A successful result is merged into
   /// memFieldVector in exclusive mode. Otherwise it goes into localVAList: copied into an existing
   /// same-named field vector so that object stays in place, replacing a same-named element of
   /// another kind, or appended.
   /// </summary>
   private void showSymbolicActionWorkerResult( MCSymbolicObjPassed mcObjPassed )
   {
      try
      {
         bool taskIsCompleted = MCTask.waitForTask( this.symbolicActionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG );
         // The dialog is re-enabled before the completion check, so a failed or timed-out wait
         // still leaves it usable.
         this.dialogIsEnabled( true ); if( taskIsCompleted == false ) return;
         var currOpt = MCOptions.getMainOptionElement();

         VAPosVector.VAVectorError rc = mcObjPassed.rc;
         VAFieldVector vaVector = mcObjPassed.vaVector;
         if( rc == VAPosVector.VAVectorError.NO_ERROR )
         {
            if( this.isExclusive )
            {
               this.memFieldVector = (VAFieldVector)vaVector.getCopy();
            }
            else
            {
               VAElement? vaElement = localVAList.Find( x => string.Compare( x.name, vaVector.name ) == 0 );
               if( vaElement != null )
               {
                  if (vaElement.isFieldVector() == false ) { localVAList.Remove( vaElement ); this.localVAList.Add( vaVector ); }
                  else vaVector.copyTo( (VAFieldVector)vaElement );
               }
               else this.localVAList.Add( vaVector );
            }
            this.update_ComboBoxVectorName( vaVector.name );
         }
         else
         {
            // An empty excStr means the worker ended with an error code and no exception, so only
            // rc is shown.
            if( mcObjPassed.excStr.Length == 0 )
               MessageBox.Show( "Setzen mit Berechnung kehrt mit Fehlercode zurück!\r\n[ rc = " + mcObjPassed.rc.ToString() + "]", "Fehler aufgetreten!" );
            else MessageBox.Show( "Exception aufgetreten!\r\n\r\n[" + mcObjPassed.excStr + "]\r\nrc=[" + mcObjPassed.rc.ToString() + "]", "Fehler" );
         }
      }
      catch( Exception exc )
      {
         showStdExceptionMessage( exc );
      }
   }

   /// <summary>
   /// Runs on the worker task. For non-drafts it evaluates both the curvilinear and the Cartesian
   /// component matrices and stores their numeric values in the vector; drafts pass through
   /// unchanged. An exception becomes USER_CANCEL or CANCELED_BY_EXCEPTION, with its message kept
   /// in excStr.
   /// </summary>
   private void symbolicActionWorker( object? obj_para )
   {
      MCSymbolicObjPassed mcObjPassed = (MCSymbolicObjPassed)obj_para!; string rc_str = string.Empty;
      try
      {
         VAFieldVector vaVector = mcObjPassed.vaVector;

         if( vaVector.isDraft == false )        // ein draft ist einfach nur eine Kladde = Dummy
         {
            mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
            MCSymTab mcSymTab = mcExpressionEval.eval( vaVector.v_uvw );
            vaVector.v_uvw.getNumericValuesFrom( mcSymTab.mcMat );

            mcSymTab = mcExpressionEval.eval( vaVector.v_kart );
            vaVector.v_kart.getNumericValuesFrom( mcSymTab.mcMat );
         }

         mcObjPassed.rc = VAPosVector.VAVectorError.NO_ERROR;
      }
      catch( Exception error )
      {
         mcObjPassed.rc = MCTask.isOperationCanceledException( error ) ? VAPosVector.VAVectorError.USER_CANCEL : VAPosVector.VAVectorError.CANCELED_BY_EXCEPTION;
         mcObjPassed.excStr = error.Message;
      }
      // The result is posted back through the dispatcher in both the success and the error case,
      // because the handler touches WPF controls, which only the UI thread may access.
      _ = Dispatcher.BeginInvoke( new showSymbolicActionWorkerResultDelegate( showSymbolicActionWorkerResult ), mcObjPassed );
   }

   /// <summary>
   /// In non-exclusive mode, replaces the caller's lists with copies, so the dialog's local objects
   /// stay independent and editing can continue. In exclusive mode, copies the last computed result
   /// into the caller's vector, but only if a computation has succeeded.
   /// </summary>
   private void buttonApply_Click( object sender, RoutedEventArgs e )
   {
      try
      {
         if( questionForCancellation() ) return;

         if( isExclusive == false )
         {
            pOrgFctList.Clear(); pOrgMatList.Clear(); pOrgScalarList.Clear(); pOrgVAList.Clear();
            foreach( MCFct fct in localFctList ) pOrgFctList.Add( fct.getCopy() );
            foreach( MCMat mat in localMatList ) pOrgMatList.Add( mat.getCopy() );
            foreach( MCScalar scal in localScalarList ) pOrgScalarList.Add( scal.getCopy() );
            foreach (VAElement vaElement in localVAList) pOrgVAList.Add(vaElement.getCopy());
            this.dialogDataChanged = true;
         }
         else if( memFieldVector != null ) memFieldVector.copyTo( vaFieldVector );
      }
      catch( Exception exc )
      {
         showStdExceptionMessage( exc );
      }
   }

   /// <summary>
   /// Discards local changes. Anything already handed over by Apply stays with the caller, and
   /// Window_Closing still reports it.
   /// </summary>
   private void buttonCancel_Click( object sender, RoutedEventArgs e)
   {
      try
      {
         if( questionForCancellation() ) return;

         localFctList.Clear(); localMatList.Clear(); localScalarList.Clear(); localVAList.Clear();
         this.Close();
      }
      catch( Exception exc )
      {
         showStdExceptionMessage( exc );
      }
   }

   /// <summary>
   /// Unlike Apply, this hands over the local objects themselves and then empties the local lists,
   /// so the dialog keeps no references to them. In exclusive mode DialogResult is not set here.
   /// </summary>
   private void buttonOk_Click( object sender, RoutedEventArgs e )
   {
      try
      {
         if( questionForCancellation() ) return;

         if( isExclusive == false )          // Änderungen für die Datenmengen mitteilen!
         {
            pOrgFctList.Clear(); pOrgMatList.Clear(); pOrgScalarList.Clear(); pOrgVAList.Clear();
            foreach( MCFct fct in localFctList ) pOrgFctList.Add( fct );
            foreach( MCMat mat in localMatList ) pOrgMatList.Add( mat );
            foreach( MCScalar scal in localScalarList ) pOrgScalarList.Add( scal );
            foreach (VAElement vaElement in localVAList) pOrgVAList.Add(vaElement);
            localFctList.Clear(); localMatList.Clear(); localScalarList.Clear(); localVAList.Clear();
            this.DialogResult = true;
         }
         else if( memFieldVector != null ) memFieldVector.copyTo( vaFieldVector );
         this.Close();
      }
      catch( Exception exc )
      {
         showStdExceptionMessage( exc );
      }
   }

   /// <summary>
   /// F1 opens the help index at the field vector keyword. Escape acts like Cancel and passes null
   /// event arguments, which buttonCancel_Click does not read.
   /// </summary>
   private void Window_KeyDown( object sender, KeyEventArgs e )
   {
      if( e.Key == Key.F1)  // gleichzeitige Bedienung => Ansicht der Hilfe!
      {
         System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Feldvektoren");
      }
      else if( e.Key == Key.Escape)
      {
         buttonCancel_Click( sender, null! );
      }
   } // end of Window_KeyDown

   /// <summary>
   /// Closing is vetoed while the user keeps a computation running. dialogDataChanged makes an
   /// earlier Apply count as a positive dialog result.
   /// </summary>
   private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e )
   {
      try
      {
         if( questionForCancellation() ) { e.Cancel = true; return; }
         if( dialogDataChanged ) this.DialogResult = true; 
      }
      catch( Exception exc )
      {
         showStdExceptionMessage( exc );
      }
   }
} // end of partial class MCWindow...
} // end of namespace MCAnalysis
