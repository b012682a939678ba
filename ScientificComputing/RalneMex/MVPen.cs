/*
 * Holds how a curve and its legend entry are drawn, with a copy, a field-by-field comparison and a
 * tagged binary record for each class. Each writeToFile writes every field as an int tag followed
 * by its value and ends with tag 999. readFromFile reads tags until 999, so tags may come in any
 * order and fields without a tag keep their current values. An unknown tag stops reading with
 * false, because the length of its value is unknown.
 */
using System.Drawing.Drawing2D;
using System.IO;

namespace RalneMex
{
    /// <summary>
    /// How a curve is drawn: colour name (e.g. "Blue"), dash style, curve style and width.
    /// </summary>
    public class MVPen
    {
        /// <summary>
        /// Stored as int in files: the values must not change.
        /// </summary>
        public enum MVCurveStyle { MVLINEAR = 0, MVSTAIRS, MVCROSSES, MVCIRCLES, MVBARS_VERTICAL }

        public string color;
        public DashStyle dashStyle;
        public MVCurveStyle curveStyle;
        public float width;

        /// <summary>
        /// These defaults (black, solid, linear, width 1) stay in effect for any field a file
        /// record does not contain.
        /// </summary>
        public MVPen()
        {
            color = "Black";
            dashStyle = DashStyle.Solid;
            curveStyle = MVCurveStyle.MVLINEAR;
            width = 1.0f;
        }

        /// <summary>
        /// All fields are value types or strings, so the copy shares no mutable state with this
        /// pen.
        /// </summary>
        public MVPen getCopy()
        {
            MVPen cp = new MVPen();
            copyTo(cp);
            return cp;
        }

        public void copyTo(MVPen cp)
        {
            cp.color = color;
            cp.dashStyle = dashStyle;
            cp.curveStyle = curveStyle;
            cp.width = width;
        }

        /// <summary>
        /// True as soon as any of the four fields differs. Colours are compared case-sensitively,
        /// so "Blue" and "blue" count as different, and width is compared by exact float equality;
        /// p must not be null.
        /// </summary>
        public bool isDifferentFrom(MVPen p)
        {
            return string.Compare(color, p.color) != 0 || dashStyle != p.dashStyle || curveStyle != p.curveStyle || width != p.width;
        }

        /// <summary>
        /// These tag numbers are written to files, and FID_END closes the pen's record.
        /// </summary>
        private enum MVPenFid { FID_COLOR = 1, FID_DASHSTYLE = 2, FID_CURVESTYLE = 3, FID_WIDTH = 4, FID_END = 999 }

        public void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MVPenFid.FID_COLOR);
            binWriter.Write(color);
            binWriter.Write((int)MVPenFid.FID_DASHSTYLE);
            // Both styles are stored as their int values, so the enum values fix the file format.
            binWriter.Write((int)dashStyle);
            binWriter.Write((int)MVPenFid.FID_CURVESTYLE);
            binWriter.Write((int)curveStyle);
            binWriter.Write((int)MVPenFid.FID_WIDTH);
            // The width is written as a 4-byte float and read back with ReadSingle.
            binWriter.Write(width);
            binWriter.Write((int)MVPenFid.FID_END);
        }

        public bool readFromFile(BinaryReader binReader)
        {
            // For example, a record with the tags 1, 4, 999 sets colour and width and leaves dash
            // style and curve style unchanged.
            for (MVPenFid fid = (MVPenFid)binReader.ReadInt32(); fid != MVPenFid.FID_END; fid = (MVPenFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVPenFid.FID_COLOR: color = binReader.ReadString(); break;
                    // The cast does no range check, so an int outside the enum is stored as it is.
                    case MVPenFid.FID_DASHSTYLE: dashStyle = (DashStyle)binReader.ReadInt32(); break;
                    case MVPenFid.FID_CURVESTYLE: curveStyle = (MVCurveStyle)binReader.ReadInt32(); break;
                    case MVPenFid.FID_WIDTH: width = binReader.ReadSingle(); break;
                    // Fields read before the unknown tag keep their new values.
                    default: return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// The legend entry of a plot: shown or not, its text and its position in the legend.
    /// </summary>
    public class MVLegendData
    {
        public bool active;
        public string text;
        public int position;

        /// <summary>
        /// By default the entry is hidden, with empty text and position 0.
        /// </summary>
        public MVLegendData()
        {
            active = false;
            text = string.Empty;
            position = 0;
        }

        public MVLegendData getCopy()
        {
            MVLegendData cp = new MVLegendData();
            copyTo(cp);
            return cp;
        }

        public void copyTo(MVLegendData cp)
        {
            cp.active = active;
            cp.text = text;
            cp.position = position;
        }

        public bool isDifferentFrom(MVLegendData l)
        {
            // Text is compared case-sensitively; l must not be null.
            return active != l.active || string.Compare(text, l.text) != 0 || position != l.position;
        }

        private enum MVLegendFid { FID_ACTIVE = 1, FID_TEXT = 2, FID_POSITION = 3, FID_END = 999 }

        public void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MVLegendFid.FID_ACTIVE);
            binWriter.Write(active);
            binWriter.Write((int)MVLegendFid.FID_TEXT);
            binWriter.Write(text);
            binWriter.Write((int)MVLegendFid.FID_POSITION);
            binWriter.Write(position);
            binWriter.Write((int)MVLegendFid.FID_END);
        }

        public bool readFromFile(BinaryReader binReader)
        {
            // The loop works like the pen's: tags in any order, 999 ends it, and an unknown tag
            // returns false.
            for (MVLegendFid fid = (MVLegendFid)binReader.ReadInt32(); fid != MVLegendFid.FID_END; fid = (MVLegendFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVLegendFid.FID_ACTIVE: active = binReader.ReadBoolean(); break;
                    case MVLegendFid.FID_TEXT: text = binReader.ReadString(); break;
                    case MVLegendFid.FID_POSITION: position = binReader.ReadInt32(); break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
