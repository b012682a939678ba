/*
 * Dialog that registers a new function name: on OK it reads the name box, prepares and validates
 * the name, and adds a function with that name to the caller's function list unless one with an
 * equal name is already there. It then removes a scalar and a matrix matching that name from the
 * caller's other two lists. The three lists are the caller's own instances, held by reference from
 * the constructor, so every change is visible to the caller after the dialog closes. DialogResult
 * becomes true only after a successful OK, and keyboard shortcuts route F1 to help, Escape to
 * Cancel and unmodified Return to OK.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using static MCAnalysis.MCExpression;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowDefFctName.xaml
    /// </summary>
    public partial class MCWindowDefFctName : Window
    {
        /// <summary>
        /// Caller-owned lists, kept by reference and changed in place; a null list makes OK fail
        /// with an exception that buttonOk_Click catches and shows.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        public MCWindowDefFctName(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();
            //-------------------------------------
            // allgemeine Fenster-Einstellungen:
            //-------------------------------------
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            //-------------------------
            textBoxFctName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxFctName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            //-------------------------
            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
        }

        /// <summary>
        /// Anzeigen einer MessageBox mit std Exception
        /// </summary>
        /// <param name="exc">Exception</param>
        /// <param name="msgFirst">String</param>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private bool validationCheck(MCFct mcFct)
        {
            string msgLastPart = string.Empty;
            //
            bool nameOk = true;
            // isValidName appends its reasons to msgLastPart, and only a result other than IS_OK
            // blocks the name, with that appended text shown to the user.
            if (isValidName(mcFct.name, ref msgLastPart, null, Const_MaxNameLength) != MCValidationNameCheckResult.IS_OK)
            {
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\n" + msgLastPart, "Fehler");
                nameOk = false; ;
            }

            return nameOk;
        }

        /// <summary>
        /// DataContext füllen
        /// </summary>
        /// <param name="mcFct">Daten</param>
        private void fillData(MCFct mcFct)
        {
            // Only the name is put back into the window, since the name is all the dialog edits.
            textBoxFctName.Text = mcFct.name;
        }

        /// <summary>
        /// Erzeugen eines Fkt.-Elementes aus den Eingabedaten im Fenster
        /// </summary>
        /// <returns>neuer Fkt.</returns>
        private MCFct getDataItem()
        {
            MCFct dataItem = new MCFct
            {
                name = getPreparedNameString(textBoxFctName.Text)
            };
            //
            return dataItem;
        }


        //  * * *   E V E N T S   * * *


        /// <summary>
        /// event Cancel button
        /// event handler Cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// event Ok button
        /// event handler Ok button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            MCFct tmpFctItem;
            //-------------------------------------
            // Daten aus Dialog holen
            //-------------------------------------
            try
            {
                tmpFctItem = getDataItem();
                //
                if (validationCheck(tmpFctItem))
                {
                    // string.Compare without options is case-sensitive and culture-aware, so names
                    // differing only in case count as different; if the name already exists the
                    // list stays unchanged and OK still succeeds.
                    if (pOrgFctList.Find(x => string.Compare(x.name, tmpFctItem.name) == 0) == null)
                    {
                        pOrgFctList.Add(tmpFctItem);
                    }
                    //
                    pOrgScalarList.Remove(new MCScalar(tmpFctItem.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL));
                    // As with the scalar just above, List.Remove deletes the first entry that
                    // Equals a freshly built object and does nothing when none matches, so whether
                    // a same-named entry goes depends on how MCScalar and MCMat define equality.
                    pOrgMatList.Remove(new MCMat(tmpFctItem.name));
                    //
                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception exc)
            {
                // Any exception, from reading the input to the list updates, is shown and the
                // dialog stays open; list changes already made are not undone.
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
            //
        }

        /// <summary>
        /// key down event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Help 
            if (e.Key == Key.F1)
            {
                // Opens the help file at the keyword index entry for defining functions.
                Help.ShowHelp(null, "MCAnaHelp.chm", HelpNavigator.KeywordIndex, "Funktionen definieren");
            }
            // Cancel
            else if (e.Key == Key.Escape)
            {
                // The event args are passed as null, which the handlers never read.
                buttonCancel_Click(sender, null);
            }
            // Ok
            else if (e.Key == Key.Return && e.KeyboardDevice.Modifiers == ModifierKeys.None ) 
            {
                // Return triggers OK only when no modifier key is held, so modified Return presses
                // fall through and do nothing here.
                buttonOk_Click(sender, null);
            }
            //
            return;
        }
    }
}
