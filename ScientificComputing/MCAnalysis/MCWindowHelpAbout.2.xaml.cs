/*
 * Shows a modal about box. The constructor sets the window icon and fills two text boxes with the
 * application name, the current version and a feature list. The key handler maps F1 to the help
 * file, and Escape or plain Enter to the OK button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCAnalysis
{
    /// <summary>
    /// Interaction logic for MCWindowHelpAbout.xaml
    /// </summary>
    public partial class MCWindowHelpAbout : System.Windows.Window
    {
        public MCWindowHelpAbout()
        {
            InitializeComponent();

            // Programm-Icon
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);

            // The version text comes from getVersionString when the dialog is built, not from a
            // fixed literal.
            this.textBoxAppName.Text = "\r\nMathCalculator (MC)Analysis (Version " + MCUpwardPortables.mcVersionNumber_currentCode.getVersionString() + ")\r\n" +
                                       "von\r\n" +
                                       "Erika Muster, Deutschland";

            this.textBoxAppFeatures.Text = "             - allg. Vektoranalysis\r\n" +
                                           "             - symbolisches Differenzieren\r\n" +
                                           "             - symbolisches Integrieren\r\n" +
                                           "             - div. Matrizenberechnungen\r\n" +
                                           "             - Inverse und Pseudoinverse\r\n" +
                                           "             - LR-Zerlegung\r\n" +
                                           "             - Eigenwerte und Eigenvektoren\r\n" +
                                           "             - Reihen und Summen\r\n" +
                                           "             - komplexe Zahlen\r\n" +
                                           "etc.";
        }
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Setting DialogResult on a window opened with ShowDialog ends the dialog and makes
        /// ShowDialog return true.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                // F1 opens the compiled help file at the keyword-index entry for this dialog, with
                // no parent control.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Über");
            }
            else
            {
                if (e.Key == Key.Escape)
                    this.buttonOk_Click(sender, null);

                // Enter closes the dialog only when no modifier key is held, so combinations such
                // as Shift+Enter are ignored. Passing null event args works because buttonOk_Click
                // does not read them.
                if (e.Key == Key.Enter && e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    this.buttonOk_Click(sender, null);
            }
        }
    }
}
