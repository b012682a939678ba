using System;
using System.IO;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.Versioning;

using MCAnalysis;


namespace MVc2
{
    public class MVSettings  // only single settings can be stored in this structure
    {
        // flags
        public bool legendVisible;
        public bool legendFrameDraw;

        // initializations
        public MVSettings()
        {
            // Legend starts hidden but with a frame when later shown.
            legendVisible = false;
            legendFrameDraw = true;
        }

        public MVSettings getCopy()
        {
            MVSettings mvsetCp = new MVSettings();
            copyTo(mvsetCp);
            return mvsetCp;
        }

        public void copyTo(MVSettings cp)
        {
            cp.legendVisible = legendVisible;
            cp.legendFrameDraw = legendFrameDraw;
        }

        public enum mvSettingsFid
        { // field-ids for serialization - don't change order or insert elements, you can just expand this list
            /// <summary>
            /// Tag numbers are stored in files; only new numbers may be added.
            /// </summary>
            FID_LEGEND_VISIBLE=1,    // flag
            FID_LEGEND_FRAME=2,      // flag
            FID_END=999
        };

        // writes itself to a file
        public void writeToFile(BinaryWriter binWriter)
        {
            // start file
            binWriter.Write((int)mvSettingsFid.FID_LEGEND_VISIBLE);    // ID
            binWriter.Write(legendVisible);
            binWriter.Write((int)mvSettingsFid.FID_LEGEND_FRAME);      // ID
            binWriter.Write(legendFrameDraw);
            // end of file
            binWriter.Write((int)mvSettingsFid.FID_END);               // ID
        }

        // reads itself from a file
        public bool readFromFile(BinaryReader binReader)
        {
            // Same tag-value scheme as the other records: missing tags keep current values, an
            // unknown tag returns false with the stream left after that tag.
            for (mvSettingsFid imvfid = (mvSettingsFid)binReader.ReadInt32(); imvfid != mvSettingsFid.FID_END; imvfid = (mvSettingsFid)binReader.ReadInt32())
            {
                switch (imvfid)
                {
                case mvSettingsFid.FID_END: break;

                // legend visible
                case mvSettingsFid.FID_LEGEND_VISIBLE: legendVisible = binReader.ReadBoolean(); break;

                // legend frame
                case mvSettingsFid.FID_LEGEND_FRAME: legendFrameDraw = binReader.ReadBoolean(); break;

                default:
                    return false;
                }
            }
            return true;
        }
    };


    /// <summary>
    /// Coordinate systems.
    /// </summary>
    public class MVCoordSys
    {
        public enum mvCSType
        {
            UNDEF,
            ABSOLUTE_VALUE,
            ARGUMENT,
            PLOT,
            MAPPING
        };

        public mvCSType csType;

        public double xmin, ymin, xmax, ymax;
        public double[] x0;

        public double grid_xstart, grid_ystart;
        public double grid_xdelta, grid_ydelta;
        public bool grid_LinesVisible;

        /// <summary>
        /// Stored as int in files, so these values must not change.
        /// </summary>
        public enum mvCSStyle { LINEAR = 1, LOGARITHM = 2 };
        public mvCSStyle xStyle, yStyle;

        public bool yStyle_dB;

        public string labelx, labely;

        // default constructor for CS
        public MVCoordSys()
        {
            // a linear system from -10 to 10 on both axes, so a new page can be drawn and saved
            csType = mvCSType.ABSOLUTE_VALUE;
            x0 = new double[2];
            xmin = ymin = grid_xstart = grid_ystart = -10.0;
            xmax = ymax = 10.0;
            grid_xdelta = grid_ydelta = 1.0;
            xStyle = yStyle = mvCSStyle.LINEAR;
            labelx = "x"; labely = "y";
        }

        // constructor for CS
        public MVCoordSys(mvCSType mvCST)
        {
            csType = mvCST;

            switch (csType)
            {
            case mvCSType.ABSOLUTE_VALUE:  // |V1/V2|
                xmin = 1e-1; ymin = 1e-3;
                xmax = 1e+5; ymax = 3.2;
                x0 = new double[2]; x0[0] = 0.1; x0[1] = 0.001;
                grid_xstart = 1e-1; grid_ystart = 1e-3;
                grid_xdelta = 1.0; grid_ydelta = 1.0;
                grid_LinesVisible = true;
                xStyle = mvCSStyle.LOGARITHM;
                yStyle = mvCSStyle.LOGARITHM;
                yStyle_dB = true;
                labelx = "omega [1/s]";
                labely = "|V| [dB]";
                break;

            case mvCSType.ARGUMENT: // phi
                // The range is about -pi to pi, and a step of 0.7854 (about pi/4) splits it into 8
                // intervals.
                xmin = 1e-1; ymin = -3.1416;
                xmax = 1e+5; ymax = 3.142;
                x0 = new double[2]; x0[0] = 0.1; x0[1] = 0.0;
                grid_xstart = 1e-1; grid_ystart = -3.1416;
                grid_xdelta = 1.0; grid_ydelta = 0.7854;
                grid_LinesVisible = true;
                xStyle = mvCSStyle.LOGARITHM;
                yStyle = mvCSStyle.LINEAR;
                yStyle_dB = false;
                labelx= "omega [1/s]";
                labely = "phi";
                break;

            case mvCSType.PLOT:  // Nyquist plot
                xmin = -3.0; ymin = -1.5;
                xmax = 3.0; ymax = 1.5;
                x0 = new double[2]; x0[0] = 0.0; x0[1] = 0.0;
                grid_xstart = -3.0; grid_ystart =  -1.5;
                grid_xdelta = 0.5; grid_ydelta = 0.5;
                grid_LinesVisible = true;
                xStyle = mvCSStyle.LINEAR;
                yStyle = mvCSStyle.LINEAR;
                yStyle_dB = false;
                labelx = "Re{}";
                labely = "Im{}";
                break;

            case mvCSType.MAPPING:
                xmin = -3.0; ymin = -1.5;
                xmax = 3.0; ymax = 1.5;
                x0 = new double[2]; x0[0] = 0.0; x0[1] = 0.0;
                grid_xstart = -3.0; grid_ystart =  -1.5;
                grid_xdelta = 0.5; grid_ydelta = 0.5;
                grid_LinesVisible = true;
                xStyle = mvCSStyle.LINEAR;
                yStyle = mvCSStyle.LINEAR;
                yStyle_dB = false;
                labelx = "Re{}";
                labely = "Im{}";
                break;

            default:
                break;
            };
        }

        // get copy of object
        public MVCoordSys getCopy()
        {
            // The default constructor is used because it allocates x0, which copyTo needs.
            MVCoordSys mvCSCp = new MVCoordSys();

            copyTo(mvCSCp);

            return mvCSCp;
        }

        // copy object to another instance
        public void copyTo(MVCoordSys cp)
        {
            cp.csType = csType;

            cp.xmin = xmin; cp.ymin = ymin; cp.xmax = xmax; cp.ymax = ymax;
            // Writes into the existing cp.x0, so cp must already hold an array of at least two
            // elements, as the default constructor provides.
            cp.x0[0] = x0[0]; cp.x0[1] = x0[1];

            cp.grid_xstart = grid_xstart; cp.grid_ystart = grid_ystart;
            cp.grid_xdelta = grid_xdelta; cp.grid_ydelta = grid_ydelta;
            cp.grid_LinesVisible = grid_LinesVisible;

            cp.xStyle = xStyle; cp.yStyle = yStyle; cp.yStyle_dB = yStyle_dB;
            cp.labelx = labelx;
            cp.labely = labely;
        }

        public double getNrOfGrid_xLines()
        {
            // -1 signals that no count can be given: non-positive step, or non-positive maximum on
            // a log axis.
            if (grid_xdelta > 0.0)
                if (xStyle == mvCSStyle.LOGARITHM)
                {
                    if (xmax > 0.0)
                        return 10.0 * Math.Log10(xmax / grid_xstart);
                    else
                        return -1.0;
                }
                else
                    return (xmax - grid_xstart) / grid_xdelta;
            else
                return -1.0;
        }

        public double getNrOfGrid_yLines()
        {
            if (grid_ydelta > 0.0)
                if (yStyle == mvCSStyle.LOGARITHM)
                {
                    if (ymax > 0.0)
                        return 10.0 * Math.Log10(ymax / grid_ystart);
                    else
                        return -1.0;
                }
                else
                    return (ymax - grid_ystart) / grid_ydelta;
            else
                return -1.0;
        }

        /// <summary>
        /// All doubles are compared exactly, so any bit difference counts as a change; labels
        /// compare equal when both are null.
        /// </summary>
        public bool differsFrom(MVCoordSys cp)
        {
            if (cp.csType != csType) return true;

            if (cp.xmin != xmin) return true;
            if (cp.ymin != ymin) return true;
            if (cp.xmax != xmax) return true;
            if (cp.ymax != ymax) return true;
            if (cp.x0[0] != x0[0]) return true;
            if (cp.x0[1] != x0[1]) return true;

            if (cp.grid_xstart != grid_xstart) return true;
            if (cp.grid_ystart != grid_ystart) return true;
            if (cp.grid_xdelta != grid_xdelta) return true;
            if (cp.grid_ydelta != grid_ydelta) return true;
            if (cp.grid_LinesVisible != grid_LinesVisible) return true;

            if (cp.xStyle != xStyle) return true;
            if (cp.yStyle != yStyle) return true;
            if (cp.yStyle_dB != yStyle_dB) return true;

            if (string.Compare(cp.labelx, labelx) != 0) return true;
            if (string.Compare(cp.labely, labely) != 0) return true;

            return false;
        }

        /// <summary>
        /// These numbers are stored in files; renumbering or reusing one makes existing files
        /// unreadable.
        /// </summary>
        public enum mvCSFid
        {
            FID_XMIN=1,
            FID_YMIN=2,
            FID_XMAX=3,
            FID_YMAX=4,
            FID_X0_0=5,
            FID_X0_1=6,
            FID_GRID_XSTART=7,
            FID_GRID_YSTART=8,
            FID_GRID_XDELTA=9,
            FID_GRID_YDELTA=10,
            FID_GRID_LINESVISIBLE=11,
            FID_XSTYLE=12,
            FID_YSTYLE=13,
            FID_LABELX=14, // labelx
            FID_LABELY=15, // labely
            FID_TYPE=16,
            FID_YSTYLE_DB=17,
            FID_END=999
        };

        // writes itself to a file
        public void writeToFile(BinaryWriter binWriter)
        {
            // start file
            binWriter.Write((int)mvCSFid.FID_TYPE); // ID
            // The type is written first, before the grid values.
            binWriter.Write((int)csType);

            // grid
            binWriter.Write((int)mvCSFid.FID_XMIN);  // FID
            binWriter.Write(xmin);
            binWriter.Write((int)mvCSFid.FID_YMIN);  // FID
            binWriter.Write(ymin);
            binWriter.Write((int)mvCSFid.FID_XMAX);  // FID
            binWriter.Write(xmax);
            binWriter.Write((int)mvCSFid.FID_YMAX);  // FID
            binWriter.Write(ymax);
            binWriter.Write((int)mvCSFid.FID_X0_0);  // FID
            binWriter.Write(x0[0]);
            binWriter.Write((int)mvCSFid.FID_X0_1);  // FID
            binWriter.Write(x0[1]);
            binWriter.Write((int)mvCSFid.FID_GRID_XSTART);  // FID
            binWriter.Write(grid_xstart);
            binWriter.Write((int)mvCSFid.FID_GRID_YSTART);  // FID
            binWriter.Write(grid_ystart);
            binWriter.Write((int)mvCSFid.FID_GRID_XDELTA);  // FID
            binWriter.Write(grid_xdelta);
            binWriter.Write((int)mvCSFid.FID_GRID_YDELTA);  // FID
            binWriter.Write(grid_ydelta);
            binWriter.Write((int)mvCSFid.FID_GRID_LINESVISIBLE);  // FID
            binWriter.Write(grid_LinesVisible);
            binWriter.Write((int)mvCSFid.FID_XSTYLE);       // ID
            binWriter.Write((int)xStyle);
            binWriter.Write((int)mvCSFid.FID_YSTYLE);       // ID
            binWriter.Write((int)yStyle);
            binWriter.Write((int)mvCSFid.FID_YSTYLE_DB);    // ID
            binWriter.Write(yStyle_dB);
            binWriter.Write((int)mvCSFid.FID_LABELX); // ID
            // BinaryWriter.Write(string) throws on null, so labelx and labely must be set before
            // saving.
            binWriter.Write(labelx);
            binWriter.Write((int)mvCSFid.FID_LABELY); // ID
            binWriter.Write(labely);
            // end of file
            binWriter.Write((int)mvCSFid.FID_END);  // FID
        }

        // reads itself from a file
        public bool readFromFile(BinaryReader binReader)
        {
            // Each record is an int tag followed by its value; fields without a tag in the stream
            // keep their current values, and an unknown tag stops reading with false.
            for (mvCSFid imvcsfid = (mvCSFid)binReader.ReadInt32(); imvcsfid != mvCSFid.FID_END;
                 imvcsfid = (mvCSFid)binReader.ReadInt32())
            {
                switch (imvcsfid)
                {
                // The loop condition already stops at FID_END, so this case is never reached.
                case mvCSFid.FID_END: break;

                case mvCSFid.FID_TYPE: csType = (mvCSType)binReader.ReadInt32(); break;

                // grid
                case mvCSFid.FID_XMIN: xmin = binReader.ReadDouble(); break;
                case mvCSFid.FID_YMIN: ymin = binReader.ReadDouble(); break;
                case mvCSFid.FID_XMAX: xmax = binReader.ReadDouble(); break;
                case mvCSFid.FID_YMAX: ymax = binReader.ReadDouble(); break;
                case mvCSFid.FID_X0_0: x0[0] = binReader.ReadDouble(); break;
                case mvCSFid.FID_X0_1: x0[1] = binReader.ReadDouble(); break;
                case mvCSFid.FID_GRID_XSTART: grid_xstart = binReader.ReadDouble(); break;
                case mvCSFid.FID_GRID_YSTART: grid_ystart = binReader.ReadDouble(); break;
                case mvCSFid.FID_GRID_XDELTA: grid_xdelta = binReader.ReadDouble(); break;
                case mvCSFid.FID_GRID_YDELTA: grid_ydelta = binReader.ReadDouble(); break;
                case mvCSFid.FID_GRID_LINESVISIBLE: grid_LinesVisible = binReader.ReadBoolean();break;

                case mvCSFid.FID_XSTYLE: xStyle = (mvCSStyle)binReader.ReadInt32(); break;
                case mvCSFid.FID_YSTYLE: yStyle = (mvCSStyle)binReader.ReadInt32(); break;
                case mvCSFid.FID_YSTYLE_DB: yStyle_dB = binReader.ReadBoolean(); break;

                case mvCSFid.FID_LABELX: labelx = binReader.ReadString(); break;
                case mvCSFid.FID_LABELY: labely = binReader.ReadString(); break;

                default:
                    return false;
                }
            }
            return true;
        }
    };


    /// <summary>
    /// Graphic windows of the MV library.
    /// </summary>
    public class MVGraphics : System.IEquatable<MVGraphics>
    {
        private enum MVFileFid
        {
            MVNAME=1,
            MVCOORDSYS=2,
            MVPLOTNAMES=3,
            MVSETTINGS=4,
            MVEND=999
        };


        public string name;
        public MVCoordSys cs;

        // list of names of all plots in this graphic
        public List<string> mvPlotNamesList;
        // settings for this graphics
        public MVSettings mvSettings;


        public MVGraphics() : this(string.Empty)
        {
        }

        // constructor
        public MVGraphics(string n)
        {
            name = n;
            cs = new MVCoordSys();
            mvPlotNamesList = new List<string>();
            mvSettings = new MVSettings();
        }

        // get copy on new instance
        public MVGraphics getCopy()
        {
            MVGraphics cp = new MVGraphics();
            copyTo(cp);
            return cp;
        }

        // make a copy
        public void copyTo(MVGraphics cp)
        {
            cp.name = name;

            // Null members stay null in the copy; the plot name list gets a new list so later
            // changes do not reach the original.
            cp.cs = (cs != null) ? cs.getCopy() : null;

            if (mvPlotNamesList != null)
                cp.mvPlotNamesList = new List<string>(mvPlotNamesList);
            else
                cp.mvPlotNamesList = null;

            cp.mvSettings = (mvSettings != null) ? mvSettings.getCopy() : null;
        }

        // name comparison for IEquatable
        public bool Equals(MVGraphics right)
        {
            // Equality uses only the name, so two graphics with the same name match in list
            // searches even if their content differs.
            return string.Compare(name, right.name) == 0;
        }

        // delete all sub-items
        public void Clear()
        {
            // The name is kept; only the contents are reset.
            cs = new MVCoordSys();
            mvPlotNamesList.Clear();
            mvSettings = new MVSettings();
        }

        // read MVGraphics object from binary file
        public bool readFromFile(BinaryReader binReader)
        {
            // Nested blocks end with their own FID_END, so after a nested read this loop resumes
            // at the next tag of this level.
            MVFileFid mvfilefid;
            bool retVal = true, fileEnd = false;

            // All fields are reset first, so tags absent from the stream leave defaults and not
            // the previous contents.
            name = string.Empty;
            cs = new MVCoordSys();
            mvPlotNamesList = new List<string>();
            mvSettings = new MVSettings();

            while( !fileEnd && retVal )
            {
                mvfilefid  = (MVFileFid)binReader.ReadInt32();

                switch (mvfilefid)
                {
                    case MVFileFid.MVNAME: // name of graphics
                        name = binReader.ReadString();
                        break;
                    case MVFileFid.MVCOORDSYS: // coordinate system
                        retVal = cs.readFromFile(binReader);
                        break;
                    case MVFileFid.MVPLOTNAMES:    // name of a plot
                        string pln = binReader.ReadString();
                        // Every MVPLOTNAMES tag adds one entry in file order; duplicates are kept.
                        mvPlotNamesList.Add(pln);
                        break;
                    case MVFileFid.MVSETTINGS: // all settings
                        retVal = mvSettings.readFromFile(binReader);
                        break;
                    case MVFileFid.MVEND: // end-of-file
                        fileEnd = true;
                        break;
                    default:
                        return false;
                }
            }
            return retVal;
        }

        // write MVGraphics object to one binary file
        public void writeToFile(BinaryWriter binWriter)
        {
            // start file
            binWriter.Write((int)MVFileFid.MVNAME);       // ID
            binWriter.Write(name);

            binWriter.Write((int)MVFileFid.MVCOORDSYS);    // ID
            cs.writeToFile(binWriter);

            // Each plot name gets its own tag, so an empty list writes no MVPLOTNAMES record.
            foreach (string pln in mvPlotNamesList)
            {
                binWriter.Write((int)MVFileFid.MVPLOTNAMES);   // ID
                binWriter.Write(pln);
            }

            binWriter.Write((int)MVFileFid.MVSETTINGS);
            mvSettings.writeToFile(binWriter);

            // end of file
            binWriter.Write((int)MVFileFid.MVEND);        // ID
        }
    };


#if MVC2_MAPPING   // the mapping classes have no caller and need MVc2 plot classes that do not exist; not built
    /// <summary>
    /// Mapping data element.
    /// </summary>
    public class MVMapVariablePart
    {
        public enum MVMapVarFid
        {
            FID_MIN = 1,
            FID_MAX = 2,
            FID_STEPS = 3,
            FID_GRIDSTEPS = 4,
            FID_END = 999
        };

        // real or imaginary part
        public double min;
        public double max;
        public int steps;
        public int gridSteps;

        public MVMapVariablePart getCopy()
        {
            MVMapVariablePart newmvmapvarpart = new MVMapVariablePart();
            copyTo(newmvmapvarpart);

            return newmvmapvarpart;	
        }

        public void copyTo(MVMapVariablePart cp)
        {
            cp.min = min;
            cp.max = max;
            cp.steps = steps;
            cp.gridSteps = gridSteps;
        }

        // writes itself to a binary file
        public void writeToFile(BinaryWriter binWriter)
        {
            // start file
            binWriter.Write((int)MVMapVarFid.FID_MIN);  // FID
            binWriter.Write((double)min);
            binWriter.Write((int)MVMapVarFid.FID_MAX);  // FID
            binWriter.Write((double)max);
            binWriter.Write((int)MVMapVarFid.FID_STEPS); // FID
            binWriter.Write((int)steps);
            binWriter.Write((int)MVMapVarFid.FID_GRIDSTEPS); // FID
            binWriter.Write((int)gridSteps);
            // end of file
            binWriter.Write((int)MVMapVarFid.FID_END);  // FID
        }

        // reads itself from a binary file
        public bool readFromFile(BinaryReader binReader)
        {
            MVMapVarFid imvfid;

            // An unknown tag returns false; fields without a tag keep their values.
            for (imvfid = (MVMapVarFid)binReader.ReadInt32(); imvfid != MVMapVarFid.FID_END;
                 imvfid = (MVMapVarFid)binReader.ReadInt32())
            {
                switch (imvfid)
                {
                    case MVMapVarFid.FID_MIN: min = (double)binReader.ReadDouble(); break;
                    case MVMapVarFid.FID_MAX: max = (double)binReader.ReadDouble(); break;
                    case MVMapVarFid.FID_STEPS: steps = (int)binReader.ReadInt32(); break;
                    case MVMapVarFid.FID_GRIDSTEPS: gridSteps = (int)binReader.ReadInt32(); break;

                    default:
                        return false;
                }
            }
            return true;
        }
    };


    /// <summary>
    /// Mapping data.
    /// </summary>
    public class MVMapDefinition : MVSinglePlot
    {
        public enum MVMapDefFid
        {
            FID_MAPSTR = 1,
            FID_VARIABLE = 2,
            FID_NOTATION = 3,
            FID_RE_MAPVAR = 4,
            FID_IM_MAPVAR = 5,
            FID_U_PEN = 6,
            FID_V_PEN = 7,
            FID_END = 999
        };


        public string mapStr;

        // mapping variable
        public string variable;
        // mapping notation (polar or cartesian)
        public enum mvMapNotation { CARTESIAN, POLAR };
        public mvMapNotation notation;

        // parameter steps
        public MVMapVariablePart re;
        public MVMapVariablePart im;

        public MVPen mvPenUConst;   // line style for U-plot
        public MVPen mvPenVConst;   // line style for V-plot

        // mapping data
        public double[,,] mapDataUPt;
        public double[,,] mapDataVPt;


        public double steps
        {
            get
            { 
                // Either part missing counts as no points.
                if (re == null || im == null)
                    return 0.0;

                // Total number of evaluated points over both passes, e.g. re.gridSteps = 4,
                // im.steps = 10, im.gridSteps = 2, re.steps = 20 gives 5 * 11 + 3 * 21 = 118.
                double uSteps = (re.gridSteps + 1.0) * (im.steps + 1.0);
                double vSteps = (im.gridSteps + 1.0) * (re.steps + 1.0);

                return uSteps + vSteps;
            }
        }


        // default constructor
        public MVMapDefinition() : this(string.Empty)
        {
        }

        // constructor
        public MVMapDefinition(string n) : base(n)
        {
            mvPenUConst = new MVPen();
            mvPenUConst.color = "Blue";
            mvPenUConst.width = 1.0f;
            mvPenUConst.dashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            mvPenUConst.curveStyle = MVPen.MVCurveStyle.MVLINEAR;

            mvPenVConst = new MVPen();
            mvPenVConst.color = "LightBlue";
            mvPenVConst.width = 1.0f;
            mvPenVConst.dashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            mvPenVConst.curveStyle = MVPen.MVCurveStyle.MVLINEAR;

            re = new MVMapVariablePart();
            im = new MVMapVariablePart();

            // initialize legend
            mvLegend = new MVLegendData();
        }


        /// <summary>
        /// Copies from cp into this; the chained constructor first allocates re, im and both pens,
        /// which copyTo writes into.
        /// </summary>
        public MVMapDefinition(MVMapDefinition cp) : this(string.Empty)
        {
            cp.copyTo(this);
        }

        public override MVSinglePlot getCopy()
        {
            MVMapDefinition newplotmap = new MVMapDefinition();
            copyTo(newplotmap);
            return newplotmap;
        }

        /// <summary>
        /// Sub-objects are copied into cp's existing instances; mapDataUPt and mapDataVPt are not
        /// copied.
        /// </summary>
        public void copyTo(MVMapDefinition cp)
        {
            base.copyTo(cp);

            cp.mapStr = mapStr;

            cp.variable = variable;
            cp.notation = notation;
            // re and im must not be null in either object here.
            re.copyTo(cp.re);
            im.copyTo(cp.im);

            mvPenUConst.copyTo(cp.mvPenUConst);
            mvPenVConst.copyTo(cp.mvPenVConst);
        }

        // name comparison for IEquatable
        public bool Equals(MVMapDefinition right)
        {
            return string.Compare(name, right.name) == 0;
        }


        public override void writeToFile(BinaryWriter binWriter)
        {
            // The base record comes first in the stream, and readFromFile reads it in the same
            // order.
            base.writeToFile(binWriter);

            binWriter.Write((int)MVMapDefFid.FID_MAPSTR);
            binWriter.Write(mapStr);

            binWriter.Write((int)MVMapDefFid.FID_VARIABLE);
            binWriter.Write(variable);
            binWriter.Write((int)MVMapDefFid.FID_NOTATION);
            binWriter.Write((int)notation);
            // Each nested block ends with its own FID_END after its tag here.
            binWriter.Write((int)MVMapDefFid.FID_RE_MAPVAR);    // Re{} part is stored first ...
            re.writeToFile(binWriter);
            binWriter.Write((int)MVMapDefFid.FID_IM_MAPVAR);    // ... than Im{} part
            im.writeToFile(binWriter);
            binWriter.Write((int)MVMapDefFid.FID_U_PEN);
            mvPenUConst.writeToFile(binWriter);
            binWriter.Write((int)MVMapDefFid.FID_V_PEN);
            mvPenVConst.writeToFile(binWriter);
            // end of file
            binWriter.Write((int)MVMapDefFid.FID_END);
        }


        public override bool readFromFile(BinaryReader binReader)
        {
            MVMapDefFid mvplotmapfid;
            bool retVal = true;

            // base class
            if (!base.readFromFile(binReader))
                return false;

            for (mvplotmapfid = (MVMapDefFid)binReader.ReadInt32(); mvplotmapfid != MVMapDefFid.FID_END && retVal;
                 mvplotmapfid = (MVMapDefFid)binReader.ReadInt32())
            {
                switch (mvplotmapfid)
                {
                    case MVMapDefFid.FID_END: break;

                    case MVMapDefFid.FID_MAPSTR: mapStr = binReader.ReadString();  break;

                    case MVMapDefFid.FID_VARIABLE: variable = binReader.ReadString(); break;
                    case MVMapDefFid.FID_NOTATION: notation = (mvMapNotation)binReader.ReadInt32(); break;
                    case MVMapDefFid.FID_RE_MAPVAR: retVal = re.readFromFile(binReader); break;
                    case MVMapDefFid.FID_IM_MAPVAR: retVal = im.readFromFile(binReader); break;
                    case MVMapDefFid.FID_U_PEN: retVal = mvPenUConst.readFromFile(binReader); break;
                    case MVMapDefFid.FID_V_PEN: retVal = mvPenVConst.readFromFile(binReader); break;

                    default:
                        return false;
                }
            }
            return retVal;
        }

        public override MVSinglePlot.MVSinglePlotType getSinglePlotType()
        {
            return MVSinglePlot.MVSinglePlotType.MAPPING;
        }

        public override bool isVariableInPlot(string k)
        {
            // True when the base plot uses k or k is the mapping variable.
            if (base.isVariableInPlot(k))
                return true;
            else if (string.Compare(variable, k) == 0)
                return true;

            return false;
        }

        // exchange occurrences of old scalar name by new name
        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int numOfExchanges = 0;

            numOfExchanges += base.exchangeSymbolFromTo(oldSymbol, newSymbol);

            // Null or empty strings are skipped; the result is the sum of replacements in the
            // base, the formula and the variable name.
            if (mapStr != null && mapStr.Length > 0)
                numOfExchanges += MCExpression.exchangeSymbols(ref mapStr, oldSymbol, newSymbol);

            if (variable != null && variable.Length > 0)
                numOfExchanges += MCExpression.exchangeSymbols(ref variable, oldSymbol, newSymbol);

            return numOfExchanges;
        }


        public override MVSinglePlotError prepareSinglePlot(MVCalcParams mvCalcParams, out string rc_str)
        {
            MVSinglePlot.MVSinglePlotError rc = MVSinglePlotError.NO_ERROR;
            rc_str = string.Empty;

            try
            {
                MVCoordSys cs = mvCalcParams.cs;
                // Only linear MAPPING systems are accepted; both checks return before any map data
                // is allocated.
                if (cs.csType != MVCoordSys.mvCSType.MAPPING)
                {
                    rc_str = "Das Koordinatensystem ist nicht für Abbildungen definiert!";
                    return MVSinglePlotError.UNDEF;
                }
                else if (cs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM || cs.yStyle == MVCoordSys.mvCSStyle.LOGARITHM)
                {
                    rc_str = "Das Koordinatensystem ist mit logarithmischer Skala definiert!";
                    return MVSinglePlotError.LOG_SCALE_BUT_NEGATIVE_DATA;
                }

                // The prepared string replaces the stored formula, so it is also what writeToFile
                // saves afterwards.
                mapStr = MCExpression.prepareForProcessing(mapStr);

                // Insert and the per-point z_value writes go to this separate list, so
                // mvCalcParams.mcScalarList itself is not changed by the calculation.
                List<MCScalar> scalarListCp = new List<MCScalar>();
                foreach (MCScalar mcscalar in mvCalcParams.mcScalarList)
                    scalarListCp.Add(mcscalar.getCopy());

                // search for scalar
                MCScalar wScalar = scalarListCp.Find(x => string.Compare(x.name, variable) == 0);

                // A mapping variable not defined by the user is added as its own scalar at the
                // front of the list, so the formula can still refer to it.
                if (wScalar == null)
                {
                    wScalar = new MCScalar(this.variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    scalarListCp.Insert(0, wScalar);
                }

                // Makes the scalar complex before z_value is set; the value 1 + 1i is replaced at
                // every grid point before any evaluation.
                if (wScalar.isComplex() == false)
                {
                    MCScalar mapvarScalar = new MCScalar(this.variable, new Complex(1.0, 1.0), MCScalar.MCScalarType.INTERMEDIATE);
                    mapvarScalar.copyTo(wScalar);
                }

                MCExpressionEval evalDummy = new MCExpressionEval(scalarListCp);

                // allocate memory
                mapDataUPt = new double[re.gridSteps + 1, im.steps + 1, 2];
                // V curves swap the roles: one row per constant imaginary part (angle in polar
                // notation), sampled at re.steps + 1 points.
                mapDataVPt = new double[im.gridSteps + 1, re.steps + 1, 2];

                // calculate deltas
                double rePartStepWidth = (double)(re.max - re.min) / (double)re.gridSteps;
                double imPartStepWidth = (double)(im.max - im.min) / (double)im.steps;

                // calculate the map data
                for (int i = 0; i <= re.gridSteps; i++)
                {
                    double rePart = re.min + i * rePartStepWidth;

                    for (int j = 0; j <= im.steps; j++)
                    {
                        double imPart = im.min + j * imPartStepWidth;

                        Complex mapPt;

                        if (notation == mvMapNotation.POLAR)
                            mapPt = rePart * Math.Cos(imPart) + Complex.ImaginaryOne * rePart * Math.Sin(imPart);
                        else
                            mapPt = rePart + Complex.ImaginaryOne * imPart;

                        // The formula is evaluated against this scalar, so it must be set before
                        // every eval call.
                        wScalar.z_value = mapPt;

                        // build expression for given point
                        MCExpressionEvalReturn evalret = evalDummy.eval(mapStr, 0);

                        // The message tag [0] marks the U pass and [1] the V pass, followed by the
                        // grid indices i and j.
                        if (evalret.isScalar() == false)
                            throw new Exception("Das Berechnungsergebnis der konformen Abbildung an der Stelle [0]" +
                                                "[" + i.ToString() + "," + j.ToString() + "] mit w=[" +
                                                wScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) +
                                                "] ergibt keinen Skalar!");

                        mapDataUPt[i, j, 0] = MCScalar.Re(evalret.mcScalar);
                        mapDataUPt[i, j, 1] = MCScalar.Im(evalret.mcScalar);
                    }
                }


                // The widths are recomputed with swapped roles, because the V pass samples the
                // real axis finely and the imaginary axis only at grid lines.
                rePartStepWidth = (double)(re.max - re.min) / (double)re.steps;
                imPartStepWidth = (double)(im.max - im.min) / (double)im.gridSteps;

                // calculate the map data of constant im parts
                for (int i = 0; i <= im.gridSteps; i++)
                {
                    double imPart = im.min + i * imPartStepWidth;

                    for (int j = 0; j <= re.steps; j++)
                    {
                        double rePart = re.min + j * rePartStepWidth;

                        Complex mapPt;

                        if (notation == mvMapNotation.POLAR)
                            mapPt = rePart * Math.Cos(imPart) + Complex.ImaginaryOne * rePart * Math.Sin(imPart);
                        else
                            mapPt = rePart + Complex.ImaginaryOne * imPart;

                        wScalar.z_value = mapPt;

                        // build expression for given point
                        MCExpressionEvalReturn evalret = evalDummy.eval(mapStr, 0);

                        if (evalret.isScalar() == false)
                            throw new Exception("Das Berechnungsergebnis der konformen Abbildung an der Stelle [1]" +
                                                "[" + i.ToString() + "," + j.ToString() + "] mit w=[" +
                                                wScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) +
                                                "] ergibt keinen Skalar!");

                        mapDataVPt[i, j, 0] = MCScalar.Re(evalret.mcScalar);
                        mapDataVPt[i, j, 1] = MCScalar.Im(evalret.mcScalar);
                    }
                }
            }
            catch (Exception e)
            {
                rc_str = "Exception: " + e.Message;
                // Cancellation is told apart from other failures; arrays allocated before the
                // exception may be partly filled.
                return (MCTask.isOperationCanceledException(e)) ? MVSinglePlotError.USER_CANCEL : MVSinglePlotError.FAILURE;
            }

            // Reached only when both passes completed without an exception.
            hasDrawableData = true;

            return rc;
        }                                           
    };
#endif
}
