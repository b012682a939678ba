/*
 * Holds one data series of five columns, a swept variable in column 0 and four value columns,
 * together with its name, range, step count and linear or logarithmic scale.
 * initializeColumnValues computes the sweep points and allocates the value arrays of all columns.
 * getCopy and copyTo duplicate a series column by column, and exchangeSymbolFromTo renames a
 * symbol in each column. writeToFile and readFromFile store the fields as records, each led by an
 * integer id and closed by an end marker.
 */
using System;
using System.IO;

namespace MCAnalysis {
    /// <summary>
    /// A data series: column 0 is a scalar swept from x_min to x_max in steps (linear or
    /// logarithmic), columns 1 to 4 are the values of functions or scalars at each point
    /// (MCDatasetColumn, in MCAnaModel.cs).
    /// </summary>
    public class MCDataset {

        /// <summary>
        /// The constructor and the file reader rely on this count; readFromFile rejects a sixth
        /// column record.
        /// </summary>
        public const int Const_NrOfColumns = 5;

        public enum MCDatasetScaleType {
            LINEAR = 0, LOG = 1
        }

        public string name;
        public MCDatasetColumn[] column;
        public MCDatasetScaleType scaleType;
        public int steps;
        public double x_min;
        public double x_max;

        public MCDataset() : this(string.Empty) {
        }

        /// <summary>
        /// Column 0 starts active and the others keep their own defaults; a new series sweeps 0 to
        /// 1 linearly in 10 steps, giving 11 points.
        /// </summary>
        public MCDataset(string name) {
            this.name = name ?? string.Empty;
            column = new MCDatasetColumn[Const_NrOfColumns];
            for (int i = 0; i < Const_NrOfColumns; i++) {
                column[i] = new MCDatasetColumn();
            }
            column[0].active = true;
            scaleType = MCDatasetScaleType.LINEAR;
            steps = 10;
            x_min = 0.0;
            x_max = 1.0;
        }

        public MCDataset getCopy() {
            MCDataset d = new MCDataset();
            copyTo(d);
            return d;
        }

        /// <summary>
        /// d gets a new column array holding each column's getCopy, so d never shares the array
        /// itself with this series.
        /// </summary>
        public void copyTo(MCDataset d) {
            d.name = name;
            d.scaleType = scaleType;
            d.steps = steps;
            d.x_min = x_min;
            d.x_max = x_max;
            d.column = new MCDatasetColumn[column.Length];
            for (int i = 0; i < column.Length; i++) {
                d.column[i] = column[i].getCopy();
            }
        }

        /// <summary>
        /// Fills column 0 with the steps + 1 points of the sweep and gives every column room for
        /// its values (the export window writes the inactive ones too).
        /// </summary>
        public void initializeColumnValues() {
            // Negative steps count as 0, which gives a single point at x_min; steps = 2 gives 3
            // points.
            int n = Math.Max(0, steps) + 1;
            for (int c = 0; c < column.Length; c++) {
                column[c].d_value = new double[n];
            }
            for (int i = 0; i < n; i++) {
                // Linear with x_min 0, x_max 1 and 2 steps gives 0, 0.5, 1; LOG with x_min 1,
                // x_max 100 and 2 steps gives 1, 10, 100, so LOG needs a nonzero x_min of the same
                // sign as x_max for finite points.
                double t = steps > 0 ? (double)i / steps : 0.0;
                column[0].d_value[i] = scaleType == MCDatasetScaleType.LOG
                    ? x_min * Math.Pow(x_max / x_min, t)
                    : x_min + (x_max - x_min) * t;
            }
        }

        public static bool isValidName(string name, ref string errStr) {
            // True only for IS_OK; on any failure a message labelled with the series name is
            // appended to errStr.
            return MCExpression.isValidName(name, ref errStr, "Name der Datenreihe", MCExpression.Const_MaxNameLength) == MCExpression.MCValidationNameCheckResult.IS_OK;
        }

        /// <summary>
        /// Returns the total number of replacements over all five columns.
        /// </summary>
        public int exchangeSymbolFromTo(string oldSymbol, string newSymbol) {
            int cnt = 0;
            foreach (MCDatasetColumn c in column) {
                cnt += c.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }
            return cnt;
        }

        /// <summary>
        /// These numbers are stored in the files, so changing one makes files already written
        /// unreadable.
        /// </summary>
        private enum MCDatasetFid {
            FID_NAME = 1, FID_SCALETYPE = 2, FID_STEPS = 3, FID_XMIN = 4, FID_XMAX = 5, FID_COLUMN = 6,
            FID_END = 999
        }

        public void writeToFile(BinaryWriter bw) {
            bw.Write((int)MCDatasetFid.FID_NAME);
            bw.Write(name ?? string.Empty);
            bw.Write((int)MCDatasetFid.FID_SCALETYPE);
            bw.Write((int)scaleType);
            bw.Write((int)MCDatasetFid.FID_STEPS);
            bw.Write(steps);
            bw.Write((int)MCDatasetFid.FID_XMIN);
            bw.Write(x_min);
            bw.Write((int)MCDatasetFid.FID_XMAX);
            bw.Write(x_max);
            // All columns are written, inactive ones too, each after its own FID_COLUMN marker.
            foreach (MCDatasetColumn c in column) {
                bw.Write((int)MCDatasetFid.FID_COLUMN);
                c.writeToFile(bw);
            }
            bw.Write((int)MCDatasetFid.FID_END);
        }

        /// <summary>
        /// The columns are read in their order.
        /// </summary>
        public bool readFromFile(BinaryReader br) {
            // Fields may come in any order; columns fill slots 0, 1, 2 … in the order their
            // records appear, and slots without a record keep their current column.
            int col = 0;
            for (MCDatasetFid fid = (MCDatasetFid)br.ReadInt32(); fid != MCDatasetFid.FID_END; fid = (MCDatasetFid)br.ReadInt32()) {
                switch (fid) {
                    case MCDatasetFid.FID_NAME: name = br.ReadString(); break;
                    case MCDatasetFid.FID_SCALETYPE: scaleType = (MCDatasetScaleType)br.ReadInt32(); break;
                    case MCDatasetFid.FID_STEPS: steps = br.ReadInt32(); break;
                    case MCDatasetFid.FID_XMIN: x_min = br.ReadDouble(); break;
                    case MCDatasetFid.FID_XMAX: x_max = br.ReadDouble(); break;
                    case MCDatasetFid.FID_COLUMN: {
                        MCDatasetColumn c = new MCDatasetColumn();
                        // The column is read before the count is checked, so a sixth column record
                        // is consumed and then the whole read fails.
                        if (!c.readFromFile(br) || col >= column.Length) {
                            return false;
                        }
                        column[col++] = c;
                        break;
                    }
                    // An unknown id stops the read with false, since the length of its data cannot
                    // be known.
                    default: return false;
                }
            }
            return true;
        }
    }
}
