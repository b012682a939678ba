/*
 * Reads a binary document in which each field is an Int32 id followed by its value, and a record
 * ends at id 999. MVModel.readFromFile walks the top-level ids. It passes each function record to
 * MVFunction.readFromFile and the coordinate record to cs.readFromFile, and each nested record
 * consumes its own 999 before the outer loop resumes. The reader must stand on the first id. On
 * false, anything already appended stays in the lists and the reader is left inside the record.
 */
using System.Collections.Generic;
using System.IO;
using MVc2;

namespace MVs2_Version1
{
    /// <summary>
    /// A document of MVs2 files with main version 1: functions with a colour, constants as name and
    /// value, one coordinate system and the comment text. There are no data series, pens, legends
    /// or graphics settings yet. Read only, for ImportMVs21_TransferBridge.
    /// </summary>
    public class MVModel
    {
        public class MVFunction
        {
            /// <summary>
            /// A field that is absent from a record keeps its default here.
            /// </summary>
            public string name = string.Empty, fctStr = string.Empty, variable = "x", color = "Black";
            public double xmin, xmax;
            public int steps;
            public bool visible = true;

            private enum MVFunctionFid { FID_NAME = 1, FID_FCTSTR = 2, FID_VARIABLE = 3, FID_XMIN = 4, FID_XMAX = 5, FID_STEPS = 6, FID_COLOR = 7, FID_VISIBLE = 8, FID_END = 999 }

            public bool readFromFile(BinaryReader binReader)
            {
                // An id is read before every value, so the stream must alternate id and value
                // until 999.
                for (MVFunctionFid fid = (MVFunctionFid)binReader.ReadInt32(); fid != MVFunctionFid.FID_END; fid = (MVFunctionFid)binReader.ReadInt32())
                {
                    switch (fid)
                    {
                        case MVFunctionFid.FID_NAME: name = binReader.ReadString(); break;
                        case MVFunctionFid.FID_FCTSTR: fctStr = binReader.ReadString(); break;
                        case MVFunctionFid.FID_VARIABLE: variable = binReader.ReadString(); break;
                        case MVFunctionFid.FID_XMIN: xmin = binReader.ReadDouble(); break;
                        case MVFunctionFid.FID_XMAX: xmax = binReader.ReadDouble(); break;
                        case MVFunctionFid.FID_STEPS: steps = binReader.ReadInt32(); break;
                        case MVFunctionFid.FID_COLOR: color = binReader.ReadString(); break;
                        case MVFunctionFid.FID_VISIBLE: visible = binReader.ReadBoolean(); break;
                        // Records carry no length, so the value of an unknown id cannot be skipped
                        // and reading stops.
                        default: return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// One entry per function record, in file order.
        /// </summary>
        public List<MVFunction> mvFunctionList = new List<MVFunction>();
        // name and value of each constant
        public List<KeyValuePair<string, double>> constantList = new List<KeyValuePair<string, double>>();
        /// <summary>
        /// A second coordinate record is read into this same object again.
        /// </summary>
        public MVCoordSys cs = new MVCoordSys();
        /// <summary>
        /// A second comment record replaces the first.
        /// </summary>
        public string commentsText = string.Empty;

        private enum MVModelV1Fid
        {
            FID_FUNCTION = 1,   // + function record
            FID_CONSTANT = 2,   // + string name + double value
            FID_COORDSYS = 3,   // + MVCoordSys record
            FID_COMMENT = 4,    // + string
            FID_END = 999
        }

        public bool readFromFile(BinaryReader binReader)
        {
            for (MVModelV1Fid fid = (MVModelV1Fid)binReader.ReadInt32(); fid != MVModelV1Fid.FID_END; fid = (MVModelV1Fid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVModelV1Fid.FID_FUNCTION:
                        MVFunction f = new MVFunction();
                        // A failed nested record aborts the whole read, and the half-read function
                        // is not added.
                        if (!f.readFromFile(binReader)) { return false; }
                        mvFunctionList.Add(f);
                        break;
                    case MVModelV1Fid.FID_CONSTANT:
                        // The name precedes the value in the stream.
                        string name = binReader.ReadString();
                        // Duplicate names are kept as separate entries.
                        constantList.Add(new KeyValuePair<string, double>(name, binReader.ReadDouble()));
                        break;
                    case MVModelV1Fid.FID_COORDSYS:
                        if (!cs.readFromFile(binReader)) { return false; }
                        break;
                    case MVModelV1Fid.FID_COMMENT:
                        commentsText = binReader.ReadString();
                        break;
                    default:
                        return false;
                }
            }
            return true;
        }
    }
}
