using System;
using System.Collections.Generic;
using System.IO;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// Base of every plot: name, visibility, pen, legend, the graphics pages it is drawn on and the
    /// points computed by prepareSinglePlot. Two plots are equal when their names are equal, so
    /// List.Remove(new MVSinglePlot(name)) removes the plot of that name.
    /// </summary>
    public class MVSinglePlot : IEquatable<MVSinglePlot>
    {
        /// <summary>
        /// Stored as int in files: the values must not change.
        /// </summary>
        public enum MVSinglePlotType { UNDEF = -1, FUNCTION = 0, PARAMFCT, DATASET, DGL1GEW, DGL2GEW, DGLNGEW, DGLSYSGEW, DGLADDFCT }

        // CANCELLED_ERROR and GENERAL_ERROR are the names the MVs2 function plot uses
        public enum MVSinglePlotError
        {
            UNDEF = -1, NO_ERROR = 0, CANCELLED_BY_USER, EXCEPTION, LOG_SCALE_BUT_NEGATIVE_DATA, TOO_MANY_STEPS_ERROR,
            CANCELLED_ERROR = CANCELLED_BY_USER, GENERAL_ERROR = EXCEPTION,
        }

        /// <summary>
        /// What a plot computation needs from the model and the page it is drawn on. Both are
        /// copied, so edits made meanwhile do not reach a running computation.
        /// </summary>
        public class MVCalcParams
        {
            public MVCoordSys cs;
            public List<MCScalar> mcScalarList;

            public MVCalcParams(MVModel mvModel, MVGraphics mvGraphics)
            {
                cs = mvGraphics.cs.getCopy();
                mcScalarList = new List<MCScalar>();
                foreach (MCScalar s in mvModel.mcScalarList)
                {
                    mcScalarList.Add(s.getCopy());
                }
            }
        }

        public const int Const_MaxSteps = 5000;

        public string name;
        public bool visible;
        public MVPen mvPen;
        public MVLegendData mvLegend;
        public List<string> mvGraphicNamesList;
        // column 0 = x, 1 = y (parameter function: 2 = t)
        public double[,] dataPt;
        public bool hasDrawableData;

        public MVSinglePlot() : this(string.Empty) { }

        public MVSinglePlot(string n)
        {
            name = n;
            visible = true;
            mvPen = new MVPen();
            mvLegend = new MVLegendData();
            mvGraphicNamesList = new List<string>();
            dataPt = null;
            hasDrawableData = false;
        }

        public bool Equals(MVSinglePlot other)
        {
            return other != null && string.Compare(name, other.name) == 0;
        }

        public virtual MVSinglePlot getCopy()
        {
            MVSinglePlot cp = new MVSinglePlot();
            copyTo(cp);
            return cp;
        }

        public void copyTo(MVSinglePlot cp)
        {
            cp.name = name;
            cp.visible = visible;
            cp.mvPen = mvPen.getCopy();
            cp.mvLegend = mvLegend.getCopy();
            cp.mvGraphicNamesList = new List<string>(mvGraphicNamesList);
            cp.dataPt = (double[,])dataPt?.Clone();
            cp.hasDrawableData = hasDrawableData;
        }

        /// <summary>
        /// An empty plot of the type, for reading it from a file.
        /// </summary>
        public static MVSinglePlot createSinglePlot(MVSinglePlotType t)
        {
            switch (t)
            {
                case MVSinglePlotType.FUNCTION: return new MVFctDefinition();
                case MVSinglePlotType.PARAMFCT: return new MVParameterFct();
                case MVSinglePlotType.DATASET: return new MVDatasetDefinition();
                case MVSinglePlotType.DGL1GEW: return new RalneMex1Gew();
                case MVSinglePlotType.DGL2GEW: return new RalneMex2Gew();
                case MVSinglePlotType.DGLNGEW: return new RalneMexNGew();
                case MVSinglePlotType.DGLSYSGEW: return new RalneMexSysGew();
                case MVSinglePlotType.DGLADDFCT: return new MVAddDglFct();
                default: return null;
            }
        }

        public virtual MVSinglePlotType getSinglePlotType() { return MVSinglePlotType.UNDEF; }

        public string getPlotTypeInfoString()
        {
            switch (getSinglePlotType())
            {
                case MVSinglePlotType.FUNCTION: return "Funktion";
                case MVSinglePlotType.PARAMFCT: return "Parameterfunktion";
                case MVSinglePlotType.DATASET: return "Datenreihe";
                case MVSinglePlotType.DGL1GEW: return "Dgl. 1. Ordnung";
                case MVSinglePlotType.DGL2GEW: return "Dgl. 2. Ordnung";
                case MVSinglePlotType.DGLNGEW: return "Dgl. n-ter Ordnung";
                case MVSinglePlotType.DGLSYSGEW: return "Dgl.-System";
                case MVSinglePlotType.DGLADDFCT: return "Zusatzfunktion";
                default: return "unbekannt";
            }
        }

        /// <summary>
        /// The name of the dependent variable; the differential equations return theirs.
        /// </summary>
        public virtual string getPlotYNameString() { return "y"; }

        public bool isFunction() { return getSinglePlotType() == MVSinglePlotType.FUNCTION; }
        public bool isParameterFct() { return getSinglePlotType() == MVSinglePlotType.PARAMFCT; }
        public bool isDataset() { return getSinglePlotType() == MVSinglePlotType.DATASET; }
        public bool isDgl1Gew() { return getSinglePlotType() == MVSinglePlotType.DGL1GEW; }
        public bool isDgl2Gew() { return getSinglePlotType() == MVSinglePlotType.DGL2GEW; }
        public bool isDglNGew() { return getSinglePlotType() == MVSinglePlotType.DGLNGEW; }
        public bool isDglSysGew() { return getSinglePlotType() == MVSinglePlotType.DGLSYSGEW; }
        public bool isDglGew() { return isDgl1Gew() || isDgl2Gew() || isDglNGew() || isDglSysGew(); }
        public bool isDglAddFct() { return getSinglePlotType() == MVSinglePlotType.DGLADDFCT; }

        /// <summary>
        /// True if k is a variable of the plot (its own variable, function or derivative name), so
        /// a constant of that name would clash.
        /// </summary>
        public virtual bool isVariableInPlot(string k) { return false; }

        /// <summary>
        /// Renames a symbol in the plot's formulas; returns the number of replacements.
        /// </summary>
        public virtual int exchangeSymbolFromTo(string oldSymbol, string newSymbol) { return 0; }

        public virtual MVSinglePlotError prepareSinglePlot(MVCalcParams mvCalcParams, out string rcStr)
        {
            rcStr = string.Empty;
            hasDrawableData = false;
            return MVSinglePlotError.NO_ERROR;
        }

        /// <summary>
        /// Tag numbers are stored in files; only new numbers may be added.
        /// </summary>
        private enum MVSinglePlotFid { FID_NAME = 1, FID_VISIBLE = 2, FID_PEN = 3, FID_LEGEND = 4, FID_GRAPHICNAME = 5, FID_END = 999 }

        public virtual void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MVSinglePlotFid.FID_NAME);
            binWriter.Write(name);
            binWriter.Write((int)MVSinglePlotFid.FID_VISIBLE);
            binWriter.Write(visible);
            binWriter.Write((int)MVSinglePlotFid.FID_PEN);
            mvPen.writeToFile(binWriter);
            binWriter.Write((int)MVSinglePlotFid.FID_LEGEND);
            mvLegend.writeToFile(binWriter);
            foreach (string graphicName in mvGraphicNamesList)
            {
                binWriter.Write((int)MVSinglePlotFid.FID_GRAPHICNAME);
                binWriter.Write(graphicName);
            }
            binWriter.Write((int)MVSinglePlotFid.FID_END);
        }

        /// <summary>
        /// Fields without a tag keep their values; an unknown tag returns false, because the length
        /// of its value is unknown.
        /// </summary>
        public virtual bool readFromFile(BinaryReader binReader)
        {
            mvGraphicNamesList = new List<string>();
            for (MVSinglePlotFid fid = (MVSinglePlotFid)binReader.ReadInt32(); fid != MVSinglePlotFid.FID_END; fid = (MVSinglePlotFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVSinglePlotFid.FID_NAME: name = binReader.ReadString(); break;
                    case MVSinglePlotFid.FID_VISIBLE: visible = binReader.ReadBoolean(); break;
                    case MVSinglePlotFid.FID_PEN: if (!mvPen.readFromFile(binReader)) { return false; } break;
                    case MVSinglePlotFid.FID_LEGEND: if (!mvLegend.readFromFile(binReader)) { return false; } break;
                    case MVSinglePlotFid.FID_GRAPHICNAME: mvGraphicNamesList.Add(binReader.ReadString()); break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
