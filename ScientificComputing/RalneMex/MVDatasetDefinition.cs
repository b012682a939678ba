/*
 * Reads a two-column data series from a text file into dataPt, using a file path, a separator
 * list, the expected column count and 1-based x and y columns. prepareSinglePlot turns the
 * separator text into characters, keeps each line that splits into exactly total_columns entries
 * whose x and y entries parse, and sets hasDrawableData only on success. writeToFile and
 * readFromFile both handle the base record first and then a sequence of tagged fields closed by
 * FID_END, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace RalneMex
{
    /// <summary>
    /// Data series read from a text file: each line holds total_columns numbers split by the
    /// separator characters; x_column and y_column (counted from 1) give the point.
    /// </summary>
    public class MVDatasetDefinition : MVSinglePlot
    {
        /// <summary>
        /// The separators as shown in the dialog: entries split by '/', "Tab" for the tab
        /// character, e.g. "Tab/ /;" for tab, blank or semicolon.
        /// </summary>
        public const string Const_DefaultSeparator = "Tab/ /;";

        public string path;
        public string separator;
        /// <summary>
        /// x_column and y_column count from 1 and are read as cols[x_column - 1] and cols[y_column
        /// - 1].
        /// </summary>
        public int total_columns, x_column, y_column;

        public MVDatasetDefinition() : this(string.Empty) { }

        public MVDatasetDefinition(string n) : base(n)
        {
            path = string.Empty;
            separator = Const_DefaultSeparator;
            total_columns = 2;
            x_column = 1;
            y_column = 2;
        }

        public override MVSinglePlot getCopy()
        {
            MVDatasetDefinition cp = new MVDatasetDefinition();
            copyTo(cp);
            return cp;
        }

        public void copyTo(MVDatasetDefinition cp)
        {
            base.copyTo(cp);
            cp.path = path;
            cp.separator = separator;
            cp.total_columns = total_columns;
            cp.x_column = x_column;
            cp.y_column = y_column;
        }

        public override MVSinglePlotType getSinglePlotType() { return MVSinglePlotType.DATASET; }

        /// <summary>
        /// Entries of several characters add each of their characters. For example, "Tab/ /;"
        /// splits into "Tab", " " and ";", giving tab, blank and semicolon. "tab" in any case also
        /// means the tab character.
        /// </summary>
        private char[] getSeparatorChars()
        {
            List<char> l = new List<char>();
            foreach (string entry in separator.Split('/'))
            {
                if (string.Compare(entry, "Tab", StringComparison.OrdinalIgnoreCase) == 0) { l.Add('\t'); }
                else { l.AddRange(entry.ToCharArray()); }
            }
            return l.ToArray();
        }

        /// <summary>
        /// Reads the points of the file. Lines without total_columns numbers (headings, empty lines)
        /// are skipped; a decimal comma is read like a point.
        /// </summary>
        public override MVSinglePlotError prepareSinglePlot(MVCalcParams mvCalcParams, out string rcStr)
        {
            rcStr = string.Empty;
            try
            {
                char[] sep = getSeparatorChars();
                List<double[]> points = new List<double[]>();
                foreach (string line in File.ReadAllLines(path))
                {
                    // RemoveEmptyEntries makes a run of separators, such as two blanks, count as
                    // one, so padding does not add columns.
                    string[] cols = line.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                    // Only lines with exactly total_columns entries are used, which drops
                    // headings, empty lines and ragged rows.
                    if (cols.Length != total_columns) { continue; }
                    // Replacing ',' with '.' before an invariant parse reads "2,5" as 2.5. A line
                    // where either entry fails to parse is dropped without a message.
                    if (double.TryParse(cols[x_column - 1].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double x) &&
                        double.TryParse(cols[y_column - 1].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                    {
                        points.Add(new[] { x, y });
                    }
                }
                // With no usable line, dataPt and hasDrawableData are left as they were.
                if (points.Count == 0)
                {
                    rcStr = "Die Datei [" + path + "] enthält keine Zeile mit [" + total_columns.ToString() + "] Zahlenwerten!";
                    return MVSinglePlotError.EXCEPTION;
                }
                // Row i holds x in column 0 and y in column 1, in file order.
                dataPt = new double[points.Count, 2];
                for (int i = 0; i < points.Count; i++)
                {
                    dataPt[i, 0] = points[i][0];
                    dataPt[i, 1] = points[i][1];
                }
            }
            catch (Exception exc)
            {
                // A missing file or a read error lands here and gets the same EXCEPTION code as an
                // empty result.
                rcStr = "Exception: " + exc.Message;
                return MVSinglePlotError.EXCEPTION;
            }
            hasDrawableData = true;
            return MVSinglePlotError.NO_ERROR;
        }

        private enum MVDatasetFid { FID_PATH = 1, FID_SEPARATOR = 2, FID_TOTAL_COLUMNS = 3, FID_X_COLUMN = 4, FID_Y_COLUMN = 5, FID_END = 999 }

        public override void writeToFile(BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);
            // Each field is written as its Int32 id followed by its value. Strings are
            // length-prefixed by BinaryWriter, which matches ReadString.
            binWriter.Write((int)MVDatasetFid.FID_PATH);
            binWriter.Write(path);
            binWriter.Write((int)MVDatasetFid.FID_SEPARATOR);
            binWriter.Write(separator);
            binWriter.Write((int)MVDatasetFid.FID_TOTAL_COLUMNS);
            binWriter.Write(total_columns);
            binWriter.Write((int)MVDatasetFid.FID_X_COLUMN);
            binWriter.Write(x_column);
            binWriter.Write((int)MVDatasetFid.FID_Y_COLUMN);
            binWriter.Write(y_column);
            binWriter.Write((int)MVDatasetFid.FID_END);
        }

        public override bool readFromFile(BinaryReader binReader)
        {
            if (!base.readFromFile(binReader))
            {
                return false;
            }
            // Ids may come in any order, and an absent id keeps the constructor default. An
            // unknown id stops the read with false, because the size of its value is not known.
            for (MVDatasetFid fid = (MVDatasetFid)binReader.ReadInt32(); fid != MVDatasetFid.FID_END; fid = (MVDatasetFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVDatasetFid.FID_PATH: path = binReader.ReadString(); break;
                    case MVDatasetFid.FID_SEPARATOR: separator = binReader.ReadString(); break;
                    case MVDatasetFid.FID_TOTAL_COLUMNS: total_columns = binReader.ReadInt32(); break;
                    case MVDatasetFid.FID_X_COLUMN: x_column = binReader.ReadInt32(); break;
                    case MVDatasetFid.FID_Y_COLUMN: y_column = binReader.ReadInt32(); break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
