/*
 * Asks for a name for a new data series, checks it and appends a dataset with that name to the
 * caller's list. On OK, getDataItem builds the dataset from the prepared text, and validationCheck
 * rejects an invalid name with a message. Only a valid name leads to the list search and the add.
 * Escape and Enter go to the cancel and OK handlers, and F1 opens the help file.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    public partial class MCWindowEditDatasetName : Window
    {
        /// <summary>
        /// Caller's list, changed in place: OK adds the new dataset straight to it, not to a copy.
        /// </summary>
        private List<MCDataset> pOrgDatasetList;

        public MCWindowEditDatasetName(List<MCDataset> pODL)
        {
            this.InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            this.pOrgDatasetList = pODL;
            // Limits typed input to 24 characters before the name is prepared and validated.
            this.textBoxDatasetName.MaxLength = 24;
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            // std-error-messages:

            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }//showStdExceptionMessage

        private bool validationCheck(MCDataset mcDataset)
        {
            // returns true, if the name is valid:

            string resultStr = string.Empty;
            // resultStr receives the reason text that is shown when the name is rejected.
            bool valResult = MCDataset.isValidName(mcDataset.name, ref resultStr);

            if (!valResult)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\n" + resultStr, "Fehler");
            }//if

            return valResult;
        }//validationCheck

        private MCDataset getDataItem()
        {
            // get dataset item:

            MCDataset mcDataset = new MCDataset();

            mcDataset.name = MCExpression.getPreparedNameString(this.textBoxDatasetName.Text);

            return mcDataset;
        }//getDataItem

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // get/check/add dataset item:

            try
            {
                MCDataset mcDataset = this.getDataItem();

                if (this.validationCheck(mcDataset))
                {
                    // An existing dataset with the same name is kept and nothing is added, yet the
                    // dialog still closes with true. For example, with "Temp" already listed,
                    // entering "Temp" leaves the list unchanged.
                    if (this.pOrgDatasetList.Find(x => string.Compare(x.name, mcDataset.name) == 0) == null)
                    {
                        // item is not yet in list: add it:
                        this.pOrgDatasetList.Add(mcDataset);
                    }//if

                    this.DialogResult = true;
                    this.Close();
                }//if
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }//catch
        }//buttonOk_Click
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Datenreihen exportieren");
            }
            else if (e.Key == Key.Escape)
            {
                // Cancel closes without setting DialogResult, so ShowDialog does not report a
                // confirmation.
                this.buttonCancel_Click(sender, null);
            }
            else if (e.Key == Key.Enter && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // Only a bare Enter confirms; while Shift, Ctrl or Alt is held the key is ignored
                // here.
                this.buttonOk_Click(sender, null);
            }//if
        }//Window_KeyDown

    }//MCWindowEditDatasetName
}//MCAnalysis
