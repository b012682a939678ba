/*
 * A WPF dialog that asks for a single name and registers it as a new vector-analysis item in lists
 * supplied by the caller. The constructor picks the window title and label from the requested kind
 * and keeps references to those lists. When the user confirms, the OK handler prepares and
 * validates the typed name, then adds a draft coordinate system or a vector-analysis element of
 * the matching kind. It edits the caller's lists in place. The Enter and Escape keys route to the
 * same OK and Cancel handlers as the buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MCExpression;

namespace MCAnalysis
{
    public partial class MCWindowVADefUniversalName : Window
    {
        /// <summary>
        /// Indexed by (int)MCUniversalType, so its nine entries must stay in the same order as the
        /// enum members; adding a kind means extending both arrays.
        /// </summary>
        private static String[] purposeTitle = { "Name des Skalars", "Name der Matrix", "Name der Funktion",
                                                 "Name des Koordinatensystems", "Name der Raumkurve", "Name des Skalarfelds",
                                                 "Name des Vektorfelds", "Name des Ortsvektors", "Name des Feldvektors"};
        /// <summary>
        /// Label texts, indexed the same way as purposeTitle and kept in the same order.
        /// </summary>
        private static String[] typeNameForLabel = { "Skalar:", "Matrix:", "Funktion:", "Koord.-system:", "Raumkurve:", "Skalarfeld:", "Vektorfeld:", "Ortsvektor:", "Feldvektor:" };

        /// <summary>
        /// Explicit numbering from zero makes each member usable directly as an index into the two
        /// string arrays.
        /// </summary>
        public enum MCUniversalType { SCALAR = 0, MATRIX, FUNCTION, COORD_SYS, SPACECURVE, SCALARFIELD, VECTORFIELD, POSITIONVECTOR, FIELDVECTOR};
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        /// <summary>
        /// Shared element list that the OK handler searches by name and mutates; the caller sees
        /// every addition or removal because only the reference is stored.
        /// </summary>
        private List<VAElement> pOrgVAList;
        private List<VACoordSys> pOrgCoordSysList;

        /// <summary>
        /// Fixed at construction; it chooses both the captions and the branch taken in
        /// buttonOk_Click.
        /// </summary>
        private MCUniversalType mcUniversalType;

        /// <summary>
        /// The coordinate-system list defaults to null, so callers opening the COORD_SYS kind must
        /// pass it, otherwise the Find call in buttonOk_Click throws and the catch only shows an
        /// error message.
        /// </summary>
        public MCWindowVADefUniversalName(MCUniversalType uniType, List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL, 
                                          List<VACoordSys> pOCSList = null)
        {
            InitializeComponent();
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute));

            mcUniversalType = uniType;
            this.Title = purposeTitle[(int)mcUniversalType];
            this.labelTypeName.Content = typeNameForLabel[(int)mcUniversalType];

            // init the Greek symbols
            this.textBoxFctName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxFctName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            this.pOrgScalarList = pOSL;
            this.pOrgMatList = pOML;
            this.pOrgFctList = pOFL;
            this.pOrgVAList = pOVAL;
            this.pOrgCoordSysList = pOCSList;
        }

        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Returns false after telling the user why, so the caller only needs to stop; errStr is
        /// filled by isValidName.
        /// </summary>
        private Boolean validationCheck(String name)
        {
            String errStr = String.Empty;
            Boolean validOK = true;

            if (MCExpression.MCExpression.isValidName(name, ref errStr) != eMCExpressionError.OK)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\n" + errStr, "Fehler");
                validOK = false;
            }
            
            return validOK;
        }

        // get the data from the GUI
        private String getDataItem()
        {   
            // The name is normalised by getPreparedNameString before validation and lookup, so
            // comparisons use the prepared form, not the raw text.
            return MCExpression.MCExpression.getPreparedNameString(this.textBoxFctName.Text);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Nothing is changed unless validation passes; any exception, including the default case,
        /// is caught and shown, and the dialog then stays open.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String name = this.getDataItem();

                if (validationCheck(name) == true)
                {
                    // Exact, case-sensitive name match; the result drives each branch below, since
                    // one name may belong to only one element.
                    VAElement pVAElem = this.pOrgVAList.Find(x => String.Compare(x.name, name) == 0);

                    switch (mcUniversalType)
                    {
                        case MCUniversalType.COORD_SYS:
                            {
                                // If a coordinate system with this name already exists it is kept
                                // as is and no new one is created.
                                VACoordSys pCoordSys = this.pOrgCoordSysList.Find(x => String.Compare(x.name, name) == 0);
                                if (pCoordSys == null)
                                {
                                    VACoordSys pCoordSysNew = new VACoordSys_UserDefined(name);
                                    // New user-defined systems start as drafts.
                                    pCoordSysNew.isDraft = true;
                                    this.pOrgCoordSysList.Add(pCoordSysNew);
                                }

                                // remove vaElement
                                if (pVAElem != null)
                                {
                                    // Removing a same-named element keeps a name from being both a
                                    // coordinate system and another element.
                                    this.pOrgVAList.Remove(pVAElem);
                                }
                            }
                            break;

                        case MCUniversalType.SPACECURVE:
                            {
                                // An element of the same kind is left untouched. One of another
                                // kind is replaced by an empty new one, which lands at the end,
                                // e.g. [a, b] becomes [b, a].
                                if (pVAElem != null && pVAElem.isSpaceCurve() == false)
                                {
                                    this.pOrgVAList.Remove(pVAElem);
                                    // The new element carries only its name; its content is
                                    // defined elsewhere.
                                    this.pOrgVAList.Add(new VASpaceCurve(name));
                                }
                                else if (pVAElem == null)
                                {
                                    this.pOrgVAList.Add(new VASpaceCurve(name));
                                }
                            }
                            break;

                        case MCUniversalType.SCALARFIELD:
                            {
                                if (pVAElem != null && pVAElem.isScalarField() == false)
                                {
                                    this.pOrgVAList.Remove(pVAElem);
                                    this.pOrgVAList.Add(new VAScalarField(name));
                                }
                                else if (pVAElem == null)
                                {
                                    this.pOrgVAList.Add(new VAScalarField(name));
                                }
                            }
                            break;

                        case MCUniversalType.VECTORFIELD:
                            {
                                if (pVAElem != null && pVAElem.isVectorField() == false)
                                {
                                    this.pOrgVAList.Remove(pVAElem);
                                    this.pOrgVAList.Add(new VAVectorField(name));
                                }
                                else if (pVAElem == null)
                                {
                                    this.pOrgVAList.Add(new VAVectorField(name));
                                }
                            }
                            break;

                        case MCUniversalType.POSITIONVECTOR:
                            {
                                if (pVAElem != null && pVAElem.isPosVector() == false)
                                {
                                    this.pOrgVAList.Remove(pVAElem);
                                    this.pOrgVAList.Add(new VAPosVector(name));
                                }
                                else if (pVAElem == null)
                                {
                                    this.pOrgVAList.Add(new VAPosVector(name));
                                }
                            }
                            break;

                        case MCUniversalType.FIELDVECTOR:
                            {
                                if (pVAElem != null && pVAElem.isFieldVector() == false)
                                {
                                    this.pOrgVAList.Remove(pVAElem);
                                    this.pOrgVAList.Add(new VAFieldVector(name));
                                }
                                else if (pVAElem == null)
                                {
                                    this.pOrgVAList.Add(new VAFieldVector(name));
                                }
                            }
                            break;

                        default:
                            // SCALAR, MATRIX and FUNCTION have no branch here, so for those kinds
                            // OK lands in the catch block and nothing is added.
                            throw new Exception();
                    }

                    // Reached only after a successful change, so a true dialog result tells the
                    // caller that the lists were modified.
                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.F1)
            {
                // F1 opens the compiled help file at its keyword index, under the keyword given
                // here.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Definitionen");

            }
            else if(e.Key == Key.Escape)
                this.buttonCancel_Click(sender, null);
            else if (e.Key == Key.Enter)
            {
                // Only plain Enter confirms; with a modifier held the key is ignored. The handlers
                // receive null event args, which they never read.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    this.buttonOk_Click(sender, null);
            }
        }
    }
}
