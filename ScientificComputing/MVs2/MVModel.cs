using System.Collections.Generic;
using System.IO;
using MCAnalysis;
using RalneMex;

namespace MVs2
{
    /// <summary>
    /// An MVs2 document: function plots and data series in one coordinate system, the constants,
    /// the graphics settings and the comment.
    /// </summary>
    public class MVModel
    {
        public List<MVSinglePlot> mvSinglePlotList;
        public List<MCScalar> mcScalarList;
        public MVCoordSys cs;
        public MVSettings mvSettings;
        public MVComment mvComment;

        private const int Const_MaxPlots = 300;
        private const int Const_MaxConstants = 200;

        public MVModel()
        {
            mvSinglePlotList = new List<MVSinglePlot>();
            mcScalarList = new List<MCScalar>();
            cs = new MVCoordSys();
            mvSettings = new MVSettings();
            mvComment = new MVComment();
        }

        /// <summary>
        /// Adds a plot or a constant unless its name is taken or the maximum is reached; those are
        /// counted in objectCounter (plots, constants).
        /// </summary>
        public void addSinglePlot(MVSinglePlot plot, int[] objectCounter)
        {
            if (mvSinglePlotList.Contains(plot) || mvSinglePlotList.Count >= Const_MaxPlots) { objectCounter[0]++; }
            else { mvSinglePlotList.Add(plot); }
        }

        public void addConstant(MCScalar s, int[] objectCounter)
        {
            if (mcScalarList.Contains(s) || mcScalarList.Count >= Const_MaxConstants) { objectCounter[1]++; }
            else { mcScalarList.Add(s); }
        }

        /// <summary>
        /// Tag numbers are stored in files; only new numbers may be added.
        /// </summary>
        private enum MVs2ModelFid
        {
            FID_MCSCALAR = 1,   // + MCScalar record
            FID_SINGLEPLOT = 2, // + int MVSinglePlotType (function or data series) + plot record
            FID_COORDSYS = 3,   // + MVCoordSys record
            FID_SETTINGS = 4,   // + MVSettings record
            FID_COMMENT = 5,    // + MVComment record
            FID_END = 999
        }

        /// <summary>
        /// False on an unknown tag or a plot type MVs2 does not have.
        /// </summary>
        public bool readFromFile(BinaryReader binReader, int[] objectCounter)
        {
            for (MVs2ModelFid fid = (MVs2ModelFid)binReader.ReadInt32(); fid != MVs2ModelFid.FID_END; fid = (MVs2ModelFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVs2ModelFid.FID_MCSCALAR:
                        MCScalar s = new MCScalar();
                        if (!s.readFromFile(binReader)) { return false; }
                        addConstant(s, objectCounter);
                        break;
                    case MVs2ModelFid.FID_SINGLEPLOT:
                        MVSinglePlot.MVSinglePlotType t = (MVSinglePlot.MVSinglePlotType)binReader.ReadInt32();
                        MVSinglePlot plot;
                        if (t == MVSinglePlot.MVSinglePlotType.FUNCTION) { plot = new MVFctDefinition(); }
                        else if (t == MVSinglePlot.MVSinglePlotType.DATASET) { plot = new MVDatasetDefinition(); }
                        else { return false; }
                        if (!plot.readFromFile(binReader)) { return false; }
                        addSinglePlot(plot, objectCounter);
                        break;
                    case MVs2ModelFid.FID_COORDSYS:
                        if (!cs.readFromFile(binReader)) { return false; }
                        break;
                    case MVs2ModelFid.FID_SETTINGS:
                        if (!mvSettings.readFromFile(binReader)) { return false; }
                        break;
                    case MVs2ModelFid.FID_COMMENT:
                        if (!mvComment.readFromFile(binReader)) { return false; }
                        break;
                    default:
                        return false;
                }
            }
            return true;
        }
    }
}
