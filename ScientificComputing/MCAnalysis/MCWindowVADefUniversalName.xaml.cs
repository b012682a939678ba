/*
 * Shows a dialog that asks for one name and registers it, under the kind the caller chose, in
 * lists the caller owns. The constructor picks the window title and label by the enum's ordinal
 * and keeps references to the caller's lists. OK, by button or by Enter, prepares the typed name
 * and validates it, then changes those lists in place, so the caller sees the result after the
 * dialog closes. A rejected name or a thrown exception leaves the dialog open with a message, and
 * only a completed change sets DialogResult to true. Esc closes without any change, and F1 opens
 * help.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Forms;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowVADefUniversalName.xaml
    /// </summary>
    public partial class MCWindowVADefUniversalName : Window
    {
        /// <summary>
        /// Indexed by the ordinal of MCUniversalType, so its nine entries must stay in the enum's
        /// order; e.g. COORD_SYS has ordinal 3 and selects "Name des Koordinatensystems".
        /// </summary>
        private static string[] purposeTitle = new string[] {   "Name des Skalars", "Name der Matrix", "Name der Funktion",
                                                        "Name des Koordinatensystems", "Name der Raumkurve", "Name des Skalarfelds",
                                                        "Name des Vektorfelds", "Name des Ortsvektors", "Name des Feldvektors"};
        /// <summary>
        /// Uses the same nine-entry order as purposeTitle; a new enum member needs an entry in both
        /// arrays, or the constructor throws IndexOutOfRangeException.
        /// </summary>
        private static string[] typeNameForLabel = new string[] {   "Skalar:", "Matrix:", "Funktion:",
                                                                    "Koord.-system:", "Raumkurve:", "Skalarfeld:",
                                                                    "Vektorfeld:", "Ortsvektor:", "Feldvektor:"};

        /// <summary>
        /// The ordinals index the two arrays above. Only the last six members have a case in
        /// buttonOk_Click; SCALAR, MATRIX and FUNCTION reach its default branch.
        /// </summary>
        public enum MCUniversalType { SCALAR, MATRIX, FUNCTION, COORD_SYS, SPACECURVE, SCALARFIELD, VECTORFIELD, POSITIONVECTOR, FIELDVECTOR }

        /// <summary>
        /// These fields hold references to the caller's lists, not copies, and buttonOk_Click adds
        /// and removes entries directly in them.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        private List<VAElement> pOrgVAList;
        /// <summary>
        /// Null when the caller omits the last constructor argument; the COORD_SYS case reads this
        /// list, so that type needs a list passed in.
        /// </summary>
        private List<VACoordSys> pOrgCoordSysList;

        private MCUniversalType mcUniversalType;

        public MCWindowVADefUniversalName(MCUniversalType uniType, List<MCScalar> pOSL, List<MCMat> pOML,
                                          List<MCFct> pOFL, List<VAElement> pOVAL,
                                          List<VACoordSys> pOCSList = null )
        {
            InitializeComponent();

            // The pack URI resolves the image from the application's own resources.
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            mcUniversalType = uniType;

            this.Title = purposeTitle[(int)mcUniversalType];
            this.labelTypeName.Content = typeNameForLabel[(int)mcUniversalType];
            this.textBoxFctName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxFctName.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
            pOrgVAList = pOVAL;
            pOrgCoordSysList = pOCSList;
        }
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }
        private bool validationCheck(string name)
        {
            string text = String.Empty;
            bool ret = true;

            // Any result other than IS_OK rejects the name. isValidName writes the reason into
            // text, which is shown to the user, and returning false keeps the dialog open.
            if (MCExpression.isValidName(name, ref text) != MCExpression.MCValidationNameCheckResult.IS_OK)
            {
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\n" + text, "Fehler");
                ret = false;
            }
            return ret;
        }
        private string getDataItem()
        {
            // The prepared string, not the raw text box content, is what gets validated and
            // stored.
            string name = MCExpression.getPreparedNameString(this.textBoxFctName.Text);
            return name;
        }
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        //
        // Current state: Named list item definiton starts new list
        //      With flag "isDraft"
        //
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string name = getDataItem();
                if (validationCheck(name))
                {
                    switch (mcUniversalType)
                    {
                        case MCUniversalType.COORD_SYS:
                            // Looked up before the coordinate-system list changes. A same-named
                            // element of the general list is removed afterwards, so the name moves
                            // from that list to the coordinate-system list. string.Compare here is
                            // case-sensitive, so "r" and "R" are different names.
                            VAElement tmpVA = pOrgVAList.Find(x => string.Compare(x.name, name) == 0);


                            // A new user-defined system marked as draft is added only when no
                            // system of that name exists; an existing one is kept as it is.
                            if (pOrgCoordSysList.Find(x => string.Compare(x.name, name) == 0) == null )
                                {
                                    VACoordSys tmpVACoordSysUD = new VACoordSys_UserDefined(name);
                                    tmpVACoordSysUD.isDraft = true;
                                    pOrgCoordSysList.Add(tmpVACoordSysUD);
                                }
                                if (tmpVA != null) pOrgVAList.Remove(tmpVA);
                            break;
                        case MCUniversalType.SPACECURVE:
                            tmpVA = pOrgVAList.Find(x => string.Compare(x.name, name) == 0);

                            // There are three outcomes. A same-named element of another kind is
                            // replaced by a new space curve appended at the end of the list. An
                            // existing space curve is kept untouched. No match adds a new one.
                            // Find returns only the first match, so a second same-named entry
                            // would stay.
                            if (tmpVA != null && tmpVA.isSpaceCurve() == false)
                            {
                                pOrgVAList.Remove(tmpVA);
                                VASpaceCurve tmpVASpaceCurve = new VASpaceCurve(name);
                                pOrgVAList.Add(tmpVASpaceCurve);
                            }
                            else if (tmpVA == null)
                            {
                                VASpaceCurve tmpVASpaceCurve = new VASpaceCurve(name);
                                pOrgVAList.Add(tmpVASpaceCurve);
                            }
                            break;
                        case MCUniversalType.SCALARFIELD:
                            tmpVA = pOrgVAList.Find(x => string.Compare(x.name, name) == 0);

                            // Follows the same replace, keep or add rule as for space curves,
                            // applied to scalar fields.
                            if (tmpVA != null && tmpVA.isScalarField() == false)
                            {
                                pOrgVAList.Remove(tmpVA);
                                VAScalarField tmpVAScalarField = new VAScalarField(name);
                                pOrgVAList.Add(tmpVAScalarField);
                            }
                            else if (tmpVA == null)
                            {
                                VAScalarField tmpVAScalarField = new VAScalarField(name);
                                pOrgVAList.Add(tmpVAScalarField);
                            }
                            break;
                        case MCUniversalType.VECTORFIELD:
                            tmpVA = pOrgVAList.Find(x => string.Compare(x.name, name) == 0);

                            // Follows the same replace, keep or add rule, applied to vector
                            // fields.
                            if (tmpVA != null && tmpVA.isVectorField() == false)
                            {
                                pOrgVAList.Remove(tmpVA);
                                VAVectorField tmpVAVectorField = new VAVectorField(name);
                                pOrgVAList.Add(tmpVAVectorField);
                            }
                            else if (tmpVA == null)
                            {
                                VAVectorField tmpVAVectorField = new VAVectorField(name);
                                pOrgVAList.Add(tmpVAVectorField);
                            }
                            break;
                        case MCUniversalType.POSITIONVECTOR:
                            tmpVA = pOrgVAList.Find(x => string.Compare(x.name, name) == 0);

                            // Follows the same replace, keep or add rule, applied to position
                            // vectors.
                            if (tmpVA != null && tmpVA.isPosVector() == false)
                            {
                                pOrgVAList.Remove(tmpVA);
                                VAPosVector tmpVAPosVector = new VAPosVector(name);
                                pOrgVAList.Add(tmpVAPosVector);
                            }
                            else if (tmpVA == null)
                            {
                                VAPosVector tmpVAPosVector = new VAPosVector(name);
                                pOrgVAList.Add(tmpVAPosVector);
                            }
                            break;
                        case MCUniversalType.FIELDVECTOR:
                            tmpVA = pOrgVAList.Find(x => string.Compare(x.name, name) == 0);

                            // Follows the same replace, keep or add rule, applied to field
                            // vectors.
                            if (tmpVA != null && tmpVA.isFieldVector() == false)
                            {
                                pOrgVAList.Remove(tmpVA);
                                VAFieldVector tmpVAFieldVector = new VAFieldVector(name);
                                pOrgVAList.Add(tmpVAFieldVector);
                            }
                            else if (tmpVA == null)
                            {
                                VAFieldVector tmpVAFieldVector = new VAFieldVector(name);
                                pOrgVAList.Add(tmpVAFieldVector);
                            }
                            break;
                        default:
                            // SCALAR, MATRIX and FUNCTION land here. The plain exception is caught
                            // below, a message is shown, and the dialog stays open with the lists
                            // unchanged.
                            throw new Exception();
                    }
                    // Reached only after the lists were changed. Setting DialogResult requires the
                    // window to have been opened with ShowDialog.
                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch (Exception exc)
            {
                // Any exception thrown above ends here with a message and leaves the window open;
                // list changes made before the throw are not undone.
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        /// <summary>
        /// F1 opens the compiled help file at the keyword index entry "Definitionen". Esc and Enter
        /// reuse the button handlers, which do not read their event arguments, so null is passed
        /// for them.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //
            // F1
            // 
            // Help Dialog  
            if (e.Key == Key.F1)
            {
                // Show Help
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", HelpNavigator.KeywordIndex, "Definitionen");
            }
            else
            //
            // ESC
            //
            // Cancel
            if (e.Key == Key.Escape)
            {
                this.buttonCancel_Click(sender, null);
            }
            else
            //
            // ENTER
            //
            // OK - Start
            if (e.Key == Key.Enter && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                // Only a bare Enter triggers OK; with Shift, Ctrl or Alt held, the key is ignored
                // here.
                this.buttonOk_Click(sender, null);
            }
        }

    }
}
