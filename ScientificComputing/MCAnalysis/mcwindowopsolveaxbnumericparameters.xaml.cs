/*
 * Lets the user edit three solver settings (maximum steps, precision in percent and the SOR
 * relaxation factor) on a private copy of the caller's parameter object. The constructor clones
 * the passed object and fills the text boxes from the clone. OK parses the boxes back into the
 * clone and range-checks it. Only when both steps pass does it copy the clone into the caller's
 * object and close with DialogResult true. Cancel and Escape close without copying, so the
 * caller's object keeps its previous values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Media.Imaging;


namespace MCAnalysis
{
    /// <summary>
    /// Interaction logic for MCWindowOpSolveAxbNumericParameters.xaml
    /// </summary>
    public partial class MCWindowOpSolveAxbNumericParameters : Window
    {
        /// <summary>
        /// The caller's object, written only by copyTo after a successful OK.
        /// </summary>
        private MCSolvingAxbIterativeParameters pOrgSolvingParameters;
        /// <summary>
        /// Working copy that parsing writes into even when some fields fail, so bad input never
        /// reaches the caller's object.
        /// </summary>
        private MCSolvingAxbIterativeParameters localSolvingParameters;
        private string omegaStr = "ω";

        public MCWindowOpSolveAxbNumericParameters(MCSolvingAxbIterativeParameters pOSP)
        {
            InitializeComponent();
            Uri uimg = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(uimg);
            pOrgSolvingParameters = pOSP;
            localSolvingParameters = new MCSolvingAxbIterativeParameters(pOrgSolvingParameters);
            labelSorOmega.Content = omegaStr + " des SOR-Verfahrens:";
            fillData(localSolvingParameters);
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private void fillData(MCSolvingAxbIterativeParameters mcSolvePara)
        {
            textBoxMaxSteps.Text = mcSolvePara.maxSteps.ToString();
            textBoxDeltaPercentage.Text = MCExpression.getValueString(mcSolvePara.deltaPercentage);
            textBoxSorOmega.Text = MCExpression.getValueString(mcSolvePara.sorOmega);
        }

        private bool getDataItem(MCSolvingAxbIterativeParameters mcSolvePara)
        {
            Double valAux;
            string str = String.Empty;

            // All three fields are parsed before anything is reported, so a single message box
            // lists every unreadable field.
            if (!MCExpression.getDoubleFromString(textBoxMaxSteps.Text, out valAux)) str += "- nicht lesbare maximale Anzahl von Schritten.\r\n";
            // The cast truncates toward zero, so an input of 12.7 becomes 12, which
            // validationCheck then accepts.
            mcSolvePara.maxSteps = (int)valAux;
            if (!MCExpression.getDoubleFromString(textBoxDeltaPercentage.Text, out mcSolvePara.deltaPercentage)) str += "- nicht lesbare prozentuale Genauigkeit.\r\n";
            if (!MCExpression.getDoubleFromString(textBoxSorOmega.Text, out mcSolvePara.sorOmega)) str += "- nicht lesbarer Relaxations-Parameter " + omegaStr + ".\r\n";
            if (str.Length > 0) System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\nEs konnten nicht alle Felder fehlerfrei eingelesen werden!\r\n\r\n" + str, "Fehler");
            return (str.Length == 0);
        }

        private bool validationCheck(MCSolvingAxbIterativeParameters mcSolvePara)
        {
            string str = String.Empty;
            bool isOkay = true;

            if (mcSolvePara.maxSteps < 1 || mcSolvePara.maxSteps > 200)
                str += "Die maximale Anzahl von Schritten liegt nicht im zulässigen Bereich [" + 1.ToString() + ", " + 200.ToString() + "]!\r\n";
            // The negated comparisons also reject NaN, because every comparison with NaN is false.
            if (!(mcSolvePara.deltaPercentage >= 0) || !(mcSolvePara.deltaPercentage <= 100))
                str += "Die prozentuale Genauigkeit liegt nicht im zulässigen Bereich von [" + MCExpression.getValueString(0) + " ," + MCExpression.getValueString(100) + "]!\r\n";
            // Both bounds are exclusive: 0 and 2.0 fail, while 1.5 passes.
            if (!(mcSolvePara.sorOmega > 0.0) || !(mcSolvePara.sorOmega < 2.0))
                str += "Der zulässige Bereich des Relaxationsparameters ist [" + 0.0.ToString() + " < " + omegaStr + " < " + 2.0.ToString() + "].\r\n";
            if (str.Length > 0)
            {
                System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
                isOkay = false;
            }
            return isOkay;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each failing step has already shown its own message, and returning keeps the
                // dialog open with the user's input intact.
                if (!getDataItem(localSolvingParameters)) return;
                if (!validationCheck(localSolvingParameters)) return;
                localSolvingParameters.copyTo(pOrgSolvingParameters);
                DialogResult = true;
                Close();
            }
            catch (Exception exc)
            {
                // Any exception from parsing, validation or copying is shown here, and the dialog
                // stays open.
                showStdExceptionMessage(exc);
            }
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1) System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", HelpNavigator.KeywordIndex, "Gleichungssystem lösen");
            // Escape goes through the cancel path, so nothing is copied back. Passing null is fine
            // because the cancel handler ignores its arguments.
            if (e.Key == System.Windows.Input.Key.Escape) buttonCancel_Click(sender, null);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
