/*
 * Lets the user pick a square matrix, compute its eigenvalues on a background task, and then
 * compute eigenvectors for all eigenvalues, one listed eigenvalue, or a typed-in value. All work
 * happens on local copies of the caller's scalar, matrix and function lists. OK writes the local
 * contents back into the caller's lists, and Cancel discards them. Each action button packs its
 * inputs into a passed object, disables the dialog and starts a task with
 * MCTask.cancellationToken. The worker fills in results and calls back through Dispatcher.Invoke
 * into a result handler that re-enables the dialog. A successful eigenvalue run sets mcA and
 * mcEvs, which the eigenvector run needs unless a specific value is entered.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Threading.Tasks;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOpMatrixEigenvalues.xaml
    /// </summary>
    public partial class MCWindowOpMatrixEigenvalues : Window
    {
        /// <summary>
        /// The caller's lists. They are left alone until OK, which clears them and refills them
        /// with the local list elements.
        /// </summary>
        private readonly List<MCScalar> pOrgScalarList;
        private readonly List<MCMat> pOrgMatList;
        private readonly List<MCFct> pOrgFctList;
        /// <summary>
        /// Lists built in the constructor from getCopy of each caller element. Matrix editing,
        /// expression evaluation and result placement all use these lists.
        /// </summary>
        private readonly List<MCScalar> localScalarList;
        private readonly List<MCMat> localMatList;
        private readonly List<MCFct> localFctList;
        /// <summary>
        /// The matrix from the last eigenvalue run. The eigenvector run refuses a different
        /// selected matrix name while this is set.
        /// </summary>
        private MCMat mcA;
        /// <summary>
        /// Eigenvalue column vector from the last successful eigenvalue run. It is null until then
        /// and is cleared whenever a new eigenvalue run starts. It fills comboBoxLambda and is
        /// needed by the eigenvector run unless a specific value is entered.
        /// </summary>
        private MCMat mcEvs;
        /// <summary>
        /// Built from the main options element. Both parameter dialogs receive this instance, and
        /// both workers read their tolerances and step counts from its localOpt.
        /// </summary>
        private MCEvsParameters mcEvsParameters;
        /// <summary>
        /// Remembered so questionForCancellation can check whether a computation is still running
        /// before another action proceeds.
        /// </summary>
        private Task actionWorkerEvs_Task;
        private Task actionWorkerEVecs_Task;
        /// <summary>
        /// Cursor saved at construction, restored by dialogIsEnabled(true) after the wait cursor.
        /// </summary>
        private Cursor orgCursor;

        /// <summary>
        /// Wraps an MCOptions instance for the parameter dialogs. getCopy creates a default
        /// instance and then lets copyTo overwrite its localOpt.
        /// </summary>
        public class MCEvsParameters
        {
            public MCOptions localOpt;

            public MCEvsParameters()
            {
                this.localOpt = new MCOptions();
            }

            public MCEvsParameters(MCOptions mcOpt)
            {
                this.localOpt = mcOpt.getCopy();
            }

            public MCEvsParameters getCopy()
            {
                MCEvsParameters nObj = new MCEvsParameters();
                this.copyTo(nObj);
                return nObj;
            }

            public void copyTo(MCEvsParameters cp)
            {
                this.localOpt.copyTo(cp.localOpt);
            }
        }

        /// <summary>
        /// Carries inputs to actionWorkerEvs and its results (eigenvalues, determinant, error code,
        /// message) back to showActionWorkerResultEvs. The click handler always passes mcMatH1 and
        /// mcMatH2 as null.
        /// </summary>
        private class MCObjPassedEvs
        {
            public MCMat? mcMatA { get; set; }
            public MCMat? mcMatH1 { get; set; }
            public MCMat? mcMatH2 { get; set; }
            public MCMat? mcMatEvs { get; set; }
            public MCScalar? det { get; set; }
            public MCMat.MCMatEigenvalueAlg mcAlg { get; set; }
            public MCMat.MCMatError rc { get; set; }
            public string excStr { get; set; }

            /// <summary>
            /// excStr starts empty, so the result handler shows a message only when the worker sets
            /// text or the code is EXCEPTION or CANCELLED_BY_USER.
            /// </summary>
            public MCObjPassedEvs()
            {
                mcMatA = null;
                mcMatH1 = null;
                mcMatH2 = null;
                mcMatEvs = null;
                det = null;
                mcAlg = MCMat.MCMatEigenvalueAlg.UNDEF;
                rc = MCMat.MCMatError.UNDEF;
                excStr = string.Empty;
            }
        }

        /// <summary>
        /// Used with Dispatcher.Invoke so the eigenvalue result is handled on the UI thread.
        /// </summary>
        private delegate void showActionWorkerResultDelegateEvs(MCObjPassedEvs objPassed);

        /// <summary>
        /// Passed object for the eigenvector run. EvsIndex is a row index of a listed eigenvalue
        /// when zero or more, -2 for all eigenvalues, -3 for a typed-in value, and -1 for none
        /// selected.
        /// </summary>
        private class MCObjPassedEVecs
        {
            public MCMat? mcMatA { get; set; }
            public MCMat? mcMatEvs { get; set; }
            public MCMat? mcMatEvectors { get; set; }
            public int EvsIndex { get; set; }
            public bool isGanzzahlChecked { get; set; }
            public MCMat.MCMatEigenvectorAlg mcAlg { get; set; }
            public MCMat.MCMatError rc { get; set; }
            public string excStr { get; set; }

            /// <summary>
            /// EvsIndex starts at -1 (nothing selected), which the click handler rejects unless a
            /// radio button sets it.
            /// </summary>
            public MCObjPassedEVecs()
            {
                this.mcMatA = null;
                this.mcMatEvs = null;
                this.mcMatEvectors = null;
                this.EvsIndex = -1;
                this.isGanzzahlChecked = true;
                this.mcAlg = MCMat.MCMatEigenvectorAlg.UNDEF;
                this.rc = MCMat.MCMatError.UNDEF;
                this.excStr = string.Empty;
            }
        }

        private delegate void showActionWorkerResultDelegateEVecs(MCObjPassedEVecs objPassed);

        /// <summary>
        /// Copies the caller's lists into the local ones, hides both result view buttons until a
        /// result exists, and sets default names and Greek letter choices for the name boxes.
        /// </summary>
        public MCWindowOpMatrixEigenvalues(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            this.InitializeComponent();

            // Icon sichtbar machen
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);

            this.actionWorkerEvs_Task = null;
            this.actionWorkerEVecs_Task = null;
            this.orgCursor = this.Cursor;

            this.buttonViewMatrixEvs.Visibility = Visibility.Hidden;
            this.buttonViewMatrixEVecs.Visibility = Visibility.Hidden;

            MCOptions Opt = MCOptions.getMainOptionElement();

            // die Virtuellen Elemente stellen eine Kopie dar, die lokal 
            // bearbeitet wird. Wenn änderungen in der Matrixliste rückgängig gemacht
            // werden sollen, dann werden diese "Kopien" einfach gelöscht. Wenn
            // sie aber übernommen werden sollen, dann werden die alten Matrizen, Variablen
            // und Funktionen aus den Original-Listen gelöscht und die "Kopien" dort
            // eingefügt.
            this.mcA = null;
            this.mcEvs = null;
            this.mcEvsParameters = new MCEvsParameters(Opt);

            this.pOrgFctList = pOFL;
            this.pOrgMatList = pOML;
            this.pOrgScalarList = pOSL;

            this.localScalarList = new List<MCScalar>();
            this.localMatList = new List<MCMat>();
            this.localFctList = new List<MCFct>();

            // A null caller list is skipped, leaving the matching local list empty.
            if (this.pOrgScalarList != null)
                foreach (MCScalar sc in this.pOrgScalarList)
                    this.localScalarList.Add(sc.getCopy());

            if (this.pOrgMatList != null)
                foreach (MCMat ma in this.pOrgMatList)
                    this.localMatList.Add(ma.getCopy());

            if (this.pOrgFctList != null)
                foreach (MCFct fct in this.pOrgFctList)
                    this.localFctList.Add(fct.getCopy());

            // Each name box gets both the small and the capital Greek letter sets.
            this.textBoxEvs_Name.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxEvs_Name.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxEvs_Name.Text = "λ";

            this.textBoxEVecs_Name.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxEVecs_Name.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxEVecs_Name.Text = "xe";

            this.textBoxLambdaSpecific.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxLambdaSpecific.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            this.labelEvs.Content = "Eigenwerte [ λ ] =";
            this.radioButtonLambda.Content = "λ = ";
            this.radioButtonAll.Content = "allen λ's";
            this.radioButtonSpecific.Content = "λ = ";

            // "All eigenvalues" is the default eigenvector mode, and integer rounding is on by
            // default.
            this.radioButtonAll.IsChecked = true;
            this.checkBoxGanzZahl.IsChecked = true;
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Fills the method combo boxes after the window has loaded. Their selected index is cast
        /// directly to MCMatEigenvalueAlg and MCMatEigenvectorAlg, so item order must match those
        /// enums' numbering. Index 1 preselects the polynomial method and the pseudoinverse method.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.updateComboBoxMatrix();

                this.comboBoxSolvingMethod.Items.Add("QR-Algorithmus");
                this.comboBoxSolvingMethod.Items.Add("Polynom-Nullstellen-Berechnung");
                this.comboBoxSolvingMethod.SelectedIndex = 1;

                this.comboBoxEVecsMethod.Items.Add("Methode GJP mit Wertevorgabe");
                this.comboBoxEVecsMethod.Items.Add("Methode mit Pseudoinversen");
                this.comboBoxEVecsMethod.SelectedIndex = 1;
                this.comboBoxMatrixA.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Rebuilds the matrix list with only the square local matrices and then reselects the
        /// previously selected name.
        /// </summary>
        private void updateComboBoxMatrix()
        {
            string s = this.comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;

            this.comboBoxMatrixA.Items.Clear();

            foreach (MCMat m in this.localMatList)
                if (m.isQuadratic())
                    this.comboBoxMatrixA.Items.Add(m.name);

            this.comboBoxMatrixA.SelectedItem = s;
        }

        /// <summary>
        /// Lists each row of mcEvs in display precision. Without eigenvalues the box stays empty.
        /// The previous index is reused, or 0 if none was selected. For example, index 2 before a
        /// rebuild with three eigenvalues selects the third again.
        /// </summary>
        private void updateComboBoxLambda()
        {
            int s = this.comboBoxLambda.SelectedIndex;

            this.comboBoxLambda.Items.Clear();

            if (this.mcEvs == null) return;

            for (int r = 0; r < this.mcEvs.rows; r++)
                this.comboBoxLambda.Items.Add(this.mcEvs.m[r, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY));

            this.comboBoxLambda.SelectedIndex = s >= 0 ? s : 0;
        }

        /// <summary>
        /// Opens the matrix definition dialog on the local lists for the selected name, and
        /// refreshes the matrix list only when that dialog returns true.
        /// </summary>
        private void comboBoxMatrixA_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                string name = this.comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
                MCWindowDefMatrix winDefMatrix = new MCWindowDefMatrix(this.localScalarList, this.localMatList, this.localFctList, name);
                bool retVal = winDefMatrix.ShowDialog() ?? false;
                if (retVal)
                    this.updateComboBoxMatrix();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Underscores are doubled because WPF labels treat a single underscore as an access key
        /// marker. For example, "A_1" is shown as Det(A_1)=.
        /// </summary>
        private void comboBoxMatrixA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.comboBoxMatrixA.SelectedItem == null)
                    this.labelDet.Content = "Det()";
                else
                    this.labelDet.Content = "Det(" + this.comboBoxMatrixA.SelectedItem.ToString().Replace("_", "__") + ")=";
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Returns false when isValidName rejects the name. rc_str then holds the reason and is
        /// appended to the caller's error text.
        /// </summary>
        private bool validationCheck(string name, ref string rc_str)
        {
            bool rc = true;

            if (MCExpression.isValidName(name, ref rc_str) != MCExpression.MCValidationNameCheckResult.IS_OK)
                rc = false;

            return rc;
        }

        /// <summary>
        /// The sender decides which name to look up. The result names pass through
        /// getPreparedNameString, as they did when the result matrices were created, so the lookup
        /// in localMatList finds them.
        /// </summary>
        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                string name;

                if ((Button)sender == this.buttonViewMatrixA)
                    name = this.comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
                else if ((Button)sender == this.buttonViewMatrixEvs)
                    name = MCExpression.getPreparedNameString(this.textBoxEvs_Name.Text);
                else if ((Button)sender == this.buttonViewMatrixEVecs)
                    name = MCExpression.getPreparedNameString(this.textBoxEVecs_Name.Text);
                else
                    name = string.Empty;

                if (name.Length > 0)
                {
                    // A case-sensitive comparison against the local matrices. Nothing is shown if
                    // no matrix has that name.
                    MCMat retMat = this.localMatList.Find(x => string.Compare(x.name, name) == 0);
                    if (retMat != null)
                    {
                        MCWindowDefMatrixData dlgShowMatrixData = new MCWindowDefMatrixData(this.localScalarList, this.localMatList, this.localFctList, retMat);
                        dlgShowMatrixData.ShowDialog();
                        dlgShowMatrixData.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private void buttonParametersEvs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                // Parameters changed here apply to later runs of this window through
                // mcEvsParameters.
                MCWindowOpMatrixEigenvaluesNumParams winDefParameters = new MCWindowOpMatrixEigenvaluesNumParams(this.mcEvsParameters);
                winDefParameters.ShowDialog();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        private void buttonParametersEVecs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                // This dialog shares the same mcEvsParameters instance as the eigenvalue parameter
                // dialog.
                MCWindowOpMatrixEigenvectorNumParams winDefParameters = new MCWindowOpMatrixEigenvectorNumParams(this.mcEvsParameters);
                winDefParameters.ShowDialog();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Locks or unlocks the input combo boxes and toggles the wait cursor. It calls
        /// MCTask.resetCtsAndToken on each toggle, so the reset runs right before a task is started
        /// with MCTask.cancellationToken and again when a result handler re-enables the dialog.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            this.comboBoxMatrixA.IsEnabled = isEn;
            this.comboBoxSolvingMethod.IsEnabled = isEn;
            this.comboBoxLambda.IsEnabled = isEn;
            this.comboBoxEVecsMethod.IsEnabled = isEn;

            this.Cursor = isEn ? this.orgCursor : Cursors.Wait;

            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Checks the eigenvalue task first and asks about the eigenvector task only if the first
        /// returns false. Callers treat true as "do not proceed".
        /// </summary>
        private bool questionForCancellation()
        {
            return (MCTask.questionForCancellation(this.actionWorkerEvs_Task) || MCTask.questionForCancellation(this.actionWorkerEVecs_Task));
        }

        /// <summary>
        /// Validates the matrix choice and the result name, collecting every error before showing
        /// one message. It then starts actionWorkerEvs with the selected algorithm.
        /// </summary>
        private void buttonActionEvs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                string rc_str = string.Empty;
                string fehler_str = string.Empty;
                string name;

                MCMat? mcMatA = null;
                MCMat? mcMatH1 = null;
                MCMat? mcMatH2 = null;
                MCMat? mcMatEvs = null;

                // Auswahl der Matrix
                name = this.comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
                if (this.validationCheck(name, ref rc_str))
                {
                    mcMatA = this.localMatList.Find(x => string.Compare(x.name, name) == 0);
                    // mcA is recorded as soon as the name is valid, and mcEvs is cleared. From
                    // here on, the eigenvector run is blocked until a new eigenvalue result
                    // arrives, even if this run is then rejected.
                    this.mcA = mcMatA;
                    this.mcEvs = null;
                }
                else
                    fehler_str += "\r\nIn der Matrix-Auswahl: " + rc_str;

                // Bezeichner Eigenwerte
                name = MCExpression.getPreparedNameString(this.textBoxEvs_Name.Text);
                if (this.validationCheck(name, ref rc_str))
                    mcMatEvs = new MCMat(name);
                else
                    fehler_str += "\r\nIn dem Bezeichner der Ergebnis-Eigenwerte: " + rc_str;

                if (fehler_str.Length > 0)
                {
                    MessageBox.Show("Prüfen Sie Ihre Eingaben auf Vollständigkeit!:\r\n" + fehler_str, "Fehler!");
                    return;
                }

                // Clears the old determinant and hides both view buttons, because those results no
                // longer match the run about to start.
                this.labelDetValue.Content = string.Empty;
                this.buttonViewMatrixEvs.Visibility = Visibility.Hidden;
                this.buttonViewMatrixEVecs.Visibility = Visibility.Hidden;

                MCExpressionEval expEval = new MCExpressionEval(this.localScalarList, this.localMatList, this.localFctList);
                // Returning here leaves the dialog enabled, because dialogIsEnabled(false) has not
                // been called yet.
                if (mcMatA != null && !MCVarious.symbolicNumericGegencheck(expEval, mcMatA)) return;

                MCObjPassedEvs objPassed = new MCObjPassedEvs();
                objPassed.mcMatA = mcMatA;
                objPassed.mcMatH1 = mcMatH1;
                objPassed.mcMatH2 = mcMatH2;
                objPassed.mcMatEvs = mcMatEvs;
                // The cast relies on the combo item order set in Window_Loaded.
                objPassed.mcAlg = (MCMat.MCMatEigenvalueAlg)this.comboBoxSolvingMethod.SelectedIndex;
                this.mcEvs = null;

                // The dialog is disabled before the task starts. If starting throws, the catch
                // block re-enables it.
                this.dialogIsEnabled(false);
                this.actionWorkerEvs_Task = Task.Factory.StartNew(() => this.actionWorkerEvs(objPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                this.dialogIsEnabled(true);
                this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        /// <summary>
        /// Runs on the UI thread after the eigenvalue worker. It first re-enables the dialog, then
        /// reports errors, and only on OK places the eigenvalue matrix and refreshes the lists and
        /// determinant.
        /// </summary>
        private void showActionWorkerResultEvs(MCObjPassedEvs objPassed)
        {
            try
            {
                this.dialogIsEnabled(true);

                MCScalar? det = objPassed.det;
                MCMat? mcMatA = objPassed.mcMatA;
                MCMat? mcMatH1 = objPassed.mcMatH1;
                MCMat? mcMatH2 = objPassed.mcMatH2;
                MCMat? mcMatEvs = objPassed.mcMatEvs;
                MCMat.MCMatError rc = objPassed.rc;

                // Helper matrices are added only when present and not already named in the local
                // list. This avoids duplicate names.
                if (mcMatH1 != null && this.localMatList.Find(x => string.Compare(x.name, mcMatH1.name) == 0) == null)
                    this.localMatList.Add(mcMatH1);

                if (mcMatH2 != null && this.localMatList.Find(x => string.Compare(x.name, mcMatH2.name) == 0) == null)
                    this.localMatList.Add(mcMatH2);

                // CANCELLED_BY_USER and EXCEPTION always produce a message. Other codes produce
                // one only when the worker wrote error text.
                if (rc == MCMat.MCMatError.CANCELLED_BY_USER)
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rc.ToString() + "]\r\n" + objPassed.excStr, "Fehler aufgetreten!");
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    MessageBox.Show("Exception aufgetreten!\r\n\nrc = [" + rc.ToString() + "]\r\n[" + objPassed.excStr + "]", "Fehler");
                }
                else if (objPassed.excStr.Length > 0)
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rc.ToString() + "]\r\n" + objPassed.excStr, "Fehler aufgetreten!");
                }

                if (rc == MCMat.MCMatError.OK)
                {
                    // The eigenvalue matrix is stored and made viewable only if it passes the list
                    // validation. Otherwise mcEvs stays null.
                    if (MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, mcMatEvs))
                    {
                        MCVarious.placeMCMatInList(this.localScalarList, this.localMatList, this.localFctList, mcMatEvs);
                        this.mcEvs = mcMatEvs;
                        this.buttonViewMatrixEvs.Visibility = Visibility.Visible;
                    }

                    this.updateComboBoxMatrix();
                    this.updateComboBoxLambda();
                    // Forces the first eigenvalue, overriding the index that updateComboBoxLambda
                    // restored.
                    this.comboBoxLambda.SelectedIndex = 0;

                    // Empty when the worker left det unset.
                    this.labelDetValue.Content = det?.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
                }
                else
                {
                    // On failure the eigenvalue choices are removed, so no stale values can be
                    // selected.
                    this.comboBoxLambda.Items.Clear();
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Runs on a pool thread. It reads the local lists and writes its results only into the
        /// passed object, then hands the object back to the UI thread.
        /// </summary>
        private void actionWorkerEvs(object obj_para)
        {
            var objPassed = obj_para as MCObjPassedEvs;
            string errorStr = string.Empty;

            try
            {
                MCOptions opt = this.mcEvsParameters.localOpt;
                MCMat mcMatA = objPassed.mcMatA;
                MCMat mcMatH1 = objPassed.mcMatH1;
                MCMat mcMatH2 = objPassed.mcMatH2;
                MCMat mcMatEvs = objPassed.mcMatEvs;
                MCMat.MCMatEigenvalueAlg mcAlg = objPassed.mcAlg;
                MCMat.MCMatError rc = MCMat.MCMatError.UNDEF;

                MCExpressionEval expEval = new MCExpressionEval(this.localScalarList, this.localMatList, this.localFctList);
                // mcMatA is the element found in localMatList, so the numeric values taken from
                // the evaluated expression are written into that list element.
                MCSymTab evaluated = expEval.eval(mcMatA);
                mcMatA.getNumericValuesFrom(evaluated.mcMat);

                // If neither algorithm matches, rc stays UNDEF and is reported as a failure below.
                if (mcAlg == MCMat.MCMatEigenvalueAlg.QR)
                {
                    rc = MCMat.calc_Eigenvalues_QRMethod(mcMatA, mcMatH1, mcMatH2, mcMatEvs, opt.toleranceForQREigenvalues, opt.qrSteps, opt.qrDeltaPercentage);
                }
                else if (mcAlg == MCMat.MCMatEigenvalueAlg.POLYNOM)
                {
                    MCPolynom.MCZeroDetectionParameters zeroDetParams = new MCPolynom.MCZeroDetectionParameters();
                    zeroDetParams.getParamsForEvsCalculation(opt);

                    rc = MCMat.calc_Eigenvalues_PolynomMethod(mcMatA, mcMatEvs, zeroDetParams);
                }

                // Builds the user message. Most codes append a hint, but
                // ERROR_RESULT_APPARENTLY_FALSE replaces the text entirely.
                if (rc != MCMat.MCMatError.OK)
                {
                    errorStr = "\r\nDie Eigenwerte konnten nicht berechnet werden!\r\n";
                    if (rc == MCMat.MCMatError.ERROR_ILL_CONDITIONED)
                        errorStr += "\r\nEventuell bringt eine höhere Anzahl von Schritten Abhilfe!";
                    else if (rc == MCMat.MCMatError.ERROR_RESULT_APPARENTLY_FALSE)
                        errorStr = "Die berechneten Eigenwerte sind anscheinend unbrauchbar und weichen zu sehr von einem vermeintlich richtigen Ergebnis ab!\r\nSie konnten nicht zuverlässig richtig berechnet werden!";
                    else if (rc == MCMat.MCMatError.ERROR_NOT_CONVERGENT_YET)
                        errorStr += "\r\nEventuell schafft eine großzügigere (Zero-)Toleranz für die Eigenwert-Berechnung Abhilfe, einstellbar im Dialog \"Datei\"->\"Einstellungen\"->\"Parameter Eigenwerte...\" oder temporär hier im Dialog unter \"Parameter...\".\r\n";
                }
                else
                {
                    // Determinante als Produkt der Eigenwerte
                    MCScalar quot = new MCScalar(1.0);
                    for (int n = 0; n < mcMatEvs.rows; n++)
                        quot *= mcMatEvs.m[n, 0];

                    objPassed.det = quot;
                }

                objPassed.rc = rc;
                objPassed.excStr = errorStr;
            }
            catch (Exception exc)
            {
                // A cancelled operation is reported as CANCELLED_BY_USER, and any other exception
                // as EXCEPTION, with its message as text.
                objPassed.excStr = exc.Message;
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.CANCELLED_BY_USER : MCMat.MCMatError.EXCEPTION;
            }

            // Called whether the run succeeded or not, so the dialog is always re-enabled. Invoke
            // blocks this worker until the handler returns.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegateEvs(this.showActionWorkerResultEvs), objPassed);
        }

        /// <summary>
        /// Checks preconditions and builds the eigenvalue source: a copy of mcEvs, or a 1x1 matrix
        /// holding the typed value. It then sets EvsIndex from the radio buttons and starts
        /// actionWorkerEVecs.
        /// </summary>
        private void buttonActionEVecs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                string rc_str = string.Empty;
                string fehler_str = string.Empty;
                string name;

                MCMat? mcMatA = null;
                MCMat? mcMatEvectors = null;

                // Without a specific value, the run needs a matrix and eigenvalues from a
                // successful eigenvalue run.
                if (this.mcA == null && this.radioButtonSpecific.IsChecked == false)
                {
                    MessageBox.Show("Es wurden noch keine Eigenwerte berechnet!", "Fehler");
                    return;
                }

                if (this.mcEvs == null && this.radioButtonSpecific.IsChecked == false)
                {
                    MessageBox.Show("Es liegen aktuell keine Eigenwerte vor!", "Fehler");
                    return;
                }

                // Auswahl der Matrix
                name = this.comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
                if (this.validationCheck(name, ref rc_str))
                {
                    mcMatA = this.localMatList.Find(x => string.Compare(x.name, name) == 0);

                    // The eigenvectors must belong to the matrix whose eigenvalues are listed.
                    // When mcA is null, as in the specific-value case, no comparison is made.
                    if (this.mcA != null && string.Compare(name, this.mcA.name) != 0)
                    {
                        MessageBox.Show("Prüfen Sie die Auswahl der Matrix!\r\n\r\nDie aktuell vorliegenden Eigenwerte wurden vorher von der Matrix [" + this.mcA.name + "] berechnet.", "Fehler");
                        return;
                    }
                }
                else
                    fehler_str += "\r\nIn dem Bezeichner der ausgewählten Matrix: " + rc_str;

                // Bezeichner Eigenvektoren
                name = MCExpression.getPreparedNameString(this.textBoxEVecs_Name.Text);
                if (this.validationCheck(name, ref rc_str))
                {
                    // The result matrix is created only when the matrix was found. Its size is
                    // provisional, because the worker replaces it with one sized to the vectors
                    // found.
                    if (mcMatA != null)
                        mcMatEvectors = new MCMat(name, mcMatA.rows, mcMatA.columns);
                }
                else
                    fehler_str += "\r\nIn dem Bezeichner des Ergebnis-Eigenvektors: " + rc_str;

                if (fehler_str.Length > 0)
                {
                    MessageBox.Show("Prüfen Sie Ihre Eingaben auf Vollständigkeit!\r\n" + fehler_str, "Fehler!");
                    return;
                }

                if (mcMatA == null)
                {
                    MessageBox.Show("Prüfen Sie Ihre Eingaben auf Vollständigkeit!\r\nDie ausgewählte Matrix konnte nicht gefunden werden!", "Fehler");
                    return;
                }

                MCObjPassedEVecs objPassed = new MCObjPassedEVecs();
                objPassed.mcMatA = mcMatA;

                if (this.radioButtonSpecific.IsChecked == false)
                {
                    // mcEvs is non-null here because of the check above. The worker receives
                    // getCopy of it rather than mcEvs itself.
                    objPassed.mcMatEvs = this.mcEvs.getCopy();
                }
                else if (this.radioButtonSpecific.IsChecked == true)
                {
                    // The typed eigenvalue is evaluated against the local lists. It must yield a
                    // scalar, which becomes the only row.
                    objPassed.mcMatEvs = new MCMat("Evs", 1, 1);
                    MCMat.emptyFill(objPassed.mcMatEvs);                

                    MCExpressionEval expEval = new MCExpressionEval(this.localScalarList, this.localMatList, this.localFctList);
                    MCSymTab symTab = expEval.eval(MCExpression.prepareForProcessing(this.textBoxLambdaSpecific.Text));
                    if (symTab.isScalar())
                        objPassed.mcMatEvs.m[0, 0] = symTab.mcScalar;
                    else
                    {
                        MessageBox.Show("Prüfen Sie Ihre Eingaben!\r\nDer eingegebene Eigenwert wurde nicht als Skalar erkannt!", "Fehler");
                        return;
                    }
                }

                objPassed.mcMatEvectors = mcMatEvectors;
                objPassed.mcAlg = (MCMat.MCMatEigenvectorAlg)this.comboBoxEVecsMethod.SelectedIndex;
                
                objPassed.EvsIndex = -1;

                // Maps the radio buttons to EvsIndex. For example, choosing the second listed
                // eigenvalue gives 1. "Listed eigenvalue" with nothing selected gives -1 and is
                // rejected below.
                if (this.radioButtonAll.IsChecked == true)
                {
                    objPassed.EvsIndex = -2;
                }
                else if (this.radioButtonLambda.IsChecked == true)
                {
                    objPassed.EvsIndex = this.comboBoxLambda.SelectedIndex;
                }
                else if (this.radioButtonSpecific.IsChecked == true)
                {
                    objPassed.EvsIndex = -3;
                }

                if (objPassed.EvsIndex == -1)
                {
                    MessageBox.Show("Prüfen Sie Ihre Eingaben auf Vollständigkeit!\r\n\r\nEs ist kein Eigenwert für die Eigenvektor-Berechnung ausgewählt!\r\n", "Fehler");
                    return;
                }

                objPassed.isGanzzahlChecked = this.checkBoxGanzZahl.IsChecked ?? false;

                this.buttonViewMatrixEVecs.Visibility = Visibility.Hidden;

                // Same start pattern as the eigenvalue run: disable first, and re-enable in the
                // catch block if starting fails.
                this.dialogIsEnabled(false);
                this.actionWorkerEVecs_Task = Task.Factory.StartNew(() => this.actionWorkerEVecs(objPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                this.dialogIsEnabled(true);
                this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        /// <summary>
        /// UI-thread handler for the eigenvector run. It re-enables the dialog, reports errors, and
        /// places and shows the eigenvector matrix only when the code is OK and the matrix passes
        /// validation.
        /// </summary>
        private void showActionWorkerResultEVecs(MCObjPassedEVecs objPassed)
        {
            try
            {
                this.dialogIsEnabled(true);

                MCMat? mcMatA = objPassed.mcMatA;
                MCMat? mcMatEvectors = objPassed.mcMatEvectors;
                MCMat.MCMatError rc = objPassed.rc;

                if (rc == MCMat.MCMatError.CANCELLED_BY_USER)
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rc.ToString() + "]\r\n" + objPassed.excStr, "Fehler aufgetreten!");
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    MessageBox.Show("Exception aufgetreten!\r\n\nrc = [" + rc.ToString() + "]\r\n[" + objPassed.excStr + "]", "Fehler");
                }
                else if (objPassed.excStr.Length > 0)
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rc.ToString() + "]\r\n" + objPassed.excStr, "Fehler aufgetreten!");
                }

				if (rc == MCMat.MCMatError.OK && MCVarious.validationCheck(this.localScalarList, this.localMatList, this.localFctList, mcMatEvectors))
                {
                    MCVarious.placeMCMatInList(this.localScalarList, this.localMatList, this.localFctList, mcMatEvectors);
                    this.buttonViewMatrixEVecs.Visibility = Visibility.Visible;
                    this.updateComboBoxMatrix();
                }
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Solves for eigenvectors of each selected eigenvalue, keeping only non-null, linearly
        /// independent vectors. It then packs them as columns of the result matrix.
        /// </summary>
        private void actionWorkerEVecs(object obj_para)
        {
            var objPassed = obj_para as MCObjPassedEVecs;
            string errorStr = string.Empty;

            try
            {
                MCOptions opt = this.mcEvsParameters.localOpt;
                MCMat mcMatA = objPassed.mcMatA;
                MCMat mcMatEvs = objPassed.mcMatEvs;
                MCMat.MCMatEigenvectorAlg mcAlg = objPassed.mcAlg;
                MCMat.MCMatError rc = MCMat.MCMatError.UNDEF;

                MCExpressionEval expEval = new MCExpressionEval(this.localScalarList, this.localMatList, this.localFctList);
                MCSymTab evaluated = expEval.eval(mcMatA);
                mcMatA.getNumericValuesFrom(evaluated.mcMat);

                // If no result matrix was passed, rc stays UNDEF with no text, so the handler
                // shows nothing and places nothing.
                if (objPassed.mcMatEvectors != null)
                {
                    MCMat.emptyFill(objPassed.mcMatEvectors);

                    List<MCMat> eVectorList = new List<MCMat>();
                    MCMat eVectorDummy = new MCMat("eVector");

                    for (int i = 0; i < mcMatEvs.rows; i++)
                    {
                        // Abbruch wenn es keinen Eigenwert als Index gibt
                        if (objPassed.EvsIndex == -1)
                        {
                            rc = MCMat.MCMatError.UNDEF;
                            errorStr = "Es ist kein Eigenwert für die Eigenvektor-Berechnung ausgewählt!\r\n";
                            break;
                        }

                        // A negative index (-2 or -3) processes every row. A non-negative index
                        // processes only that row. For -3 there is exactly one row.
                        if (objPassed.EvsIndex < 0 || objPassed.EvsIndex == i)
                        {
                            // überspringen bei doppelten genüggend ähnlichen Eigenwerten
                            if (objPassed.EvsIndex == -2)
                            {
                                bool isDouble = false;

                                for (int k = 0; k < i; k++)
                                {
                                    MCScalar diff = mcMatEvs.m[i, 0] - mcMatEvs.m[k, 0];
                                    if (MCScalar.abs(diff) <= MCScalar.abs(mcMatEvs.m[i, 0]) * opt.eigenvaluesDifferencePercentage)
                                    {
                                        isDouble = true;
                                        break;
                                    }
                                }

                                if (isDouble == true) continue;
                            }

                            // Rounds the eigenvalue in place, within the integer tolerance, before
                            // it is used to solve.
                            if (objPassed.isGanzzahlChecked)
                                mcMatEvs.m[i, 0].alterGanzzahlWithTolerance(opt.eigenvaluesGanzzahlTolerance);

                            // Both methods write their solutions as columns of eVectorDummy.
                            if (mcAlg == MCMat.MCMatEigenvectorAlg.FIRST_ALG_GJP)
                            {
                                rc = MCMat.calc_Eigenvectors_setGJP(mcMatA, mcMatEvs.m[i, 0], eVectorDummy, opt.toleranceForEigenvectorsGJP);
                            }
                            else if (mcAlg == MCMat.MCMatEigenvectorAlg.SECOND_ALG_PSEUDOINVERSE)
                            {
                                rc = MCMat.calc_Eigenvectors_PseudoInverse(mcMatA, mcMatEvs.m[i, 0], eVectorDummy, opt.toleranceForEigenvectorsPseudoInv);
                            }

                            if (rc == MCMat.MCMatError.OK)
                            {
                                // Each column becomes a candidate vector. Collection stops once
                                // the list holds as many vectors as A has columns, so later
                                // candidates are dropped.
                                for (int j = 0; eVectorList.Count < mcMatA.columns && j < eVectorDummy.columns; j++)
                                {
                                    MCMat eVector = new MCMat("tmpEVec_" + i.ToString() + "_" + j.ToString(), eVectorDummy.rows, 1);
                                    for (int jj = 0; jj < eVectorDummy.rows; jj++)
                                        eVector.m[jj, 0] = eVectorDummy.m[jj, j];

                                    if (eVector.isNullVector(opt.toleranceForEigenvectorsIsNullvector) == false
                                        && MCMat.isLinearIndependent(eVectorList, eVector, opt.toleranceForEigenvectorsLinearIndependence) == MCMat.MCMatError.OK)
                                        eVectorList.Add(eVector);
                                }
                            }
                            else
                            {
                                errorStr = "Die Eigenvektoren konnten nicht berechnet werden!\r\n\n";
                                if (rc == MCMat.MCMatError.ERROR_RESULT_APPARENTLY_FALSE)
                                {
                                    errorStr += "Die berechneten Eigenvektoren weichen zu sehr von einem vermeintlich richtigen Ergebnis ab und sind anscheinend unbrauchbar!\r\nSie konnten nicht zuverlässig richtig berechnet werden!\r\n";
                                    break;
                                }
                                else if (rc == MCMat.MCMatError.ERROR_IN_EIGENVALUEPROBLEM)
                                {
                                    errorStr += "Zu dem Eigenwert λ=[" + mcMatEvs.m[i, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "] konnte kein Eigenwert-Problem mit einem unterbestimmten Gleichungssystem ermittelt werden.";
                                    errorStr += "\r\nDie Eigenvektoren konnten nicht zuverlässig richtig berechnet werden!\r\n";
                                    errorStr += "\nAbhilfe schafft evtl. eine großzügigere Toleranz für die Eigenvektor-Berechnung, einstellbar im Dialog \"Datei\"->\"Einstellungen\"->\"Parameter Eigenwerte...\" oder temporär hier im Dialog unter \"Parameter...\".\r\n";

                                    break;
                                }
                                break;
                            }
                        }
                    }

                    // Rejects the result when more vectors were collected than A has rows.
                    if (rc == MCMat.MCMatError.OK && eVectorList.Count > mcMatA.rows)
                    {
                        errorStr = "Die Eigenvektoren konnten nicht zuverlässig richtig berechnet werden! "
                                   + "Insgesamt wurden [" + eVectorList.Count.ToString() + "] Eigenvektoren gefunden. "
                                   + "Die ausgewählte Matrix [" + mcMatA.name + "] ist aber nur von der Dimension [" + mcMatA.rows.ToString() + "x" + mcMatA.columns.ToString() + "]!"
                                   + "\r\n\nDie Anzahl der berechneten Eigenvektoren ist also zu hoch und kann nicht stimmen!";
                        rc = MCMat.MCMatError.ERROR_LIST_SIZE;
                    }

                    // Builds the final matrix under the requested name, one column per kept
                    // vector. For example, a 3x3 matrix with two independent eigenvectors gives a
                    // 3x2 result.
                    if (rc == MCMat.MCMatError.OK)
                    {
                        objPassed.mcMatEvectors = new MCMat(objPassed.mcMatEvectors.name, mcMatA.rows, eVectorList.Count);

                        int cnt = 0;
                        foreach (MCMat eV in eVectorList)
                        {
                            for (int vi = 0; vi < eV.rows; vi++)
                                objPassed.mcMatEvectors.m[vi, cnt] = eV.m[vi, 0];
                            cnt++;
                        }
                    }
                }

                objPassed.rc = rc;
                objPassed.excStr = errorStr;
            }
            catch (Exception exc)
            {
                objPassed.excStr = exc.Message;
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.CANCELLED_BY_USER : MCMat.MCMatError.EXCEPTION;
            }

            // Always returns to the UI thread, so the dialog is re-enabled whatever the outcome.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegateEVecs(this.showActionWorkerResultEVecs), objPassed);
        }

        /// <summary>
        /// Discards all local edits and results. Window_Closing then asks again whether a task is
        /// running.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                // dann einfach die Änderungen verwerfen
                this.localScalarList.Clear();
                this.localMatList.Clear();
                this.localFctList.Clear();

                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Replaces the caller's list contents with the local elements themselves, not copies. It
        /// then empties the local lists so only the caller's lists hold them.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    return;

                // dann die lokalen Daten in die originalen Kopieren
                this.pOrgScalarList.Clear();
                this.pOrgMatList.Clear();
                this.pOrgFctList.Clear();

                foreach (MCScalar s in this.localScalarList)
                    this.pOrgScalarList.Add(s);

                foreach (MCMat m in this.localMatList)
                    this.pOrgMatList.Add(m);

                foreach (MCFct f in this.localFctList)
                    this.pOrgFctList.Add(f);

                this.localScalarList.Clear();
                this.localMatList.Clear();
                this.localFctList.Clear();

                // Marks the dialog as accepted for a caller using ShowDialog.
                this.DialogResult = true;

                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// F1 opens the help index entry for this dialog. Escape takes the Cancel path with null
        /// event arguments, which that handler does not use.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Eigenwerte und -vektoren einer Matrix");
                return;
            }

            if (e.Key == Key.Escape)
                this.buttonCancel_Click(sender, null);
        }

        /// <summary>
        /// Keeps the window open while questionForCancellation reports that a computation should
        /// not be interrupted.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (this.questionForCancellation())
                    e.Cancel = true;
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc);
            }
        }
    }
}
