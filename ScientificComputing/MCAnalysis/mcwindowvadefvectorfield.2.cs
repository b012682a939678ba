/*
 * Edits vector fields in a WPF dialog, working on private copies of the caller's scalar, matrix,
 * function and VA element lists. Choosing a name or a coordinate system fills the three component
 * boxes through fillWithFieldData. The Set button builds a field with getDataItem, checks it with
 * validationCheck, and evaluates it on a background task (symbolicActionWorker). That task posts
 * its result back through the Dispatcher to showSymbolicActionWorkerResult, which stores the field
 * and refreshes the name list. Apply and OK write the copies back, and every action first asks
 * questionForCancellation while the task still runs.
 */
using MCAnalysis;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowVADefVectorField.xaml
    /// </summary>
    public partial class MCWindowVADefVectorField : Window
    {
        /// <summary>
        /// The pOrg lists belong to the caller and are written only by Apply and OK in
        /// non-exclusive mode; the local lists are the working copies that the dialog edits and
        /// that the evaluator reads.
        /// </summary>
        List<MCScalar> pOrgScalarList, localScalarList;
        List<MCMat> pOrgMatList, localMatList;
        List<MCFct> pOrgFctList, localFctList;
        List<VAElement> pOrgVAList, localVAList;
        /// <summary>
        /// Kept parallel to comboBoxCoordSys.Items, so combo index i selects element i here; the
        /// handlers index this list with SelectedIndex and rely on that alignment.
        /// </summary>
        List<VACoordSys> vaCoordSysComboList;

        /// <summary>
        /// Set only by the non-exclusive branch of Apply, so Window_Closing can report DialogResult
        /// true even when the window is later left through Cancel, Escape or the close box.
        /// </summary>
        bool dialogDataChanged;

        MCOptions mcOpt;
        MCExpressionEval mcExpressionEval;

        /// <summary>
        /// In exclusive mode vaVectorField is the caller's own field, and Apply or OK overwrite it;
        /// otherwise it is the field currently picked from localVAList. memVectorField stays null
        /// until a Set succeeds in exclusive mode.
        /// </summary>
        private VAVectorField vaVectorField, memVectorField;

        /// <summary>
        /// Null until the first Set; the running task is passed to MCTask.questionForCancellation
        /// and MCTask.waitForTask.
        /// </summary>
        System.Threading.Tasks.Task? symbolicActionWorker_Task;
        /// <summary>
        /// Captured before any call to dialogIsEnabled(false) switches to the wait cursor, so
        /// dialogIsEnabled(true) can restore it.
        /// </summary>
        System.Windows.Input.Cursor orgCursor;

        /// <summary>
        /// True when a field is passed to the constructor: the name combo then holds just that one
        /// name, New and Delete are disabled, and the caller's lists are never rewritten.
        /// </summary>
        private bool isExclusive { get; set; }

        public MCWindowVADefVectorField(
            List<MCScalar> pOSL,
            List<MCMat> pOML,
            List<MCFct> pOFL,
            List<VAElement> pOVAL,
            string name,
            VAVectorField? vaVF = null )
            {
            InitializeComponent();

            // Icon setzen:
            Uri iconUri = new Uri( "pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute );
            this.Icon = BitmapFrame.Create( iconUri );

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
            vaVectorField = vaVF;
            isExclusive = vaVF != null;
            memVectorField = null;

            // Each of the three component boxes gets both the small and the capital letter set.
            textBox_vu.fillGreek( MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL );
            textBox_vu.fillGreek( MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL );
            textBox_vv.fillGreek( MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL );
            textBox_vv.fillGreek( MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL );
            textBox_vw.fillGreek( MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL );
            textBox_vw.fillGreek( MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL );

            // Built over the caller's lists; symbolicActionWorker replaces it with an evaluator
            // over the local copies before each evaluation.
            mcExpressionEval = new MCExpressionEval( pOrgScalarList, pOrgMatList, pOrgFctList );

            // getCopy keeps edits in the dialog away from the caller's objects until Apply or OK;
            // a null caller list just leaves its local list empty.
            if( pOrgFctList != null )
                {
                foreach( MCFct mcF in pOrgFctList )
                    localFctList.Add( mcF.getCopy() );
                }
            if( pOrgMatList != null )
                {
                foreach( MCMat mcM in pOrgMatList )
                    localMatList.Add( mcM.getCopy() );
                }
            if( pOrgScalarList != null )
                {
                foreach( MCScalar mcS in pOrgScalarList )
                    localScalarList.Add( mcS.getCopy() );
                }
            if( pOrgVAList != null )
                {
                foreach( VAElement vaElement in pOrgVAList )
                    localVAList.Add( vaElement.getCopy() );
                }

            // Exclusive mode: the name combo holds only the given field, and the system combo
            // holds the cartesian system plus the field's own system when that one is
            // non-cartesian and not a draft.
            if( isExclusive)
                {
                // Alternativen des Vektorfeldnamens:
                comboBoxFieldName.Items.Add( vaVectorField.name );
                comboBoxFieldName.IsEditable = false;
                buttonDeleteVector.IsEnabled = false;
                buttonNewVector.IsEnabled = false;

                // Alternativen des KoordinatenSysteme füllen:
                vaCoordSysComboList.Add( MCVarious.vaCoordSys_Kartesian );
                comboBoxCoordSys.Items.Add( MCVarious.vaCoordSys_Kartesian.name );

                // With a cartesian or draft system only one entry exists and Count - 1 = 0 selects
                // cartesian; with an added system Count - 1 = 1 selects the field's own system.
                if( vaVectorField.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN )
                    {
                    if( vaVectorField.vaCoordSys?.isDraft == false )
                        {
                        vaCoordSysComboList.Add( vaVectorField.vaCoordSys );
                        comboBoxCoordSys.Items.Add( vaVectorField.vaCoordSys.name );
                        }
                    }

                // ComboBoxen selektieren:
                comboBoxFieldName.SelectedIndex = 0;
                // Moving the selection from -1 raises comboBoxCoordSys_SelectionChanged, which
                // fills the component boxes.
                comboBoxCoordSys.SelectedIndex = comboBoxCoordSys.Items.Count - 1;
                }
            else
                {
                // Alternativen des KoordinatenSysteme füllen:
                foreach( VACoordSys vaCoordSys in MCVarious.vaCoordSys_List )
                    {
                    if( vaCoordSys?.isDraft == false )
                        {
                        vaCoordSysComboList.Add( vaCoordSys );
                        comboBoxCoordSys.Items.Add( vaCoordSys.name );
                        }
                    }
                // No field is selected yet (vaVectorField is null here), so the coordinate handler
                // only sets the labels.
                comboBoxCoordSys.SelectedIndex = 0;

                // Alternativen der FeldVektoren füllen:
                update_ComboBoxFieldName( name );

                // Den gegebenen FeldVektor in ComboBox anzeigen:
                if( name.Length == 0 && comboBoxFieldName.Items.Count > 0 )
                    comboBoxFieldName.SelectedIndex = 0;
                }
        }


        /////////////////////////////////////////////////////////////////////////
        // private typedef Classes:
        //
        private class MCSymbolicObjPassed
            {
            public VAVectorField vaVector;
            public VAVectorField.VAVectorFieldError rc;
            public string excStr;
            public MCSymbolicObjPassed()
                {
                vaVector = null;
                rc = VAVectorField.VAVectorFieldError.UNDEF;
                excStr = string.Empty;
                }
            }


        /////////////////////////////////////////////////////////////////////////
        // private delegate's:
        //
        private delegate void showSymbolicActionWorkerResultDelegate( MCSymbolicObjPassed objPassed );


        /////////////////////////////////////////////////////////////////////////
        // private Methoden:
        //
        private void showStdExceptionMessage( Exception exc, string msgFirst = "" )
            {
            MCVarious.showStdExceptionMessage( exc, msgFirst, string.Empty );
            }

        /// <summary>
        /// Labels come from the three entries of vaCoordSys.u, or from u, v, w when no system is
        /// given. With both arguments set, the components come from v_uvw when the shown system
        /// equals the field's own, or from v_kart when the shown system is cartesian. In any other
        /// case the text boxes keep their previous text.
        /// </summary>
        private void fillWithFieldData( VAVectorField? cp, VACoordSys? vaCoordSys )
            {
            // Shown in the value labels for a draft field or a missing vector, instead of a
            // computed value.
            string nBStr = "n.b.";
            MCOptions mcOpt = MCOptions.getMainOptionElement();

            if( vaCoordSys != null )
                {
                labelDef.Content =
                    "Definition von F( " +
                    $"{vaCoordSys.u[0]}" +
                    ", " +
                    $"{vaCoordSys.u[1]}" +
                    ", " +
                    $"{vaCoordSys.u[2]}" +
                    " ):";
                labelDef_vu.Content =
                    $"e__{vaCoordSys.u[0]}"  +
                    ":";
                labelDef_vv.Content =
                    $"e__{vaCoordSys.u[1]}"  +
                    ":";
                labelDef_vw.Content =
                    $"e__{vaCoordSys.u[2]}"  +
                    ":";
                }
            else
                {
                labelDef.Content =
                    "Definition von F( " +
                    "u" +
                    ", " +
                    "v" +
                    ", " +
                    "w" +
                    " ):";
                labelDef_vu.Content =
                    $"e__u"  +
                    ":";
                labelDef_vv.Content =
                    $"e__v"  +
                    ":";
                labelDef_vw.Content =
                    $"e__w"  +
                    ":";
                }


            // When cp is null, for example a non-cartesian system other than the field's own, only
            // the labels above change.
            if( cp != null && vaCoordSys != null )
                {
                // The heading names the field's own system, even when its components are shown in
                // cartesian form.
                if( cp?.vaCoordSys != null )
                    {
                    labelDef.Content =
                    "Definition von F( " +
                    $"{cp.vaCoordSys.u[0]}" +
                    ", " +
                    $"{cp.vaCoordSys.u[1]}" +
                    ", " +
                    $"{cp.vaCoordSys.u[2]}" +
                    " ):";
                    }

                if( vaCoordSys.Equals( cp.vaCoordSys ) )
                    {
                    // FeldVektor in einem der definierten VA-Koordinatensysteme anzeigen:
                    textBox_vu.Text = ( cp.v_uvw?.m[0, 0].getStringValue( MCOptions.MCPrecision.DISPLAY ) ?? string.Empty );
                    textBox_vv.Text = ( cp.v_uvw?.m[1, 0].getStringValue( MCOptions.MCPrecision.DISPLAY ) ?? string.Empty );
                    textBox_vw.Text = ( cp.v_uvw?.m[2, 0].getStringValue( MCOptions.MCPrecision.DISPLAY ) ?? string.Empty );

                    // Draft fields show no computed value, only nBStr, while the text boxes still
                    // show the entered expressions.
                    label_vu_Value.Content = ( cp.isDraft || cp.v_uvw == null ? nBStr : cp.v_uvw.m[0, 0].getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false ) );
                    label_vv_Value.Content = ( cp.isDraft || cp.v_uvw == null ? nBStr : cp.v_uvw.m[1, 0].getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false ) );
                    label_vw_Value.Content = ( cp.isDraft || cp.v_uvw == null ? nBStr : cp.v_uvw.m[2, 0].getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false ) );

                    // The draft box follows the shown field; with no field shown it keeps its
                    // state.
                    checkBoxDraft.IsChecked = cp.isDraft;
                    }
                else if( vaCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN )
                    {
                    // FeldVektor in KARTESISCHEN Koordinaten anzeigen:
                    textBox_vu.Text = ( cp.v_kart?.m[0, 0].getStringValue( MCOptions.MCPrecision.DISPLAY ) ?? string.Empty );
                    textBox_vv.Text = ( cp.v_kart?.m[1, 0].getStringValue( MCOptions.MCPrecision.DISPLAY ) ?? string.Empty );
                    textBox_vw.Text = ( cp.v_kart?.m[2, 0].getStringValue( MCOptions.MCPrecision.DISPLAY ) ?? string.Empty );

                    label_vu_Value.Content = ( cp.isDraft || cp.v_kart == null ? nBStr : cp.v_kart.m[0, 0].getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false ) );
                    label_vv_Value.Content = ( cp.isDraft || cp.v_kart == null ? nBStr : cp.v_kart.m[1, 0].getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false ) );
                    label_vw_Value.Content = ( cp.isDraft || cp.v_kart == null ? nBStr : cp.v_kart.m[2, 0].getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false ) );

                    checkBoxDraft.IsChecked = cp.isDraft;
                    }
                }
            }

        /// <summary>
        /// Ignored in exclusive mode. Looks up the chosen name among the vector fields in
        /// localVAList and shows that field in its own coordinate system.
        /// </summary>
        private void comboBoxFieldName_SelectionChanged( object sender, SelectionChangedEventArgs e )
            {
            try
                {
                if( !isExclusive && comboBoxFieldName.SelectedIndex > -1 )
                    {
                    if( comboBoxFieldName.SelectedItem != null )
                        {
                        string? vectorName = comboBoxFieldName.SelectedItem.ToString();

                        // The match is limited to vector-field elements because the result is cast
                        // to VAVectorField; an element of another kind with the same name is
                        // passed over.
                        vaVectorField = (VAVectorField?)localVAList.Find(
                            x =>
                                {
                                return
                                    x.isVectorField() &&
                                    string.Compare( x.name, vectorName ) == 0;
                                }
                            );

                        if( vaVectorField != null )
                            {
                            // Filled directly when the system is already selected, because setting
                            // SelectedItem to the item that is already selected raises no
                            // SelectionChanged and so would show nothing.
                            if( comboBoxCoordSys.SelectedIndex > -1 && vaCoordSysComboList[comboBoxCoordSys.SelectedIndex].Equals( vaVectorField.vaCoordSys ) )
                                {
                                // ausgewähltes KoordinatenSystem = KoordinatenSystem vom ausgewählten FeldVektor
                                // VektorField anzeigen:
                                fillWithFieldData( vaVectorField, vaVectorField.vaCoordSys );
                                }
                            else
                                {
                                // zu "ComboBoxCoordSys_SelectionChanged" weiterleiten:
                                comboBoxCoordSys.SelectedItem = vaVectorField.vaCoordSys?.name;
                                }
                            }
                        }
                    }
                }
            catch( Exception exc )
                {
                showStdExceptionMessage( exc );
                }
            }

        /// <summary>
        /// Shows the current field when the chosen system is cartesian (through v_kart) or equals
        /// the field's own system (through v_uvw); any other system passes null, so only the labels
        /// change.
        /// </summary>
        private void comboBoxCoordSys_SelectionChanged( object sender, SelectionChangedEventArgs e )
            {
            try
                {
                if( comboBoxCoordSys.SelectedIndex >= 0 )
                    {
                    // The bound check keeps the index within vaCoordSysComboList should the combo
                    // and the list drift apart.
                    if( comboBoxCoordSys.SelectedIndex < vaCoordSysComboList.Count )
                        {
                        VACoordSys? vaCoordSys = vaCoordSysComboList[comboBoxCoordSys.SelectedIndex];
                        if( vaCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN || vaCoordSys.Equals( vaVectorField?.vaCoordSys ) )
                            fillWithFieldData( vaVectorField, vaCoordSys );
                        else
                            fillWithFieldData( null, vaCoordSys );
                        }
                    }
                }
            catch( Exception exc )
                {
                showStdExceptionMessage( exc );
                }
            }

        /// <summary>
        /// Exclusive mode only refills the boxes, from the last computed memVectorField if there is
        /// one, else from the original field. Otherwise the name list is rebuilt from the vector
        /// fields in localVAList, in list order, and the entry matching name is selected.
        /// </summary>
        private void update_ComboBoxFieldName( string name )
            {
            if( isExclusive )
                {
                // dann nur Felder neu vorbelegen:
                if( comboBoxCoordSys.SelectedIndex > -1 )
                    fillWithFieldData( memVectorField ?? vaVectorField, vaCoordSysComboList[comboBoxCoordSys.SelectedIndex] );
                }
            else
                {
                // Stays -1 when name is empty or absent, which clears the selection; the selection
                // handler ignores -1. With duplicate names the last match wins.
                int i = -1;

                // "name" wird nur für this.comboBoxFieldName.SelectedIndex verwendet.
                comboBoxFieldName.Items.Clear();
                foreach( VAElement vaElement in localVAList )
                    {
                    if( vaElement.isVectorField() )
                        {
                        comboBoxFieldName.Items.Add( vaElement.name );
                        if( string.Compare( vaElement.name, name ) == 0 )
                            i = comboBoxFieldName.Items.Count - 1;
                        }
                    }

                // verursacht Aufruf zu "ComboBoxFieldName_SelectionChanged"
                comboBoxFieldName.SelectedIndex = i;
                }
            }

        /// <summary>
        /// Gathers every problem into rS and shows them in one message box, returning false if
        /// there is any. isValidName writes its findings on the name into rS. Draft fields skip the
        /// structural checks.
        /// </summary>
        private bool validationCheck( VAVectorField vaField )
            {
            bool rc = true;
            string rS = string.Empty;

            // (hier) falsche Zeichen im Namen ?
            MCExpression.isValidName( vaField.name, ref rS, null, 16 );

            // Wenn Element Draft -> keine Analyse mehr notwendig, da ja Draft erlaubt:
            if( !vaField.isDraft )
                {
                if( vaField.vaCoordSys == null )
                    rS += "- Koordinatensystem ist nicht angegeben.\r\n";
                if( vaField.v_uvw == null )
                    rS += "- Das Vektorfeld wurde nicht initialisiert!\r\n";
                else
                    {
                    // The vector must be a 3 x 1 column, one entry per coordinate, with every
                    // entry set.
                    if( vaField.v_uvw.m == null || vaField.v_uvw.rows != 3 || vaField.v_uvw.columns != 1 )
                        {
                        rS += "- Das Vektorfeld wurde fehlerhaft initialisiert!\r\n";
                        }
                    else
                        {
                        if( vaField.v_uvw.m[0, 0] == null || vaField.v_uvw.m[1, 0] == null || vaField.v_uvw.m[2, 0] == null )
                            rS += "- Das Vektorfeld wurde nicht mit Daten initialisiert!\r\n";
                        }
                    }
                }


            if( rS.Length > 0 )
                {
                System.Windows.MessageBox.Show( "Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + rS, "Fehler" );
                rc = false;
                }

            return rc;
            }

        /// <summary>
        /// Returns null when no coordinate system is selected; otherwise builds a new field from
        /// the combo text, the selected system and the three boxes. Messages from the system check
        /// go into rc_str, which buttonAction_Click treats as failure when non-empty.
        /// </summary>
        private VAVectorField? getDataItem( ref string rc_str )
            {
            VACoordSys? vaCoordSys = null;

            int cbi = comboBoxCoordSys.SelectedIndex;
            if( cbi > -1 && cbi < vaCoordSysComboList.Count )
                vaCoordSys = vaCoordSysComboList[cbi];
            else
                return null;

            VAVectorField ret_dataItem = new VAVectorField( comboBoxFieldName.Text, vaCoordSys );

            // v_uvw and its m are indexed right after construction, so the VAVectorField
            // constructor must allocate them.
            ret_dataItem.v_uvw.m[0, 0] = new MCScalar( "vu", MCExpression.prepareForProcessing( textBox_vu.Text ) );
            ret_dataItem.v_uvw.m[1, 0] = new MCScalar( "vv", MCExpression.prepareForProcessing( textBox_vv.Text ) );
            ret_dataItem.v_uvw.m[2, 0] = new MCScalar( "vw", MCExpression.prepareForProcessing( textBox_vw.Text ) );

            // A draft coordinate system forces the field to draft, and the checkbox shows this to
            // the user.
            if( vaCoordSys.isDraft == true )
                checkBoxDraft.IsChecked = true;

            ret_dataItem.isDraft = checkBoxDraft.IsChecked == true;

            if( ret_dataItem.isDraft == false )
                {
                // Built over the local lists, so scalars registered by the system become visible
                // to the caller only after Apply or OK.
                MCExpressionSimplify mcES = new MCExpressionSimplify( localScalarList, localMatList, localFctList );

                if( vaCoordSys.validationCheck( mcES, ref rc_str ) == true )
                    vaCoordSys.registerScalars( localScalarList, localMatList, localFctList );

                // Runs whether or not the system check passed; a failed check shows up through
                // rc_str only.
                ret_dataItem.transfer_vUVW_To_vKart( mcES );
                }

            return ret_dataItem;
            }

        /// <summary>
        /// Locks the inputs and shows the wait cursor while the worker runs; the buttons stay
        /// enabled, which is why each of them calls questionForCancellation first.
        /// </summary>
        private void dialogIsEnabled( bool isEn )
            {
            comboBoxFieldName.IsEnabled = isEn;
            comboBoxCoordSys.IsEnabled = isEn;

            checkBoxDraft.IsEnabled = isEn;

            textBox_vu.IsEnabled = isEn;
            textBox_vv.IsEnabled = isEn;
            textBox_vw.IsEnabled = isEn;

            Cursor = ( isEn ? orgCursor : System.Windows.Input.Cursors.Wait );
            // Resets the cancellation source on both disable and enable. Because
            // buttonAction_Click calls dialogIsEnabled(false) before StartNew, each task gets a
            // fresh token.
            MCTask.resetCtsAndToken();
            }


        /////////////////////////////////////////////////////////////////////////
        // private EventHandler:
        //
        private void buttonNewVector_Click( object sender, RoutedEventArgs e )
            {
            try
                {
                if( questionForCancellation() )
                    return;

                string vaString = string.Empty;
                int iV = localVAList.Count( vaElement => vaElement.isVectorField() );

                // Taken before the naming dialog opens, so the components typed so far carry over
                // into the new field; it is null when no coordinate system is selected.
                VAVectorField vaVectorField = getDataItem( ref vaString );

                MCWindowVADefUniversalName ndf =
                    new MCWindowVADefUniversalName(
                        MCWindowVADefUniversalName.MCUniversalType.VECTORFIELD,
                        localScalarList,
                        localMatList,
                        localFctList,
                        localVAList,
                        null );

                ndf.ShowDialog();

                // falls neuer Eintrag erfolgreich im Benennungsdialog vorgenommen wurde,
                // die Listen aktualisieren:
                if( localVAList.Count( vaElement => vaElement.isVectorField() ) != iV )
                    {
                    VAVectorField newName = (VAVectorField)localVAList.Last( vaElement => vaElement.isVectorField() );
                    if( vaVectorField != null )
                        {
                        string vectorName = newName.name;
                        // The name is saved before copyTo and restored after it, so the new field
                        // keeps the name given in the naming dialog.
                        vaVectorField.copyTo( newName );
                        newName.name = vectorName;
                        }

                    // Rebuilds the name list and selects the new field.
                    update_ComboBoxFieldName( newName.name );
                    }
                }
            catch( Exception exc )
                {
                showStdExceptionMessage( exc, "Bitte überprüfen Sie Ihre Eingaben!" );
                }
            }

        private void buttonSetVector_Click( object sender, RoutedEventArgs e )
            {
            // Set shares the whole compute path with buttonAction_Click.
            buttonAction_Click( sender, e );
            }

        /// <summary>
        /// Looks up the typed name among elements of any kind and deletes it only if it is a vector
        /// field; any other kind raises an exception that the catch below shows to the user.
        /// </summary>
        private void buttonDeleteVector_Click( object sender, RoutedEventArgs e )
            {
            try
                {
                if( questionForCancellation() )
                    return;

                string name = comboBoxFieldName.Text;
                if( name.Length > 0 )
                    {
                    VAElement? vaElement = localVAList.Find(
                            delegate ( VAElement x )
                                {
                                return ( string.Compare( x.name, name ) == 0 );
                                }
                            );

                    if( vaElement != null )
                        {
                        if( vaElement.isVectorField() )
                            {
                            localVAList.Remove( vaElement );

                            // The deleted name is normally gone from the list, so the selection
                            // drops to -1 and the boxes keep their last contents.
                            update_ComboBoxFieldName( name );
                            }
                        else
                            throw new Exception( "Das zu löschende Element [" + name + "] ist kein FeldVektor - und kann hier nicht gelöscht werden!" );
                        }
                    }
                }
            catch( Exception exc )
                {
                showStdExceptionMessage( exc, "Bitte überprüfen Sie Ihre Eingaben!" );
                }
            }

        /// <summary>
        /// Callers drop their action when this returns true; MCTask.questionForCancellation decides
        /// this from symbolicActionWorker_Task and the prompt text.
        /// </summary>
        private bool questionForCancellation()
            {
            string text = "Angewählter Vorgang nicht möglich! "
                + "Symbolische Berechnung dauert noch an!\r\n"
                + "\r\n"
                + "Soll die Berechnung abgebrochen werden?"
                ;
            return ( MCTask.questionForCancellation( symbolicActionWorker_Task, text ) );
            }

        /// <summary>
        /// Builds and checks the field on the UI thread, then hands it to symbolicActionWorker on a
        /// background task; the result arrives later in showSymbolicActionWorkerResult.
        /// </summary>
        private void buttonAction_Click( object sender, RoutedEventArgs e )
            {
            MCOptions mcOpt = MCOptions.getMainOptionElement();

            string rc_str = string.Empty;
            try
                {
                if( questionForCancellation() )
                    return;

                // VA-Koordinatensystem richtig angegeben und bereits erfasst?
                VAVectorField? vaVector;
                string e_str = string.Empty;

                vaVector = getDataItem( ref e_str );

                // validationCheck shows its own message box, so the generic message below is
                // reached only for a null field or a non-empty e_str.
                if( vaVector != null )
                    {
                    if( !validationCheck( vaVector ) )
                        return;
                    }

                if( vaVector == null || e_str.Length > 0 )
                    {
                    System.Windows.MessageBox.Show(
                            "Bitte überprüfen Sie Ihre Eingaben!\r\n" +
                            "Die Eingabedaten sind unvollständig oder" +
                            " nicht gültig und können nicht zugewiesen werden.\r\n" +
                            "\n" + e_str,
                            "Fehler" );
                    return;
                    }

                // Shared between the threads: the worker writes rc and excStr and then posts the
                // object back to the UI thread.
                MCSymbolicObjPassed mcObjPassed = new MCSymbolicObjPassed();
                mcObjPassed.vaVector = vaVector;

                // Berechnung starten:
                dialogIsEnabled( false );
                // Started with MCTask.cancellationToken, which dialogIsEnabled(false) has just
                // reset.
                symbolicActionWorker_Task = System.Threading.Tasks.Task.Factory.StartNew( () => symbolicActionWorker( mcObjPassed ), MCTask.cancellationToken );

                }
            catch( Exception exc )
                {
                // Re-enabled here because the worker never started and so will post no result.
                dialogIsEnabled( true );
                showStdExceptionMessage( exc );
                }
            }

        /// <summary>
        /// Runs on the UI thread after the worker finishes. On NO_ERROR, exclusive mode keeps the
        /// result in memVectorField until Apply or OK, and otherwise merges it into localVAList by
        /// name. Any other code is reported in a message box.
        /// </summary>
        private void showSymbolicActionWorkerResult( MCSymbolicObjPassed mcObjPassed )
            {
            try
                {
                // The worker posts this call as its last step, so the wait only covers the task
                // finishing; the dialog is re-enabled even when the wait fails.
                bool rWT = MCTask.waitForTask( symbolicActionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG );

                dialogIsEnabled( true );

                if( !rWT )
                    return;

                MCOptions mcOpt = MCOptions.getMainOptionElement();

                VAVectorField.VAVectorFieldError rcF = mcObjPassed.rc;
                VAVectorField? vaVF = mcObjPassed.vaVector;

                if( rcF == VAVectorField.VAVectorFieldError.NO_ERROR )
                    {
                    if( isExclusive )
                        {
                        // save new exclusive definition, so we are prepared to define another vector
                        // without exit to main dialog, after passing result back to "SetVector"
                        memVectorField = (VAVectorField?)vaVF.getCopy();
                        }
                    else
                        {
                        // Looks up the computed field's name among all elements, whatever their
                        // kind.
                        VAElement? vaElement = localVAList.Find(
                                delegate ( VAElement x )
                                    {
                                    return (
                                        string.Compare( x.name, vaVF.name ) == 0 );
                                    }
                                );

                        if( vaElement != null )
                            {
                            if( !vaElement.isVectorField() )
                                {
                                // An element of another kind with the same name is replaced by the
                                // new field.
                                localVAList.Remove( vaElement );
                                localVAList.Add( vaVF );
                                }
                            else
                                vaVF.copyTo( (VAVectorField?)vaElement );
                            }
                        else
                            localVAList.Add( vaVF );
                        }
                    // Refreshes the name list and reselects the field, which also redraws its
                    // components and value labels.
                    update_ComboBoxFieldName( vaVF.name );
                    }
                else
                    {
                    // An empty excStr means no exception was caught, so only the code is shown.
                    if( mcObjPassed.excStr.Length == 0 )
                        System.Windows.MessageBox.Show(
                            "Setzen mit Berechnung kehrt mit Fehlercode zurück!\r\n" +
                            "[ rc = " + mcObjPassed.rc.ToString() + "]",
                            "Fehler aufgetreten!" );
                    else
                        System.Windows.MessageBox.Show(
                            "Exception aufgetreten!\r\n" +
                            "\r\n" +
                            "[" + mcObjPassed.excStr + "]\r\n" +
                            "rc=[" + mcObjPassed.rc.ToString() + "]",
                             "Fehler" );
                    }
                }
            catch( Exception exc )
                {
                showStdExceptionMessage( exc );
                }
            }

        /// <summary>
        /// Runs on the worker thread. Draft fields are not evaluated; others have both v_uvw and
        /// v_kart evaluated and take their numeric values from the resulting matrices. The result
        /// is posted back in every case, so the dialog is always re-enabled.
        /// </summary>
        private void symbolicActionWorker( object obj_para )
            {
            MCSymbolicObjPassed mcObjPassed = (MCSymbolicObjPassed)obj_para;

            string rc_str = string.Empty;
            try
                {
                VAVectorField vectorField = mcObjPassed.vaVector;

                if( !vectorField.isDraft )
                    {
                    // A new evaluator over the local lists picks up the scalars that getDataItem
                    // registered for the coordinate system.
                    mcExpressionEval = new MCExpressionEval( localScalarList, localMatList, localFctList );
                    MCSymTab tab = mcExpressionEval.eval( vectorField.v_uvw, 0 );
                    vectorField.v_uvw.getNumericValuesFrom( tab.mcMat );
                    tab = mcExpressionEval.eval( vectorField.v_kart, 0 );
                    vectorField.v_kart.getNumericValuesFrom( tab.mcMat );
                    }

                mcObjPassed.rc = VAVectorField.VAVectorFieldError.NO_ERROR;
                }
            catch( Exception exc )
                {
                // A cancellation becomes ABORTED_BY_USER and any other exception
                // UNDEFINED_MATH_ERROR; the message is kept for the result box.
                mcObjPassed.rc =
                    ( MCTask.isOperationCanceledException( exc ) ?
                    VAVectorField.VAVectorFieldError.ABORTED_BY_USER : VAVectorField.VAVectorFieldError.UNDEFINED_MATH_ERROR );
                mcObjPassed.excStr = exc.Message;
                }

            Dispatcher.BeginInvoke( new showSymbolicActionWorkerResultDelegate( showSymbolicActionWorkerResult ), mcObjPassed );
            }

        /// <summary>
        /// Non-exclusive mode refills the caller's list objects with copies, which keeps their
        /// instances the same, and keeps the local lists so editing can go on. Exclusive mode
        /// writes the last computed field into the caller's field.
        /// </summary>
        private void buttonApply_Click( object sender, RoutedEventArgs e )
            {
            try
                {
                if( questionForCancellation() )
                    return;

                if( !isExclusive)
                    {
                    pOrgFctList.Clear();
                    pOrgMatList.Clear();
                    pOrgScalarList.Clear();
                    pOrgVAList.Clear();

                    foreach( MCFct mcF in localFctList )
                        pOrgFctList.Add( mcF.getCopy() );
                    foreach( MCMat mcM in localMatList )
                        pOrgMatList.Add( mcM.getCopy() );
                    foreach( MCScalar mcS in localScalarList )
                        pOrgScalarList.Add( mcS.getCopy() );
                    foreach( VAElement vaElement in localVAList )
                        pOrgVAList.Add( vaElement.getCopy() );

                    dialogDataChanged = true;
                    }
                else if( memVectorField != null )
                    memVectorField.copyTo( vaVectorField );
                }
            catch( Exception exc )
                {
                showStdExceptionMessage( exc );
                }
            }

        /// <summary>
        /// Drops the working copies and closes; Window_Closing still reports DialogResult true if
        /// an earlier Apply wrote data back.
        /// </summary>
        private void buttonCancel_Click( object sender, RoutedEventArgs e )
            {
            try
                {
                if( questionForCancellation() )
                    return;
                // verwerfen
                localFctList.Clear();
                localMatList.Clear();
                localScalarList.Clear();
                localVAList.Clear();

                Close();
                }
            catch( Exception exc )
                {
                showStdExceptionMessage( exc );
                }
            }

        /// <summary>
        /// Non-exclusive mode moves the local objects themselves into the caller's lists instead of
        /// copies, then empties the local lists so the dialog keeps no reference to them.
        /// </summary>
        private void buttonOk_Click( object sender, RoutedEventArgs e )
            {
            try
                {
                if( questionForCancellation() )
                    return;
                // übernehmen
                if( !isExclusive )
                    {
                    pOrgFctList.Clear();
                    pOrgMatList.Clear();
                    pOrgScalarList.Clear();
                    pOrgVAList.Clear();

                    foreach( MCFct mcF in localFctList )
                        pOrgFctList.Add( mcF );
                    foreach( MCMat mcM in localMatList )
                        pOrgMatList.Add( mcM );
                    foreach( MCScalar mcS in localScalarList )
                        pOrgScalarList.Add( mcS );
                    foreach( VAElement vaElement in localVAList )
                        pOrgVAList.Add( vaElement );

                    localFctList.Clear();
                    localMatList.Clear();
                    localScalarList.Clear();
                    localVAList.Clear();

                    // Exclusive mode never sets DialogResult here; the change reaches the caller
                    // through the field object it passed in.
                    this.DialogResult = true;
                    }
                else if( memVectorField != null )
                        memVectorField.copyTo( vaVectorField );

                Close();
                }
            catch( Exception exc )
                {
                showStdExceptionMessage( exc );
                }
            }


        /// <summary>
        /// F1 opens the help file at the keyword index entry for vector fields, and Escape takes
        /// the Cancel path.
        /// </summary>
        private void Window_KeyDown( object sender, System.Windows.Input.KeyEventArgs e )
            {
            if( e.Key == System.Windows.Input.Key.F1 )
                System.Windows.Forms.Help.ShowHelp( null, "MCAnaHelp.chm",
                    System.Windows.Forms.HelpNavigator.KeywordIndex, "Vektorfelder" );
            else
                {
                switch( e.Key )
                    {
                    case System.Windows.Input.Key.Escape:
                        buttonCancel_Click( sender, null );
                        break;
                    default:
                        break;
                    }
                }
            }

        /// <summary>
        /// Vetoes closing while the worker still runs, as decided by questionForCancellation;
        /// otherwise reports DialogResult true if Apply has written data back.
        /// </summary>
        private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e )
            {
            try
                {
                if( questionForCancellation() )
                    e.Cancel = true;
                else
                    {
                    if( dialogDataChanged )
                        this.DialogResult = true;
                    }
                }
            catch( Exception exc )
                {
                showStdExceptionMessage( exc );
                }
            }
        }
    }
