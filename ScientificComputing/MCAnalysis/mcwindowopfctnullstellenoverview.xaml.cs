/*
 * Shows, as a read-only grid, the per-step data series that a numeric zero-finding run stored in
 * its parameter object. The constructor takes the method and the data rows and sets the window
 * title from the method. Window_Loaded then calls getDataSet, which builds a DataTable of display
 * strings whose column names depend on the method, and binds it to the grid. The grid is also kept
 * in a static field, so ConvertNullstellenItemToIndexOfDataGridRow can look up each row's position
 * and label it "R(n)". Closing the window clears that static field, and Dispose releases the built
 * table.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
    public partial class MCWindowOpFctNullstellenOverview : Window, IDisposable
    {
        /// <summary>
        /// Jagged array of step rows; the width of row 0 sets the column count in getDataSet.
        /// </summary>
        private MCScalar[][] localDataField;
        private System.Data.DataSet? ds;
        private DataColumn[]? col;
        private DataRow[]? rw;
        private bool disposed = false; // to track whether the object has been disposed

        /// <summary>
        /// Static, so every instance shares it: the last constructed window sets it, and getDataSet
        /// reads it.
        /// </summary>
        public static MCZeroDetection.MCDetectionMethod mcMethod;
        /// <summary>
        /// Static link to the grid that the row-label converter uses for index lookups; it is null
        /// after the window closes.
        /// </summary>
        public static DataGrid st_dataGridMatrixVariable;

        /// <summary>
        /// Guarded by disposed, so repeated calls do nothing, and the finalizer is suppressed after
        /// the first call.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this); // suppress finalization since dispose is called
                disposed = true;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The finalizer path calls with false and therefore releases nothing.
            if (!disposing) return;

            // If getDataSet never completed, for example because there was no data, these fields
            // are null and there is nothing to release.
            if (rw == null || col == null || ds?.Tables == null)
            {
                return; // Prevent exceptions if fields are null
            }

            for (int i = rw.Length - 1; i >= 0; i--) rw[i] = null; // Explicitly mark rows as null for the GC
            for (int i = col.Length - 1; i >= 0; i--) col[i] = null;  // Explicitly mark columns as null for the GC
            ds.Tables.Clear();  // Explicitly remove all tables from the DataSet
            ds.Dispose();
            ds = null;
        }

        ~MCWindowOpFctNullstellenOverview()
        {
            Dispose(false);
        }

        public MCWindowOpFctNullstellenOverview(MCNumericZeroParameters mcZeroParams)
        {
            InitializeComponent();
            Uri resourceLocater = new Uri("pack://application:,,,/MCAna_Icon28.png", System.UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(resourceLocater);

            st_dataGridMatrixVariable = dataGridMatrix;
            ds = null;

            mcMethod = mcZeroParams.mcMethod;
            localDataField = mcZeroParams.data;
            switch (mcMethod)
            {
                case MCZeroDetection.MCDetectionMethod.INTERVALL:
                    this.Title = "Datenreihe des Intervallschachtelungs-Verfahrens:";
                    break;
                case MCZeroDetection.MCDetectionMethod.REGULA_FALSI:
                    this.Title = "Datenreihe der Regula falsi:";
                    break;
                case MCZeroDetection.MCDetectionMethod.SECANT:
                    this.Title = "Datenreihe des Sekanten-Verfahrens:";
                    break;
                case MCZeroDetection.MCDetectionMethod.NEWTON:
                    this.Title = "Datenreihe des Newton-Verfahrens:";
                    break;
                case MCZeroDetection.MCDetectionMethod.BAIRSTOW:
                case MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL:
                    this.Title = "Datenreihe des Bairstow-Verfahrens:";
                    break;
                default:
                    this.Title = "Datenreihe unbekannten Verfahrens!";
                    break;
            }
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // With null or empty data no table is built, and the grid stays unbound.
                if (localDataField != null && localDataField.Length > 0)
                {
                    ds = getDataSet();
                    // The grid binds to the single table that getDataSet adds.
                    dataGridMatrix.DataContext = ds?.Tables[0];
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Builds one string column per value and one row per step. The width of the first data row
        /// must equal the number of names the method adds: 6 for Bairstow, 3 for Newton, 2 for
        /// secant and 6 otherwise. The inner loop indexes up to col.Length on both the table row
        /// and the data row. On an exception it shows a message and returns the field's current
        /// value, which is null on the first load.
        /// </summary>
        private System.Data.DataSet? getDataSet()
        {
            int i, j;
            try
            {
                DataTable mcTable = new DataTable();

                col = new DataColumn[localDataField[0].Length];
                rw = new DataRow[localDataField.Length];

                MCOptions mcOpt = MCOptions.getMainOptionElement();


                // Bairstow rows carry the quadratic factor's p and q, its two roots, and the
                // function values at the roots.
                if (mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW || mcMethod == MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL)
                {
                    col[0] = mcTable.Columns.Add("p", typeof(String));
                    col[1] = mcTable.Columns.Add("q", typeof(String));
                    col[2] = mcTable.Columns.Add("x1", typeof(String));
                    col[3] = mcTable.Columns.Add("x2", typeof(String));
                    col[4] = mcTable.Columns.Add("f(x1)", typeof(String));
                    col[5] = mcTable.Columns.Add("f(x2)", typeof(String));
                }
                else if (mcMethod == MCZeroDetection.MCDetectionMethod.NEWTON)
                {
                    col[0] = mcTable.Columns.Add("xn", typeof(String));
                    col[1] = mcTable.Columns.Add("f(xn)", typeof(String));
                    col[2] = mcTable.Columns.Add("f'(xn)", typeof(String));

                }
                else if (mcMethod == MCZeroDetection.MCDetectionMethod.SECANT)
                {
                    col[0] = mcTable.Columns.Add("xn", typeof(String));
                    col[1] = mcTable.Columns.Add("f(xn)", typeof(String));

                }
                else
                {
                    col[0] = mcTable.Columns.Add("x1", typeof(String));
                    col[1] = mcTable.Columns.Add("x2", typeof(String));
                    col[2] = mcTable.Columns.Add("x3", typeof(String));
                    col[3] = mcTable.Columns.Add("f(x1)", typeof(String));
                    col[4] = mcTable.Columns.Add("f(x2)", typeof(String));
                    col[5] = mcTable.Columns.Add("f(x3)", typeof(String));
                }

                for (i = 0; i < rw.Length; i++)
                {
                    rw[i] = mcTable.NewRow();
                    for (j = 0; j < col.Length; j++)
                    {
                        // A null scalar becomes an empty cell. For example, Newton row i gives xn,
                        // f(xn) and f'(xn) as display-precision strings.
                        rw[i][j] = localDataField[i][j]?.getValueAsReadableString(MCOptions.MCPrecision.DISPLAY) ?? string.Empty;
                    }
                    mcTable.Rows.Add(rw[i]);
                }

                ds = new System.Data.DataSet();

                ds.Tables.Add(mcTable);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
            return ds;
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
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
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Nullstellen");
            }
            else if (e.Key == Key.Escape)
            {
                // Escape closes the window the same way as OK.
                buttonOk_Click(sender, null);
            }
        }

        private void dataGridMatrix_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Clearing the static grid reference makes later converter calls fall back to "R(xxx)
            // " rather than reach a closed window's grid.
            st_dataGridMatrixVariable = null;
        }
    }

    /// <summary>
    /// One-way converter that turns a bound DataRowView into a 1-based row label such as "R(3) "
    /// for the third row.
    /// </summary>
    public class ConvertNullstellenItemToIndexOfDataGridRow : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                DataRowView mcview = (DataRowView)value;
                // IndexOf returns -1 for a row that is not found, which gives the label "R(0) ".
                int rowIndex = MCWindowOpFctNullstellenOverview.st_dataGridMatrixVariable.Items.IndexOf(mcview);

                return "R(" + (rowIndex + 1).ToString() + ") ";
            }
            catch
            {
                // Any failure, such as a value that is not a DataRowView or a static grid that is
                // null, gives this placeholder label.
                return "R(xxx) ";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Labels are display-only, so converting back is not supported.
            throw new NotSupportedException();
        }
    }
}
