using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowVADefFieldVector.xaml
    /// </summary>
    public partial class MCWindowVADefFieldVector : Window
    {

        /*------------------------------------------------------------------------------
         * Membervariables
         *-----------------------------------------------------------------------------*/
        private List<MCScalar> pOrgScalarList;                  // Originalobjekt, das als Parameter übergeben wurde
        /// <summary>
        /// The caller's lists. They are written only by Apply and OK, and only outside exclusive
        /// mode.
        /// </summary>
        private List<MCMat> pOrgMatList;                        // Originalobjekt, das als Parameter übergeben wurde
        private List<MCFct> pOrgFctList;                        // Originalobjekt, das als Parameter übergeben wurde
        private List<VAElement> pOrgVAList;                     // Originalobjekt, das als Parameter übergeben wurde

        /// <summary>
        /// Working copies; all editing and evaluation use these.
        /// </summary>
        private List<MCScalar> localScalarList;                 // Liste mit den lokalen Bearbeitungsergebnissen
        private List<MCMat> localMatList;                       // Liste mit den lokalen Bearbeitungsergebnissen
        private List<MCFct> localFctList;                       // Liste mit den lokalen Bearbeitungsergebnissen
        private List<VAElement> localVAList;                    // Liste mit den lokalen Bearbeitungsergebnissen
        List<VACoordSys> vaCoordSysComboList;                   // Liste der Coordinatensysteme
        /// <summary>
        /// Set by Apply. Window_Closing turns it into DialogResult true, so the caller learns that
        /// data were handed over even after a later Cancel.
        /// </summary>
        private bool dialogDataChanged;

        private MCExpressionEval mcExpressionEval;              // Auswertungsklasse

        /// <summary>
        /// Outside exclusive mode this is replaced on every name selection by the matching element
        /// of localVAList, or by null when none matches.
        /// </summary>
        private VAFieldVector vaFieldVector;                    // Feldvector ggf. anzuzeigen/zu bearbeiten (bei exklusivem Betrieb vorgegeben)
        /// <summary>
        /// Stays null until a calculation succeeds in exclusive mode. Apply and OK copy it into
        /// vaFieldVector only when it is set, and the display prefers it over vaFieldVector.
        /// </summary>
        private VAFieldVector memFieldVector;                   // Zuweisungsspeicher, falls in vaFieldVector (isExclusiv!) direkt gesetzt werden muss (prinzipiell null)
        bool isExclusive { get; set; }                          // "exklusiver Betrieb", nur ein Feldvektor soll in diesem Dialog behandelt werden
        /// <summary>
        /// The field vector last selected by name; getDataItem takes its data over when the
        /// coordinate system matches. It is only replaced when a selection finds a field vector.
        /// </summary>
        VAPosVector? selectedPosVector;                         // aktuell ausgewählter Ortsvektor
        // Worker-Behandlung:
        private Task? symbolicActionWorker_Task;            // Task mit dem symbolischen Vorgang
        private Cursor orgCursor;                               // ursprünglicher Cursor

        /*------------------------------------------------------------------------------
         * Constructurs
         *-----------------------------------------------------------------------------*/

        public MCWindowVADefFieldVector( List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List < VAElement > pOVAL, string name, VAFieldVector? vaFV = null )
        {
            // Ressourcen (Fenster-Beschriftungen etc.):
            InitializeComponent();

            // Das Icon wird programmatisch zugewiesen:
            Uri iconUri = new Uri( "pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute );
            this.Icon = BitmapFrame.Create( iconUri );

            // Variable initialisieren 
            symbolicActionWorker_Task = null;
            // Saved before any wait cursor is set, so dialogIsEnabled(true) can restore it.
            orgCursor = Cursor;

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

            vaFieldVector = vaFV;
            // Passing a vector selects exclusive mode; without one, the full list of field vectors
            // is edited.
            isExclusive = vaFV != null;
            memFieldVector = null;
            selectedPosVector = null;

            textBox_vu.fillGreek( MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL );
            textBox_vu.fillGreek( MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL );
            textBox_vv.fillGreek( MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL );
            textBox_vv.fillGreek( MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL );
            textBox_vw.fillGreek( MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL );
            textBox_vw.fillGreek( MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL );

            // Each list is copied element by element, so edits in the dialog reach the caller only
            // through Apply or OK. A null list leaves its local list empty.
            if ( pOrgFctList != null )
                foreach ( MCFct item in pOrgFctList )
                    localFctList.Add( item.getCopy() );

            if ( pOrgMatList != null )
                foreach ( MCMat item in pOrgMatList )
                    localMatList.Add( item.getCopy() );

            if ( pOrgScalarList != null )
                foreach ( MCScalar item in pOrgScalarList )
                    localScalarList.Add( item.getCopy() );

            if ( pOrgVAList != null )
                foreach ( VAElement item in pOrgVAList )
                    localVAList.Add( item.getCopy() );

            // Exclusive mode: the name is fixed and cannot be created or deleted, and only
            // Cartesian and the vector's own non-draft system are offered. The early return skips
            // update_ComboBoxVectorName.
            if ( isExclusive )
            { 
                // diverse Professionalisierungen:
                comboBoxVectorName.Items.Add( vaFieldVector.name );
                comboBoxVectorName.IsEditable = false;
                buttonDeleteVector.IsEnabled = false;
                buttonNewVector.IsEnabled = false;
                // es steht immer kartesische Darstellung zur Verfügung:
                vaCoordSysComboList.Add( MCVarious.vaCoordSys_Kartesian );
                comboBoxCoordSys.Items.Add( MCVarious.vaCoordSys_Kartesian.name );
                // Cartesian is already first in the list, so the own system is added only when it
                // is a different, non-draft system.
                if ( vaFieldVector.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN )      // kartesisches KS ist schon vorgegeben 
                    if ( vaFieldVector.vaCoordSys != null && vaFieldVector.vaCoordSys.isDraft == false )        // ... und das eigene KS nur, wenn es kein Draft ist
                    {
                        vaCoordSysComboList.Add( vaFieldVector.vaCoordSys );
                        comboBoxCoordSys.Items.Add( vaFieldVector.vaCoordSys.name );
                    }
                // setze den "Zeiger" auf die vorhandenen Ref.-Vektoren im Coordinatensystem auf 0:
                comboBoxVectorName.SelectedIndex = 0;
                comboBoxCoordSys.SelectedIndex = 0;
                return;
            }

            // es kann fast alles im Coordinatensystem gemacht werden - aber zuvor die Listen-Pionierarbeit leisten:
            foreach ( VACoordSys rs in MCVarious.vaCoordSys_List )
                if ( rs?.isDraft == false )
                {
                    // vaCoordSysComboList and comboBoxCoordSys.Items are filled in step, so an
                    // index into the combo box is also an index into the list. Every handler
                    // relies on this, so both must always be changed together.
                    vaCoordSysComboList.Add( rs );
                    comboBoxCoordSys.Items.Add( rs.name );
                }
            // Voraussetzung für weitere Vorgehensweise von comboBoxCoordSys.SelectedItem!
            comboBoxCoordSys.SelectedIndex = 0;
            // Abgleichen der vorhandenen Feldvariablen in der localVAList mit den zulässigen comboVectorName-Einträgen:
            update_ComboBoxVectorName( name );
            // und setze den "Zeiger" auf die vorhandenen Ref.-Vektoren im Coordinatensystem auf 0 - falls kein spezielles Name gewünscht ist:
            if ( name.Length == 0 && comboBoxVectorName.Items.Count > 0 )
                comboBoxVectorName.SelectedIndex = 0;
        }


        private void showStdExceptionMessage( Exception exc, string msgFirst = "" )
        {
            MCVarious.showStdExceptionMessage( exc, msgFirst, "" );
        }


        /*------------------------------------------------------------------------------
         * Zeige die aktuellen Daten des Feldvektors an
         *-----------------------------------------------------------------------------*/ 
      
        private void fillWithVectorData( VAFieldVector cp, VACoordSys vaCoordSys )
        {
            MCOptions opts = MCOptions.getMainOptionElement();
            // Shown instead of a value for drafts and for missing components.
            string NOT_BA = "n.b.";
            // 1. es kann immer die Kombination zur Tabellenkopfbeschriftung hergestellt werden:
            if ( vaCoordSys != null )
            {
                // u holds the three coordinate names. For names r, φ, z the header reads
                // "Definition von v( r, φ, z ):" and the rows "e__r:", "e__φ:", "e__z:".
                labelDef.Content = "Definition von v( " + vaCoordSys.u[0] + ", " + vaCoordSys.u[1] + ", " + vaCoordSys.u[2] + " ):";
                labelDef_vu.Content = "e__" + vaCoordSys.u[0] + ":";
                labelDef_vv.Content = "e__" + vaCoordSys.u[1] + ":";
                labelDef_vw.Content = "e__" + vaCoordSys.u[2] + ":";
            }
            else
            {
                labelDef.Content = "Definition von v( u, v, w ):";
                labelDef_vu.Content = "e__u:";
                labelDef_vv.Content = "e__v:";
                labelDef_vw.Content = "e__w:";
            }
            // 2. Falls ein gültiges cp und ein gültiges vaCoordSys vorhanden sind, so ...
            //    kann unverzüglich die Tabellenkopfbeschriftung hergestellt werden:
            if ( cp != null && vaCoordSys != null )
            {
                // The header takes the coordinate names of the vector's own system, even when the
                // rows show another system.
                if ( cp?.vaCoordSys != null )
                    labelDef.Content = "Definition von v( " + cp.vaCoordSys.u[0] + ", " + cp.vaCoordSys.u[1] + ", " + cp.vaCoordSys.u[2] + " ):";
                // wenn vaCoordSys gleich cp.vaCoordSys ist, können die originalen Uvw-Werte von cp direkt eingetragen werden...
                if ( vaCoordSys.Equals( cp.vaCoordSys ) )
                {
                    // Same system: the stored uvw expressions are shown as entered. Numeric values
                    // appear only for non-drafts whose components exist, otherwise NOT_BA.
                    textBox_vu.Text = cp.v_uvw?.m[0, 0].getStringValue( MCOptions.MCPrecision.DISPLAY ) ?? string.Empty;
                    textBox_vv.Text = cp.v_uvw?.m[1, 0].getStringValue( MCOptions.MCPrecision.DISPLAY ) ?? string.Empty;
                    textBox_vw.Text = cp.v_uvw?.m[2, 0].getStringValue( MCOptions.MCPrecision.DISPLAY ) ?? string.Empty;

                    label_vu_Value.Content = cp.isDraft || cp.v_uvw == null ? NOT_BA : cp.v_uvw.m[0, 0].getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false );
                    label_vv_Value.Content = cp.isDraft || cp.v_uvw == null ? NOT_BA : cp.v_uvw.m[1, 0].getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false );
                    label_vw_Value.Content = cp.isDraft || cp.v_uvw == null ? NOT_BA : cp.v_uvw.m[2, 0].getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false );
                    checkBoxDraft.IsChecked = cp.isDraft;
                    // Returning here keeps the Cartesian branch below from overwriting the uvw
                    // display.
                    return;
                }
                // ...sonst muss man natürlich in kartesischen Koordinaten arbeiten und umrechnen
                if ( vaCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN )
                {
                    // For a Cartesian selection outside the vector's own system the Cartesian
                    // components are shown. Any other mismatch leaves the text boxes and value
                    // labels as they were.
                    textBox_vu.Text = cp.v_kart?.m[0, 0].getStringValue( MCOptions.MCPrecision.DISPLAY ) ?? string.Empty;
                    textBox_vv.Text = cp.v_kart?.m[1, 0].getStringValue( MCOptions.MCPrecision.DISPLAY ) ?? string.Empty;
                    textBox_vw.Text = cp.v_kart?.m[2, 0].getStringValue( MCOptions.MCPrecision.DISPLAY ) ?? string.Empty;

                    label_vu_Value.Content = cp.isDraft || cp.v_kart == null ? NOT_BA : cp.v_kart.m[0, 0].getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false );
                    label_vv_Value.Content = cp.isDraft || cp.v_kart == null ? NOT_BA : cp.v_kart.m[1, 0].getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false );
                    label_vw_Value.Content = cp.isDraft || cp.v_kart == null ? NOT_BA : cp.v_kart.m[2, 0].getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false );
                    checkBoxDraft.IsChecked = cp.isDraft;
                }
            }
        }


        /*------------------------------------------------------------------------------
         * Selection Changed comboVectorName
         *-----------------------------------------------------------------------------*/

        private void comboBoxVectorName_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            try     // falls etwas schief geht...
            {
                // wenn man das auswählen nicht vermeidet, gibt es Probleme mit der einmaligen Initialisierung
                if ( !isExclusive && comboBoxVectorName.SelectedIndex > -1 && comboBoxVectorName.SelectedItem != null )
                {
                    // finde zu dem Vektor-Namen die zugehörige VAElement-Variable, wenn es da ist...
                    string vectorName = comboBoxVectorName.SelectedItem.ToString();
                    // Only field vectors match, so another element with the same name is not
                    // picked up. Names are compared case-sensitively under the current culture.
                    vaFieldVector = (VAFieldVector?)localVAList.Find( x => x.isFieldVector() && string.Compare( x.name, vectorName ) == 0 );
                    if ( vaFieldVector != null )
                    {
                        // dieser Feldvektor wird als ausgewählter Vektor gemerkt:
                        selectedPosVector = vaFieldVector;
                        //  und nun realisiere die Auswahl auf dem Schirm:
                        // hier kann man den aktuellen cp im eigenen Koordinatensystem direkt zeigen:
                        if ( comboBoxCoordSys.SelectedIndex > -1 && vaCoordSysComboList[ comboBoxCoordSys.SelectedIndex ]
                            .Equals( vaFieldVector.vaCoordSys ) )
                        {
                            fillWithVectorData( vaFieldVector, vaFieldVector.vaCoordSys );
                        }
                        else // ... sonst das eigene Koordinatensystem auswählen, die Anzeige folgt über comboBoxCoordSys_SelectionChanged
                        {
                            // The combo box holds names, so the system is selected by its name.
                            // The resulting SelectionChanged fills the fields.
                            comboBoxCoordSys.SelectedItem = vaFieldVector.vaCoordSys?.name;
                        }
                    }
                }
            }
            catch ( Exception exc ) { showStdExceptionMessage( exc ); }
        }


        /*------------------------------------------------------------------------------
         * Selection Changed comboCoordSys
         *-----------------------------------------------------------------------------*/

        private void comboBoxCoordSys_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            try     // falls etwas schief geht...
            {
                // Ärgerliche Steuerung: auch bei Initalisierung wird einmal der Selection Changed ausgelöst:
                if ( comboBoxCoordSys.SelectedIndex < 0 ) return; // nicht auswählen ist schlecht,
                // ...denn es gibt schon ein fehlerhaftes fillWithVectorData und dann überfluteds die Exception-System...
                if ( comboBoxCoordSys.SelectedIndex < vaCoordSysComboList.Count )
                {
                    VACoordSys vaCoordSys = vaCoordSysComboList[ comboBoxCoordSys.SelectedIndex ];
                    // Every vector has Cartesian components in v_kart, so the Cartesian system can
                    // always show data. Any other system can only show the vector's own uvw
                    // components.
                    if ( vaCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN ||
                        vaCoordSys.Equals( vaFieldVector?.vaCoordSys ) )
                    {
                        fillWithVectorData( vaFieldVector, vaCoordSys );
                    }
                    else  // sonst nur die Beschriftung zum gewählten Koordinatensystem anzeigen:
                    {
                        // With no vector passed, only the labels follow the chosen system. The
                        // text boxes and value labels keep their previous content.
                        fillWithVectorData( null, vaCoordSys );
                    }
                }
            }
            catch ( Exception exc )
            { showStdExceptionMessage( exc ); }
        }


        /*------------------------------------------------------------------------------
         * Abgleichen der Namen: Einträge der comboBoxVectorName mit den vorhandenen Feldvektoren
         * - exklusiver Betrieb: nur die Anzeige des Feldvektors wird aufgefrischt
         * - sonst: alle Einträge werden neu geschrieben und der Eintrag mit dem Namen name
         *   (falls vorhanden) wird als "aktuelle Selektion" markiert
         *-----------------------------------------------------------------------------*/

        private void update_ComboBoxVectorName( string name )
        {
            // Exclusive mode has no list to rebuild. The fields show the last computed result if
            // there is one, else the original vector.
            if ( isExclusive )
            {
                if ( comboBoxCoordSys.SelectedIndex > -1 )
                    fillWithVectorData( memFieldVector ?? vaFieldVector, vaCoordSysComboList[ comboBoxCoordSys.SelectedIndex ] );
            }
            else
            {
                Int32 newNameIndex = -1;
                // Clearing the items raises SelectionChanged with index -1, which
                // comboBoxVectorName_SelectionChanged ignores.
                comboBoxVectorName.Items.Clear();
                // jetzt wird nach den vorhandenen "vektorisierten Variablen" gesucht und aufgelistet
                foreach ( VAElement vae in localVAList )
                    if ( vae.isFieldVector() )
                    {
                        comboBoxVectorName.Items.Add( vae.name );
                        if ( string.Compare( vae.name, name ) == 0 )
                            newNameIndex = comboBoxVectorName.Items.Count - 1;
                    }
                // If the name occurs more than once, the last match is selected. Setting the index
                // raises comboBoxVectorName_SelectionChanged, which loads the vector into the
                // fields.
                comboBoxVectorName.SelectedIndex = newNameIndex; // wenn es nicht gefunden wird, wird die Auswahl aufgehoben!
            }
        }


        /*------------------------------------------------------------------------------
         * letzte Sicherheitsabfrage
         *-----------------------------------------------------------------------------*/

        private Boolean validationCheck( VAFieldVector vaVector )
        {
            Boolean okay = true;
            string fault = string.Empty;
            // 1. Name des Feldvektors muss gültig sein
            MCExpression.isValidName( vaVector.name, ref fault, null, 16 );
            // weitere Sicherheitsabfragen, wenn es sich nicht um einen Draft handelt:
            if ( !vaVector.isDraft )
            {
                // These checks apply only to non-drafts; a draft needs nothing beyond a valid
                // name.
                if ( vaVector.vaCoordSys == null )
                    fault += "- Koordinatensystem ist nicht angegeben.\r\n";
                // Position and field vector must each be 3×1 matrices with all three entries set.
                if ( vaVector.r_uvw == null )
                    fault += "- Der Ortsvektor wurde nicht initialisiert!\r\n";
                else if ( vaVector.r_uvw.m == null || vaVector.r_uvw.rows != 3 || vaVector.r_uvw.columns != 1 )
                    fault += "- Der Ortsektor wurde fehlerhaft initialisiert!\r\n";
                else if ( vaVector.r_uvw.m[ 0, 0 ] == null ||  vaVector.r_uvw.m[ 1, 0 ] == null || vaVector.r_uvw.m[ 2, 0 ] == null )
                    fault += "- Der Ortsvektor wurde nicht mit Daten initialisiert!\r\n";
                if ( vaVector.v_uvw == null )
                    fault += "- Der Feldvektor wurde nicht initialisiert!\r\n";
                else if ( vaVector.v_uvw.m == null || vaVector.v_uvw.rows != 3 || vaVector.v_uvw.columns != 1 )
                    fault += "- Der Feldvektor wurde fehlerhaft initialisiert!\r\n";
                else if ( vaVector.v_uvw.m[ 0, 0 ] == null || vaVector.v_uvw.m[ 1, 0 ] == null || vaVector.v_uvw.m[ 2, 0 ] == null )
                    fault += "- Der Feldvektor wurde nicht mit Daten initialisiert!\r\n";
            }
            // jetzt ist die Ausgabe einer Fehlermeldung fällig...
            if ( fault.Length > 0 )
            {
                // All faults are gathered into one message.
                MessageBox.Show( "Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + fault, "Fehler" );
                okay = false;
            }
            return okay;
        }


        /*------------------------------------------------------------------------------
         * Eingabefelder -> VAFieldVector
         *-----------------------------------------------------------------------------*/

        private VAFieldVector? getDataItem( ref string rc_str )
        {
            // das ausgewählte Koordinatensystem bestimmen
            VACoordSys va_cs = null;
            // With no valid coordinate system selected the method returns null, and callers treat
            // null as input that cannot be set.
            int comboCSysIndex = comboBoxCoordSys.SelectedIndex;
            if ( comboCSysIndex > -1 && comboCSysIndex < vaCoordSysComboList.Count )
                va_cs = vaCoordSysComboList[ comboCSysIndex ];
            else
                return null;   // Ressourcenproblem!
            // ...den aktuellen Namen holen
            string name = comboBoxVectorName.Text;
            // Feldvektordaten erzeugen:
            VAFieldVector item = new VAFieldVector( name, va_cs );
            // Daten des ausgewählten Vektors übernehmen, falls im selben Koordinatensystem:
            if ( selectedPosVector != null && va_cs.Equals( selectedPosVector.vaCoordSys ) )
            {
                // The selected vector's data, including its position vector, are carried over only
                // when it lives in the chosen coordinate system. copyTo overwrites the name, so
                // the typed name is set again afterwards.
                selectedPosVector.copyTo( item );
                item.name = name;
            }
            // ...Komponenten aus den Eingabefeldern setzen
            item.v_uvw.m[ 0, 0 ] = new MCScalar( "vu", MCExpression.prepareForProcessing( textBox_vu.Text ) );
            item.v_uvw.m[ 1, 0 ] = new MCScalar( "vv", MCExpression.prepareForProcessing( textBox_vv.Text ) );
            item.v_uvw.m[ 2, 0 ] = new MCScalar( "vw", MCExpression.prepareForProcessing( textBox_vw.Text ) );
            // ...ein Draft-Koordinatensystem erzwingt einen Draft
            if ( va_cs.isDraft ) checkBoxDraft.IsChecked = true;
            // An indeterminate check box counts as not a draft. A draft coordinate system has
            // already forced the box on, which also changes what the user sees.
            item.isDraft = checkBoxDraft.IsChecked.GetValueOrDefault();
            // For non-drafts, simplification and the plausibility check run here on the UI thread,
            // before the background task. An exception they throw reaches the caller's catch.
            if ( !item.isDraft )
            {
                // 1. probeweise evalisieren der Koordinaten im va_cs:
                MCExpressionSimplify mcSimplify = new MCExpressionSimplify( localScalarList, localMatList, localFctList );
                // rc_str collects the messages of the coordinate system check. The system's
                // scalars are registered only when it passes, and the caller refuses to set the
                // vector when rc_str is not empty.
                if ( va_cs.validationCheck( mcSimplify, ref rc_str ) )
                    va_cs.registerScalars( localScalarList, localMatList, localFctList );
                // v_kart is derived from v_uvw here, before the substitution and the plausibility
                // check that follow.
                item.transfer_vUVW_To_vKart( mcSimplify );
                // evtl. Fehlermeldungen zum Plausibilitaetscheck ausloesen:
                MCExpressionPlausibility mcPlausibility = new MCExpressionPlausibility( mcSimplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL );
                item.substituteUVWToKartesian();
                mcPlausibility.checkPlausibility( item.r_kart );
            }
            return item;
        }


        /*------------------------------------------------------------------------------
         * Aktiviere / Deaktiviere einige Control-Elements
         * isEn = true => aktiv,  false => inaktiv
         *-----------------------------------------------------------------------------*/

        private void dialogIsEnabled( bool isEn )
        {
            // The buttons stay enabled during a calculation; each button handler asks
            // questionForCancellation first instead.
            comboBoxVectorName.IsEnabled = isEn;
            comboBoxCoordSys.IsEnabled = isEn;
            checkBoxDraft.IsEnabled = isEn;
            textBox_vu.IsEnabled = isEn;
            textBox_vv.IsEnabled = isEn;
            textBox_vw.IsEnabled = isEn;
            Cursor = isEn ? orgCursor : Cursors.Wait;

            // The cancellation source is reset on every call, both when disabling before a run and
            // when enabling after it.
            MCTask.resetCtsAndToken();
        }


        /*------------------------------------------------------------------------------
         * NewVector-Button wird geklickt ...
         *-----------------------------------------------------------------------------*/

        private void buttonNewVector_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                // A true result means a calculation is still running and the action must not go
                // on.
                if ( questionForCancellation() ) return;

                    string rc_str = string.Empty;
                // Zur Ermittlung der Anzahl des Definitionselementezahl mit Namen des Feldvektors (vgl. unten):
                int vaFieldVectorCountBefore = localVAList.Count( x => x.isFieldVector() );
                // The current input is read before the child dialog opens, so it can be copied
                // onto the newly created vector.
                VAFieldVector? vaVector = getDataItem( ref rc_str );
                MCWindowVADefUniversalName mcWindowVAUniversalName = new MCWindowVADefUniversalName( MCWindowVADefUniversalName.MCUniversalType.FIELDVECTOR, localScalarList, localMatList, localFctList, localVAList, null );
                mcWindowVAUniversalName.ShowDialog();
                // hat sich die Anzahl der Definitionsobjekte mit Einträgen geändert => neuen Eintrag abholen
                if ( vaFieldVectorCountBefore != localVAList.Count( x => x.isFieldVector() ) )
                {
                    VAFieldVector vaFieldVectorAfter = (VAFieldVector)localVAList.Last( vaElement => vaElement.isFieldVector() );
                    if ( vaVector != null )
                    {
                        string tempName = vaFieldVectorAfter.name;
                        // copyTo also overwrites the name, so the name given in the child dialog
                        // is saved and put back.
                        vaVector.copyTo( vaFieldVectorAfter );
                        vaFieldVectorAfter.name = tempName;
                    }
                    update_ComboBoxVectorName( vaFieldVectorAfter.name );
                }
            }
            catch ( Exception exc ) { showStdExceptionMessage( exc ); }
        }


        /*------------------------------------------------------------------------------
         * SetVector-Button wird geklickt ...
         *-----------------------------------------------------------------------------*/

        private void buttonSetVector_Click( object sender, RoutedEventArgs e )
        {
            buttonAction_Click( sender, e );
        }


        /*------------------------------------------------------------------------------
         * DeleteVector-Button wird geklickt ...
         *-----------------------------------------------------------------------------*/

        private void buttonDeleteVector_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                if ( questionForCancellation() ) return;

                // The typed text is used, so a name entered but not selected can also be deleted.
                string nameStr = comboBoxVectorName.Text;
                if ( nameStr.Length > 0 )
                {
                    // finde Namensvektor in der localVAList falls er schon vorhanden ist:
                    VAElement? vaVector = localVAList.Find( x => string.Compare( x.name, nameStr ) == 0 );
                    if ( vaVector != null )
                    {
                        if ( vaVector.isFieldVector() )
                        {
                            localVAList.Remove( vaVector );
                            // The deleted name no longer exists, so the selection is cleared.
                            update_ComboBoxVectorName( nameStr );
                        }
                        else
                            throw new Exception( "Das zu löschende Element [" + nameStr + "] ist kein FeldVektor - und kann hier nicht gelöscht werden!" );
                    }
                }
            }
            catch ( Exception exc ) { showStdExceptionMessage( exc ); }
        }


        /*------------------------------------------------------------------------------
         * ViewPositionVector-Button
         *-----------------------------------------------------------------------------*/
        
        private void buttonViewPosVector_Click( object sender, RoutedEventArgs e )
        {
            try 
            {
                if ( questionForCancellation() ) return;

                // ohne Koordinatensystem und Ortsvektor des Feldvektors gibt es nichts anzuzeigen
                if ( vaFieldVector?.vaCoordSys == null || ( vaFieldVector?.r_kart == null || vaFieldVector?.r_uvw == null ) )
                    return;
                // erzeuge den Ortsvektor-Dialog für den aktuellen Feldvektor:
                MCWindowVADefPosVector mcDefPosVector = new MCWindowVADefPosVector(
                    pOrgScalarList, pOrgMatList, pOrgFctList, localVAList, string.Empty, vaFieldVector
                );
                // The child dialog gets the caller's original scalar, matrix and function lists
                // but the local element list, and it receives vaFieldVector itself. The display is
                // refreshed afterwards.
                mcDefPosVector.ShowDialog();
                // nach dem Selektieren muss man noch auf das vaFieldVector-Coordinatensystem zeigen 
                if ( comboBoxCoordSys.SelectedIndex > -1 && vaCoordSysComboList[ comboBoxCoordSys.SelectedIndex ]
                            .Equals( vaFieldVector.vaCoordSys ) )
                {
                    fillWithVectorData( vaFieldVector, vaFieldVector.vaCoordSys );
                }
                else // ... sonst das eigene Koordinatensystem auswählen, die Anzeige folgt über comboBoxCoordSys_SelectionChanged
                {
                    // vaCoordSys is known to be non-null here from the check above.
                    comboBoxCoordSys.SelectedItem = vaFieldVector.vaCoordSys.name;
                }
            }
            catch( Exception exc )
            { showStdExceptionMessage( exc ); }
        }


        private bool questionForCancellation()
        {
            string exTxt = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\nSoll die Berechnung abgebrochen werden?";
            return MCTask.questionForCancellation( symbolicActionWorker_Task, exTxt );
        }


        private void buttonAction_Click( object sender, RoutedEventArgs e )
        {
            MCOptions opts = MCOptions.getMainOptionElement();
            try
            {
                if ( questionForCancellation() ) return;

                string rc_str = string.Empty;
                VAFieldVector? vaVector = getDataItem( ref rc_str );
                // validationCheck shows its own message, so a failed check returns at once. A null
                // result or messages in rc_str get the general message below.
                if ( vaVector != null && !validationCheck( vaVector ) ) return;
                if ( vaVector == null || rc_str.Length > 0 )
                {
                    MessageBox.Show( "Bitte überprüfen Sie Ihre Eingaben!\r\n" +
                        "Die Eingabedaten sind unvollständig oder nicht gültig und können nicht zugewiesen werden.\r\n\n" + rc_str, "Fehler" );
                    return;
                }
                MCSymbolicObjPassed symbolicObj = new MCSymbolicObjPassed();
                symbolicObj.vaVector = vaVector;
                // This must run before the task is started: it resets the cancellation source, and
                // the token passed to StartNew is read only afterwards.
                dialogIsEnabled( false );
                // Worker "wirft an":
                symbolicActionWorker_Task = Task.Factory.StartNew( () => symbolicActionWorker( symbolicObj ), MCTask.cancellationToken );
            }
            catch ( Exception exc ) 
            {
                dialogIsEnabled( true );
                showStdExceptionMessage( exc );
            }
        }

        /// <summary>
        /// Carries the input to the worker and its result back. The worker writes rc and excStr,
        /// and the UI thread reads them only in the posted call.
        /// </summary>
        private class MCSymbolicObjPassed
        {
            public VAFieldVector vaVector;
            public VAPosVector.VAVectorError rc;
            public string excStr;

            public MCSymbolicObjPassed()
            {
                vaVector = null;
                // UNDEF remains if the worker never sets a result.
                rc = VAPosVector.VAVectorError.UNDEF;
                excStr = string.Empty;
            }
        }


        /*------------------------------------------------------------------------------
         * Die Methode wertet die Ergebnisse der symbolischen Berechnung aus.
         *-----------------------------------------------------------------------------*/

        private delegate void showSymbolicActionWorkerResultDelegate( MCSymbolicObjPassed objPassed );
        /// <summary>
        /// Runs on the UI thread through BeginInvoke. The worker posts this call as its last step,
        /// so its task may still be running; the wait for the task therefore comes before anything
        /// is read from the passed object.
        /// </summary>
        private void showSymbolicActionWorkerResult( MCSymbolicObjPassed mcObjPassed )
        {
            try
            {
                // muss man ggf. warten?
                bool taskOk = MCTask.waitForTask( symbolicActionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG );
                // wird nun wieder auf aktiv geschaltet
                dialogIsEnabled( true );
                // und wenn das schief gegangen ist ...
                if ( !taskOk ) return;
                MCOptions opts = MCOptions.getMainOptionElement();
                VAPosVector.VAVectorError resultOfAction = mcObjPassed.rc;
                VAFieldVector vaVector = mcObjPassed.vaVector;
                // NO_ERROR signalisiert den Erfolg...
                if ( resultOfAction == VAPosVector.VAVectorError.NO_ERROR )
                {
                    // In exclusive mode the result goes only into memFieldVector. The caller's
                    // vector is changed later by Apply or OK, and Cancel leaves it untouched.
                    if ( isExclusive )
                        memFieldVector = (VAFieldVector)vaVector.getCopy();
                    else
                    {
                        VAElement? vaVar4Check = localVAList.Find( x => string.Compare( x.name, vaVector.name ) == 0 );
                        if ( vaVar4Check != null )  // der Variablenname ist schon mal angelegt worden
                        {
                            if ( !vaVar4Check.isFieldVector() ) // falls das gar kein Feldvektor ist...
                            {
                                // An element of another kind with the same name is replaced by the
                                // new field vector. An existing field vector is overwritten in
                                // place instead.
                                localVAList.Remove( vaVar4Check ); // Namen weg...
                                localVAList.Add( vaVector );       // und neuen (FieldVektor-) Variablen anlegen:
                            }
                            else  // ...sonst ist alles bereit für ein überschreiben!
                                vaVector.copyTo( (VAFieldVector)vaVar4Check );
                        }
                        else // neues Element, also komplett ranhängen
                            localVAList.Add( vaVector );
                    }

                    // Rebuilds the name list and selects the vector, which reloads the fields. In
                    // exclusive mode it redisplays memFieldVector.
                    update_ComboBoxVectorName( vaVector.name );
                }
                else if ( mcObjPassed.excStr.Length == 0 )
                    MessageBox.Show( "Setzen mit Berechnung kehrt mit Fehlercode zurück!\r\n[ rc = " + mcObjPassed.rc.ToString() + "]", "Fehler aufgetreten!" );
                else
                    MessageBox.Show( "Exception aufgetreten!\r\n\r\n[" + mcObjPassed.excStr + "]\r\nrc=[" + mcObjPassed.rc.ToString() + "]", "Fehler" );
            }
            catch ( Exception exc ) { showStdExceptionMessage( exc ); }
        }


        /*------------------------------------------------------------------------------
         * Worker-Methode zur Behandlung des symbolischen Einsetzens / der symbolischen Auswertung
         *-----------------------------------------------------------------------------*/

        private void symbolicActionWorker( object obj_para )
        {
            // Runs on a pool thread. It must not touch controls and hands its result back through
            // Dispatcher.BeginInvoke.
            MCSymbolicObjPassed symbolicObj = ( MCSymbolicObjPassed )obj_para;
            try
            {
                VAFieldVector vaFieldVector = symbolicObj.vaVector;
                // Drafts are not evaluated but still report NO_ERROR, so they are stored as
                // entered.
                if ( !vaFieldVector.isDraft )
                {
                    // The evaluator reads the local lists while the editing controls are disabled.
                    mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList );
                    // ...einsetzen und berechnen
                    MCSymTab st_uvw = mcExpressionEval.eval( vaFieldVector.v_uvw, 0 );               // kann eine exc. werfen...
                    // The numeric results are written back into v_uvw and v_kart of the passed
                    // vector, which is stored on success.
                    vaFieldVector.v_uvw.getNumericValuesFrom( st_uvw.mcMat );
                    MCSymTab st_kart = mcExpressionEval.eval( vaFieldVector.v_kart, 0 );            // kann eine exc. werfen...
                    vaFieldVector.v_kart.getNumericValuesFrom( st_kart.mcMat );
                }
                symbolicObj.rc = VAPosVector.VAVectorError.NO_ERROR;
            }
            catch ( Exception exc ) 
            {
                // Cancellation gets its own code so it can be told apart from a failed evaluation.
                symbolicObj.rc = MCTask.isOperationCanceledException( exc ) 
                    ? VAPosVector.VAVectorError.CANCEL_ERROR 
                    : VAPosVector.VAVectorError.EXCEPTION;
                symbolicObj.excStr = exc.Message;
            }
            // EIN BeginInvoke ZUM SCHLUSS, UM DEM THREADSAFE ZIEL-DIALOG DIE MÖGLICHKEIT GIBT VORZEITIG ABZUBRECHEN!
            Dispatcher.BeginInvoke( new showSymbolicActionWorkerResultDelegate( showSymbolicActionWorkerResult ), symbolicObj );
        }


        //------------------------------------------------------------------------------
        // Apply klicken: die lokalen Listen werden als Kopien an die Außenwelt übergeben,
        // der Dialog bleibt geöffnet
        //------------------------------------------------------------------------------

        private void buttonApply_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                if ( questionForCancellation() ) return;

                // Apply hands over copies because the dialog stays open and keeps editing the
                // local lists.
                if ( !isExclusive )
                {
                    // "Tabula rasa"
                    pOrgFctList.Clear();
                    pOrgMatList.Clear();
                    pOrgScalarList.Clear();
                    pOrgVAList.Clear();
                    // bereinigter Import: Zuweisungen kommen von "local..."
                    foreach ( MCFct item in localFctList )
                        pOrgFctList.Add( item.getCopy() );
                    foreach ( MCMat item in localMatList )
                        pOrgMatList.Add( item.getCopy() );
                    foreach ( MCScalar item in localScalarList )
                        pOrgScalarList.Add( item.getCopy() );
                    foreach ( VAElement item in localVAList )
                        pOrgVAList.Add( item.getCopy() );

                    dialogDataChanged = true;
                }
                else if ( memFieldVector != null )  // nur setzen, wenn es hier einmal gesetzt wurde...
                    memFieldVector.copyTo( vaFieldVector );
            }
            catch ( Exception exc )
            { showStdExceptionMessage( exc ); }
        }


        //------------------------------------------------------------------------------
        // cancel klicken:
        // - keine Änderung der Objekte an die Außenwelt
        // - lokale Listen verwerfen und Dialog schließen
        //------------------------------------------------------------------------------

        private void buttonCancel_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                if ( questionForCancellation() )
                {
                    return; 
                }
                // Only the local copies are discarded; the caller's lists keep whatever an earlier
                // Apply gave them.
                localFctList.Clear();
                localMatList.Clear();
                localScalarList.Clear();
                localVAList.Clear();

                // Close raises Window_Closing, which asks again about a running calculation.
                Close();
            }
            catch ( Exception exc ) { showStdExceptionMessage( exc ); }
        }


        //------------------------------------------------------------------------------
        // [ok]-klick: die lokalen Listen werden an die Außenwelt übergeben, danach CLOSE
        //------------------------------------------------------------------------------
        private void buttonOk_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                if ( questionForCancellation() )
                {
                    return;
                }
                if ( !isExclusive )
                {
                    // "Tabula rasa"
                    pOrgFctList.Clear();
                    pOrgMatList.Clear();
                    pOrgScalarList.Clear();
                    pOrgVAList.Clear();
                    // bereinigter Import: Zuweisungen kommen von "local..."
                    foreach ( MCFct item in localFctList )
                        pOrgFctList.Add( item );
                    // OK hands over the local instances themselves, not copies, and then empties
                    // the local lists, so the dialog keeps no reference to what the caller now
                    // owns.
                    foreach ( MCMat item in localMatList )
                        pOrgMatList.Add( item );
                    foreach ( MCScalar item in localScalarList )
                        pOrgScalarList.Add( item );
                    foreach ( VAElement item in localVAList )
                        pOrgVAList.Add( item );

                    localFctList.Clear();
                    localMatList.Clear();
                    localScalarList.Clear();
                    localVAList.Clear();

                    // Setting DialogResult on a window opened with ShowDialog also closes it. In
                    // exclusive mode no result is set here.
                    DialogResult = true;
                }
                else if ( memFieldVector != null )  // nur setzen, wenn es hier einmal gesetzt wurde...
                    memFieldVector.copyTo( vaFieldVector );

                Close();
            }
            catch ( Exception exc ) { showStdExceptionMessage( exc ); }
        }


        /*------------------------------------------------------------------------------
         * öffne die Hilfestellung
         *-----------------------------------------------------------------------------*/

        private void Window_KeyDown( object sender, System.Windows.Input.KeyEventArgs e )
        {
            if ( e.Key == System.Windows.Input.Key.F1 )   // der F1-Knopf
            {
                // F1 opens the help file at the keyword index entry for field vectors.
                System.Windows.Forms.Help.ShowHelp( null, @"MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Feldvektoren" );
            }
            else if ( e.Key == System.Windows.Input.Key.Escape )   // der Escape-Knopf
            {
                // Escape takes the Cancel path; the event arguments are not used there.
                buttonCancel_Click( sender, null );
            }
        }


        /*------------------------------------------------------------------------------
         * frage ggf. nach Abbruch des symbolischen Auswertungsverfahrens
         *-----------------------------------------------------------------------------*/

        private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e )
        {
            try
            {
                // Runs for every way of closing, including the title bar. While a calculation
                // runs, the close is held back.
                if ( questionForCancellation() ) 
                { 
                    e.Cancel = true; 
                }
                else if ( dialogDataChanged )
                    DialogResult = true;   // kennzeichnet die Kommunikation mit dem aufrufenden Partner: da hat sich was geändert!
            }
            catch ( Exception exc ) { showStdExceptionMessage( exc ); }
        }
    }
}
