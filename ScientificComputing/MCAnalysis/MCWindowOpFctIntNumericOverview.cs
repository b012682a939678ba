/*
 * Shows precomputed numerical integration data in a read-only grid, one page at a time, where each
 * page is one 2D array of the `methodData` array. The constructor stores the pages and parameters,
 * adds one combo box entry per page and selects the first. That selection raises
 * `comboBoxPage_SelectionChanged`, which swaps in the page, builds a `DataSet` with `getDataSet`
 * and binds its first table to the grid. The static fields `mcIntPara` and
 * `st_dataGridMatrixVariable` are shared with `ConvertNumericIntegralItemToIndexOfDataGridRow`,
 * which reads them to label each row header.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace MCAnalysis
{
   public partial class MCWindowOpFctIntNumericOverview : Window, IDisposable
   {
      /// <summary>
      /// All pages handed to the constructor; the length of its first dimension sets how many page
      /// entries the combo box gets.
      /// </summary>
      private double[][,]
         orgMethodData;

      /// <summary>
      /// The page currently displayed, read by getDataSet; for Romberg it is read as [column, row],
      /// for all other methods as [row, column].
      /// </summary>
      private double[,]
         localDataField;

      /// <summary>
      /// Holds the DataSet from the most recent getDataSet call; col and rw hold that table's
      /// columns and rows, and Dispose releases them only when all three are set.
      /// </summary>
      private System.Data.DataSet
         ds = null;
      private System.Data.DataColumn[]
         col = null;
      private System.Data.DataRow[]
         rw = null;

      private bool
         disposed;

      /// <summary>
      /// Static so the row-header converter can reach the method without a window reference; each
      /// newly constructed window overwrites it.
      /// </summary>
      public static MCIntegrationParameters
         mcIntPara;

      /// <summary>
      /// Static grid reference used by the converter to find a row's position; set in the
      /// constructor and cleared in Window_Closing.
      /// </summary>
      public static DataGrid st_dataGridMatrixVariable;

      public void Dispose()
      {
         // The flag makes Dispose(true) and SuppressFinalize run at most once per instance.
         if(!disposed)
         {
            // Take yourself off the Finalization queue t
            // to prevent finalization code from executing twice
            Dispose(true);
            GC.SuppressFinalize(this);
            disposed = true;
         }
      }

      protected virtual void Dispose(bool disposing)
      {
         // Clean up managed objects
         if(disposing)
         {
            // Nothing is released unless getDataSet has built a table; the row and column
            // references are dropped before the tables are cleared and the DataSet disposed.
            if(rw != null && col != null && ds != null && ds.Tables != null)
            {
               for(int i = rw.Length - 1; i >= 0; i--)
                  rw[i] = null;
               for(int i = col.Length - 1; i >= 0; i--)
                  col[i] = null;

               ds.Tables.Clear();
               ds.Dispose();
               ds = null;
            }
         }
      }

      //Finalizer for class
      ~MCWindowOpFctIntNumericOverview()
      {
         // Called with false from the finalizer, so the managed DataSet is not touched there.
         Dispose(false);
      }


      /// <summary>
      /// Kontruktor von MCWindowOpFctIntNumericOverview
      /// </summary>
      /// <param name="mcIP">Parameter der numerischen Integrationsmethode</param>
      public MCWindowOpFctIntNumericOverview(MCIntegrationParameters mcIP, double[][,] methodData)
      {
         //Die InitializeComponent-Methode ist für das Initialisieren der Designtime-Variablen (XAML) notwendig
         InitializeComponent();
         // The pack URI loads the icon from the application's resources.
         Uri iconUri = new Uri("pack://application:,,,/" + "MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
         Icon = BitmapFrame.Create(iconUri);

         orgMethodData = methodData;
         st_dataGridMatrixVariable = this.dataGridMatrix;

         ds = null;
         mcIntPara = mcIP;

         // Precondition: methodData must hold at least one page, otherwise indexing [0] throws
         // before the window is shown.
         this.localDataField = methodData[0];

         // The title depends only on the method; any enum value not listed falls through to the
         // default text.
         switch(mcIntPara.method)
         {
            case MCIntegrationParameters.MCIntegrationMethod.Rechteck_linksseitig:
               Title = "Datenreihe des Rechteck-Verfahrens (linksseitig):";
               break;
            case MCIntegrationParameters.MCIntegrationMethod.Rechteck_rechtsseitig:
               Title = "Datenreihe des Rechteck-Verfahrens (rechtsseitig):";
               break;
            case MCIntegrationParameters.MCIntegrationMethod.Trapez:
               Title = "Datenreihe des Trapez-Verfahrens:";
               break;
            case MCIntegrationParameters.MCIntegrationMethod.Mittelpunkt:
               Title = "Datenreihe des Mittelpunkt-Verfahrens:";
               break;
            case MCIntegrationParameters.MCIntegrationMethod.Simpson:
               Title = "Datenreihe des Simpson-Verfahrens:";
               break;
            case MCIntegrationParameters.MCIntegrationMethod.Romberg:
               Title = "Dreiecksschema des Romberg-Verfahrens:";
               break;
            case MCIntegrationParameters.MCIntegrationMethod.Adaptive:
               Title = "Datenreihe des adaptiven Verfahrens:";
               break;
            default:
               Title = "Datenreihe unbekannter Methode!";
               break;
         }

         // One entry per page with 1-based labels, e.g. three pages give "1", "2", "3".
         for(int i = 0; i < this.orgMethodData.GetLength(0); i++)
         {
            this.comboBoxPage.Items.Add((i + 1).ToString());
         }

         // Changing the index from -1 to 0 raises comboBoxPage_SelectionChanged, which builds and
         // binds the first page.
         this.comboBoxPage.SelectedIndex = 0;

      }

      void showStdExceptionMessage(Exception exc, string msgFirst = "")
      {
         // Forwards to the shared message routine so all handlers report errors the same way.
         MCVarious.showStdExceptionMessage(exc, msgFirst);
      }

      private void Window_Loaded(object sender, RoutedEventArgs e)
      {

      }


      /// <summary>
      /// Builds one string column per second-dimension entry, named "Sp(0)", "Sp(1)", …, and one
      /// row per first-dimension entry, with each cell formatted using the display precision; if
      /// anything throws, the message is shown and the DataSet from the previous call (or null) is
      /// returned.
      /// </summary>
      private System.Data.DataSet getDataSet()
      {
         try
         {
            int nR, nC;           


            MCOptions mO = MCOptions.getMainOptionElement();

            System.Data.DataTable table = new System.Data.DataTable();
            // columns
            this.col = new System.Data.DataColumn[this.localDataField.GetLength(1)];

            // rows
            this.rw = new System.Data.DataRow[this.localDataField.GetLength(0)];



            for(nC = 0; nC < this.col.Length; nC++)
            {
               // Columns are typed as string, so an empty string can stand for a blank cell next
               // to formatted numbers.
               this.col[nC] = table.Columns.Add("Sp(" + nC.ToString() + ")", typeof(System.String));
            }

            string s;
            for(nR = 0; nR < this.rw.Length; nR++)
            {
               this.rw[nR] = table.NewRow();

               for(nC = 0; nC < this.col.Length; nC++)
               {
                  // Romberg shows a lower triangle read transposed: a cell is filled only when nC
                  // <= nR, so row 0 shows only column 0, and row 2 shows columns 0 to 2.
                  if(mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Romberg)
                  {
                     s = (nC <= nR) ? MCExpression.getValueString(
                        this.localDataField[nC, nR],
                        mO.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)
                        ) : string.Empty;

                  }
                  else if((mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Rechteck_linksseitig && nR == this.rw.Length - 1)
                           ||
                        (mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Rechteck_rechtsseitig && nR == 0)
                        ||
                        (mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Mittelpunkt && nR == this.rw.Length - 1)
                     )
                  {
                     // Blanks one whole row: the last row for left rectangle and midpoint, the
                     // first row for right rectangle; with 5 rows and the left rectangle method,
                     // rows 0 to 3 are shown and row 4 stays empty.
                     s = string.Empty;
                  }
                  else
                  {
                     s = MCExpression.getValueString(
                        this.localDataField[nR, nC],
                        mO.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)
                        );
                  }

                  // The cell is addressed by the same name used when its column was created.
                  this.rw[nR]["Sp(" + nC.ToString() + ")"] = s;
               }

               table.Rows.Add(this.rw[nR]);
            }

            this.ds = new System.Data.DataSet();

            this.ds.Tables.Add(table);

         }
         catch(Exception e)
         {
            this.showStdExceptionMessage(e);
         }

         return this.ds;
      }


      /// <summary>
      /// An index of -1 (cleared selection) or one past the pages is ignored; otherwise the page is
      /// swapped, the table rebuilt and set as DataContext, and the grid's ItemsSource="{Binding}"
      /// picks it up; a null DataSet throws on Tables and ends in the message below.
      /// </summary>
      private void comboBoxPage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
      {
         try
         {
            int i;
            i = this.comboBoxPage.SelectedIndex;

            if(i < 0 || i >= this.orgMethodData.GetLength(0))
               return;

            this.localDataField = this.orgMethodData[i];

            this.ds = this.getDataSet();

            this.dataGridMatrix.DataContext = this.ds.Tables[0];

         }
         catch(Exception exc)
         {
            this.showStdExceptionMessage(exc);
         }
      }


      private void buttonOk_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            // The Escape key also reaches this through Window_KeyDown.
            this.Close();
         }
         catch(Exception exc)
         {
            this.showStdExceptionMessage(exc);
         }
      }

      private void Window_KeyDown(object sender, KeyEventArgs e)
      {
         if(System.Windows.Input.Key.F1 == e.Key)
         {
            // F1 opens the help file at this keyword; Escape closes the window through the OK
            // handler with null event args.
            System.Windows.Forms.Help.ShowHelp(
                  null,
                  "MCAnaHelp.chm",
                  System.Windows.Forms.HelpNavigator.KeywordIndex,
                  "Integrations-Datenansicht"
                  );
         }
         else if(System.Windows.Input.Key.Escape == e.Key)
         {
            this.buttonOk_Click(sender, null);
         }
      }

      private void dataGridMatrix_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
      {

      }

      private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
      {
         // After this the converter's lookup on the grid throws and it falls back to " R(xxx) ".
         MCWindowOpFctIntNumericOverview.st_dataGridMatrixVariable = null;

      }
   }


   /// <summary>
   /// Converts a row header's DataRowView into a label from the row's position in the static grid
   /// and the static method: Romberg row 2 gives " T(h2) = ", listed non-Romberg methods give "
   /// f2(x,y) ", and an unlisted method gives " R(2) ".
   /// </summary>
   public class ConvertNumericIntegralItemToIndexOfDataGridRow : IValueConverter
   {
      public object Convert(object value,
                            Type targetType,
                            object parameter,
                            CultureInfo culture)
      {
         int i;
         try
         {
            System.Data.DataRowView drv = (System.Data.DataRowView)value;

            // IndexOf gives -1 for an item not in the grid, which then appears in the label as-is.
            i = MCWindowOpFctIntNumericOverview.st_dataGridMatrixVariable.Items.IndexOf(drv);




            MCIntegrationParameters.MCIntegrationMethod method = MCWindowOpFctIntNumericOverview.mcIntPara.method;

            string name = string.Empty;
            switch (method)
            {
               case MCIntegrationParameters.MCIntegrationMethod.Rechteck_linksseitig:
               name = " f" + i.ToString() + "(x,y) ";
               break;
               case MCIntegrationParameters.MCIntegrationMethod.Rechteck_rechtsseitig:
                  name = " f" + i.ToString() + "(x,y) ";
                  break;
               case MCIntegrationParameters.MCIntegrationMethod.Trapez:
                  name = " f" + i.ToString() + "(x,y) ";
                  break;
               case MCIntegrationParameters.MCIntegrationMethod.Mittelpunkt:
                  name = " f" + i.ToString() + "(x,y) ";
                  break;
               case MCIntegrationParameters.MCIntegrationMethod.Simpson:
                  name = " f" + i.ToString() + "(x,y) ";
                  break;
               case MCIntegrationParameters.MCIntegrationMethod.Romberg:
                  name = " T(h" + i.ToString() + ") = ";
                  break;
               case MCIntegrationParameters.MCIntegrationMethod.Adaptive:
                  name = " f" + i.ToString() + "(x,y) ";
                  break;
               default:
                  name = " R(" + i.ToString() + ") ";
                  break;
            }

            return name;



         }
         catch {  }

         // Reached when the cast fails or a static reference is null.
         return " R(xxx) ";
      }

      // No need to implement converting back on a one-way binding 
      public object ConvertBack(object value,
                                Type targetType,
                                object parameter,
                                CultureInfo culture)
      {
         // The header binding only reads, so nothing is converted back.
         return Binding.DoNothing;
      }
   }
}
