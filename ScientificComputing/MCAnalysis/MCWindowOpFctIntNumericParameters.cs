/*
 * Edits numerical integration parameters on a working copy, so the caller's object changes only
 * when OK succeeds. The constructor copies the caller's values into `localIntParameters`, lists
 * the methods in enum order and shows the values through `fillData`. Choosing a method enables
 * either the interval count (non-adaptive) or precision and maximum depth (adaptive). OK first
 * reads the enabled fields with `getDataItem`, then range-checks with `validationCheck`, and
 * copies the values back only if both pass; Cancel and Escape just close.
 */
using MCAnalysis.MCDocumentation;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace MCAnalysis
{
   public partial class MCWindowOpFctIntNumericParameters : Window
   {
      /// <summary>
      /// localIntParameters is the one being edited; pOrgIntParameters is the caller's object,
      /// written only in buttonOk_Click.
      /// </summary>
      private MCIntegrationParameters
         localIntParameters,
         pOrgIntParameters;

      #region ##### constructor  ...

      /// <summary>
      /// Kontruktor von MCWindowOpFctIntNumericParameters
      /// </summary>
      /// <param name="pOIP">Parameter der numerischen Integrationsmethode</param>
      public MCWindowOpFctIntNumericParameters(MCIntegrationParameters pOIP)
      {
         //Die InitializeComponent-Methode ist für das Initialisieren der Designtime-Variablen (XAML) notwendig
         this.InitializeComponent();
         Uri iconUri = new Uri("pack://application:,,,/" + "MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
         this.Icon = BitmapFrame.Create(iconUri);


         MCOptions mO;

         mO = MCOptions.getMainOptionElement();

         this.pOrgIntParameters = pOIP;

         // A separate object keeps unconfirmed edits away from the caller.
         this.localIntParameters = new MCIntegrationParameters();

         this.localIntParameters.getNumericOptionParametersFrom(pOrgIntParameters);

         // The order must match MCIntegrationMethod's values, because fillData and getDataItem
         // cast between the enum and the combo box index; "Adaptives Verfahren" sits at index 6.
         this.comboBoxIntegrationMethod.Items.Add("Rechteckverfahren (linksseitig)");
         this.comboBoxIntegrationMethod.Items.Add("Rechteckverfahren (rechtsseitig)");
         this.comboBoxIntegrationMethod.Items.Add("Trapezverfahren");
         this.comboBoxIntegrationMethod.Items.Add("Mittelpunktverfahren");
         this.comboBoxIntegrationMethod.Items.Add("Simpsonverfahren");
         this.comboBoxIntegrationMethod.Items.Add("Rombergverfahren");
         this.comboBoxIntegrationMethod.Items.Add("Adaptives Verfahren");
         this.fillData(this.localIntParameters);
      }

      #endregion

      private void showStdExceptionMessage(Exception exc, string msgFirst = "")
      {
         MCVarious.showStdExceptionMessage(exc, msgFirst);
      }

      private void fillData(MCIntegrationParameters mcIntPara)
      {
         MCOptions mO = MCOptions.getMainOptionElement();

         // Setting the index raises comboBoxIntegrationMethod_SelectionChanged, which also sets
         // which fields are enabled.
         this.comboBoxIntegrationMethod.SelectedIndex = (int)mcIntPara.method;

         this.textBoxIntervalsN.Text   = mcIntPara.n.ToString();

         // Precision is shown with the same display format as the result grids.
         this.textBoxPrecision.Text    = MCExpression.getValueString(
            mcIntPara.precision, mO.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));

         this.textBoxMaxDepth.Text     = mcIntPara.maxDepth.ToString();
      }

      private void comboBoxIntegrationMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         try
         {
            // -1 means no selection; the enable state is left as it is.
            if(this.comboBoxIntegrationMethod.SelectedIndex < 0)
               return;

            // Index 6 is the adaptive method, the only one that uses precision and maximum depth
            // instead of an interval count.
            if(this.comboBoxIntegrationMethod.SelectedIndex == 6)
            {
               // adaptives Verfahren
               // keine Input für Intervallanzahl
               this.labelIntegrationIntervals.IsEnabled = false;
               this.textBoxIntervalsN.IsEnabled = false;
               this.labelIntervalsN.IsEnabled = false;

               // Felder für adaptives Verfahren aktivieren
               this.labelIntegrationPrecision.IsEnabled = true;
               this.textBoxPrecision.IsEnabled = true;
               this.labelPrecisionPercent.IsEnabled = true;

               this.labelIntegrationMaxDepth.IsEnabled = true;
               this.textBoxMaxDepth.IsEnabled = true;
            }
            else
            {
               // alle anderen nummerischen Verfahren
               // Input für Intervallanzahl aktivieren
               this.labelIntegrationIntervals.IsEnabled = true;
               this.textBoxIntervalsN.IsEnabled = true;
               this.labelIntervalsN.IsEnabled = true;

               // Inputs für adaptives Verfahren deaktivieren
               this.labelIntegrationPrecision.IsEnabled = false;
               this.textBoxPrecision.IsEnabled = false;
               this.labelPrecisionPercent.IsEnabled = false;

               this.labelIntegrationMaxDepth.IsEnabled = false;
               this.textBoxMaxDepth.IsEnabled = false;
            }
         }
         catch(Exception exc)
         {
            this.showStdExceptionMessage(exc);
         }
      }

      /// <summary>
      /// Reads the method from the combo box index and parses only the enabled text boxes, so
      /// disabled fields keep their earlier values; all parse failures are gathered into one
      /// message, and the result is false on any failure or exception.
      /// </summary>
      private bool getDataItem(MCIntegrationParameters mcIntPara)
      {
         double  d;
         string  em = string.Empty;

         try
         {
            mcIntPara.method = (MCIntegrationParameters.MCIntegrationMethod)this.comboBoxIntegrationMethod.SelectedIndex;

            if(this.textBoxIntervalsN.IsEnabled == true)
            {
               if(MCExpression.getDoubleFromString(this.textBoxIntervalsN.Text, out d) == false)
               {
                  em += "- nicht lesbare Anzahl n von Intervallen.\r\n";
               }

               // The cast truncates toward zero, so a parsed 12.7 becomes 12 intervals.
               mcIntPara.n = (int)d;
            }

            if(this.textBoxPrecision.IsEnabled == true)
            {
               if(MCExpression.getDoubleFromString(this.textBoxPrecision.Text, out d) == false)
               {
                  em += "- nicht lesbare Genauigkeit.\r\n";
               }

               mcIntPara.precision = d;
            }

            if(this.textBoxMaxDepth.IsEnabled == true)
            {
               if(MCExpression.getDoubleFromString(this.textBoxMaxDepth.Text, out d) == false)
               {
                  em += "- nicht lesbare maximale Berechnungstiefe.\r\n";
               }

               // Same truncation as for n.
               mcIntPara.maxDepth = (int)d;
            }


            // Reporting happens once, after every field has been tried.
            if(em.Length > 0)
            {
               MessageBox.Show(
                  "Bitte prüfen Sie Ihre Eingaben! :\r\n" +
                  "Es konnten nicht alle Felder fehlerfrei eingelesen werden!\r\n" + 
                  "\r\n" + em, "Fehler");
            }

         }
         catch(Exception exc)
         {
            this.showStdExceptionMessage(exc);
            return false;
         }

         return (em.Length == 0);
      }


      /// <summary>
      /// Checks every field whether enabled or not, so stored values for the unused method must
      /// also be in range: n from 1 to 1024, precision strictly between 0 and 100 percent, and
      /// maxDepth from 1 to 16; all violations are listed in one message.
      /// </summary>
      private bool validationCheck(MCIntegrationParameters mcIntPara)
      {
         string em = string.Empty;
         bool isOk = true;

         try
         {
            if(mcIntPara.n < 1)
            {
               em += "- Die Anzahl der Intervalle ist zu klein! - das Minimum ist ["+ (1).ToString() +"].\r\n";
            }


            if(mcIntPara.n > 1024)
            {
               em += "- Die Anzahl der Intervalle ist zu groß!- das Maximum ist ["+ 1024.ToString() +"].\r\n";
            }


            if( !mcIntPara.hasValidMethod())
            {
               em += "- Fehler in der angewählten Integrationsmethode! - es wurde " + mcIntPara.method.ToString() + "  angewählt.\r\n";
            }

            // check size of n
            if((em.Length == 0) && MCIntegrationParameters.alterIntervalsToCorrectValue(mcIntPara.method, ref mcIntPara.n))
            {
               // alterIntervalsToCorrectValue may change n through ref for the chosen method; it
               // runs only when n and the method already passed, and the text box is updated so
               // the user sees the value that will be used.
               this.textBoxIntervalsN.Text = mcIntPara.n.ToString();
            }

            // Both ends are excluded: 0 and 100 are rejected, while 0.5 passes.
            if(mcIntPara.precision <= 0 || mcIntPara.precision >= 100)
            {
               em += "- Die prozentuale Genauigkeit liegt nicht im zulässigen Bereich von 0-100.\r\n";
            }

            if(mcIntPara.maxDepth < 1)
            {
               // maxDepth is checked even when a non-adaptive method is chosen.
               em += "- Die maximale Integrationstiefe der adaptiven Quadraturmethode ist kleiner ["+ 1.ToString() +"].\r\n";
            }


            if(mcIntPara.maxDepth > 16)
            {
               em += "- Die maximale Integrationstiefe der adaptiven Quadraturmethode ist zu groß. Sie ist größer als ["+ 16.ToString() +"].\r\n";
            }


            if(em.Length > 0)
            {
               MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n" + "\n" + em, "Fehler");
               isOk = false;
            }

         }
         catch(Exception exc)
         {
            this.showStdExceptionMessage(exc);
            isOk = false;
         }

         return isOk;
      }

      private void buttonCancel_Click(object sender, RoutedEventArgs e)
      {
         this.Close();
      }

      private void buttonOk_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            // Any failed step returns and leaves the window open with the caller's object
            // unchanged.
            if( !this.getDataItem(this.localIntParameters))
               return;

            if( !this.validationCheck(this.localIntParameters))
               return;

            // Only now do the confirmed values reach the caller's object.
            this.pOrgIntParameters.getNumericOptionParametersFrom(this.localIntParameters);

            this.Close();
         }
         catch(Exception exc)
         {
            this.showStdExceptionMessage(exc);
         }

         return;
      }


      private void Window_KeyDown(object sender, KeyEventArgs e)
      {
         if(System.Windows.Input.Key.F1 == e.Key)
         {
            // F1 opens the help file at this keyword; Escape closes the window through the cancel
            // handler, discarding edits.
            System.Windows.Forms.Help.ShowHelp(
                  null,
                  "MCAnaHelp.chm",
                  System.Windows.Forms.HelpNavigator.KeywordIndex,
                  "Integrieren"
                  );
         }
         else if(System.Windows.Input.Key.Escape == e.Key)
         {
            this.buttonCancel_Click(sender, null);
         }
      }

      private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
      {
      }
   }
}
