/*
 * Read-only window that shows a result text passed to its constructor. When the window loads, its
 * whole XAML content is replaced by a scroll viewer holding a flow document with one centred
 * paragraph, whose wrapping text block carries the string. F1 opens the help file, and Escape or
 * an unmodified Return both just close the window without setting DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Forms;
using System.Windows.Input;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowDefFctResultFunction.xaml
    /// </summary>
    public partial class MCWindowDefFctResultFunction : Window
    {
        /// <summary>
        /// Set once in the constructor and read only in Window_Loaded, so the text is fixed before
        /// the window is shown.
        /// </summary>
        private readonly string fctResultStr;

        public MCWindowDefFctResultFunction(string str)
        {
            InitializeComponent();
            //-------------------------------------
            // allgemeine Fenster-Einstellungen:
            //-------------------------------------
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            //
            fctResultStr = str;
        }

        /// <summary>
        /// Anzeigen einer MessageBox mit std Exception
        /// </summary>
        /// <param name="exc">Exception</param>
        /// <param name="msgFirst">String</param>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        //  * * *   E V E N T S   * * *


        /// <summary>
        /// window loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var viewer = new FlowDocumentScrollViewer();
                var doc = new FlowDocument();
                viewer.Document = doc;
                // Assigning Content discards whatever the XAML placed in the window, making the
                // viewer the only visible element.
                Content = viewer;
                //
                var par = new Paragraph
                {
                    TextAlignment = TextAlignment.Center,
                    FontSize = 12,
                    FontFamily = new FontFamily("Segoe UI"),
                    Padding = new Thickness(10.0)
                };
                //
                var newText = new TextBlock
                {
                    TextWrapping = TextWrapping.Wrap
                };
                // The whole string goes in as a single plain run without parsing or formatting,
                // and the wrapping set above lets long results break across lines.
                newText.Inlines.Add(new Run(fctResultStr));
                //
                par.Inlines.Add(newText);
                //
                doc.Blocks.Add(par);
            }
            catch (Exception exc)
            {
                // Failures while building the view are reported, and the window stays open with
                // whatever content it had reached.
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// key down event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Help 
            if (e.Key == Key.F1)
            {
                // Opens the help file at its default page, with no topic given.
                Help.ShowHelp(null, "MCAnaHelp.chm");
            }
            // Cancel
            else if (e.Key == Key.Escape)
            {
                // Escape closes directly, as there is nothing to confirm or discard.
                Close();
            }
            // Ok
            else if (e.Key == Key.Return && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // Unmodified Return also just closes, the same as Escape.
                Close();
            }
            //
            return;
        }
    }
}
