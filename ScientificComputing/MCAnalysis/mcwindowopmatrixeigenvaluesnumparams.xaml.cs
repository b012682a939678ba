/*
 * Lets the user edit the numeric settings for eigenvalue computation held in the localOpt of an
 * MCWindowOpMatrixEigenvalues.MCEvsParameters object. These are the tolerance, step limit and
 * percentage for the QR method, and the tolerance and step limit for the polynomial-root method.
 * The constructor keeps the caller's object, takes a working object from getCopy and shows its
 * values in the text boxes. On OK, getDataItem parses the boxes into the working object and
 * validationCheck tests the ranges; only when both pass is the working object written back with
 * copyTo and the window closed. Cancel and Escape close the window without calling copyTo.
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
    /// Interaktionslogik für MCWindowOpMatrixEigenvaluesNumParams.xaml
    /// </summary>
    public partial class MCWindowOpMatrixEigenvaluesNumParams : Window
    {
        /// <summary>
        /// The caller's parameter object; the only write to it is the copyTo call in
        /// buttonOk_Click.
        /// </summary>
        private MCWindowOpMatrixEigenvalues.MCEvsParameters pOrgEvsParameters;
        /// <summary>
        /// Working object that the text boxes are parsed into; after a failed OK it may hold partly
        /// edited values, which reach pOrgEvsParameters only through a later successful OK.
        /// </summary>
        private MCWindowOpMatrixEigenvalues.MCEvsParameters localEvsParameters;

        public MCWindowOpMatrixEigenvaluesNumParams(MCWindowOpMatrixEigenvalues.MCEvsParameters pOEP)
        {
            InitializeComponent();

            string sPackIcon = "pack://application:,,,/MCAna_Icon28.png";
            Uri IconUri = new Uri(sPackIcon, UriKind.RelativeOrAbsolute);
            this.Icon = (ImageSource)System.Windows.Media.Imaging.BitmapFrame.Create(IconUri);

            pOrgEvsParameters = pOEP;
            // fillData has to run after InitializeComponent, because it writes into the text boxes
            // that call creates.
            localEvsParameters = pOrgEvsParameters.getCopy();
            fillData(localEvsParameters);
        }

        /// <summary>
        /// Forwards to the shared MCVarious handler with an empty third argument, so every catch
        /// block in this window reports errors the same way.
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// Uses the display precision of the main options element for all five values, so the
        /// digits shown depend on that global setting and not on mcPara.
        /// </summary>
        private void fillData(MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara)
        {
            MCOptions mainOpt = MCOptions.getMainOptionElement();

            textBoxToleranceEvsQR.Text = MCExpression.getValueString(mcPara.localOpt.toleranceForQREigenvalues, mainOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            textBoxEvsStepsQR.Text = MCExpression.getValueString(mcPara.localOpt.qrSteps, mainOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            textBoxQrPercentage.Text = MCExpression.getValueString(mcPara.localOpt.qrDeltaPercentage, mainOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));

            textBoxToleranceEvsPol.Text = MCExpression.getValueString(mcPara.localOpt.toleranceForPolynomEvs, mainOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            textBoxEvsStepsPol.Text = MCExpression.getValueString(mcPara.localOpt.maxPolynomEvsSteps, mainOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
        }

        /// <summary>
        /// Reads the five boxes in order into mcPara.localOpt. Each unreadable field adds one line
        /// to errStr, so a single message lists every bad field instead of stopping at the first
        /// one.
        /// </summary>
        private bool getDataItem(MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara)
        {
            double fNumber;
            string errStr = string.Empty;

            try
            {
                if (!MCExpression.getDoubleFromString(textBoxToleranceEvsQR.Text, out fNumber))
                {
                    errStr += "- nicht lesbare Toleranz für QR-Eigenwertberechnung.\r\n";
                }
                mcPara.localOpt.toleranceForQREigenvalues = fNumber;

                if (!MCExpression.getDoubleFromString(textBoxEvsStepsQR.Text, out fNumber))
                {
                    errStr += "- nicht lesbare maximale Schrittanzahl des QR-Alg's.\r\n";
                }
                // The cast truncates toward zero: 12.7 becomes 12 steps, and -0.5 becomes 0, which
                // then passes the non-negative check in validationCheck.
                mcPara.localOpt.qrSteps = (int)fNumber;

                if (!MCExpression.getDoubleFromString(textBoxQrPercentage.Text, out fNumber))
                {
                    errStr += "- nicht lesbare prozentuale Genauigkeit des QR-Alg's.\r\n";
                }
                mcPara.localOpt.qrDeltaPercentage = fNumber;

                if (!MCExpression.getDoubleFromString(textBoxToleranceEvsPol.Text, out fNumber))
                {
                    errStr += "- nicht lesbare Toleranz für Polynom-Nullstellen-Eigenwertberechnung.\r\n";
                }
                mcPara.localOpt.toleranceForPolynomEvs = fNumber;

                if (!MCExpression.getDoubleFromString(textBoxEvsStepsPol.Text, out fNumber))
                {
                    errStr += "- nicht lesbare maximale Schrittanzahl für Polynom-Nullstellen-Eigenwertberechnung.\r\n";
                }
                mcPara.localOpt.maxPolynomEvsSteps = (int)fNumber;

                // The message is shown here, but the caller learns of the failure only through the
                // return value.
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
        /// Checks the ranges of already parsed values. Tolerances must be at least 0, both step
        /// counts must lie in 0 to 199, and the QR percentage must lie in 0 to 100. Like
        /// getDataItem, it gathers all violations into one message.
        /// </summary>
        private bool validationCheck(MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara)
        {
            string errStr = string.Empty;
            bool bReturn = true;

            try
            {
                if (mcPara.localOpt.toleranceForQREigenvalues < 0.0)
                {
                    errStr += "- Die Toleranz für Eigenwerte mit dem QR-Algorithmus liegt unterhalb des zulässigen Werts [0.0].\r\n";
                }
                if (mcPara.localOpt.qrSteps < 0)
                {
                    errStr += "- Die Anzahl der QR-Eigenwertschritte ist kleiner [0].\r\n";
                }
                // 200 is the first rejected value, so 199 is the largest accepted step count, as
                // the message says.
                if (mcPara.localOpt.qrSteps >= 200)
                {
                    errStr += "- Die Anzahl der QR-Eigenwertschritte ist zu groß. Das Maximum wurde auf [199] festgelegt.\r\n";
                }
                // Both bounds are inclusive: 0.0 and 100.0 pass, while 100.5 fails.
                if (mcPara.localOpt.qrDeltaPercentage < 0.0 || mcPara.localOpt.qrDeltaPercentage > 100.0)
                {
                    errStr += "- Die prozentuale Genauigkeit der Eigenwerte-Bestimmung im QR-Algorithmus liegt außerhalb des zulässigen Bereichs.\r\n";
                }

                if (mcPara.localOpt.toleranceForPolynomEvs < 0.0)
                {
                    errStr += "- Die Toleranz für Eigenwerte mit dem Polynom-Nullstellen-Verfahren liegt unterhalb des zulässigen Werts [0.0].\r\n";
                }
                if (mcPara.localOpt.maxPolynomEvsSteps < 0)
                {
                    errStr += "- Die Anzahl der Polynom-Eigenwertschritte ist kleiner [0].\r\n";
                }
                if (mcPara.localOpt.maxPolynomEvsSteps >= 200)
                {
                    errStr += "- Die Anzahl der Polynom-Eigenwertschritte ist zu groß. Das Maximum wurde auf [199] festgelegt.\r\n";
                }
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
        /// Builds parameters from a fresh MCOptions and shows them in the boxes only.
        /// localEvsParameters is not changed here, so the defaults take effect only if the user
        /// then presses OK, when getDataItem reads them back from the boxes.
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
                // The || short-circuits, so validationCheck runs only after every box parsed, and
                // the user sees at most one error message per click. On either failure the window
                // stays open for correction.
                if (!getDataItem(localEvsParameters) || !validationCheck(localEvsParameters))
                {
                    return;
                }
                // Only this line changes the caller's object, and only after both checks have
                // passed.
                localEvsParameters.copyTo(pOrgEvsParameters);
                this.Close();
            }
            catch (Exception eX)
            {
                showStdExceptionMessage(eX);
            }
        }

        /// <summary>
        /// F1 opens the compiled help file at the keyword index entry for matrix eigenvalues and
        /// eigenvectors; Escape behaves like Cancel.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Eigenwerte und -vektoren einer Matrix");
            }
            else if (e.Key == Key.Escape)
            {
                // Null is passed for the event args because buttonCancel_Click does not read them.
                buttonCancel_Click(sender, null);
            }
            return;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }
    }
}
