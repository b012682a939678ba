using System;
using System.Collections.Generic;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// Brings an MVs2 document into the RalneMex model: a new graphics page with the MVs2
    /// coordinate system and settings, holding the MVs2 plots; the constants and the comment text.
    /// The new page becomes the current one.
    /// </summary>
    public static class ImportMVs2_TransferBridge
    {
        public enum ImportMVs2Error { EXCEPTION = -1, NO_ERROR = 0, MAX_GRAPHICS_REACHED = 1 }

        /// <summary>
        /// Elements whose names are taken replace the present ones if replaceElementsAtImport is
        /// set, else they are left out; transferedObjects counts what is left out (plots,
        /// constants, pages) as MVModel.AddAndMerge does.
        /// </summary>
        public static ImportMVs2Error transfer(MVModel mvModel, MVs2.MVModel mvs2Model, bool replaceElementsAtImport, int[] transferedObjects, out string rcStr)
        {
            rcStr = string.Empty;
            try
            {
                if (mvModel.mvGraphicsList.Count >= MVModel.Const_MaxGraphics)
                {
                    rcStr = "Die maximale Anzahl [" + MVModel.Const_MaxGraphics.ToString() + "] von Grafiken ist bereits erreicht! Für den Import ist keine neue Grafik möglich!";
                    return ImportMVs2Error.MAX_GRAPHICS_REACHED;
                }

                MVModel importModel = new MVModel();
                MVGraphics page = new MVGraphics(mvModel.getNewGraphicsName());
                mvs2Model.cs.copyTo(page.cs);
                mvs2Model.mvSettings.copyTo(page.mvSettings);
                foreach (MVSinglePlot mvs2Plot in mvs2Model.mvSinglePlotList)
                {
                    MVSinglePlot plot;
                    if (mvs2Plot.isFunction())
                    {
                        plot = new MVFctDefinition();
                        ((MVs2.MVFctDefinition)mvs2Plot).copyTo((MVFctDefinition)plot);
                    }
                    else
                    {
                        plot = mvs2Plot.getCopy();
                    }
                    plot.mvGraphicNamesList = new List<string> { page.name };
                    page.mvPlotNamesList.Add(plot.name);
                    importModel.mvSinglePlotList.Add(plot);
                }
                foreach (MCScalar s in mvs2Model.mcScalarList)
                {
                    importModel.mcScalarList.Add(s.getCopy());
                }
                importModel.mvGraphicsList.Add(page);
                mvs2Model.mvComment.copyTo(importModel.mvComment);

                mvModel.AddAndMerge(importModel, transferedObjects, replaceElementsAtImport);
                mvModel.mvGraphics = page;
            }
            catch (Exception exc)
            {
                rcStr = exc.Message;
                return ImportMVs2Error.EXCEPTION;
            }
            return ImportMVs2Error.NO_ERROR;
        }
    }
}
