/*
 * Shows a given result string in a centred, word-wrapped document view. The constructor only
 * stores the string; Window_Loaded then builds the document and replaces the whole window content
 * with it, so the text appears only once the window has loaded. Escape and Enter both close the
 * window without setting DialogResult, and F1 opens the help file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    public partial class MCWindowDefFctResultFunction : Window
    {
        private string fctResultStr;
        /*================================================================================*/
        /* 
           +++  MCWindowDefFctResultFunction()
        */
        public MCWindowDefFctResultFunction(string str)
        {
            InitializeComponent();

            // Set Window Icon
            Uri IconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(IconUri);

            fctResultStr = str;
        }

        /*================================================================================*/
        /* 
           +++
        */
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /*================================================================================*/
        /* 
           +++  Window_Loaded()
        */
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                FlowDocumentScrollViewer viewer = new FlowDocumentScrollViewer();
                FlowDocument flowDoc = new FlowDocument();
                viewer.Document = flowDoc;
                // Assigning Content discards whatever content the window had from its markup; the
                // viewer becomes its only child.
                Content = viewer;

                Paragraph paragraph = new Paragraph();
                paragraph.TextAlignment = TextAlignment.Center;
                paragraph.FontSize = 12;
                paragraph.FontFamily = new FontFamily("Segoe UI");
                paragraph.Padding = new Thickness(10);
                // The text goes into a TextBlock with wrapping on, and adding that element to the
                // paragraph's inlines wraps it in an inline UI container, so a long result breaks
                // across lines within the viewer width.
                TextBlock tempBlock = new TextBlock();
                tempBlock.TextWrapping = TextWrapping.Wrap;
                tempBlock.Inlines.Add(new Run(fctResultStr));
                paragraph.Inlines.Add(tempBlock);
                flowDoc.Blocks.Add(paragraph);
            }
            catch (Exception exc)
            {

                // A failure while building is reported, and the window keeps whatever content was
                // already assigned, such as an empty viewer.
                showStdExceptionMessage(exc);
            }
        }

        /*================================================================================*/
        /* 
           +++  Window_KeyDown()
        */
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)                                                        // Help F1
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm");
                return;
            }

            if (e.Key == Key.Escape)                                                    // Cancel (ESC)
            {
                this.Close();
                return;
            }
            // Although labelled as a separate action, Enter just closes the window like Escape,
            // and only when no modifier is held.
            if (e.Key == Key.Return && e.KeyboardDevice.Modifiers == ModifierKeys.None) // Cancel (Return=ENTER)
            {
                this.Close();
                return;
            }
        }
    }
}
