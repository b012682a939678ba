/*
 * A dialog for editing the numeric integration settings of a caller's MCIntegrationParameters:
 * method, interval count n, percent precision and maximum depth. All edits go to a local copy.
 * Cancel, Escape or closing the window therefore leave the caller's object unchanged. Only OK
 * copies values back, and only after getDataItem has read the enabled fields and validationCheck
 * has accepted the result. The combo box positions and the method enum are cast directly into each
 * other, so item order must match the enum's numeric values.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.ComponentModel;

namespace MCAnalysis
{
    /// <summary>
    /// Interaction logic for MCWindowOpFctIntNumericParameters.xaml
    /// </summary>
    public partial class MCWindowOpFctIntNumericParameters : Window
    {
        /// <summary>
        /// The caller's object. It is written only by a successful OK.
        /// </summary>
        private MCIntegrationParameters pOrgIntParameters;
        /// <summary>
        /// The working copy that the controls read from and write into.
        /// </summary>
        private MCIntegrationParameters localIntParameters;

        public MCWindowOpFctIntNumericParameters(MCIntegrationParameters pOIP)
        {
            InitializeComponent();
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);

            MCOptions mcOpt = MCOptions.getMainOptionElement();
            this.pOrgIntParameters = pOIP;
            this.localIntParameters = new MCIntegrationParameters();
            // Copies the caller's numeric settings so the dialog starts from the current values.
            this.localIntParameters.getNumericOptionParametersFrom(this.pOrgIntParameters);

            // The positions 0 to 6 are the values cast to MCIntegrationMethod. Inserting or
            // reordering an entry would map the selection to the wrong method.
            comboBoxIntegrationMethod.Items.Add("Rechteckverfahren (linksseitig)");
            comboBoxIntegrationMethod.Items.Add("Rechteckverfahren (rechtsseitig)");
            comboBoxIntegrationMethod.Items.Add("Trapezverfahren");
            comboBoxIntegrationMethod.Items.Add("Mittelpunktverfahren");
            comboBoxIntegrationMethod.Items.Add("Simpsonverfahren");
            comboBoxIntegrationMethod.Items.Add("Rombergverfahren");
            comboBoxIntegrationMethod.Items.Add("Adaptives Verfahren");
            fillData(this.localIntParameters);
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst="")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        private void fillData(MCIntegrationParameters mcIntPara) 
        {
            MCOptions mcOpt = MCOptions.getMainOptionElement();
            // The enum value is used directly as the list position. The precision text uses the
            // display format from the main options.
            this.comboBoxIntegrationMethod.SelectedIndex = (int)mcIntPara.method;

            this.textBoxIntervalsN.Text = mcIntPara.n.ToString();
            this.textBoxPrecision.Text = MCExpression.getValueString(mcIntPara.precision, mcOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            this.textBoxMaxDepth.Text = mcIntPara.maxDepth.ToString();
        }

        private void comboBoxIntegrationMethod_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs arg)
        {
            try
            {
                // -1 means nothing is selected. Leaving the enabled state untouched avoids a wrong
                // field layout in that case.
                if (this.comboBoxIntegrationMethod.SelectedIndex < 0)
                {
                    return;
                }

                // Index 6 is "Adaptives Verfahren". Only that entry enables precision and maximum
                // depth; every other method enables only the interval count n.
                if (this.comboBoxIntegrationMethod.SelectedIndex == 6)
                {
                    this.labelIntegrationIntervals.IsEnabled = false;
                    this.textBoxIntervalsN.IsEnabled = false;
                    this.labelIntervalsN.IsEnabled = false;

                    this.labelIntegrationPrecision.IsEnabled = true;
                    this.textBoxPrecision.IsEnabled = true;
                    this.labelPrecisionPercent.IsEnabled = true;
                    this.labelIntegrationMaxDepth.IsEnabled = true;
                    this.textBoxMaxDepth.IsEnabled = true;
                }
                else
                {
                    this.labelIntegrationIntervals.IsEnabled = true;
                    this.textBoxIntervalsN.IsEnabled = true;
                    this.labelIntervalsN.IsEnabled = true;

                    this.labelIntegrationPrecision.IsEnabled = false;
                    this.textBoxPrecision.IsEnabled = false;
                    this.labelPrecisionPercent.IsEnabled = false;
                    this.labelIntegrationMaxDepth.IsEnabled = false;
                    this.textBoxMaxDepth.IsEnabled = false;
                }
            }

            catch (Exception exc) { showStdExceptionMessage(exc); }
        }

        /// <summary>
        /// Reads only enabled fields into mcIntPara, so disabled fields keep the values copied in
        /// earlier. All parse errors are gathered into a single message. The method returns true
        /// only when every enabled field parsed and no exception occurred.
        /// </summary>
        private bool getDataItem(MCIntegrationParameters mcIntPara) 
        {
            double dTmp;
            string faultString = string.Empty;
            try
            {
                mcIntPara.method = (MCIntegrationParameters.MCIntegrationMethod)this.comboBoxIntegrationMethod.SelectedIndex;

                if (this.textBoxIntervalsN.IsEnabled == true)
                {
                    if (MCExpression.getDoubleFromString(this.textBoxIntervalsN.Text, out dTmp) == false)
                    {
                        faultString += "- nicht lesbare Anzahl n von Intervallen.\r\n";
                    }
                    // The cast truncates toward zero, so an entry of 12.7 is stored as 12.
                    mcIntPara.n = (int)dTmp;
                }

                if (this.textBoxPrecision.IsEnabled == true)
                {
                    if (MCExpression.getDoubleFromString(this.textBoxPrecision.Text, out dTmp) == false)
                    {
                        faultString += "- nicht lesbare Genauigkeit.\r\n";
                    }
                    // Precision is a percentage. validationCheck later requires it to lie strictly
                    // between 0 and 100.
                    mcIntPara.precision = dTmp;
                }

                if (this.textBoxMaxDepth.IsEnabled == true)
                {
                    if (MCExpression.getDoubleFromString(this.textBoxMaxDepth.Text, out dTmp) == false)
                    {
                        faultString += "- nicht lesbare maximale Berechnungstiefe.\r\n";
                    }
                    mcIntPara.maxDepth = (int)dTmp;
                }

                if (faultString.Length > 0)
                {
                    System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n" +
                        "Es konnten nicht alle Felder fehlerfrei eingelesen werden!\r\n\r\n" + faultString, "Fehler");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                return false;
            }
            return faultString.Length == 0;
        }

        /// <summary>
        /// Checks every value, including those whose fields are disabled, so copied values must
        /// also be in range. The rules are: n from 1 to 1024, a valid method, precision strictly
        /// between 0 and 100, and maxDepth from 1 to 16. Every failure is listed in one message
        /// box, and the method returns false.
        /// </summary>
        private bool validationCheck(MCIntegrationParameters mcIntPara) 
        {
            string faultString = string.Empty;
            bool bRet = true;
            try
            {
                if (mcIntPara.n < 1)
                {
                    faultString += "- Die Anzahl der Intervalle ist zu klein! - das Minimum ist " +
                          "[" + 1.ToString() + "].\r\n";
                }
                if (mcIntPara.n > 1024)
                {
                    faultString += "- Die Anzahl der Intervalle ist zu groß!- das Maximum ist " +
                          "[" + 1024.ToString() + "].\r\n";
                }
                if (mcIntPara.hasValidMethod() == false)
                {
                    faultString += "- Fehler in der angewählten Integrationsmethode! - es wurde " +
                        mcIntPara.method.ToString() + "  angewählt.\r\n";
                }
                // The interval adjustment runs only when n and the method already passed.
                // alterIntervalsToCorrectValue may change n by ref for the chosen method. When it
                // reports a change, the text box is refreshed so the user sees the n that will be
                // saved.
                if (faultString.Length == 0)
                {
                    if (MCIntegrationParameters.alterIntervalsToCorrectValue(mcIntPara.method, ref mcIntPara.n))
                    {
                        this.textBoxIntervalsN.Text = mcIntPara.n.ToString();
                    }
                }
                // Both limits are excluded, so 0 and 100 are rejected while 0.5 or 99 pass.
                if (mcIntPara.precision <= 0.0 || mcIntPara.precision >= 100.0)
                {
                    faultString += "- Die prozentuale Genauigkeit liegt nicht im zulässigen Bereich von 0-100.\r\n";
                }
                // The depth limits apply even when a non-adaptive method is chosen.
                if (mcIntPara.maxDepth < 1)
                {
                    faultString += "- Die maximale Integrationstiefe der adaptiven Quadraturmethode ist kleiner " +
                          "[" + 1.ToString() + "].\r\n";
                }
                if (mcIntPara.maxDepth > 16)
                {
                    faultString += "- Die maximale Integrationstiefe der adaptiven Quadraturmethode ist zu groß. " +
                        "Sie ist größer als " +
                          "[" + 16.ToString() + "].\r\n";
                }

                if (faultString.Length > 0)
                {
                    System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\n" + faultString, "Fehler");
                    bRet = false;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                bRet = false;
            }
            return bRet;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The order is fixed: read, then validate, then copy back. An early return keeps the
        /// dialog open and leaves the caller's object untouched.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (getDataItem(this.localIntParameters) == false)
                {
                    return;
                }
                if (validationCheck(this.localIntParameters) == false)
                {
                    return;
                }
                // Only at this point does the caller's object receive the edited values, including
                // any n adjusted during validation.
                this.pOrgIntParameters.getNumericOptionParametersFrom(this.localIntParameters);
                this.Close();
            }

            catch (Exception exc) { showStdExceptionMessage(exc); }
            return;
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F1 opens the help file's keyword index at the entry "Integrieren".
            if (e.Key == Key.F1)
            {
                Help.ShowHelp(null, "MCAnaHelp.chm", HelpNavigator.KeywordIndex, "Integrieren");
            }
            else
                if (e.Key == Key.Escape)
                {
                    // Escape behaves like Cancel. Passing null for the event data works because
                    // the cancel handler never reads it.
                    buttonCancel_Click(sender, null);
                }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
