/*
 * Dialog that reads one dataset name, prepares and validates it, then appends a new dataset with
 * that name to the caller's list unless an entry with the same name already exists. OK reports
 * success even when the name already existed and nothing was added. The keyboard mirrors the
 * buttons: Escape cancels, Enter without modifiers confirms, and F1 opens help.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Microsoft.Win32;

namespace MCAnalysis
{
    public partial class MCWindowEditDatasetName : Window
    {
        /// <summary>
        /// The caller's list itself, changed in place by OK.
        /// </summary>
        private List<MCDataset> pOrgDatasetList;
        public MCWindowEditDatasetName(List<MCDataset> pODL)
        {
            InitializeComponent();
            Uri myIconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            Icon = System.Windows.Media.Imaging.BitmapFrame.Create(myIconUri);
            this.pOrgDatasetList = pODL;
            // Caps the typed name at 24 characters.
            textBoxDatasetName.MaxLength = 24;
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private bool validationCheck(MCDataset mcDataset)
        {
            string msg = String.Empty;
            // On failure isValidName fills msg through ref, and that text is shown to the user.
            bool ok = MCDataset.isValidName(mcDataset.name,ref msg);

            if (!ok)
            {
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\n" + msg, "Fehler");
            }

            return ok;
        }

        private MCDataset getDataItem()
        {
            MCDataset mcDataset = new MCDataset();

            // The name is prepared before validation, so both the check and the duplicate test see
            // the prepared form.
            mcDataset.name = MCExpression.getPreparedNameString(textBoxDatasetName.Text);

            return mcDataset;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MCDataset mcDataset = getDataItem();

                if (validationCheck(mcDataset) == true)
                {

                    // String.Compare without options is case-sensitive, so names differing only in
                    // case both get added; 0 means equal.
                    if (pOrgDatasetList.Find(x => String.Compare(x.name, mcDataset.name) == 0) == null)
                    {
                        pOrgDatasetList.Add(mcDataset);
                    }

                    // Reached for both new and existing names.
                    this.DialogResult = true;
                    Close();
                }
            }
            catch (Exception exc)
            {
                // On any exception the message is shown and the dialog stays open for correction.
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //F1 der Help-Key > Hilfe.
            if (e.Key == System.Windows.Input.Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", HelpNavigator.KeywordIndex, "Datenreihen exportieren");
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Passing null event args is fine, since neither handler reads its e argument.
                buttonCancel_Click(sender, null);
            }
            else if (e.Key == System.Windows.Input.Key.Enter && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                buttonOk_Click(sender, null);
            }
        }

    }
}
