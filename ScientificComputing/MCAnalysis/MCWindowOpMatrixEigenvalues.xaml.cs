/*
 * A WPF dialog that computes the eigenvalues and then the eigenvectors of a square matrix picked
 * from the caller's matrices. The constructor fills local lists with getCopy results of the
 * caller's scalars, matrices and functions. Every later edit, evaluation and result works on those
 * local lists, and only buttonOk_Click writes them back into the caller's lists. Both computations
 * run as background tasks: a click handler validates the inputs and packs them into an
 * MCObjPassedEvs or MCObjPassedEVecs object, a worker fills in the result, and Dispatcher.Invoke
 * hands that object to a UI-thread method that shows it. An eigenvector run relies on mcA and
 * mcEvs from an earlier successful eigenvalue run, unless a single λ is typed in by hand.
 */
using MCHelper.MCControls;
using MCHelper.MCHelper;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOpMatrixEigenvalues.xaml
    /// </summary>
    public partial class MCWindowOpMatrixEigenvalues : Window
    {
        /// <summary>
        /// Holds the MCOptions instance that both parameter dialogs receive and both workers read
        /// their tolerances and step counts from.
        /// </summary>
        public class MCEvsParameters
        {
            public MCOptions localOpt;
            public MCEvsParameters()
            {
                localOpt = new MCOptions();
            }
            public MCEvsParameters(MCOptions mcOpt)
            {
                // Stores the result of getCopy, not the main options object passed in.
                localOpt = mcOpt.getCopy();
            }
            public MCEvsParameters getCopy()
            {
                MCEvsParameters copy = new MCEvsParameters();
                // The parameterless constructor gives the copy its own MCOptions, which copyTo
                // then fills from this instance.
                copyTo(copy);
                return copy;
            }
            public void copyTo(MCEvsParameters cp)
            {
                localOpt.copyTo(cp.localOpt);
            }
        }
        /// <summary>
        /// The caller's lists. They are read once in the constructor and rewritten only in
        /// buttonOk_Click.
        /// </summary>
        private List <MCScalar> pOrgScalarList = null!;
        private List <MCMat> pOrgMatList = null!;
        private List <MCFct> pOrgFctList = null!;
        /// <summary>
        /// Working lists for the dialog. Child dialogs and both background workers evaluate against
        /// these, and new result matrices are placed here.
        /// </summary>
        private List <MCScalar> localScalarList = null!;
        private List <MCMat> localMatList = null!;
        private List <MCFct> localFctList = null!;
        /// <summary>
        /// The matrix that the last eigenvalue run was started for. buttonActionEVecs_Click refuses
        /// to run when a different matrix is selected, so eigenvectors never pair with another
        /// matrix's eigenvalues.
        /// </summary>
        MCMat mcA = null!;
        /// <summary>
        /// Column of eigenvalues from the last successful eigenvalue run, or null. It is cleared
        /// when a new run starts, and it feeds comboBoxLambda and the eigenvector modes that use
        /// computed λ values.
        /// </summary>
        MCMat mcEvs = null!;
        MCEvsParameters mcEvsParameters = null!;
        /// <summary>
        /// The last started tasks. questionForCancellation checks them before any action that
        /// changes state.
        /// </summary>
        Task actionWorkerEvs_Task = null!;
        Task actionWorkerEVecs_Task = null!;
        /// <summary>
        /// Cursor saved at construction so dialogIsEnabled(true) can restore it after the wait
        /// cursor.
        /// </summary>
        Cursor orgCursor = null!;
        public MCWindowOpMatrixEigenvalues(List <MCScalar> pOSL, List <MCMat> pOML, List <MCFct> pOFL)
        {
            InitializeComponent();
            Uri iconUri = new Uri("pack://application:,,,/" + "MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);
            actionWorkerEvs_Task = null!;
            actionWorkerEVecs_Task = null!;
            orgCursor = this.Cursor;

            // The view buttons stay hidden until a computation has placed a result matrix in the
            // local list.
            buttonViewMatrixEvs.Visibility = Visibility.Hidden;
            buttonViewMatrixEVecs.Visibility = Visibility.Hidden;

            MCOptions mainOptions = MCOptions.getMainOptionElement();
            mcA = null!;
            mcEvs = null!;
            mcEvsParameters = new(mainOptions);

            pOrgFctList = pOFL;
            pOrgMatList = pOML;
            pOrgScalarList = pOSL;
            localScalarList = new();
            localMatList = new();
            localFctList = new();

            // A null caller list simply leaves its local list empty.
            if (pOrgScalarList != null)
            {
                foreach (MCScalar s in pOrgScalarList)
                {
                    localScalarList.Add(s.getCopy());
                }
            }
            if (pOrgMatList != null)
            {
                foreach (MCMat m in pOrgMatList)
                {
                    localMatList.Add(m.getCopy());
                }
            }
            if (pOrgFctList != null)
            {
                foreach (MCFct f in pOrgFctList)
                {
                    localFctList.Add(f.getCopy());
                }
            }

            // The name boxes offer small and capital Greek letters. The eigenvalue result defaults
            // to "λ" and the eigenvector result to "xe".
            textBoxEvs_Name.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxEvs_Name.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxEvs_Name.Text = "λ";
            textBoxEVecs_Name.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxEVecs_Name.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxEVecs_Name.Text = "xe";
            textBoxLambdaSpecific.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxLambdaSpecific.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            labelEvs.Content = "Eigenwerte [ λ ] =";
            radioButtonLambda.Content = "λ = ";
            radioButtonAll.Content = "allen λ's";
            radioButtonSpecific.Content = "λ = ";

            // By default, eigenvectors are computed for all eigenvalues, with the integer-rounding
            // checkbox ticked.
            radioButtonAll.IsChecked = true;
            checkBoxGanzZahl.IsChecked = true;
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }
        /// <summary>
        /// The combo boxes are filled only when the window loads. The item order of
        /// comboBoxSolvingMethod and comboBoxEVecsMethod must match the numeric values of
        /// MCMatEigenvalueAlg and MCMatEigenvectorAlg, because the click handlers cast
        /// SelectedIndex straight to those enums.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                updateComboBoxMatrix();
                comboBoxSolvingMethod.Items.Add("QR-Algorithmus");
                comboBoxSolvingMethod.Items.Add("Polynom-Nullstellen-Berechnung");
                comboBoxSolvingMethod.SelectedIndex = 1;
                comboBoxEVecsMethod.Items.Add("Methode GJP mit Wertevorgabe");
                comboBoxEVecsMethod.Items.Add("Methode mit Pseudoinversen");
                comboBoxEVecsMethod.SelectedIndex = 1;
                // Selects the first listed matrix. If no square matrix exists, the box stays empty
                // and the actions report an invalid name.
                comboBoxMatrixA.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Rebuilds the matrix choice from the local list, offering only square matrices because
        /// only they have eigenvalues. The earlier selection is restored by name, so it survives
        /// the rebuild if that matrix is still listed.
        /// </summary>
        private void updateComboBoxMatrix()
        {
            string prevsel = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
            comboBoxMatrixA.Items.Clear();
            foreach (MCMat m in localMatList)
            {
                if (m.isQuadratic())
                {
                    comboBoxMatrixA.Items.Add(m.name);
                }
            }
            comboBoxMatrixA.SelectedItem = prevsel;
        }
        /// <summary>
        /// Lists one display string per row of the first column of mcEvs. The previous index is
        /// kept, and -1 (nothing selected) becomes 0. When mcEvs is null the box is left empty.
        /// </summary>
        private void updateComboBoxLambda()
        {
            int sel = comboBoxLambda.SelectedIndex;
            comboBoxLambda.Items.Clear();
            if (mcEvs == null) return;
            for (int i = 0; i < mcEvs.rows; i++)
            {
                comboBoxLambda.Items.Add(mcEvs.m[i, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false));
            }
            comboBoxLambda.SelectedIndex = Math.Max(sel, 0);
        }
        /// <summary>
        /// Double-clicking opens the matrix definition dialog on the local lists for the selected
        /// name. The choice is rebuilt only when that dialog returns true, so new or changed square
        /// matrices show up.
        /// </summary>
        private void comboBoxMatrixA_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                string name = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
                MCWindowDefMatrix widmat = new(localScalarList, localMatList, localFctList, name);
                bool? result = widmat.ShowDialog();
                if (result == true)
                {
                    updateComboBoxMatrix();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }

        }
        /// <summary>
        /// Refreshes the determinant caption for the selected matrix name.
        /// </summary>
        private void comboBoxMatrixA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (comboBoxMatrixA.SelectedItem == null)
                {
                    labelDet.Content = "Det()";
                }
                else
                {
                    // WPF labels treat a single underscore as an access-key marker, so each "_" is
                    // doubled to display it literally, e.g. "A_1" becomes "Det(A__1)=".
                    labelDet.Content = "Det(" + comboBoxMatrixA.SelectedItem.ToString()!.Replace("_", "__") + ")=";
                }

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// True when MCExpression.isValidName reports NO_ERROR. Otherwise rc_str holds the message
        /// that callers append to their error text.
        /// </summary>
        private bool validationCheck(string name, ref string rc_str)
        {
            bool rc = true;
            if (MCExpression.isValidName(name, ref rc_str) != MCExpression.MCErrorType.NO_ERROR)
            {
                rc = false;
            }
            return rc;
        }
        /// <summary>
        /// One handler serves three view buttons, and the sender decides which name to look up.
        /// Result names go through getPreparedNameString just as when the results were created, so
        /// the case-sensitive lookup finds the same matrix.
        /// </summary>
        private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                string name;
                if ((sender as Button) == buttonViewMatrixA)
                {
                    name = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
                }
                else if ((sender as Button) == buttonViewMatrixEvs)
                {
                    name = MCExpression.getPreparedNameString(textBoxEvs_Name.Text);
                }
                else if ((sender as Button) == buttonViewMatrixEVecs)
                {
                    name = MCExpression.getPreparedNameString(textBoxEVecs_Name.Text);
                }
                else
                {
                    name = string.Empty;
                }

                if (name.Length > 0)
                {
                    MCMat? mat = localMatList.Find(x => string.Compare(x.name, name) == 0);
                    if (mat != null)
                    {
                        MCWindowDefMatrixData w = new(localScalarList, localMatList, localFctList, mat);
                        _ = w.ShowDialog();
                        // The data window is disposed right after its modal ShowDialog returns.
                        w.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// The parameter dialog gets the shared mcEvsParameters instance, so any values it changes
        /// are read by the next worker run.
        /// </summary>
        private void buttonParametersEvs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                MCWindowOpMatrixEigenvaluesNumParams wop = new(mcEvsParameters);
                _ = wop.ShowDialog();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
            return;
        }
        /// <summary>
        /// Opens the eigenvector parameter dialog on the same mcEvsParameters instance used by the
        /// eigenvalue dialog.
        /// </summary>
        private void buttonParametersEVecs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                MCWindowOpMatrixEigenvectorNumParams wop = new(mcEvsParameters);
                _ = wop.ShowDialog();

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
            return;

        }

        /// <summary>
        /// Only the combo boxes are disabled during a run; the buttons stay active and are guarded
        /// by questionForCancellation instead. Each call also resets the MCTask cancellation source
        /// and token, so a task started right after dialogIsEnabled(false) receives a fresh token.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            comboBoxMatrixA.IsEnabled = isEn;
            comboBoxSolvingMethod.IsEnabled = isEn;
            comboBoxLambda.IsEnabled = isEn;
            comboBoxEVecsMethod.IsEnabled = isEn;
            Cursor = isEn==true ? orgCursor : Cursors.Wait;

            MCTask.resetCtsAndToken();
        }
        /// <summary>
        /// Asks MCTask about each running task. Because || short-circuits, the eigenvector task is
        /// not asked when the eigenvalue task already returned true. A true result makes every
        /// caller abandon its action.
        /// </summary>
        private bool questionForCancellation()
        {
            return MCTask.questionForCancellation(actionWorkerEvs_Task) ||
                   MCTask.questionForCancellation(actionWorkerEVecs_Task);
        }
        /// <summary>
        /// Validates the selected matrix and the result name, collecting all messages before
        /// showing them once. It then runs the symbolic/numeric check, packs the inputs and starts
        /// actionWorkerEvs in the background.
        /// </summary>
        private void buttonActionEvs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                string rc_str = string.Empty;
                string tmp = string.Empty;
                MCMat? ma = null;
                // mh1 and mh2 stay null here. They pass through the worker to the QR routine and
                // back, and showActionWorkerResultEvs adds them to the list only when they are
                // non-null.
                MCMat? mh1 = null;
                MCMat? mh2 = null;
                MCMat? mevs = null;
                string name = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
                if (validationCheck(name, ref rc_str))
                {
                    ma = localMatList.Find(x => string.Compare(x.name, name) == 0);
                    // mcA is recorded as soon as the matrix name is valid, and mcEvs is dropped so
                    // eigenvalues of another matrix cannot be reused.
                    mcA = ma!;
                    mcEvs = null!;
                }
                else
                {
                    tmp += "\r\nIn der Matrix-Auswahl: " + rc_str;
                }
                name = MCExpression.getPreparedNameString(textBoxEvs_Name.Text);
                if (validationCheck(name, ref rc_str))
                {
                    mevs = new MCMat(name);
                }
                else
                {
                    tmp += "\r\nIn dem Bezeichner der Ergebnis-Eigenwerte: " + rc_str;
                }
                // Any validation message stops the run before old results are cleared or a task is
                // started.
                if (tmp.Length > 0)
                {
                    _ = MessageBox.Show("Prüfen Sie Ihre Eingaben auf Vollständigkeit!:\r\n" + tmp, "Fehler!");
                    return;
                }
                // Clears the previous determinant and hides both view buttons, because their
                // results no longer belong to the new run.
                labelDetValue.Content = string.Empty;
                buttonViewMatrixEvs.Visibility = Visibility.Hidden;
                buttonViewMatrixEVecs.Visibility = Visibility.Hidden;

                MCExpressionEval ee = new(localScalarList, localMatList, localFctList);
                // The run is abandoned unless MCVarious.symbolicNumericGegencheck returns true for
                // the selected matrix.
                if ((ma != null) && MCVarious.symbolicNumericGegencheck(ee, ma) != true)
                {
                    return;
                }
                MCObjPassedEvs objPassed = new();
                objPassed.mcMatA = ma!;
                objPassed.mcMatH1 = mh1!;
                objPassed.mcMatH2 = mh2!;
                objPassed.mcMatEvs = mevs!;
                // The combo index is cast directly to the algorithm enum; see Window_Loaded for
                // the required item order.
                objPassed.mcAlg = (MCMat.MCMatEigenvalueAlg) comboBoxSolvingMethod.SelectedIndex;

                mcEvs                   = null!;
                // dialogIsEnabled(false) must come before StartNew, because it resets
                // MCTask.cancellationToken, which is then passed to the new task.
                dialogIsEnabled(false);
                actionWorkerEvs_Task = Task.Factory.StartNew(() => actionWorkerEvs(objPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // If anything fails before the task starts, the controls are re-enabled so the
                // dialog does not stay locked.
                dialogIsEnabled(true);
                MCVarious.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }
        /// <summary>
        /// Delegate type for marshalling the eigenvalue result back to the UI thread through
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void showActionWorkerResultDelegateEvs(MCObjPassedEvs objPassed);
        /// <summary>
        /// Runs on the UI thread after actionWorkerEvs. It re-enables the controls, adds any helper
        /// matrices whose names are not yet in the local list, and shows a message for
        /// cancellation, exceptions or any non-empty error text. On success it stores the
        /// eigenvalue matrix and refreshes the combos and the determinant label.
        /// </summary>
        private void showActionWorkerResultEvs(MCObjPassedEvs objPassed)
        {
            try
            {
                dialogIsEnabled(true);
                MCScalar? det       = objPassed.det;
                MCMat? ma           = objPassed.mcMatA;
                MCMat? mh1          = objPassed.mcMatH1;
                MCMat? mh2          = objPassed.mcMatH2;
                MCMat? mevs         = objPassed.mcMatEvs;
                MCMat.MCMatError rc = objPassed.rc;
                if (mh1 != null)
                {
                    MCMat? tmp = localMatList.Find(x => string.Compare(x.name, mh1.name) == 0);
                    if (tmp == null)
                    {
                        localMatList.Add(mh1);
                    }
                }
                if (mh2 != null)
                {
                    MCMat? tmp = localMatList.Find(x => string.Compare(x.name, mh2.name) == 0);
                    if (tmp == null)
                    {
                        localMatList.Add(mh2);
                    }
                }
                if (rc==MCMat.MCMatError.CANCELLED_BY_USER)
                {
                    _ = MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n" +
                      "\n" + "rc = [" + rc.ToString() + "]" +
                      "\r\n" + objPassed.excStr,
                      "Fehler aufgetreten!");        
                }
                else if (rc==MCMat.MCMatError.EXCEPTION)
                {
                    _ = MessageBox.Show("Exception aufgetreten!\r\n" +
                      "\n" + "rc = [" + rc.ToString() + "]" +
                      "\r\n[" + objPassed.excStr + "]",
                      "Fehler");                    
                }
                else if (objPassed.excStr.Length > 0)
                {
                    _ = MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n" +
                      "\n" + "rc = [" + rc.ToString() + "]" +
                      "\r\n" + objPassed.excStr,
                      "Fehler aufgetreten!");
                }
                // The result is placed and stored in mcEvs only if it passes
                // MCVarious.validationCheck. Otherwise mcEvs stays null and the λ list that is
                // rebuilt afterwards stays empty.
                if (rc == MCMat.MCMatError.NO_ERROR)
                {
                    if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mevs!))
                    {
                        MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mevs!);
                        mcEvs = mevs!;
                        buttonViewMatrixEvs.Visibility = Visibility.Visible;
                    }
                    updateComboBoxMatrix();
                    updateComboBoxLambda();
                    // The first eigenvalue is selected, so the "λ =" eigenvector mode has a valid
                    // index straight away.
                    comboBoxLambda.SelectedIndex = 0;
                    labelDetValue.Content = det?.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false)??string.Empty;
                }
                else
                {
                    // On any failure the λ choices are removed; mcEvs was already nulled when the
                    // run started.
                    comboBoxLambda.Items.Clear();
                }

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Background worker for eigenvalues. It evaluates the matrix against the local lists and
        /// copies the numeric values into ma, then calls the QR or polynomial routine with
        /// tolerances from mcEvsParameters. It turns rc into a readable message or the determinant
        /// and always returns through the dispatcher.
        /// </summary>
        private void actionWorkerEvs(object obj_para)
        {
            MCObjPassedEvs objPassed   = (MCObjPassedEvs)obj_para;
            string         excStr      = string.Empty;
            try
            {
                MCOptions      opt      = mcEvsParameters.localOpt;
                MCMat           ma      = objPassed.mcMatA;
                MCMat          mh1      = objPassed.mcMatH1;
                MCMat          mh2      = objPassed.mcMatH2;
                MCMat         mevs      = objPassed.mcMatEvs;
                MCMat.MCMatEigenvalueAlg algn = objPassed.mcAlg;
                MCMat.MCMatError  rc    = MCMat.MCMatError.UNDEF;

                MCExpressionEval ee = new(localScalarList, localMatList, localFctList);
                MCSymTab sym = ee.eval(ma, 0);
                ma.getNumericValuesFrom(sym.mcMat);
                // If the algorithm value matches neither branch, rc stays UNDEF and the generic
                // failure message is produced.
                if (algn == MCMat.MCMatEigenvalueAlg.QR_ALGORITHM)
                {
                    rc = MCMat.calc_Eigenvalues_QRMethod(ma, mh1, mh2, mevs, opt.toleranceForQREigenvalues,
                                                         opt.qrSteps, opt.qrDeltaPercentage);
                }
                else if (algn == MCMat.MCMatEigenvalueAlg.POLYNOM)
                {
                    MCPolynom.MCZeroDetectionParameters zeroParams = new();
                    zeroParams.getParamsForEvsCalculation(opt);
                    rc = MCMat.calc_Eigenvalues_PolynomMethod(ma, mevs, zeroParams);
                }
                if (rc != MCMat.MCMatError.NO_ERROR)
                {
                    excStr += "\r\nDie Eigenwerte konnten nicht berechnet werden!\r\n";
                    if (rc == MCMat.MCMatError.ERROR_ILL_CONDITIONED)
                    {
                        excStr += "\r\nEventuell bringt eine höhere Anzahl von Schritten Abhilfe!";
                    }
                    else if (rc == MCMat.MCMatError.ERROR_RESULT_APPARENTLY_FALSE)
                    {
                        // This case replaces the text built so far instead of appending to it.
                        excStr = "Die berechneten Eigenwerte sind anscheinend unbrauchbar und weichen zu sehr von einem vermeintlich richtigen Ergebnis ab!\r\nSie konnten nicht zuverlässig richtig berechnet werden!";
                    }
                    else if (rc == MCMat.MCMatError.ERROR_NOT_CONVERGENT_YET)
                    {
                        excStr += "\r\nEventuell schafft eine großzügigere (Zero-)Toleranz für die Eigenwert-Berechnung Abhilfe, einstellbar im Dialog \"Datei\"->\"Einstellungen\"->\"Parameter Eigenwerte...\" oder temporär hier im Dialog unter \"Parameter...\".\r\n";
                    }
                }
                else
                {
                    // The determinant is the product of the eigenvalues (with multiplicity): for
                    // eigenvalues 2, 3 and -1 the loop gives 1·2·3·(-1) = -6. It starts at 1.0, so
                    // a matrix with no rows yields 1.
                    MCScalar det = new(1.0);
                    for (int i = 0; i < mevs.rows; i++)
                    {
                        det *= mevs.m[i, 0];
                    }
                    objPassed.det = det;
                }

                objPassed.rc        = rc;
                objPassed.excStr    = excStr;
            }
            catch (Exception exc)
            {
                // Cancellation through the token is reported as CANCELLED_BY_USER; any other
                // exception is reported as EXCEPTION with its message.
                objPassed.excStr = exc.Message;
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.CANCELLED_BY_USER : MCMat.MCMatError.EXCEPTION;
            }
            // Reached on success, failure and exception alike, so the UI is always re-enabled.
            // Invoke blocks the worker until the UI-thread method returns.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegateEvs(showActionWorkerResultEvs), objPassed);
        }
        /// <summary>
        /// Checks that eigenvalues exist (not needed in the single-λ mode) and that the selected
        /// matrix is the one mcA recorded. It sizes the result like the matrix, chooses which
        /// eigenvalues to use, encodes that choice in EvsIndex and starts actionWorkerEVecs.
        /// </summary>
        private void buttonActionEVecs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;

                string rc_str = string.Empty;
                string tmp = string.Empty;
                MCMat? ma = null;
                MCMat? mevs = null;
                string name = comboBoxMatrixA.SelectedItem?.ToString() ?? string.Empty;
                // IsChecked is a nullable bool, so these guards apply only when the single-λ radio
                // button is explicitly unchecked.
                if (mcA == null)
                {
                    if (radioButtonSpecific.IsChecked == false)
                    {
                        MessageBox.Show("Es wurden noch keine Eigenwerte berechnet!", "Fehler");
                        return;
                    }
                }
                if (mcEvs==null)
                {
                    if (radioButtonSpecific.IsChecked == false)
                    {
                        MessageBox.Show("Es liegen aktuell keine Eigenwerte vor!", "Fehler");
                        return;                        
                    }
                }
                if (validationCheck(name, ref rc_str))
                {
                    ma = localMatList.Find(x => string.Compare(x.name, name) == 0);
                    if (mcA!=null && string.Compare(name, mcA.name)!=0)
                    {
                        MessageBox.Show(
                            "Prüfen Sie die Auswahl der Matrix!\r\n"+
                            "\r\n"+
                            "Die aktuell vorliegenden Eigenwerte wurden vorher von der Matrix [" + mcA.name + "] berechnet.",
                            "Fehler");
                        return;
                    }
                }
                else
                {
                    tmp += "\r\nIn dem Bezeichner der ausgewählten Matrix: " + rc_str;
                }
                name = MCExpression.getPreparedNameString(textBoxEVecs_Name.Text);
                if (validationCheck(name, ref rc_str))
                {
                    // The result placeholder is created only when the matrix was found; its real
                    // size is set by the worker.
                    mevs = ma != null ? new MCMat(name, ma.rows, ma.columns, false) : null;
                }
                else
                {
                    tmp += "\r\nIn dem Bezeichner des Ergebnis-Eigenvektors: " + rc_str;
                }
                if (tmp.Length > 0)
                {
                    MessageBox.Show("Prüfen Sie Ihre Eingaben auf Vollständigkeit!\r\n" + tmp, "Fehler!");
                    return;
                }
                if (ma == null)
                {
                    MessageBox.Show("Prüfen Sie Ihre Eingaben auf Vollständigkeit!\r\n" +
                                    "Die ausgewählte Matrix konnte nicht gefunden werden!", "Fehler");
                    return;                    
                }
                MCObjPassedEVecs objPassed = new();
                objPassed.mcMatA = ma;

                if (radioButtonSpecific.IsChecked == false)
                {
                    // In the modes that use computed eigenvalues, the worker receives getCopy of
                    // mcEvs rather than mcEvs itself.
                    objPassed.mcMatEvs = mcEvs.getCopy();
                }
                else if(radioButtonSpecific.IsChecked == true)
                {
                    // In the single-λ mode, the typed expression is evaluated against the local
                    // lists into a 1x1 matrix and must come out as a scalar.
                    objPassed.mcMatEvs = new MCMat("Evs", 1,1,false);
                    MCMat.emptyFill(objPassed.mcMatEvs);
                    MCExpressionEval ee = new(localScalarList, localMatList, localFctList);
                    MCSymTab sym = ee.eval(MCExpression.prepareForProcessing(textBoxLambdaSpecific.Text), 0);
                    if (sym.isScalar())
                    {
                        objPassed.mcMatEvs.m[0,0] = sym.mcScalar;
                    }
                    else
                    {
                        MessageBox.Show("Prüfen Sie Ihre Eingaben!\r\n" + "Der eingegebene Eigenwert wurde nicht als Skalar erkannt!", "Fehler");
                        return;                        
                    }
                }
                objPassed.mcMatEvectors = mevs!;
                objPassed.mcAlg = (MCMat.MCMatEigenvectorAlg)comboBoxEVecsMethod.SelectedIndex;
                // EvsIndex encoding: -2 means all eigenvalues, -3 the typed λ, 0 or more the row
                // chosen in comboBoxLambda, and -1 nothing chosen. An empty λ list gives
                // SelectedIndex -1, which triggers the message below.
                objPassed.EvsIndex = -1;

                if (radioButtonAll.IsChecked == true)
                {
                    objPassed.EvsIndex = -2;
                }
                else if(radioButtonLambda.IsChecked == true)
                {
                    objPassed.EvsIndex = comboBoxLambda.SelectedIndex;
                }
                else if (radioButtonSpecific.IsChecked == true)
                {
                    objPassed.EvsIndex = -3;
                }
                if (objPassed.EvsIndex == -1)
                {
                    MessageBox.Show("Prüfen Sie Ihre Eingaben auf Vollständigkeit!\r\n\r\n" +
                                    "Es ist kein Eigenwert für die Eigenvektor-Berechnung ausgewählt!\r\n", "Fehler");
                    return;
                }
                // The checkbox state is passed to the worker, which applies the eigenvalue
                // rounding tolerance only when this flag is set.
                objPassed.isGanzzahlChecked = checkBoxGanzZahl.IsChecked == true;

                buttonViewMatrixEVecs.Visibility = Visibility.Hidden;
                dialogIsEnabled(false);
                actionWorkerEVecs_Task = Task.Factory.StartNew(() => actionWorkerEVecs(objPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                dialogIsEnabled(true);
                MCVarious.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        /// <summary>
        /// Delegate type for marshalling the eigenvector result back to the UI thread.
        /// </summary>
        private delegate void showActionWorkerResultDelegateEVecs(MCObjPassedEVecs objPassed);
        /// <summary>
        /// Runs on the UI thread after actionWorkerEVecs. It re-enables the controls, reports
        /// cancellation, exceptions or error text, and on success places the eigenvector matrix in
        /// the local list and shows its view button.
        /// </summary>
        private void showActionWorkerResultEVecs(MCObjPassedEVecs objPassed)
        {
            try
            {
                dialogIsEnabled(true);
                MCMat?  ma      = objPassed.mcMatA;
                MCMat? mevecs   = objPassed.mcMatEvectors;
                MCMat.MCMatError rc = objPassed.rc;
                if (rc == MCMat.MCMatError.CANCELLED_BY_USER)
                {
                    _ = MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n" +
                      "\n" + "rc = [" + rc.ToString() + "]" +
                      "\r\n" + objPassed.excStr,
                      "Fehler aufgetreten!");
                }
                else if (rc == MCMat.MCMatError.EXCEPTION)
                {
                    _ = MessageBox.Show("Exception aufgetreten!\r\n" +
                      "\n" + "rc = [" + rc.ToString() + "]" +
                      "\r\n[" + objPassed.excStr + "]",
                      "Fehler");
                }
                else if (objPassed.excStr.Length > 0)
                {
                    _ = MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n" +
                      "\n" + "rc = [" + rc.ToString() + "]" +
                      "\r\n" + objPassed.excStr,
                      "Fehler aufgetreten!");
                }
                // Result placement needs both NO_ERROR and a passing MCVarious.validationCheck;
                // otherwise the list is left unchanged.
                if (rc == MCMat.MCMatError.NO_ERROR && MCVarious.validationCheck(localScalarList, localMatList, localFctList, mevecs!))
                {
                    MCVarious.placeMCMatInList(localScalarList, localMatList, localFctList, mevecs!);
                    buttonViewMatrixEVecs.Visibility = Visibility.Visible;
                    updateComboBoxMatrix();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Background worker for eigenvectors. Each selected eigenvalue yields a matrix of
        /// candidate vectors in eVector. Each column becomes a single vector, which is kept only if
        /// it is not a null vector and is linearly independent of those already kept. Finally the
        /// kept vectors become the columns of the result matrix.
        /// </summary>
        private void actionWorkerEVecs(object obj_para)
        {
            MCObjPassedEVecs objPassed      = (MCObjPassedEVecs)obj_para;
            string           excStr         = string.Empty;
            try
            {
                MCOptions      opt          = mcEvsParameters.localOpt;
                MCMat           ma          = objPassed.mcMatA;
                MCMat         mevs          = objPassed.mcMatEvs;
                MCMat.MCMatEigenvectorAlg algn = objPassed.mcAlg;
                MCMat.MCMatError  rc        = MCMat.MCMatError.UNDEF;
                
                MCExpressionEval ee = new(localScalarList, localMatList, localFctList);
                MCSymTab sym = ee.eval(ma, 0);
                ma.getNumericValuesFrom(sym.mcMat);
                // When the result matrix is null the body is skipped and rc stays UNDEF.
                if (objPassed.mcMatEvectors != null)
                {
                    MCMat.emptyFill(objPassed.mcMatEvectors);
                    List<MCMat> evectorsCollect = new();
                    // eVector is reused for every eigenvalue and is overwritten by each algorithm
                    // call.
                    MCMat eVector = new MCMat("eVector");
                    for (int zz = 0; zz < mevs.rows; zz++)
                    {
                        if (objPassed.EvsIndex == -1)
                        {
                            rc = MCMat.MCMatError.UNDEF;
                            excStr = "Es ist kein Eigenwert für die Eigenvektor-Berechnung ausgewählt!\r\n";
                            break;
                        }
                        // Negative indices (-2, -3) process every row; in the -3 case mevs has
                        // exactly one row. A non-negative index processes only that row. If no row
                        // matches, rc stays UNDEF.
                        if (objPassed.EvsIndex < 0 || objPassed.EvsIndex == zz)
                        {
                            // In "all" mode an eigenvalue is skipped when it lies close to an
                            // earlier one: |λz − λy| ≤ |λz|·eigenvaluesDifferencePercentage. With
                            // factor 0.01, λ0 = 2.0 and λ1 = 2.01 give 0.01 ≤ 0.0201, so λ1 is
                            // skipped. A zero eigenvalue is skipped only on an exact match.
                            if (objPassed.EvsIndex == -2)
                            {
                                bool hit = false;
                                for (int yy = 0; yy < zz; yy++)
                                {
                                    if (MCScalar.abs(mevs.m[zz, 0] - mevs.m[yy, 0]) <= MCScalar.abs(mevs.m[zz, 0]) * opt.eigenvaluesDifferencePercentage)
                                    {
                                        hit = true;
                                        break;
                                    }
                                }
                                if (hit)
                                {
                                    continue;
                                }
                            }

                            // Applies alterGanzzahlWithTolerance with eigenvaluesGanzzahlTolerance
                            // to the eigenvalue before it is used, but only when the checkbox was
                            // ticked.
                            if (objPassed.isGanzzahlChecked)
                            {
                                mevs.m[zz, 0].alterGanzzahlWithTolerance(opt.eigenvaluesGanzzahlTolerance);
                            }
                            if (algn == MCMat.MCMatEigenvectorAlg.FIRST_ALG_GJP)
                            {
                                rc = MCMat.calc_Eigenvectors_setGJP(ma, mevs.m[zz, 0],
                                                                         eVector,
                                                                         opt.toleranceForEigenvectorsGJP);
                            }
                            else if (algn == MCMat.MCMatEigenvectorAlg.SECOND_ALG_PSEUDOINVERSE)
                            {
                                rc = MCMat.calc_Eigenvectors_PseudoInverse(ma, mevs.m[zz, 0],
                                                                                eVector,
                                                                                opt.toleranceForEigenvectorsPseudoInv);
                            }

                            if (rc == MCMat.MCMatError.NO_ERROR)
                            {
                                // Collection stops once ma.columns vectors have been kept, even if
                                // eVector has more columns left.
                                for (int i = 0; (evectorsCollect.Count < ma.columns) && (i < eVector.columns); i++)
                                {
                                    MCMat evec = new MCMat("tmpEVec_" + zz.ToString() + "_" + i.ToString(),
                                                     eVector.rows, 1, false);
                                    for (int j = 0; j < eVector.rows; j++)
                                    {
                                        evec.m[j, 0] = eVector.m[j, i];
                                    }
                                    // Null vectors and vectors that depend linearly on the vectors
                                    // already collected are dropped, so repeated eigenvalues do
                                    // not add duplicate directions.
                                    if (evec.isNullVector(opt.toleranceForEigenvectorsIsNullvector) ||
                                       (MCMat.isLinearIndependent(evectorsCollect, evec, opt.toleranceForEigenvectorsLinearIndependence) != MCMat.MCMatError.NO_ERROR))
                                    {
                                        continue;
                                    }
                                    evectorsCollect.Add(evec);
                                }
                            }
                            else
                            {
                                // Every failing rc ends the whole loop, so later eigenvalues are
                                // not tried after the first failure.
                                excStr = "Die Eigenvektoren konnten nicht berechnet werden!\r\n\n";
                                if (rc == MCMat.MCMatError.ERROR_RESULT_APPARENTLY_FALSE)
                                {
                                    excStr += "Die berechneten Eigenvektoren weichen zu sehr von einem vermeintlich richtigen Ergebnis ab und sind anscheinend unbrauchbar!\r\nSie konnten nicht zuverlässig richtig berechnet werden!\r\n";
                                    break;
                                }
                                else if (rc == MCMat.MCMatError.ERROR_IN_EIGENVALUEPROBLEM)
                                {
                                    excStr += "Zu dem Eigenwert λ=[" + mevs.m[zz, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] konnte kein Eigenwert-Problem mit einem unterbestimmten Gleichungssystem ermittelt werden.\r\nDie Eigenvektoren konnten nicht zuverlässig richtig berechnet werden!\r\n"
                                           +"\nAbhilfe schafft evtl. eine großzügigere Toleranz für die Eigenvektor-Berechnung, einstellbar im Dialog \"Datei\"->\"Einstellungen\"->\"Parameter Eigenwerte...\" oder temporär hier im Dialog unter \"Parameter...\".\r\n";
                                    break;
                                }
                                break;
                            }
                        }
                    }
                    // More kept vectors than matrix rows is treated as an invalid result and
                    // turned into ERROR_LIST_SIZE.
                    if (rc == MCMat.MCMatError.NO_ERROR && evectorsCollect.Count > ma.rows)
                    {
                        excStr = "Die Eigenvektoren konnten nicht zuverlässig richtig berechnet werden! Insgesamt wurden [" +
                                 evectorsCollect.Count.ToString() +
                                 "] Eigenvektoren gefunden. Die ausgewählte Matrix [" + ma.name + "] ist aber nur von der Dimension ["+
                                 ma.rows + "x"+ ma.columns + "]!\r\n" +
                                 "\n"+
                                 "Die Anzahl der berechneten Eigenvektoren ist also zu hoch und kann nicht stimmen!";
                        rc = MCMat.MCMatError.ERROR_LIST_SIZE;
                    }
                    if (rc == MCMat.MCMatError.NO_ERROR)
                    {
                        // Replaces the placeholder with a rows × count matrix under the same name,
                        // one vector per column. A 3x3 matrix with two kept vectors gives a 3x2
                        // result.
                        objPassed.mcMatEvectors = new(objPassed.mcMatEvectors.name, ma.rows, evectorsCollect.Count, false);
                        int i = 0;
                        foreach (MCMat m in evectorsCollect)
                        {
                            for (int j = 0; j < m.rows; j++)
                            {
                                objPassed.mcMatEvectors.m[j, i] = m.m[j, 0];
                            }
                            i++;
                        }
                    }
                }

                objPassed.rc        = rc;
                objPassed.excStr    = excStr;
            }
            catch (Exception exc)
            {
                // Same mapping as in actionWorkerEvs: a cancellation exception becomes
                // CANCELLED_BY_USER, any other exception becomes EXCEPTION.
                objPassed.excStr = exc.Message;
                objPassed.rc = MCTask.isOperationCanceledException(exc) ? MCMat.MCMatError.CANCELLED_BY_USER: MCMat.MCMatError.EXCEPTION;
            }
            // Always hands the result object to the UI thread, which re-enables the dialog.
            this.Dispatcher.Invoke(new showActionWorkerResultDelegateEVecs(showActionWorkerResultEVecs), objPassed);
        }
        /// <summary>
        /// Closes without touching the caller's lists; only the local working copies are cleared.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                localScalarList.Clear();
                localMatList.Clear();
                localFctList.Clear();
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// Replaces the contents of the caller's lists with the local objects themselves, not new
        /// copies. The local lists are cleared afterwards, which removes only the references they
        /// hold, and DialogResult is set to true.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (questionForCancellation()) return;
                pOrgScalarList.Clear();
                pOrgMatList.Clear();
                pOrgFctList.Clear();
                foreach (MCScalar s in localScalarList)
                {
                    pOrgScalarList.Add(s);
                }
                foreach (MCMat m in localMatList)
                {
                    pOrgMatList.Add(m);
                }
                foreach (MCFct f in localFctList)
                {
                    pOrgFctList.Add(f);
                }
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
        /// F1 opens the compiled help file at this dialog's keyword. Escape goes through the cancel
        /// handler, which does not use its event arguments, so null is passed.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Eigenwerte und -vektoren einer Matrix");
            }
            else if (e.Key == Key.Escape)
            {
                buttonCancel_Click(sender, null!);
            }
        }
        /// <summary>
        /// Vetoes closing, including via Close() from OK or Cancel, when questionForCancellation
        /// returns true for a running task.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (questionForCancellation()) e.Cancel = true; 
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Carries inputs to actionWorkerEvs and results back. The UI sets the matrices and the
        /// algorithm; the worker sets det, rc and excStr. rc starts as UNDEF so a result that never
        /// got set is not read as success.
        /// </summary>
        private class MCObjPassedEvs
        {
            public MCMat        mcMatA;
            public MCMat        mcMatH1;
            public MCMat        mcMatH2;
            public MCMat        mcMatEvs;
            public MCScalar     det;
            public MCMat.MCMatEigenvalueAlg mcAlg;
            public MCMat.MCMatError rc;
            public string       excStr;
            public MCObjPassedEvs()
            {
                mcMatA = null!;
                mcMatH1 = null!;
                mcMatH2 = null!;
                mcMatEvs = null!;
                det = null!;
                mcAlg = MCMat.MCMatEigenvalueAlg.UNDEF;
                rc = MCMat.MCMatError.UNDEF;
                excStr = string.Empty; 
            }

        }
        /// <summary>
        /// Carries inputs to actionWorkerEVecs and results back. EvsIndex uses the encoding set in
        /// buttonActionEVecs_Click, with -1 as the default meaning nothing selected. On success the
        /// worker replaces mcMatEvectors with a newly sized matrix.
        /// </summary>
        private class MCObjPassedEVecs
        {
            public MCMat              mcMatA;
            public MCMat              mcMatEvs;
            public MCMat              mcMatEvectors;
            public int                EvsIndex;
            public bool               isGanzzahlChecked;
            public MCMat.MCMatEigenvectorAlg mcAlg;
            public MCMat.MCMatError  rc;
            public string             excStr;
            public MCObjPassedEVecs()
            {
                mcMatA              = null!;
                mcMatEvs            = null!;
                mcMatEvectors       = null!;
                EvsIndex            = -1;
                isGanzzahlChecked   = true;
                mcAlg               = MCMat.MCMatEigenvectorAlg.UNDEF; 
                rc                  = MCMat.MCMatError.UNDEF; 
                excStr              = string.Empty;
            }
        }       
    }
}
