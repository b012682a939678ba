/*
 * Lets the user edit the six tolerance settings for eigenvector computation stored in the localOpt
 * of an MCWindowOpMatrixEigenvalues.MCEvsParameters object. These are the integer tolerance and
 * equality percentage for eigenvalues, the tolerances for the GJP and pseudoinverse methods, and
 * the tolerances for null vectors and linear independence. The constructor keeps the caller's
 * object, edits a working object obtained from getCopy, and fills the text boxes from it. On OK,
 * getDataItem parses all boxes and then validationCheck requires each value to be non-negative.
 * Only when both succeed does copyTo write the working object back before the window closes;
 * Cancel and Escape skip that step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOpMatrixEigenvectorNumParams.xaml
    /// </summary>
    public partial class MCWindowOpMatrixEigenvectorNumParams : Window
    {
        /// <summary>
        /// The caller's parameter object; the only write to it is copyTo in buttonOk_Click.
        /// </summary>
        private MCWindowOpMatrixEigenvalues.MCEvsParameters pOrgEvsParameters;
        /// <summary>
        /// Working object that receives parsed values; after a rejected OK it may hold partial
        /// edits, but these reach pOrgEvsParameters only through a later OK that passes both
        /// checks.
        /// </summary>
        private MCWindowOpMatrixEigenvalues.MCEvsParameters localEvsParameters;

        public MCWindowOpMatrixEigenvectorNumParams(MCWindowOpMatrixEigenvalues.MCEvsParameters pOEP)
        {
            InitializeComponent();

            string sPackIcon = "pack://application:,,,/MCAna_Icon28.png";
            Uri IconUri = new Uri(sPackIcon, UriKind.RelativeOrAbsolute);
            this.Icon = (ImageSource)System.Windows.Media.Imaging.BitmapFrame.Create(IconUri);

            pOrgEvsParameters = pOEP;
            localEvsParameters = pOrgEvsParameters.getCopy();
            // Must follow InitializeComponent, since fillData writes into the text boxes that call
            // creates.
            fillData(localEvsParameters);
        }

        /// <summary>
        /// Routes every caught exception in this window to the shared MCVarious handler with an
        /// empty third argument.
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// Formats all six localOpt values with the display precision of the main options element,
        /// so the shown digits follow that global setting and not mcPara.
        /// </summary>
        private void fillData(MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara)
        {
            MCOptions mainOpt = MCOptions.getMainOptionElement();

            textBoxeigenvaluesGanzzahlTolerance.Text = MCExpression.getValueString(mcPara.localOpt.eigenvaluesGanzzahlTolerance, mainOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            textBoxeigenvaluesDifferencePercentage.Text = MCExpression.getValueString(mcPara.localOpt.eigenvaluesDifferencePercentage, mainOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));

            textBoxToleranceEVecGJP.Text = MCExpression.getValueString(mcPara.localOpt.toleranceForEigenvectorsGJP, mainOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            textBoxToleranceEVecPseudoInv.Text = MCExpression.getValueString(mcPara.localOpt.toleranceForEigenvectorsPseudoInv, mainOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));

            textBoxNullvektorTolerance.Text = MCExpression.getValueString(mcPara.localOpt.toleranceForEigenvectorsIsNullvector, mainOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            textBoxLinearIndependenceTolerance.Text = MCExpression.getValueString(mcPara.localOpt.toleranceForEigenvectorsLinearIndependence, mainOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
        }

        /// <summary>
        /// Parses the six boxes in order into mcPara.localOpt. An unreadable box appends one line
        /// to errStr instead of aborting, so one message names every bad field. All six values are
        /// stored as doubles, with no integer cast as in the eigenvalue dialog.
        /// </summary>
        private bool getDataItem(MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara)
        {
            double fNumber;
            string errStr = string.Empty;

            try
            {
                if (!MCExpression.getDoubleFromString(textBoxeigenvaluesGanzzahlTolerance.Text, out fNumber))
                {
                    errStr += "- nicht lesbare Ganzzahl-Toleranz für Eigenwerte.\r\n";
                }
                mcPara.localOpt.eigenvaluesGanzzahlTolerance = fNumber;

                if (!MCExpression.getDoubleFromString(textBoxeigenvaluesDifferencePercentage.Text, out fNumber))
                {
                    errStr += "- nicht lesbare Toleranz für Gleichheit von Eigenwerten.\r\n";
                }
                mcPara.localOpt.eigenvaluesDifferencePercentage = fNumber;

                if (!MCExpression.getDoubleFromString(textBoxToleranceEVecGJP.Text, out fNumber))
                {
                    errStr += "- nicht lesbare Toleranz für Eigenvektorberechnung mit dem GJP-Verfahren.\r\n";
                }
                mcPara.localOpt.toleranceForEigenvectorsGJP = fNumber;

                if (!MCExpression.getDoubleFromString(textBoxToleranceEVecPseudoInv.Text, out fNumber))
                {
                    errStr += "- nicht lesbare Toleranz für Eigenvektorberechnung mit Pseudoinverser.\r\n";
                }
                mcPara.localOpt.toleranceForEigenvectorsPseudoInv = fNumber;

                if (!MCExpression.getDoubleFromString(textBoxNullvektorTolerance.Text, out fNumber))
                {
                    errStr += "- nicht lesbare Toleranz für Nullvektoren.\r\n";
                }
                mcPara.localOpt.toleranceForEigenvectorsIsNullvector = fNumber;

                if (!MCExpression.getDoubleFromString(textBoxLinearIndependenceTolerance.Text, out fNumber))
                {
                    errStr += "- nicht lesbare Toleranz für lineare Unabhängigkeit von Eigenvektoren.\r\n";
                }
                mcPara.localOpt.toleranceForEigenvectorsLinearIndependence = fNumber;

                // The user is told here; the caller sees only the boolean result.
                if (errStr.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\nEs konnten nicht alle Felder fehlerfrei eingelesen werden!\r\n\r\n" + errStr, "Fehler");
                }
            }
            catch (Exception eX)
            {
                showStdExceptionMessage(eX);
                return false;
            }

            // True only when every box parsed; an exception has already returned false.
            return errStr.Length == 0;
        }

        /// <summary>
        /// Applies only a lower bound: each of the six tolerances must be at least 0.0, and there
        /// is no upper limit. For example, an equality percentage of 250 passes, while -0.001 is
        /// rejected. Violations are collected into a single message.
        /// </summary>
        private bool validationCheck(MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara)
        {
            string errStr = string.Empty;
            bool bReturn = true;

            try
            {
                if (mcPara.localOpt.eigenvaluesGanzzahlTolerance < 0.0)
                {
                    errStr += "- Die Ganzzahl-Toleranz für Eigenwerte liegt unterhalb des zulässigen Werts [0.0].\r\n";
                }
                // Zero is allowed, since the test is strictly less than 0.0.
                if (mcPara.localOpt.eigenvaluesDifferencePercentage < 0.0)
                {
                    errStr += "- Die Toleranz für Gleichheit von Eigenwerten liegt unterhalb des zulässigen Werts [0.0].\r\n";
                }

                if (mcPara.localOpt.toleranceForEigenvectorsGJP < 0.0)
                {
                    errStr += "- Die Toleranz für Eigenvektoren-Berechnung mit GJP-Verfahren liegt unterhalb des zulässigen Werts [0.0].\r\n";
                }
                if (mcPara.localOpt.toleranceForEigenvectorsPseudoInv < 0.0)
                {
                    errStr += "- Die Toleranz für Eigenvektor-Berechnung mit Pseudoinverser liegt unterhalb des zulässigen Werts [0.0].\r\n";
                }

                if (mcPara.localOpt.toleranceForEigenvectorsIsNullvector < 0.0)
                {
                    errStr += "- Die Toleranz für Nullvektoren liegt unterhalb des zulässigen Werts [0.0].\r\n";
                }
                if (mcPara.localOpt.toleranceForEigenvectorsLinearIndependence < 0.0)
                {
                    errStr += "- Die Toleranz für lineare Unabhängigkeit von Eigenvektoren liegt unterhalb des zulässigen Werts [0.0].\r\n";
                }

                // An empty errStr means every value passed, so bReturn stays true.
                if (errStr.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errStr, "Fehler");
                    bReturn = false;
                }
            }
            catch (Exception eX)
            {
                showStdExceptionMessage(eX);
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Fills the boxes from a fresh MCOptions without touching localEvsParameters. The defaults
        /// are therefore applied only if the user then presses OK, when getDataItem reads them back
        /// from the boxes; Cancel after Default discards them.
        /// </summary>
        private void buttonDefault_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MCWindowOpMatrixEigenvalues.MCEvsParameters defPara = new MCWindowOpMatrixEigenvalues.MCEvsParameters(new MCOptions());
                fillData(defPara);
            }
            catch (Exception eX)
            {
                showStdExceptionMessage(eX);
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The || short-circuits: validationCheck runs only when all boxes parsed, so at
                // most one error message appears per click. A failure returns without closing,
                // leaving the user's text in place for correction.
                if (!getDataItem(localEvsParameters) || !validationCheck(localEvsParameters))
                {
                    return;
                }
                // The single point where the caller's object changes, reached only after parsing
                // and validation have both succeeded.
                localEvsParameters.copyTo(pOrgEvsParameters);
                this.Close();
            }
            catch (Exception eX)
            {
                showStdExceptionMessage(eX);
            }
        }

        /// <summary>
        /// F1 opens the compiled help file at the same keyword index entry as the eigenvalue
        /// dialog; Escape is treated as Cancel.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Eigenwerte und -vektoren einer Matrix");
            }
            else if (e.Key == Key.Escape)
            {
                // Null event args are passed because buttonCancel_Click does not read them.
                buttonCancel_Click(sender, null);
            }
            return;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }
    }
}
