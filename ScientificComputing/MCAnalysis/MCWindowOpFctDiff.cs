using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using static MCAnalysis.MCExpression;
using static MCAnalysis.MCNumericDerivativeParameters;

namespace MCAnalysis
{
    public partial class MCWindowOpFctDiff : Window
    {
        // Originale Liste von skalaren Variablen // 
        private List<MCScalar> pOrgScalarList = null;
        // Originale Liste von matrizeneren Variablen // 
        private List<MCMat> pOrgMatList = null;
        // Original-Liste von Funktion - FktID ist als 1. ID des Feldes bAnz in MCFunktionFktElement gesetzt
        private List<MCFct> pOrgFctList = null;
        // Liste von skalaren Variablen für den Dialog selbst // 
        private List<MCScalar> localScalarList = null;
        // Liste von matriziellen Variablen für den Dialog selbst // 
        private List<MCMat> localMatList = null;
        // Liste von Funktionen für den Dialog selbst // 
        private List<MCFct> localFctList = null;
        // Listen zur Definition der jeweils laufenden Variablen // 
        private List<MCNumericDerivativeParameters.MCElement> numElementList = null;
        // wird gesetzt, sobald eine Änderung am Dialog vorgenommen wird // 
        private bool dialogDataChanged = false;
        // Matrizelles Ergebnis nach symbolischer Ableitung // 
        MCMat mcMatResult = null;
        // Kontroll-Parameter für die numerische Ableitung // 
        MCNumericDerivativeParameters mcParameters = null;
        // laufende Task der numerischen Ableitung //
        private Task numericActionWorker_Task = null;
        // laufende Task der symbolischen Ableitung //
        private Task symbolicActionWorker_Task = null;
        // ursprünglicher Cursor des Dialogs //
        private Cursor orgCursor = null;

        // Rückruf zur Anzeige der Ergebnisse aus den Tasks //
        private delegate void showNumericActionWorkerResultDelegate(MCNumericObjPassed objPassed);
        /// <summary>
        /// Used with Dispatcher.Invoke to bring the task results back to the UI thread.
        /// </summary>
        private delegate void showSymbolicActionWorkerResultDelegate(MCSymbolicObjPassed objPassed);

        /// <summary>
        /// Diese Funktion dient dazu, eine ggf. vorhandene Exception in ein vernünftiges Format für den Benutzer zu 
        /// bringen und darstellen zu lassen.
        /// letzte Änderungen: 18.04.2023 / 04.06.2023 / 19.06.23
        /// </summary>
        /// <param name=exc> Parameter: Exception, welche angezeigt werden soll </param>
        /// <param name=msgFirst"> Parameter: Text zur Information </param>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Constructor of Dialog-Class
        /// </summary>
        /// <param name="pOSL">Parameter: Originale Skalar-Variablen-Liste</param>
        /// <param name="pOML">Parameter: Originale Matrix-Variablen-Liste</param>
        /// <param name="pOFL">Parameter: Originale Funktionen-Liste</param>
        public MCWindowOpFctDiff(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();
           
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            // Kept so that dialogIsEnabled(true) can restore it after the wait cursor.
            orgCursor = this.Cursor;
            numericActionWorker_Task = null;
            symbolicActionWorker_Task = null;
            this.pOrgScalarList = pOSL;
            this.pOrgMatList = pOML;
            this.pOrgFctList = pOFL;

            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();

            this.numElementList = new List<MCElement>();

            this.dialogDataChanged = false;

            mcMatResult = null;
            mcParameters = new MCNumericDerivativeParameters();

            this.textBoxFct.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxFct.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            
            this.textBoxTarget.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxTarget.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            // Default target name; the result is stored under it unless the field is emptied.
            textBoxTarget.Text = "D_Fct";
            
            // The dialog works on copies of the caller's objects, and nothing reaches the caller's
            // lists until Apply or OK. A null list is treated as empty.
            if (this.pOrgScalarList != null)
            {
                foreach (MCScalar pt in this.pOrgScalarList)
                {
                    this.localScalarList.Add(pt.getCopy());
                }
            }

            if (this.pOrgFctList != null)
            {
                foreach (MCFct pt in this.pOrgFctList)
                {
                    this.localFctList.Add(pt.getCopy());
                }
            }

            if (this.pOrgMatList != null)
            {
                foreach (MCMat pt in this.pOrgMatList)
                {
                    this.localMatList.Add(pt.getCopy());
                }
            }

            // The result controls stay hidden until a run produces a result.
            this.labelEqualResult.Visibility = Visibility.Hidden;
            this.buttonViewResult.Visibility = Visibility.Hidden;
            this.labelViewResult.Visibility = Visibility.Hidden;

            textBoxDerivative.Text = string.Empty;
        } // MCWindowOpFctDiff


        /// <summary>
        /// Window_Loaded
        /// Events, die direkt nach dem Initialisieren des Dialog-Fensters ausgelöst werden
        /// </summary>
        /// <param name="sender">Unused/libre/offen</param>
        /// <param name="e">Unused/libre/offen</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                fillComboBoxen();    
                // Index 0 is the placeholder, so the dialog opens with no variable and no formula
                // chosen.
                comboBoxFirstVar.SelectedIndex = 0;
                comboBoxSecondVar.SelectedIndex = 0;
                comboBoxFct.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // Window_Loaded

        /// <summary>
        /// fillComboBoxen
        /// Die Inhalte der komboBoxen werden neu (auf-)gebaut.
        /// Dies kann dazu führen, dass neue Beiträge hinzugefügt werden.
        /// </summary>
        private void fillComboBoxen()
        {
            // Clearing and re-selecting comboBoxFct below fires comboBoxFct_SelectionChanged,
            // which overwrites the formula box with the stored function text. Saving the text here
            // and restoring it at the end keeps what the user has typed.
            string previousFct = this.textBoxFct.Text;

            string selectedItemStr1 = comboBoxFirstVar.SelectedItem==null? string.Empty : comboBoxFirstVar.SelectedItem.ToString();
            string selectedItemStr2 = comboBoxSecondVar.SelectedItem == null ? string.Empty : comboBoxSecondVar.SelectedItem.ToString();
            string selectedItemFUK  = comboBoxFct.SelectedItem == null ? string.Empty : comboBoxFct.SelectedItem.ToString();

            this.comboBoxFirstVar.Items.Clear();
            this.comboBoxSecondVar.Items.Clear();
            this.comboBoxFct.Items.Clear();

            // Index 0 of every combo box is always this placeholder. All handlers test
            // SelectedIndex > 0 to mean that something real is chosen.
            this.comboBoxFirstVar.Items.Add("<keine Auswahl>");
            this.comboBoxSecondVar.Items.Add("<keine Auswahl>");
            this.comboBoxFct.Items.Add("<keine Auswahl>");

            // numElementList is keyed by name and is only added to or overwritten here, so entries
            // for names that have gone stay in it. Scalars are processed before abstract
            // functions, so a name present as both ends up as the abstract-function entry.
            foreach(MCScalar pt in this.localScalarList)
            {
                this.comboBoxFirstVar.Items.Add(pt.name);
                this.comboBoxSecondVar.Items.Add(pt.name);

                MCElement element = new MCElement();
                element.diffVarScalar = pt;
                MCElement ppt = this.numElementList.Find(x => string.Compare(x.diffVarScalar.name, pt.name) == 0);
                if (ppt == null)
                {
                    this.numElementList.Add(element);
                }
                else
                {
                    // An existing entry for this name that came from an abstract function is
                    // replaced by a plain scalar entry. An existing scalar entry is kept as it is.
                    if (ppt.diffVarAbFct != null)
                    {
                        this.numElementList[this.numElementList.IndexOf(ppt)] = element;
                    }
                }
            }
            foreach(MCFct pt in this.localFctList)
            {
                if (pt.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    this.comboBoxFirstVar.Items.Add(pt.name);
                    this.comboBoxSecondVar.Items.Add(pt.name);

                    // An abstract function takes part through a scalar of the same name.
                    // updateNumericParameters and transferBackAbstractFcts rely on this name match
                    // to pair the two.
                    MCElement element = new MCElement();
                    element.diffVarAbFct = pt;
                    element.diffVarScalar = new MCScalar(pt.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);

                    MCElement ppt = this.numElementList.Find(x => string.Compare(x.diffVarScalar.name, pt.name) == 0);

                    if (ppt == null)
                    {
                        this.numElementList.Add(element);
                    }
                    else
                    {
                        if (ppt.diffVarAbFct == null)
                        {
                            this.numElementList[this.numElementList.IndexOf(ppt)] = element;
                        }
                    }
                }
                else if (pt.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                {
                    // Only DO_SUBSTITUTE functions can be chosen as the formula; abstract
                    // functions appear only as differentiation variables.
                    this.comboBoxFct.Items.Add(pt.name);
                }
            }
            // Selections are restored by name, and a name no longer in the list is not restored.
            // Setting these fires the SelectionChanged handlers.
            this.comboBoxFirstVar.SelectedItem = selectedItemStr1;
            this.comboBoxSecondVar.SelectedItem = selectedItemStr2;
            this.comboBoxFct.SelectedItem = selectedItemFUK;

            this.textBoxFct.Text = previousFct;
        } // fillComboBoxen

        /// <summary>
        /// comboBoxFct_SelectionChanged
        /// Änderung der Auswahl in der komboBox für die Auswahl einer zu differenzierenden Formel
        /// </summary>
        /// <param name="sender">Unused/libre/offen</param>
        /// <param name="e">Unused/libre/offen</param>
        private void comboBoxFct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Selecting the placeholder at index 0 leaves the formula box untouched, so a
                // typed formula survives deselecting.
                if (comboBoxFct.SelectedIndex > 0 && comboBoxFct.SelectedItem != null)
                {
                    string fctName = comboBoxFct.SelectedItem.ToString();
                    MCFct mcFct = this.localFctList.Find(x => string.Compare(x.name, fctName) == 0);
                    if (mcFct == null)
                    {
                        MessageBox.Show("Die ausgewählte Funktion konnte nicht gefunden werden!", "Datenfehler!");
                        return;
                    }
                    // The stored function text replaces whatever was typed in the formula box.
                    this.textBoxFct.Text = mcFct.fctStr;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // comboBoxFct_SelectionChanged

        /// <summary>
        /// comboBoxFct_MouseDoubleClick
        /// bringt die Funktion in den editierbaren Konstruktor-Block
        /// </summary>
        /// <param name="sender">Unused/libre/offen</param>
        /// <param name="e">Unused/libre/offen</param>
        private void comboBoxFct_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The handler never reads its event arguments, so passing null is enough.
            this.comboBoxFct_SelectionChanged(sender, null);
        } // comboBoxFct_MouseDoubleClick

        /// <summary>
        /// comboBoxVariables_SelectionChanged
        /// Diese Funktion wird link aufgerufen wenn für eine skalare Schreibweise ein neuer
        /// Bereich von Variablen angewählt wird (von denen die numerische Ableitung abgeleitet werden soll)
        /// </summary>
        /// <param name="sender">Unused/libre/offen</param>
        /// <param name="e">Unused/libre/offen</param>
        private void comboBoxVariables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Both variable combo boxes share this handler, and the label is rebuilt from both
                // selections each time.
                string firstVarName = comboBoxFirstVar.SelectedIndex > 0? comboBoxFirstVar.SelectedItem.ToString() : string.Empty;
                string secondVarName= comboBoxSecondVar.SelectedIndex > 0? comboBoxSecondVar.SelectedItem.ToString() : string.Empty;
                
                fillLabelDerivative(firstVarName, secondVarName);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                return;
            }
        } // comboBoxVariables_SelectionChanged

        /// <summary>
        /// comboBoxVariable_MouseDoubleClick
        /// Erlaubt es eine Variable editieren zu können (man kann in numerischer Ableitung Funktionen 
        /// als abstrakt deklarieren (für eine numerische Ableitung) - z.B. als abstrakte Funktion wird 
        /// die darauf folgende Dialog-Box gebracht
        /// </summary>
        /// <param name="sender">Unused/libre/offen</param>
        /// <param name="e">Unused/libre/offen</param>
        private void comboBoxVariable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Falls noch der Zwischenspeicher der parsergesteuerten Tasks beschäftigt ist,
                // dann erfolgte ein Aufruf aus der Zeitachse des Dialogs in die Timeline des Hauptfensters
                if (this.questionForCancellation() == true)
                {
                    return;     // Task-Abbruch hat nicht stattgefunden! - raus aus der Methode!
                }

                // Double-clicking the placeholder or any name that is not a function ends up in
                // the scalar dialog with that name.
                string name = ((ComboBox)sender).Text;

                Window DataDlg = null;
                // Names found among the functions open the function dialog and everything else
                // opens the scalar dialog. Both dialogs receive the local lists, not the caller's.
                if (this.localFctList.Find(x => string.Compare(x.name, name) == 0) != null)
                {
                    DataDlg = new MCWindowDefFct(this.localScalarList, this.localMatList, this.localFctList, name);
                }
                else
                {
                    DataDlg = new MCWindowDefScalar(this.localScalarList, this.localMatList, this.localFctList, name);
                }
                if (DataDlg != null)
                {
                    // The combo boxes are rebuilt only when the sub-dialog returns true.
                    if ((bool)DataDlg.ShowDialog())
                    {
                        this.fillComboBoxen();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // comboBoxVariable_MouseDoubleClick

        /// <summary>
        /// fillLabelDerivative
        /// Feld-Zuweisung für das anzuzeigende Label auf die nachgefragte Differenzial-Gleichung
        /// </summary>
        /// <param name="firstVarName">  1. Variable zur Ableitung
        /// <param name="secondVarName"> 2. Variable zur Ableitung (optional)
        private void fillLabelDerivative(string firstVarName, string secondVarName)
        {
            string labelTxt = string.Empty;

            // With both variables a second derivative is shown. With only the second chosen, it is
            // a first derivative by that variable, matching symbolicActionWorker.
            if (firstVarName.Length > 0 && secondVarName.Length > 0)
            {
                labelTxt = "Diff2( f(...), " + firstVarName + ", " + secondVarName + " )";
            }
            else if (firstVarName.Length > 0)
            {
                labelTxt = "Diff( f(...), " + firstVarName + " )";
            }
            else if (secondVarName.Length > 0)
            {
                labelTxt = "Diff( f(...), " + secondVarName + " )";
            }
            this.labelDerivative.Content = labelTxt;
        } // fillLabelDerivative

        /// <summary>
        /// validationCheck
        /// Überprüft den Namen und die Formel
        /// </summary>
        /// <param name="targetName"> Name des anvisierten Ergebnisses
        /// <returns>bool finalOk - Prüfergebnis </returns>
        private bool validationCheck(string targetName)
        {
            string Error = string.Empty;
            bool finalOk = true;

            // Only the target name is checked here; the formula itself is first parsed in the
            // worker task.
            if (MCExpression.isValidName(targetName, ref Error, null, (int)mcExpTypeToCheck.CHECK_NAME_VALID) != MCReturnCode.NO_ERROR)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + Error, "Fehler");
                finalOk = false;
            }
            return finalOk;
        } // validationCheck


        /// <summary>
        /// transferBackAbstractFcts
        /// Funktion zur Übergabe an abstrakte Funktionen eher stattfindet
        /// </summary>
        private void transferBackAbstractFcts()
        {
            if (this.mcParameters == null)
            {
                return;
            }
            for (int i = 0; i < this.mcParameters.n; i++)
            {
                if (this.mcParameters.isAbstractFct(i) == true)
                {
                    if (this.localFctList.Contains(mcParameters.m[i].diffVarAbFct) == false)
                    {
                        this.localScalarList.RemoveAll(x => string.Compare(x.name, this.mcParameters.m[i].diffVarScalar.name) == 0);
                        this.localFctList.Add(this.mcParameters.m[i].diffVarAbFct);
                    }
                }
            }
            // With n at 0 the parameters count as empty, so a second call does nothing.
            this.mcParameters.n = 0; // zurücksetzen und @ clear
        } // transferBackAbstractFcts

        /// <summary>
        /// updateNumericParameters
        /// Zuweisung der selektierten Variablen zum Parameter-Feld als Grundlage zur numerischen Ableitung
        /// </summary>
        private void updateNumericParameters()
        {
            // Fills m[0], and m[1] if a second variable is chosen, from numElementList, so n ends
            // at 1 or 2. Throws when no variable is chosen or a chosen name has no entry.
            if (mcParameters == null)
            {
                return;
            }

            string firstVarName = comboBoxFirstVar.SelectedIndex > 0 ? comboBoxFirstVar.SelectedItem.ToString() : string.Empty; ;
            string secondVarName= comboBoxSecondVar.SelectedIndex > 0 ? comboBoxSecondVar.SelectedItem.ToString() : string.Empty; ;

            if (firstVarName.Length == 0 && secondVarName.Length == 0)
            {
                throw new Exception ("Es wurde noch keine Variable ausgewählt!\r\n\r\n");
            }
            
            mcParameters.n = 0; // neu initialisiert
            int i = mcParameters.n;
            // If both boxes hold the same name, n becomes 2 with the same element in both slots.
            // The Contains checks keep the lists from receiving it twice.
            if (firstVarName.Length > 0)
            {
                // import erster Factor
                this.mcParameters.m[i] = this.numElementList.Find(x => string.Compare(x.diffVarScalar.name, firstVarName) == 0);
                if (mcParameters.m[i] == null)
                {
                    throw new Exception("unerwartete Exception! - 1. Variablenname [" + firstVarName + "] ist weder als Skalar, noch als abstrakte Funktion eingetragen!");
                }
                mcParameters.n++; // eine weitere Differenzierungs-Variable erkannt

                if (mcParameters.isAbstractFct(i) == true)
                {
                    if (this.localScalarList.Contains(mcParameters.m[i].diffVarScalar) == false)
                    {
                        this.localScalarList.Add(mcParameters.m[i].diffVarScalar);  // abstrakte Funktion nicht länger sobald diese abgeleitet werden soll
                        this.localFctList.Remove(this.mcParameters.m[i].diffVarAbFct);
                    }
                }
            }

            i = mcParameters.n;
            if (secondVarName.Length > 0)
            {
                // import zweiter Factor
                this.mcParameters.m[i] = this.numElementList.Find(x => string.Compare(x.diffVarScalar.name, secondVarName) == 0);
                if (mcParameters.m[i] == null)
                {
                    throw new Exception("unerwartete Exception! - 2. Variablenname [" + secondVarName + "] ist weder als Skalar, noch als abstrakte Funktion eingetragen!");
                }
                mcParameters.n++; // eine weitere Differenzierungs-Variable erkannt

                if (mcParameters.isAbstractFct(i) == true)
                {
                    if (this.localScalarList.Contains(mcParameters.m[i].diffVarScalar) == false)
                    {
                        this.localScalarList.Add(mcParameters.m[i].diffVarScalar);                    // abstrakte Funktion nicht länger sobald diese abgeleitet werden soll
                        this.localFctList.Remove(this.mcParameters.m[i].diffVarAbFct);
                    }
                }
            }

            // Abstract functions that are no longer selected are put back as functions. This
            // undoes a conversion left over from an earlier selection.
            foreach(MCElement pt in this.numElementList)
            {
                if (pt.diffVarAbFct != null)
                {
                    bool used = false;
                    for(int ii = 0; ii < this.mcParameters.n; ii++)
                    {
                        if (string.Compare(pt.diffVarAbFct.name, this.mcParameters.m[ii].diffVarScalar.name) == 0)
                        {
                            used = true;
                            break;
                        }
                    }
                    if (used == false) 
                    {
                        if (this.localFctList.Contains(pt.diffVarAbFct) == false)
                        {
                            this.localScalarList.RemoveAll(x => string.Compare(x.name, pt.diffVarAbFct.name) == 0);
                            this.localFctList.Add(pt.diffVarAbFct);
                        }
                    }
                }
            }
        } // updateNumericParameters

        /// <summary>
        /// buttonNumericParameters_Click
        /// Event wir ausgelöst, sobald der Button zur Einstellung der numerischen Parameter betätigt wird.
        /// </summary>
        /// <param name="sender">Unused/libre/offen</param>
        /// <param name="e">Unused/libre/offen</param>
        private void buttonNumericParameters_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Falls noch der Zwischenspeicher der parsergesteuerten Tasks beschäftigt ist,
                // dann erfolgte ein Aufruf aus der Zeitachse des Dialogs in die Timeline des Hauptfensters
                if (this.questionForCancellation() == true)
                {
                    return;     // Task-Abbruch hat nicht stattgefunden! - raus aus der Methode!
                }

                // Runs before the parameter dialog so the dialog sees the selected abstract
                // functions as scalars. If this throws, the dialog is skipped.
                updateNumericParameters();

                Window DataDlg = new MCWindowOpFctDiffNumericParameters(this.localScalarList, this.localMatList, this.localFctList, this.mcParameters);
                DataDlg.ShowDialog();

                // Restores the function list whatever the dialog returned, so the conversion lasts
                // only while the parameter dialog is open.
                transferBackAbstractFcts();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                return;
            }
        } // buttonNumericParameters_Click

        /// <summary>
        /// buttonDefFct_Click
        /// Event wird ausgelöst, sobald der Button zur Definition der Funktion betätigt wird.
        /// Dieser wird angedacht, wenn aus dem Konstruktor-Block keine Funktion generiert wurde.
        /// </summary>
        /// <param name="sender">Unused/libre/offen</param>
        /// <param name="e">Unused/libre/offen</param>
        private void buttonDefFct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Falls noch der Zwischenspeicher der parsergesteuerten Tasks beschäftigt ist,
                // dann erfolgte ein Aufruf aus der Zeitachse des Dialogs in die Timeline des Hauptfensters
                if (this.questionForCancellation() == true)
                {
                    return;     // Task-Abbruch hat nicht stattgefunden! - raus aus der Methode!
                }

                // At index 0 the placeholder text itself is passed as the name. An empty name is
                // passed only when nothing is selected at all.
                string name = (comboBoxFct.SelectedItem == null) ? string.Empty : comboBoxFct.SelectedItem.ToString();

                Window DataDlg = new MCWindowDefFct(this.localScalarList, this.localMatList, this.localFctList, name);
                if ((bool)DataDlg?.ShowDialog())
                {
                    this.fillComboBoxen();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // buttonDefFct_Click

        /// <summary>
        /// buttonViewResult_Click
        /// Event wird ausgelöst, sobald der Button zur Anzeige des Resultats betätigt wird.
        /// </summary>
        /// <param name="sender">Unused/libre/offen</param>
        /// <param name="e">Unused/libre/offen</param>
        private void buttonViewResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Falls noch der Zwischenspeicher der parsergesteuerten Tasks beschäftigt ist,
                // dann erfolgte ein Aufruf aus der Zeitachse des Dialogs in die Timeline des Hauptfensters
                if (this.questionForCancellation() == true)
                {
                    return;     // Task-Abbruch hat nicht stattgefunden! - raus aus der Methode!
                }

                // mcMatResult is set only for matrix results, so after a scalar result this button
                // does nothing.
                if (this.mcMatResult == null)
                {
                    return;
                }
                MCWindowDefMatrixData DataDlg = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, this.mcMatResult);
                DataDlg.ShowDialog();
                DataDlg.Dispose();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // buttonViewResult_Click

        /// <summary>
        /// dialogIsEnable
        /// Hilfsfunktion zum blockieren von Inputs (ComboBoxen sowie die CheckBox sind blockiert) falls eine
        /// parsergesteuerte Task noch am Laufen ist.
        /// </summary>
        /// <param name="isEn">Input-Argument: bool sobald Inputs für kurze bzw. zu Verfügung stehenden Zeit erlaubt werden sollen</param>
        private void dialogIsEnabled(bool isEn)
        {
            // Only the combo boxes and the check box are locked; the buttons stay usable. This is
            // why each button handler first calls questionForCancellation.
            this.comboBoxFct.IsEnabled = isEn;
            this.comboBoxFirstVar.IsEnabled = isEn;
            this.comboBoxSecondVar.IsEnabled = isEn;
            this.checkBoxNumeric.IsEnabled = isEn;
            // The cursor stored in the constructor is restored on re-enabling.
            this.Cursor = (isEn == true) ? orgCursor : Cursors.Wait;
            MCTask.resetCtsAndToken();
        } // dialogIsEnabled

        /// <summary>
        /// questionForCancalletion
        /// Fragt an, ob im Falle einer laufenden Task diese abgebrochen werden soll.
        /// </summary>
        /// <returns>boolsches Ergebnis - true = es existiert eine Task</returns>
        private bool questionForCancellation()
        {
            string questionText = "Angewählter Vorgang nicht möglich! Symbolische Berechnung dauert noch an!\r\n\r\nSoll die Berechnung abgebrochen werden?";

            // The numeric task is asked first, without text. Because of ||, the symbolic task is
            // not asked when that call already returns true. Callers treat true as "stop here".
            return MCTask.questionForCancellation(this.numericActionWorker_Task, string.Empty) 
                || 
                MCTask.questionForCancellation(this.symbolicActionWorker_Task, questionText);
        } // questionForCancellation

        /// <summary>
        /// buttonAction_Click
        /// Event wird ausgelöst, sobald der Button für den Ableitungsvorgang betätigt wird.
        /// </summary>
        /// <param name="sender">Unused/libre/offen</param>
        /// <param name="e">Unused/libre/offen</param>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            string firstVarName, secondVarName;

            try
            {
                // Falls noch der Zwischenspeicher der parsergesteuerten Tasks beschäftigt ist,
                // dann erfolgte ein Aufruf aus der Zeitachse des Dialogs in die Timeline des Hauptfensters
                if (this.questionForCancellation() == true)
                {
                    return;     // Task-Abbruch hat nicht stattgefunden! - raus aus der Methode!
                }

                string errorText = string.Empty;
                MCOptions mcOptions = MCOptions.getMainOptionElement();

                // The previous result is cleared before anything can fail, so an error never
                // leaves an old result next to the new input.
                this.labelEqualResult.Visibility = Visibility.Hidden;
                this.buttonViewResult.Visibility = Visibility.Hidden;
                this.labelViewResult.Visibility = Visibility.Hidden;
                this.textBoxDerivative.Text = string.Empty;
                mcMatResult = null;

                
                // An empty target name is allowed: the result is shown but not stored. Only a
                // non-empty name is validated.
                string targetName = this.textBoxTarget.Text;
                if (targetName.Length > 0)
                {
                    if (validationCheck(targetName) == false)
                    {
                        this.Cursor = orgCursor;
                        return;     // Prüffehlschlag
                    }
                }
                
                firstVarName = comboBoxFirstVar.SelectedIndex > 0 ? comboBoxFirstVar.SelectedItem.ToString() : string.Empty;
                secondVarName= comboBoxSecondVar.SelectedIndex > 0 ? comboBoxSecondVar.SelectedItem.ToString() : string.Empty;

                if (firstVarName.Length == 0 && secondVarName.Length == 0)
                {
                    throw new Exception("Es wurde noch keine Variable ausgewählt!\r\n\r\n");
                }

                // A chosen scalar with a fixed value is turned into a usable variable in the local
                // list so it can be differentiated. A name not found in the scalar list is left
                // alone.
                if (firstVarName.Length > 0)
                {
                    MCScalar mcScalar = this.localScalarList.Find(x => string.Compare(x.name, firstVarName) == 0);
                    if (mcScalar != null)
                    {
                        if (mcScalar.isFixValue() == true)
                        {
                            mcScalar.setToUsableVariable();
                        }
                    }
                }

                if (secondVarName.Length > 0)
                {
                    MCScalar mcScalar = this.localScalarList.Find(x => string.Compare(x.name, secondVarName) == 0);
                    if (mcScalar != null)
                    {
                        if (mcScalar.isFixValue() == true)
                        {
                            mcScalar.setToUsableVariable();
                        }
                    }
                }

                if (this.checkBoxNumeric.IsChecked == true)
                {
                    // nummerische Ableitung
                    updateNumericParameters();
                    // updateNumericParameters above has already moved the selected abstract
                    // functions into the scalar list, so the simplifier built from the local lists
                    // treats them as variables. It throws when no variable is chosen, and the
                    // catch below then re-enables the dialog.
                    MCNumericObjPassed mcObjPassed = new MCNumericObjPassed();
                    mcObjPassed.fctStr = MCExpression.prepareForProcessing(this.textBoxFct.Text);
                    mcObjPassed.targetName = targetName;
                    mcObjPassed.mcExpressionSimplify   = new MCExpressionSimplify(this.localScalarList, this.localMatList, this.localFctList);
                    // Must come before StartNew. It locks the inputs, shows the wait cursor and
                    // resets MCTask's cancellation source, so the token read on the next line
                    // belongs to this run.
                    dialogIsEnabled(false);
                    this.numericActionWorker_Task = Task.Factory.StartNew( () => numericActionWorker(mcObjPassed), MCTask.cancellationToken);
                }
                else
                {
                    // symbolische Ableitung
                    MCSymbolicObjPassed mcObjPassed = new MCSymbolicObjPassed();
                    mcObjPassed.fctStr = MCExpression.prepareForProcessing(this.textBoxFct.Text);
                    mcObjPassed.targetName = targetName;
                    mcObjPassed.mcExpressionSimplify = new MCExpressionSimplify(this.localScalarList, this.localMatList, this.localFctList);
                    // The variable names travel in the hand-over object because the worker must
                    // not read the combo boxes from its thread.
                    mcObjPassed.firstVarName = firstVarName;
                    mcObjPassed.secondVarName = secondVarName;
                    // Same order as in the numeric branch: the cancellation source is reset before
                    // the task reads its token.
                    dialogIsEnabled(false);
                    this.symbolicActionWorker_Task = Task.Factory.StartNew( () => symbolicActionWorker(mcObjPassed), MCTask.cancellationToken);
                }
            }
            catch (Exception exc)
            {
                // Any failure before the start re-enables the inputs. On the numeric path it also
                // undoes the abstract-function conversion.
                showStdExceptionMessage(exc);
                dialogIsEnabled(true);
                if (this.checkBoxNumeric.IsChecked == true)
                {
                    transferBackAbstractFcts();
                }
            }
        } // buttonAction_Click

        // Hilfsklasse nummerische Ableitung
        private class MCNumericObjPassed
        {
            /// <summary>
            /// Hand-over object between the numeric task and the UI thread. The task fills rc,
            /// excStr, r2 and either d_result or A, and the UI handler only reads them.
            /// </summary>
            public string fctStr;
            public string targetName;
            public MCExpressionSimplify mcExpressionSimplify;
            public MCDerivative.MCDerivativeReturnCode rc;
            public string excStr;
            public MCSymTab r2; 
            public MCScalar d_result;
            public MCMat A;
            
            // Objektvariablen werden initialisiert
            public MCNumericObjPassed()
            {
                fctStr             = string.Empty;
                targetName         = string.Empty;
                mcExpressionSimplify    = null;
                // rc starts as UNDEF, so a result that was never set ends in the error-code
                // message, not as success.
                rc                 = MCDerivative.MCDerivativeReturnCode.UNDEF;
                excStr             = string.Empty; 
                r2                 = null; 
                // d_result starts as a real zero, so it is never null when the scalar branch
                // builds its result.
                d_result           = new MCScalar(0.0);
                A                  = null;
            } // MCNumericObjPassed
        } // MCNumericObjPassed

        // Hilfsklasse symbolische Ableitung
        private class MCSymbolicObjPassed
        {
            /// <summary>
            /// Hand-over object for the symbolic task. mcDerResult stays null unless derive or
            /// deriveTwice ran.
            /// </summary>
            public string fctStr;
            public string targetName;
            public MCExpressionSimplify mcExpressionSimplify;
            public MCDerivative.MCDerivativeReturnCode rc;
            public string excStr;
            public MCSymTab r2; 
            public MCExpressionDerivative.MCDerResult mcDerResult;
            public string firstVarName;
            public string secondVarName;
            
            // Objektvariablen werden initialisiert
            public MCSymbolicObjPassed()
            {
                fctStr             = string.Empty;
                targetName         = string.Empty;
                mcExpressionSimplify    = null;
                rc                 = MCDerivative.MCDerivativeReturnCode.UNDEF;
                excStr             = string.Empty; 
                r2                 = null; 
                mcDerResult        = null;
                firstVarName       = string.Empty;
                secondVarName      = string.Empty;
            } // MCSymbolicObjPassed
        } // MCSymbolicObjPassed

        /// <summary>
        /// showNumericActionWorkerResult
        /// Nach abgeschlossener Task wird die Funktion aufgerufen im Parameter-Reuslt (MCNumericObjPassed) auszuwerten und anzuzeigen.
        /// </summary>
        /// <param name="objPassed">Parameter-Result aus der Task</param>
        private void showNumericActionWorkerResult(MCNumericObjPassed objPassed)
        {
            try
            {
                // Re-enabled first, so the dialog becomes usable even if handling the result
                // throws.
                dialogIsEnabled(true);

                // Runs before any result is stored, so the combo boxes rebuilt below show the
                // abstract functions again.
                this.transferBackAbstractFcts(); // falls noch nicht geschehen

                // Ergebnisbearbeitung folgt.
                // ----> hole systemabhängige Optionen
                MCOptions mcOptions = MCOptions.getMainOptionElement();

                MCSymTab r2 = objPassed.r2;
                string targetName = objPassed.targetName;
                MCDerivative.MCDerivativeReturnCode rc = objPassed.rc;
                if (rc == MCDerivative.MCDerivativeReturnCode.NO_ERROR)
                {
                    // A matrix is recognised only through r2, which is set only when the formula
                    // contains a matrix. Without r2 the result is treated as scalar.
                    if (r2 != null && r2.id == MCSymTab.MCExprId.MCMatrix)
                    {
                        this.buttonViewResult.Visibility = Visibility.Visible;
                        this.labelEqualResult.Visibility = Visibility.Visible;
                        this.textBoxDerivative.Text = "Das Ergebnis ist eine Matrix.\nZur Ansicht drücken Sie den Ansichts-Button!";
                        mcMatResult = objPassed.A;
                        // The matrix is renamed even with an empty target name. It is stored only
                        // for a non-empty name that passes the list check, and the combo boxes are
                        // then rebuilt to show it.
                        mcMatResult.name = targetName;
                        if ((targetName.Length > 0) && (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, mcMatResult) == true))
                        {
                            MCVarious.placeMCMatInList(this.localScalarList, this.localMatList, this.localFctList, mcMatResult);
                            this.fillComboBoxen();
                        }
                    }
                    else if (r2 == null || r2.isScalar() == true)
                    {
                        // A scalar result is shown both in the result box and beside the equals
                        // sign.
                        MCScalar result = new MCScalar(targetName, objPassed.d_result);
                        this.textBoxDerivative.Text = result.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                        this.labelEqualResult.Visibility = Visibility.Visible;
                        this.labelViewResult.Visibility = Visibility.Visible;
                        this.labelViewResult.Content = result.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);

                        if ((targetName.Length > 0) && (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, result) == true))
                        {
                            MCVarious.placeMCScalarInList(this.localScalarList, this.localMatList, this.localFctList, result);
                            this.fillComboBoxen();
                        }
                    }
                }
                else if (rc == MCDerivative.MCDerivativeReturnCode.EXCEPTION) {
                    // EXCEPTION carries the message from the task; any other code ends in the
                    // generic message below.
                    MessageBox.Show(objPassed.excStr, "Exception!");
                    this.textBoxDerivative.Text = "kein Ergebnis!";
                }
                else
                {
                    MessageBox.Show("Die Ableitungs-Methode ist mit einem Fehlercode zurückgekommen!:" + "\r\n[rc = " + rc.ToString() + "]", "Fehler!");
                    this.textBoxDerivative.Text = "kein Ergebnis!";
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                this.textBoxDerivative.Text = "kein Ergebnis!";
            }
        } // showNumericActionWorkerResult

        /// <summary>
        /// showSymbolicActionWorkerResult
        /// Nach abgeschlossener Task wird die Funktion aufgerufen im Parameter-Reuslt (MCSymbolicObjPassed) auszuwerten und anzuzeigen.
        /// </summary>
        /// <param name="objPassed">Parameter-Result aus der Task</param>
        private void showSymbolicActionWorkerResult(MCSymbolicObjPassed objPassed)
        {
            // exceptionRaised is true only while the derivative is evaluated for a value preview.
            // An exception thrown there is dropped silently, because the derivative itself is
            // already shown and stored.
            bool exceptionRaised = false;
            try
            {
                dialogIsEnabled(true);
                // Ergebnisbearbeitung folgt.
                // ----> hole systemabhängige Optionen
                MCOptions mcOptions = MCOptions.getMainOptionElement();

                MCSymTab r2  = objPassed.r2;
                string targetName = objPassed.targetName;
                string firstVarName = objPassed.firstVarName;
                string secondVarName= objPassed.secondVarName;
                MCExpressionDerivative.MCDerResult mcDerResult = objPassed.mcDerResult;
                MCDerivative.MCDerivativeReturnCode rc = objPassed.rc;
                if (rc == MCDerivative.MCDerivativeReturnCode.NO_ERROR)
                {
                    // A string result is a formula. It is shown, stored as a function if the
                    // target name is valid, and then evaluated once to show its value.
                    if (mcDerResult.isString() == true)
                    {
                        this.textBoxDerivative.Text = mcDerResult.str;
                        MCFct result = new MCFct(targetName, mcDerResult.str);
                        if ((targetName.Length > 0) && (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, result) == true))
                        {
                            MCVarious.placeMCFctInList(this.localScalarList, this.localMatList, this.localFctList, result);
                            this.fillComboBoxen();
                        }
                        exceptionRaised = true;
                        MCExpressionEval mcEval = new MCExpressionEval(objPassed.mcExpressionSimplify);
                        MCSymTab r = mcEval.eval(mcDerResult.str, 0);
                        // A non-scalar value leaves the value label hidden.
                        if (r.isScalar() == true)
                        {
                            this.labelEqualResult.Visibility = Visibility.Visible;
                            this.labelViewResult.Visibility = Visibility.Visible;
                            this.labelViewResult.Content = r.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                        }
                        exceptionRaised = false;
                    }
                    else if (mcDerResult.isMatrix() == true)
                    {
                        this.buttonViewResult.Visibility = Visibility.Visible;
                        this.labelEqualResult.Visibility = Visibility.Visible;
                        this.textBoxDerivative.Text = "Das Ergebnis ist eine Matrix.\nZur Ansicht drücken Sie den Ansichts-Button!";
                        // Same naming and storing rule as for the numeric matrix result.
                        mcMatResult = mcDerResult.mcMat;
                        mcMatResult.name = targetName;
                        if ((targetName.Length > 0) && (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, mcMatResult) == true))
                        {
                            MCVarious.placeMCMatInList(this.localScalarList, this.localMatList, this.localFctList, mcMatResult);
                            this.fillComboBoxen();
                        }
                    }
                }
                else if (rc == MCDerivative.MCDerivativeReturnCode.EXCEPTION) {
                    MessageBox.Show(objPassed.excStr, "Exception!");
                    this.textBoxDerivative.Text = "kein Ergebnis!";
                }
                else { 
                    MessageBox.Show("Die Ableitungs-Methode ist mit einem Fehlercode zurückgekommen!:" + "\r\n[rc = " + rc.ToString() + "]", "Fehler!");
                    this.textBoxDerivative.Text = "kein Ergebnis!";
                }
            }
            catch (Exception exc)
            {
                // Only errors from outside the value preview are reported.
                if (exceptionRaised == false)
                {
                    showStdExceptionMessage(exc);
                    this.textBoxDerivative.Text = "kein Ergebnis!";
                }
            }
        } // showSymbolicActionWorkerResult

        /// <summary>
        /// numericActionWorker
        /// Die parsergesteulerte Task zur Ableitung einer skalaren Gleichung
        /// </summary>
        /// <param name="obj_para">Aufrufparameter - in unserem Fall vom Typ MCNumericObjPassed</param>
        private void numericActionWorker(object obj_para)
        {
            // Runs on a pool thread, so it must not touch the controls and reports back only
            // through objPassed. The result handler is invoked on the UI thread in every case,
            // including after an exception, so the dialog is always re-enabled.
            MCNumericObjPassed objPassed = (MCNumericObjPassed)obj_para;
            try
            {
                // leider kann man für eine Methode im Deklarations-Block keine Referenzen übergeben
                string fctStr = objPassed.fctStr;
                MCExpressionSimplify mcExpressionSimplify = objPassed.mcExpressionSimplify; 
                MCExpressionEval mcEval = new MCExpressionEval(mcExpressionSimplify);
                // The simplifier runs only when the formula contains a matrix. Otherwise r2 stays
                // null, the raw text is used, and the UI side treats the result as scalar.
                MCSymTab r2 = mcExpressionSimplify.containsMatrix(fctStr) ? mcExpressionSimplify.simplify(fctStr, 0) : null;
                string simplifiedFctStr = (r2 == null) ? fctStr : r2.simplified_Str;
                objPassed.r2 = r2;
                if (r2 != null && r2.isMatrix() == true)
                {
                    // mcParameters is shared with the UI thread. Only one of mcMat and mcFct is
                    // set at a time, matching the kind of formula.
                    mcParameters.mcMat = r2.mcMat;
                    mcParameters.mcFct = null;
                    objPassed.rc = MCDerivative.doNumericDerivativeCalculation(mcEval, mcParameters, out objPassed.A);
                }
                else if (r2 == null || r2.isScalar() == true)
                {
                    mcParameters.mcMat = null;
                    // The scalar formula is wrapped in a temporary function. Its name is only a
                    // label and it is not added to the lists here.
                    mcParameters.mcFct = new MCFct("FctToDerive", simplifiedFctStr);
                    objPassed.rc = MCDerivative.doNumericDerivativeCalculation(mcEval, mcParameters, out objPassed.d_result);
                }
                else
                {
                    objPassed.rc = MCDerivative.MCDerivativeReturnCode.EXCEPTION;
                    objPassed.excStr = "Die Funktion ist weder eine Skalare Funktion noch wird eine Matrix berechnet!";
                }
            }
            catch(Exception exc)
            {
                // The cast maps MCReturnCode members onto MCDerivativeReturnCode, so both enums
                // must keep matching values for them. A cancellation is told apart from any other
                // exception.
                objPassed.rc = ((MCTask.isOperationCanceledException(exc) == true) ? (MCDerivative.MCDerivativeReturnCode)MCReturnCode.OPERATION_CANCELED : (MCDerivative.MCDerivativeReturnCode)MCReturnCode.EXCEPTION);
                objPassed.excStr = exc.Message;
            }
            // value überreichen
            this.Dispatcher.Invoke(new showNumericActionWorkerResultDelegate(showNumericActionWorkerResult), objPassed);	
        } // numericActionWorker

        /// <summary>
        /// symbolicActionWorker
        /// Die parsergesteulerte Task zur Ableitung einer skalaren Gleichung
        /// </summary>
        /// <param name="obj_para">Aufrufparameter - in unserem Fall vom Typ MCSymbolicObjPassed</param>
        private void symbolicActionWorker(object obj_para)
        {
            MCSymbolicObjPassed objPassed = (MCSymbolicObjPassed)obj_para;
            try
            {
                // leider kann man für eine Methode im Deklarations-Block keine Referenzen übergeben
                string fctStr = objPassed.fctStr;
                MCExpressionSimplify mcExpressionSimplify = objPassed.mcExpressionSimplify; 
                MCExpressionEval mcEval = new MCExpressionEval(mcExpressionSimplify);
                MCSymTab r2 = mcExpressionSimplify.containsMatrix(fctStr) ? mcExpressionSimplify.simplify(fctStr, 0) : null;
                string simplifiedFctStr = (r2 == null) ? fctStr : r2.simplified_Str;
                string firstVarName = objPassed.firstVarName;
                string secondVarName= objPassed.secondVarName;
                objPassed.r2 = r2;
                // rc is preset to success. It is overwritten only for an unsupported result type
                // or by the catch.
                objPassed.rc = MCDerivative.MCDerivativeReturnCode.NO_ERROR;
                
                MCExpressionDerivative mcExpressionDerivative = new MCExpressionDerivative(mcExpressionSimplify);
                if (firstVarName.Length > 0 && secondVarName.Length > 0)
                {
                    // zweimalige Ableitung
                    if (r2 == null || r2.isScalar() == true)
                    {
                        // The variables are passed in the order of the two combo boxes.
                        objPassed.mcDerResult = mcExpressionDerivative.deriveTwice(simplifiedFctStr, firstVarName, secondVarName, true, true);
                    }
                    else if (r2 != null && r2.isMatrix() == true)
                    {
                        objPassed.mcDerResult = mcExpressionDerivative.deriveTwice(r2.mcMat, firstVarName, secondVarName, true, true);
                    }
                    else
                    {
                        objPassed.rc = MCDerivative.MCDerivativeReturnCode.EXCEPTION;
                        objPassed.excStr = "Die Funktion ist weder eine skalare Funktion noch wird eine Matrix berechnet!";
                    }
                }
                else
                {
                    if (secondVarName.Length > 0) // die Variable für die einmalige Ableitung kann auch im 2. gewählt worden sein !
                        firstVarName = secondVarName;

                    if (r2 == null || r2.isScalar() == true)
                    {
                        objPassed.mcDerResult = mcExpressionDerivative.derive(simplifiedFctStr, firstVarName, true, true);
                    }
                    else if (r2 != null && r2.isMatrix() == true)
                    {
                        objPassed.mcDerResult = mcExpressionDerivative.derive(r2.mcMat, firstVarName, true, true);
                    }
                    else
                    {
                        objPassed.rc = MCDerivative.MCDerivativeReturnCode.EXCEPTION;
                        objPassed.excStr = "Die Funktion ist weder eine skalare Funktion noch wird eine Matrix berechnet!";
                    }
                }
            }
            catch(Exception exc)
            {
                objPassed.rc = ((MCTask.isOperationCanceledException(exc) == true) ? (MCDerivative.MCDerivativeReturnCode)MCReturnCode.OPERATION_CANCELED : (MCDerivative.MCDerivativeReturnCode)MCReturnCode.EXCEPTION);
                objPassed.excStr = exc.Message;
            }
            // value überreichen
            this.Dispatcher.Invoke(new showSymbolicActionWorkerResultDelegate(showSymbolicActionWorkerResult), objPassed);	
        } // symbolicActionWorker
        
        /// <summary>
        /// buttonApply_Click
        /// Events to Apply the Action!
        /// </summary>
        /// <param name="sender">Unused/libre/offen</param>
        /// <param name="e">Unused/libre/offen</param>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Falls noch der Zwischenspeicher der parsergesteuerten Tasks beschäftigt ist,
                // dann erfolgte ein Aufruf aus der Zeitachse des Dialogs in die Timeline des Hauptfensters
                if (this.questionForCancellation() == true)
                {
                    return;     // Task-Abbruch hat nicht stattgefunden! - raus aus der Methode!
                }

                // Refills the caller's lists with copies, so later edits here do not reach the
                // caller until Apply or OK is pressed again. Unlike the constructor, this needs
                // the caller's lists to be non-null.
                this.pOrgFctList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgScalarList.Clear();

                foreach (MCFct pt in this.localFctList)
                {
                    this.pOrgFctList.Add(pt.getCopy());
                }
                foreach (MCMat pt in this.localMatList)
                {
                    this.pOrgMatList.Add(pt.getCopy());
                }
                foreach (MCScalar pt in this.localScalarList)
                {
                    this.pOrgScalarList.Add(pt.getCopy());
                }
                // Remembered so that Cancel and closing by the title bar still report a change to
                // the caller.
                this.dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // buttonApply_Click

        /// <summary>
        /// buttonCancel_Click
        /// Events for stop the Action!
        /// </summary>
        /// <param name="sender">Unused/libre/offen</param>
        /// <param name="e">Unused/libre/offen</param>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Falls noch der Zwischenspeicher der parsergesteuerten Tasks beschäftigt ist,
                // dann erfolgte ein Aufruf aus der Zeitachse des Dialogs in die Timeline des Hauptfensters
                if (this.questionForCancellation() == true)
                {
                    return;     // Task-Abbruch hat nicht stattgefunden! - raus aus der Methode!
                }
                
                // Clearing the local lists does not touch the caller's lists, which are separate
                // List objects.
                this.localFctList.Clear();
                this.localMatList.Clear();
                this.localScalarList.Clear();
                this.numElementList.Clear();

                // Cancel discards the local state but still returns true if Apply was used before,
                // because the caller's lists have then already changed.
                this.DialogResult = this.dialogDataChanged;
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // buttonCancel_Click
        
        /// <summary>
        /// buttonOk_Click - Verlassen des Dialogs
        /// </summary>
        /// <param name="sender">unused/offen </param>
        /// <param name="e"> unused/offen </param>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Falls noch der Zwischenspeicher der parsergesteuerten Tasks beschäftigt ist,
                // dann erfolgte ein Aufruf aus der Zeitachse des Dialogs in die Timeline des Hauptfensters
                if (this.questionForCancellation() == true)
                {
                    return;     // Task-Abbruch hat nicht stattgefunden! - raus aus der Methode!
                }

                this.pOrgFctList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgScalarList.Clear();

                foreach (MCFct pt in this.localFctList)
                {
                    // OK hands over the local objects themselves, not copies. Clearing the local
                    // lists afterwards only empties this dialog's own List objects.
                    this.pOrgFctList.Add(pt);
                }
                foreach (MCMat pt in this.localMatList)
                {
                    this.pOrgMatList.Add(pt);
                }
                foreach (MCScalar pt in this.localScalarList)
                {
                    this.pOrgScalarList.Add(pt);
                }

                this.localFctList.Clear();
                this.localMatList.Clear();
                this.localScalarList.Clear();
                this.numElementList.Clear();

                // OK always reports true, even without a change.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // buttonOk_Click

        /// <summary>
        /// Window_Close_Request
        /// Beim Verlassen des Dialogs wird festgelegt, ob bisher überhaupt eine Änderung
        /// vorgenommen wurde (dies ist wichtig, damit später ReCalcAll entscheiden kann, ob
        /// eine Neuberechnung von Funktionen überhaupt notwendig ist!)
        /// </summary>
        /// <param name="sender">unused/offen </param>
        /// <param name="e"> unused/offen </param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Falls noch der Zwischenspeicher der parsergesteuerten Tasks beschäftigt ist,
                // dann erfolgte ein Aufruf aus der Zeitachse des Dialogs in die Timeline des Hauptfensters
                if (questionForCancellation() == true)
                {
                    // Closing is refused while a task is still running and the user does not
                    // cancel it.
                    e.Cancel = true;
                    return;     // Task-Abbruch hat nicht stattgefunden! - raus aus der Methode!
                }

                // A close by the title bar after Apply still reports true; otherwise DialogResult
                // is left as it is.
                if (this.dialogDataChanged == true)
                {
                    this.DialogResult = true;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        } // Window_Close_Request

        /// <summary>
        /// Window_KeyDown
        /// F1 öffnet die Hilfe zum Differenzieren, Escape verlässt den Dialog wie der Abbrechen-Button.
        /// </summary>
        /// <param name="sender">unused/offen </param>
        /// <param name="e"> gedrückte Taste </param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                 // The help file is opened at the keyword index entry "Differenzieren".
                 System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Differenzieren");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape takes the same path as the Cancel button, including the question about a
                // running task.
                buttonCancel_Click(sender, null);
            }
        } // Window_KeyDown

    } // MCWindowFrameOpFctDiff partial class
} // MCAnalysis namespace
