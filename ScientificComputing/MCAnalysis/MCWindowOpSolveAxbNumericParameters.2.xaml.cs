/*
 * Shows a dialog for editing the iterative Ax=b solver settings: the maximum step count, the
 * percentage accuracy and the SOR relaxation factor ω. The constructor copies the caller's
 * parameter object into a local working copy and fills the text boxes from it. On OK, the text
 * boxes are parsed into the local copy and range-checked. Only when both steps succeed are the
 * values copied back into the caller's object and DialogResult set to true. Cancel and Escape
 * close the dialog without writing to the caller's object, and a failed check leaves the dialog
 * open with the caller's object unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.Drawing;
using System.ComponentModel;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOpSolveAxbNumericParameters.xaml
    /// </summary>
    public partial class MCWindowOpSolveAxbNumericParameters : Window
    {
        string omegaStr = "ω";
        /// <summary>
        /// pOrgSolvingParameters is the caller's object and is written only by copyTo after a
        /// successful OK. localSolvingParameters is overwritten by parsing even when the input
        /// turns out to be invalid.
        /// </summary>
        private MCSolvingAxbIterativeParameters pOrgSolvingParameters, localSolvingParameters;
        public MCWindowOpSolveAxbNumericParameters(MCSolvingAxbIterativeParameters pOSP)
        {
            InitializeComponent();
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);
            this.pOrgSolvingParameters = pOSP;
            // Working on a copy keeps partly parsed or out-of-range values away from the caller's
            // object.
            this.localSolvingParameters = new MCSolvingAxbIterativeParameters(pOrgSolvingParameters);
            labelSorOmega.Content = omegaStr + " des SOR-Verfahrens:";
            fillData(this.localSolvingParameters);
        }
        /// <summary>
        /// show an exception message
        /// </summary>
        /// <param name="exc">the exception class</param>
        /// <param name="msgFirst">first short message</param>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }
        private void fillData(MCSolvingAxbIterativeParameters mcSolvePara)
        {
            this.textBoxMaxSteps.Text = mcSolvePara.maxSteps.ToString();
            this.textBoxDeltaPercentage.Text = MCExpression.getValueString(mcSolvePara.deltaPercentage, null);
            this.textBoxSorOmega.Text = MCExpression.getValueString(mcSolvePara.sorOmega, null);
        }
        private bool getDataItem(MCSolvingAxbIterativeParameters mcSolvePara)
        {
            double dVal;
            string errStr = string.Empty;
            if (!MCExpression.getDoubleFromString(this.textBoxMaxSteps.Text, out dVal))
            {
                errStr += "- nicht lesbare maximale Anzahl von Schritten.\r\n"; ;
            }
            // The cast truncates toward zero, so an input of 12.7 becomes 12 steps and passes the
            // range check.
            mcSolvePara.maxSteps = (int)dVal;
            // The out argument writes straight into the field, so the local copy changes before
            // any error is reported.
            if (!MCExpression.getDoubleFromString(this.textBoxDeltaPercentage.Text, out mcSolvePara.deltaPercentage))
            {
                errStr += "- nicht lesbare prozentuale Genauigkeit.\r\n"; ;
            }
            if (!MCExpression.getDoubleFromString(this.textBoxSorOmega.Text, out mcSolvePara.sorOmega))
            {
                errStr += "- nicht lesbarer Relaxations-Parameter " + this.omegaStr + ".\r\n"; ;
            }
            // All three fields are tried before this single message, so the user sees every
            // unreadable field at once.
            if (errStr.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n" +
                    "Es konnten nicht alle Felder fehlerfrei eingelesen werden!\r\n\r\n" +
                    errStr, "Fehler");
            }
            return (errStr.Length == 0);
        }
        private bool validationCheck(MCSolvingAxbIterativeParameters mcSolvePara)
        {
            string errStr = string.Empty;
            bool ok = true;
            // Both bounds are inclusive, so 1 and 200 are accepted and 0 and 201 are rejected.
            if ((mcSolvePara.maxSteps < 1)||(mcSolvePara.maxSteps > 200))
            {
                errStr += "Die maximale Anzahl von Schritten liegt nicht im zulässigen Bereich" +
                                        " [" + (1).ToString() + ", " + (200).ToString() + "]!\r\n";
            }
            // Writing the test as negated comparisons also rejects NaN, because every comparison
            // with NaN is false. The bounds 0 and 100 are accepted.
            if (!(mcSolvePara.deltaPercentage >= 0.0) || !(mcSolvePara.deltaPercentage <= 100))
            {
                errStr += "Die prozentuale Genauigkeit liegt nicht im zulässigen Bereich" +
                    " von [" + MCExpression.getValueString(0.0, null) + " ," + MCExpression.getValueString(100.0, null) + "]!\r\n";
            }
            // The interval is open: 0 and 2 are rejected, 1.5 passes, and NaN is rejected for the
            // same reason as above.
            if (!(mcSolvePara.sorOmega > 0.0) || !(mcSolvePara.sorOmega < 2.0))
            {
                errStr += "Der zulässige Bereich des Relaxationsparameters ist" +
                    " [" + (0.0).ToString() + " < " + this.omegaStr + " < " + (2.0).ToString() + "].\r\n";
            }
            if (errStr.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" +
                    errStr, "Fehler");
                ok = false;
            }
            return ok;
        }
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Short-circuit evaluation runs the range check only after parsing succeeds, so
                // one click shows at most one message box.
                if ((!this.getDataItem(this.localSolvingParameters)) ||
                    (!this.validationCheck(this.localSolvingParameters)))
                {
                    return;
                }
                this.localSolvingParameters.copyTo(this.pOrgSolvingParameters);
                // Setting DialogResult reports success to the caller of ShowDialog, and it happens
                // only after the values have been copied back.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception exc)
            {
                // The dialog stays open after an exception, so the user can correct the input and
                // try again.
                this.showStdExceptionMessage(exc);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1) /* help */
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, (object)"Gleichungssystem lösen");
            }
            else if (e.Key == Key.Escape)
            {
                // Null event arguments are passed here, and buttonCancel_Click does not read them.
                this.buttonCancel_Click(sender, null); /* Close Window with Cancel */
            }
        }

        /// <summary>
        /// Closing is never cancelled, so every close path simply discards the local copy.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e) { }
    }
}
