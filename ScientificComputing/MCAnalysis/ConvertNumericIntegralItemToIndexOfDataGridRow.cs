/*
 * A WPF value converter that turns a grid row's DataRowView into a text label for that row. It
 * finds the row's position in the Items of the static grid on MCWindowOpFctIntNumericOverview,
 * then picks a label pattern from the integration method stored in that window's static mcIntPara.
 * Both static fields must be set before a binding calls the converter.
 */
using System;
using System.Data;
using System.Windows.Data;
using System.Windows.Controls;

namespace MCAnalysis
{
    public class ConvertNumericIntegralItemToIndexOfDataGridRow : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                DataRowView drV = (DataRowView)value;
                // The index is the zero-based position in the grid's current view.
                // CollectionView.IndexOf returns -1 for an item it does not hold, which yields a
                // label such as " f-1(x,y) ".
                int index = ((CollectionView)MCWindowOpFctIntNumericOverview.st_dataGridMatrixVariable.Items).IndexOf(drV);
                MCIntegrationParameters.MCIntegrationMethod method = MCWindowOpFctIntNumericOverview.mcIntPara.method;
                string sTmp = string.Empty;
                switch (method)
                {
                    case MCIntegrationParameters.MCIntegrationMethod.Rechteck_linksseitig:
                        sTmp = " f" + index.ToString() + "(x,y) ";
                        break;
                    case MCIntegrationParameters.MCIntegrationMethod.Rechteck_rechtsseitig:
                        sTmp = " f" + index.ToString() + "(x,y) ";
                        break;
                    case MCIntegrationParameters.MCIntegrationMethod.Trapez:
                        sTmp = " f" + index.ToString() + "(x,y) ";
                        break;
                    case MCIntegrationParameters.MCIntegrationMethod.Mittelpunkt:
                        sTmp = " f" + index.ToString() + "(x,y) ";
                        break;
                    case MCIntegrationParameters.MCIntegrationMethod.Simpson:
                        sTmp = " f" + index.ToString() + "(x,y) ";
                        break;
                    case MCIntegrationParameters.MCIntegrationMethod.Romberg:
                        // Only Romberg gets its own form. For example, the third row (index 2)
                        // reads " T(h2) = ".
                        sTmp = " T(h" + index.ToString() + ") = ";
                        break;
                    case MCIntegrationParameters.MCIntegrationMethod.Adaptive:
                        sTmp = " f" + index.ToString() + "(x,y) ";
                        break;

                    default:
                        // Any method value not listed above falls back to the R form, e.g. " R(2)
                        // ".
                        sTmp = " R(" + index.ToString() + ") ";
                        break;
                }
                return sTmp;
            }
            catch
            {
                // A failed cast or a null static field lands here, so the cell shows a fixed
                // placeholder instead of throwing.
                return " R(xxx) ";
            }
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must be one-way, because labels are never turned back into rows.
            throw new NotSupportedException();
        }
    }
}
