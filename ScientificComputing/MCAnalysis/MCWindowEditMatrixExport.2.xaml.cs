/*
 * Lets the user pick one matrix from working copies of the caller's scalar, matrix and function
 * lists, view or edit it, and write it to a text file with one line per matrix row and
 * tab-separated cells. The constructor copies the three lists, and the editor and viewer
 * sub-dialogs receive only these copies. OK moves the copies into the caller's lists, while Cancel
 * or Escape drops them. The selected matrix is held in mcMatA: the combo box selection handler
 * sets it, and the view and save buttons read it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace MCAnalysis
{
    // ##################################################### ##
    // Window zum Export einer Matrix in eine Textdatei
    // ##################################################### ##
    public partial class MCWindowEditMatrixExport : Window
    {
        //das sind strukturen über die Funktion definiert werden (Sind in der Hauptklasse als Original definiert).
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        //das sind strukturen über die Funktion definiert werden, sind ersteinmal nur Kopien da die ÄNderungen 
        //nur dann angenommen werden wenn alles ok ist
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;

        /// <summary>
        /// Refers to an element of localMatList found by name, not a separate copy. It stays null
        /// until a selection is made, and viewing and saving do nothing while it is null.
        /// </summary>
        private MCMat mcMatA; //Angezeigte Matrix

        // #######################################################

        public MCWindowEditMatrixExport(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            InitializeComponent();
            Uri myIconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            Icon = System.Windows.Media.Imaging.BitmapFrame.Create(myIconUri);

            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();

            mcMatA = null;

            //Alles kopieren
            if (this.pOrgScalarList != null) //Wenn es keine Skalare gibt
            {
                // A null caller list leaves its local list empty. Each element is added through
                // getCopy.
                foreach (MCScalar s in this.pOrgScalarList)
                {
                    this.localScalarList.Add(s.getCopy());
                }
            }

            if (this.pOrgMatList != null) //Wenn es keine Matrizen gibt
            {
                foreach (MCMat m in this.pOrgMatList)
                {
                    this.localMatList.Add(m.getCopy());
                }
            }
            if (this.pOrgFctList != null) //Wenn es keine Funktionen gibt
            {
                foreach (MCFct f in this.pOrgFctList)
                {
                    this.localFctList.Add(f.getCopy());
                }
            }

            // Both radio buttons are read again in buttonSave_Click, the symbol flag for every
            // cell and the German flag for every row.
            radioButtonSymbol.IsChecked = true;
            radioButtonGerman.IsChecked = true;

        }
        // ############################################################
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }
        // ############################################################
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The box is filled before index 0 is chosen. Setting SelectedIndex raises
                // comboBoxMatrix_SelectionChanged, which sets mcMatA to the first matrix.
                updateComboBoxMatrix();
                comboBoxMatrix.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        // ############################################################
        private void updateComboBoxMatrix()
        {
            // The current name is read before Items.Clear so it can be reselected afterwards. If
            // that name is no longer listed, nothing is selected, the selection handler returns on
            // null, and mcMatA keeps the matrix it referred to.
            string name = comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;  // wegen Warning

            comboBoxMatrix.Items.Clear();
            foreach (MCMat m in localMatList) //Matrizen
            {
                comboBoxMatrix.Items.Add(m.name);
            }

            comboBoxMatrix.SelectedItem = name;
        }
        // ############################################################
        private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string name = comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;  // wegen Warning

                // The editor gets the working lists and the selected name. After OK the box is
                // refilled from localMatList, so it lists the names as the editor left them.
                MCWindowDefMatrix mcEditMatrix = new MCWindowDefMatrix(this.localScalarList, this.localMatList, this.localFctList, name);
                if (mcEditMatrix.ShowDialog() == true)
                {
                    updateComboBoxMatrix();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        // ############################################################
        private void comboBoxMatrix_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxMatrix.SelectedItem == null)
                    return;

                string s = comboBoxMatrix.SelectedItem.ToString()!;

                // string.Compare here is case-sensitive. With duplicate names Find returns the
                // first match.
                mcMatA = localMatList.Find(x => string.Compare(x.name, s) == 0);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (mcMatA != null)
                {
                    MCWindowDefMatrixData mcViewMatrix = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, mcMatA);
                    mcViewMatrix.ShowDialog();
                    mcViewMatrix.Dispose();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        // ############################################################
        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            // Without a selected matrix the button does nothing, and no file dialog opens.
            if (mcMatA == null)
                return;

            Cursor currentCursor = this.Cursor;
            // The wait cursor is set before the file dialog and restored on every path: in the
            // catch after an error, otherwise at the end, including when the dialog is cancelled.
            this.Cursor = Cursors.Wait;


            string name = string.Empty;

            MCOptions.MCMainOption optMain = MCOptions.getMainOptionElement();
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Text-Dateien|*.txt";
            bool cont = dlg.ShowDialog() == true;

            if (cont == true)
            {
                // Datei speichern
                try
                {
                    name = dlg.FileName;
                    // File.CreateText overwrites an existing file. The using declaration disposes
                    // the writer when the try block ends.
                    using var fs = File.CreateText(name);

                    //Datei beginnt!
                    string sZeile;
                    for (int r = 0; r < this.mcMatA.rows; r++) //für jede Zeile
                    {
                        sZeile = string.Empty;
                        //Für jede Zeile = für jede Spalte
                        for (int c = 0; c < this.mcMatA.columns; c++)
                        {
                            // Each cell is written at display precision, with the symbol radio
                            // button as the flag. Tabs go only between cells, so a 2x3 matrix
                            // gives 2 lines, each with 3 values and 2 tabs.
                            sZeile += this.mcMatA.m[r, c].getValueAsReadableString(MCOptions.MCPrecision.DISPLAY, radioButtonSymbol.IsChecked == true);
                            if (c < this.mcMatA.columns - 1)
                                sZeile += '\t'; //Tabulator
                        }

                        if (radioButtonGerman.IsChecked == true) //deutsches CSV-Format
                        {
                            // Order matters: commas become semicolons first, then points become
                            // decimal commas. Reversed, the new decimal commas would also turn
                            // into semicolons. Example: "1.5,2" becomes "1,5;2", the reverse of
                            // the mapping the import dialog applies.
                            sZeile = sZeile.Replace(',', ';');  //Wechsel erst wenn wirklich gebraucht (sonst ist Modell hin)
                            sZeile = sZeile.Replace('.', ',');  //dto.
                        }
                        fs.WriteLine(sZeile);
                    }

                    fs.Close();
                }
                catch (Exception exc)
                {
                    // The cursor is restored before the message and the method returns at once, so
                    // the final restore below is not reached on this path.
                    this.Cursor = currentCursor;

                    showStdExceptionMessage(exc);
                    //Fehlermeldung: Datei konnte nicht geöffnet werden! Dann Abbruch!
                    return;
                }

            }

            this.Cursor = currentCursor;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // DialogResult is not set here, so ShowDialog returns false and the caller's lists
                // keep their content.
                mcMatA = null;

                //löschen aller Kopien
                this.localScalarList.Clear();
                this.localMatList.Clear();
                this.localFctList.Clear();

                this.Close();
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
                //überschreiben der Originaldaten (DELETE!)
                pOrgScalarList.Clear();
                // The caller's list objects are cleared and refilled in place rather than
                // replaced, so any other holder of these references sees the new content.
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                //Kopie
                foreach (MCScalar s in this.localScalarList)
                {
                    this.pOrgScalarList.Add(s);
                }

                foreach (MCMat m in this.localMatList)
                {
                    this.pOrgMatList.Add(m);
                }
                foreach (MCFct f in this.localFctList)
                {
                    this.pOrgFctList.Add(f);
                }

                //löschen aller Kopien
                this.localScalarList.Clear();
                // The working lists are emptied after the transfer, so the items handed over are
                // held only by the caller's lists.
                this.localMatList.Clear();
                this.localFctList.Clear();

                this.DialogResult = true;
                mcMatA = null;

                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        // #######################################################

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //F1 der Help-Key > Hilfe.
            if (e.Key == System.Windows.Input.Key.F1)
            {
                // F1 opens the help file at the keyword index entry "Export Matrizen".
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Export Matrizen");
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Escape goes through the Cancel handler, so it also drops the working copies and
                // closes the window. That handler does not read its event args, so null is passed.
                buttonCancel_Click(sender, null);
            }
        }


    }
}
