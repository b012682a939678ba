using System;
using System.Collections.Generic;
using System.IO;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// A RalneMex document: the plots, the graphics pages (mvGraphics is the page shown), the
    /// global constants, the comment and the options. A plot lists the pages it is drawn on and a
    /// page lists its plots; adjustGraphicsPlotNames and adjustPlotsGraphicsNames make the one
    /// side follow the other.
    /// </summary>
    public class MVModel
    {
        public List<MCScalar> mcScalarList;
        public List<MVSinglePlot> mvSinglePlotList;
        public List<MVGraphics> mvGraphicsList;
        public MVGraphics mvGraphics;
        public MVs2.MVComment mvComment;
        public MCOptions mcOptions;
        public MVOptions mvOptions;

        public const int Const_MaxPlots = 300;
        public const int Const_MaxConstants = 200;
        public const int Const_MaxGraphics = 200;

        // index of each kind in the counters of objects not taken over (read, load, drop, import)
        private const int Const_CounterPlots = 0;
        private const int Const_CounterConstants = 1;
        private const int Const_CounterGraphics = 2;

        public MVModel()
        {
            mcScalarList = new List<MCScalar>();
            mvSinglePlotList = new List<MVSinglePlot>();
            mvGraphicsList = new List<MVGraphics>();
            mvGraphics = null;
            mvComment = new MVs2.MVComment();
            mcOptions = new MCOptions();
            mvOptions = new MVOptions();
        }

        /// <summary>
        /// Adds a new, empty page and makes it the current one.
        /// </summary>
        public void initMVGraphics()
        {
            mvGraphics = new MVGraphics(getNewGraphicsName());
            mvGraphicsList.Add(mvGraphics);
        }

        /// <summary>
        /// "Grafik_n" with the first n from the page count on that no page has.
        /// </summary>
        public string getNewGraphicsName()
        {
            for (int n = mvGraphicsList.Count + 1; ; n++)
            {
                string name = "Grafik_" + n.ToString();
                if (!mvGraphicsList.Exists(x => string.Compare(x.name, name) == 0)) { return name; }
            }
        }

        public void Clear()
        {
            mcScalarList.Clear();
            mvSinglePlotList.Clear();
            mvGraphicsList.Clear();
            mvGraphics = null;
            mvComment = new MVs2.MVComment();
        }

        public bool hasAddFct() { return mvSinglePlotList.Exists(x => x.isDglAddFct()); }
        public bool hasConstants() { return mcScalarList.Count > 0; }
        public bool hasGraphics() { return mvGraphicsList.Count > 0; }
        public bool hasSinglePlots() { return mvSinglePlotList.Count > 0; }
        public bool hasDragAndDropData() { return hasSinglePlots() || hasConstants() || hasGraphics(); }

        /// <summary>
        /// The plots are the master: each page lists the plots that name it, in its order, new
        /// ones at the end. Page names a plot has but no page has are dropped from the plot.
        /// </summary>
        public void adjustGraphicsPlotNames()
        {
            foreach (MVSinglePlot plot in mvSinglePlotList)
            {
                plot.mvGraphicNamesList.RemoveAll(g => !mvGraphicsList.Exists(x => string.Compare(x.name, g) == 0));
            }
            foreach (MVGraphics page in mvGraphicsList)
            {
                page.mvPlotNamesList.RemoveAll(n => !mvSinglePlotList.Exists(x => string.Compare(x.name, n) == 0 && x.mvGraphicNamesList.Contains(page.name)));
                foreach (MVSinglePlot plot in mvSinglePlotList)
                {
                    if (plot.mvGraphicNamesList.Contains(page.name) && !page.mvPlotNamesList.Contains(plot.name)) { page.mvPlotNamesList.Add(plot.name); }
                }
            }
        }

        /// <summary>
        /// The pages are the master: each plot names the pages that list it. Plot names a page has
        /// but no plot has are dropped from the page.
        /// </summary>
        public void adjustPlotsGraphicsNames()
        {
            foreach (MVGraphics page in mvGraphicsList)
            {
                page.mvPlotNamesList.RemoveAll(n => !mvSinglePlotList.Exists(x => string.Compare(x.name, n) == 0));
            }
            foreach (MVSinglePlot plot in mvSinglePlotList)
            {
                plot.mvGraphicNamesList = mvGraphicsList.FindAll(x => x.mvPlotNamesList.Contains(plot.name)).ConvertAll(x => x.name);
            }
        }

        /// <summary>
        /// False if name is a variable (variable, function or derivative name) of a plot; plots
        /// then gets a line per such plot.
        /// </summary>
        public bool checkForUsedVariable(string name, ref string plots)
        {
            bool notUsed = true;
            foreach (MVSinglePlot plot in mvSinglePlotList)
            {
                if (plot.isVariableInPlot(name))
                {
                    plots += "- " + plot.name + " [" + plot.getPlotTypeInfoString() + "]\r\n";
                    notUsed = false;
                }
            }
            return notUsed;
        }

        /// <summary>
        /// True if no plot's formula uses the constant.
        /// </summary>
        public bool isUnusedConstant(MCScalar s)
        {
            // renaming a symbol to itself counts its uses and changes nothing
            return !mvSinglePlotList.Exists(x => x.exchangeSymbolFromTo(s.name, s.name) > 0);
        }

        /// <summary>
        /// Merges a loaded model into this one. An element whose name is taken replaces the present
        /// one if replace is set, else it is left out; left out is also what exceeds the maximum
        /// number. objectCounter counts the elements left out: plots, constants, pages. The comment
        /// text is appended; options and the current page stay.
        /// </summary>
        public void AddAndMerge(MVModel readIn, int[] objectCounter, bool replace)
        {
            foreach (MCScalar s in readIn.mcScalarList)
            {
                addConstant(s, objectCounter, replace);
            }
            foreach (MVSinglePlot plot in readIn.mvSinglePlotList)
            {
                // a plot left out is not shown by the loaded pages either
                if (!addElement(mvSinglePlotList, plot, x => x.name, Const_MaxPlots, objectCounter, Const_CounterPlots, replace))
                {
                    readIn.mvGraphicsList.ForEach(x => x.mvPlotNamesList.Remove(plot.name));
                }
            }
            foreach (MVGraphics page in readIn.mvGraphicsList)
            {
                addElement(mvGraphicsList, page, x => x.name, Const_MaxGraphics, objectCounter, Const_CounterGraphics, replace);
            }
            if (mvGraphics != null) { mvGraphics = mvGraphicsList.Find(x => string.Compare(x.name, mvGraphics.name) == 0); }

            string text = readIn.mvComment.commentsText ?? string.Empty;
            if (text.Length > 0 && string.Compare(mvComment.commentsText, text) != 0)
            {
                mvComment.commentsText = string.IsNullOrEmpty(mvComment.commentsText) ? text : mvComment.commentsText + "\r\n\r\n" + text;
            }
        }

        /// <summary>
        /// Merges dropped data. A plot that replaces one keeps the pages of the replaced plot, a
        /// new plot goes on the current page; a dropped page takes the plots it lists that are
        /// here.
        /// </summary>
        public void AddMergeAndCheckForDragAndDrop(MVModel readIn, int[] objectCounter, bool replace)
        {
            foreach (MVSinglePlot plot in readIn.mvSinglePlotList)
            {
                MVSinglePlot present = mvSinglePlotList.Find(x => string.Compare(x.name, plot.name) == 0);
                plot.mvGraphicNamesList = present != null ? new List<string>(present.mvGraphicNamesList)
                                                          : (mvGraphics != null ? new List<string> { mvGraphics.name } : new List<string>());
            }
            foreach (MVGraphics page in readIn.mvGraphicsList)
            {
                foreach (string plotName in page.mvPlotNamesList)
                {
                    MVSinglePlot plot = mvSinglePlotList.Find(x => string.Compare(x.name, plotName) == 0)
                                     ?? readIn.mvSinglePlotList.Find(x => string.Compare(x.name, plotName) == 0);
                    if (plot != null && !plot.mvGraphicNamesList.Contains(page.name)) { plot.mvGraphicNamesList.Add(page.name); }
                }
            }
            foreach (MCScalar s in readIn.mcScalarList)
            {
                addConstant(s, objectCounter, replace);
            }
            foreach (MVSinglePlot plot in readIn.mvSinglePlotList)
            {
                addElement(mvSinglePlotList, plot, x => x.name, Const_MaxPlots, objectCounter, Const_CounterPlots, replace);
            }
            foreach (MVGraphics page in readIn.mvGraphicsList)
            {
                addElement(mvGraphicsList, page, x => x.name, Const_MaxGraphics, objectCounter, Const_CounterGraphics, replace);
            }
            if (mvGraphics != null) { mvGraphics = mvGraphicsList.Find(x => string.Compare(x.name, mvGraphics.name) == 0); }
        }

        // a replaced constant keeps its object, which dialogs and plots may hold
        private void addConstant(MCScalar s, int[] objectCounter, bool replace)
        {
            MCScalar present = mcScalarList.Find(x => string.Compare(x.name, s.name) == 0);
            if (present != null && replace) { s.copyTo(present); }
            else if (present != null || mcScalarList.Count >= Const_MaxConstants) { objectCounter[Const_CounterConstants]++; }
            else { mcScalarList.Add(s); }
        }

        // false if the element is left out
        private static bool addElement<T>(List<T> list, T element, Func<T, string> nameOf, int max, int[] objectCounter, int counterIndex, bool replace)
        {
            int idx = list.FindIndex(x => string.Compare(nameOf(x), nameOf(element)) == 0);
            if (idx >= 0 && replace) { list[idx] = element; }
            else if (idx >= 0 || list.Count >= max) { objectCounter[counterIndex]++; return false; }
            else { list.Add(element); }
            return true;
        }

        /// <summary>
        /// The hints to the counters of AddAndMerge: one line per kind of which elements were left
        /// out; empty if none.
        /// </summary>
        public static string getReadInfoStringAboutDroppedObjects(int[] objectCounter)
        {
            string[] kinds = { "Plot(s)", "Konstante(n)", "Grafik(en)" };
            string info = string.Empty;
            for (int i = 0; i < Math.Min(objectCounter.Length, kinds.Length); i++)
            {
                if (objectCounter[i] > 0)
                {
                    info += "- [" + objectCounter[i].ToString() + "] " + kinds[i] + " nicht übernommen: Name bereits vorhanden oder maximale Anzahl erreicht!\r\n";
                }
            }
            return info;
        }

        /// <summary>
        /// Tag numbers are stored in files; only new numbers may be added.
        /// </summary>
        private enum MVModelFid
        {
            FID_MCSCALAR = 1,       // + MCScalar record
            FID_SINGLEPLOT = 2,     // + int MVSinglePlotType + plot record
            FID_GRAPHICS = 3,       // + MVGraphics record
            FID_CURRENT_GRAPHICS = 4, // + name of the current page
            FID_COMMENT = 5,        // + MVComment record
            FID_MCOPTIONS = 6,      // + MCOptions record
            FID_MVOPTIONS = 7,      // + MVOptions record
            FID_END = 999
        }

        public void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MVModelFid.FID_MCOPTIONS);
            mcOptions.writeToFile(binWriter);
            binWriter.Write((int)MVModelFid.FID_MVOPTIONS);
            mvOptions.writeToFile(binWriter);
            binWriter.Write((int)MVModelFid.FID_COMMENT);
            mvComment.writeToFile(binWriter);
            writeElements(binWriter);
            if (mvGraphics != null)
            {
                binWriter.Write((int)MVModelFid.FID_CURRENT_GRAPHICS);
                binWriter.Write(mvGraphics.name);
            }
            binWriter.Write((int)MVModelFid.FID_END);
        }

        /// <summary>
        /// Only the constants, plots and pages: what a drag carries.
        /// </summary>
        public void writeToTempFileForDragAndDrop(BinaryWriter binWriter)
        {
            writeElements(binWriter);
            binWriter.Write((int)MVModelFid.FID_END);
        }

        private void writeElements(BinaryWriter binWriter)
        {
            foreach (MCScalar s in mcScalarList)
            {
                binWriter.Write((int)MVModelFid.FID_MCSCALAR);
                s.writeToFile(binWriter);
            }
            foreach (MVSinglePlot plot in mvSinglePlotList)
            {
                binWriter.Write((int)MVModelFid.FID_SINGLEPLOT);
                binWriter.Write((int)plot.getSinglePlotType());
                plot.writeToFile(binWriter);
            }
            foreach (MVGraphics page in mvGraphicsList)
            {
                binWriter.Write((int)MVModelFid.FID_GRAPHICS);
                page.writeToFile(binWriter);
            }
        }

        /// <summary>
        /// Reads a model block (a whole model or drag-and-drop data) into this empty model. Elements
        /// of a name read before and those beyond the maximum number are left out and counted in
        /// objectCounter. False on an unknown tag or plot type.
        /// </summary>
        public bool readFromFile(BinaryReader binReader, int[] objectCounter)
        {
            string currentGraphicsName = null;
            for (MVModelFid fid = (MVModelFid)binReader.ReadInt32(); fid != MVModelFid.FID_END; fid = (MVModelFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVModelFid.FID_MCSCALAR:
                        MCScalar s = new MCScalar();
                        if (!s.readFromFile(binReader)) { return false; }
                        addConstant(s, objectCounter, false);
                        break;
                    case MVModelFid.FID_SINGLEPLOT:
                        MVSinglePlot plot = MVSinglePlot.createSinglePlot((MVSinglePlot.MVSinglePlotType)binReader.ReadInt32());
                        if (plot == null || !plot.readFromFile(binReader)) { return false; }
                        addElement(mvSinglePlotList, plot, x => x.name, Const_MaxPlots, objectCounter, Const_CounterPlots, false);
                        break;
                    case MVModelFid.FID_GRAPHICS:
                        MVGraphics page = new MVGraphics();
                        if (!page.readFromFile(binReader)) { return false; }
                        addElement(mvGraphicsList, page, x => x.name, Const_MaxGraphics, objectCounter, Const_CounterGraphics, false);
                        break;
                    case MVModelFid.FID_CURRENT_GRAPHICS:
                        currentGraphicsName = binReader.ReadString();
                        break;
                    case MVModelFid.FID_COMMENT:
                        if (!mvComment.readFromFile(binReader)) { return false; }
                        break;
                    case MVModelFid.FID_MCOPTIONS:
                        if (!mcOptions.readFromFile(binReader)) { return false; }
                        break;
                    case MVModelFid.FID_MVOPTIONS:
                        if (!mvOptions.readFromFile(binReader)) { return false; }
                        break;
                    default:
                        return false;
                }
            }
            mvGraphics = mvGraphicsList.Find(x => string.Compare(x.name, currentGraphicsName) == 0) ?? (hasGraphics() ? mvGraphicsList[0] : null);
            return true;
        }
    }
}
