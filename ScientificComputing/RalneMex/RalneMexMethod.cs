/*
 * Describes one way of solving an ordinary differential equation: the method type, a display name
 * taken from that type, the pen and legend its curve is drawn with, and an id. Both constructors
 * create the pen and legend, and the parameterized one fills them. The file methods call into the
 * pen and legend directly, so those two must never be null when the file methods run. The file
 * format is a sequence of Int32 tags, each followed by its value, and the sequence ends with tag
 * 999. The reader accepts the tags in any order and fails on a tag it does not know.
 */
using System;
using System.Drawing.Drawing2D;
using System.IO;

namespace RalneMex
{
    /// <summary>
    /// A solving method of an ordinary differential equation with the pen and legend its curve is
    /// drawn with. MVVarious.ralneMexMethodList holds one default of each type; a Dgl plot keeps
    /// copies of the methods chosen for it.
    /// </summary>
    public class RalneMexMethod
    {
        // the values 1..11 are the ids of MVVarious.ralneMexMethodList and are stored in files
        public enum MVMethodType { DIRECTION_FIELD = 1, EULER, EULER_IMPROVED, HEUN, RUNGE_KUTTA, MIDPOINT, MILNE_SIMPSON, ADAMS_BASHFORTH, SYMBOLIC, NUMERIC_ADDFCT, SYMBOLIC_FULL_SOLUTION }

        /// <summary>
        /// The parameterless constructor leaves this at default(MVMethodType), which is 0 and
        /// outside the named values 1..11.
        /// </summary>
        public MVMethodType mvMethodType;
        public string typeName;                 // Anzeigename, z. B. in den Auswahllisten der Zeichenstile
        public MVPen mvPen;
        public MVLegendData mvLegend;
        /// <summary>
        /// Written with bw.Write(Int16) and read back with ReadInt16, so changing its type changes
        /// the file layout.
        /// </summary>
        public Int16 id;

        /// <summary>
        /// Creates the pen and legend up front, because writeToFile, readFromFile and the other
        /// constructor use them without null checks.
        /// </summary>
        public RalneMexMethod()
        {
            typeName = string.Empty;
            mvPen = new MVPen();
            mvLegend = new MVLegendData();
        }

        /// <summary>
        /// Chaining to this() makes sure the pen and legend exist before their fields are set. The
        /// curve style is always linear and the legend is switched on.
        /// </summary>
        public RalneMexMethod(MVMethodType t, string colorName, float width, DashStyle ds, string legendText, Int16 id) : this()
        {
            mvMethodType = t;
            typeName = getMethodInfoString(t);
            mvPen.color = colorName;
            mvPen.width = width;
            mvPen.dashStyle = ds;
            mvPen.curveStyle = MVPen.MVCurveStyle.MVLINEAR;
            mvLegend.text = legendText;
            mvLegend.active = true;
            this.id = id;
        }

        /// <summary>
        /// The pen and legend are duplicated through their own getCopy, so a plot can restyle its
        /// copy without touching the default in the list. A null pen or legend stays null in the
        /// copy.
        /// </summary>
        public RalneMexMethod getCopy()
        {
            RalneMexMethod cp = new RalneMexMethod();
            cp.mvMethodType = mvMethodType;
            cp.typeName = typeName;
            cp.mvPen = mvPen?.getCopy();
            cp.mvLegend = mvLegend?.getCopy();
            cp.id = id;
            return cp;
        }

        public bool isDirectionField() { return mvMethodType == MVMethodType.DIRECTION_FIELD; }
        public bool isEuler() { return mvMethodType == MVMethodType.EULER; }
        public bool isEulerImproved() { return mvMethodType == MVMethodType.EULER_IMPROVED; }
        public bool isHeun() { return mvMethodType == MVMethodType.HEUN; }
        public bool isRungeKutta() { return mvMethodType == MVMethodType.RUNGE_KUTTA; }
        public bool isMidPoint() { return mvMethodType == MVMethodType.MIDPOINT; }
        public bool isMilneSipson() { return mvMethodType == MVMethodType.MILNE_SIMPSON; }
        public bool isAdamsBashforth() { return mvMethodType == MVMethodType.ADAMS_BASHFORTH; }
        public bool isSymbolic() { return mvMethodType == MVMethodType.SYMBOLIC; }
        public bool isNumericAddFct() { return mvMethodType == MVMethodType.NUMERIC_ADDFCT; }
        public bool isSymbolicFullSolution() { return mvMethodType == MVMethodType.SYMBOLIC_FULL_SOLUTION; }

        /// <summary>
        /// Any value outside 1..11, such as the 0 left by the parameterless constructor, falls
        /// through to the default text.
        /// </summary>
        public static string getMethodInfoString(MVMethodType t)
        {
            switch (t)
            {
                case MVMethodType.DIRECTION_FIELD: return "Richtungsfeld";
                case MVMethodType.EULER: return "Euler";
                case MVMethodType.EULER_IMPROVED: return "verb. Euler";
                case MVMethodType.HEUN: return "Heun";
                case MVMethodType.RUNGE_KUTTA: return "Runge-Kutta";
                case MVMethodType.MIDPOINT: return "Mittelpunkt";
                case MVMethodType.MILNE_SIMPSON: return "Milne-Simpson";
                case MVMethodType.ADAMS_BASHFORTH: return "Adams-Bashforth";
                case MVMethodType.SYMBOLIC: return "symbolisch exakt";
                case MVMethodType.NUMERIC_ADDFCT: return "numerisch";
                case MVMethodType.SYMBOLIC_FULL_SOLUTION: return "vollst. Lsg.";
                default: return "undefiniert";
            }
        }

        /// <summary>
        /// These tag values are stored in files, so renumbering them breaks reading of existing
        /// files. FID_END ends the record.
        /// </summary>
        private enum RalneMexMethodFid { FID_TYPE = 1, FID_TYPENAME = 2, FID_ID = 3, FID_PEN = 4, FID_LEGEND = 5, FID_END = 999 }

        /// <summary>
        /// Each field is written after its tag in a fixed order. A null typeName is written as an
        /// empty string so that ReadString can read it back.
        /// </summary>
        public void writeToFile(BinaryWriter bw)
        {
            bw.Write((Int32)RalneMexMethodFid.FID_TYPE);
            bw.Write((Int32)mvMethodType);
            bw.Write((Int32)RalneMexMethodFid.FID_TYPENAME);
            bw.Write(typeName ?? string.Empty);
            bw.Write((Int32)RalneMexMethodFid.FID_ID);
            bw.Write(id);
            bw.Write((Int32)RalneMexMethodFid.FID_PEN);
            mvPen.writeToFile(bw);
            bw.Write((Int32)RalneMexMethodFid.FID_LEGEND);
            mvLegend.writeToFile(bw);
            bw.Write((Int32)RalneMexMethodFid.FID_END);
        }

        /// <summary>
        /// Reads tag/value pairs until FID_END, and fields with no tag keep their current values.
        /// For example, the Int32 sequence 1, 5, 999 sets RUNGE_KUTTA and leaves typeName
        /// unchanged, because typeName is read from the file and not derived again from the type.
        /// An unknown tag returns false and leaves the reader in the middle of the record.
        /// </summary>
        public bool readFromFile(BinaryReader br)
        {
            // BinaryReader throws EndOfStreamException if the stream ends before FID_END.
            for (RalneMexMethodFid fid = (RalneMexMethodFid)br.ReadInt32(); fid != RalneMexMethodFid.FID_END; fid = (RalneMexMethodFid)br.ReadInt32())
            {
                switch (fid)
                {
                    case RalneMexMethodFid.FID_TYPE: mvMethodType = (MVMethodType)br.ReadInt32(); break;
                    case RalneMexMethodFid.FID_TYPENAME: typeName = br.ReadString(); break;
                    case RalneMexMethodFid.FID_ID: id = br.ReadInt16(); break;
                    case RalneMexMethodFid.FID_PEN: if (!mvPen.readFromFile(br)) { return false; } break;
                    case RalneMexMethodFid.FID_LEGEND: if (!mvLegend.readFromFile(br)) { return false; } break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
