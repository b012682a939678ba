/*
 * Supplies the row-header text of the dataset overview grid from each row item's position in that
 * grid.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MCAnalysis
{
    public class ConvertDatasetOverviewItemToIndexOfDataGridRow : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // converter for dataset-overview datagrid
            // use index of list-item for display in index-column:

            try
            {
                MCDatasetOverviewItem dsOverviewItem = (MCDatasetOverviewItem)value;

                // The position comes from the static grid, so the first row gives "R(1) " and an
                // item not found gives "R(0) ". Any exception, such as a null grid after closing,
                // gives "R(xxx) ".
                int index = MCWindowEditDatasetOverview.st_dataGridDatasetOverview.Items.IndexOf(dsOverviewItem);

                return ("R(" + (index + 1).ToString() + ") ");
            }
            catch
            {
                return ("R(xxx) ");
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }//ConvertDatasetOverviewItemToIndexOfDataGridRow

}//MCAnalysis
