/*
 * Edits the derivative guides (grade, derivative variables, guide text, active flag) attached to
 * abstract functions, working on copies of the caller's scalar, matrix and function lists. The
 * constructor copies each list; the function combo box lists the abstract functions, and
 * current_mcFct with current_index track which guide of the selected function the form shows,
 * which drives the back and ahead buttons. Set and Delete change only the local copies; Apply
 * copies them back into the caller's lists and keeps editing, OK hands the local objects over and
 * closes, and Cancel discards them. dialogDataChanged makes any close after an Apply report a
 * DialogResult of true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.ComponentModel;
using static MCAnalysis.MCExpression;
using System.Text.RegularExpressions;
using System.Numerics;
using System.Drawing;

namespace MCAnalysis
{
    /// <summary>
    /// Interaction logic for MCWindowDefValueGuideline.xaml
    /// </summary>
    public partial class MCWindowDefValueGuideline : System.Windows.Window
    {
        /// <summary>
        /// The caller's lists; Apply and OK only clear and refill them in place, so the caller's
        /// own references stay valid.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working copies that every edit in this window, and in the function dialog it opens, is
        /// made on.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;

        private MCFct current_mcFct;     // Lokalbereich (nur gemerkt)
        /// <summary>
        /// Position of the shown guide within current_mcFct.mcFctDerGuideList, or -1 when the form
        /// shows no stored guide.
        /// </summary>
        private int current_index;

        /// <summary>
        /// Set by Apply and read by Cancel and Window_Closing, so the caller still sees true after
        /// an Apply followed by a cancel or a close.
        /// </summary>
        private bool dialogDataChanged;

        // Konstruktor
        public MCWindowDefValueGuideline(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            // unter C# bei "Release|x64"    uri.AbsolutePath = "/MCAnalysis;v1.0.0.0;component/MCAna_Icon28.png"
            this.Icon = BitmapFrame.Create(iconUri);

            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();

            dialogDataChanged = false;

            current_mcFct = null;
            current_index = -1;

            // Greek Letter im Controlelement bereitstellen
            textBoxVariables.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxVariables.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxDerivativeGuideline.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxDerivativeGuideline.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // erstellen der Kopien
            if (pOrgScalarList != null)
            {
                foreach (MCScalar mcScalar in pOrgScalarList)
                {
                    localScalarList.Add(mcScalar.getCopy());
                }
            }
            if (pOrgFctList != null)
            {
                foreach (MCFct mcFct in pOrgFctList)
                {
                    localFctList.Add(mcFct.getCopy());
                }
            }
            if (pOrgMatList != null)
            {
                foreach(MCMat mcMat in pOrgMatList)
                {
                    localMatList.Add(mcMat.getCopy());
                }
            }

            radioButtonFirstDerivative.IsChecked = true;
            buttonAhead.Content = ">>";
            buttonBack.Content = "<<";
        }
 
        /// <summary>
        /// Standardausgabe von Fehlermeldungen
        /// </summary>
        /// <param name="exc">Objekt der Exception-Klasse</param>
        /// <param name="msgFirst">optionaler Meldungsteil voran</param>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The list is filled first, then the first entry is selected, which raises
                // SelectionChanged and shows that function's first guide.
                fillComboBoxen();
                comboBoxFunction.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void fillComboBoxen()
        {
            // Remembers the selected name so it can be reselected after the rebuild; if that name
            // is no longer among the abstract functions, the selection likewise stays empty.
            string fct = comboBoxFunction.SelectedItem?.ToString() ?? string.Empty;

            comboBoxFunction.Items.Clear();
            foreach (MCFct mcFct in localFctList)
            {
                if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    // Sorts each guide list in place by ascending grade: the comparer returns -1
                    // when x has the smaller grade, 1 when larger and 0 when equal, so grades 3,
                    // 1, 2 become 1, 2, 3. List.Sort is not stable, so guides of equal grade may
                    // change order.
                    mcFct.mcFctDerGuideList?.Sort((x, y) => x.gradeOfDerivative >= y.gradeOfDerivative ? (x.gradeOfDerivative <= y.gradeOfDerivative ? 0 : 1) : -1);
                    comboBoxFunction.Items.Add(mcFct.name);
                }
            }
            comboBoxFunction.SelectedItem = fct;          // falls fct.Length == 0 (also == "") so kommt hier null und bleibt "None"
        }

        private void comboBoxFunction_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The combo box text is passed as the definition to the function dialog, which
                // works on the same local lists; only a true result rebuilds the combo box.
                string strDefinition = comboBoxFunction.Text;

                MCWindowDefFct? MCWindowDefFctDialog = new MCWindowDefFct(localScalarList, localMatList, localFctList, strDefinition);
                if (MCWindowDefFctDialog?.ShowDialog() == true)
                {
                    fillComboBoxen();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        // kontrolliere ob die Eingaben korrekt sind
        private bool validationCheck(MCFct mcFct, MCFctDerGuide mcFctDerGuide)
        {
            string strTmp = string.Empty;
            bool found;
            bool bRc = true;

            if (mcFct == null || mcFctDerGuide == null)
            {
                strTmp = "Datendefinitionsfehler - zur Durchführung der Aktion fehlen die korrekten Daten!\r\n";
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + strTmp, "Fehler");
                bRc = false;
                return bRc;
            }

            // prüfe die Funktionsbezeichnung auf Korrektheit
            if (MCExpression.isValidName(mcFct.name, ref strTmp, null, 16) != MCValidationNameCheckResult.IS_OK)
            {
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + strTmp, "Fehler");
                bRc = false;
                return bRc;
            }

            // Feststellung:  wir brauchen einen Vergleich zwischen 
            // mcFct.dependencyStr gegen mcFctDerGuide.dependencyStr.
            MatchCollection dependencies_FCT = MCExpression.rxUserSymbol.Matches(mcFct.dependencyStr);
            MatchCollection dependencies_DerGuide = MCExpression.rxUserSymbol.Matches(mcFctDerGuide.dependencyStr);
            // The number of derivative variables must equal the grade, e.g. grade 2 needs two
            // symbols such as x, y or x, x; grade 2 with only x fails here.
            if(dependencies_DerGuide.Count != mcFctDerGuide.gradeOfDerivative)
            {
                strTmp = "Für die Vorgabe einer " + mcFctDerGuide.gradeOfDerivative.ToString() + ".-ten Ableitung müssen ebenso viele Ableitungsvariablen (also " + mcFctDerGuide.gradeOfDerivative.ToString() + ") eingegeben werden. Soll eine mehrfache Ableitung nach ein und derselben Variablen durchgeführt werden, so ist diese mehrmals einzugeben.\r\n";
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + strTmp, "Fehler");
                bRc = false;
                return bRc;
            }

            // Each derivative variable must equal one of the function's symbols under
            // string.Compare; e.g. for a function of x, y the guide variables x, z stop at z.
            for (int x = 0; x < dependencies_DerGuide.Count; x++)
            {
                found = false;
                for (int y = 0; y < dependencies_FCT.Count; y++)
                {
                    if (string.Compare(dependencies_FCT[y].Value, dependencies_DerGuide[x].Value) == 0)
                    {
                        found = true;
                    }
                }
                if (!found)
                {
                    strTmp = "Der Ableitungsparameter [" + dependencies_DerGuide[x].Value + "] wurde nicht in der Definition der abstrakten Funktion [" + mcFct.name + "] gefunden!\r\n";
                    System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + strTmp, "Fehler");
                    bRc = false;
                    return bRc;
                }
            }

            return bRc;
        }

        private void fillData(MCFctDerGuide mcFctDerGuide)
        {
            if(mcFctDerGuide != null)
            {
                // Grades other than 1, 2 or 3 are shown as the first derivative.
                if (mcFctDerGuide.gradeOfDerivative == 1)
                {
                    radioButtonFirstDerivative.IsChecked = true;
                }
                else if(mcFctDerGuide.gradeOfDerivative == 2)
                {
                    radioButtonSecondDerivative.IsChecked = true;
                }
                else if(mcFctDerGuide.gradeOfDerivative == 3)
                {
                    radioButtonThirdDerivative.IsChecked = true;
                }
                else
                {
                    radioButtonFirstDerivative.IsChecked = true;
                }
                textBoxVariables.Text = mcFctDerGuide.dependencyStr;
                textBoxDerivativeGuideline.Text = mcFctDerGuide.guideStr;
                checkBoxActive.IsChecked = mcFctDerGuide.active;
            }
            else
            {
                // Without a guide the form resets to a blank first-derivative entry with active
                // checked, ready for a new one.
                radioButtonFirstDerivative.IsChecked = true;
                textBoxVariables.Text = string.Empty;
                textBoxDerivativeGuideline.Text = string.Empty;
                checkBoxActive.IsChecked = true;
            }
        }

        private MCFctDerGuide getDataItem()
        {
            // Builds a fresh object from the form on every call; it is never the stored instance,
            // so Set and Delete find their target by equality, not by reference.
            MCFctDerGuide mcFctDerGuide = new MCFctDerGuide();
            if(radioButtonFirstDerivative.IsChecked == true)
            {
                mcFctDerGuide.gradeOfDerivative = 1;
            }
            else if(radioButtonSecondDerivative.IsChecked == true)
            {
                mcFctDerGuide.gradeOfDerivative = 2;
            }
            else if(radioButtonThirdDerivative.IsChecked == true)
            {
                mcFctDerGuide.gradeOfDerivative = 3;
            }
            else
            {
                // No grade button checked gives grade 0.
                mcFctDerGuide.gradeOfDerivative = 0;
            }
            // Besonderheit hier: durch Verkettungen ist es notwendig, hier zu behandeln, weil Konstanten ausgeklammert wurden.
            mcFctDerGuide.guideStr = MCExpression.prepareForProcessing(textBoxDerivativeGuideline.Text);
            mcFctDerGuide.dependencyStr = textBoxVariables.Text;
            // An undetermined check box state counts as inactive.
            mcFctDerGuide.active = checkBoxActive.IsChecked.GetValueOrDefault();

            return mcFctDerGuide;
        }

        // aktiviere die Bewegungsbutton 
        private void comboBoxFunction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                MCFct mcFct;
                // State is reset before the lookup, so an empty selection or an unknown name
                // leaves no current function.
                current_mcFct = null;
                current_index = -1;

                //comboBoxFunction item selected
                if (comboBoxFunction.SelectedItem != null)
                {
                    // Welches Item wurde ausgewählt??? Suche die passende Funktion...
                    String name = comboBoxFunction.SelectedItem.ToString();
                    // Names are matched exactly with string.Compare, and the first match in the
                    // local list wins.
                    mcFct = localFctList.Find(x => string.Compare(x.name, name) == 0);
                    if (mcFct == null)
                    {
                        return;
                    }
                    current_mcFct = mcFct;
                    if (mcFct.mcFctDerGuideList != null && mcFct.mcFctDerGuideList.Count > 0)
                    {
                        // Starts at index 0, the lowest grade once fillComboBoxen has sorted the
                        // list.
                        fillData(mcFct.mcFctDerGuideList[0]);
                        current_index = 0;
                    }
                    else
                    {
                        fillData(null);
                        current_index = -1;
                    }
                }
                checkForActivationMoveButtons();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// True only when a function with a guide list is selected and the shown guide is not the
        /// first one.
        /// </summary>
        private bool isThereOneBackwards()
        {
            if (current_mcFct == null || current_mcFct.mcFctDerGuideList == null)
            {
                return false;
            }
            if (current_index > 0)
            {
                return true;
            }
            return false;
        }
        private bool isThereOneAhead()
        {
            if (current_mcFct == null || current_mcFct.mcFctDerGuideList == null)
            {
                return false;
            }
            // With index -1 and an empty list, -1 < -1 is false; with index -1 and two guides it
            // is true, which Delete uses to step to index 0.
            if (current_index < current_mcFct.mcFctDerGuideList.Count - 1)
            {
                return true;
            }
            return false;
        }
        private void checkForActivationMoveButtons()
        {
            // Begrenzung auf Bewergungsbuttons
            buttonBack.IsEnabled = isThereOneBackwards();
            buttonAhead.IsEnabled = isThereOneAhead();
        }

        private void buttonBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (isThereOneBackwards())
                {
                    // Pre-decrement moves the index before it is used, so the shown guide and
                    // current_index stay in step; the check before it guarantees the new index is
                    // at least 0.
                    fillData(current_mcFct.mcFctDerGuideList[--current_index]);
                }
                checkForActivationMoveButtons();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonAhead_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (isThereOneAhead())
                {
                    // Pre-increment, guarded by isThereOneAhead, keeps the new index inside the
                    // list.
                    fillData(current_mcFct.mcFctDerGuideList[++current_index]);
                }
                checkForActivationMoveButtons();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            try {
                // The form contents are rebuilt into an object, and List.Remove deletes the first
                // stored guide that Equals it; if none matches, nothing is removed.
                MCFctDerGuide mcFctDerGuide = getDataItem();
                if (current_mcFct != null && current_mcFct.mcFctDerGuideList != null)
                {
                    current_mcFct.mcFctDerGuideList.Remove(mcFctDerGuide);
                }
                fillData(null);
                // After a delete the form returns to the first remaining guide, or stays blank
                // when none is left.
                current_index = -1;
                if(isThereOneAhead())
                {
                    current_index++;
                    fillData(current_mcFct.mcFctDerGuideList[current_index]);
                }
                checkForActivationMoveButtons();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        private void buttonSet_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Validation runs against the selected function; with none selected it fails at
                // the null check and nothing is stored.
                MCFctDerGuide mcFctDerGuide = getDataItem();
                if(validationCheck(current_mcFct, mcFctDerGuide))
                {
                    // Feststellung: die Ableitungsvorgabe mit Bezeichnung, grade und dependacy gibt es bereits, würde aber in diesem
                    // Speicher einmalig vorhanden sein.
                    // Prüfung auf gleiche grade, dependencyStr, guideStr, active
                    if(current_mcFct.mcFctDerGuideList == null)
                    {
                        // A function without a guide list gets one created on its first Set.
                        current_mcFct.mcFctDerGuideList = new List<MCFctDerGuide>();
                    }
                    current_index = -1;
                    // An equal stored guide is overwritten in place through copyTo and becomes the
                    // current one; otherwise the new guide is appended and becomes the last entry.
                    // The list is not re-sorted here, so an appended guide keeps its place until
                    // fillComboBoxen runs again.
                    for (int i = 0; i < current_mcFct.mcFctDerGuideList.Count; i++)
                    {
                        if(current_mcFct.mcFctDerGuideList[i].Equals(mcFctDerGuide))
                        {
                            current_index = i;
                            mcFctDerGuide.copyTo(current_mcFct.mcFctDerGuideList[i]);
                            break;
                        }
                    }
                    if (current_index < 0)
                    {
                        current_mcFct.mcFctDerGuideList.Add(mcFctDerGuide);
                        current_index = current_mcFct.mcFctDerGuideList.Count - 1;
                    }
                    checkForActivationMoveButtons();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Apply-Button wurde nicht gedrückt
                localFctList.Clear();
                localMatList.Clear();
                localScalarList.Clear();

                // wichtig: wenn dieser Dialog über andere Dialoge aufgerufen wird, kommt es in den anderen auf Grund Apply-Button zur Rückkehr von ShowDialog zu einem True-Wert!
                this.DialogResult = dialogDataChanged;
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The caller's lists are cleared and refilled in place with fresh copies, so the
                // window keeps its own objects and further edits stay local until the next Apply
                // or OK.
                pOrgFctList.Clear();
                pOrgMatList.Clear();
                pOrgScalarList.Clear();

                foreach (MCFct mcFct in localFctList)
                {
                    pOrgFctList.Add(mcFct.getCopy());
                }
                foreach (MCMat mcMat in localMatList)
                {
                    pOrgMatList.Add(mcMat.getCopy());
                }
                foreach (MCScalar mcScalar in localScalarList)
                {
                    pOrgScalarList.Add(mcScalar.getCopy());     // muss auch hier, bevor das Con-/Destruktorkonzept des compound-Mechanismus in ScalarLists funktioniert verwendet werden!
                }

                // From now on every way of closing the window reports true.
                dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike Apply, the local objects themselves move into the caller's lists without
                // copying, and the local lists are then emptied so the window keeps no reference
                // to them.
                pOrgFctList.Clear();
                pOrgMatList.Clear();
                pOrgScalarList.Clear();

                foreach (MCFct mcFct in localFctList)
                {
                    pOrgFctList.Add(mcFct);
                }
                foreach (MCMat mcMat in localMatList)
                {
                    pOrgMatList.Add(mcMat);
                }
                foreach (MCScalar mcScalar in localScalarList)
                {
                    pOrgScalarList.Add(mcScalar);
                }
                localFctList.Clear();
                localMatList.Clear();
                localScalarList.Clear();

                // wichtig: wenn dieser Dialog über andere Dialoge aufgerufen wird, kommt es in den anderen auf Grund Apply-Button zur Rückkehr von ShowDialog zu einem True-Wert!
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonViewListPreview_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Öffnet die Ausgabe der Einträge im Guideline-Speicher - der Vorgabespeicher wird genutzt!
                MCWindowDefValueGuideOverwiew MCWindowDefValueGuideOverwiewDialog = new MCWindowDefValueGuideOverwiew(localFctList);
                MCWindowDefValueGuideOverwiewDialog.ShowDialog();
                MCWindowDefValueGuideOverwiewDialog.Dispose();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                // Help!
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Werte-Vorgaben");
                return;
            }
            // Escape behaves like Cancel, including the DialogResult left by an earlier Apply.
            if (e.Key == Key.Escape)
            {
                // breche den Dialog ab
                buttonCancel_Click(sender, null);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any close after an Apply, including one that bypasses the buttons, still returns
            // true from ShowDialog.
            if (dialogDataChanged)
            {
                // wichtig: wenn dieser Dialog über andere Dialoge aufgerufen wird, kommt es in den anderen auf Grund Apply-Button zur Rückkehr von ShowDialog zu einem True-Wert!
                this.DialogResult = true;
            }
        }
    }
}
