/*
 * Shows a dataset's values read-only in a five-column grid, one row per value, with a row header
 * giving the row number. On load, Window_Loaded turns each index of column 0 into an
 * MCDatasetOverviewItem whose five strings use the display precision. It then names the grid
 * columns from each dataset column's name and its real or imaginary part, and binds the collection
 * as DataContext. The constructor puts the grid in a static field so the row-header converter can
 * find row positions, and closing the window sets that field back to null.
 */
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    /// <summary>
    /// Row object for the grid: the XAML columns bind to the five string properties col0 to col4 by
    /// name, so renaming one of them breaks its binding.
    /// </summary>
    public class MCDatasetOverviewItem
    {
        // for my little-league WPF-DataGrid, the DataSource object must contain properties
        // so that the DataGrid displays -> so, this special class is used-> just the display values-strings are stored (DataGrid only contain strings)
        //
        // the you can bind your DataGrid to the MCDatasetOverviewItem-properties col0, col1, col2, ..coln (here: col0, col1, col2, col3, col4):
        // Binding="{Binding Path=col0}"

        public string col0 { get; set; }
        public string col1 { get; set; }
        public string col2 { get; set; }
        public string col3 { get; set; }
        public string col4 { get; set; }

        public MCDatasetOverviewItem()
        {
            this.col0 = string.Empty;
            this.col1 = string.Empty;
            this.col2 = string.Empty;
            this.col3 = string.Empty;
            this.col4 = string.Empty;
        }

        /// <summary>
        /// Reads element i from each of the first five dataset columns, so the dataset needs at
        /// least five columns, each with more than i values.
        /// </summary>
        public MCDatasetOverviewItem(MCDataset ds, int i)
        {
            // for given element-index of given MCDataset: set all 5 col-strings:

            string ndigits = MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY);

            this.col0 = MCExpression.getValueString(ds.column[0].d_value[i], ndigits);
            this.col1 = MCExpression.getValueString(ds.column[1].d_value[i], ndigits);
            this.col2 = MCExpression.getValueString(ds.column[2].d_value[i], ndigits);
            this.col3 = MCExpression.getValueString(ds.column[3].d_value[i], ndigits);
            this.col4 = MCExpression.getValueString(ds.column[4].d_value[i], ndigits);
        }

        /// <summary>
        /// Formats five raw values with the display precision, without needing a dataset.
        /// </summary>
        public MCDatasetOverviewItem(double d0, double d1, double d2, double d3, double d4)
        {
            // directly set all 5 col-strings:

            string ndigits = MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY);

            this.col0 = MCExpression.getValueString(d0, ndigits);
            this.col1 = MCExpression.getValueString(d1, ndigits);
            this.col2 = MCExpression.getValueString(d2, ndigits);
            this.col3 = MCExpression.getValueString(d3, ndigits);
            this.col4 = MCExpression.getValueString(d4, ndigits);
        }

    }//MCDatasetOverviewItem

    public partial class MCWindowEditDatasetOverview : Window, IDisposable
    {
        private MCDataset mcDataset;
        ObservableCollection<MCDatasetOverviewItem> dataCollection;
        /// <summary>
        /// Static so the row-header converter, which receives only the row item, can reach the
        /// grid. It holds the grid of the most recently constructed overview window until that
        /// window closes.
        /// </summary>
        public static DataGrid st_dataGridDatasetOverview;
        public MCWindowEditDatasetOverview(MCDataset ds)
        {
            this.InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            st_dataGridDatasetOverview = this.dataGridDatasetView;

            this.mcDataset = ds;

            this.Title = "Übersicht der Datenreihe " + this.mcDataset.name;
        }
        #region dispose
        private bool disposed = false;
        public void Dispose()
        {
            if (!this.disposed)
            {
                this.Dispose(true);
                GC.SuppressFinalize(this); // see also https://stackoverflow.com/questions/151051/when-should-i-use-gc-suppressfinalize
                this.disposed = true;
            }//if
        }//dispose
        /// <summary>
        /// Only the managed path does any work, emptying and dropping the row collection; the
        /// finalizer's call with false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.dataCollection?.Clear();
                this.dataCollection = null;
            }//if

        }//Dispose
        // finalizer (= destructor, that is used only if Dispose() is not called)
        ~MCWindowEditDatasetOverview()
        {
            this.Dispose(false);
        }//~dispose
        #endregion dispose

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            // std-error-messages:

            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }//showStdExceptionMessage

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.dataCollection = new ObservableCollection<MCDatasetOverviewItem>();

                // If any link is missing (dataset, column array, first column or its values), row
                // and header setup is skipped and an empty grid is bound.
                if (this.mcDataset?.column?[0]?.d_value != null)
                {
                    // Column 0 sets the row count: a dataset with 12 values there gives 12 rows,
                    // numbered R(1) to R(12).
                    for (int i = 0; i < this.mcDataset.column[0].d_value.Length; i++)
                    {
                        this.dataCollection.Add(new MCDatasetOverviewItem(this.mcDataset, i));
                    }//for

                    // define header for columns:

                    for (int i = 0; i < this.mcDataset.column.Length; i++)
                    {
                        // Headers follow the dataset columns by position, grid column i for
                        // dataset column i. For example, a REAL column named f shows "Re{ f }"
                        // when isComplex is set and "f" when it is not, while a column of the
                        // other type shows "Im{ f }".
                        if (this.mcDataset.column[i].reOrImType == MCDatasetColumn.MCDataColReOrImType.REAL)
                        {
                            if (this.mcDataset.column[i].isComplex)
                            {
                                this.dataGridDatasetView.Columns[i].Header = "Re{ " + this.mcDataset.column[i].fctOrScalarName + " }";
                            }
                            else
                            {
                                this.dataGridDatasetView.Columns[i].Header = this.mcDataset.column[i].fctOrScalarName;
                            }//if
                        }
                        else
                        {
                            // the imaginary part of the i-th column must be given:

                            this.dataGridDatasetView.Columns[i].Header = "Im{ " + this.mcDataset.column[i].fctOrScalarName + " }";
                        }//if
                    }//for

                }//if

                // binding DataGrid to collection:
                this.dataGridDatasetView.DataContext = this.dataCollection;

            }
            catch (Exception exc)
            {
                // Any failure while filling, such as a missing value in columns 1 to 4, shows the
                // message and leaves the grid without a DataContext.
                this.showStdExceptionMessage(exc, "");
            }//catch
        }//Window_Loaded

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // close Window:

                this.Close();
            }
            catch (Exception exc)
            {
                this.showStdExceptionMessage(exc, "");
            }//catch
        }//buttonOk_Click
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Datenreihen-Ansicht");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape acts like OK, since this view has no changes to discard.
                this.buttonOk_Click(sender, null);
            }//if
        }//Window_KeyDown

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With the static grid cleared, the converter falls back to its placeholder text for
            // any later conversion.
            MCWindowEditDatasetOverview.st_dataGridDatasetOverview = null;
        }//Window_Closing
    }//MCWindowEditDatasetOverview
}//MCAnalysis
