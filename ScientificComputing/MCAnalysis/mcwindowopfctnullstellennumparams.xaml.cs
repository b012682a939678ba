/*
 * Shows a dialog for the step limit and the two precision settings of numeric zero finding, and
 * writes them back to the caller's parameter object only when the user confirms. The constructor
 * loads a private working copy from the caller's object, and fillData puts its values into the
 * text boxes. On OK, buttonOk_Click runs getDataItem to parse the boxes into the working copy,
 * then validationCheck to test ranges. Only if both pass are the values pushed back into the
 * caller's object. Cancel and Escape close without writing back, so the caller's object keeps its
 * old values.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    public partial class MCWindowOpFctNullstellenNumParams : Window
    {
        /// <summary>
        /// Caller-owned parameters; they are changed only in buttonOk_Click, after parsing and
        /// validation both succeed.
        /// </summary>
        private MCNumericZeroParameters pOrgZeroParameters;
        /// <summary>
        /// Working object that all parsing and validation write into, so bad input never reaches
        /// the caller's object.
        /// </summary>
        private MCNumericZeroParameters localZeroParameters;

        public MCWindowOpFctNullstellenNumParams(MCNumericZeroParameters pOZP)
        {
            InitializeComponent();
            Uri resourceLocater = new Uri("pack://application:,,,/MCAna_Icon28.png", System.UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(resourceLocater);
            MCOptions mcOpt = MCOptions.getMainOptionElement();
            pOrgZeroParameters = pOZP;
            localZeroParameters = new MCNumericZeroParameters();
            // Loads the working object from the caller's parameters so the dialog starts with the
            // current settings.
            localZeroParameters.getNumericOptionParametersFrom(pOrgZeroParameters);
            fillData(localZeroParameters);
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private void fillData(MCNumericZeroParameters mcPara)
        {
            MCOptions mcOpt = MCOptions.getMainOptionElement();
            textBoxStepsN.Text = MCExpression.getValueString(mcPara.maxSteps, mcOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            textBoxXPrecision.Text = MCExpression.getValueString(mcPara.percentDelta, mcOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            textBoxfxPrecision.Text = MCExpression.getValueString(mcPara.zeroFxTolerance, mcOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));

            // Both Bairstow variants disable the x-precision controls, but the disabled box still
            // holds text, so getDataItem still parses it and validationCheck still range-checks
            // it.
            if (mcPara.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW || mcPara.mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL)
            {
                labelXPrecision.IsEnabled = false;
                labelXPrecisionPercent.IsEnabled = false;
                textBoxXPrecision.IsEnabled = false;
            }
        }

        /// <summary>
        /// Parses all three boxes even after an early failure, so the message lists every
        /// unreadable field at once. Each parsed value is assigned whether or not parsing worked.
        /// It returns true only when all three parsed.
        /// </summary>
        private bool getDataItem(MCNumericZeroParameters mcPara)
        {
            double eingabe;
            String stringInputError = string.Empty;

            try
            {
                if (MCExpression.getDoubleFromString(textBoxStepsN.Text, out eingabe) == false) stringInputError += "- nicht lesbare Anzahl n von Schritten.\r\n";
                // The cast truncates toward zero, so an input of 12.7 becomes 12 steps.
                mcPara.maxSteps = (int)eingabe;

                if (MCExpression.getDoubleFromString(textBoxXPrecision.Text, out eingabe) == false) stringInputError += "- nicht lesbare prozentuale x-Genauigkeit.\r\n";
                mcPara.percentDelta = eingabe;

                if (MCExpression.getDoubleFromString(textBoxfxPrecision.Text, out eingabe) == false) stringInputError += "- nicht lesbare Genauigkeit von f(x).\r\n";
                mcPara.zeroFxTolerance = eingabe;

                if (stringInputError.Length > 0) MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\nEs konnten nicht alle Felder fehlerfrei eingelesen werden!\r\n\r\n" + stringInputError, "Fehler");
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                return false;
            }
            return stringInputError.Length == 0;
        }

        /// <summary>
        /// Collects every range violation into one message. Bounds are inclusive: steps in [1,
        /// 500], percentDelta in [1e-15, 100], and zeroFxTolerance at least 0. For example,
        /// percentDelta 0 or 150 fails, while 100 passes.
        /// </summary>
        private bool validationCheck(MCNumericZeroParameters mcPara)
        {
            string msg = string.Empty;
            bool checkIsOk = true;

            try
            {
                if (mcPara.maxSteps < 1 || mcPara.maxSteps > 500)
                {
                    msg += "- maximale Anzahl der Schritte nicht im Bereich [" + ((int)1).ToString() + "," + ((int)500).ToString() + "]!\r\n";
                }

                if (mcPara.percentDelta < 1e-15 || mcPara.percentDelta > 100.0)
                {
                    msg += "- Die prozentuale Genauigkeit von x1 zu x2 liegt nicht im zulässigen Bereich von [" + MCExpression.getValueString(1e-15) + ", " + MCExpression.getValueString(100.0) + "].\r\n";
                }

                if (mcPara.zeroFxTolerance < 0.0)
                {
                    msg += "- Die Genauigkeit von f(x) liegt unterhalb des zulässigen Werts [0.0].\r\n";
                }

                if (msg.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + msg, "Fehler");
                    checkIsOk = false;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                checkIsOk = false;
            }
            return checkIsOk;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Parsing must come first because validationCheck reads the fields that
                // getDataItem has just written. On either failure the dialog stays open for
                // correction.
                if (getDataItem(localZeroParameters) == false) return;
                if (validationCheck(localZeroParameters) == false) return;
                pOrgZeroParameters.getNumericOptionParametersFrom(localZeroParameters);
                this.Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                // F1 opens the help file's keyword index at the "Nullstellen" entry.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Nullstellen");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape closes the same way as Cancel, so nothing is written back.
                buttonCancel_Click(sender, null);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
