/*
 * Dialog for creating or resizing a named matrix in the caller's matrix list. If the selected name
 * matches a stored matrix, the form shows that matrix's name, 3d-vector flag and size. On OK,
 * applyData reads the fields, validates them, and either updates the stored matrix of that name or
 * adds a new one, then drops same-named entries from the scalar and function lists. Success closes
 * the dialog with DialogResult true, while validation messages or caught exceptions keep it open.
 * Checking the 3d-vector box presets a 4×1 shape.
 */
using MCExpression;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowDefMatrix.xaml
    /// </summary>
    public partial class MCWindowDefMatrix : Window
    {
        // OrginalList
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        /*================================================================================*/
        /* 
           +++  MCWindowDefMatrix(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, string selectedName)
        */
        public MCWindowDefMatrix(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, string selectedName)
        {
            // Stored by reference, so applyData edits the caller's lists directly.
            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;

            InitializeComponent();

            // Set Window Icon
            Uri IconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(IconUri);

            textBoxName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            // Fill Data
            if (selectedName != String.Empty)
            {
                // Only an exact match (string.Compare returning 0) preloads the fields; an unknown
                // name leaves the form blank, as for a new matrix.
                MCMat mcMatList = pOrgMatList.Find(x => string.Compare(x.name, selectedName) == 0);
                if (mcMatList != null) {
                    fillData(mcMatList);
                }
            }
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
        private bool validationCheck(MCMat mcMat)
        {
            string errString = string.Empty;
            bool validationOk = true;

            // mcMat.name
            MCExpression.isValidName(mcMat.name, ref errString);
            {
                // mcMat.rows, mcMat.columns
                if (mcMat.rows < 1 || mcMat.columns < 1 || mcMat.rows > 200 || mcMat.columns > 200)
                {
                    // Both sizes must lie in 1 to 200 inclusive: 200×1 passes, while 0×5 or 201×3
                    // adds this message.
                    errString += "- Die Anzahl der Reihen und Spalten liegt nicht im Bereich Min=[" +
                      ((int)1).ToString() + "] und Max=[" + ((int)200).ToString() + "]!\r\n";
                }
                // mcMat.is3dVector
                if (mcMat.is3dVector)
                {
                    // && binds tighter than ||, so this fails when columns isn't 1 or rows is
                    // neither 3 nor 4: 4×1 and 3×1 pass, while 2×1 and 4×2 add the message.
                    if (mcMat.columns != 1 || mcMat.rows != 3 && mcMat.rows != 4)
                    {
                        errString += "- Die Matrix ist als 3dVektor gekennzeichnet, ist aber keine einspaltige Matrix mit 3 oder 4 Reihen!\r\n";
                    }
                }

                // Validation fails whenever errString holds any text, whether left by isValidName
                // or added by the checks above, and all of it is shown in one box.
                if (errString.Length != 0)
                {
                    MessageBox.Show("Überprüfen Sie Ihre Eingaben! :\r\n\r\n" + errString, "Fehler");
                    validationOk = false;
                }
            }

            return validationOk;
        }

        /*================================================================================*/
        /* 
           +++ fillData(MCMat mcMat)
        */
        private void fillData(MCMat mcMat)
        {
            textBoxName.Text = mcMat.name;
            // IsChecked comes before the sizes because turning the box on, where
            // checkBox3dVector_Checked handles Checked, writes 4 and 1 into the size boxes; the
            // following lines then restore the stored sizes.
            checkBox3dVector.IsChecked = mcMat.is3dVector;
            textBoxRows.Text = mcMat.rows.ToString();
            textBoxColumns.Text = mcMat.columns.ToString();
        }

        /*================================================================================*/
        /* 
           +++ getDataItem()
        */
        private MCMat getDataItem()
        {
            MCMat mcMat = new MCMat();
            // Every non-digit is stripped before conversion: "1,5" becomes 15 and "-3" becomes 3.
            // Text with no digits becomes an empty string, which Convert.ToInt32 rejects with a
            // FormatException, and too many digits throw an OverflowException; both are caught in
            // buttonOk_Click.
            Regex RegExCheck = new Regex("[^0-9]");
            mcMat.name = MCExpression.getPreparedNameString(textBoxName.Text);
            mcMat.rows = Convert.ToInt32(RegExCheck.Replace(textBoxRows.Text, string.Empty), MCOptions.getMainOptionElement().cultureProvider);
            mcMat.columns = Convert.ToInt32(RegExCheck.Replace(textBoxColumns.Text, string.Empty), MCOptions.getMainOptionElement().cultureProvider);
            mcMat.is3dVector = checkBox3dVector.IsChecked.GetValueOrDefault();

            return mcMat;
        }

        /*================================================================================*/
        /* 
           +++ applyData(object sender, RoutedEventArgs e)
        */
        private bool applyData(object sender, RoutedEventArgs e)
        {
            MCMat tmpMatItem = getDataItem();

            if (validationCheck(tmpMatItem))
            {
                MCMat newMatItem = new MCMat(tmpMatItem.name, tmpMatItem.rows,
                                                            tmpMatItem.columns, tmpMatItem.is3dVector);
                // The new item carries the entered name, size and flag and goes through
                // MCMat.emptyFill before it becomes either the source for the stored matrix or the
                // new list entry.
                MCMat.emptyFill(newMatItem);
                MCMat orgMatItem = pOrgMatList.Find(x => string.Compare(x.name, tmpMatItem.name) == 0);
                if (orgMatItem != null)
                {
                    // With a stored matrix of that name, the list keeps its existing element: the
                    // new item first takes shared data from it and is then copied onto it, so no
                    // second entry of that name is added.
                    newMatItem.getSharedDataFrom(orgMatItem);
                    newMatItem.copyTo(orgMatItem);
                }
                else
                {
                    pOrgMatList.Add(newMatItem);
                }

                // OrgScalarList
                pOrgScalarList.Remove(new MCScalar(newMatItem.name, MCScalar.MCScalarType.INTERMEDIATE,
                                                                    MCScalar.MCScalarValueType.REAL));
                // OrgFctList
                pOrgFctList.Remove(new MCFct(newMatItem.name));

                // Scalar and function entries that Equal a new item of this name were removed
                // above, the first match in each list; returning true lets buttonOk_Click close
                // the dialog.
                return true;
            }

            return false;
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
        private void buttonOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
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
         }

         /*================================================================================*/
         /* 
            +++ checkBox3dVector_Checked Event
         */
         private void checkBox3dVector_Checked(object sender, RoutedEventArgs e)
         {
             // Presets 4 rows and 1 column, one of the two shapes validationCheck accepts for a 3d
             // vector.
             textBoxRows.Text = ((int)4).ToString();
             textBoxColumns.Text = ((int)1).ToString();
         }

         /*================================================================================*/
         /* 
            +++
         */
         private void Window_KeyDown(object sender, KeyEventArgs e)
         {
             if (e.Key == Key.F1)                                                        // Help F1
             {
                 System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm",
                                                          System.Windows.Forms.HelpNavigator.KeywordIndex,
                                                          "Matrizen definieren");
                 return;
             }
             // This handler reacts only to F1 and Escape; Enter does not trigger OK here.
             if (e.Key == Key.Escape)                                                    // Cancel ESC
             {
                 buttonCancel_Click(sender, null);
                 return;
             }
         }
    }
}
