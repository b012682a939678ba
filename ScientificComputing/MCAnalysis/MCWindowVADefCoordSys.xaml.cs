/*
 * A WPF dialog for picking, defining, checking and deleting coordinate systems, editing copies of
 * the caller's scalar, matrix, function and element lists plus the shared coordinate-system list
 * so nothing global changes until Apply or Ok. Selecting a name fills the text fields from the
 * matching local system, and getDataItem turns the fields back into a user-defined system. The Set
 * button validates that system and runs a symbolic calculation with an orthogonality test on a
 * background task while the dialog is disabled, and the result comes back through the dispatcher
 * to showSymbolicActionWorkerResult, which stores it in the local list. Apply writes copies of the
 * local lists back into the global lists, while Ok hands over the local objects themselves and
 * closes. Both then relink every element to the new coordinate systems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Interaction logic for MCWindowVADefCoordSys.xaml
    /// </summary>
    public partial class MCWindowVADefCoordSys : Window
    {
        /// <summary>
        /// These four lists belong to the caller and are only written in Apply and Ok, where their
        /// contents are replaced by the local lists.
        /// </summary>
        private List<MCScalar> pOrgScalarList; // eine globale Liste der Skalare
        private List<MCMat> pOrgMatList;// eine globale Liste der Matrizen
        private List<MCFct> pOrgFctList;// eine globale Liste der Terme
        private List<VAElement> pOrgVAList;// eine globale Liste der Vektoren, Fluss-Messungen, VH-Kurven
        /// <summary>
        /// lokale Listen
        /// </summary>
        private List<MCScalar> localScalarList;
        /// <summary>
        /// Working copies made in the constructor; every edit in the dialog, including scalars
        /// registered for a new coordinate system, goes into these lists.
        /// </summary>
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        private List<VAElement> localVAList;
        /// <summary>
        /// Copies of the entries of MCVarious.vaCoordSys_List; the combo box shows exactly these
        /// names, in this order.
        /// </summary>
        private List<VACoordSys> localCoordSysList;

        /// <summary>
        /// Read only in Window_Closing, where a true value turns the closing into DialogResult
        /// true, so an Apply followed by Cancel or Escape still reports a change to the caller.
        /// </summary>
        private bool dialogDataChanged = false; // nur ein Bestätigen (Apply oder Ok) erlaubt True
        private MCOptions mcOpt;
        private MCExpressionEval mcExpressionEval; // Auswertungsobjekt

        /// <summary>
        /// The entry of localCoordSysList that matches the selected combo box name, or null when
        /// nothing is selected or the name is not found; the field-vector buttons, auto-define and
        /// dialogIsEnabled read it.
        /// </summary>
        private VACoordSys vaCoordSys; // aktuell gewähltes Koordinatensystem
        /// <summary>
        /// The running or last symbolic calculation; it stays null until the first Set, and every
        /// user action checks it through questionForCancellation before doing anything.
        /// </summary>
        private Task symbolicActionWorker_Task;

        /// <summary>
        /// Cursor captured at construction, put back by dialogIsEnabled(true) after the wait
        /// cursor.
        /// </summary>
        private Cursor orgCursor;
        /// <summary>
        /// Passed to isReferenced as its maxSizeMinusOne, so the search stops after six hits; the
        /// delete message then lists at most five names and adds "..." when a sixth was found.
        /// </summary>
        private const int Const_Max_ReferenceListCount = 5; // wird zum Feststellen verwendet, ob ein Element von VA-Listen als Referenz genutzt wird.

        /// <summary>
        /// pOSL, pOML, pOFL and pOVAL are the global lists to be edited, and name is the coordinate
        /// system to show first; an empty name selects the first entry when there is one.
        /// </summary>
        public MCWindowVADefCoordSys(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL, string name)
        {
            InitializeComponent();
            // The window icon is loaded from a pack URI resource of the application.
            var mcIconUriSource = new Uri(@"pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            Icon = BitmapFrame.Create(mcIconUriSource);

            symbolicActionWorker_Task = null;
            orgCursor = Cursor;

            mcOpt = MCOptions.getMainOptionElement();

            // Only the references are stored here; the lists are copied into the local lists
            // further down.
            pOrgScalarList = pOSL; // die globale Liste
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
            pOrgVAList = pOVAL;

            // und für die lokale Verwendung
            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();
            localVAList = new List<VAElement>();
            localCoordSysList = new List<VACoordSys>();// die zur Auswahl stehenden Koordinaten-Systeme

            // Werte initialisieren:

            dialogDataChanged = false;// nur Apply oder dialog Ok ändert diesen Wert auf true, alles andere hat keinerlei Bedeutung...

            vaCoordSys = null;

            // alle verfügbaren Symbole für eine Bearbeitung bzw. Nutzung bereitstellen:
            textBoxUVWParameters.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxUVWParameters.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            textBox_ru.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBox_ru.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBox_rv.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBox_rv.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBox_rw.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBox_rw.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            mcExpressionEval = new MCExpressionEval(pOrgScalarList, pOrgMatList, pOrgFctList); // zur Auswertung: Formel --> Wert                                                                                

            // Each global list may be null and is then skipped; each entry is copied with getCopy
            // so edits stay local until Apply or Ok.
            if (pOrgFctList != null) foreach (MCFct fct in pOrgFctList) localFctList.Add(fct.getCopy());  //lokale Listen füllen

            if (pOrgMatList != null) foreach (MCMat mat in pOrgMatList) localMatList.Add(mat.getCopy());

            if (pOrgScalarList != null) foreach (MCScalar scalar in pOrgScalarList) localScalarList.Add(scalar.getCopy());

            if (pOrgVAList != null) foreach (VAElement va in pOrgVAList) localVAList.Add(va.getCopy()); // jetzt alle Listen gefüllt

            // The coordinate systems come from the shared static list rather than from a
            // parameter, and each copy is cast back from the result of getCopy.
            foreach (VACoordSys coordSys in MCVarious.vaCoordSys_List) localCoordSysList.Add((VACoordSys)coordSys.getCopy());
            // die ComboBox mit den Koordinatensystem-Namen füllen, und eventuell den aktuellen Namen anzeigen
            update_ComboBoxCoordSysName(name);

            // With an empty name update_ComboBoxCoordSysName finds no match and leaves
            // SelectedIndex at -1, so the first system is selected here instead; the resulting
            // SelectionChanged fills the fields.
            if ((name.Length == 0) && (comboBoxCoordSysName.Items.Count > 0)) comboBoxCoordSysName.SelectedIndex = 0;
        }

        // -----------------------------------------------------------------------------------------------
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            // Every handler sends its exceptions here, and several handlers throw on purpose so
            // their error text is shown through this path.
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        // -----------------------------------------------------------------------------------------------

        private void fillWithData(VACoordSys? vaCs)
        {
            // die Dialog-TextBoxen mit den aktuellen Daten bestücken
            MCOptions mcOpt = MCOptions.getMainOptionElement();

            // Without a system every field is emptied and the field-vector and Set buttons are
            // disabled, which is the state after a deletion or an unknown name.
            if (vaCs == null)
            {
                textBoxUVWParameters.Text = string.Empty;

                textBox_ru.Text = string.Empty;
                textBox_rv.Text = string.Empty;
                textBox_rw.Text = string.Empty;

                textBox_hu.Text = string.Empty;
                textBox_hv.Text = string.Empty;
                textBox_hw.Text = string.Empty;
                button_eu.IsEnabled = false;
                button_ev.IsEnabled = false;
                button_ew.IsEnabled = false;
                checkBoxDraft.IsChecked = false;
                buttonSetCoordSys.IsEnabled = false;
                return;
            }

            // vaCS ist nicht null:
            if (vaCs.basicCoordScalars != null)
            {
                // The parameter box shows the names from index 3 on, space separated; for an array
                // of six scalars it shows entries 3, 4 and 5 and leaves out entries 0 to 2.
                textBoxUVWParameters.Text = vaCs.basicCoordScalars[3].name;
                for (int i = 4; i < vaCs.basicCoordScalars.Length; i++)
                    textBoxUVWParameters.Text += " " + vaCs.basicCoordScalars[i].name;
            }
            else
            {
                textBoxUVWParameters.Text = string.Empty;
            }

            // Missing function arrays or entries show as empty text instead of throwing.
            textBox_ru.Text = vaCs?.xyz_von_uvw?[0]?.fctStr ?? string.Empty;
            textBox_rv.Text = vaCs?.xyz_von_uvw?[1]?.fctStr ?? string.Empty;
            textBox_rw.Text = vaCs?.xyz_von_uvw?[2]?.fctStr ?? string.Empty;

            textBox_hu.Text = vaCs?.h_uvw?[0]?.fctStr ?? string.Empty;
            textBox_hv.Text = vaCs?.h_uvw?[1]?.fctStr ?? string.Empty;
            textBox_hw.Text = vaCs?.h_uvw?[2]?.fctStr ?? string.Empty;

            // A field-vector button is usable only when the system has that basis vector.
            button_eu.IsEnabled = vaCs?.e_uvw?[0] != null;
            button_ev.IsEnabled = vaCs?.e_uvw?[1] != null;
            button_ew.IsEnabled = vaCs?.e_uvw?[2] != null;
            checkBoxDraft.IsChecked = vaCs?.isDraft;
            // Producer-type systems cannot be set again from this dialog; validationCheck also
            // refuses a user system that takes the name of one.
            buttonSetCoordSys.IsEnabled = !(vaCs?.isProducerType() ?? false);
        }

        // -----------------------------------------------------------------------------------------------

        private void comboBoxCoordSysName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Programmatic changes of SelectedIndex, such as those from
            // update_ComboBoxCoordSysName, also reach this handler and refill the fields.
            try
            {
                if (questionForCancellation()) return; //hier bricht symbolische Berechnung ab;

                if (comboBoxCoordSysName.SelectedItem == null)
                {
                    vaCoordSys = null;
                }
                else
                {
                    string name = comboBoxCoordSysName.SelectedItem.ToString();
                    // The lookup is an exact, case-sensitive ordinal name match that takes the
                    // first hit.
                    vaCoordSys = localCoordSysList.Find(x => string.Compare(x.name, name) == 0);
                }

                fillWithData(vaCoordSys); // die Dialog-Boxen mit Daten füllen                  
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        // -----------------------------------------------------------------------------------------------
        private void update_ComboBoxCoordSysName(string name)
        {
            // The index stays -1 when no entry matches, which clears the selection and, through
            // SelectionChanged, empties the fields.
            int nameIndex = -1;

            comboBoxCoordSysName.Items.Clear();

            foreach (VACoordSys coordSys in localCoordSysList)
            {
                comboBoxCoordSysName.Items.Add(coordSys.name);
                // A later entry with the same name would win, because the index is overwritten on
                // each match.
                if (string.Compare(coordSys.name, name) == 0) nameIndex = comboBoxCoordSysName.Items.Count - 1;
            }

            comboBoxCoordSysName.SelectedIndex = nameIndex;
        }
        // -----------------------------------------------------------------------------------------------
        private void button_euvw_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return; //hier bricht symbolische Berechnung ab;

                VAFieldVector? fieldVector = null;

                // The sender decides which of the three basis vectors is shown; another sender
                // leaves fieldVector null and nothing opens.
                if (sender == button_eu) fieldVector = vaCoordSys?.e_uvw[0];
                else if (sender == button_ev) fieldVector = vaCoordSys?.e_uvw[1];
                else if (sender == button_ew) fieldVector = vaCoordSys?.e_uvw[2];

                if (fieldVector != null)
                {
                    // The copy keeps the field-vector dialog from changing the basis vector of the
                    // selected system.
                    fieldVector = (VAFieldVector)fieldVector.getCopy(); // eine Kopie zur Anzeige erzeugen
                    MCWindowVADefFieldVector mcWindowVDFV = new MCWindowVADefFieldVector(localScalarList, localMatList, localFctList, localVAList, string.Empty, fieldVector);
                    mcWindowVDFV.ShowDialog();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        // -----------------------------------------------------------------------------------------------
        private bool isReferenced(VACoordSys vaCs, out List<VAElement> vaList, int maxSizeMinusOne)
        {
            vaList = new List<VAElement>();

            foreach (VAElement vaE in localVAList)
            {
                if (vaE.referencesCoordSys(vaCs)) vaList.Add(vaE);
                if (vaList.Count > maxSizeMinusOne) break;
            }

            return vaList.Count > 0;
        }

        // -----------------------------------------------------------------------------------------------
        private bool validationCheck(VACoordSys_UserDefined vaCs)
        {
            // Checks only the name: a name that isValidName rejects (length limit 16 passed in) or
            // that belongs to a producer-type system fails, and all messages are shown in one box.
            bool result = true;
            string str = "";
            MCExpression.isValidName(vaCs.name, ref str, null, 16);
            if (str.Length == 0)
            {
                // The clash test runs only after the name itself passed, so an invalid name gives
                // one message, not two.
                VACoordSys vaCsNeu = localCoordSysList.Find(x => string.Compare(x.name, vaCs.name) == 0);
                if (vaCsNeu?.isProducerType() ?? false) str += "- Die Daten konnten nicht übernommen werden, da unter diesem Koordinatensystem-Namen [" + vaCs.name + "] bereits ein mitgeliefertes Koordinaten-System vorhanden ist. Geben Sie zuerst einen neuen Namen ein!\r\n"; // der User sollte nicht in der Lage sein, so etwas im Dialog einzugeben!!!!
            }
            if (str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
                result = false;
            }
            return result;
        }

        // -----------------------------------------------------------------------------------------------

        private VACoordSys_UserDefined? getDataItem()
        {
            // Builds a user-defined system from the text fields or returns null after showing the
            // errors, and errors are collected in str before one message box appears.
            string str = "";
            string[]? paraList = null;
            MCFct?[] fctArr = new MCFct[3];

            // The name is taken from the combo box text, so a newly typed name creates a new entry
            // while a selected name replaces the existing one later in
            // showSymbolicActionWorkerResult.
            string name = comboBoxCoordSysName.Text;
            // die Parameter aus uvw rauslesen
            MatchCollection matching = MCExpression.rxUserSymbol.Matches(textBoxUVWParameters.Text);
            if (matching.Count >= 3) // mindestens drei Parameter:
            {
                paraList = new string[matching.Count];
                for (int i = 0; i < matching.Count; i++) paraList[i] = matching[i].Value;
            }
            else
            {
                str += "- Es müssen mindestens drei Variablen als Koordinatensystem-Parameter eingegeben werden! Es wurden nur [" + matching.Count.ToString() + "] gezählt.";
                MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
                return null;
            }

            // The three functions are named x, y and z, and those names appear in the
            // missing-input message below, e.g. "x(u,v,w)".
            fctArr[0] = new MCFct("x", MCExpression.prepareForProcessing(textBox_ru.Text));
            fctArr[1] = new MCFct("y", MCExpression.prepareForProcessing(textBox_rv.Text));
            fctArr[2] = new MCFct("z", MCExpression.prepareForProcessing(textBox_rw.Text));


            // All three empty boxes are reported together before returning.
            for (int i = 0; i < 3; i++)
            {
                if (fctArr[i].fctStr.Length == 0) // das muß eingegeben werden:
                {
                    str += "- Es fehlt die Eingabe in der TextBox für " + fctArr[i].name + "(u,v,w).\r\n";
                }
            }
            if (str.Length > 0)
            {
                MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
                return null;
            }


            VACoordSys_UserDefined vaCs = new VACoordSys_UserDefined(name, paraList, fctArr);
            vaCs.isDraft = checkBoxDraft.IsChecked ?? false;

            // A draft system is stored without the expression check and without registering
            // scalars; a non-draft one is checked against the local lists and, if valid, its
            // scalars, matrices and functions are registered in them.
            if (!vaCs.isDraft)
            {
                // jetzt alle Skalare, Matrizen und Funktionen für das Koordinatensystem beantragen
                MCExpression mcExpr = new MCExpression(localScalarList, localMatList, localFctList);
                // registerScalars changes the local lists as a side effect, even when the result
                // is only captured by buttonNewCoordSys.
                if (vaCs.validationCheck(mcExpr, ref str)) vaCs.registerScalars(localScalarList, localMatList, localFctList);
            }

            // str also carries any text written by vaCs.validationCheck, so a failed check returns
            // null here.
            if (str.Length > 0)
            {
                MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
                return null;
            }
            return vaCs;
        }
        // -----------------------------------------------------------------------------------------------

        private void dialogIsEnabled(bool isEn)
        {
            comboBoxCoordSysName.IsEnabled = isEn;

            textBoxUVWParameters.IsEnabled = isEn;
            textBox_hu.IsEnabled = isEn;
            textBox_hv.IsEnabled = isEn;
            textBox_hw.IsEnabled = isEn;
            textBox_ru.IsEnabled = isEn;
            textBox_rv.IsEnabled = isEn;
            textBox_rw.IsEnabled = isEn;

            // When the inputs are enabled again, a field-vector button comes back only if the
            // current system has that vector.
            button_eu.IsEnabled = isEn && vaCoordSys?.e_uvw?[0] != null;
            button_ev.IsEnabled = isEn && vaCoordSys?.e_uvw?[1] != null;
            button_ew.IsEnabled = isEn && vaCoordSys?.e_uvw?[2] != null;

            checkBoxDraft.IsEnabled = isEn;

            Cursor = isEn ? orgCursor : Cursors.Wait;
            // Every lock and unlock resets the shared cancellation source, and buttonAction_Click
            // relies on this reset happening before it reads MCTask.cancellationToken.
            MCTask.resetCtsAndToken();
        }

        // -----------------------------------------------------------------------------------------------
        private void buttonNewCoordSys_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return; //hier bricht symbolische Berechnung ab;

                // The list length before the name dialog is the only signal that the dialog added
                // a system.
                int lastIdx = localCoordSysList.Count();
                // The current field contents are captured before the name dialog opens; if they
                // are invalid, their messages appear and the new system keeps whatever the name
                // dialog created.
                VACoordSys_UserDefined? vaCoordSys0 = getDataItem(); // zuerst die Daten der gerade erzeugten Oberfläche sichern ! ! !
                // hier wird der Dialog zum Setzen des Namens aufgerufen (ein post-test erfolgt nicht) und die Checks in einer anderen Window-Klasse durchgeführt
                MCWindowVADefUniversalName mcWindow = new MCWindowVADefUniversalName(MCWindowVADefUniversalName.MCUniversalType.COORD_SYS, localScalarList, localMatList, localFctList, localVAList, localCoordSysList);
                mcWindow.ShowDialog();
                // A new system is taken to be the last entry of the list, so the name dialog has
                // to append rather than insert.
                if (lastIdx != localCoordSysList.Count())
                {
                    // ein neues Element wurde hinzugefügt
                    VACoordSys vaCoordSys = localCoordSysList.Last();
                    if (vaCoordSys0 != null)
                    {
                        string name = vaCoordSys.name;
                        // copyTo also overwrites the name, so the name given in the name dialog is
                        // saved first and written back afterwards.
                        vaCoordSys0.copyTo(vaCoordSys); // jetzt sind die Koodinatensystem-Daten vom Beginn übertragen worden
                        vaCoordSys.name = name;
                    }
                    update_ComboBoxCoordSysName(vaCoordSys.name);
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// The Set button runs the same validation and symbolic calculation as buttonAction_Click.
        /// </summary>
        private void buttonSetCoordSys_Click(object sender, RoutedEventArgs e)
        {
            buttonAction_Click(sender, e);
        }


        // -----------------------------------------------------------------------------------------------
        private void buttonDeleteCoordSys_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return; // wenn eine Abbruch-Anfrage gemacht und in der Folge angenommen wurde, ist es aus...
                string name = comboBoxCoordSysName.Text;
                // An empty combo box text or an unknown name deletes nothing and shows no message.
                if (name.Length > 0)
                {
                    //eventuell wird das gelöscht, was zuletzt erstellt wurde     
                    VACoordSys? vaCs = localCoordSysList.Find(x => string.Compare(x.name, name) == 0); // möglicherweise gefunden ; das ist jetzt der Ursprung 
                    if (vaCs != null)
                    {
                        if (vaCs.getVACoordSysType() == VACoordSys.VACoordSys_Type.USER_DEFINED)
                        {
                            // erst die Listen der Koordinatensysteme durchgehen und schauen, ob eine Referenz auftaucht; wenn ja, nicht löschen (Fehler);
                            // Abarbeitung anhalten, sobald maxCount referenzen gefunden wurden
                            List<VAElement> vaList;
                            // A referenced system is never removed; the exception text lists up to
                            // five referencing elements and is shown by the catch block.
                            if (isReferenced(vaCs, out vaList, Const_Max_ReferenceListCount)) // es sind max. Const_Max_ReferenceListCount Referenzen auszugeben
                            {
                                string str = "Das zu löschende Koordinatensystem [" + name + "] wird noch in folgenden Elementen referenziert - und kann nicht gelöscht werden:\r\n\r\n";
                                for (int i = 0; i < Math.Min(vaList.Count, Const_Max_ReferenceListCount); i++)
                                    str += "\t" + vaList[i].name + "\r\n";
                                if (vaList.Count > Const_Max_ReferenceListCount) str += "\t...\r\n";
                                throw new Exception(str);
                            }

                            // Jetzt kann das Element gelöscht werden: und dann die ComboBox aktualisieren
                            localCoordSysList.Remove(vaCs);
                            // The deleted name no longer matches, so the selection becomes -1 and
                            // the fields are cleared.
                            update_ComboBoxCoordSysName(name);
                        }
                        else
                        {
                            // Only USER_DEFINED systems can be deleted; any other type reaches
                            // this exception.
                            throw new Exception("Das zu löschende Element [" + name + "] ist ein fest codiertes mitgeliefertes Koordinatensystem - und kann nicht gelöscht werden!");
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        // -----------------------------------------------------------------------------------------------
        private void buttonAutoDefine_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return; //hier bricht symbolische Berechnung ab;
                // Registers the scalars of the selected system in the local lists; with no
                // selection nothing happens.
                vaCoordSys?.registerScalars(localScalarList, localMatList, localFctList); // bei vorhandenem Koordinatensystem den Namen auf Seite MCScalar definieren anstoßen; wenn Skalare vorhanden sind, wird nichts gemacht.
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        // -----------------------------------------------------------------------------------------------
        private bool questionForCancellation()
        {
            string s = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\nSoll die Berechnung abgebrochen werden?";
            return MCTask.questionForCancellation(symbolicActionWorker_Task, s);
        }

        // -----------------------------------------------------------------------------------------------
        /// <summary>
        /// Hier erfolgt der Test, ob das gewünschte Koordinatensystem korrekt erzeugt werden kann
        /// Hierzu erfolgt im Hintergrund eine symbolische Berechnung mit den Termen, die den Transformationen zugrunde liegen, und eine Prüfung auf Orthogonalität
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            // Order: read and check the input, lock the dialog, which also resets the cancellation
            // token, and then start the worker; the worker reports back through the dispatcher,
            // and only showSymbolicActionWorkerResult unlocks the dialog.
            MCSymbolicObjPassed mcObjPassed;
            MCOptions mcOpt = MCOptions.getMainOptionElement();
            try
            {
                if (questionForCancellation()) return; //hier bricht symbolische Berechnung ab;
                VACoordSys_UserDefined? vaCs_01 = getDataItem();

                // getDataItem and validationCheck have already shown their messages, so a failure
                // here simply returns with the dialog still enabled.
                if (vaCs_01 == null) return;
                if (!validationCheck(vaCs_01)) return;

                // The worker gets a fresh carrier object holding only the new system; it writes
                // its results into the same object.
                mcObjPassed = new MCSymbolicObjPassed();
                mcObjPassed.vaCs = vaCs_01;

                dialogIsEnabled(false);

                // The task is started with the shared token, so cancelling through MCTask can stop
                // the calculation.
                symbolicActionWorker_Task = Task.Factory.StartNew(() =>
                {
                    symbolicActionWorker(mcObjPassed);
                }, MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // If starting fails, the dialog is unlocked again so it is not left disabled with
                // the wait cursor.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc);
            }
        }

        // -----------------------------------------------------------------------------------------------

        private delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);

        /// <summary>
        /// Runs on the UI thread after the worker finished, waits for the task to end, unlocks the
        /// dialog and then stores the system or reports the error code.
        /// </summary>
        private void showSymbolicActionWorkerResult(MCSymbolicObjPassed mcObjPassed)
        {
            // der Worker-Thread ist durchgelaufen, das Ergebnis muß jetzt angezeigt werden
            try
            {
                // If the wait fails, the dialog is still unlocked on the next line before
                // returning, so the user can go on.
                bool wC = MCTask.waitForTask(symbolicActionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);             // es muß auch eine Timingfehlermeldung kommen, aber sie kann hier nicht dargestellt werden
                dialogIsEnabled(true);
                if (!wC) return;

                MCOptions mcOpt = MCOptions.getMainOptionElement();

                VACoordSys.VACoordSysError rc = mcObjPassed.rc;
                VACoordSys_UserDefined vaCs_02_orig = mcObjPassed.vaCs;
                VACoordSys.VACoordSys_Orthogonal ortho = mcObjPassed.ortho;

                VACoordSys? vaCs_neu = null;
                // Only a successful run changes the local list; a failure changes nothing and
                // shows either the return code or the exception text.
                if (rc == VACoordSys.VACoordSysError.NO_ERROR)
                {
                    // nach Abschluss OK:
                    // mit Namen suchen
                    vaCs_neu = localCoordSysList.Find(x => string.Compare(x.name, vaCs_02_orig.name) == 0);
                    // A user-defined system with the same name is updated in place with copyTo, so
                    // the object in the list stays the same; any other type is removed and
                    // replaced by the new object.
                    if (vaCs_neu != null)
                    {
                        //falls gefunden, eventuell ersetzen 
                        if (vaCs_neu.getVACoordSysType() == VACoordSys.VACoordSys_Type.USER_DEFINED) vaCs_02_orig.copyTo(vaCs_neu);
                        else
                        {
                            localCoordSysList.Remove(vaCs_neu); // den Eintrag im Koordinatensystem-Speicher entfernen und durch den ersetzen
                            localCoordSysList.Add(vaCs_02_orig);
                        }
                    }
                    else localCoordSysList.Add(vaCs_02_orig);

                    // The combo box is rebuilt and selects the stored system, which refills the
                    // fields from it.
                    update_ComboBoxCoordSysName(vaCs_02_orig.name);
                    // A draft run leaves ortho at UNDEF, so none of the three messages appears for
                    // a draft.
                    if (ortho == VACoordSys.VACoordSys_Orthogonal.NONORTHOGONAL) MessageBox.Show("Das Koordinatensystem wurde als [ nicht orthogonal ] erkannt!\r\n\nDie Benutzung dieses Koordinatensystems könnte zu fehlerhaften Ergebnissen führen!", "Hinweis!");
                    else if (ortho == VACoordSys.VACoordSys_Orthogonal.LEFT_HANDED) MessageBox.Show("Das Koordinatensystem wurde als [ Links-System ] erkannt! Normalerweise werden Rechts-Systeme verwendet.\r\n\nDie Benutzung dieses Koordinatensystems könnte zu fehlerhaften Ergebnissen führen!", "Hinweis!");
                    else if (ortho == VACoordSys.VACoordSys_Orthogonal.RIGHT_HANDED) MessageBox.Show("Das Koordinatensystem wurde erfolgreich als orthogonales Rechts-System erkannt!", "Hinweis!", MessageBoxButton.OK, MessageBoxImage.Information);

                }
                else if (mcObjPassed.excStr.Length == 0)
                {
                    MessageBox.Show("Setzen mit Berechnung kehrt mit Fehlercode zurück!\r\n[ rc = " + mcObjPassed.rc.ToString() + "]", "Fehler aufgetreten!");
                }
                else MessageBox.Show("Exception aufgetreten!\r\n\r\n[" + mcObjPassed.excStr + "]\r\nrc=[" + mcObjPassed.rc.ToString() + "]", "Fehler");
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Carries the input system and the results between the UI thread and the worker; rc and
        /// ortho start as UNDEF and excStr as empty text until the worker sets them.
        /// </summary>
        private class MCSymbolicObjPassed
        {
            public VACoordSys_UserDefined vaCs;
            public VACoordSys.VACoordSys_Orthogonal ortho;
            public VACoordSys.VACoordSysError rc;
            public string excStr;
            public MCSymbolicObjPassed()
            {
                vaCs = null;
                ortho = VACoordSys.VACoordSys_Orthogonal.UNDEF;
                rc = VACoordSys.VACoordSysError.UNDEF;
                excStr = "";
            }
        }

        /// <summary>
        /// Runs on the background task and touches only the carrier object, not the window
        /// controls; the result is always handed to the UI thread through BeginInvoke, also after
        /// an exception.
        /// </summary>
        private void symbolicActionWorker(object obj_para)
        // hier wird ein Thread durchlaufen, der bei Ungültigkeit von Befehlsworten nur Exceptions sendet
        {
            MCSymbolicObjPassed mcObjPassed = (MCSymbolicObjPassed)obj_para;

            try
            {
                VACoordSys_UserDefined vaCs = mcObjPassed.vaCs;
                // A draft is accepted without a calculation, and rc becomes NO_ERROR even though
                // ortho stays UNDEF.
                if (!vaCs.isDraft)
                {
                    vaCs.calcAndAssignValues();
                    mcObjPassed.ortho = vaCs.isOrthogonal();
                }

                mcObjPassed.rc = VACoordSys.VACoordSysError.NO_ERROR;
            }
            catch (Exception exc)
            {
                mcObjPassed.rc = VACoordSys.VACoordSysError.FAULT;
                // A cancellation first counts as FAULT and is then changed to CANCELED_BY_USER,
                // and the exception message is kept either way.
                if (MCTask.isOperationCanceledException(exc)) mcObjPassed.rc = VACoordSys.VACoordSysError.CANCELED_BY_USER; //OperationCanceled-Exception
                mcObjPassed.excStr = exc.Message;
            }
            base.Dispatcher.BeginInvoke(new showSymbolicActionWorkerResultDelegate(showSymbolicActionWorkerResult), mcObjPassed);
        }

        // -----------------------------------------------------------------------------------------------
        private bool attachAllVAElementsToNewCoordSys(List<VAElement> pOVAL, int maxSizeMinusOne)
        // die Koordinatensysteme der Elemente der pOVAL Liste werden den Referenzen der Koordinatensysteme in der localCoordSysList zugewiesen
        // maxSizeMinusOne ist im Fehlerfall der höchste Index für Elemente, die eventuell angezeigt werden sollen
        {
            List<VAElement> vaList = new List<VAElement>();

            foreach (VAElement vaE in pOVAL)
            {
                if (!vaE.attachToNewCoordSys()) vaList.Add(vaE);
                if (vaList.Count > maxSizeMinusOne) break; // ist gleichbedeutend mit: vaList.Count >= maxSize
            }

            if (vaList.Count > 0)
            {
                string str = "Die Koordinatensysteme von den folgenden Elementen konnten nicht zugeordnet werden!:\r\n\r\n";
                // With 5, at most six failures are collected, at most five names are listed, and
                // "..." marks that a sixth was found.
                for (int i = 0; i < Math.Min(vaList.Count, maxSizeMinusOne); i++)
                    str += "\t" + vaList[i].name + "\r\n";
                if (vaList.Count > maxSizeMinusOne) str += "\t...\r\n";
                str += "Prüfen Sie die Definitionen und weisen dann den Daten evtl. das Koordinatensystem erneut zu.";
                MessageBox.Show("Bitte überprüfen Sie die Daten!\r\n\r\n" + str, "Fehler");
                vaList.Clear();
                return false;
            }
            return true;
        }
        // -----------------------------------------------------------------------------------------------
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return; //hier bricht symbolische Berechnung ab;

                // ok: aber bevor damit Koordinaten-Transformationen ausgeführt werden, müssen die Skalare in der neuen Referenz bekannt sein

                pOrgFctList.Clear();
                pOrgMatList.Clear();
                pOrgScalarList.Clear();
                pOrgVAList.Clear();
                // The shared coordinate-system list is replaced as well, so other windows see the
                // new set after Apply.
                MCVarious.vaCoordSys_List.Clear();

                foreach (MCFct fct in localFctList) pOrgFctList.Add(fct.getCopy());
                foreach (MCMat mat in localMatList) pOrgMatList.Add(mat.getCopy());
                foreach (MCScalar scalar in localScalarList) pOrgScalarList.Add(scalar.getCopy());

                foreach (VACoordSys coordSys in localCoordSysList)
                {
                    // The same copy goes into both the shared list and the element list for
                    // user-defined systems, so both lists hold one object for each such system.
                    VACoordSys coordSysNeu = (VACoordSys)coordSys.getCopy();
                    MCVarious.vaCoordSys_List.Add(coordSysNeu);// darin sind auch Refs-Objekte enthalten
                    if (coordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.USER_DEFINED) pOrgVAList.Add(coordSysNeu); // nur die neuen selber-definierten Elemente müssen zu den sonstigen Elementen ergänzt werden. Daten-Objekte müssen hingegen separat übernommen werden (s.u.)
                }
                // Coordinate systems in localVAList are skipped because they were added from
                // localCoordSysList above, which keeps them from appearing twice.
                foreach (VAElement vaE in localVAList) if (!vaE.isCoordSys()) pOrgVAList.Add(vaE.getCopy()); // Koordinatensystem bereits in der obigen Liste erledigt...;                
                // die alten Referenzen in den Datenobjekten wurden als Kopie übertragen. Jedes Datenobjekt hat als Ref aber mindestens den File-Namen!

                dialogDataChanged = true;

                // alle VA-Objekte der lokalen Liste müssen jetzt den neuen Koordinatensystem-Link erhalten
                attachAllVAElementsToNewCoordSys(pOrgVAList, 5); // always 5
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        // -----------------------------------------------------------------------------------------------

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing only the local lists leaves the global lists as they were at the last
            // Apply, or as they were on opening.
            try
            {
                if (questionForCancellation()) return; //hier bricht symbolische Berechnung ab;

                localFctList.Clear();
                localMatList.Clear();
                localScalarList.Clear();
                localVAList.Clear();
                localCoordSysList.Clear();
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        // -----------------------------------------------------------------------------------------------
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return; //hier bricht symbolische Berechnung ab;

                // Rückübertragung aller lokalen Listen in die globalen Listen: (die pOrg-Listen sind auf jeden Fall gefüllt)
                pOrgFctList.Clear();
                pOrgMatList.Clear();
                pOrgScalarList.Clear();
                pOrgVAList.Clear();
                MCVarious.vaCoordSys_List.Clear();

                foreach (MCFct fct in localFctList) pOrgFctList.Add(fct);
                foreach (MCMat mat in localMatList) pOrgMatList.Add(mat);
                foreach (MCScalar scalar in localScalarList) pOrgScalarList.Add(scalar);

                // As in Apply, user-defined systems are added to both the shared list and the
                // element list, and shipped systems only to the shared list.
                foreach (VACoordSys coordSys in localCoordSysList)
                {
                    MCVarious.vaCoordSys_List.Add(coordSys);
                    if (coordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.USER_DEFINED)
                        pOrgVAList.Add(coordSys);
                }
                foreach (VAElement vaE in localVAList) if (!vaE.isCoordSys()) pOrgVAList.Add(vaE); // Koordinatensystem bereits in der obigen Liste erledigt...;

                // Clearing the local lists removes only these references; the objects stay alive
                // in the global lists.
                localFctList.Clear();
                localMatList.Clear();
                localScalarList.Clear();
                localVAList.Clear();
                localCoordSysList.Clear();
                // Relinking comes after all global lists are filled, and a failure here shows its
                // message but does not stop the dialog from closing.
                attachAllVAElementsToNewCoordSys(pOrgVAList, 5); // 5 ist always!

                DialogResult = true;
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }
        // -----------------------------------------------------------------------------------------------

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                // F1 opens the help file at the keyword index entry for coordinate systems.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Koordinatensysteme");
            }
            else if (e.Key == Key.Escape) // der Cancel-Button ist übersteuert
            {
                // Escape goes through the same path as the Cancel button, including the check for
                // a running calculation; the handler does not read its event arguments, so null is
                // passed.
                buttonCancel_Click(sender, null);
            }
        }

        // -----------------------------------------------------------------------------------------------

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Closing is stopped when questionForCancellation returns true, as it is for the
                // other actions.
                if (questionForCancellation())
                {
                    e.Cancel = true;
                    return;
                }
                // A previous Apply makes the result true, so the caller knows the global lists
                // changed even if Ok was never pressed.
                if (dialogDataChanged) DialogResult = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
    }
}
