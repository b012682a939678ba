/*
 * Shows the about dialog: the constructor sets the window icon from an application pack resource
 * and fills two text boxes with the program name, the version string and a feature list, while OK,
 * Escape and an unmodified Enter all close the dialog with DialogResult true and F1 opens the help
 * file at an index keyword.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowHelpAbout.xaml
    /// </summary>
    public partial class MCWindowHelpAbout : Window
    {
        public MCWindowHelpAbout()
        {
            InitializeComponent();

            Uri uri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(uri);

            // The leading line break puts a blank line above the name, and the version text is
            // built at run time from MCUpwardPortables rather than fixed here.
            textBoxAppName.Text = "\r\nMathCalculator (MC)Analysis (Version " + MCUpwardPortables.mcVersionNumber_currentCode.getVersionString () + ")" +
                "\r\nvon\r\nJan Beispiel, Deutschland";
            textBoxAppFeatures.Text = "             - allg. Vektoranalysis\r\n" +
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
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is valid only when the window was opened with ShowDialog; WPF
            // throws InvalidOperationException for a modeless window.
            this.DialogResult = true;
            this.Close();
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", 
                    System.Windows.Forms.HelpNavigator.KeywordIndex, "Über");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape reports the same DialogResult true as OK, and passing null for the event
                // args works because buttonOk_Click never reads them.
                buttonOk_Click(sender, null);
            }
            else if (e.Key == Key.Enter &&
                e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // Enter closes only when no modifier key is held, so a combination such as
                // Ctrl+Enter leaves the dialog open.
                buttonOk_Click(sender, null);
            }
        }
    }
}
