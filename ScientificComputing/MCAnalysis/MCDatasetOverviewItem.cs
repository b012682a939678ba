/*
 * Holds one display row of five numbers already formatted as text, and supplies a converter that
 * turns a row item into a row label taken from its position in a shared data grid. Both value
 * constructors format with the main options' display precision. The converter looks the item up in
 * the grid's Items, so an item shows a number only once it sits in that grid.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace MCAnalysis
{

    public class MCDatasetOverviewItem
    {
        /// <summary>
        /// The five columns are fixed; each holds formatted text, not the number, so sorting here
        /// is by string.
        /// </summary>
        public string col0 { get; set; }
        public string col1 { get; set; }
        public string col2 { get; set; }
        public string col3 { get; set; }
        public string col4 { get; set; }

        public MCDatasetOverviewItem()
        {
            col0 = string.Empty;
            col1 = string.Empty;
            col2 = string.Empty;
            col3 = string.Empty;
            col4 = string.Empty;
        }

        /// <summary>
        /// Reads row i from columns 0 to 4, so the dataset needs at least five columns each holding
        /// an index i, or the indexing throws to the caller.
        /// </summary>
        public MCDatasetOverviewItem(MCDataset ds, int i)
        {
            // The format is read anew at each construction, so a later precision change only
            // affects rows built afterwards.
            string _dif_ = MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY);

            col0 = MCExpression.getValueString(ds.column[0].d_value[i], _dif_);
            col1 = MCExpression.getValueString(ds.column[1].d_value[i], _dif_);
            col2 = MCExpression.getValueString(ds.column[2].d_value[i], _dif_);
            col3 = MCExpression.getValueString(ds.column[3].d_value[i], _dif_);
            col4 = MCExpression.getValueString(ds.column[4].d_value[i], _dif_);

        }

        public MCDatasetOverviewItem(double d0, double d1, double d2, double d3, double d4)
        {
            string _dif_ = MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY);

            col0 = MCExpression.getValueString(d0, _dif_);
            col1 = MCExpression.getValueString(d1, _dif_);
            col2 = MCExpression.getValueString(d2, _dif_);
            col3 = MCExpression.getValueString(d3, _dif_);
            col4 = MCExpression.getValueString(d4, _dif_);
        }

    }

    // ###########################################################################

    public class ConvertDatasetOverviewItemToIndexOfDataGridRow : IValueConverter
    {
        // #############################################################
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                MCDatasetOverviewItem item = (MCDatasetOverviewItem)value; //ein Element aus der Itemliste am Binding 

                // IndexOf is zero-based and yields -1 when the item is not in the grid, which
                // shows as "R(0) ".
                int index = ((DataGrid)MCWindowEditDatasetOverview.st_dataGridDatasetOverview).Items.IndexOf(item);

                // Example: the third item has index 2 and is labelled "R(3) ".
                return "R(" + (index + 1).ToString() + ") ";
            }
            catch
            {
                // Any failure, such as a value that is not a row item or a grid that is null,
                // gives this placeholder label instead of breaking the binding.
                return "R(xxx) ";
            }
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // One-way only: a label cannot be turned back into an item.
            throw new NotSupportedException();
        }
    }
}
