/*
 * Lets the user edit the QR and polynomial-root eigenvalue settings held in the localOpt of an
 * MCEvsParameters object. The constructor keeps the caller's object, takes a working object from
 * getCopy and shows its values in five text boxes. On OK, getDataItem parses the boxes into the
 * working object and validationCheck tests the ranges. Only if both succeed is copyTo used to
 * write into the caller's object before the window closes. Cancel and Escape close without
 * writing, and Default only refills the text boxes.
 */
using System;
using System.Windows;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOpMatrixEigenvaluesNumParams.xaml
    /// </summary>
    public partial class MCWindowOpMatrixEigenvaluesNumParams : Window
    {
        /// <summary>
        /// The caller's parameter object, written only by copyTo in buttonOk_Click after parsing
        /// and validation have both passed.
        /// </summary>
        private MCWindowOpMatrixEigenvalues.MCEvsParameters pOrgEvsParameters;
        /// <summary>
        /// Working object from getCopy that parsing writes into, so rejected or cancelled edits are
        /// not passed to pOrgEvsParameters.
        /// </summary>
        private MCWindowOpMatrixEigenvalues.MCEvsParameters localEvsParameters;

        public MCWindowOpMatrixEigenvaluesNumParams(MCWindowOpMatrixEigenvalues.MCEvsParameters pOEP)
        {
            InitializeComponent();
            //
            System.Uri iconUri = new System.Uri(@"pack://application:,,,/MCAna_Icon28.png", System.UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            //
            this.pOrgEvsParameters = pOEP;
            // The working object has to exist before fillData below, which reads its values into
            // the text boxes.
            this.localEvsParameters = pOrgEvsParameters.getCopy();
            //
            fillData(this.localEvsParameters);
        }

        /// <summary>
        /// Forwards to MCVarious.showStdExceptionMessage, so each catch block in this dialog
        /// reports exceptions the same way.
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }
        
        /// <summary>
        /// Writes the five values of mcPara.localOpt into their text boxes, each formatted with the
        /// DISPLAY precision format of the main options; the two step counts go through the same
        /// formatter as the doubles. It takes its object as a parameter so buttonDefault_Click can
        /// show defaults without touching localEvsParameters.
        /// </summary>
        private void fillData( MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara)
        {
            MCOptions mco = MCOptions.getMainOptionElement();
            // toleranceForQREigenvalues
            textBoxToleranceEvsQR.Text = MCExpression.getValueString(mcPara.localOpt.toleranceForQREigenvalues, mco.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            // qrSteps
            textBoxEvsStepsQR.Text = MCExpression.getValueString(mcPara.localOpt.qrSteps, mco.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            // qrDeltaPercentage
            textBoxQrPercentage.Text = MCExpression.getValueString(mcPara.localOpt.qrDeltaPercentage, mco.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            // toleranceForPolynomEvs
            textBoxToleranceEvsPol.Text = MCExpression.getValueString(mcPara.localOpt.toleranceForPolynomEvs, mco.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            // maxPolynomEvsSteps
            textBoxEvsStepsPol.Text = MCExpression.getValueString(mcPara.localOpt.maxPolynomEvsSteps, mco.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
        }

        /// <summary>
        /// Parses each text box into mcPara.localOpt in turn and adds a line for every unreadable
        /// field, so all of them are reported in one message box. Returns true only when no field
        /// failed and nothing threw; range checks are left to validationCheck.
        /// </summary>
        private bool getDataItem(MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara)
        {
            double    erg;
            string    errMsg = string.Empty;            
            try
            {
                if (!MCExpression.getDoubleFromString(textBoxToleranceEvsQR.Text, out erg))
                    errMsg += "- nicht lesbare Toleranz für QR-Eigenwertberechnung.\r\n";
                // The field receives whatever erg holds even when parsing failed; the false return
                // then stops buttonOk_Click before copyTo is reached.
                mcPara.localOpt.toleranceForQREigenvalues = erg;
                if (!MCExpression.getDoubleFromString(textBoxEvsStepsQR.Text, out erg))
                    errMsg += "- nicht lesbare maximale Schrittanzahl des QR-Alg's.\r\n";
                // The cast truncates toward zero, so an entry of 12.7 stores 12 steps.
                mcPara.localOpt.qrSteps = (int)erg;
                if (!MCExpression.getDoubleFromString(textBoxQrPercentage.Text, out erg))
                    errMsg += "- nicht lesbare prozentuale Genauigkeit des QR-Alg's.\r\n";
                mcPara.localOpt.qrDeltaPercentage = erg;
                // Pol
                if (!MCExpression.getDoubleFromString(textBoxToleranceEvsPol.Text, out erg))
                    errMsg += "- nicht lesbare Toleranz für Polynom-Nullstellen-Eigenwertberechnung.\r\n";
                mcPara.localOpt.toleranceForPolynomEvs = erg;
                if (!MCExpression.getDoubleFromString(textBoxEvsStepsPol.Text, out erg))
                    errMsg += "- nicht lesbare maximale Schrittanzahl für Polynom-Nullstellen-Eigenwertberechnung.\r\n";
                mcPara.localOpt.maxPolynomEvsSteps = (int)erg;

                if (errMsg.Length > 0)
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\nEs konnten nicht alle Felder fehlerfrei eingelesen werden!\r\n\r\n" + errMsg, "Fehler");
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                return false;
            }
            return (errMsg.Length == 0);
        }

        /// <summary>
        /// Checks ranges on the parsed values: both tolerances must be at least 0, both step counts
        /// must lie from 0 to 199, and qrDeltaPercentage from 0 to 100 inclusive. All violations
        /// are gathered into one message, and the method returns false if there was any violation
        /// or an exception.
        /// </summary>
        private bool validationCheck(MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara)
        {
            string errMsg = string.Empty;
            bool success = true;
            try
            {
                // QR
                if (mcPara.localOpt.toleranceForQREigenvalues < 0.0) errMsg += "- Die Toleranz für Eigenwerte mit dem QR-Algorithmus liegt unterhalb des zulässigen Werts [0.0].\r\n";
                if (mcPara.localOpt.qrSteps < 0)   errMsg += "- Die Anzahl der QR-Eigenwertschritte ist kleiner [0].\r\n";
                // Because the test is >=, 199 passes and 200 is rejected; the same bound applies
                // to maxPolynomEvsSteps below.
                if (mcPara.localOpt.qrSteps >= 200) errMsg += "- Die Anzahl der QR-Eigenwertschritte ist zu groß. Das Maximum wurde auf [199] festgelegt.\r\n";
                // Genauigkeit (prozentual) der QR-Eigenwertbestimmung
                if (mcPara.localOpt.qrDeltaPercentage < 0.0 ||
                    mcPara.localOpt.qrDeltaPercentage > 100.0) errMsg += "- Die prozentuale Genauigkeit der Eigenwerte-Bestimmung im QR-Algorithmus liegt außerhalb des zulässigen Bereichs.\r\n";
                // Pol
                if (mcPara.localOpt.toleranceForPolynomEvs < 0.0) errMsg += "- Die Toleranz für Eigenwerte mit dem Polynom-Nullstellen-Verfahren liegt unterhalb des zulässigen Werts [0.0].\r\n";
                if (mcPara.localOpt.maxPolynomEvsSteps < 0)   errMsg += "- Die Anzahl der Polynom-Eigenwertschritte ist kleiner [0].\r\n";
                if (mcPara.localOpt.maxPolynomEvsSteps >= 200) errMsg += "- Die Anzahl der Polynom-Eigenwertschritte ist zu groß. Das Maximum wurde auf [199] festgelegt.\r\n";
                
                if (errMsg.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errMsg, "Fehler");
                    success = false;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                success = false;
            }
            return success;
        }
    
        /// <summary>
        /// Builds parameters from a fresh MCOptions and shows them. localEvsParameters is not
        /// changed here, so the defaults only take effect once OK reads the text boxes back.
        /// </summary>
        private void buttonDefault_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara = new MCWindowOpMatrixEigenvalues.MCEvsParameters(new MCOptions());   // with (some) default values
                fillData(mcPara);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Closes without calling copyTo, leaving pOrgEvsParameters as it was.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        { Close(); }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // check values
                if (!getDataItem(localEvsParameters)) return;
                // Parsing must run first because validation reads the values getDataItem wrote
                // into localEvsParameters. On either failure the method returns with the dialog
                // still open, so the user can correct the inputs.
                if (!validationCheck(localEvsParameters)) return;
                //
                localEvsParameters.copyTo(pOrgEvsParameters);
                //
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);                
            }
            return;
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F1 opens the keyword index of the help file at the eigenvalue topic.
            if (e.Key == System.Windows.Input.Key.F1)     // Help: "F1"
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, @"Eigenwerte und -vektoren einer Matrix");
                return;
            }
            //
            if (e.Key == System.Windows.Input.Key.Escape)     // Escape: abort and "Cancel"
            {
                // The null event args are never read by buttonCancel_Click.
                buttonCancel_Click(sender, null);
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

    }
}
