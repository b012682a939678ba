/*
 * Edits named data series on private copies of the model's scalars, matrices, functions and
 * datasets, and fills a chosen series by sweeping one scalar from a lower to an upper bound in
 * linear or logarithmic steps. getDataItem reads the form into a dataset, validationCheck tests it
 * and buttonSet_Click stores it, while fillData writes a stored dataset back into the form
 * whenever the selection changes. buttonAction_Click starts actionWorker on a task, which
 * evaluates the active columns at every step, reports progress through the dispatcher and hands
 * its end reason to showActionWorkerResult. Results can be viewed, saved as tab-separated text or
 * dragged out, and a dropped file can add a dataset. Apply copies the local lists into the model,
 * OK hands them over and Cancel discards them, and every data handler first calls
 * questionForCancellation and stops when it returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;


namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowEditDatasetExport.xaml
    /// </summary>

    public partial class MCWindowEditDatasetExport : Window
    {

        /// <summary>
        /// References to the model's own lists; in this class only buttonApply_Click and
        /// buttonOk_Click write to them.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working copies made in the constructor; editing, the definition dialogs and the
        /// calculation all act on these, so the model is untouched until Apply or OK.
        /// </summary>
        private List<MCScalar> localScalarList;
        private List<MCMat> localMatList;
        private List<MCFct> localFctList;
        private List<MCDataset> pOrgDatasetList;
        private List<MCDataset> localDatasetList;

        /// <summary>
        /// Set by Apply and by an accepted drop; Cancel and window closing turn it into a true
        /// DialogResult, so the caller gets true even when the dialog is left through Cancel or the
        /// title bar.
        /// </summary>
        private bool dialogDataChanged;

        private SaveFileDialog saveFileDialog1;
        /// <summary>
        /// Cursor from construction time, restored by dialogIsEnabled(true) after the wait cursor
        /// of a run.
        /// </summary>
        Cursor orgCursor;

        /// <summary>
        /// Column 0 is the swept abscissa and columns 1 to 4 hold the evaluated values;
        /// actionWorker rejects a dataset whose column array has any other length.
        /// </summary>
        private const int Const_nrOfColumns = 5;
        /// <summary>
        /// Allowed step range, checked by both validation methods; the minimum of 1 also keeps the
        /// step count, which divides the bound span in actionWorker, away from zero.
        /// </summary>
        private const int Const_minSteps = 1;
        private const int Const_maxSteps = 1000;
        /// <summary>
        /// Progress shown after a dataset is loaded or stored; 0 is used at construction and after
        /// a run ends, so the two states look different.
        /// </summary>
        private const double Const_ProgressBarStandbyValue = 1.0;
        /// <summary>
        /// Lowest value during a run: buttonAction_Click starts the bar here and actionWorker never
        /// reports less, even at step 0.
        /// </summary>
        private const double Const_ProgressBarMinValue = 1.0;

        /// <summary>
        /// Task of the latest calculation, null before the first one; questionForCancellation is
        /// handed this task.
        /// </summary>
        private Task actionWorker_Task;




        /// <summary>
        /// Keeps the model's lists by reference and fills the local lists with getCopy results,
        /// skipping any model list that is null; the form starts with a sweep from -3.142 to 3.142
        /// in 50 steps until a stored dataset is loaded.
        /// </summary>
        public MCWindowEditDatasetExport(MCAnaModel mcAna)
        {
            InitializeComponent();
            // Loads the window icon from the application's resources through a pack URI.
            var uri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(uri);
            this.actionWorker_Task = null;
            this.orgCursor = this.Cursor;
            this.pOrgMatList = mcAna.mcMatList;
            this.pOrgScalarList = mcAna.mcScalarList;
            this.pOrgFctList = mcAna.mcFctList;
            this.pOrgDatasetList = mcAna.mcDatasetList;
            this.dialogDataChanged = false;

            localScalarList = new List<MCScalar>();
            localMatList = new List<MCMat>();
            localFctList = new List<MCFct>();

            this.saveFileDialog1 = new SaveFileDialog();

            /// Normale CommonFileDialog Memberdefinitionen
            saveFileDialog1.DefaultExt = "txt";
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.OverwritePrompt = true;
            saveFileDialog1.ValidateNames = true;

            saveFileDialog1.Filter = "Textdateien (*.txt)|*.txt|Alle Dateien (*.*)|*.*";
            saveFileDialog1.Title = "Datenreihe speichern";

            textBoxCol0From.Text = MCExpression.getValueString(-3.142, null);
            textBoxCol0To.Text = MCExpression.getValueString(3.142, null);
            textBoxCol0Steps.Text = (50).ToString();
            buttonDragAndDrop.Content = "Drag&Drop Pad";

            localDatasetList = new List<MCDataset>();
            if(pOrgDatasetList != null)
                foreach (MCDataset d in pOrgDatasetList)
                    localDatasetList.Add(d.getCopy());
            if (pOrgScalarList != null)
                foreach (MCScalar d in pOrgScalarList)
                    localScalarList.Add(d.getCopy());
            if (pOrgMatList != null)
                foreach (MCMat d in pOrgMatList)
                    localMatList.Add(d.getCopy());
            if (pOrgFctList != null)
                foreach (MCFct d in pOrgFctList)
                    localFctList.Add(d.getCopy());

            // Starts at 0, the same state shown after a finished run.
            updateProgressBarValue(0);
        }



        /// <summary>
        /// Routes every caught exception of this dialog to the shared message helper with an
        /// optional leading text.
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst="")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }





        /// <summary>
        /// Fills the selection lists and selects the first dataset, whose SelectionChanged handler
        /// then loads it into the form.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                updateComboBoxen();

                comboBoxDatasetName.SelectedIndex = 0;

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        /// <summary>
        /// Rebuilds all six combo boxes from the local lists while keeping the names selected in
        /// the column boxes. Column 1 lists scalars only; columns 2 to 5 list the non-abstract
        /// functions first and then the scalars, so a name used by both a function and a scalar
        /// appears twice.
        /// </summary>
        private void updateComboBoxen()
        {
            // Selections are kept as strings because clearing the items drops them; a saved name
            // can only be selected again if the rebuilt list still contains it.
            string origCb0 = comboBoxCol0Scalar.SelectedItem?.ToString() ?? string.Empty;
            string origCb1 = comboBoxCol1ScalarFct.SelectedItem?.ToString() ?? string.Empty;
            string origCb2 = comboBoxCol2ScalarFct.SelectedItem?.ToString() ?? string.Empty;
            string origCb3 = comboBoxCol3ScalarFct.SelectedItem?.ToString() ?? string.Empty;
            string origCb4 = comboBoxCol4ScalarFct.SelectedItem?.ToString() ?? string.Empty;
 
            comboBoxCol0Scalar.Items.Clear();
            comboBoxCol1ScalarFct.Items.Clear();
            comboBoxCol2ScalarFct.Items.Clear();
            comboBoxCol3ScalarFct.Items.Clear();
            comboBoxCol4ScalarFct.Items.Clear();

            foreach (MCScalar item in this.localScalarList)
                comboBoxCol0Scalar.Items.Add(item.name);

            foreach (MCFct item in this.localFctList)
                if( item.mcFctAbstract != MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    comboBoxCol1ScalarFct.Items.Add(item.name);
                    comboBoxCol2ScalarFct.Items.Add(item.name);
                    comboBoxCol3ScalarFct.Items.Add(item.name);
                    comboBoxCol4ScalarFct.Items.Add(item.name);
                }

            foreach (MCScalar item in this.localScalarList)
            {
                comboBoxCol1ScalarFct.Items.Add(item.name);
                comboBoxCol2ScalarFct.Items.Add(item.name);
                comboBoxCol3ScalarFct.Items.Add(item.name);
                comboBoxCol4ScalarFct.Items.Add(item.name);
            }

            // The dataset box is rebuilt without restoring its selection; clearing it raises
            // SelectionChanged with no item, which hides the result button, so callers select a
            // dataset again afterwards.
            comboBoxDatasetName.Items.Clear();
            foreach (MCDataset item in this.localDatasetList)
                comboBoxDatasetName.Items.Add(item.name);

            comboBoxCol0Scalar.SelectedItem = origCb0;
            comboBoxCol1ScalarFct.SelectedItem = origCb1;
            comboBoxCol2ScalarFct.SelectedItem = origCb2;
            comboBoxCol3ScalarFct.SelectedItem = origCb3;
            comboBoxCol4ScalarFct.SelectedItem = origCb4;
        }




        /// <summary>
        /// Double-clicking a column box opens the definition dialog for the selected name, working
        /// on the local lists. A name found among the scalars opens the scalar dialog and one found
        /// among the functions opens the function dialog; with nothing selected, column 1 opens a
        /// new scalar and the other columns a new function. Scalars are tested first, so a name
        /// used by both opens the scalar dialog.
        /// </summary>
        private void comboBoxes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                string name = ((sender as ComboBox).SelectedItem as string) ?? string.Empty;
                Window dlg = null;


                if ((name.Length == 0 && sender == comboBoxCol0Scalar) || localScalarList.Find(x => string.Compare(x.name, name) == 0) != null)
                {
                    dlg = new MCWindowDefScalar(localScalarList, localMatList, localFctList, name);
                }
                else if ((name.Length == 0 && sender != comboBoxCol0Scalar) || localFctList.Find(x => string.Compare(x.name, name) == 0) != null)
                {
                    dlg = new MCWindowDefFct(localScalarList, localMatList, localFctList, name);
                }

                // Only a confirmed dialog refreshes the boxes, because it may have added or
                // renamed entries in the local lists.
                if(dlg != null)
                    if (dlg.ShowDialog() == true)
                        updateComboBoxen();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }





        /// <summary>
        /// Public because actionWorker calls it through the dispatcher with values from 1 to 100.
        /// </summary>
        public void updateProgressBarValue(double z)
        {
            progressBarCalculation.Value = z;
        }







        /// <summary>
        /// Writes a stored dataset into the form: sweep scalar, bounds, step count, scale and, for
        /// columns 2 to 5, the name, active flag and real or imaginary choice. A dataset without a
        /// column array leaves the form unchanged. Names are selected as strings, so they must
        /// match entries placed by updateComboBoxen.
        /// </summary>
        private void fillData( MCDataset mcDataset)
        {
            if (mcDataset.column == null)
                return;

            var controlPrec = MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY);

            comboBoxCol0Scalar.SelectedItem = mcDataset.column[0].fctOrScalarName;
            textBoxCol0From.Text = MCExpression.getValueString(mcDataset.x_min, null);
            textBoxCol0To.Text = MCExpression.getValueString(mcDataset.x_max, null);
            textBoxCol0Steps.Text = mcDataset.steps.ToString();

            if( mcDataset.scaleType == MCDataset.MCDatasetScaleType.LINEAR )
                radioButtonLinear.IsChecked = true;
            else
                radioButtonLog.IsChecked = true;

            comboBoxCol1ScalarFct.SelectedItem = mcDataset.column[1].fctOrScalarName;
            comboBoxCol2ScalarFct.SelectedItem = mcDataset.column[2].fctOrScalarName;
            comboBoxCol3ScalarFct.SelectedItem = mcDataset.column[3].fctOrScalarName;
            comboBoxCol4ScalarFct.SelectedItem = mcDataset.column[4].fctOrScalarName;

            checkBoxCol1Active.IsChecked = mcDataset.column[1].active;
            checkBoxCol2Active.IsChecked = mcDataset.column[2].active;
            checkBoxCol3Active.IsChecked = mcDataset.column[3].active;
            checkBoxCol4Active.IsChecked = mcDataset.column[4].active;

            if (mcDataset.column[1].reOrImType == MCDatasetColumn.MCDataColReOrImType.IMAGINARY)
                radioButtonCol1Im.IsChecked = true;
            else
                radioButtonCol1Re.IsChecked = true;

            if (mcDataset.column[2].reOrImType == MCDatasetColumn.MCDataColReOrImType.IMAGINARY)
                radioButtonCol2Im.IsChecked = true;
            else
                radioButtonCol2Re.IsChecked = true;

            if (mcDataset.column[3].reOrImType == MCDatasetColumn.MCDataColReOrImType.IMAGINARY)
                radioButtonCol3Im.IsChecked = true;
            else
                radioButtonCol3Re.IsChecked = true;

            if (mcDataset.column[4].reOrImType == MCDatasetColumn.MCDataColReOrImType.IMAGINARY)
                radioButtonCol4Im.IsChecked = true;
            else
                radioButtonCol4Re.IsChecked = true;

            // Marks the form as showing a stored dataset rather than a finished run.
            updateProgressBarValue(MCWindowEditDatasetExport.Const_ProgressBarStandbyValue);
        }



        /// <summary>
        /// Reads the whole form into a new dataset and returns false if any of the three number
        /// fields cannot be parsed. The dataset is filled in either case, and its name is the
        /// selected entry, or empty when none is selected.
        /// </summary>
        private bool getDataItem( out MCDataset cp)
        {
            double d;
            bool ok = true;

            cp = new MCDataset();
            cp.name = (comboBoxDatasetName.SelectedItem == null) ? string.Empty : comboBoxDatasetName.SelectedItem.ToString();
            if (!MCExpression.getDoubleFromString(textBoxCol0From.Text, out cp.x_min))
                ok = false;
            if (!MCExpression.getDoubleFromString(textBoxCol0To.Text, out cp.x_max))
                ok = false;
            if (!MCExpression.getDoubleFromString(textBoxCol0Steps.Text, out d))
                ok = false;
            // The step text is parsed as a double and truncated, so 12.7 becomes 12 steps.
            cp.steps = (int)d;

            // Skalierungsart:
            cp.scaleType = (radioButtonLinear.IsChecked == true) ? MCDataset.MCDatasetScaleType.LINEAR : MCDataset.MCDatasetScaleType.LOG;


            // Spalte 1 ist die X-Achse
            cp.column[0].active = true;
            // The abscissa column is always active and real; actionWorker requires its name to
            // resolve to a scalar.
            cp.column[0].fctOrScalarName = (comboBoxCol0Scalar.SelectedItem != null) ? comboBoxCol0Scalar.SelectedItem.ToString(): string.Empty;
            cp.column[0].reOrImType = MCDatasetColumn.MCDataColReOrImType.REAL;

            // Spalte 2 - 5 :
            cp.column[1].active = checkBoxCol1Active.IsChecked == true;
            // Im is chosen whenever Re is not checked.
            cp.column[1].fctOrScalarName = (comboBoxCol1ScalarFct.SelectedItem != null) ? comboBoxCol1ScalarFct.SelectedItem.ToString() : string.Empty;
            cp.column[1].reOrImType = (radioButtonCol1Re.IsChecked == true) ? MCDatasetColumn.MCDataColReOrImType.REAL : MCDatasetColumn.MCDataColReOrImType.IMAGINARY;

            cp.column[2].active = checkBoxCol2Active.IsChecked == true;
            cp.column[2].fctOrScalarName = (comboBoxCol2ScalarFct.SelectedItem != null) ? comboBoxCol2ScalarFct.SelectedItem.ToString() : string.Empty;
            cp.column[2].reOrImType = (radioButtonCol2Re.IsChecked == true) ? MCDatasetColumn.MCDataColReOrImType.REAL : MCDatasetColumn.MCDataColReOrImType.IMAGINARY;

            cp.column[3].active = checkBoxCol3Active.IsChecked == true;
            cp.column[3].fctOrScalarName = (comboBoxCol3ScalarFct.SelectedItem != null) ? comboBoxCol3ScalarFct.SelectedItem.ToString() : string.Empty;
            cp.column[3].reOrImType = (radioButtonCol3Re.IsChecked == true) ? MCDatasetColumn.MCDataColReOrImType.REAL : MCDatasetColumn.MCDataColReOrImType.IMAGINARY;

            cp.column[4].active = checkBoxCol4Active.IsChecked == true;
            cp.column[4].fctOrScalarName = (comboBoxCol4ScalarFct.SelectedItem != null) ? comboBoxCol4ScalarFct.SelectedItem.ToString() : string.Empty;
            cp.column[4].reOrImType = (radioButtonCol4Re.IsChecked == true) ? MCDatasetColumn.MCDataColReOrImType.REAL : MCDatasetColumn.MCDataColReOrImType.IMAGINARY;

            return ok;
        }



        /// <summary>
        /// Collects every problem as a line in rc_str and returns true only when the name is valid
        /// and no line was added. The bounds must strictly increase and the step count lie within 1
        /// to 1000; each active value column must name exactly one function or scalar, so a name
        /// defined as both is rejected just like an unknown one. Column 1 is not checked here;
        /// actionWorker tests that it resolves to a scalar.
        /// </summary>
        private bool validationCheck(MCDataset mcDataset, out string rc_str)
        {
            rc_str = string.Empty;
            bool retvalue = true;

            // isValidName may append its own reason to rc_str, which the final length test below
            // also sees.
            retvalue = MCDataset.isValidName(mcDataset.name, ref rc_str);

            if( mcDataset.x_min >= mcDataset.x_max )
                rc_str += "- In den Laufgrenzen der Spalte 1 ist die untere Grenze gößer oder gleich der oberen Grenze!\r\n";

            if (mcDataset.steps < Const_minSteps)
                rc_str += "- Die Anzahl der Schritte ist zu klein! - das Minimum ist [" + Const_minSteps + "].\r\n";

            if (mcDataset.steps > Const_maxSteps)
                rc_str += "- Die Anzahl der Schritte ist zu groß !- das Maximum ist [" + Const_maxSteps + "].\r\n";

            if ( mcDataset.scaleType != MCDataset.MCDatasetScaleType.LINEAR && mcDataset.scaleType != MCDataset.MCDatasetScaleType.LOG)
                rc_str += "- Die Skala ist weder linear noch logarithmisch ausgewählt!\r\n";

            for (int n = 1; n < Const_nrOfColumns; n++)
            {
                if (mcDataset.column[n].active)
                {
                    var q_fct = localFctList.Find(x => string.Compare(x.name, mcDataset.column[n].fctOrScalarName) == 0);
                    var q_scalar = localScalarList.Find(x => string.Compare(x.name, mcDataset.column[n].fctOrScalarName) == 0);

                    if ( ( q_fct == null && q_scalar == null) || ( q_fct != null && q_scalar != null) )
                        rc_str += "- In Spalte [" + (n+1) + "] lässt sich für [" + mcDataset.column[n].fctOrScalarName + "] nicht eindeutig eine Funktion oder ein Skalar ermitteln!\r\n";
                    
                    if( !( mcDataset.column[n].reOrImType == MCDatasetColumn.MCDataColReOrImType.REAL || mcDataset.column[n].reOrImType == MCDatasetColumn.MCDataColReOrImType.IMAGINARY) )
                        rc_str += "- In Spalte [" + (n + 1) + "] ist nicht eindeutig zwischen realem oder imaginären Wert unterschieden!\r\n";
                }
            }

            retvalue = retvalue && rc_str.Length == 0;
            return retvalue;
        }



        /// <summary>
        /// Loads the selected dataset into the form and shows the result button only when its
        /// abscissa column already holds computed values, so the button reflects stored results
        /// rather than the form.
        /// </summary>
        private void comboBoxDatasetName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                MCDataset q = null;

                if (comboBoxDatasetName.SelectedItem != null)
                {
                    string name = comboBoxDatasetName.SelectedItem.ToString();
                    q = localDatasetList.Find(x => string.Compare(x.name, name) == 0);

                    if (q != null)
                    {
                        fillData(q);
                    }
                }

                // With no selection or an unknown name q is null, and the button is hidden.
                if (q?.column?[0]?.d_value != null)
                {
                    buttonViewResult.Visibility = Visibility.Visible;
                }
                else
                {
                    buttonViewResult.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }




        /// <summary>
        /// Asks for a new dataset name on the local list and, if the list grew, selects the last
        /// entry while keeping the values that were in the form. The form is read before the
        /// selection changes, because selecting raises SelectionChanged, which may load the
        /// selected dataset's values; fillData(q) then writes the saved form values back. The new
        /// entry keeps its own values until Setzen stores the form under its name.
        /// </summary>
        private void buttonNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                int origCnt = localDatasetList.Count;

                var dlg = new MCWindowEditDatasetName(localDatasetList);
                dlg.ShowDialog();
                if (origCnt != localDatasetList.Count)
                {
                    MCDataset q;
                    getDataItem(out q);
                    comboBoxDatasetName.Items.Clear();
                    foreach (MCDataset m in localDatasetList)
                        comboBoxDatasetName.Items.Add(m.name);

                    comboBoxDatasetName.SelectedIndex = comboBoxDatasetName.Items.Count - 1;
                    fillData(q);
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }



        /// <summary>
        /// Builds a dataset carrying only the displayed name and asks the local list to remove it,
        /// then rebuilds the name box. The same index stays selected when it still exists,
        /// otherwise the last one, which is -1 once the list is empty.
        /// </summary>
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                int index = comboBoxDatasetName.SelectedIndex;
                MCDataset data = new MCDataset(comboBoxDatasetName.Text);
                localDatasetList.Remove(data);
                comboBoxDatasetName.Items.Clear();
                foreach (MCDataset d in localDatasetList)
                    comboBoxDatasetName.Items.Add(d.name);

                if (index < comboBoxDatasetName.Items.Count)
                    comboBoxDatasetName.SelectedIndex = index;
                else
                    comboBoxDatasetName.SelectedIndex = comboBoxDatasetName.Items.Count - 1;

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }



        /// <summary>
        /// Stores the form as a dataset: an existing entry with the same name is overwritten in
        /// place through copyTo, otherwise the dataset is appended. Validation runs only after all
        /// three number fields parsed, so a parse error shows its own message and no validation
        /// text.
        /// </summary>
        private void buttonSet_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                bool rc;
                string rc_str = string.Empty;
                MCDataset data;

                rc = getDataItem(out data);

                if (rc && validationCheck(data, out rc_str))
                {
                    MCDataset q = localDatasetList.Find(x => string.Compare(x.name, data.name) == 0); ;

                    if (q != null)
                        data.copyTo(q);
                    else
                        localDatasetList.Add(data);

                    // Stored settings may no longer match the computed values, so the result
                    // button stays hidden until the next run.
                    buttonViewResult.Visibility = Visibility.Hidden;

                    updateProgressBarValue(MCWindowEditDatasetExport.Const_ProgressBarStandbyValue);
                }
                else
                {
                    if (!rc)
                        MessageBox.Show("Die TextBoxen der Spalte 1 konnte nicht gelesen werden! - also die Werte von \"von\", \"bis\" und/oder der \"Schritte\".", "Fehler!");
                    else if (rc_str.Length > 0)
                        MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + rc_str, "Fehler");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }



        /// <summary>
        /// Locks the dataset and column boxes and shows the wait cursor while a run is active, and
        /// restores both afterwards. Every call resets the shared cancellation source, and
        /// buttonAction_Click calls this before it reads MCTask.cancellationToken, so each run
        /// starts with a fresh token.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            comboBoxDatasetName.IsEnabled = isEn;

            comboBoxCol0Scalar.IsEnabled = isEn;
            comboBoxCol1ScalarFct.IsEnabled = isEn;
            comboBoxCol2ScalarFct.IsEnabled = isEn;
            comboBoxCol3ScalarFct.IsEnabled = isEn;
            comboBoxCol4ScalarFct.IsEnabled = isEn;

            this.Cursor = isEn ? this.orgCursor : System.Windows.Input.Cursors.Wait;
            MCTask.resetCtsAndToken();
        }


        /// <summary>
        /// Every handler that acts on data calls this first and returns when it yields true; it is
        /// handed the current calculation task.
        /// </summary>
        private bool questionForCancellation()
        {
            return MCTask.questionForCancellation(actionWorker_Task, string.Empty);
        }




        /// <summary>
        /// Starts a calculation for the dataset stored under the selected name, not for the values
        /// in the form, so changes must be stored with Setzen first. The worker runs on a task with
        /// the shared cancellation token and reports back through showActionWorkerResult; if
        /// starting fails, the dialog is unlocked again here.
        /// </summary>
        private void buttonAction_Click(object sender, RoutedEventArgs e)
        {
            MCObjPassed objPassed = null;

            try
            {
                if (questionForCancellation())
                    return;

                this.buttonViewResult.Visibility = Visibility.Hidden;

                string name = (comboBoxDatasetName.SelectedItem == null) ? string.Empty : comboBoxDatasetName.SelectedItem.ToString();
             
                objPassed = new MCObjPassed(name);

                // The bar starts at 1, the lowest value a run reports.
                updateProgressBarValue(MCWindowEditDatasetExport.Const_ProgressBarMinValue);
               

                dialogIsEnabled(false);
                actionWorker_Task = Task.Factory.StartNew( 
                () => actionWorker(objPassed),  MCTask.cancellationToken);

            }
            catch (Exception exc)
            {
                dialogIsEnabled(true);
                showStdExceptionMessage(exc);
            }
        }





        /// <summary>
        /// Runs on the UI thread after every worker exit, including the early ones for missing
        /// data: it unlocks the dialog, shows a message for the end reason and resets the bar to 0.
        /// The result button is made visible for every end reason, including runs that ended early.
        /// </summary>
        private void showActionWorkerResult( MCObjPassed objPassed)
        {
            try
            {
                dialogIsEnabled(true);
                var rc = objPassed.rc;
                string msgStr = string.Empty;
                switch (rc)
                {
                    case MCCalculationTaskEndReason.CANCELLED_BY_USER:
                        msgStr = "Berechnung abgebrochen!" + "\n" + "rc = [" + rc + "]";
                        break;

                    case MCCalculationTaskEndReason.END_REACHED:
                        msgStr = "Berechnung der Datenreihe beendet!" + "\n" + "rc = [" + rc + "]";
                        break;

                    case MCCalculationTaskEndReason.ERROR_IN_DATA:
                        msgStr = "Berechnung wegen unvollständigen Daten abgebrochen!" + "\n" + "rc = [" + rc + "]";
                        break;


                    case MCCalculationTaskEndReason.EXCEPTION:
                        // For exceptions the message carries the text collected in the worker
                        // instead of the end code.
                        msgStr = "Exception!" + "\r\n\r\n" + objPassed.excStr;
                        break;

                    default:
                        msgStr = "Berechnung aus unbekanntem Grund beendet!" + "\n" + "rc = [" + rc + "]";
                        break;
                }
                this.buttonViewResult.Visibility = Visibility.Visible;

                if (msgStr.Length > 0)
                    MessageBox.Show(msgStr, "Berechnungshinweis!");

                updateProgressBarValue(0);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }





        /// <summary>
        /// Shared between the UI thread and the worker: the name goes in, and the end reason and
        /// exception text come back. rc starts as UNDEF, which showActionWorkerResult reports as an
        /// unknown reason if the worker never sets it.
        /// </summary>
        private class MCObjPassed
        {
            public string name;
            public MCCalculationTaskEndReason rc;
            public string excStr;

            public MCObjPassed(string n)
            {
                this.name = n;
                rc = MCCalculationTaskEndReason.UNDEF;
                this.excStr = string.Empty;
            }
        }




        /// <summary>
        /// End reasons of a run; UNDEF falls into the default branch of showActionWorkerResult.
        /// </summary>
        private enum MCCalculationTaskEndReason
        {
            END_REACHED = 0,
            CANCELLED_BY_USER,
            EXCEPTION,
            ERROR_IN_DATA,
            UNDEF = 99
        }

        /// <summary>
        /// Delegate types for Dispatcher.Invoke, which runs the target on the UI thread and blocks
        /// the worker until it returns.
        /// </summary>
        private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);
        private delegate void updateProgressBarDelegate(double z);


        /// <summary>
        /// Computes the dataset named in objPassed on a background task. Each column is bound to a
        /// function or scalar by name, then for n from 0 to steps the sweep scalar is set to the
        /// next x and every active value column is evaluated. Progress and the final result reach
        /// the UI thread through the dispatcher, and the sweep scalar's original value is put back
        /// at the end or after an exception.
        /// </summary>
        private void actionWorker(object obj_para)
        {
            MCObjPassed objPassed = (MCObjPassed)obj_para;
            objPassed.rc = MCCalculationTaskEndReason.END_REACHED;
            MCSymTab pST = null;
            MCScalar pScalar0value = null;
            MCScalar pScalarDatasetValue = null;
            MCOptions.getMainOptionElement();
            MCFct[] mFct;
            MCScalar[] mScalar;
            bool[,] isSameFct;
            bool[] isViewed;



            string mcDatasetName = objPassed.name;
            // Found in the local list and filled in place, so the stored entry itself receives the
            // results.
            MCDataset mcDataset = this.localDatasetList.Find(x => string.Compare(x.name, mcDatasetName) == 0);

            // A missing dataset, a column array of the wrong length or a logarithmic scale with a
            // lower bound of zero or below ends the run as ERROR_IN_DATA before any scalar is changed.
            if (mcDataset == null || mcDataset.column == null || mcDataset.column.Length != Const_nrOfColumns
                || (mcDataset.scaleType == MCDataset.MCDatasetScaleType.LOG && !(mcDataset.x_min > 0)))
            {
                objPassed.rc = MCCalculationTaskEndReason.ERROR_IN_DATA;
                this.Dispatcher.Invoke(new showActionWorkerResultDelegate(this.showActionWorkerResult), objPassed);
                return;
            }

            mFct = new MCFct[Const_nrOfColumns];
            mScalar = new MCScalar[Const_nrOfColumns];



            try
            {
                // zu allen Spalten die function oder der scalar mit passendem namen suchen:
                for (int n = 0; n < Const_nrOfColumns; n++)
                {
                    // The abscissa is always resolved, value columns only when active.
                    if (n == 0 || mcDataset.column[n].active)
                    {
                        // An empty name is reported as incomplete data rather than as an
                        // exception.
                        if (mcDataset.column[n].fctOrScalarName.Length == 0)
                        {
                            objPassed.rc = MCCalculationTaskEndReason.ERROR_IN_DATA;
                            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(this.showActionWorkerResult), objPassed);
                            return;
                        }

                        // Functions are searched first, so a name defined both as a function and
                        // as a scalar binds to the function; an unknown name throws and ends as
                        // EXCEPTION.
                        var q_fct = this.localFctList.Find(x => string.Compare(x.name, mcDataset.column[n].fctOrScalarName) == 0);
                        if (q_fct != null)
                        {
                            mFct[n] = q_fct;
                            mScalar[n] = null;
                        }
                        else
                        {
                            var q_scalar = this.localScalarList.Find(x => string.Compare(x.name, mcDataset.column[n].fctOrScalarName) == 0);

                            if (q_scalar != null)
                            {
                                mFct[n] = null;
                                mScalar[n] = q_scalar;
                            }
                            else
                                throw new Exception("In Spalte " + (n + 1) + ": Konnte weder Funktion noch Skalar mit dem angegebenen Namen [" + mcDataset.column[n].fctOrScalarName + "] finden!");
                        }
                    }
                }
                // The abscissa must resolve to a scalar; mScalar[0] stays null when its name
                // matched a function.
                if (mScalar[0] == null)
                    throw new Exception("In Spalte 1: Für die Abszisse wurde kein existierender Skalar ausgewählt (Name: " + mcDataset.column[0].fctOrScalarName + ")! Anscheinend ist es eine Funktion. Es muss aber ein gültiger Skalar sein!");

                // pScalar0value saves the sweep scalar for restoring later, and
                // pScalarDatasetValue carries each step's x under the same name.
                pScalar0value = new MCScalar(mScalar[0]);
                pScalarDatasetValue = new MCScalar(mScalar[0].name, 0, MCScalar.MCScalarType.INTERMEDIATE);


                // matrixmäßige zuordnung, welche Spalte bereits berechnet wurde und in diese die entsprechend andere Spalte kopiert werden kann:
                isSameFct = new bool[Const_nrOfColumns, Const_nrOfColumns];
                // isSameFct[n, k] is true when columns n and k use the same name; a column always
                // matches itself.
                for (int n = 0; n < Const_nrOfColumns; n++)
                    for (int k = 0; k < Const_nrOfColumns; k++)
                        isSameFct[n, k] = (string.Compare(mcDataset.column[n].fctOrScalarName, mcDataset.column[k].fctOrScalarName) == 0);

                // The evaluator is built on the local lists, the same lists whose sweep scalar is
                // overwritten at every step.
                var mcExprEval = new MCExpressionEval(localScalarList, localMatList, localFctList);

                // Prepares the column value arrays; the loop below writes indices 0 to steps, so
                // each array must hold steps + 1 entries.
                mcDataset.initializeColumnValues();

                // Produces steps + 1 rows including both bounds. Linear example: from -3.142 to
                // 3.142 in 50 steps, row 25 gets -3.142 + 25 * 6.284 / 50, which is 0 up to
                // rounding. Logarithmic example: from 1 to 1000 in 3 steps, row 1 gets 10^(0 + 1 *
                // 3 / 3) = 10, giving 1, 10, 100 and 1000.
                for (int n = 0; n <= mcDataset.steps; n++)
                {
                    // x-Wert berechnen:
                    if (mcDataset.scaleType == MCDataset.MCDatasetScaleType.LOG)
                        pScalarDatasetValue.d_value = Math.Pow(10, Math.Log10(mcDataset.x_min) + n * (Math.Log10(mcDataset.x_max) - Math.Log10(mcDataset.x_min)) / mcDataset.steps);
                    else
                        pScalarDatasetValue.d_value = mcDataset.x_min + n * (mcDataset.x_max - mcDataset.x_min) / mcDataset.steps;

                    // in die Sp.1 der Datenreihe schreiben:
                    mcDataset.column[0].d_value[n] = pScalarDatasetValue.d_value;

                    // den Scalar[0] mit dem neuen x-Wert überschreiben:
                    pScalarDatasetValue.copyTo(mScalar[0]);

                    // isViewed marks the columns already filled in this step, so a name used by
                    // several columns is evaluated only once per step.
                    isViewed = new bool[Const_nrOfColumns];
                    for (int k = 0; k < Const_nrOfColumns; k++)
                        isViewed[k] = false;

                    for (int k = 1; k < Const_nrOfColumns; k++)
                    {
                        // Each active column not yet filled causes one evaluation; a function is
                        // evaluated directly, a scalar through its value text at display
                        // precision.
                        if (mcDataset.column[k].active && !isViewed[k])
                        {
                            // Wert an der Stelle Sp.1 = NULL berechnen
                            if (mFct[k] != null)
                                pST = mcExprEval.eval(mFct[k], 0);
                            else if (mScalar[k] != null)
                                pST = mcExprEval.eval(MCExpression.prepareForProcessing(mScalar[k].getStringValue(MCOptions.MCPrecision.DISPLAY)), 0);

                            // Only scalar results fit into a column; any other result kind ends
                            // the run as EXCEPTION, naming the step and the column.
                            if (pST.id != MCSymTab.MCExprId.MCScalar)
                                throw new Exception("Im Berechnungsschritt [" + n + "] ist das Ergebnis in Spalte [" + (k + 1) + "] kein Skalar!");

                            // Copies the one result into column k and every later active column
                            // with the same name, each taking its own real or imaginary part.
                            // Example: columns 2 and 4 both name f, column 2 set to Re and column
                            // 4 to Im; f is evaluated once at column 2 and column 4 receives its
                            // imaginary part.
                            for (int m = k; m < Const_nrOfColumns; m++)
                            { // gleiche Spalten werden in einem Rutsch gesetzt:
                                if (isSameFct[k, m] && mcDataset.column[m].active)
                                {
                                    // isComplex is only set to true here, so a single complex
                                    // value in any step marks the column.
                                    if (pST.mcScalar.valueType == MCScalar.MCScalarValueType.COMPLEX)
                                        mcDataset.column[m].isComplex = true;
                                    if( mcDataset.column[m].reOrImType == MCDatasetColumn.MCDataColReOrImType.REAL )
                                        mcDataset.column[m].d_value[n] = MCScalar.Re(pST.mcScalar);
                                    else
                                        mcDataset.column[m].d_value[n] = MCScalar.Im(pST.mcScalar);
                                    isViewed[m] = true;
                                }
                            }
                        }
                    }

                    // Progress in percent, never below 1: with 50 steps, n = 0 reports 1, n = 25
                    // reports 50 and n = 50 reports 100.
                    double z = Math.Max(MCWindowEditDatasetExport.Const_ProgressBarMinValue, (100.0 * n / mcDataset.steps));
                    this.progressBarCalculation.Dispatcher.Invoke(new updateProgressBarDelegate(this.updateProgressBarValue), z);
                }

                // Puts the saved value back into the sweep scalar so the local scalar list keeps
                // the value it had before the run.
                pScalar0value.copyTo(mScalar[0]);
            }
            catch (Exception exc)
            {
                // pScalar0value is null when the failure came before the sweep scalar was saved,
                // and then nothing has been overwritten yet.
                if (pScalar0value != null)
                    pScalar0value.copyTo(mScalar[0]);

                objPassed.excStr = exc.Message;
                // MCTask.isOperationCanceledException separates a cancelled run from other
                // failures; any other exception keeps its message for the result box.
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? MCCalculationTaskEndReason.CANCELLED_BY_USER : MCCalculationTaskEndReason.EXCEPTION;
            }

            // Reached after success and after a caught exception; the early exits above report for
            // themselves.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegate(this.showActionWorkerResult), objPassed);
        }




        /// <summary>
        /// Checks a dropped dataset with the same rules as validationCheck, except that the result
        /// is fixed before the column checks. Problems with value columns therefore add lines to
        /// rc_str without making the check fail, and buttonDragAndDrop_Drop stores such a dataset
        /// and shows these lines afterwards.
        /// </summary>
        private bool validationCheckForDrop(MCDataset mcDataset, out string rc_str)
        {
            rc_str = string.Empty;
            bool retvalue = true;

            retvalue = MCDataset.isValidName(mcDataset.name, ref rc_str);

            if (mcDataset.x_min >= mcDataset.x_max)
                rc_str += "- In den Laufgrenzen der Spalte 1 ist die untere Grenze gößer oder gleich der oberen Grenze!\r\n";

            if (mcDataset.steps < Const_minSteps)
                rc_str += "- Die Anzahl der Schritte ist zu klein! - das Minimum ist [" + Const_minSteps + "].\r\n";

            if (mcDataset.steps > Const_maxSteps)
                rc_str += "- Die Anzahl der Schritte ist zu groß !- das Maximum ist [" + Const_maxSteps + "].\r\n";

            if (mcDataset.scaleType != MCDataset.MCDatasetScaleType.LINEAR && mcDataset.scaleType != MCDataset.MCDatasetScaleType.LOG)
                rc_str += "- Die Skala ist weder linear noch logarithmisch ausgewählt!\r\n";

            retvalue = retvalue && rc_str.Length == 0;

            for (int n = 1; n < Const_nrOfColumns; n++)
            {
                if (mcDataset.column[n].active)
                {
                    var q_fct = localFctList.Find(x => string.Compare(x.name, mcDataset.column[n].fctOrScalarName) == 0);
                    var q_scalar = localScalarList.Find(x => string.Compare(x.name, mcDataset.column[n].fctOrScalarName) == 0);

                    if ((q_fct == null && q_scalar == null) || (q_fct != null && q_scalar != null))
                        rc_str += "- In Spalte [" + (n + 1) + "] lässt sich für [" + mcDataset.column[n].fctOrScalarName + "] nicht eindeutig eine Funktion oder ein Skalar ermitteln!\r\n";

                    if (!(mcDataset.column[n].reOrImType == MCDatasetColumn.MCDataColReOrImType.REAL || mcDataset.column[n].reOrImType == MCDatasetColumn.MCDataColReOrImType.IMAGINARY))
                        rc_str += "- In Spalte [" + (n + 1) + "] ist nicht eindeutig zwischen realem oder imaginären Wert unterschieden!\r\n";
                }
            }
            return retvalue;
        }




        /// <summary>
        /// Starts dragging the selected dataset inside a model that contains only this dataset. It
        /// is wired to both PreviewMouseDown and MouseDown, and only a press of the left button
        /// starts a drag.
        /// </summary>
        private void buttonDragAndDrop_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton != MouseButton.Left) return;
                if (e.LeftButton != MouseButtonState.Pressed) return;
                if (questionForCancellation())
                    return;

                int mcIndex = this.comboBoxDatasetName.SelectedIndex;

                // The combo box entries mirror localDatasetList, so an index outside the list
                // means there is no usable selection.
                if (mcIndex < 0 || mcIndex >= localDatasetList.Count)
                    return;

                string dsName = this.comboBoxDatasetName.SelectedItem.ToString();
                var dataset = localDatasetList.Find(x => string.Compare(x.name, dsName) == 0);

                if (dataset == null)
                    return;

                // The wrapper model holds the stored dataset object itself, not a copy.
                MCAnaModel mcAna = new MCAnaModel();
                mcAna.mcDatasetList.Add(dataset);

                MainWindow.dragMCAnaModel(sender as Button, mcAna);

                e.Handled = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        /// <summary>
        /// Sets the effect to None first, so an early return or an exception refuses the drop;
        /// otherwise MainWindow.dragOver decides the effect.
        /// </summary>
        private void buttonDragAndDrop_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                e.Effects = DragDropEffects.None;

                if (questionForCancellation())
                {
                    e.Handled = true;
                    return;
                }

                MainWindow.dragOver(this, e);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }



        /// <summary>
        /// Loads the first dropped file as a model and accepts it only when it holds exactly one
        /// dataset. A dataset that passes validationCheckForDrop overwrites the stored entry of the
        /// same name through copyTo or is appended as it is, then the boxes are rebuilt and the
        /// form reloads it. Any validation text is shown afterwards, also when the dataset was
        /// accepted.
        /// </summary>
        private void buttonDragAndDrop_Drop(object sender, DragEventArgs e)
        {
            try
            {
                MCAnaModel mcAna;
                // Only file drops are read; with another data format the cast yields null and the
                // drop is ignored.
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, true);

                if (files != null && files.Length > 0 && MainWindow.dragAndDrop_FileLoad(files[0], out mcAna))
                {
                    if (!mcAna.hasDatasets())
                    {
                        MessageBox.Show("Hierher können nur Datenreihen gezogen werden!", "Hinweis",
                                MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                        return;
                    }
                    if (mcAna.mcDatasetList.Count > 1)
                    {
                        MessageBox.Show("Es kann nur jeweils \"eine\" Datenreihe hierher gezogen werden!", "Hinweis",
                                    MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                        return;
                    }
                    MCDataset dataset = mcAna.mcDatasetList[0];

                    string rc_str;
                    if (validationCheckForDrop(dataset, out rc_str))
                    {
                        MCDataset q = localDatasetList.Find(x => string.Compare(x.name, dataset.name) == 0); ;
                        if (q != null)
                        {
                            dataset.copyTo(q);
                        }
                        else
                            localDatasetList.Add(dataset);

                        buttonViewResult.Visibility = Visibility.Hidden;

                        updateProgressBarValue(MCWindowEditDatasetExport.Const_ProgressBarStandbyValue);

                        // Marks a change so the dialog returns true even if it is cancelled later.
                        dialogDataChanged = true;

                        updateComboBoxen();
                        comboBoxDatasetName.SelectedItem = dataset.name;
                        // Called directly with null arguments, which the handler does not use, so
                        // the form and the result button follow the dropped dataset.
                        comboBoxDatasetName_SelectionChanged(null, null);
                    }
                    if (rc_str.Length > 0)
                    {
                        MessageBox.Show("Bitte prüfen Sie die Transfer-Daten! :\r\n\r\n" + rc_str, "Fehler");
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }




        /// <summary>
        /// Opens the overview for the stored dataset with the selected name; when no entry matches,
        /// nothing happens.
        /// </summary>
        private void buttonViewResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                string name = (comboBoxDatasetName.SelectedItem == null) ? string.Empty : comboBoxDatasetName.SelectedItem.ToString();
                var q = localDatasetList.Find(x => string.Compare(x.name, name) == 0);

                if (q != null)
                {
                    var dlg = new MCWindowEditDatasetOverview(q);
                    dlg.ShowDialog();
                    dlg.Dispose();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }




        /// <summary>
        /// Writes the selected dataset as text, one line per entry of the abscissa column with all
        /// five columns separated by tabs, each number formatted with the display precision format.
        /// Inactive columns are written too, so every column array must be at least as long as
        /// column 0. A dataset that was never computed has no abscissa values to count, and the
        /// resulting exception ends in the standard message.
        /// </summary>
        private void buttonSaveAs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                var prec = MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY);
                var name = (comboBoxDatasetName.SelectedItem == null) ? string.Empty : comboBoxDatasetName.SelectedItem.ToString();

                var q = localDatasetList.Find(x => string.Compare(x.name, name) == 0);

                if (q == null)
                    return;

                if (saveFileDialog1.ShowDialog() == true)
                {
                    string line;
                    using (StreamWriter SaveFile = System.IO.File.CreateText(saveFileDialog1.FileName))
                    {
                    // When the arrays hold steps + 1 entries, a run of 50 steps gives 51 lines.
                    for (int i = 0; i < q.column[0].d_value.Length; i++)
                    {
                        line = string.Empty;
                        for (int k = 0; k < q.column.Length; k++)
                        {
                            line += q.column[k].d_value[i].ToString(prec);
                            if (k < q.column.Length - 1)
                                line += "\t";
                        }
                        SaveFile.WriteLine(line);
                    }
                    SaveFile.Close();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        /// <summary>
        /// Replaces the items of the model's lists with copies of the local ones, so the dialog can
        /// go on editing without changing what was applied. The model's list objects themselves
        /// stay the same.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                pOrgDatasetList.Clear();
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (MCDataset m in localDatasetList)
                    pOrgDatasetList.Add(m.getCopy());
                foreach (MCScalar s in localScalarList)
                    pOrgScalarList.Add(s.getCopy());
                foreach (MCMat m in localMatList)
                    pOrgMatList.Add(m.getCopy());
                foreach (MCFct f in localFctList)
                    pOrgFctList.Add(f.getCopy());

                // Makes Cancel and window closing return true, since the model has already
                // changed.
                dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Moves the local objects into the model's lists without copying, then empties the local
        /// lists, which the dialog no longer needs; setting DialogResult ends the modal dialog with
        /// true.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                pOrgDatasetList.Clear();
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();

                foreach (MCDataset m in localDatasetList)
                    pOrgDatasetList.Add(m);
                foreach (MCScalar s in localScalarList)
                    pOrgScalarList.Add(s);
                foreach (MCMat m in localMatList)
                    pOrgMatList.Add(m);
                foreach (MCFct f in localFctList)
                    pOrgFctList.Add(f);

                localDatasetList.Clear();
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                this.DialogResult = true;
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Discards the local lists and returns true only if Apply or a drop already set
        /// dialogDataChanged.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                localDatasetList.Clear();
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();

                this.DialogResult = dialogDataChanged;
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// F1 opens the help file at this dialog's keyword; Escape behaves like the cancel button,
        /// whose handler ignores its arguments.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Datenreihen exportieren");
                return;
            }
            if (e.Key == Key.Escape) buttonCancel_Click(sender, null);
        }

        /// <summary>
        /// Keeps the window open while questionForCancellation returns true; otherwise an earlier
        /// change makes closing through the title bar return true as well.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (questionForCancellation())
                e.Cancel = true;
            else if (dialogDataChanged)
                this.DialogResult = true;
        }





    }
}
