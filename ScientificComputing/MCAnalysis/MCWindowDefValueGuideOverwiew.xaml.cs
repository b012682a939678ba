/*
 * Shows a read-only table of the derivative guides stored on abstract functions.
 * MCGuideOverwiewItem is one flat table row; the window keeps the caller's function list and, once
 * loaded, turns it into an ObservableCollection of such rows that becomes the grid's DataContext.
 * An abstract function with no guide list gives one blank row; otherwise it gives one row per
 * guide of grade 1, 2 or 3, ordered by grade. Escape and the OK button close the window, F1 opens
 * the help file, and Dispose empties the row collection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace MCAnalysis
{
    /// <summary>
    /// Flat row for the overview grid: the function label plus the grade, derivative variables,
    /// guide text and active flag of one guide, all as display strings except active.
    /// </summary>
    public class MCGuideOverwiewItem
    {
        public string bezeichner { get; set; }

        public bool active { get; set; } = false;

        public string grade { get; set; }

        public string dependency { get; set; }

        public string guide { get; set; }

        /// <summary>
        /// Starts every text column as an empty string rather than null, and the row as inactive.
        /// </summary>
        public MCGuideOverwiewItem()
        {
            this.bezeichner = string.Empty;
            this.active = false;
            this.grade = string.Empty;
            this.dependency = string.Empty;
            this.guide = string.Empty;
        }

        public MCGuideOverwiewItem(string bez, bool ac, string gr, string dep, string gu)
        {
            bezeichner = bez;
            active = ac;
            grade = gr;
            dependency = dep;
            guide = gu;
        }
    }

    /// <summary>
    /// Logik für MCWindowDefValueGuideOverwiew.xaml 
    /// </summary>
    public partial class MCWindowDefValueGuideOverwiew : System.Windows.Window, IDisposable
    {
        /// <summary>
        /// Held by reference, not copied; it is only read in Window_Loaded, so the table reflects
        /// the list's contents at the moment the window is shown.
        /// </summary>
        private List<MCFct> pOrgFctList;
        private ObservableCollection<MCGuideOverwiewItem> dataCollection;

        // Methoden für IDisposable-Definition
        private bool disposed = false;
        /// <summary>
        /// The disposed flag makes repeat calls do nothing, and SuppressFinalize keeps the
        /// finalizer from running afterwards.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                disposed = true;
            }
        }
        /// <summary>
        /// Only the managed path does work, emptying and dropping the row collection; with
        /// disposing false nothing happens.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (dataCollection != null)
                {
                    dataCollection.Clear();
                    dataCollection = null;
                }
            }
        }
        // Dekonstruktor-Methode
        ~MCWindowDefValueGuideOverwiew()
        {
            Dispose(false);
        }

        // Konstruktor
        public MCWindowDefValueGuideOverwiew(List<MCFct> pOFL)
        {
            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            // unter C# bei "Release|x64"    uri.AbsolutePath = "/MCAnalysis;v1.0.0.0;component/MCAna_Icon28.png"
            this.Icon = BitmapFrame.Create(iconUri);

            pOrgFctList = pOFL;
        }

        /// <summary>
        /// Standardausgabe von Fehlermeldungen
        /// </summary>
        /// <param name="exc">Objekt der Exception-Klasse</param>
        /// <param name="msgFirst">optionaler Meldungsteil voran</param>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                dataCollection = new ObservableCollection<MCGuideOverwiewItem>();

                foreach (MCFct mcFct in pOrgFctList)
                {
                    if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                    {
                        // Label shared by all rows of this function, e.g. name f with
                        // dependencyStr x, y gives f( x, y ).
                        string bezeichner = mcFct.name + "( " + mcFct.dependencyStr + " )";

                        // A function without a guide list still gets one inactive row with blank
                        // columns, but a guide list that exists and is empty adds no row at all.
                        if (mcFct.mcFctDerGuideList == null)
                        {
                            dataCollection.Add(new MCGuideOverwiewItem(bezeichner, false, string.Empty, string.Empty, string.Empty));
                        }
                        else
                        {
                            // The outer grade loop orders rows by grade whatever the list order
                            // is, and guides with a grade outside 1 to 3 are never listed.
                            for(int grade = 1; grade <= 3; grade++)             // erste, zweite und dritte Ableitung?
                            {
                                foreach(MCFctDerGuide mcFctDerGuide in mcFct.mcFctDerGuideList)
                                {
                                    if (mcFctDerGuide.gradeOfDerivative == grade)
                                    {
                                        dataCollection.Add(new MCGuideOverwiewItem(bezeichner, mcFctDerGuide.active, mcFctDerGuide.gradeOfDerivative.ToString(), mcFctDerGuide.dependencyStr, mcFctDerGuide.guideStr));
                                    }
                                }
                            }
                        }
                    }
                }
                // Binding happens only after the whole collection is built; an exception part way
                // leaves the grid unbound and is reported as a message.
                dataGridGuideOverwiew.DataContext = dataCollection;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Schließen des Dialoges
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
                // Help!
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Werte-Vorgaben");
                return;
            }
            // Escape reuses the OK handler, passing null event args since that handler does not
            // read them.
            if (e.Key == Key.Escape)
            {
                // schließe den Dialog
                buttonOk_Click(sender, null);
            }
        }
    }
}
