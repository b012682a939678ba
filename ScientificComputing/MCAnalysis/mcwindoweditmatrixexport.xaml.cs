/*
 * Lets the user pick a matrix and write it to a tab-separated text file, either as symbols or as
 * values, with German or English number punctuation. The constructor copies the caller's scalar,
 * matrix and function lists into local lists. The combo box, the double-click editor and the
 * export all work on these copies. Selecting a name stores the matching local matrix in mcMatA,
 * which the view and save buttons use. OK replaces the contents of the caller's lists with the
 * local copies and Cancel discards them, so edits made here reach the caller only through OK.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    public partial class MCWindowEditMatrixExport : Window
    {
        /// <summary>
        /// Caller's lists: used at construction and on OK, and the view window also receives the
        /// original scalar and function lists.
        /// </summary>
        List<MCScalar> pOrgScalarList;
        List<MCMat> pOrgMatList;
        List<MCFct> pOrgFctList;
        /// <summary>
        /// Working copies made with getCopy, so edits in the matrix editor leave the caller's
        /// objects untouched until OK.
        /// </summary>
        List<MCScalar> localScalarList;
        List<MCMat> localMatList;
        List<MCFct> localFctList;
        /// <summary>
        /// Matrix currently chosen in the combo box, or null when none is chosen; the view and save
        /// buttons do nothing while it is null.
        /// </summary>
        MCMat mcMatA;
        public MCWindowEditMatrixExport(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            this.InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            this.pOrgFctList = pOFL;
            this.pOrgMatList = pOML;
            this.pOrgScalarList = pOSL;

            // create local lists:
            // after editing dlg-checks are done AND user presses ok - re-copy local-list items back to the original ones

            this.localScalarList = new System.Collections.Generic.List<MCScalar>();
            this.localMatList = new System.Collections.Generic.List<MCMat>();
            this.localFctList = new System.Collections.Generic.List<MCFct>();

            this.mcMatA = null;

            if (this.pOrgScalarList != null)
            {
                foreach (MCScalar mcS in pOrgScalarList)
                {
                    this.localScalarList.Add(mcS.getCopy());
                }//foreach
            }//if pOrgScalarList

            if (this.pOrgMatList != null)
            {
                foreach (MCMat mcM in pOrgMatList)
                {
                    this.localMatList.Add(mcM.getCopy());
                }//foreach
            }//if pOrgMatList

            if (this.pOrgFctList != null)
            {
                foreach (MCFct mcF in pOrgFctList)
                {
                    this.localFctList.Add(mcF.getCopy());
                }//foreach
            }//if pOrgFctList

            // Default export options are symbols and German format.
            this.radioButtonSymbol.IsChecked = true;
            this.radioButtonGerman.IsChecked = true;
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            // std-error-messages:

            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }//showStdExceptionMessage

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // update new combo-box-entries - this window might have been opened with given existing matrices...:

                this.updateComboBoxMatrix();

                // Selects the first listed matrix, which sets mcMatA through SelectionChanged.
                this.comboBoxMatrix.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "");
            }//catch
        }//Window_Loaded
        private void updateComboBoxMatrix()
        {
            // Remembers the selected name so the list can be rebuilt after an edit and the same
            // matrix picked again by name.
            string savedSelectedItem = this.comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;

            // fill combo-box with matrizes:

            this.comboBoxMatrix.Items.Clear();

            foreach (MCMat tMat in this.localMatList)
            {
                this.comboBoxMatrix.Items.Add(tMat.name);
            }//foreach

            // The selection is restored by string value, so a name that was renamed or removed in
            // the editor is no longer among the items.
            this.comboBoxMatrix.SelectedItem = savedSelectedItem;
        }//updateComboBoxMatrix

        private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // open window to edit selected list-element:

            try
            {
                string itemName = this.comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;

                // The editor receives the local lists and the selected name, so it works on the
                // copies; when nothing is selected it receives an empty name.
                MCWindowDefMatrix widm = new MCWindowDefMatrix(this.localScalarList, this.localMatList, this.localFctList, itemName);
                if (widm.ShowDialog() == true)
                {
                    // ok-button pressed: update matrix combo-box
                    this.updateComboBoxMatrix();
                }//if
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "");
            }//catch
        }//comboBoxMatrix_MouseDoubleClick

        private void comboBoxMatrix_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // remember selected item in combo-box;

            try
            {
                // Clearing the items raises this event with no selection, and returning early
                // leaves mcMatA null.
                if (this.comboBoxMatrix.SelectedItem == null) { this.mcMatA = null; return; }

                string name = this.comboBoxMatrix.SelectedItem.ToString();
                // Looks up the matrix by exact name in the local list; if nothing matches, mcMatA
                // becomes null.
                this.mcMatA = this.localMatList.Find(x => string.Compare(x.name, name) == 0);
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "");
            }//catch
        }//comboBoxMatrix_SelectionChanged

        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.mcMatA != null)
                {
                    MCWindowDefMatrixData widmd = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, this.mcMatA);
                    _ = widmd.ShowDialog();

                    widmd.Dispose();
                }//if

            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "");
            }//catch
        }//buttonViewMatrix_Click

        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            // nothing to export without a selected matrix:
            if (this.mcMatA == null)
            {
                return;
            }//if

            Cursor savedCursor = this.Cursor;
            // Wait cursor for the export; every exit path below restores the saved cursor,
            // including a cancelled file dialog.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            MCOptions mcOptions = MCOptions.getMainOptionElement();

            SaveFileDialog saveFileDialog1 = new SaveFileDialog
            {
                Filter = "Text-Dateien|*.txt"
            };

            if (saveFileDialog1.ShowDialog() == true)
            {
                try
                {
                    // export matrix to selected file...:
                    using (StreamWriter sw = File.CreateText(saveFileDialog1.FileName))
                    {

                    string streamLine;

                    // Writes one text line per matrix row, with cells joined by tabs and none
                    // after the last cell; a 2 by 3 matrix gives two lines of three tab-separated
                    // cells.
                    for (int i = 0; i < this.mcMatA.rows; i++)
                    {
                        streamLine = "";

                        // The Symbol radio button picks the form of each cell: checked writes the
                        // symbolic entry, unchecked writes its value, both at display precision.
                        for (int j = 0; j < this.mcMatA.columns; j++)
                        {
                            // scalar-value:
                            streamLine += this.mcMatA.m[i, j].getValueAsReadableString(MCOptions.MCPrecision.DISPLAY, this.radioButtonSymbol.IsChecked == true);

                            if (j < (this.mcMatA.columns - 1))
                            {
                                streamLine += "\t";
                            }//if
                        }//for

                        // For German, each line's commas become semicolons first and only then do
                        // dots become commas, so "1.5,2" becomes "1,5;2". In the opposite order
                        // the new decimal commas would also turn into semicolons.
                        if (this.radioButtonGerman.IsChecked == true)
                        {
                            // convert "," to ";" and "." to "," (German style):
                            streamLine = streamLine.Replace(',', ';').Replace('.', ',');
                        }//if

                        sw.WriteLine(streamLine);
                    }//for

                    // Closing flushes the written lines to the file.
                    sw.Close();
                    }//using

                }
                catch (Exception exc)
                {
                    // show Exception-Message:
                    this.Cursor = savedCursor;

                    // Failures in opening or writing the file are reported, and the method then
                    // returns with the cursor already restored.
                    this.showStdExceptionMessage(exc);

                    return;
                }//catch

            }//if

            this.Cursor = savedCursor;
        }//buttonSave_click

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // on cancel:
            // clear local lists and close window

            try
            {
                // Cancel drops the copies, so the caller's lists keep the state they had before
                // the dialog.
                this.mcMatA = null;
                this.localScalarList.Clear();
                this.localMatList.Clear();
                this.localFctList.Clear();

                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "");
            }//catch
        }//buttonCancel_Click

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // on OK/Save exit dlg:
            // after editing dlg-checks are done AND user presses ok - re-copy local-list items back to the original ones

            try
            {
                // The originals are emptied and refilled in place, so any reference the caller
                // holds to these lists sees the new contents. The objects they now hold are the
                // local copies, not the earlier instances.
                this.pOrgScalarList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgFctList.Clear();

                foreach (MCScalar mcS in this.localScalarList)
                {
                    pOrgScalarList.Add(mcS);
                }//foreach

                foreach (MCMat mcM in this.localMatList)
                {
                    this.pOrgMatList.Add(mcM);
                }//foreach

                foreach (MCFct mcF in this.localFctList)
                {
                    this.pOrgFctList.Add(mcF);
                }//foreach

                // Clearing the local lists afterwards removes only their references; the objects
                // stay in the caller's lists.
                this.localScalarList.Clear();
                this.localMatList.Clear();
                this.localFctList.Clear();

                this.DialogResult = true;
                this.mcMatA = null;
                this.Close();

            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "");
            }//catch
        }//buttonOk_Click

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Export Matrizen");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape takes the cancel path and discards all edits.
                this.buttonCancel_Click(sender, null);
            }//if
        }//Window_KeyDown
    }//MCWindowEditMatrixExport
}//MCAnalysis
