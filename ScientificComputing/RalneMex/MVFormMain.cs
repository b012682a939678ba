/*
 * Runs the main window of a plotting program: it owns one MVModel, shows one tab with a PictureBox
 * for each graphics page of that model, and draws the selected page. Drawing happens in two steps:
 * a click, tab change or export menu builds an MVCalculationObjPassed, a background task fills its
 * plot list in parallel, and BeginInvoke hands the result back to the UI thread, to the _Continued
 * handler that matches the purpose. The file menu reads and writes a record stream of Int32 ids,
 * version numbers and model data; Open replaces the model, while Load, MVs2 import and
 * drag-and-drop merge into it. The members share mvModel, pBoxMain, tabPageMain, savedFlag,
 * tabBuildInProgress and calculationActionWorker_Task, and most actions first ask
 * questionForCancellation so that they do not run beside a calculation.
 */
using MCAnalysis;
using MVs2;
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;

#nullable enable
namespace RalneMex
{
    /// <summary>
    /// The form's state depends on the order of calls: a page's box must be in pBoxMain and its
    /// graphics in mvModel.mvGraphics before a calculation starts, and drawingSetup must run before
    /// any of the draw forwarders.
    /// </summary>
    public class MVFormMain : Form
    {
        /// <summary>
        /// Setting the model also publishes its option objects as the process-wide main options of
        /// MCAnalysis and RalneMex. Every model replacement has to go through this property, or the
        /// dialogs keep using the old model's options. A null model leaves the options unchanged.
        /// </summary>
        private MVModel mvModel
        {
            get => _mvModel;
            set
            {
                _mvModel = value;
                if (_mvModel == null) { return; }
                MCAnalysis.MCOptions.setMainOptionElement(_mvModel.mcOptions);
                MVOptions.setMainOptionElement(_mvModel.mvOptions);
            }
        }
        private MVModel _mvModel;

        /// <summary>
        /// Picture box of the page being drawn. tabControlAddGraphicsPage sets it for the first
        /// page of a rebuild and tabControlMain_SelectedIndexChanged sets it on selection. All
        /// screen drawing and both metafile exports use its size and device context.
        /// </summary>
        private PictureBox pBoxMain;
        /// <summary>
        /// Last tab page built, or the page found on selection. The clipboard copy uses its handle
        /// as the third choice of owner window.
        /// </summary>
        private TabPage tabPageMain;
        /// <summary>
        /// True while tabs are cleared and rebuilt. Paint, resize and click then return at once,
        /// and the selection handler keeps quiet about names it cannot find, because pages and
        /// model graphics do not match during the rebuild.
        /// </summary>
        private bool tabBuildInProgress;

        // All paths for ralnemex files.
        private string? fPath;

        /// <summary>
        /// Replaced by every drawingSetup call with an object bound to the current pBoxMain and
        /// mvModel.mvGraphics, so each drawing pass starts with drawingSetup.
        /// </summary>
        private MVFormGraphics mvFormGraphics;

        /// <summary>
        /// The last background calculation. It stays null until the first run.
        /// questionForCancellation inspects it, and the load handlers wait on it before they open
        /// dialogs.
        /// </summary>
        private Task? calculationActionWorker_Task;
        /// <summary>
        /// Cursor to restore when dialogIsEnabled(true) ends the wait cursor.
        /// </summary>
        private Cursor orgCursor;

        // 1. local properties ...

        bool savedFlag
        {
            // Every assignment rebuilds the window title from defaultTitle, a star when unsaved
            // and the current fPath. Example: false with fPath "model.ralnemex" gives "RalneMex* -
            // model.ralnemex". A changed fPath shows in the title only after the flag is set
            // again.
            get => _savedFlag;
            set
            {
                _savedFlag = value;
                Text = defaultTitle;
                if (!_savedFlag) { Text += "*"; }
                if (fPath != null) { Text += " - " + fPath; }
            }
        }

        private const string defaultTitle = "RalneMex";
        private bool _savedFlag;

        // 2. Local const's

        private const int Const_MaxPlotErrorsToShow = 5;
        /// <summary>
        /// Main version number of MVs2 files that must be read through the MVs2_Version1 model and
        /// then converted.
        /// </summary>
        private const int Const_MVs2Version1_MainVersionNr = 1;
        public const int Const_ComboBoxName_MaxLength = 48;
        public const int Const_greekFormula_maxLength = 32767;
        /// <summary>
        /// Fixed file in the user's temp folder. Every drag from this program overwrites it, and
        /// closing the main form deletes it.
        /// </summary>
        private static readonly string ralneMexDragAndDropTmpFilePath = Path.GetTempPath() + Const_DragAndDropTmpFileName;

        // 3. Public const's

        public const string Const_RalneMexDialogIcon = "RalneMex_Icon18.ico";

        /// <summary>
        /// These record ids are written as Int32 before each record of an ralnemex or drag-and-drop
        /// stream. Negative ids are header records, positive ids hold model data, and FID_END
        /// closes the stream. Changing a value makes existing files unreadable.
        /// </summary>
        private enum RalneMexFileFid : int
        {
            /// <summary>
            /// Same value as MCAnalysisFileFid.FID_MVCT_DRAGANDDROP_VERSION, so the first record of
            /// a dropped stream can be recognised before the sending application is known.
            /// </summary>
            FID_MVCT_DRAGANDDROP_VERSION = -3,
            FID_RALNEMEX_CODE_VERSION = -2,
            FID_RALNEMEX_FILE_VERSION = -1,
            FID_RALNEMEX_MODEL = 1,
            FID_END = 999,
        };
        /// <summary>
        /// Record ids of .mvs2 files. FileImportMVs2MenuItem_Click reads them with the same id,
        /// payload, FID_END pattern as the RalneMex stream.
        /// </summary>
        private enum MVs2FileFid : int
        {
            FID_MVS2_CODE_VERSION = -2,
            FID_MVS2_FILE_VERSION = -1,
            FID_MVS2_MODEL = 1,
            FID_END = 999,
        };
        /// <summary>
        /// Record ids of the MCAnalysis part of a drag-and-drop stream. dragAndDrop_MCAnaFileLoad
        /// reads this part after the version record has identified MCAnalysis as the sender.
        /// </summary>
        public enum MCAnalysisFileFid : int
        {
            FID_MVCT_DRAGANDDROP_VERSION = -3,
            FID_MCANA_CODE_VERSION = -2,
            FID_MCANA_FILE_VERSION = -1,
            FID_MCANA_ANALYSIS_MODEL = 1,
            FID_MCANA_INPUT_RTB = 2,
            FID_MCANA_OUTPUT_RTB = 3,
            FID_END = 999,
        };
        /// <summary>
        /// Signature of the _Continued handlers that the worker posts back to the UI thread with
        /// the finished calculation object.
        /// </summary>
        private delegate void actionWorkerResultContinueDelegate(MVCalculationObjPassed objPassed);
        /// <summary>
        /// Used to post FileCommentMenuItem_Click with BeginInvoke, so the comment dialog opens
        /// only after the current load handler has returned.
        /// </summary>
        private delegate void MenuItem_Click_Delegate(object? sender, EventArgs e);
        private const string Const_DragAndDropTmpFileName = "gdf94rz84nksxa84trnf.tmp";
        /// <summary>
        /// Longest wait, 12.5 s, for a running calculation after a load before the comment dialog
        /// or the load notes are shown.
        /// </summary>
        private const int Const_CalculationTaskWaitTimeout_ms = 12500;

        /// <summary>
        /// One calculation request and its result. The constructor fixes the model and its current
        /// graphics as calculation parameters. The purpose picks the continuation, and the worker
        /// fills mvPlotList, rc and excStr, which the UI-thread handler then reads.
        /// </summary>
        private class MVCalculationObjPassed : MVFormGraphics.MVCalculationObjPassed_Base
        {
            public MVCalculationObjPassed(MVModel pOrgModel, MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose purposeParam) : base(purposeParam)
            {
                // Reads pOrgModel.mvGraphics at construction, so the parameters belong to the page
                // that was current when the request was made.
                mvCalcParams = new MVSinglePlot.MVCalcParams(pOrgModel, pOrgModel.mvGraphics);
            }
        }

        /// <summary>
        /// Closing is refused while questionForCancellation reports a running calculation.
        /// Otherwise the user is asked to save for as long as the model is unsaved. The temp drag
        /// file is then removed.
        /// </summary>
        private void MVMainForm_FormClosing(object? sender, FormClosingEventArgs e)
        {
            if (questionForCancellation())
            {
                e.Cancel = true;
                return;
            }

            // Yes runs Save As. savedFlag turns true only after a real write, so a cancelled file
            // dialog brings the question back. No leaves the loop unsaved, and Cancel keeps the
            // form open.
            while (!savedFlag)
            {
                DialogResult result = MessageBox.Show("Datei noch nicht gespeichert! Speichern?", "Beenden", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes) { FileSaveAsMenuItem_Click(sender, e); }
                else if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else { break; }
            }

            // remove non-application-closed temp file ...
            if (File.Exists(ralneMexDragAndDropTmpFilePath)) { File.Delete(ralneMexDragAndDropTmpFilePath); }
        }
        /// <summary>
        /// Sets up the four file dialogs: open and save for .ralnemex, save for .emf export, and
        /// open for .mvs2 import. Their German titles and filters are the texts the user sees.
        /// </summary>
        private void MVMainForm_Load(object? sender, System.EventArgs? e)
        {
            // Define ...

            // ... OpenFileDialog1
            openFileDialog1.DefaultExt = "ralnemex";
            openFileDialog1.Filter = "RalneMex Konfiguration (*.ralnemex)|*.ralnemex|Alle Dateien (*.*)|*.*";
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.Title = "Öffnen Konfigurationsdatei";

            // ... SaveFileDialog1
            saveFileDialog1.DefaultExt = "ralnemex";
            saveFileDialog1.Filter = "RalneMex Konfiguration (*.ralnemex)|*.ralnemex|Alle Dateien (*.*)|*.*";
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.OverwritePrompt = true;
            saveFileDialog1.ValidateNames = true;
            saveFileDialog1.Title = "Speichern Konfigurationsdatei";

            // ... SaveFileDialog2
            saveFileDialog2.DefaultExt = "emf";
            saveFileDialog2.Filter = "EnhancedMetaFiles (*.emf)|*.emf|Alle Dateien (*.*)|*.*";
            saveFileDialog2.AddExtension = true;
            saveFileDialog2.OverwritePrompt = true;
            saveFileDialog2.ValidateNames = true;
            saveFileDialog2.Title = "Export Enhanced Meta File";

            // ... MVs2 Konfigurationsdaten
            openFileDialog2.DefaultExt = "mvs2";
            openFileDialog2.Filter = "MVs2Konfiguration (*.mvs2)|*.mvs2|Alle Dateien (*.*)|*.*";
            openFileDialog2.CheckFileExists = true;
            openFileDialog2.Title = "Import Konfigurationsdatei";
        }
        /// <summary>
        /// fPath is null before savedFlag is set, so the first title is just "RalneMex". orgCursor is
        /// saved here and restored by dialogIsEnabled(true).
        /// </summary>
        public MVFormMain()
        {
            InitializeComponent();

            Icon = new Icon(GetType(), Const_RalneMexDialogIcon);

            fPath = null;
            // Setting the flag here also writes the first window title.
            savedFlag = true;
            // Assigned through the property, so the new model's options become the main options
            // before any dialog can open.
            mvModel = new();
            // Gives the empty model a graphics page, so the tab build below has at least one page
            // to show.
            mvModel.initMVGraphics();

            calculationActionWorker_Task = null;
            orgCursor = Cursor;

            // First tab selection here
            tabControlMain.SelectedTab = tabControlBuildModelGraphics();
        }

        /// <summary>
        /// Forwards to MVVarious with an empty third argument, so every handler here reports errors
        /// the same way.
        /// </summary>
        private static void showStdExceptionMessage(System.Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        #region Zeichenroutinen
        /// <summary>
        /// A repaint clears the box and draws only the coordinate system. Curves come only from
        /// pBoxMain_PaintOnClick_Continued after a calculation, so uncovering the window shows the
        /// axes until the next click or tab change.
        /// </summary>
        private void pBoxMain_Paint(object? sender, PaintEventArgs e)
        {
            try
            {
                // Paint can arrive while tabs are rebuilt, when pBoxMain and mvModel.mvGraphics
                // may not match. Skipping it avoids drawing with mixed state.
                if (this.tabBuildInProgress) { return; }

                Graphics g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.White);

                drawingSetup(g);
                drawCoordinateSystem(g);

                g.Flush();
            }
            catch (System.Exception exc)
            {
                showStdExceptionMessage(exc, "Fehler beim Berechnen und Zeichnen!");
            }
        }
        /// <summary>
        /// Starts a calculation for the current page and returns. Drawing happens later in
        /// pBoxMain_PaintOnClick_Continued on the UI thread.
        /// </summary>
        private void pBoxMain_PaintOnClick_Start(object? sender, EventArgs? e)
        {
            string actionWorkerExceptionMessage = string.Empty;

            try
            {
                if (this.tabBuildInProgress) { return; }
                // Stops a second calculation from starting while one is still running.
                if (questionForCancellation()) { return; }

                MVCalculationObjPassed mvObj = new(mvModel, MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_PICTUREBOX);
                startCalculationActionWorkerTask(mvObj);
            }
            catch (System.Exception exc)
            {
                // startCalculationActionWorkerTask disables the dialog before it starts the task,
                // so a failure here must enable it again or the tabs stay locked.
                dialogIsEnabled(true);
                showStdExceptionMessage(exc, "Fehler beim Berechnen und Zeichnen!");
            }

            if (actionWorkerExceptionMessage.Length > 0)
            {
                MessageBox.Show(actionWorkerExceptionMessage, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Runs on the UI thread through BeginInvoke. It enables the dialog first, so a later
        /// drawing error cannot leave the tabs locked. It redraws the axes, adds curves and legend
        /// unless the user cancelled, frees the point data and then shows the messages the worker
        /// collected.
        /// </summary>
        private void pBoxMain_PaintOnClick_Continued(MVCalculationObjPassed mvObj)
        {
            string actionWorkerExceptionMessage = mvObj.excStr;

            try
            {
                // Also resets MCTask's cancellation source for the next run.
                dialogIsEnabled(true);

                using Graphics g = pBoxMain.CreateGraphics();
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.White);

                drawingSetup(g);
                drawCoordinateSystem(g);
                // A cancelled run may have left only some plots computed, so only the background
                // and axes are drawn.
                if (mvObj.rc != MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER)
                {
                    drawPlots(g, mvObj.mvPlotList);
                    drawLegend(g, mvObj.mvPlotList);
                }

                // Clear data
                releaseCalculatedPlotData(mvObj.mvPlotList);

                g.Flush();
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "Fehler nach der Datenübernahme beim Zeichnen der einzelnen Plots!");
            }

            if (actionWorkerExceptionMessage.Length > 0)
            {
                MessageBox.Show(actionWorkerExceptionMessage, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// A new size needs new scaling, so the box is cleared and the axes are drawn again at the
        /// new size. Curves come back only after the next calculation.
        /// </summary>
        private void pBoxMain_PaintOnResize(object? sender, EventArgs e)
        {
            try
            {
                if (this.tabBuildInProgress) { return; }

                using Graphics g = pBoxMain.CreateGraphics();
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.White);

                drawingSetup(g);
                drawCoordinateSystem(g);

                g.Flush();
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Berechnen und Zeichnen!");
            }
        }

        /// <summary>
        /// A new MVFormGraphics is built on every call, so layout uses the box's current size and
        /// the current page's settings. The menu height is passed to the setup.
        /// </summary>
        private void drawingSetup(Graphics g)
        {
            mvFormGraphics = new(mvModel.mvGraphics, this.pBoxMain);
            mvFormGraphics.drawingSetup(menuStrip1.Height);
        }
        /// <summary>
        /// Picks a drawing routine per plot. A first-order plot using the direction-field method is
        /// drawn as a field, a system plot with the system routine, and every other plot as a
        /// single curve. Plots whose calculation gave no drawable data are skipped.
        /// </summary>
        private void drawPlots(Graphics g, List<MVSinglePlot> mvPlotList)
        {
            foreach (var mvPlot in mvPlotList)
            {
                if (!mvPlot.hasDrawableData) { continue; }

                // Direction fields are checked first, because a first-order plot with any other
                // method must fall through to the single-curve routine.
                if (mvPlot.isDgl1Gew() && ((RalneMex1Gew)mvPlot).mvMethodType == RalneMexMethod.MVMethodType.DIRECTION_FIELD)
                    { drawSinglePlot_DirectionField(g, (RalneMex1Gew)mvPlot); }
                else if (mvPlot.isDglSysGew()) { drawSinglePlot_DglSystem(g, (RalneMexSysGew)mvPlot); }
                else { drawSinglePlot(g, mvPlot); }

                // Any differential-equation plot with additional functions also draws them, on top
                // of its own curve or field.
                if (mvPlot.isDglGew())
                {
                    if (((RalneMexGew)mvPlot).mvAddFctList?.Count > 0)
                    {
                        drawAddFctPlots(g, (RalneMexGew)mvPlot);
                    }
                }
            }
        }
        /// <summary>
        /// These forwarders hold no state of their own. Each uses the MVFormGraphics built by the
        /// last drawingSetup, so they must come after it on the same graphics.
        /// </summary>
        private void drawSinglePlot(Graphics g, MVSinglePlot mvPlot)
        {
            mvFormGraphics.drawSinglePlot(g, mvPlot);
        }
        private void drawSinglePlot_DirectionField(Graphics g, RalneMex1Gew mvPlot)
        {
            mvFormGraphics.drawSinglePlot_DirectionField(g, mvPlot);
        }
        private void drawSinglePlot_DglSystem(Graphics g, RalneMexSysGew mvPlot)
        {
            mvFormGraphics.drawSinglePlot_DglSystem(g, mvPlot);
        }
        private void drawAddFctPlots(Graphics g, RalneMexGew mvPlot)
        {
            mvFormGraphics.drawAddFctPlots(g, mvPlot);
        }
        private void drawLegend(Graphics g, List<MVSinglePlot> mvPlotList)
        {
            mvFormGraphics.drawLegend(g, mvPlotList);
        }
        private void drawCoordinateSystem(Graphics g)
        {
            mvFormGraphics.drawCoordinateSystem(g);
        }

        /// <summary>
        /// Clears the drawable flag together with the point data, so drawPlots skips these plots if
        /// the list is ever drawn again.
        /// </summary>
        private void releaseCalculatedPlotData(List<MVSinglePlot> mvPlotList)
        {
            foreach (MVSinglePlot mvPlot in mvPlotList)
            {
                mvPlot.hasDrawableData = false;
                mvPlot.dataPt = null;
            }
        }
        #endregion

        #region Dialogsteuerungen

        /// <summary>
        /// Clears every page, including the two designer placeholders on first use, and adds one
        /// page per model graphics in list order. It returns the last page added, or null when the
        /// model has no graphics. The caller selects the page, which starts the redraw.
        /// </summary>
        private TabPage tabControlBuildModelGraphics()
        {
            // Clearing the pages can change the selection and raise the selection event. The flag
            // keeps that handler quiet about names it cannot find.
            this.tabBuildInProgress = true;

            tabPageMain = null;
            tabControlMain.Controls.Clear();
            foreach (MVGraphics mvG in mvModel.mvGraphicsList)
            {
                tabPageMain = tabControlAddGraphicsPage(mvG);
            }

            this.tabBuildInProgress = false;

            // Return value: last tabPage added
            return tabPageMain;
        }
        /// <summary>
        /// Builds one page with a picture box that fills it. The box's name and the page's text are
        /// both mvG.name, because the selection handler finds the graphics by page text and the box
        /// by control name.
        /// </summary>
        private TabPage tabControlAddGraphicsPage(MVGraphics mvG)
        {
            // new drawing area on a picturebox
            PictureBox p = new();

            // After a Controls.Clear the first page added becomes pBoxMain, so pBoxMain points at
            // a box on the new pages before any selection sets it.
            if (tabControlMain.Controls.Count == 0)
            {
                pBoxMain = p;
            }

            p.Name = mvG.name;
            p.Dock = DockStyle.Fill;
            p.BackColor = Color.White;

            // Each page's box gets the same three handlers and the shared context menu. They act
            // on pBoxMain, not on the sender.
            p.Click += new EventHandler(pBoxMain_PaintOnClick_Start);
            p.Resize += new EventHandler(pBoxMain_PaintOnResize);
            p.Paint += new PaintEventHandler(pBoxMain_Paint);
            p.ContextMenuStrip = contextMenuStripMainWindow;

            // Prepare tab page,...
            TabPage tp = new TabPage(mvG.name);

            // add PictureBox inside tabpage
            tp.Controls.Add(p);

            // add this tab inside the tab control
            tabControlMain.Controls.Add(tp);

            return tp;
        }
        /// <summary>
        /// Maps the selected page to its graphics by name, makes it mvModel.mvGraphics, points
        /// pBoxMain and tabPageMain at its box and starts a recalculation. The load and drop
        /// handlers call it with null arguments to force a redraw of the current page.
        /// </summary>
        private void tabControlMain_SelectedIndexChanged(object? sender, EventArgs? e)
        {
            try
            {
#pragma warning disable CA1862, CA1863, CA1307, CA1309
                var selectedTabPage = tabControlMain.SelectedTab;
                if (selectedTabPage == null) { return; }

                string name = selectedTabPage.Text;

                // string.Compare without options is case-sensitive and culture-aware. If two
                // graphics share a name, the first in the list wins, so graphics names must be
                // unique.
                MVGraphics? found = mvModel.mvGraphicsList.Find(x => string.Compare(x.name, name) == 0);
                if (found != null)
                {
                    mvModel.mvGraphics = found;
                }
                else
                {
                    // While tabs are rebuilt, page and graphics names may not match yet, so no
                    // message is shown and only the return stands.
                    if (!this.tabBuildInProgress)
                    {
                        MessageBox.Show("Fehler beim Selektieren der Registerkarte [" + name + "]!" + "\r\n\r\n" + "Grafik-Objekt nicht gefunden!" + "\r\n", "Fehler!",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    }
                    return;
                }

                // Searches only the page's direct children, where tabControlAddGraphicsPage put
                // the box.
                Control[]? ctrl = selectedTabPage.Controls?.Find(name, false);
                if (ctrl != null && ctrl.Length > 0)
                {
                    pBoxMain = (PictureBox)ctrl[0];
                    tabPageMain = selectedTabPage;
                }
                else
                {
                    MessageBox.Show("Fehler beim Selektieren einer Registerkarte!" + "\r\n\r\n" + "Grafik-Box nicht gefunden!" + "\r\n", "Fehler!",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                }
                // Runs even when no box was found, and then draws into the box from the previous
                // selection.
                pBoxMain_PaintOnClick_Start(pBoxMain, null);
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Selektieren einer Grafik-Registerkarte!");
            }
        }
        /// <summary>
        /// Disabling the tab control blocks tab switches, and with them new calculations, while a
        /// run is in progress. MCTask's cancellation source and token are reset on both enable and
        /// disable.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            tabControlMain.Enabled = isEn;
            Cursor = isEn ? orgCursor : Cursors.WaitCursor;
            MCAnalysis.MCTask.resetCtsAndToken();
        }
        #endregion

        #region calcDataForPlots ...

        /// <summary>
        /// Fills the run's plot list from the current graphics' plot names, in that order. Names
        /// without a plot are skipped. A visible first-order plot with methods A and B and one
        /// visible symbolic additional function gives three entries: one new copy per method and
        /// one per function. Additional functions are added even when their parent plot is hidden.
        /// </summary>
        private void createLocalPlotList(MVCalculationObjPassed mvObj)
        {
            List<MVSinglePlot> localPlotList = mvObj.mvPlotList;

            foreach (string plotName in mvModel.mvGraphics.mvPlotNamesList)
            {
                MVSinglePlot? mvPlot = mvModel.mvSinglePlotList.Find(x => string.Compare(x.name, plotName) == 0);
                if (mvPlot == null) { continue; }

                if (mvPlot.isDglGew())
                {
                    // one plot per solving method ...
                    if (mvPlot.visible)
                    {
                        foreach (RalneMexMethod mvMethod in ((RalneMexGew)mvPlot).mvMethodList)
                        {
                            // The first type test that matches decides which copy constructor is
                            // used, and each copy keeps the single method it is built for.
                            if (mvPlot.isDgl1Gew()) { localPlotList.Add(new RalneMex1Gew((RalneMex1Gew)mvPlot, mvMethod.mvMethodType)); }
                            else if (mvPlot.isDgl2Gew()) { localPlotList.Add(new RalneMex2Gew((RalneMex2Gew)mvPlot, mvMethod.mvMethodType)); }
                            else if (mvPlot.isDglNGew()) { localPlotList.Add(new RalneMexNGew((RalneMexNGew)mvPlot, mvMethod.mvMethodType)); }
                            else if (mvPlot.isDglSysGew()) { localPlotList.Add(new RalneMexSysGew((RalneMexSysGew)mvPlot, mvMethod.mvMethodType)); }
                        }
                    }

                    // ... and one per visible additional function
                    foreach (MVAddDglFct mvAddFct in ((RalneMexGew)mvPlot).mvAddFctList)
                    {
                        // Only symbolic user functions and full solutions become their own
                        // entries. Any other additional function is left out.
                        if (mvAddFct.visible && (mvAddFct.isSymbolicUserFct() || mvAddFct.isFullSolution()))
                        {
                            localPlotList.Add(new RalneMexGew((RalneMexGew)mvPlot, mvAddFct));
                        }
                    }
                    continue;
                }

                // Plots that are not differential equations go into the list as the model's own
                // objects. Their point data is written by the calculation and cleared again by
                // releaseCalculatedPlotData.
                if (mvPlot.visible) { localPlotList.Add(mvPlot); }
            }
        }
        private void setMVCalcParams(MVCalculationObjPassed mvObj)
        {
        }
        /// <summary>
        /// Runs on the worker thread. It starts one task per core, at most one per plot, and each
        /// task keeps taking the next plot no task has claimed yet. Error texts from all tasks go
        /// into one string under a lock. That string becomes excStr, and a final cancellation check
        /// throws, so the worker can record a cancelled run.
        /// </summary>
        private void calcDataForPlots(MVCalculationObjPassed mvObj)
        {
            string tmpStr = string.Empty;
            int counter = 0;

            createLocalPlotList(mvObj);
            int nrOfPlots = mvObj.mvPlotList.Count;
            // An empty list leaves excStr unchanged and rc at NO_ERROR. The continuation then just
            // redraws the axes.
            if (nrOfPlots == 0) { return; }

            setMVCalcParams(mvObj);

            // Example: 8 cores and 3 plots start 3 tasks, while 2 cores and 10 plots start 2 tasks
            // that share the 10 plots.
            int nrOfTasks = Math.Min(MCAnalysis.MCVarious.nrOfProcessorCores, nrOfPlots);
            Task?[] tasks = new Task?[nrOfTasks];
            for (int i = 0; i < tasks.Length; i++) { tasks[i] = null; }

            object lockObjectForAdjusting = new();
            object lockObjectForErrorInfoStr = new();
            // One result code per plot index. Each slot is written only by the task that claimed
            // that index.
            MVSinglePlot.MVSinglePlotError[] rcPlot = new MVSinglePlot.MVSinglePlotError[nrOfPlots];
            bool[] plotTreated = new bool[nrOfPlots];
            for (int i = 0; i < nrOfPlots; i++)
            {
                rcPlot[i] = MVSinglePlot.MVSinglePlotError.UNDEF;
                plotTreated[i] = false;
            }

            for (int t = 0; t < nrOfTasks; t++)
            {
                // Checked before each task is started, so a cancel stops new tasks from starting.
                // The exception ends calcDataForPlots and goes to the worker's catch.
                MCAnalysis.MCTask.throwIfCancellationRequested();
                tasks[t] = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // The row loop only moves forward. Under the lock a task scans from its
                        // own row for the first unclaimed index, claims it and jumps row there.
                        // Example with plots 0 to 3: task A claims 0 and task B claims 1. A then
                        // scans from 1, finds 1 taken and claims 2.
                        for (int row = 0; row < nrOfPlots; row++)
                        {
                            // take the next plot not yet treated by any task
                            MVSinglePlot? mvPlot = null;
                            lock (lockObjectForAdjusting)
                            {
                                for (int j = row; j < nrOfPlots; j++)
                                {
                                    if (!plotTreated[j])
                                    {
                                        row = j;
                                        plotTreated[row] = true;
                                        mvPlot = mvObj.mvPlotList[row];
                                        break;
                                    }
                                }
                            }
                            // No unclaimed plot is left, so this task ends.
                            if (mvPlot == null) { return; }

                            // The plot's old data is cleared first, so a failed prepare leaves no
                            // stale points that drawPlots would draw.
                            mvPlot.hasDrawableData = false;
                            mvPlot.dataPt = null;
                            rcPlot[row] = mvPlot.prepareSinglePlot(mvObj.mvCalcParams, out string errStr);
                            // A non-empty error text counts as an error even when the code is
                            // NO_ERROR, so warnings from prepareSinglePlot are reported too.
                            if (rcPlot[row] != MVSinglePlot.MVSinglePlotError.NO_ERROR || errStr.Length > 0)
                            {
                                // A cancel ends this task without a message. Other tasks stop at
                                // their own cancellation checks.
                                if (rcPlot[row] == MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER) { return; }

                                lock (lockObjectForErrorInfoStr)
                                {
                                    // Every error raises the count, but text is added only for the
                                    // first Const_MaxPlotErrorsToShow. The count also feeds the
                                    // overflow line after waitAll.
                                    if (++counter <= Const_MaxPlotErrorsToShow)
                                    {
                                        tmpStr += "Fehler [" + rcPlot[row].ToString() + "] in ";
                                        if (mvPlot.isDglGew())
                                        {
                                            tmpStr += "Dgl.-Plot [" + mvPlot.name + "] dem Verfahren [" + ((RalneMexGew)mvPlot).mvMethodType.ToString() + "]:\r\n" + errStr + "\r\n\r\n";
                                        }
                                        else
                                        {
                                            tmpStr += "Plot [" + mvPlot.name + "]:\r\n" + errStr + "\r\n\r\n";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception exc)
                    {
                        // An exception ends only this task. Plots it never claimed stay free for
                        // the other tasks.
                        lock (lockObjectForErrorInfoStr)
                        {
                            if (++counter <= Const_MaxPlotErrorsToShow)
                            {
                                if (MCAnalysis.MCTask.isOperationCanceledException(exc))
                                {
                                    tmpStr += "Exception [" + MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER.ToString() + "] in Task!\r\n\r\n";
                                }
                                else
                                {
                                    tmpStr += "Exception [" + exc.Message + "] in Task!\r\n\r\n";
                                }
                            }
                        }
                    }
                }, MCAnalysis.MCTask.cancellationToken);
            }

            // Blocks the worker thread until every task has ended, so counter and tmpStr are final
            // when read below.
            MCAnalysis.MCTask.waitAll(tasks);

            // Example: 7 errors give 5 detailed entries and the line "insgesamt noch [2] nicht
            // angezeigte Fehler".
            if (counter > Const_MaxPlotErrorsToShow)
            {
                tmpStr += "... ... ... insgesamt noch [" + (counter - Const_MaxPlotErrorsToShow).ToString() + "] nicht angezeigte Fehler!";
            }
            // Set before the last cancellation check, so the worker's catch can put its own text
            // in front of these plot messages.
            mvObj.excStr = tmpStr;

            MCAnalysis.MCTask.throwIfCancellationRequested();
        }
        /// <summary>
        /// Callers abort their action when this returns true, which is how only one calculation
        /// runs at a time.
        /// </summary>
        private bool questionForCancellation()
        {
            return MCAnalysis.MCTask.questionForCancellation(calculationActionWorker_Task, string.Empty);
        }

        /// <summary>
        /// The dialog is disabled, and with it the cancellation token reset, before
        /// MCTask.cancellationToken is read for the new task, so the task gets the token from that
        /// reset.
        /// </summary>
        private void startCalculationActionWorkerTask(MVCalculationObjPassed mvObjPassed)
        {
            dialogIsEnabled(false);
            calculationActionWorker_Task = Task.Factory.StartNew(() => dataCalculationActionWorker(mvObjPassed), MCTask.cancellationToken);
        }
        /// <summary>
        /// Runs on a thread-pool thread and touches no controls. It presets rc to NO_ERROR, runs
        /// calcDataForPlots, turns an exception into CANCELLED_BY_USER or EXCEPTION, and posts the
        /// object to the continuation chosen by its purpose.
        /// </summary>
        private void dataCalculationActionWorker(object obj_para)
        {
            // Note:
            //  Do anything related to graphics (graphics windows, graphics contexts, ...) in the main application thread via BeginInvoke!

            // read passed back reference ...
            MVCalculationObjPassed mvObj = (MVCalculationObjPassed)obj_para;

            try
            {
                mvObj.rc = MVSinglePlot.MVSinglePlotError.NO_ERROR;
                this.calcDataForPlots(mvObj);
            }
            catch (System.Exception exc)
            {
                // Cancellation reaches this point as an exception from
                // throwIfCancellationRequested or from a task wait, so the exception is checked to
                // tell a cancel from a real failure.
                mvObj.rc = MCAnalysis.MCTask.isOperationCanceledException(exc) ? MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlot.MVSinglePlotError.EXCEPTION;
                // The exception text goes in front of the plot messages already gathered, so both
                // are shown in one box.
                mvObj.excStr = "[" + mvObj.rc.ToString() + "]:\r\n" + exc.Message + "\r\n\r\n" + mvObj.excStr;
            }

            // Every path posts exactly one continuation, so the dialog disabled at the start is
            // enabled again on the UI thread.
            switch (mvObj.purpose)
            {
                case MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_PICTUREBOX:
                    this.BeginInvoke(new actionWorkerResultContinueDelegate(this.pBoxMain_PaintOnClick_Continued), mvObj);
                    break;
                case MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_EMFFILE:
                    this.BeginInvoke(new actionWorkerResultContinueDelegate(this.EditExportEmfMenuItem_Click_Continued), mvObj);
                    break;
                case MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_EMFCLIPBOARD:
                    this.BeginInvoke(new actionWorkerResultContinueDelegate(this.EditCopyEmfMenuItem_Click_Continued), mvObj);
                    break;
                // An unknown purpose gets rc UNDEF and a message, and is passed to
                // cancelledThread_Continued only to enable the dialog again and report the error.
                default:
                    mvObj.rc = MVSinglePlot.MVSinglePlotError.UNDEF;
                    mvObj.excStr = "[" + mvObj.rc.ToString() + "]:" + "\nUnvorhergesehener Fall aufgetreten! - keine der Berechnung anschließende Methode!" + "\r\n\r\n" + mvObj.excStr;
                    this.BeginInvoke(new actionWorkerResultContinueDelegate(this.cancelledThread_Continued), mvObj);
                    break;
            }
        }
        /// <summary>
        /// Enables the dialog again and shows one message chosen by rc and message text. From the
        /// worker's default branch, rc is UNDEF and the text is not empty, so the third branch
        /// shows the collected text with the code.
        /// </summary>
        private void cancelledThread_Continued(MVCalculationObjPassed mvObj)
        {
            try
            {
                dialogIsEnabled(true);

                MVSinglePlot.MVSinglePlotError rc;
                string actionWorkerExceptionMessage;
                MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose purpose;

                rc = mvObj.rc;
                actionWorkerExceptionMessage = mvObj.excStr;
                purpose = mvObj.purpose;

                if (rc != MVSinglePlot.MVSinglePlotError.NO_ERROR)
                {
                    if (rc == MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER)
                    {
                        MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!" + "\r\n" + "[ rc = " + rc.ToString() + "]", "Fehler aufgetreten!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    }
                    else if (actionWorkerExceptionMessage.Length == 0)
                    {
                        MessageBox.Show("Berechnung [" + purpose.ToString() + "] kehrt mit Fehlercode zurück!" + "\r\n" + "[ rc = " + rc.ToString() + "]", "Fehler aufgetreten!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    }
                    else if (rc != MVSinglePlot.MVSinglePlotError.EXCEPTION)
                    {
                        MessageBox.Show("Exception mit Fehler [ rc = " + rc.ToString() + "] aufgetreten!" + "\r\n\r\n[" + actionWorkerExceptionMessage + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        MessageBox.Show("Exception [ rc = " + rc.ToString() + "] aufgetreten!" + "\r\n\r\n[" + actionWorkerExceptionMessage + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }

        #endregion

        #region Drag & Drop ...

        /// <summary>
        /// Writes the model to the fixed temp file and starts a file-drop drag with that path. The
        /// drag runs until it ends. The return is true when the file was written, whatever the drop
        /// target did, and false when writing failed.
        /// </summary>
        public static bool dragMVModel(Control dragControl, MVModel tmpRalneMexModel)
        {
            bool rc = true;

            if (dragAndDrop_FileSave(ralneMexDragAndDropTmpFilePath, tmpRalneMexModel))
            {
                DataObject dataObject = new(
                    DataFormats.FileDrop,
                    new[] { ralneMexDragAndDropTmpFilePath });
                dragControl.DoDragDrop(dataObject, DragDropEffects.Copy);
                return rc;
            }

            return !rc;
        }
        /// <summary>
        /// Writes the drag stream: -3 with the drag-and-drop format version, -2 with the code
        /// version, 1 with the model in its drag form, then 999. FileMode.Create replaces the temp
        /// file of an earlier drag.
        /// </summary>
        static bool dragAndDrop_FileSave(string fPath_writeTo, MVModel tmpRalneMexModel)
        {
            BinaryWriter? binWriter = null;
            bool rc = true;

            // Save file
            try
            {
                FileStream fs = new FileStream(fPath_writeTo, FileMode.Create, FileAccess.Write);
                binWriter = new BinaryWriter(fs);

                // Write the name of this application, containing the version!

                // ... for later expansion of Drag & Drop-File, without changing file format version
                binWriter.Write((int)RalneMexFileFid.FID_MVCT_DRAGANDDROP_VERSION);
                MVUpwardPortables.mvctVersionNumber_currentDragAndDropFormat.writeToFile(binWriter);
                binWriter.Write((int)RalneMexFileFid.FID_RALNEMEX_CODE_VERSION);
                MVUpwardPortables.mvVersionNumber_currentCode.writeToFile(binWriter);
                binWriter.Write((int)RalneMexFileFid.FID_RALNEMEX_MODEL);
                tmpRalneMexModel.writeToTempFileForDragAndDrop(binWriter);
                binWriter.Write((int)RalneMexFileFid.FID_END);
                binWriter.Flush();
            }
            catch (System.Exception exc)
            {
                rc = false;
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Speichern!");
            }
            finally
            {
                // Closing the writer also closes its FileStream, so the file is free for the drop
                // target to read.
                if (binWriter != null)
                {
                    binWriter.Close();
                }
                binWriter = null;
            }

            return rc;
        }

        /// <summary>
        /// Sets the drag effect for any form that calls it. It accepts a drop only when mvForm is
        /// the last form in Application.OpenForms and the data holds at least one file name. The
        /// result tells the caller whether Copy was set.
        /// </summary>
        public static bool dragOver(System.Windows.Forms.Form mvForm, DragEventArgs e)
        {
            e.Effect = System.Windows.Forms.DragDropEffects.None;

            // is dropping accepted by this form, mvForm ...
            int n_max = Application.OpenForms.Count - 1;
            // The comparison uses form names, so any open form with the same Name as the last one
            // also passes.
            if (string.Compare(Application.OpenForms[n_max].Name, mvForm.Name) != 0) { return false; }

            if (e.Data.GetDataPresent(DataFormats.FileDrop, true) == true)
            {
                var dataArray = (string[]?)e.Data.GetData(DataFormats.FileDrop, true);
                if (dataArray != null && dataArray.Length > 0)
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
            return e.Effect == DragDropEffects.Copy;
        }

        /// <summary>
        /// Reads a dropped file into a new model. Both out values are always set, and the counters
        /// start at zero. A version record from MCAnalysis switches to the nested MCAnalysis reader
        /// and ends the method there. After the loop, or after an exception, the result comes from
        /// hasDragAndDropData on what was read.
        /// </summary>
        public static bool dragAndDrop_FileLoad(string fPath_loadFrom, MVGraphics mvGraphics, out MVModel mvModelReadIn, out int[] droppedObjectsCounter)
        {
            BinaryReader? binReader = null;
            bool rcBool = true;

            mvModelReadIn = new();
            droppedObjectsCounter = new int[3];
            for (int i = 0; i < droppedObjectsCounter.Length; i++) { droppedObjectsCounter[i] = 0; }

            try
            {
                FileStream fs = new(fPath_loadFrom, FileMode.OpenOrCreate, FileAccess.Read);
                binReader = new(fs);
                // An empty file returns false right away. finally still closes the reader.
                if (fs.Length <= 0) { return !rcBool; }

                RalneMexFileFid fid = (RalneMexFileFid)binReader.ReadInt32();
                while (fid != RalneMexFileFid.FID_END)
                {
                    switch (fid)
                    {
                        case RalneMexFileFid.FID_END:
                            break;

                        case RalneMexFileFid.FID_MVCT_DRAGANDDROP_VERSION:
                            MVVersionNumber mvctVersionNumberReadIn = new();
                            if (!mvctVersionNumberReadIn.readFromFile(binReader))
                            {
                                MessageBox.Show("Fehler beim Auswerten der Daten! - Datenformat unbekannt!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                return !rcBool;
                            }
                            // MCAnalysis data must pass the same newer-version check as RalneMex
                            // data before its nested records are read.
                            if (mvctVersionNumberReadIn.isMCAnaApplication())
                            {
                                if (MVVersionNumber.VersionCompare(mvctVersionNumberReadIn, MVUpwardPortables.mvctVersionNumber_currentDragAndDropFormat) > 0)
                                {
                                    MessageBox.Show("Fehler beim Auswerten der Daten aus MCAnalysis!" + "\r\n\n"
                                        + "Das Datenformat ist von einer neueren, höheren Version" + " und kann nicht ausgewertet werden." +
                                        " Installieren Sie zuerst eine neuere Version von RalneMex, um diese Daten von MCAnalysis hierher nach RalneMex transferieren zu können.", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                                    return !rcBool;
                                }
                                MCAnaModel? mcModelReadIn;
                                // The rest of the stream belongs to MCAnalysis and is read up to
                                // its own end record.
                                rcBool = dragAndDrop_MCAnaFileLoad(binReader, out mcModelReadIn);
                                if (rcBool)
                                {
                                    // The bridge turns the MCAnalysis model into RalneMex objects
                                    // in mvModelReadIn, using the drop target's current graphics.
                                    ImportMCAna_TransferBridge.ImportMCAnaError rc = ImportMCAna_TransferBridge.transfer(mvGraphics, mvModelReadIn, mcModelReadIn, out var msgStr);
                                    rcBool = rc == ImportMCAna_TransferBridge.ImportMCAnaError.NO_ERROR;
                                    if (!rcBool) { MessageBox.Show("Transferfehler [" + rc.ToString() + "] aufgetreten!\r\n\n" + msgStr, "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning); }
                                }
                                // Nothing after the MCAnalysis part is read. The transfer result
                                // is the method's result.
                                return rcBool;
                            }
                            else if (mvctVersionNumberReadIn.isMTuApplication())
                            {
                                MessageBox.Show("Eine Drag & Drop-Datenannahme aus MTu ist in dieser Version von RalneMex noch nicht möglich!" + " " +
                                    "Wann und mit welcher Version genau eine Datenannahme möglich sein wird, ist in dieser Version noch nicht vorherzusehen." +
                                    " Evtl. schafft aber schon eine aktuelle (die aktuellste) RalneMex-Version Abhilfe!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                                return !rcBool;
                            }
                            else if (!mvctVersionNumberReadIn.isThisApplication())
                            {
                                MessageBox.Show("Fehler beim Auswerten der Daten!" + "\r\n\n" + "Die Daten sind nicht für diese Anwendung!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                return !rcBool;
                            }
                            else if (MVVersionNumber.VersionCompare(mvctVersionNumberReadIn, MVUpwardPortables.mvctVersionNumber_currentDragAndDropFormat) > 0) // upwards compatible only!
                            {
                                MessageBox.Show("Fehler beim Auswerten der Daten!" + "\r\n\n" +
                                    "Das Datenformat ist von einer neueren, höheren Version" + " und kann nicht ausgewertet werden." +
                                    " Installieren Sie zuerst eine neuere Version von RalneMex, um diese Daten hierher transferieren zu können.", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                                return !rcBool;
                            }
                            // Drag data from this application at a supported version goes on to
                            // the next record.
                            break;

                        case RalneMexFileFid.FID_RALNEMEX_CODE_VERSION:
                            MVVersionNumber mvVersionNumberCodeReadIn = new();
                            if (!mvVersionNumberCodeReadIn.readFromFile(binReader))
                            {
                                MessageBox.Show("Fehler beim Auswerten der Daten! - Datenformat unbekannt!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                return !rcBool;
                            }
                            // The code version is read only to move past it. Its value is not
                            // checked.
                            break;

                        case RalneMexFileFid.FID_RALNEMEX_MODEL:
                            // The model reader fills the three counters, which later become the
                            // notes shown after the drop.
                            if (!mvModelReadIn.readFromFile(binReader, droppedObjectsCounter))
                            {
                                MessageBox.Show("Fehler beim Auswerten der Daten! - Datenformat unbekannt!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                return !rcBool;
                            }
                            break;

                        // Any other id ends the read, because the length of its data is unknown
                        // and the stream could not be followed further.
                        default:
                            MessageBox.Show("Fehler beim Auswerten der Daten!" + "\r\n" + "Unbekanntes Datenelement!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            return !rcBool;
                    }

                    fid = (RalneMexFileFid)binReader.ReadInt32();
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Datentransfer!");
            }
            finally
            {
                if (binReader != null)
                {
                    binReader.Close();
                }
                binReader = null;
            }

            return mvModelReadIn.hasDragAndDropData();
        }
        /// <summary>
        /// Reads the nested MCAnalysis records up to their FID_END. A -3 id is skipped without
        /// reading data after it, the code version is read only to move past it, and the model
        /// record fills mcModelReadIn. Any other id ends the read with false.
        /// </summary>
        private static bool dragAndDrop_MCAnaFileLoad(BinaryReader binReader, out MCAnalysis.MCAnaModel mcModelReadIn)
        {
            bool rcBool = true;

            mcModelReadIn = new();

            MCAnalysisFileFid fid = (MCAnalysisFileFid)binReader.ReadInt32();
            while (fid != MCAnalysisFileFid.FID_END)
            {
                switch (fid)
                {
                    case MCAnalysisFileFid.FID_MVCT_DRAGANDDROP_VERSION: break;
                    case MCAnalysisFileFid.FID_END: break;

                    case MCAnalysisFileFid.FID_MCANA_CODE_VERSION:
                        MCAnalysis.MCVersionNumber mcVersionNumberCodeReadIn = new();
                        if (!mcVersionNumberCodeReadIn.readFromFile(binReader))
                        {
                            MessageBox.Show("Fehler beim Auswerten der Daten aus MCAnalysis! - Datenformat unbekannt!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            return !rcBool;
                        }
                        break;

                    case MCAnalysisFileFid.FID_MCANA_ANALYSIS_MODEL:
                        if (!mcModelReadIn.readFromFile(binReader))
                        {
                            MessageBox.Show("Fehler beim Auswerten der Daten aus MCAnalysis! - Datenformat unbekannt!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            return !rcBool;
                        }
                        break;

                    default:
                        MessageBox.Show("Fehler beim Auswerten der Daten aus MCAnalysis!" + "\r\n" + "Unbekanntes Datenelement!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                        return !rcBool;
                }

                fid = (MCAnalysisFileFid)binReader.ReadInt32();
            }

            return mcModelReadIn.hasDragAndDropData();
        }
        /// <summary>
        /// The drag effect starts as None, so a drag is refused while a calculation runs or when
        /// dragOver throws.
        /// </summary>
        private void MVFormMain_DragOver(object? sender, DragEventArgs e)
        {
            try
            {
                e.Effect = DragDropEffects.None;
                if (questionForCancellation()) { return; }
                MVFormMain.dragOver(this, e);
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }

        /// <summary>
        /// Only the first dropped file is read. A successful read is merged into the current model,
        /// names are adjusted, and either all tabs are rebuilt or the current page is recalculated.
        /// Any notes from the read are shown last.
        /// </summary>
        private void MVFormMain_DragDrop(object? sender, DragEventArgs e)
        {
            try
            {
                var dataArray = (string[]?)e.Data?.GetData(DataFormats.FileDrop, true);

                if (dataArray != null && dataArray.Length > 0)
                {
                    if (dragAndDrop_FileLoad(dataArray[0], mvModel.mvGraphics, out MVModel mvModelReadIn, out int[] droppedObjectsCounter))
                    {
                        this.savedFlag = false;

                        // A dropped model with an additional function has a DGLADDFCT plot and a
                        // FUNCTION plot. The function takes the DGLADDFCT plot's name and the
                        // DGLADDFCT plot is removed. Find takes the first plot of each type.
                        if (mvModelReadIn.hasAddFct()) // adjust plot-names if hasAddFct

                        {
                            MVSinglePlot? fct = mvModelReadIn.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.DGLADDFCT);
                            MVSinglePlot? fctAdded = mvModelReadIn.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.FUNCTION);
                            if (fct != null && fctAdded != null)
                            {
                                // The index is read before the rename, and RemoveAt uses it to
                                // delete the DGLADDFCT entry itself.
                                int n = mvModelReadIn.mvSinglePlotList.IndexOf(fct);
                                fctAdded.name = fct.name; // use new name ...
                                mvModelReadIn.mvSinglePlotList.RemoveAt(n); // old one to be replaced with added function
                            }
                            else
                            {
                                throw new System.Exception("Interner Datenfehler! Es liegt nur eine RalneMex-Zusatzfunktion allein vor, - ohne Funktion!");
                            }
                        }

                        // true is passed as the last argument for drops, while Load passes the
                        // replaceElementsAtLoad option in its place.
                        mvModel.AddMergeAndCheckForDragAndDrop(mvModelReadIn, droppedObjectsCounter, true);
                        mvModel.adjustGraphicsPlotNames();
                        // The merge can leave the model without graphics, and every later step
                        // needs a current graphics.
                        if (mvModel.mvGraphicsList.Count == 0)
                        {
                            MessageBox.Show("Nach dem Drop-Vorgang liegt im Datenmodell keine Grafik mehr vor!" + "\r\n"
                                + "Es wird automatisch eine neue Grafik generiert!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            mvModel.initMVGraphics();
                        }

                        // Tabs are rebuilt only when the drop brought graphics and there is more
                        // than one page. Otherwise the current page is only recalculated.
                        if (mvModel.mvGraphicsList.Count > 1 && mvModelReadIn.hasGraphics())
                        {
                            tabControlMain.SelectedTab = tabControlBuildModelGraphics();
                        }
                        else
                        {
                            // Called directly, because no selection change happens that would
                            // raise the event.
                            tabControlMain_SelectedIndexChanged(null, null);
                        }

                        var infoStr = MVModel.getReadInfoStringAboutDroppedObjects(droppedObjectsCounter);
                        if (infoStr.Length > 0)
                        {
                            MessageBox.Show("Folgende Hinweise zum durchgeführten Drop-Vorgang:\r\n\n" + infoStr, "Hinweis!",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }
        #endregion

        #region Datei-MenuItem-Aktionen
        /// <summary>
        /// Replaces the model with a .ralnemex file after asking about unsaved changes. Records are
        /// read in turn: the file version is checked for application and age, the code version is
        /// read to move past it, and the model record becomes mvModel and sets fPath. Then the
        /// title, tabs and first page are refreshed, and the comment dialog and load notes are
        /// shown.
        /// </summary>
        private void FileOpenMenuItem_Click(object? sender, EventArgs e)
        {
            BinaryReader? binReader = null;

            try
            {
                if (questionForCancellation()) { return; }

                // Question ...
                if (!this.savedFlag)
                {
                    string titleStr = "Datei noch nicht gespeichert! Fortfahren?";

                    // Anything but Yes keeps the unsaved model.
                    if (MessageBox.Show(titleStr, "Backup", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return;
                }

                // Only if dialog has really returned
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    FileStream fs = new FileStream(openFileDialog1.FileName, FileMode.OpenOrCreate, FileAccess.Read);
                    binReader = new BinaryReader(fs);

                    // Local model definitions and read-in
                    MVModel mvModelReadIn = new();

                    // Local counter for objects read from file
                    int[] droppedObjectsCounter = new int[3];
                    for (int i = 0; i < droppedObjectsCounter.Length; i++) { droppedObjectsCounter[i] = 0; }

                    // if there is anything to read, do so ...
                    if (fs.Length > 0)
                    {
                        RalneMexFileFid fid = (RalneMexFileFid)binReader.ReadInt32();
                        while (fid != RalneMexFileFid.FID_END)
                        {
                            switch (fid)
                            {
                                case RalneMexFileFid.FID_END:
                                    break;


                                // The file-version record decides whether the rest of the file is
                                // read at all.
                                case RalneMexFileFid.FID_RALNEMEX_FILE_VERSION:
                                    MVVersionNumber mvVersionNumberReadIn = new();
                                    if (!mvVersionNumberReadIn.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    if (!mvVersionNumberReadIn.isThisApplication())
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei!" + "\r\n\r\n" + "Die Datei ist nicht für diese Anwendung!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    // A file whose version is above this program's file format is
                                    // refused. Older versions are read.
                                    if (MVVersionNumber.VersionCompare(mvVersionNumberReadIn, MVUpwardPortables.mvVersionNumber_currentFileFormat) > 0) // upwards compatible only!
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei!" + "\r\n\n" +
                                            "Das Dateiformat ist von einer neueren, höheren Version" + " und kann nicht eingelesen werden." +
                                            " Installieren Sie zuerst eine neuere Version von RalneMex, mindestens aber " + mvVersionNumberReadIn.getVersionString() + ", um diese Datei lesen zu können.", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                                        return;
                                    }
                                    break;

                                case RalneMexFileFid.FID_RALNEMEX_CODE_VERSION:
                                    MVVersionNumber mvVersionNumberCodeReadIn = new();
                                    if (!mvVersionNumberCodeReadIn.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    break;

                                case RalneMexFileFid.FID_RALNEMEX_MODEL:
                                    if (!mvModelReadIn.readFromFile(binReader, droppedObjectsCounter))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - unbekanntes Datenformat!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    // Assigned through the property, so the loaded model's options
                                    // become the main options.
                                    mvModel = mvModelReadIn;
                                    fPath = openFileDialog1.FileName;
                                    break;

                                default:
                                    MessageBox.Show("Fehler beim Lesen der Datei!" + "\r\n" + "Unbekanntes Datenelement!",
                                        "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                    return;
                            }
                            fid = (RalneMexFileFid)binReader.ReadInt32();
                        }
                        // Refreshes the title with the new fPath and no star.
                        this.savedFlag = true;
                        // A file without graphics still gets one page, because tabs and drawing
                        // need a current graphics.
                        if (mvModel.mvGraphicsList.Count == 0)
                        {
                            mvModel.initMVGraphics();
                        }
                        mvModel.adjustPlotsGraphicsNames();
                        tabControlBuildModelGraphics();
                        // Selecting index 0 raises no event when 0 was already selected. The
                        // direct call below makes sure the first page is drawn in every case.
                        this.tabControlMain.SelectedIndex = 0;
                        tabControlMain_SelectedIndexChanged(null, null);

                        var infoStr = MVModel.getReadInfoStringAboutDroppedObjects(droppedObjectsCounter);
                        if (mvModel.mvComment.openCommentDialogAtLoad || infoStr.Length > 0)
                        {
                            // The selection has just started a calculation. Waiting up to the
                            // timeout lets it finish before a modal dialog opens.
                            MCTask.waitForTask(calculationActionWorker_Task, Const_CalculationTaskWaitTimeout_ms);

                            if (mvModel.mvComment.openCommentDialogAtLoad)
                            {
                                // Posted instead of called, so the notes box below comes first and
                                // the comment dialog opens after this handler returns.
                                this.BeginInvoke(new MenuItem_Click_Delegate(FileCommentMenuItem_Click), sender, e);
                            }
                            if (infoStr.Length > 0)
                            {
                                MessageBox.Show("Folgende Hinweise zum durchgeführten Lesevorgang:\r\n\n" + infoStr, "Hinweis!",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Öffnen der Datei!");
            }
            finally
            {
                if (binReader != null)
                {
                    binReader.Close();
                }
                binReader = null;
            }
        }
        /// <summary>
        /// Shows the save dialog with the current path preset. On OK the new path is stored and
        /// FileSaveMenuItem_Click writes the file. On cancel, path and savedFlag stay as they were.
        /// </summary>
        private void FileSaveAsMenuItem_Click(object? sender, EventArgs e)
        {
            if (questionForCancellation()) { return; }

            saveFileDialog1.FileName = fPath;
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                fPath = saveFileDialog1.FileName;
                FileSaveMenuItem_Click(sender, e);
            }
            return;
        }
        /// <summary>
        /// After the user agrees to drop unsaved changes, the old model is cleared and a new one
        /// with one graphics page takes its place through the property. Tabs are rebuilt for it,
        /// and the path and title are reset.
        /// </summary>
        private void FileNewMenuItem_Click(object? sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) { return; }

                // Save question
                if (!this.savedFlag)
                {
                    string titleStr = "Datei noch nicht gespeichert! Fortfahren?";
                    if (MessageBox.Show(titleStr, "Backup", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return;
                }
                mvModel.Clear();

                mvModel = new();
                mvModel.initMVGraphics();
                tabControlMain.SelectedTab = tabControlBuildModelGraphics();

                // fPath is cleared before the flag is set, because the flag's setter writes the
                // title and must no longer add the old path.
                this.fPath = null;
                this.savedFlag = true;
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Anlegen eines neuen Modells!");
            }
        }

        /// <summary>
        /// Writes the stream that Open and Load read: -1 with the file-format version, -2 with the
        /// code version, 1 with the model, then 999. FileMode.Create truncates an existing file.
        /// Without a path it goes to Save As, which calls back here once a path is set.
        /// </summary>
        private void FileSaveMenuItem_Click(object? sender, EventArgs e)
        {
            System.IO.BinaryWriter? binWriter = null;

            try
            {
                if (questionForCancellation()) { return; }

                if (this.fPath != null)
                {
                    FileStream fs = new(fPath, FileMode.Create, FileAccess.Write);
                    binWriter = new BinaryWriter(fs);
                    {
                        // Write the name of this application, containing the version!
                        binWriter.Write((int)RalneMexFileFid.FID_RALNEMEX_FILE_VERSION);
                        MVUpwardPortables.mvVersionNumber_currentFileFormat.writeToFile(binWriter);
                        binWriter.Write((int)RalneMexFileFid.FID_RALNEMEX_CODE_VERSION);
                        MVUpwardPortables.mvVersionNumber_currentCode.writeToFile(binWriter);
                        binWriter.Write((int)RalneMexFileFid.FID_RALNEMEX_MODEL);
                        mvModel.writeToFile(binWriter);
                        binWriter.Write((int)RalneMexFileFid.FID_END);
                        binWriter.Flush();

                        // Set only after every record is written, so a failed write leaves the
                        // model marked unsaved.
                        this.savedFlag = true;
                    }
                }
                else
                {
                    FileSaveAsMenuItem_Click(sender, e);
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Speichern!");
            }
            finally
            {
                if (binWriter != null)
                {
                    binWriter.Close();
                }
                binWriter = null;
            }
        }

        /// <summary>
        /// After the unsaved-changes check the flag is set to true, so the FormClosing handler does
        /// not ask the same question again during Close.
        /// </summary>
        private void FileExitMenuItem_Click(object? sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) { return; }

                // Save question
                if (!this.savedFlag)
                {
                    string titleStr = "Datei noch nicht gespeichert! Fortfahren?";

                    if (MessageBox.Show(titleStr, "Backup", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return;
                }
                this.savedFlag = true;

                this.Close();
                Application.Exit();
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }

        /// <summary>
        /// Reads a .ralnemex file like Open, but merges it into the current model instead of
        /// replacing it. fPath is left as it is, the model is marked unsaved, and the
        /// replaceElementsAtLoad option decides what happens to elements that already exist.
        /// </summary>
        private void FileLoadMenuItem_Click(object? sender, EventArgs e)
        {
            BinaryReader? binReader = null;

            try
            {
                if (questionForCancellation()) { return; }

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    FileStream fs = new(openFileDialog1.FileName, FileMode.OpenOrCreate, FileAccess.Read);
                    binReader = new(fs);

                    // Local model definitions and read-in
                    MVModel mvModelReadIn = new();

                    // Local counter for objects read from file
                    int[] droppedObjectsCounter = new int[3];
                    for (int i = 0; i < droppedObjectsCounter.Length; i++) { droppedObjectsCounter[i] = 0; }


                    // if there is anything to read, do so ...
                    if (fs.Length > 0)
                    {
                        RalneMexFileFid fid = (RalneMexFileFid)binReader.ReadInt32();
                        while (fid != RalneMexFileFid.FID_END)
                        {
                            switch (fid)
                            {
                                case RalneMexFileFid.FID_END:
                                    break;

                                case RalneMexFileFid.FID_RALNEMEX_FILE_VERSION:
                                    MVVersionNumber mvVersionNumberReadIn = new();
                                    if (!mvVersionNumberReadIn.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    if (!mvVersionNumberReadIn.isThisApplication())
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei!" + "\r\n\r\n" + "Die Datei ist nicht für diese Anwendung!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    if (MVVersionNumber.VersionCompare(mvVersionNumberReadIn, MVUpwardPortables.mvVersionNumber_currentFileFormat) > 0) // upwards compatible only
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei!" + "\r\n\n" +
                                            "Das Dateiformat ist von einer neueren, höheren Version" + " und kann nicht eingelesen werden." +
                                            " Installieren Sie zuerst eine neuere Version von RalneMex, mindestens aber " + mvVersionNumberReadIn.getVersionString() + ", um diese Datei lesen zu können.", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                                        return;
                                    }
                                    break;

                                case RalneMexFileFid.FID_RALNEMEX_CODE_VERSION:
                                    MVVersionNumber mvVersionNumberCodeReadIn = new();
                                    if (!mvVersionNumberCodeReadIn.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    break;
#pragma warning disable CA1806

                                case RalneMexFileFid.FID_RALNEMEX_MODEL:
                                    if (!mvModelReadIn.readFromFile(binReader, droppedObjectsCounter))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - unbekanntes Datenformat!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    break;

                                default:
                                    MessageBox.Show("Fehler beim Lesen der Datei!" + "\r\n" + "Unbekanntes Datenelement!",
                                        "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                    return;
                            }
                            fid = (RalneMexFileFid)binReader.ReadInt32();
                        }
                        // The merge changes the model but not the file it came from, so the model
                        // must be saved again.
                        this.savedFlag = false;


                        // read OK, add to existing and be flushed all to the screen ...
                        mvModel.AddAndMerge(mvModelReadIn, droppedObjectsCounter, MVOptions.getMainOptionElement().replaceElementsAtLoad);
                        mvModel.adjustPlotsGraphicsNames();
                        // Rebuilding and selecting the last page starts a recalculation, which the
                        // wait below gives time to finish.
                        tabControlMain.SelectedTab = tabControlBuildModelGraphics();

                        var infoStr = MVModel.getReadInfoStringAboutDroppedObjects(droppedObjectsCounter);
                        // The comment flag is read from the loaded file's model, but the dialog
                        // posted below edits the comment of the merged current model.
                        if (mvModelReadIn.mvComment.openCommentDialogAtLoad || infoStr.Length > 0)
                        {
                            MCTask.waitForTask(calculationActionWorker_Task, Const_CalculationTaskWaitTimeout_ms);

                            if (mvModelReadIn.mvComment.openCommentDialogAtLoad)
                            {
                                this.BeginInvoke(new MenuItem_Click_Delegate(FileCommentMenuItem_Click), sender, e);
                            }
                            if (infoStr.Length > 0)
                            {
                                MessageBox.Show("Folgende Hinweise zum Ladevorgang:\r\n\n" + infoStr, "Hinweis!",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Laden zusätzlicher Daten!");
            }
            finally
            {
                if (binReader != null)
                {
                    binReader.Close();
                }
                binReader = null;
            }
        }

        /// <summary>
        /// Works in two phases. First the .mvs2 file is read into mvs2ModelToTransfer, with
        /// version-1 files read by their own model and converted. Then that model is transferred
        /// into the current model, a tab for the current graphics is added and the import notes are
        /// shown. A file without a model record transfers nothing.
        /// </summary>
        private void FileImportMVs2MenuItem_Click(object? sender, EventArgs e)
        {
            MVs2.MVModel? mvs2ModelToTransfer = null;

            // Try-catch for reading and stepwise-work
            BinaryReader? binReader = null;
            try
            {
                if (questionForCancellation()) { return; }

                if (openFileDialog2.ShowDialog() == DialogResult.OK)
                {
                    FileStream fs = new(openFileDialog2.FileName, FileMode.OpenOrCreate, FileAccess.Read);
                    binReader = new(fs);

                    // Local model definitions and read-in ...
                    MVs2.MVModel mvs2ModelReadIn = new();
                    MVs2_Version1.MVModel? mvs2_v1_ModelReadIn = null;

                    string msgStr;
                    // Two counters for reading the MVs2 file. The transfer below uses its own
                    // three counters.
                    int[] mvs2ModelObjectCounter = new int[2];
                    for (int i = 0; i < mvs2ModelObjectCounter.Length; i++) { mvs2ModelObjectCounter[i] = 0; }

                    // if there is anything to read, do so ...
                    if (fs.Length > 0)
                    {
                        MVs2FileFid fid = (MVs2FileFid)binReader.ReadInt32();
                        while (fid != MVs2FileFid.FID_END)
                        {
                            switch (fid)
                            {
                                case MVs2FileFid.FID_END:
                                    break;
#pragma warning disable CA1806

                                case MVs2FileFid.FID_MVS2_FILE_VERSION:
                                    MVs2.MVVersionNumber mvs2_mvVersionNumber = new();
                                    if (!mvs2_mvVersionNumber.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    if (!mvs2_mvVersionNumber.isThisApplication())
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei!\r\n\r\nDie Datei ist nicht für die Anwendung MVs2!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    if (MVs2.MVVersionNumber.VersionCompare(mvs2_mvVersionNumber, MVs2.MVUpwardPortables.mvVersionNumber_currentFileFormat) > 0) // upwards compatible only
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei!\r\n\n" +
                                            "Das Dateiformat ist von einer neueren, höheren Version" + " und kann nicht eingelesen werden." +
                                            " Installieren Sie zuerst eine neuere Version von RalneMex, mindestens aber eine, die die Version "
                                            + mvs2_mvVersionNumber.getVersionString() + " von MVs2 lesen kann.", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                                        return;
                                    }

                                    // Version 1 is read with its own model. FID_MVS2_MODEL then
                                    // converts it into mvs2ModelReadIn with the standard RalneMex
                                    // options.
                                    if (mvs2_mvVersionNumber.getMainVersionNr() == Const_MVs2Version1_MainVersionNr)
                                    {
                                        mvs2_v1_ModelReadIn = new();
                                    }
                                    break;

                                case MVs2FileFid.FID_MVS2_CODE_VERSION:
                                    MVs2.MVVersionNumber mvs2_mvVersionNumberCode = new();
                                    if (!mvs2_mvVersionNumberCode.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    break;

                                case MVs2FileFid.FID_MVS2_MODEL:
                                    // mvs2_v1_ModelReadIn is set only by the file-version record,
                                    // so a version-1 file is read by the old reader only when that
                                    // record comes before the model record.
                                    if (mvs2_v1_ModelReadIn != null)
                                    {
                                        if (!mvs2_v1_ModelReadIn.readFromFile(binReader))
                                        {
                                            MessageBox.Show("Fehler beim Lesen der Datei aus einer alten Version! - unbekanntes Datenformat!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                            return;
                                        }
                                        // Version-1 data is converted with the standard RalneMex
                                        // options. The transfer reports problems through its
                                        // return code and msgStr.
                                        bool withStdRalneMexOptions = true;
                                        ImportMVs21_TransferBridge.ImportMVs21Error rc;
                                        rc = MVs2.ImportMVs21_TransferBridge.transfer(mvs2ModelReadIn, mvs2_v1_ModelReadIn, withStdRalneMexOptions, mvs2ModelObjectCounter, out msgStr);
                                        if (rc != MVs2.ImportMVs21_TransferBridge.ImportMVs21Error.NO_ERROR)
                                        {
                                            MessageBox.Show("Fehler beim Lesen und Umwandeln der Datei aus einer alten Version!" + "\r\n\n" +
                                                "rc=\t[" + rc.ToString() + "]" + "\r\n" + "msg=\t[" + msgStr + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                            return;
                                        }
                                    }
                                    else if (!mvs2ModelReadIn.readFromFile(binReader, mvs2ModelObjectCounter))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - unbekanntes Datenformat!", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    // Set only after a model record was read and, for version 1,
                                    // converted, so the transfer phase runs only on complete data.
                                    mvs2ModelToTransfer = mvs2ModelReadIn;
                                    break;

                                default:
                                    MessageBox.Show("Fehler beim Lesen der Datei!" + "\r\n" + "Unbekanntes Datenelement!",
                                        "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                    return;
                            }
                            fid = (MVs2FileFid)binReader.ReadInt32();
                        }
                        this.Invalidate(true);
                    }
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Importieren der Datei!");
                // Returns before the transfer phase. finally still closes the reader.
                return;
            }
            finally
            {
                if (binReader != null)
                {
                    binReader.Close();
                }
                binReader = null;
            }
            // ### End of try-catch for reading and stepwise-work
            if (mvs2ModelToTransfer == null) { return; }

            // Local prepare transfer
            try
            {
                // The replaceElementsAtImport option decides whether imported elements replace
                // existing ones with the same identity or are kept beside them.
                bool replaceElementsAtImport = MVOptions.getMainOptionElement().replaceElementsAtImport;
                int[] transferedObjects = new int[3];

                // Init transferedObjects
                for (int i = 0; i < transferedObjects.Length; i++) { transferedObjects[i] = 0; }

                string msgStr;
                ImportMVs2_TransferBridge.ImportMVs2Error rc;
                rc = ImportMVs2_TransferBridge.transfer(mvModel, mvs2ModelToTransfer, replaceElementsAtImport, transferedObjects, out msgStr);
                if (rc == ImportMVs2_TransferBridge.ImportMVs2Error.NO_ERROR)
                {
                    // The import changed the model, so it is marked unsaved and names are aligned
                    // before a tab is built.
                    savedFlag = false;
                    mvModel.adjustPlotsGraphicsNames();

                    // Note: nearly like FileLoad_Click
                    this.tabBuildInProgress = true;
                    // Adds a page for mvModel.mvGraphics to the existing pages without rebuilding
                    // them. The flag keeps the handlers quiet while the page is added.
                    TabPage Tp = tabControlAddGraphicsPage(mvModel.mvGraphics);
                    this.tabBuildInProgress = false;
                    // Selecting the new page raises the selection handler, which starts the
                    // calculation that the wait below lets finish.
                    tabControlMain.SelectedTab = Tp;

                    msgStr = MVModel.getReadInfoStringAboutDroppedObjects(transferedObjects);
                    if (msgStr.Length > 0)
                    {
                        MessageBox.Show("Folgende Hinweise zum durchgeführten Import:\r\n\n" + msgStr, "Hinweis!",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    if (mvs2ModelToTransfer.mvComment.openCommentDialogAtLoad)
                    {
                        MCTask.waitForTask(calculationActionWorker_Task, Const_CalculationTaskWaitTimeout_ms);
                        this.BeginInvoke(new MenuItem_Click_Delegate(FileCommentMenuItem_Click), sender, e);
                    }
                }
                else if (msgStr.Length > 0)
                {
                    MessageBox.Show("Folgende Fehlermeldung beim Importieren der MVs2-Datei:\r\n\r\n" +
                        "[" + rc.ToString() + "]:\r\n" + msgStr, "Fehler!",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "Fehler bei der Datenübernahme!");
            }
        }

        /// <summary>
        /// Opens the comment dialog on the current model's comment. OK marks the model unsaved,
        /// because the comment is stored in the model file.
        /// </summary>
        private void FileCommentMenuItem_Click(object? sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) { return; }

                MVFormComment frmComment = new(this, mvModel.mvComment);
                if (frmComment.ShowDialog() == DialogResult.OK) { this.savedFlag = false; }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }
        #endregion

        #region Edit-MenuItem-Aktionen

        /// <summary>
        /// The export file is chosen before the calculation starts. Its name goes with the
        /// calculation object to EditExportEmfMenuItem_Click_Continued, which writes the file on
        /// the UI thread.
        /// </summary>
        private void EditExportEmfMenuItem_Click_Start(object? sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) { return; }

                MVCalculationObjPassed mvObj;

                if (saveFileDialog2.ShowDialog() == DialogResult.OK)
                {
                    // object-container for data caluclation
                    mvObj = new(mvModel, MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_EMFFILE);
                    mvObj.fileName = saveFileDialog2.FileName;

                    startCalculationActionWorkerTask(mvObj);
                }
            }
            catch (System.Exception exc)
            {
                dialogIsEnabled(true);
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Exportieren!");
            }
        }
        /// <summary>
        /// Runs on the UI thread after the calculation. Unless cancelled, it records the same
        /// drawing passes as the screen into an EMF+ dual metafile. The metafile is tied to the
        /// picture box's device context and framed in pixels by its client rectangle.
        /// pBoxMain_PaintOnClick_Continued then draws the same data on screen and frees it.
        /// </summary>
        private void EditExportEmfMenuItem_Click_Continued(MVCalculationObjPassed mvObj)
        {
            try
            {
                dialogIsEnabled(true);

                if (mvObj.rc != MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER)
                {
                    Graphics g = pBoxMain.CreateGraphics();

                    // https://learn.microsoft.com/en-us/dotnet/api/system.drawing.imaging.metafile.-ctor?view=dotnet-plat-ext-7.0#system-drawing-imaging-metafile-ctor(system-intptr-system-drawing-rectanglef-system-drawing-imaging-metafileframeunit-system-drawing-imaging-emftype-system-string)
                    IntPtr hdc = g.GetHdc();
                    Image? metafile = null;
                    Graphics? gm = null;
                    try
                    {
                        metafile = new Metafile(
                            mvObj.fileName,
                            hdc,
                            pBoxMain.ClientRectangle,
                            MetafileFrameUnit.Pixel,
                            EmfType.EmfPlusDual,
                            "MVGraphics_2.0");
                        // drawingSetup uses pBoxMain's size, so the exported picture has the same
                        // layout as the screen.
                        gm = Graphics.FromImage(metafile);
                        gm.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        gm.Clear(Color.White);
                        this.drawingSetup(gm);
                        this.drawCoordinateSystem(gm);
                        drawPlots(gm, mvObj.mvPlotList);
                        drawLegend(gm, mvObj.mvPlotList);
                    }
                    finally
                    {
                        // The recording graphics is disposed first so the metafile is complete.
                        // Then the device context is released and the metafile disposed, which
                        // finishes the file on disk.
                        gm?.Dispose();
                        g.ReleaseHdc(hdc);
                        g.Dispose();

                        metafile?.Dispose();
                    }
                }
                // Called after the export, because it frees the plot data that the metafile
                // drawing above still needed.
                pBoxMain_PaintOnClick_Continued(mvObj);
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Exportieren!");
                // The catch still has mvObj, so the worker's messages are shown after a drawing
                // error too.
                if (mvObj.excStr.Length > 0)
                {
                    MessageBox.Show(mvObj.excStr, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        /// <summary>
        /// Starts a calculation whose continuation puts the picture on the clipboard as an enhanced
        /// metafile.
        /// </summary>
        private void EditCopyEmfMenuItem_Click_Start(object? sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) { return; }

                var mvObj = new MVCalculationObjPassed(mvModel, MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_EMFCLIPBOARD);
                startCalculationActionWorkerTask(mvObj);
            }
            catch (System.Exception exc)
            {
                dialogIsEnabled(true);
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Kopieren!");
            }
        }
        /// <summary>
        /// Unless cancelled, it records the drawing into an in-memory metafile whose handle must
        /// pass the 32-bit check, places that handle on the clipboard with native calls and then
        /// redraws the screen through pBoxMain_PaintOnClick_Continued.
        /// </summary>
        private void EditCopyEmfMenuItem_Click_Continued(MVCalculationObjPassed mvObj)
        {
            try
            {
                dialogIsEnabled(true);

                if (mvObj.rc != MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER)
                {
                    // http://stackoverflow.com/questions/1108117/cant-add-vector-graphic-metafile-to-clipboard-through-net-c-sharp-clipboard
                    // http://stackoverflow.com/questions/1108117/cant-add-vector-graphic-metafile-to-clipboard-through-net-c-sharp-clipboard/1118282#1118282
                    // The clipboard owner handle is passed on as a 32-bit value. The form's own
                    // handle is tried first, then the picture box, the tab page and finally the
                    // tab control, each only if the one before fails
                    // isCompatible32BitClipboardHandle. The tab control handle is used without a
                    // further check.
                    uint newHandleForClipboard = (uint)this.Handle.ToInt32();
                    if (!NativeMethods.isCompatible32BitClipboardHandle(newHandleForClipboard))
                    {
                        newHandleForClipboard = (uint)pBoxMain.Handle.ToInt32();
                        if (!NativeMethods.isCompatible32BitClipboardHandle(newHandleForClipboard))
                        {
                            newHandleForClipboard = (uint)tabPageMain.Handle.ToInt32();
                            if (!NativeMethods.isCompatible32BitClipboardHandle(newHandleForClipboard))
                            {
                                newHandleForClipboard = (uint)tabControlMain.Handle.ToInt32();
                            }
                        }
                    }
                    uint enhMetafileHdl;
                    Metafile? metafile = null;

                    // Counts failed attempts. It is raised only after a handle fails the check.
                    int counter = 0;
                    // Each attempt draws a new metafile until its handle passes the check. With a
                    // limit of N, a pass on any attempt leaves the counter below N, and N failures
                    // leave it at N.
                    do
                    {
                        // The metafile from a failed attempt is disposed before the next one is
                        // created.
                        if (metafile != null) { metafile.Dispose(); }

                        Graphics g = pBoxMain.CreateGraphics();
                        IntPtr hdc = g.GetHdc();
                        metafile = new Metafile(hdc, EmfType.EmfPlusDual);

                        Graphics gm = Graphics.FromImage(metafile);
                        gm.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        gm.Clear(Color.White);

                        drawingSetup(gm);
                        drawCoordinateSystem(gm);
                        drawPlots(gm, mvObj.mvPlotList);
                        drawLegend(gm, mvObj.mvPlotList);

                        gm.Dispose();
                        g.ReleaseHdc(hdc);
                        g.Dispose();

                        // The handle is cast to uint because the clipboard calls here take 32-bit
                        // values.
                        enhMetafileHdl = (uint)metafile.GetHenhmetafile().ToInt32();
                    } while (!NativeMethods.isCompatible32BitClipboardHandle(enhMetafileHdl) && ++counter < NativeMethods.Const_MaxHandleAttempts);

                    // The counter below the limit means the loop ended on a handle that passed the
                    // check.
                    if (counter < NativeMethods.Const_MaxHandleAttempts)
                    {
                        NativeMethods.OpenClipboard(newHandleForClipboard);
                        NativeMethods.EmptyClipboard();
                        // The enhanced-metafile format id comes from DataFormats, so the clipboard
                        // data is marked as an enhanced metafile.
                        NativeMethods.SetClipboardData((uint)DataFormats.GetFormat(DataFormats.EnhancedMetafile).Id, enhMetafileHdl);
                        NativeMethods.CloseClipboard();
                    }
                    else
                    {
                        metafile.Dispose();
                        throw new System.Exception("\r\nDatenfehler beim Transfer in die Zwischenablage!\r\n" +
                                                   "Abhilfe schafft evtl. ein nochmaliger Kopier-Versuch!\r\n");
                    }
                    metafile.Dispose();
                }
                pBoxMain_PaintOnClick_Continued(mvObj);
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "Fehler beim Kopieren!");
                if (mvObj.excStr.Length > 0)
                {
                    MessageBox.Show(mvObj.excStr, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        #endregion

        #region Definitionen-MenuItem-Aktionen
        /// <summary>
        /// Edits the model's global constants together with the plots and scalars that use them. OK
        /// marks the model unsaved and invalidates the window, which repaints only the axes until
        /// the next calculation.
        /// </summary>
        private void DefConstantsMenuItem_Click(object? sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) { return; }

                MVFormConstantsGlobal frmConstants = new(this, mvModel, mvModel.mvSinglePlotList, mvModel.mcScalarList);
                if (frmConstants.ShowDialog() == DialogResult.OK)
                {
                    savedFlag = false;
                    this.Invalidate(true);
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }

        /// <summary>
        /// Picks the definition dialog from the menu item that sent the click. The context-menu
        /// plot overview leads to the same dialog as the main menu item. A sender that matches no
        /// item opens nothing.
        /// </summary>
        private void DefPlotMenuItem_Click(object? sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) { return; }

                // Nun alle falls-Abfragen
                Form? frmChild = null;

                if (sender == defFunctionsMenuItem) { frmChild = new MVFormFunction(this, mvModel, mvModel.mvSinglePlotList); }
                else if (sender == defParameterFctMenuItem) { frmChild = new MVFormParameterFunction(this, mvModel, mvModel.mvSinglePlotList); }
                else if (sender == defDatasetsMenuItem) { frmChild = new MVFormDataset(this, mvModel, mvModel.mvSinglePlotList); }
                else if (sender == defOrdinaryDgl1OrderMenuItem) { frmChild = new MVFormDgl1Gew(this, mvModel, mvModel.mvSinglePlotList); }
                else if (sender == defOrdinaryDgl2OrderMenuItem) { frmChild = new MVFormDgl2Gew(this, mvModel, mvModel.mvSinglePlotList); }
                else if (sender == defOrdinaryDglnOrderMenuItem) { frmChild = new MVFormDglNGew(this, mvModel, mvModel.mvSinglePlotList); }
                else if (sender == defOrdinaryDglSystemMenuItem) { frmChild = new MVFormDglSystemGew(this, mvModel, mvModel.mvSinglePlotList); }
                else if (sender == this.defPlotOverviewMenuItem || sender == this.contextMenuItemPlotOverview)
                    { frmChild = new MVFormPlotOverview(this, mvModel, mvModel.mvSinglePlotList); }

                if (frmChild != null && frmChild.ShowDialog() == DialogResult.OK)
                {
                    // MVModel-Pointer stays, adjust plot-names and possible new graphics lists append ...
                    mvModel.adjustGraphicsPlotNames();
                    savedFlag = false;

                    // updated now ...
                    this.Invalidate(true);
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }
        #endregion

        #region Berechnen-MenuItem-Aktionen
        /// <summary>
        /// Opens the data evaluation and export dialog on the model's plots. OK realigns the
        /// graphics' plot names, because the dialog can create plots.
        /// </summary>
        private void CalcDataAndExportMenuItem_Click(object? sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) { return; }

                // Local dialog calculation ...
                MVFormPlotDataAndExportTable frmPlotNewValueAndExport = new(this, mvModel, mvModel.mvSinglePlotList, null);
                if (frmPlotNewValueAndExport.ShowDialog() == DialogResult.OK)
                {
                    mvModel.adjustGraphicsPlotNames();
                    savedFlag = false;
                    this.Invalidate(true);
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }
        /// <summary>
        /// The calculator dialog changes nothing that is tracked here, so its result does not
        /// affect savedFlag.
        /// </summary>
        private void CalcCalculatorMenuItem_Click(object? sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) { return; }

                // dialog view ...
                MVFormCalculator frmCalculator = new(this, mvModel, mvModel.mcScalarList, mvModel.mvSinglePlotList);
                frmCalculator.ShowDialog();
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }
        #endregion

        #region Graphics-MenuItem-Aktionen
        /// <summary>
        /// One handler for the legend, appearance and coordinate-system dialogs from both the main
        /// menu and the context menu. The dialog is picked by sender, and OK marks the model
        /// unsaved.
        /// </summary>
        private void GraphicsSomeMenuItems_Click(object? sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) { return; }

                Form? frmChild = null;
                if (sender == graphicsLegendMenuItem || sender == this.contextMenuItemLegend)
                {
                    frmChild = new MVFormLegend(this, mvModel);
                }
                else if (sender == graphicsApperanceMenuItem || sender == this.contextMenuItemAppearance)
                {
                    frmChild = new MVFormAppearance(this, mvModel);
                }
                else if (sender == graphicsCosysMenuItem || sender == this.contextMenuItemCoordSys)
                {
                    frmChild = new MVFormCosys(this, mvModel);
                }

                if (frmChild != null && frmChild.ShowDialog() == DialogResult.OK)
                {
                    savedFlag = false;
                    this.Invalidate(true);
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }

        /// <summary>
        /// After graphics administration, the tabs are rebuilt and the page that was selected
        /// before is chosen again by name. If that page is gone, the last page is chosen. A model
        /// left without graphics gets a new one first.
        /// </summary>
        private void GraphicsManagementMenuItem_Click(object? sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) { return; }

                MVFormGraphicsAdmin frmGraphicsAdmin = new(this, mvModel);
                if (frmGraphicsAdmin.ShowDialog() == DialogResult.OK)
                {
                    // MVModel-Pointer stays, adjust plot-names and possible new graphics lists append ...
                    string selGraphName = mvModel.mvGraphics.name;
                    savedFlag = false;
                    mvModel.adjustPlotsGraphicsNames();
                    if (mvModel.mvGraphicsList.Count == 0)
                    {
                        mvModel.initMVGraphics();
                    }
                    TabPage Tp = tabControlBuildModelGraphics();

                    bool found = false;
                    foreach (TabPage page in tabControlMain.TabPages)
                    {
                        if (string.Compare(page.Text, selGraphName) == 0)
                        {
                            tabControlMain.SelectedTab = page;
                            found = true;
                            break;
                        }
                    }

                    if (!found) { tabControlMain.SelectedTab = Tp; }

                    // first called in above statement ...
                    if (tabControlMain.SelectedIndex == 0) { tabControlMain_SelectedIndexChanged(null, null); } // Otherwise not called ... draw new stuff ...
                }
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }
        #endregion

        /// <summary>
        /// Opens the compiled help file through Help.ShowHelp. It does not check for a running
        /// calculation first.
        /// </summary>
        private void HelpHelpMenuItem_Click(object? sende, EventArgs e)
        {
            try
            {
                Help.ShowHelp(this, "RalneMexHelp.chm");
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }
        /// <summary>
        /// Shows the About dialog as a modal window, and only when no calculation is running.
        /// </summary>
        private void HelpAboutMenuItem_Click(object? sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation()) { return; }

                MVFormAbout frmAbout = new();
                frmAbout.ShowDialog();
            }
            catch (System.Exception exc)
            {
                MVFormMain.showStdExceptionMessage(exc, "");
            }
        }

        /// <summary>
        /// Context-menu clicks go to the same handlers as the main menu. Those handlers tell the
        /// items apart by sender, which is why the sender is passed on unchanged.
        /// </summary>
        private void contextMenuItemMainWindow_Click(object? sender, EventArgs e)
        {
            if (sender == this.contextMenuItemPlotOverview) { DefPlotMenuItem_Click(sender, e); return; }
            if (sender == this.contextMenuItemAppearance) { GraphicsSomeMenuItems_Click(sender, e); return; }
            if (sender == this.contextMenuItemLegend) { GraphicsSomeMenuItems_Click(sender, e); return; }
            if (sender == this.contextMenuItemCoordSys) { GraphicsSomeMenuItems_Click(sender, e); return; }
            if (sender == this.contextMenuItemGraphicsAdmin) { GraphicsManagementMenuItem_Click(sender, e); }
        }

        #region Designer

        /// <summary>
        /// Container for components that need disposing, such as the context menu strip. Dispose
        /// releases it with the form.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileMenuItem;
        private ToolStripMenuItem newMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem openMenuItem;
        private ToolStripMenuItem loadMenuItem;
        private ToolStripMenuItem saveAsMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem helpMenuItem;
        private ToolStripMenuItem helpHelpMenuItem;
        private ToolStripMenuItem helpAboutMenuItem;
        private ToolStripMenuItem saveMenuItem;
        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;
        private ToolStripMenuItem editMenuItem;
        private ToolStripMenuItem editExportEmfMenuItem;
        private SaveFileDialog saveFileDialog2;
        private ToolStripMenuItem editCopyEmfMenuItem;
        private ToolStripMenuItem defMenuItem;
        private ToolStripMenuItem defConstantsMenuItem;
        private ToolStripMenuItem defOrdinaryDglMenuItem;
        private ToolStripMenuItem defOrdinaryDgl1OrderMenuItem;
        private ToolStripMenuItem defOrdinaryDgl2OrderMenuItem;
        private ToolStripMenuItem defOrdinaryDglnOrderMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem defPlotOverviewMenuItem;
        private ToolStripMenuItem calcMenuItem;
        private ToolStripMenuItem graphicsMenuItem;
        private ToolStripMenuItem graphicsManagementMenuItem;
        private ToolStripMenuItem calcDataAndExportMenuItem;
        private ToolStripMenuItem defFunctionsMenuItem;
        private ToolStripMenuItem defDatasetsMenuItem;
        private ToolStripMenuItem graphicsApperanceMenuItem;
        private ToolStripMenuItem graphicsLegendMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem calcCalculatorMenuItem;
        private ToolStripMenuItem graphicsCosysMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem importMVs2MenuItem;
        private OpenFileDialog openFileDialog2;
        private TabControl tabControlMain;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem defParameterFctMenuItem;
        private ToolStripMenuItem defOrdinaryDglSystemMenuItem;
        private ContextMenuStrip contextMenuStripMainWindow;
        private ToolStripMenuItem contextMenuItemPlotOverview;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem contextMenuItemCoordSys;
        private ToolStripMenuItem contextMenuItemGraphicsAdmin;
        private ToolStripMenuItem contextMenuItemAppearance;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem contextMenuItemLegend;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem commentMenuItem;

        /// <summary>
        /// Disposes the designer's components before the base form releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, file dialogs, tab control and context menu, and connects every Click,
        /// selection, load, closing and drag event to the handlers above. AllowDrop must stay true,
        /// or DragOver and DragDrop are never raised. The two designer tab pages are removed by the
        /// first tabControlBuildModelGraphics call.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.fileMenuItem = new ToolStripMenuItem();
            this.newMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.openMenuItem = new ToolStripMenuItem();
            this.loadMenuItem = new ToolStripMenuItem();
            this.saveMenuItem = new ToolStripMenuItem();
            this.saveAsMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.importMVs2MenuItem = new ToolStripMenuItem();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.commentMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.exitMenuItem = new ToolStripMenuItem();
            this.editMenuItem = new ToolStripMenuItem();
            this.editExportEmfMenuItem = new ToolStripMenuItem();
            this.editCopyEmfMenuItem = new ToolStripMenuItem();
            this.defMenuItem = new ToolStripMenuItem();
            this.defConstantsMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator8 = new ToolStripSeparator();
            this.defFunctionsMenuItem = new ToolStripMenuItem();
            this.defParameterFctMenuItem = new ToolStripMenuItem();
            this.defDatasetsMenuItem = new ToolStripMenuItem();
            this.defOrdinaryDglMenuItem = new ToolStripMenuItem();
            this.defOrdinaryDgl1OrderMenuItem = new ToolStripMenuItem();
            this.defOrdinaryDgl2OrderMenuItem = new ToolStripMenuItem();
            this.defOrdinaryDglnOrderMenuItem = new ToolStripMenuItem();
            this.defOrdinaryDglSystemMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.defPlotOverviewMenuItem = new ToolStripMenuItem();
            this.calcMenuItem = new ToolStripMenuItem();
            this.calcDataAndExportMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.calcCalculatorMenuItem = new ToolStripMenuItem();
            this.graphicsMenuItem = new ToolStripMenuItem();
            this.graphicsApperanceMenuItem = new ToolStripMenuItem();
            this.graphicsLegendMenuItem = new ToolStripMenuItem();
            this.graphicsCosysMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.graphicsManagementMenuItem = new ToolStripMenuItem();
            this.helpMenuItem = new ToolStripMenuItem();
            this.helpHelpMenuItem = new ToolStripMenuItem();
            this.helpAboutMenuItem = new ToolStripMenuItem();
            this.openFileDialog1 = new OpenFileDialog();
            this.saveFileDialog1 = new SaveFileDialog();
            this.saveFileDialog2 = new SaveFileDialog();
            this.openFileDialog2 = new OpenFileDialog();
            this.tabControlMain = new TabControl();
            this.tabPage3 = new TabPage();
            this.tabPage4 = new TabPage();
            this.contextMenuStripMainWindow = new ContextMenuStrip(this.components);
            this.contextMenuItemPlotOverview = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.contextMenuItemAppearance = new ToolStripMenuItem();
            this.contextMenuItemLegend = new ToolStripMenuItem();
            this.contextMenuItemCoordSys = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.contextMenuItemGraphicsAdmin = new ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.tabControlMain.SuspendLayout();
            this.contextMenuStripMainWindow.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.fileMenuItem,
                this.editMenuItem,
                this.defMenuItem,
                this.calcMenuItem,
                this.graphicsMenuItem,
                this.helpMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(1080, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.newMenuItem,
                this.toolStripMenuItem1,
                this.openMenuItem,
                this.loadMenuItem,
                this.saveMenuItem,
                this.saveAsMenuItem,
                this.toolStripSeparator1,
                this.importMVs2MenuItem,
                this.toolStripSeparator5,
                this.commentMenuItem,
                this.toolStripMenuItem2,
                this.exitMenuItem});
            this.fileMenuItem.Name = "fileMenuItem";
            this.fileMenuItem.Size = new Size(46, 20);
            this.fileMenuItem.Text = "Datei";
            // 
            // newMenuItem
            // 
            this.newMenuItem.Name = "newMenuItem";
            this.newMenuItem.ShortcutKeys = Keys.Control | Keys.N;
            this.newMenuItem.Size = new Size(220, 22);
            this.newMenuItem.Text = "Neu";
            this.newMenuItem.Click += new EventHandler(this.FileNewMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(217, 6);
            // 
            // openMenuItem
            // 
            this.openMenuItem.Name = "openMenuItem";
            this.openMenuItem.ShortcutKeys = Keys.Control | Keys.O;
            this.openMenuItem.Size = new Size(220, 22);
            this.openMenuItem.Text = "Öffnen...";
            this.openMenuItem.Click += new EventHandler(this.FileOpenMenuItem_Click);
            // 
            // loadMenuItem
            // 
            this.loadMenuItem.Name = "loadMenuItem";
            this.loadMenuItem.Size = new Size(220, 22);
            this.loadMenuItem.Text = "Laden...";
            this.loadMenuItem.Click += new EventHandler(this.FileLoadMenuItem_Click);
            // 
            // saveMenuItem
            // 
            this.saveMenuItem.Name = "saveMenuItem";
            this.saveMenuItem.ShortcutKeys = Keys.Control | Keys.S;
            this.saveMenuItem.Size = new Size(220, 22);
            this.saveMenuItem.Text = "Speichern";
            this.saveMenuItem.Click += new EventHandler(this.FileSaveMenuItem_Click);
            // 
            // saveAsMenuItem
            // 
            this.saveAsMenuItem.Name = "saveAsMenuItem";
            this.saveAsMenuItem.Size = new Size(220, 22);
            this.saveAsMenuItem.Text = "Speichern unter...";
            this.saveAsMenuItem.Click += new EventHandler(this.FileSaveAsMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(217, 6);
            // 
            // importMVs2MenuItem
            // 
            this.importMVs2MenuItem.Name = "importMVs2MenuItem";
            this.importMVs2MenuItem.Size = new Size(220, 22);
            this.importMVs2MenuItem.Text = "Import *.mvs2-Datei...";
            this.importMVs2MenuItem.Click += new EventHandler(this.FileImportMVs2MenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new Size(217, 6);
            // 
            // commentMenuItem
            // 
            this.commentMenuItem.Name = "commentMenuItem";
            this.commentMenuItem.Size = new Size(220, 22);
            this.commentMenuItem.Text = "Kommentare und Notizen...";
            this.commentMenuItem.Click += new EventHandler(this.FileCommentMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new Size(217, 6);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.ShortcutKeys = Keys.Alt | Keys.F4;
            this.exitMenuItem.Size = new Size(220, 22);
            this.exitMenuItem.Text = "Beenden";
            this.exitMenuItem.Click += new EventHandler(this.FileExitMenuItem_Click);
            // 
            // editMenuItem
            // 
            this.editMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.editExportEmfMenuItem,
                this.editCopyEmfMenuItem});
            this.editMenuItem.Name = "editMenuItem";
            this.editMenuItem.Size = new Size(75, 20);
            this.editMenuItem.Text = "Bearbeiten";
            // 
            // editExportEmfMenuItem
            // 
            this.editExportEmfMenuItem.Name = "editExportEmfMenuItem";
            this.editExportEmfMenuItem.ShortcutKeys = Keys.Control | Keys.E;
            this.editExportEmfMenuItem.Size = new Size(165, 22);
            this.editExportEmfMenuItem.Text = "Export...";
            this.editExportEmfMenuItem.Click += new EventHandler(this.EditExportEmfMenuItem_Click_Start);
            // 
            // editCopyEmfMenuItem
            // 
            this.editCopyEmfMenuItem.Name = "editCopyEmfMenuItem";
            this.editCopyEmfMenuItem.ShortcutKeys = Keys.Control | Keys.C;
            this.editCopyEmfMenuItem.Size = new Size(165, 22);
            this.editCopyEmfMenuItem.Text = "Kopieren";
            this.editCopyEmfMenuItem.Click += new EventHandler(this.EditCopyEmfMenuItem_Click_Start);
            // 
            // defMenuItem
            // 
            this.defMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.defConstantsMenuItem,
                this.toolStripSeparator8,
                this.defFunctionsMenuItem,
                this.defParameterFctMenuItem,
                this.defDatasetsMenuItem,
                this.defOrdinaryDglMenuItem,
                this.toolStripSeparator3,
                this.defPlotOverviewMenuItem});
            this.defMenuItem.Name = "defMenuItem";
            this.defMenuItem.Size = new Size(84, 20);
            this.defMenuItem.Text = "Definitionen";
            // 
            // defConstantsMenuItem
            // 
            this.defConstantsMenuItem.Name = "defConstantsMenuItem";
            this.defConstantsMenuItem.Size = new Size(195, 22);
            this.defConstantsMenuItem.Text = "Konstanten...";
            this.defConstantsMenuItem.Click += new EventHandler(this.DefConstantsMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new Size(192, 6);
            // 
            // defFunctionsMenuItem
            // 
            this.defFunctionsMenuItem.Name = "defFunctionsMenuItem";
            this.defFunctionsMenuItem.Size = new Size(195, 22);
            this.defFunctionsMenuItem.Text = "Funktionen...";
            this.defFunctionsMenuItem.Click += new EventHandler(this.DefPlotMenuItem_Click);
            // 
            // defParameterFctMenuItem
            // 
            this.defParameterFctMenuItem.Name = "defParameterFctMenuItem";
            this.defParameterFctMenuItem.Size = new Size(195, 22);
            this.defParameterFctMenuItem.Text = "Parameterfunktionen...";
            this.defParameterFctMenuItem.Click += new EventHandler(this.DefPlotMenuItem_Click);
            // 
            // defDatasetsMenuItem
            // 
            this.defDatasetsMenuItem.Name = "defDatasetsMenuItem";
            this.defDatasetsMenuItem.Size = new Size(195, 22);
            this.defDatasetsMenuItem.Text = "Datenreihen...";
            this.defDatasetsMenuItem.Click += new EventHandler(this.DefPlotMenuItem_Click);
            // 
            // defOrdinaryDglMenuItem
            // 
            this.defOrdinaryDglMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.defOrdinaryDgl1OrderMenuItem,
                this.defOrdinaryDgl2OrderMenuItem,
                this.defOrdinaryDglnOrderMenuItem,
                this.defOrdinaryDglSystemMenuItem});
            this.defOrdinaryDglMenuItem.Name = "defOrdinaryDglMenuItem";
            this.defOrdinaryDglMenuItem.Size = new Size(195, 22);
            this.defOrdinaryDglMenuItem.Text = "gewöhnliche Dgl.'s";
            // 
            // defOrdinaryDgl1OrderMenuItem
            // 
            this.defOrdinaryDgl1OrderMenuItem.Name = "defOrdinaryDgl1OrderMenuItem";
            this.defOrdinaryDgl1OrderMenuItem.Size = new Size(201, 22);
            this.defOrdinaryDgl1OrderMenuItem.Text = "1. Ordnung...";
            this.defOrdinaryDgl1OrderMenuItem.Click += new EventHandler(this.DefPlotMenuItem_Click);
            // 
            // defOrdinaryDgl2OrderMenuItem
            // 
            this.defOrdinaryDgl2OrderMenuItem.Name = "defOrdinaryDgl2OrderMenuItem";
            this.defOrdinaryDgl2OrderMenuItem.Size = new Size(201, 22);
            this.defOrdinaryDgl2OrderMenuItem.Text = "2. Ordnung...";
            this.defOrdinaryDgl2OrderMenuItem.Click += new EventHandler(this.DefPlotMenuItem_Click);
            // 
            // defOrdinaryDglnOrderMenuItem
            // 
            this.defOrdinaryDglnOrderMenuItem.Name = "defOrdinaryDglnOrderMenuItem";
            this.defOrdinaryDglnOrderMenuItem.Size = new Size(201, 22);
            this.defOrdinaryDglnOrderMenuItem.Text = "n-ter Ordnung...";
            this.defOrdinaryDglnOrderMenuItem.Click += new EventHandler(this.DefPlotMenuItem_Click);
            // 
            // defOrdinaryDglSystemMenuItem
            // 
            this.defOrdinaryDglSystemMenuItem.Name = "defOrdinaryDglSystemMenuItem";
            this.defOrdinaryDglSystemMenuItem.Size = new Size(201, 22);
            this.defOrdinaryDglSystemMenuItem.Text = "System n-ter Ordnung...";
            this.defOrdinaryDglSystemMenuItem.Click += new EventHandler(this.DefPlotMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(192, 6);
            // 
            // defPlotOverviewMenuItem
            // 
            this.defPlotOverviewMenuItem.Name = "defPlotOverviewMenuItem";
            this.defPlotOverviewMenuItem.Size = new Size(195, 22);
            this.defPlotOverviewMenuItem.Text = "Plot-Übersicht...";
            this.defPlotOverviewMenuItem.Click += new EventHandler(this.DefPlotMenuItem_Click);
            // 
            // calcMenuItem
            // 
            this.calcMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.calcDataAndExportMenuItem,
                this.toolStripSeparator7,
                this.calcCalculatorMenuItem});
            this.calcMenuItem.Name = "calcMenuItem";
            this.calcMenuItem.Size = new Size(96, 20);
            this.calcMenuItem.Text = "Berechnungen";
            // 
            // calcDataAndExportMenuItem
            // 
            this.calcDataAndExportMenuItem.Name = "calcDataAndExportMenuItem";
            this.calcDataAndExportMenuItem.Size = new Size(241, 22);
            this.calcDataAndExportMenuItem.Text = "Datenauswertung und -Export...";
            this.calcDataAndExportMenuItem.Click += new EventHandler(this.CalcDataAndExportMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new Size(238, 6);
            // 
            // calcCalculatorMenuItem
            // 
            this.calcCalculatorMenuItem.Name = "calcCalculatorMenuItem";
            this.calcCalculatorMenuItem.Size = new Size(241, 22);
            this.calcCalculatorMenuItem.Text = "Online-Rechner...";
            this.calcCalculatorMenuItem.Click += new EventHandler(this.CalcCalculatorMenuItem_Click);
            // 
            // graphicsMenuItem
            // 
            this.graphicsMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.graphicsApperanceMenuItem,
                this.graphicsLegendMenuItem,
                this.graphicsCosysMenuItem,
                this.toolStripSeparator6,
                this.graphicsManagementMenuItem});
            this.graphicsMenuItem.Name = "graphicsMenuItem";
            this.graphicsMenuItem.Size = new Size(50, 20);
            this.graphicsMenuItem.Text = "Grafik";
            // 
            // graphicsApperanceMenuItem
            // 
            this.graphicsApperanceMenuItem.Name = "graphicsApperanceMenuItem";
            this.graphicsApperanceMenuItem.Size = new Size(209, 22);
            this.graphicsApperanceMenuItem.Text = "Zeichenstile...";
            this.graphicsApperanceMenuItem.Click += new EventHandler(this.GraphicsSomeMenuItems_Click);
            // 
            // graphicsLegendMenuItem
            // 
            this.graphicsLegendMenuItem.Name = "graphicsLegendMenuItem";
            this.graphicsLegendMenuItem.Size = new Size(209, 22);
            this.graphicsLegendMenuItem.Text = "Legende...";
            this.graphicsLegendMenuItem.Click += new EventHandler(this.GraphicsSomeMenuItems_Click);
            // 
            // graphicsCosysMenuItem
            // 
            this.graphicsCosysMenuItem.Name = "graphicsCosysMenuItem";
            this.graphicsCosysMenuItem.Size = new Size(209, 22);
            this.graphicsCosysMenuItem.Text = "Koordinatensystem...";
            this.graphicsCosysMenuItem.Click += new EventHandler(this.GraphicsSomeMenuItems_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new Size(206, 6);
            // 
            // graphicsManagementMenuItem
            // 
            this.graphicsManagementMenuItem.Name = "graphicsManagementMenuItem";
            this.graphicsManagementMenuItem.Size = new Size(209, 22);
            this.graphicsManagementMenuItem.Text = "Grafikseiten-Verwaltung...";
            this.graphicsManagementMenuItem.Click += new EventHandler(this.GraphicsManagementMenuItem_Click);
            // 
            // helpMenuItem
            // 
            this.helpMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.helpHelpMenuItem,
                this.helpAboutMenuItem});
            this.helpMenuItem.Name = "helpMenuItem";
            this.helpMenuItem.Size = new Size(44, 20);
            this.helpMenuItem.Text = "Hilfe";
            // 
            // helpHelpMenuItem
            // 
            this.helpHelpMenuItem.Name = "helpHelpMenuItem";
            this.helpHelpMenuItem.ShortcutKeys = Keys.F1;
            this.helpHelpMenuItem.Size = new Size(127, 22);
            this.helpHelpMenuItem.Text = "Hilfe...";
            this.helpHelpMenuItem.Click += new EventHandler(this.HelpHelpMenuItem_Click);
            // 
            // helpAboutMenuItem
            // 
            this.helpAboutMenuItem.Name = "helpAboutMenuItem";
            this.helpAboutMenuItem.Size = new Size(127, 22);
            this.helpAboutMenuItem.Text = "Über...";
            this.helpAboutMenuItem.Click += new EventHandler(this.HelpAboutMenuItem_Click);
            // 
            // tabControlMain
            // 
            this.tabControlMain.Controls.Add(this.tabPage3);
            this.tabControlMain.Controls.Add(this.tabPage4);
            this.tabControlMain.Dock = DockStyle.Fill;
            this.tabControlMain.Location = new Point(0, 24);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.Padding = new Point(24, 3);
            this.tabControlMain.RightToLeft = RightToLeft.No;
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new Size(1080, 557);
            this.tabControlMain.TabIndex = 1;
            this.tabControlMain.SelectedIndexChanged += new EventHandler(this.tabControlMain_SelectedIndexChanged);
            // 
            // tabPage3
            // 
            this.tabPage3.Location = new Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new Padding(3);
            this.tabPage3.Size = new Size(1072, 531);
            this.tabPage3.TabIndex = 0;
            this.tabPage3.Text = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabPage4
            // 
            this.tabPage4.Location = new Point(4, 24);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new Padding(3);
            this.tabPage4.Size = new Size(1072, 532);
            this.tabPage4.TabIndex = 1;
            this.tabPage4.Text = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // contextMenuStripMainWindow
            // 
            this.contextMenuStripMainWindow.Items.AddRange(new ToolStripItem[] {
                this.contextMenuItemPlotOverview,
                this.toolStripSeparator2,
                this.contextMenuItemAppearance,
                this.contextMenuItemLegend,
                this.contextMenuItemCoordSys,
                this.toolStripSeparator4,
                this.contextMenuItemGraphicsAdmin});
            this.contextMenuStripMainWindow.Name = "contextMenuStrip";
            this.contextMenuStripMainWindow.Size = new Size(210, 126);
            // 
            // contextMenuItemPlotOverview
            // 
            this.contextMenuItemPlotOverview.Name = "contextMenuItemPlotOverview";
            this.contextMenuItemPlotOverview.Size = new Size(209, 22);
            this.contextMenuItemPlotOverview.Text = "Plot-Übersicht...";
            this.contextMenuItemPlotOverview.Click += new EventHandler(this.contextMenuItemMainWindow_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(206, 6);
            // 
            // contextMenuItemAppearance
            // 
            this.contextMenuItemAppearance.Name = "contextMenuItemAppearance";
            this.contextMenuItemAppearance.Size = new Size(209, 22);
            this.contextMenuItemAppearance.Text = "Zeichenstile...";
            this.contextMenuItemAppearance.Click += new EventHandler(this.contextMenuItemMainWindow_Click);
            // 
            // contextMenuItemLegend
            // 
            this.contextMenuItemLegend.Name = "contextMenuItemLegend";
            this.contextMenuItemLegend.Size = new Size(209, 22);
            this.contextMenuItemLegend.Text = "Legende...";
            this.contextMenuItemLegend.Click += new EventHandler(this.contextMenuItemMainWindow_Click);
            // 
            // contextMenuItemCoordSys
            // 
            this.contextMenuItemCoordSys.Name = "contextMenuItemCoordSys";
            this.contextMenuItemCoordSys.Size = new Size(209, 22);
            this.contextMenuItemCoordSys.Text = "Koordinatensystem...";
            this.contextMenuItemCoordSys.Click += new EventHandler(this.contextMenuItemMainWindow_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(206, 6);
            // 
            // contextMenuItemGraphicsAdmin
            // 
            this.contextMenuItemGraphicsAdmin.Name = "contextMenuItemGraphicsAdmin";
            this.contextMenuItemGraphicsAdmin.Size = new Size(209, 22);
            this.contextMenuItemGraphicsAdmin.Text = "Grafikseiten-Verwaltung...";
            this.contextMenuItemGraphicsAdmin.Click += new EventHandler(this.contextMenuItemMainWindow_Click);
            // 
            // MVFormMain
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1080, 581);
            this.Controls.Add(this.tabControlMain);
            this.Controls.Add(this.menuStrip1);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new Size(350, 250);
            this.Name = "MVFormMain";
            this.Text = "RalneMex Start";
            this.FormClosing += new FormClosingEventHandler(this.MVMainForm_FormClosing);
            this.Load += new EventHandler(this.MVMainForm_Load);
            this.DragDrop += new DragEventHandler(this.MVFormMain_DragDrop);
            this.DragOver += new DragEventHandler(this.MVFormMain_DragOver);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabControlMain.ResumeLayout(false);
            this.contextMenuStripMainWindow.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
#nullable disable
