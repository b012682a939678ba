/*
 * Lets the user create, edit, delete and set three-component vector fields, each given by three
 * expression texts over a coordinate system picked from a combo box. The constructor copies the
 * caller's scalar, matrix, function and element lists into local lists, and every edit acts on
 * those copies: Apply copies them back, OK moves them back, and Cancel discards them. Setting a
 * field builds it from the inputs in getDataItem and checks it. It is then evaluated on a
 * background task, whose result is posted back to the UI thread and merged into the local element
 * list. When a field object is passed in, the dialog works only on that field, keeps the result in
 * memVectorField and writes it into the passed object on Apply or OK.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using static MCAnalysis.MCExpression;
using static MCAnalysis.MCPlot2DContainer;
using static MCAnalysis.MCTask;
using static MCAnalysis.MCVarious;
using System.ComponentModel;

namespace MCAnalysis
{
    /// <summary>
    /// Interaction logic for MCWindowVADefVectorField.xaml
    /// </summary>
    public partial class MCWindowVADefVectorField : Window
    {
        /// <summary>
        /// The caller's tables; they are read once in the constructor and written only by Apply and
        /// OK, and only when no single field was passed in.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        private List<VAElement> pOrgVAList;
        /// <summary>
        /// Working copies filled in the constructor; creating, deleting, registering scalars and
        /// evaluating all act on these during the session.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        private List<VAElement> localVAList;
        /// <summary>
        /// Parallel to the items of comboBoxCoordSys: the system at index i is shown as item i, so
        /// SelectedIndex indexes this list directly, and both must be filled together.
        /// </summary>
        private List<VACoordSys> vaCoordSysComboList;
        /// <summary>
        /// Set by Apply in shared-list mode; Window_Closing turns it into DialogResult = true, so
        /// the caller learns its lists were replaced even if the window is later closed by Cancel.
        /// </summary>
        private bool dialogDataChanged;

        private MCOptions mcOpt;
        MCExpressionEval mcExpressionEval;
        /// <summary>
        /// In shared-list mode this is overwritten on every name selection with the matching
        /// element of localVAList, or null when none matches.
        /// </summary>
        private VAVectorField vaVectorField;    // der übergebene VectorField oder null

        /// <summary>
        /// Copy of the last successfully evaluated result in single-field mode; it stays null until
        /// a Set succeeds, and Apply and OK only copy it into vaVectorField when it is set.
        /// </summary>
        private VAVectorField memVectorField;   // nur für isExclusive

        /// <summary>
        /// True exactly when a field object was passed to the constructor; it never changes
        /// afterwards.
        /// </summary>
        private bool isExclusive { get; set; }

        /// <summary>
        /// The running evaluation task, or null before the first Set; every action first hands it
        /// to questionForCancellation so nothing changes the lists while it runs.
        /// </summary>
        private Task symbolicActionWorker_Task;
        /// <summary>
        /// Restored by dialogIsEnabled when the wait cursor is removed.
        /// </summary>
        private Cursor orgCursor;

        public MCWindowVADefVectorField(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL,
            string name, VAVectorField vaVF = null)
        {
            InitializeComponent();
            // Window icon loaded from an application resource through a pack URI.
            var uriSource = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            Icon = BitmapFrame.Create(uriSource);

            
            symbolicActionWorker_Task = null;
            orgCursor = this.Cursor;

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
            isExclusive = (vaVF != null);
            memVectorField = null;


            textBox_vu.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBox_vu.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBox_vv.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBox_vv.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBox_vw.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBox_vw.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // This evaluator reads the caller's original lists; symbolicActionWorker replaces it
            // with one built on the local lists before each evaluation.
            mcExpressionEval = new MCExpressionEval(pOrgScalarList, pOrgMatList, pOrgFctList);

            // Copies via getCopy, so edits in the dialog reach the caller's objects only through
            // Apply or OK; a null list leaves the local list empty.
            if (pOrgFctList != null)
                foreach (MCFct mcFct in pOrgFctList)
                {
                    localFctList.Add(mcFct.getCopy());
                }
            if (pOrgMatList != null)
                foreach (MCMat mcMat in pOrgMatList)
                {
                    localMatList.Add(mcMat.getCopy());
                }
            if (pOrgScalarList != null)
                foreach (MCScalar mcScalar in pOrgScalarList)
                {
                    localScalarList.Add(mcScalar.getCopy());
                }

            if (pOrgVAList != null)
                foreach (VAElement el in pOrgVAList)
                {
                    localVAList.Add(el.getCopy());
                }

            // Single-field mode: the name combo holds only that field and cannot be edited, New
            // and Delete are off, and only the Cartesian system plus the field's own system are
            // offered.
            if (isExclusive) // nimmt nur einen übergebenen VectorField
            {
                this.comboBoxFieldName.Items.Add(vaVectorField.name);
                this.comboBoxFieldName.IsEditable = false;

                this.buttonDeleteVector.IsEnabled = false;
                this.buttonNewVector.IsEnabled = false;

                // Nur die gültigen VACoordSys sollten als combobox Items eingetragen/dargestellt werden;
                // daher Filterung nach :
                // 1. kartesisches koordSys
                // 2. koordSys-Data zum übergebene VectorField
                vaCoordSysComboList.Add(MCVarious.vaCoordSys_Kartesian);
                this.comboBoxCoordSys.Items.Add(MCVarious.vaCoordSys_Kartesian.name);

                // filter #2
                if (vaVectorField.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN)
                {
                    var el = vaVectorField.vaCoordSys;
                    // With the null-conditional, a null system yields null, which is not equal to
                    // false, so null systems and draft systems are both left out.
                    if (el?.isDraft == false)     // noch nicht in der CoordSys combobox eingetragen
                    {
                        vaCoordSysComboList.Add(el);
                        this.comboBoxCoordSys.Items.Add(el.name);
                    }
                }

                // Raises comboBoxFieldName's SelectionChanged, whose handler does nothing in this
                // mode.
                this.comboBoxFieldName.SelectedIndex = 0;
                // Selects the last entry: the field's own system if it was added, else Cartesian.
                // For a field in a non-draft, non-Cartesian system the list is [Cartesian, own],
                // so index 1. This raises comboBoxCoordSys_SelectionChanged, which fills the rows.
                this.comboBoxCoordSys.SelectedIndex = this.comboBoxCoordSys.Items.Count -1; 

            }
            else
            {

                // Liste von CoordSys-System combobox füllen
                foreach (var el in MCVarious.vaCoordSys_List)
                {
                    // Only non-null, non-draft systems are offered, and vaCoordSysComboList grows
                    // in step with the combo items.
                    if (el?.isDraft == false)
                    {
                        vaCoordSysComboList.Add(el);
                        this.comboBoxCoordSys.Items.Add(el.name);
                    }
                }
                // Fires the coordinate handler while vaVectorField is still null, so it only sets
                // the row labels for the first system.
                this.comboBoxCoordSys.SelectedIndex = 0;

                // Rebuilds the name list and selects the field called name; its SelectionChanged
                // handler then shows the field and switches the system combo to the field's
                // system.
                update_ComboBoxFieldName(name);
                // An empty name falls back to the first field; a non-empty name that matches
                // nothing leaves no selection.
                if ((name.Length == 0) && (this.comboBoxFieldName.Items.Count > 0))
                {
                    this.comboBoxFieldName.SelectedIndex = 0;
                }
            }


        }


        // MARK: - Allgemeine Methoden
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        // MARK: - spezielle Methoden

        private void fillWithFieldData(VAVectorField cp, VACoordSys vaCoordSys)
        {
            // Shows field cp in the rows for the system vaCoordSys, with labels built from the
            // system's three variable names u[0..2]. Text boxes and value labels change only when
            // cp and vaCoordSys are both given and the system is cp's own (shows v_uvw) or
            // Cartesian (shows v_kart). In every other case they keep what they showed before.
            MCOptions mcOption = MCOptions.getMainOptionElement();
            // Placeholder for the value column while a field is a draft or lacks the matrix.
            string notAvail = "n.b.";

            if (vaCoordSys != null)
            {
                labelDef.Content = "Definition von F( " + vaCoordSys.u[0] + ", " + vaCoordSys.u[1] + ", " + vaCoordSys.u[2] + " ):";
                labelDef_vu.Content = "e__" + vaCoordSys.u[0] + ":";
                labelDef_vv.Content = "e__" + vaCoordSys.u[1] + ":";
                labelDef_vw.Content = "e__" + vaCoordSys.u[2] + ":";
            }
            else
            {
                labelDef.Content = "Definition von F( u, v, w ):";
                labelDef_vu.Content = "e__u:";
                labelDef_vv.Content = "e__v:";
                labelDef_vw.Content = "e__w:";
            }

            if (cp != null && vaCoordSys != null)
            {
                // When a field is given, the heading uses the variables of the field's own system,
                // even when the rows show Cartesian components.
                if (cp?.vaCoordSys != null)
                {
                    labelDef.Content = "Definition von F( " + cp.vaCoordSys.u[0] + ", " + cp.vaCoordSys.u[1] + ", " + cp.vaCoordSys.u[2] + " ):";
                }
                // Equals decides which matrix is shown: v_uvw holds the components as entered in
                // the field's own system.
                if (vaCoordSys.Equals(cp.vaCoordSys))       // liegt vor, wenn das Feld so gebildet wurde
                {
                    // Angaben in der Definition pOrgVectorField können für das kleine Fenster durchaus unvollständig sein,
                    // weil Eingabe schrittweise erfolgen kann! Daher keine Selbstüberprüfungen wie z.B auf != null...
                    textBox_vu.Text = cp.v_uvw?.m[0, 0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
                    textBox_vv.Text = cp.v_uvw?.m[1, 0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
                    textBox_vw.Text = cp.v_uvw?.m[2, 0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;

                    // Draft fields are never evaluated by symbolicActionWorker, so only the
                    // placeholder is shown for them.
                    label_vu_Value.Content = (cp.isDraft || cp.v_uvw == null) ? notAvail : cp.v_uvw.m[0, 0].getValueAsStringToShow();
                    label_vv_Value.Content = (cp.isDraft || cp.v_uvw == null) ? notAvail : cp.v_uvw.m[1, 0].getValueAsStringToShow();
                    label_vw_Value.Content = (cp.isDraft || cp.v_uvw == null) ? notAvail : cp.v_uvw.m[2, 0].getValueAsStringToShow();
                    checkBoxDraft.IsChecked = cp.isDraft;
                }
                else
                {
                    // For a field defined in another system, only the Cartesian view can be shown,
                    // from v_kart, which getDataItem filled through transfer_vUVW_To_vKart.
                    if (vaCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN)
                    {
                        // Angaben in der Definition pOrgVectorField können für das kleine Fenster durchaus unvollständig sein,
                        // weil Eingabe schrittweise erfolgen kann! Daher keine Selbstüberprüfungen wie z.B auf != null...
                        textBox_vu.Text = cp.v_kart?.m[0, 0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
                        textBox_vv.Text = cp.v_kart?.m[1, 0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
                        textBox_vw.Text = cp.v_kart?.m[2, 0].getStringValue(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;

                        label_vu_Value.Content = (cp.isDraft || cp.v_kart == null) ? notAvail : cp.v_kart.m[0, 0].getValueAsStringToShow();
                        label_vv_Value.Content = (cp.isDraft || cp.v_kart == null) ? notAvail : cp.v_kart.m[1, 0].getValueAsStringToShow();
                        label_vw_Value.Content = (cp.isDraft || cp.v_kart == null) ? notAvail : cp.v_kart.m[2, 0].getValueAsStringToShow();
                        checkBoxDraft.IsChecked = cp.isDraft;

                    }
                }


            }
        }

        // MARK: - Eventprozesse des Fensters       

        //--- MARK: VectorFieldProcess comboBoxFieldName_SelectionChanged
        private void comboBoxFieldName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // In single-field mode the selection cannot change, so nothing is done.
                if (!isExclusive)
                {
                    /// Beim Start mit comboBoxFieldName.Text = string.Empty kann "geklickt" werden;              
                    if ((comboBoxFieldName.SelectedIndex > -1) && (comboBoxFieldName.SelectedItem != null))
                    {
                        // The look-up is by exact name among vector fields only; the result
                        // becomes the current field, or null when the name matches nothing.
                        string vectorName = comboBoxFieldName.SelectedItem.ToString();
                        vaVectorField = (VAVectorField)localVAList.Find(x => x.isVectorField() && string.Compare(x.name, vectorName) == 0);   // Suche nur nach IsVectorFields

                        if (vaVectorField != null)
                        {
                            // If the system combo already shows the field's system, the rows are
                            // filled directly. Otherwise assigning SelectedItem raises
                            // comboBoxCoordSys_SelectionChanged, and that handler fills them.
                            if ((comboBoxCoordSys.SelectedIndex > -1) 
                                && (vaCoordSysComboList[comboBoxCoordSys.SelectedIndex].Equals(vaVectorField.vaCoordSys)))
                            {
                                // nur Anzeige
                                fillWithFieldData(vaVectorField, vaVectorField.vaCoordSys);
                            }
                            else
                            {
                                // Beim Setzen des SelectedItems wird ein erneuter comboBoxFieldName_SelectionChanged ausgelöst!
                                this.comboBoxCoordSys.SelectedItem = vaVectorField.vaCoordSys?.name;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
            }

        }

        //--- MARK: VectorFieldProcess comboBoxCoordSys_SelectionChanged
        private void comboBoxCoordSys_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index -1 occurs while the combo has no selection, for example during clearing.
                if (this.comboBoxCoordSys.SelectedIndex < 0) return;

                // The bound check keeps the index inside vaCoordSysComboList.
                if (this.comboBoxCoordSys.SelectedIndex < vaCoordSysComboList.Count)
                {
                    VACoordSys el = vaCoordSysComboList[this.comboBoxCoordSys.SelectedIndex];
                    // man muss hier nach kartesisch suchen (wenn eine andere CoordSys als kartesish)  -> Falls ...
                    // sonst nach der Definition aus pOrgVector (der Vektor wurde so gebildet bzw. geändert)
                    // Falls keiner von denbeiden Möglichkeiten besteht, dann nur Angabe des gewählten Koordinatensystems

                    if (el.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN || el.Equals(vaVectorField?.vaCoordSys))
                    {
                        // The current field is passed only when the chosen system is Cartesian or
                        // the field's own. Example: a field defined in system A, with system B
                        // chosen, goes to fillWithFieldData(null, B), which only relabels the
                        // rows.
                        fillWithFieldData(vaVectorField, el);
                    }
                    else
                    {
                        fillWithFieldData(null, el);
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
            }
        }

        // MARK: - Weitere Eventprozesse

        //--- MARK: VectorFieldProcess update_ComboBoxFieldName
        private void update_ComboBoxFieldName(string name)
        {
            // Single-field mode rebuilds nothing: the rows are refilled from memVectorField after
            // a successful Set, otherwise from the passed field.
            if (isExclusive)
            {
                if (comboBoxCoordSys.SelectedIndex > -1)
                {
                    // mem-Version verwenden
                    fillWithFieldData(memVectorField != null ? memVectorField : vaVectorField, vaCoordSysComboList[comboBoxCoordSys.SelectedIndex]);
                }


            }
            else
            {
                int index = -1;

                // Clearing raises SelectionChanged with index -1, which the name handler ignores.
                this.comboBoxFieldName.Items.Clear();
                foreach (var el in localVAList)
                {
                    if (el.isVectorField())
                    {
                        this.comboBoxFieldName.Items.Add(el.name);
                        // Compare is case-sensitive, so "F" and "f" count as different names; if a
                        // name occurs twice, the last match is selected.
                        if (string.Compare(el.name, name) == 0) index = this.comboBoxFieldName.Items.Count - 1;
                    }
                }

                // Stays -1 when no field is called name, for example right after Delete, which
                // leaves the combo without a selection.
                comboBoxFieldName.SelectedIndex = index;
            }
        }

        //--- MARK: VectorFieldProcess validationCheck
        private bool validationCheck(VAVectorField vaField)
        {
            // Collects every problem into errStr and shows them all in one message box, returning
            // false if any text was collected.
            bool bOk = true;
            string errStr = string.Empty;

            // errStr is passed by reference and the return value is ignored, so only the text
            // isValidName adds counts.
            isValidName(vaField.name, ref errStr);

            // A draft field only needs a valid name; the system and the 3 x 1 component matrix are
            // checked only for non-draft fields.
            if (!vaField.isDraft)
            {

                if (vaField.vaCoordSys == null) errStr += "- Koordinatensystem ist nicht angegeben.\r\n";
                if (vaField.v_uvw == null)
                {
                    errStr += "- Das Vektorfeld wurde nicht initialisiert!\r\n";
                }
                else
                {
                    // The else-if chain reports only the first structural problem, and the entries
                    // are tested for null only once the matrix is known to be 3 x 1.
                    if ((vaField.v_uvw.m == null) || (vaField.v_uvw.rows != 3) || (vaField.v_uvw.columns != 1))
                    {
                        errStr += "- Das Vektorfeld wurde fehlerhaft initialisiert!\r\n";
                    }
                    else if (vaField.v_uvw.m[0, 0] == null || vaField.v_uvw.m[1, 0] == null || vaField.v_uvw.m[2, 0] == null)
                    {
                        errStr += "- Das Vektorfeld wurde nicht mit Daten initialisiert!\r\n";
                    }
                }

            }

            if (errStr.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errStr, "Fehler");
                bOk = false;
            }

            return bOk;
        }

        //--- MARK: VectorFieldProcess getDataItem
        private VAVectorField getDataItem(ref string rc_str)
        {
            /// In beiden Varianten wie "New" oder "Apply" gilt: da in der comboBoxFieldName.Text
            /// enthaltene Elemente per SelectionChanged MCSymTab.VectorField zugewiesen werden, gilt:
            /// MCSymTab.v_uvw enthält bereits alle bisher definierten Element, die auch an anderer Stelle zu finden sind.
            /// Letztendlich muss das jeweilige v_uvw oder v_kart dann für eine Neu- oder Neudefinition verwendet werden.
            VACoordSys vaCoord = null;      // Nur gültig ist eine v_uvw-Bezeichnung!

            // Returns null when no system is selected, and callers treat null as incomplete input.
            int ind = this.comboBoxCoordSys.SelectedIndex;

            if (ind > -1 && ind < vaCoordSysComboList.Count)
            {
                vaCoord = vaCoordSysComboList[ind];
            }
            else
            {
                return null;    // fehlt noch die CoordinatenSystem
            }
            // The name comes from the combo's Text, so a newly typed name produces a field that is
            // added, not updated, when the result is merged.
            VAVectorField tmp = new VAVectorField(comboBoxFieldName.Text, vaCoord);

            // Writes into v_uvw.m[0..2,0] without checks, relying on the constructor having
            // created a 3 x 1 v_uvw.
            tmp.v_uvw.m[0, 0] = new MCScalar("vu", prepareForProcessing(this.textBox_vu.Text));
            tmp.v_uvw.m[1, 0] = new MCScalar("vv", prepareForProcessing(this.textBox_vv.Text));
            tmp.v_uvw.m[2, 0] = new MCScalar("vw", prepareForProcessing(this.textBox_vw.Text));

            // A draft system forces draft mode, and the checkbox is set so the display agrees.
            if (vaCoord.isDraft)
            {
                this.checkBoxDraft.IsChecked = true;
            }
            tmp.isDraft = this.checkBoxDraft.IsChecked == true;

            // Non-draft only: the system is validated against the local tables, and on failure
            // rc_str is filled so the caller aborts after this returns.
            if (!tmp.isDraft)
            {

                // weil die das Tab in den lokalen Bereich kopiert werden muss, wird Instanz mit Tab-Info's benötiigt
                MCExpressionSimplify mcExprSimplify = new MCExpressionSimplify(localScalarList, localMatList, localFctList);

                //-- validieren
                if (vaCoord.validationCheck(mcExprSimplify, ref rc_str))
                {
                    // Registers the system's scalars in the local lists only, so they reach the
                    // caller only through Apply or OK.
                    vaCoord.registerScalars(localScalarList, localMatList, localFctList);
                }

                // The Cartesian components are derived for every non-draft field, whether or not
                // the system check passed.
                tmp.transfer_vUVW_To_vKart(mcExprSimplify);
            }

            return tmp;
        }

        private void dialogIsEnabled(bool isEn)
        {

            // Only the combos, the draft checkbox and the text boxes are toggled; the buttons stay
            // enabled and rely on questionForCancellation instead.
            this.comboBoxFieldName.IsEnabled = isEn;
            this.comboBoxCoordSys.IsEnabled = (isEn);
            this.checkBoxDraft.IsEnabled = isEn;
            this.textBox_vu.IsEnabled = isEn;
            this.textBox_vv.IsEnabled = isEn;
            this.textBox_vw.IsEnabled = isEn;
            this.Cursor = isEn ? orgCursor : Cursors.Wait;

            // Runs on both disable and enable, so in buttonAction_Click the reset happens before
            // cancellationToken is given to the new task.
            resetCtsAndToken();
        }



        // MARK: - Buttonprozesse

        private void buttonNewVector_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each button starts with this guard, and a true result ends the handler without
                // doing anything.
                if (questionForCancellation()) return;

                string rc_str = string.Empty;
                // Anzahl der VectorField in MCSymTab.VectorField ermitteln
                int num = localVAList.Count(vaElement => vaElement.isVectorField());

                // Captures the current inputs before the name dialog opens; this may be null when
                // no system is selected, and any rc_str text is ignored here.
                VAVectorField old = getDataItem(ref rc_str);
                /// Da in der comboBoxFieldName.Text enthaltene VectorFields per SelectionChanged gelesen/dargestellt werden,
                /// kann der Multiline-Text nicht zur Zuweisung in MCSymTab.VectorField verwendet werden.
                /// Daher gilt: es muis nur das akt. ausgewählte VectorField-Element verwendet werden, das die Attribute des zu
                /// erzeugenden Vektorfelds enthält.


                MCWindowVADefUniversalName ran = new MCWindowVADefUniversalName(MCWindowVADefUniversalName.MCUniversalType.VECTORFIELD,
                    localScalarList, localMatList, localFctList, localVAList);

                // The modal name dialog works on the same local lists and may add one vector field
                // to localVAList.
                ran.ShowDialog();



                /// evtl. none-Erzeugung ?
                if (num != localVAList.Count(vaElement => vaElement.isVectorField()))
                {
                    // es wird in MCWindow_VADef_Universal immer nur ein Element hinzu gefügt; das letzte Element muss es also sein
                    VAVectorField tmp = (VAVectorField)localVAList.Last(vaElement => vaElement.isVectorField());

                    // When inputs were captured, they are copied into the new field and its own
                    // name is restored. Example: with "F" shown and "G" entered as the new name,
                    // "G" gets F's components and system.
                    if (old != null)
                    {
                        // den Namen zwischenspeichern
                        string sname = tmp.name;
                        // den name-Bezeichnungstransfer überschreiben
                        old.copyTo(tmp);
                        // den name-Bezeichnung wiederherstellen
                        tmp.name = sname;
                    }

                    // Rebuilds the combo and selects the new field.
                    update_ComboBoxFieldName(tmp.name);
                }

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }

        }

        //--- MARK: VectorFieldProcess buttonSetVector_Click
        private void buttonSetVector_Click(object sender, RoutedEventArgs e)
        {
            // Set and buttonAction_Click are the same action.
            buttonAction_Click(sender, e);
        }

        //--- MARK: VectorFieldProcess buttonDeleteVector_Click
        private void buttonDeleteVector_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                // Uses the combo text, so a typed name can delete a field that is not selected.
                string name = this.comboBoxFieldName.Text;
                if (name.Length > 0)
                {

                    // The search covers all element kinds by exact name, and the first match
                    // decides.
                    VAElement vaEl = localVAList.Find(x => string.Compare(x.name, name) == 0);

                    if (vaEl != null)
                    {
                        if (vaEl.isVectorField())
                        {
                            localVAList.Remove(vaEl);
                            // Passing the deleted name leaves the combo without a selection.
                            update_ComboBoxFieldName(name);
                        }
                        else throw new Exception("Das zu löschende Element [" + name + "] ist kein FeldVektor - und kann hier nicht gelöscht werden!");
                    }
                }

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }
        //--- MARK: VectorFieldProcess questionForCancellation
        private bool questionForCancellation()
        {
            /// return:     true -> laufende Berechnungszweige wurden beendet/zerstört
            ///             false -> laufende laufende Berechnung wird völlig ignoriert und nach unabhängig weitergemacht
            ///                                                              es laüft agf. Hintergrundprozess weiter...

            string infoStr = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\n" +
                            "Soll die Berechnung abgebrochen werden?";

            // MCTask decides, asking infoStr, whether symbolicActionWorker_Task still blocks the
            // action.
            return MCTask.questionForCancellation(symbolicActionWorker_Task, infoStr);

        }


        //--- MARK: VectorFieldProcess buttonAction_Click
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {

            MCSymbolicObjPassed objPassed;
            MCOptions mcOption = MCOptions.getMainOptionElement();
            string rc_str = string.Empty;

            try
            {
                if (questionForCancellation()) return;

                // rc_str collects the messages from the system check inside getDataItem.
                VAVectorField vaField = getDataItem(ref rc_str);

                if (vaField != null)
                {

                    // validationCheck shows its own message, so only its result is used here.
                    if (!validationCheck(vaField)) return;

                }
                // A null item or any check text aborts with one message; validationCheck was
                // skipped for a null item.
                if ((vaField == null) || rc_str.Length > 0)
                {

                    MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben!\r\n" +
                        "Die Eingabedaten sind unvollständig oder nicht gültig und können nicht zugewiesen werden.\r\n" +
                        "\n" + rc_str, "Fehler"); return;
                }


                // Carries the field to the worker and brings the result code and exception text
                // back.
                objPassed = new MCSymbolicObjPassed();
                objPassed.vaVector = vaField;

                // Disabling must come before StartNew: it resets the token the task is started
                // with and shows the wait cursor.
                dialogIsEnabled(false);
                // Runs on the thread pool; the worker posts its own result back, so nothing waits
                // here.
                symbolicActionWorker_Task = Task.Factory.StartNew(() => symbolicActionWorker(objPassed), cancellationToken);




            }
            catch (Exception exc)
            {
                // Re-enables on failure, because no task was started.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "");
            }
        }

        // MARK: - Symbolic-Worker


        private class MCSymbolicObjPassed : object
        {
            public VAVectorField vaVector;
            /// <summary>
            /// Starts as UNDEF; the worker sets NO_ERROR, CANCELED or EVAL_ERROR.
            /// </summary>
            public VAVectorField.VAVectorFieldError rc;
            /// <summary>
            /// Exception message from the worker; empty means an error code without an exception.
            /// </summary>
            public string excStr;

            public MCSymbolicObjPassed() : base()
            {
                vaVector = null;
                rc = VAVectorField.VAVectorFieldError.UNDEF;
                excStr = string.Empty;
            }
        }
        //--- MARK: VectorFieldProcess showSymbolicActionWorkerResult
        private void showSymbolicActionWorkerResult(MCSymbolicObjPassed mcObjPassed)
        {
            try
            {
                // Runs on the UI thread through Dispatcher.BeginInvoke from the worker. The worker
                // posts before its task has ended, so the task is waited for here.
                bool bRet = waitForTask(symbolicActionWorker_Task, MCCancelWaitErrorMsg.TIMING_ERROR_MSG);

                // Re-enables before any return, so the dialog is never left disabled.
                dialogIsEnabled(true);  // ggf. noch vor dem Ergebnis - wg. sicherem retunr
                
                if (!bRet) return;  // der Task ist registriert

                MCOptions mcOption = MCOptions.getMainOptionElement();
                VAVectorField.VAVectorFieldError rc_symbol = mcObjPassed.rc;
                VAVectorField vaVector = mcObjPassed.vaVector;

                if (rc_symbol == VAVectorField.VAVectorFieldError.NO_ERROR)
                {

                    if (isExclusive)
                    {
                        // Keeps a copy, so a later Set does not share this object; Apply or OK
                        // copy it into the passed field.
                        memVectorField = (VAVectorField)vaVector.getCopy();
                        /// mit dieser Version wird dann der Inhalt von memVectorField in update_ComboBoxFieldName abgerufen;
                    }
                    else
                    {
                        // Merges by exact name: a non-vector element of that name is replaced, an
                        // existing vector field is overwritten, and otherwise the field is added.
                        VAElement tmp = localVAList.Find(x => string.Compare(x.name, vaVector.name) == 0);

                        if (tmp != null)
                        {
                            if (!tmp.isVectorField())
                            {
                                localVAList.Remove(tmp);
                                localVAList.Add(vaVector);
                            }
                            else
                            {
                                // copyTo keeps the same object in localVAList, so other references
                                // to it see the new data.
                                vaVector.copyTo((VAVectorField)tmp);

                            }
                        }
                        else localVAList.Add(vaVector);
                    }

                    // Rebuilds and reselects the name; in single-field mode it redisplays
                    // memVectorField instead.
                    update_ComboBoxFieldName(vaVector.name);


                }
                else
                {
                    // An empty excStr means the worker ended with a plain error code.
                    if (mcObjPassed.excStr.Length == 0)
                    {
                        MessageBox.Show("Setzen mit Berechnung kehrt mit Fehlercode zurück!\r\n" +
                            "[ rc = " + mcObjPassed.rc.ToString() + "]", "Fehler aufgetreten!");
                    }
                    else
                    {
                        MessageBox.Show("Exception aufgetreten!\r\n\r\n[" + mcObjPassed.excStr +
                                    "]\r\nrc=[" + mcObjPassed.rc.ToString() + "]", "Fehler");
                    }


                }

            }
            catch (Exception exc)
            {

                showStdExceptionMessage(exc, "");
            }
        }

        //--- MARK: VectorFieldProcess symbolicActionWorker
        private delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);
        /// <summary>
        /// Runs on the background task and must not touch controls; everything it produces goes
        /// into obj_para and is shown by showSymbolicActionWorkerResult.
        /// </summary>
        private void symbolicActionWorker(object obj_para)
        {


            MCSymbolicObjPassed mcObjPassed = (MCSymbolicObjPassed)obj_para;
            string rc_str = string.Empty;

            try
            {

                VAVectorField uVAVector = mcObjPassed.vaVector;

                // Draft fields are not evaluated and still report NO_ERROR.
                if (!uVAVector.isDraft)
                {

                    /// Ein NumericValueFlag ist für Vektorfeld nicht sinnvoll,  
                    /// vereinfachen darf nicht (wegen evtl. Skalarfunktion)
                    this.mcExpressionEval = new MCExpressionEval(localScalarList, localMatList, localFctList);

                    // The evaluator was rebuilt on the local lists just above, so scalars
                    // registered by getDataItem are known. Both matrices are evaluated and the
                    // numeric results are stored in the field.
                    var res = mcExpressionEval.eval(uVAVector.v_uvw);
                    uVAVector.v_uvw.getNumericValuesFrom(res.mcMat);

                    res = mcExpressionEval.eval(uVAVector.v_kart);
                    uVAVector.v_kart.getNumericValuesFrom(res.mcMat);

                }
                        
                mcObjPassed.rc = VAVectorField.VAVectorFieldError.NO_ERROR;

            }
            catch (Exception exc)
            {

                // A cancellation is told apart from other errors, so the user sees CANCELED rather
                // than EVAL_ERROR.
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? VAVectorField.VAVectorFieldError.CANCELED : VAVectorField.VAVectorFieldError.EVAL_ERROR;
                mcObjPassed.excStr = exc.Message;
            }

            // Posted on success and on failure alike, because only the UI thread may update the
            // controls.
            Dispatcher.BeginInvoke(new showSymbolicActionWorkerResultDelegate(this.showSymbolicActionWorkerResult), mcObjPassed);





        }

        // MARK: - Weitere Buttonprozesse

        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                if (questionForCancellation()) return;

                // Shared-list mode: the caller's lists are emptied and refilled with copies, so
                // further edits in the dialog stay local.
                if (!isExclusive)
                {
                    pOrgFctList.Clear();
                    pOrgMatList.Clear();
                    pOrgScalarList.Clear();
                    pOrgVAList.Clear();

                    foreach (var el in localFctList)
                    {
                        pOrgFctList.Add(el.getCopy());
                    }

                    foreach (var el in localMatList)
                    {
                        pOrgMatList.Add(el.getCopy());
                    }

                    foreach (var el in localScalarList)
                    {
                        pOrgScalarList.Add(el.getCopy());
                    }

                    foreach (var el in localVAList)
                    {
                        pOrgVAList.Add(el.getCopy());
                    }

                    // Window_Closing reads this flag and sets DialogResult.
                    dialogDataChanged = true;
                }
                else
                {
                    // Single-field mode writes the last successful result into the caller's
                    // object; without a successful Set nothing changes.
                    if (memVectorField != null)
                    {
                        /// Nur zur Sicherheit
                        /// Der memVectorField wurde ebenfalls im SymbolicActionWork berechnet und gekapselt
                        
                        memVectorField.copyTo(vaVectorField);

                        /// Sicher übertragen

                    }
                }
            }
            catch (Exception exc)
            {

                showStdExceptionMessage(exc, "");
            }
        }



        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;


                // Discards the working copies; lists handed over by an earlier Apply stay with the
                // caller.
                localFctList.Clear();
                localMatList.Clear();
                localScalarList.Clear();
                localVAList.Clear();
                Close();
            }
            catch (Exception exc)
            {

                showStdExceptionMessage(exc, "");
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                if (questionForCancellation()) return;


                // OK moves the local objects themselves into the caller's lists instead of copies,
                // since the dialog ends, and then empties the local lists.
                if (!isExclusive)
                {
                    pOrgFctList.Clear();
                    pOrgMatList.Clear();
                    pOrgScalarList.Clear();
                    pOrgVAList.Clear();

                    foreach (var el in localFctList)
                    {
                        pOrgFctList.Add(el);
                    }

                    foreach (var el in localMatList)
                    {
                        pOrgMatList.Add(el);
                    }

                    foreach (var el in localScalarList)
                    {
                        pOrgScalarList.Add(el);
                    }

                    foreach (var el in localVAList)
                    {
                        pOrgVAList.Add(el);
                    }

                    localFctList.Clear();
                    localMatList.Clear();
                    localScalarList.Clear();
                    localVAList.Clear();

                    // Set only in shared-list mode; in single-field mode the result is visible
                    // only through the passed field object.
                    DialogResult = true;
                }
                else
                {
                    /// Nur zur Sicherheit
                    /// Der memVectorField wurde ebenfalls im SymbolicActionWork berechnet und gekapselt
                    if (memVectorField != null)
                    {

                        memVectorField.copyTo(vaVectorField);

                    }
                }

                Close();
            }
            catch (Exception exc)
            {

                showStdExceptionMessage(exc, "");
            }
        }

        // MARK: - Window-Events
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {

                // F1 opens the compiled help at keyword index entry "Vektorfelder".
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Vektorfelder");
                return;


            }

            if (e.Key == Key.Escape)
            {
                // Escape acts like Cancel, including the running-task guard; the event args are
                // null.
                buttonCancel_Click(sender, null);
            }
        }


        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // When the guard returns true the close is cancelled and the window stays open.
                if (questionForCancellation())
                {
                    e.Cancel = true;
                    return;
                }


                // Turns an earlier Apply into a positive dialog result, even when closing by
                // Cancel or the title bar.
                if (dialogDataChanged) DialogResult = true;
            }
            catch (Exception exc)
            {

                showStdExceptionMessage(exc, "");
            }
        }
    }
}
