using System;
using MCAnalysis;
using RalneMex;

namespace MVs2
{
    /// <summary>
    /// Converts a document of main version 1 into the current MVs2 model.
    /// </summary>
    public static class ImportMVs21_TransferBridge
    {
        public enum ImportMVs21Error { EXCEPTION = -1, NO_ERROR = 0 }

        /// <summary>
        /// withStdRalneMexOptions: the functions get RalneMex's standard pen, else the pen in
        /// their version-1 colour. objectCounter counts what is left out (plots, constants).
        /// </summary>
        public static ImportMVs21Error transfer(MVModel mvs2Model, MVs2_Version1.MVModel mvs2_v1_Model, bool withStdRalneMexOptions, int[] objectCounter, out string rcStr)
        {
            rcStr = string.Empty;
            try
            {
                foreach (MVs2_Version1.MVModel.MVFunction f in mvs2_v1_Model.mvFunctionList)
                {
                    MVFctDefinition fct = new MVFctDefinition(f.name);
                    fct.mcFct.fctStr = f.fctStr;
                    fct.variable = f.variable;
                    fct.xmin = f.xmin;
                    fct.xmax = f.xmax;
                    fct.steps = f.steps;
                    fct.visible = f.visible;
                    if (!withStdRalneMexOptions) { fct.mvPen.color = f.color; }
                    mvs2Model.addSinglePlot(fct, objectCounter);
                }
                foreach (var c in mvs2_v1_Model.constantList)
                {
                    mvs2Model.addConstant(new MCScalar(c.Key, c.Value, MCScalar.MCScalarType.INTERMEDIATE), objectCounter);
                }
                mvs2_v1_Model.cs.copyTo(mvs2Model.cs);
                mvs2Model.mvComment.commentsText = mvs2_v1_Model.commentsText;
            }
            catch (Exception exc)
            {
                rcStr = exc.Message;
                return ImportMVs21Error.EXCEPTION;
            }
            return ImportMVs21Error.NO_ERROR;
        }
    }
}
