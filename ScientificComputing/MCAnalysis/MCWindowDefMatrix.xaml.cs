using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using static MCAnalysis.MCExpression;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowDefMatrix.xaml
    /// </summary>
    public partial class MCWindowDefMatrix : Window
    {
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        public MCWindowDefMatrix(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, string selectedName)
        {
            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
            //
            InitializeComponent();
            //-------------------------------------
            // allgemeine Fenster-Einstellungen:
            //-------------------------------------
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);
            //-------------------------
            textBoxName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            //
            // Greek capital letters are reserved!
            // for auto completion of greek text the capitalized greek letter is completed by starting with low case greek letter
            // therefore please use only low case greek letters for defining names!
            //
            if (selectedName != string.Empty)
            {
                MCMat mcMat = pOrgMatList.Find(x => string.Compare(x.name, selectedName) == 0);
                if (mcMat != null)
                {
                    fillData(mcMat);
                }
            }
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

        private bool validationCheck(MCMat mcMat)
        {
            string msgLastPart = string.Empty;
            //
            isValidName(mcMat.name, ref msgLastPart, null, Const_MaxNameLength);
            //
            if (mcMat.rows < 1 || mcMat.columns < 1 || mcMat.rows > 200 || mcMat.columns > 200)
            {
                msgLastPart += "- Die Anzahl der Reihen und Spalten liegt nicht im Bereich Min=[" + 1.ToString() + "] und Max=[" + 200.ToString() + "]!\r\n";
            }
            //
            if (mcMat.is3dVector)
            {
                // A 3d vector must be a single column with 3 or 4 rows. For example, 3x1 and 4x1
                // pass, while 1x3 and 4x2 fail.
                if (mcMat.columns != 1 || (mcMat.rows != 3 && mcMat.rows != 4))
                {
                    msgLastPart += "- Die Matrix ist als 3dVektor gekennzeichnet, ist aber keine einspaltige Matrix mit 3 oder 4 Reihen!\r\n";
                }
            }
            //
            if (msgLastPart.Length > 0)
            {
                // All problems are collected first and shown together in one message.
                System.Windows.MessageBox.Show("Überprüfen Sie Ihre Eingaben! :\r\n\r\n" + msgLastPart, "Fehler");
            }
            // nameOk rows values within given range columns values within given range, and also in konformity with existing expressions
            return msgLastPart.Length == 0;
        }

        /// <summary>
        /// DataContext füllen
        /// </summary>
        /// <param name="mcMat">Daten</param>
        private void fillData(MCMat mcMat)
        {
            textBoxName.Text = mcMat.name;
            // Setting IsChecked to true raises Checked, which overwrites rows and columns with 4
            // and 1. Rows and columns must be written after it, or a stored 3x1 vector would show
            // as 4x1.
            checkBox3dVector.IsChecked = mcMat.is3dVector;
            textBoxRows.Text = mcMat.rows.ToString();
            textBoxColumns.Text = mcMat.columns.ToString();
        }

        /// <summary>
        /// Erzeugen eines Matrix-Elementes aus den Eingabedaten im Fenster
        /// </summary>
        /// <returns>neuer Matrixelement</returns>
        private MCMat getDataItem()
        {
            MCMat dataItem = new MCMat();
            Regex regex = new Regex("[^0-9]");
            //
            // bei den Integerwerten stehen evtl. noch die 1000er Trenner drin, die müssen hier weg, sonst kommt es zu Exceptions!
            // 
            dataItem.name = getPreparedNameString(textBoxName.Text);
            // Every non-digit is stripped, thousands separators included. "1.000" gives 1000, but
            // "-5" also gives 5 and "2x0" gives 20. Text without digits becomes empty and
            // Convert.ToInt32 throws, and values beyond Int32 overflow. Both exceptions reach the
            // catch in buttonOk_Click.
            dataItem.rows = Convert.ToInt32(regex.Replace(textBoxRows.Text, string.Empty), MCOptions.getMainOptionElement().cultureProvider);
            dataItem.columns = Convert.ToInt32(regex.Replace(textBoxColumns.Text, string.Empty), MCOptions.getMainOptionElement().cultureProvider);
            // An indeterminate (null) state counts as unchecked.
            dataItem.is3dVector = checkBox3dVector.IsChecked.GetValueOrDefault();
            //
            return dataItem;
        }

        private bool applyData(object sender, RoutedEventArgs e)
        {
            MCMat tmpMatItem = getDataItem();
            //-------------------------------------
            // Check data before applying
            //-------------------------------------
            if (!validationCheck(tmpMatItem))
                return false;
            //
            MCMat matItem = new MCMat(tmpMatItem.name, tmpMatItem.rows, tmpMatItem.columns, tmpMatItem.is3dVector);
            MCMat.emptyFill(matItem);
            //
            // if there is a matrix with tmpMatItem.name --> fill with original data
            // if not    --> add to list
            MCMat tmpItem = pOrgMatList.Find(x => string.Compare(x.name, tmpMatItem.name) == 0);
            // For an existing name, the list entry itself stays in the list and receives the new
            // data. getSharedDataFrom must run before copyTo so that matItem already carries what
            // it takes from the old entry.
            if (tmpItem != null)
            {
                matItem.getSharedDataFrom(tmpItem);
                matItem.copyTo(tmpItem);
            }
            else
            {
                pOrgMatList.Add(matItem);
            }
            //
            pOrgScalarList.Remove(new MCScalar(matItem.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL));
            pOrgFctList.Remove(new MCFct(matItem.name));
            //
            return true;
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
            //-------------------------------------
            // Daten aus Dialog holen
            //-------------------------------------
            try
            {
                if (applyData(sender, e))
                {
                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
            //
        }

        private void checkBox3dVector_Checked(object sender, RoutedEventArgs e)
        {
            // Checking proposes a 4x1 vector, while unchecking leaves the sizes as they are. This
            // handler also fires when fillData loads a stored 3d vector.
            textBoxRows.Text = "4";
            textBoxColumns.Text = "1";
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
                Help.ShowHelp(null, "MCAnaHelp.chm", HelpNavigator.KeywordIndex, "Matrizen definieren");
            }
            // Cancel
            else if (e.Key == Key.Escape)
            {
                buttonCancel_Click(sender, null);
            }
            //
            return;
        }
    }
}
