/*
 * Dialog for declaring a function name. The constructor keeps references to the caller's scalar,
 * matrix and function lists. On OK it reads the text box, validates the name, and then edits those
 * same lists in place: a new name is appended to the function list unless an equal name is already
 * there, and entries equal to that name are taken out of the scalar and matrix lists. The caller
 * learns of success through DialogResult being true; a validation failure or an exception leaves
 * the window open. Enter, Escape and F1 are routed to OK, Cancel and the help file.
 */
using MCExpression;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowDefFctName.xaml
    /// </summary>
    public partial class MCWindowDefFctName : Window
    {
        // OrginalScalarList
        private List<MCScalar> pOrgScalarList;
        // OriginalMatList
        private List<MCMat> pOrgMatList;
        // OriginalFctList
        private List<MCFct> pOrgFctList;
        /*================================================================================*/
        /* 
           +++  MCWindowDefFctName(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        */
        public MCWindowDefFctName(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();

            // Set Window Icon
            Uri IconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(IconUri);

            textBoxFctName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxFctName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            // The lists are stored by reference, not copied, so buttonOk_Click changes the
            // caller's own lists.
            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
        }

        /*================================================================================*/
        /* 
           +++
        */
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /*================================================================================*/
        /* 
           +++ validationCheck()
        */
        private bool validationCheck(MCFct mcFct)
        {
            string errString = string.Empty;
            bool validationOk = true;
            {
                // Only the return code decides the outcome; whatever isValidName put in errString
                // is appended to the message, which appears only when the code is anything but
                // MCERROR_NOERROR.
                if (MCExpression.isValidName(mcFct.name, ref errString) != MCExpression.MC_ERROR_ID.MCERROR_NOERROR)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\n" + errString, "Fehler");
                    validationOk = false;
                }
            }

            return validationOk;
        }

        /*================================================================================*/
        /* 
           +++ fillData(MCFct mcFct)
        */
        private void fillData(MCFct mcFct)
        {
            textBoxFctName.Text = mcFct.name;
        }

        /*================================================================================*/
        /* 
           +++ getDataItem()
        */
        private MCFct getDataItem()
        {
            // The dialog holds only a name, so the function item is built from the prepared text
            // box string and nothing else.
            return new MCFct
            {
                name = MCExpression.getPreparedNameString(textBoxFctName.Text)
            };
        }

        /*================================================================================*/
        /* 
           +++ buttonClick()
        */
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /*================================================================================*/
        /* 
           +++ buttonClick()
        */
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            MCFct mcFct = null;

            try
            {
                // Anything thrown while reading, validating or updating the lists lands in the
                // catch below, which shows a message and leaves the window open with no
                // DialogResult.
                mcFct = getDataItem();
                if (validationCheck(mcFct))
                {
                    // FctList
                    {
                        // string.Compare returns 0 only for equal names (case matters), so an
                        // existing function of that name is kept and no duplicate is added; the
                        // dialog still closes with success.
                        MCFct mcFctListItem = pOrgFctList.Find(x => string.Compare(x.name, mcFct.name) == 0);
                        if (mcFctListItem == null) { pOrgFctList.Add(mcFct); }
                    }
                    // OrgScalarList
                    pOrgScalarList.Remove(new MCScalar(mcFct.name, MCScalar.MCScalarType.INTERMEDIATE,
                                                                   MCScalar.MCScalarValueType.REAL));
                    // OrgMatList
                    pOrgMatList.Remove(new MCMat(mcFct.name));

                    // Each List.Remove above drops only the first element that Equals the newly
                    // built item, so which stored entries go depends on MCScalar's and MCMat's
                    // equality.
                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        /*================================================================================*/
        /* 
           +++ Window_KeyDown()
        */
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)                                                        // Help F1
            {
                // Opens the help file at its keyword index entry for defining functions.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm",
                                                         System.Windows.Forms.HelpNavigator.KeywordIndex,
                                                         "Funktionen definieren");
                return;
            }

            if (e.Key == Key.Escape)                                                    // Cancel ESC
            {
                buttonCancel_Click(sender, null);
                return;
            }
            // Return only counts with no modifier held, so Shift+Enter or Ctrl+Enter does nothing
            // here; null is passed as event args because neither button handler reads it.
            if (e.Key == Key.Return && e.KeyboardDevice.Modifiers == ModifierKeys.None) // Accept Return=ENTER
            {
                buttonOk_Click(sender, null);
                return;
            }
        }
    }
}
