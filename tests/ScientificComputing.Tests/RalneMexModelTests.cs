/*
 * Checks how RalneMex models are saved, read back and merged, how .mvs2 files are imported, and
 * how functions and constants pass to and from MCAnalysis. Models are built in memory and then
 * sent through MVFormMain's own menu and drop handlers. Private fields, properties and handlers
 * are reached by reflection, and a DialogDriver answers the modal dialogs those handlers open so
 * that each test runs unattended. The .mvs2 and MCAnalysis streams are written by hand as tagged
 * blocks with 999 as the end marker. A few tests call model, parser and bridge methods directly to
 * pin down the rules the handlers rely on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MCAnalysis;
using MVc2;
using RalneMex;
using Xunit;

namespace ScientificComputing.Tests
{
    /// <summary>
    /// RalneMex's model, .ralnemex files, the .mvs2 import and the exchange with MCAnalysis, driven
    /// through the forms' own handlers.
    /// </summary>
    public class RalneMexModelTests : IDisposable
    {
        /// <summary>
        /// Covers private and public, instance and static members, so one flag set finds handlers,
        /// fields and the static save method.
        /// </summary>
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own directory; the
        /// "N" format gives 32 hex digits without dashes.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ralnemex_tests_" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// Recursive delete removes every file the test wrote, including the temp files used for
        /// drag and drop.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// GetField with these flags does not return private fields declared in a base class, so
        /// the loop climbs BaseType until some type declares the name. If no type does, t becomes
        /// null and the next GetField call throws.
        /// </summary>
        private static T field<T>(object o, string name)
        {
            Type t = o.GetType();
            while (t.GetField(name, Any) == null) { t = t.BaseType; }
            return (T)t.GetField(name, Any).GetValue(o);
        }
        /// <summary>
        /// Looks the method up on the runtime type. Event handlers are passed a sender and
        /// EventArgs in args.
        /// </summary>
        private static object call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Any).Invoke(o, args);
        /// <summary>
        /// mvModel is a property, not a field, so it is read through GetProperty; setModel lets a
        /// test put a prepared model into a fresh form before running a handler.
        /// </summary>
        private static MVModel modelOf(MVFormMain f) => (MVModel)typeof(MVFormMain).GetProperty("mvModel", Any).GetValue(f);
        private static void setModel(MVFormMain f, MVModel m) => typeof(MVFormMain).GetProperty("mvModel", Any).SetValue(f, m);

        /// <summary>
        /// Answers the modal dialogs a handler opens the way a user would: the file dialog gets the
        /// path and "Öffnen", a message box is answered with 'answer' and its text kept. Mono's
        /// dialogs are forms, so a timer running in their message loop reaches them.
        /// </summary>
        private sealed class DialogDriver : IDisposable
        {
            /// <summary>
            /// Message box texts in the order they were seen; tests index into it, so the order of
            /// the handler's boxes matters.
            /// </summary>
            public readonly List<string> messages = new List<string>();
            /// <summary>
            /// Public and mutable so a test can change the answer between two handler calls, as the
            /// rename test does.
            /// </summary>
            public DialogResult answer = DialogResult.OK;
            /// <summary>
            /// This is the Windows Forms timer, so its ticks run on the UI thread and keep firing
            /// inside a modal dialog's loop; 20 ms is the polling interval.
            /// </summary>
            private readonly Timer timer = new Timer { Interval = 20 };
            /// <summary>
            /// Set to null after the first fill, so the file dialog is answered once and later
            /// ticks only look for message boxes.
            /// </summary>
            private FileDialog fileDialog;
            private readonly string path;

            /// <summary>
            /// The timer starts here, so the driver must exist before the handler that opens a
            /// dialog is called; with no file dialog it only handles message boxes.
            /// </summary>
            public DialogDriver(FileDialog fileDialog = null, string path = null)
            {
                this.fileDialog = fileDialog;
                this.path = path;
                timer.Tick += tick;
                timer.Start();
            }

            /// <summary>
            /// Runs on every tick. While the file dialog's form is visible, it writes the path into
            /// the name box and clicks the open/save button. It then closes each open form that
            /// carries a msgbox_text field and records its text.
            /// </summary>
            private void tick(object sender, EventArgs e)
            {
                Form dialogForm = fileDialog == null ? null : field<Form>(fileDialog, "form");
                if (dialogForm != null && dialogForm.Visible)
                {
                    field<ComboBox>(fileDialog, "fileNameComboBox").Text = path;
                    field<Button>(fileDialog, "openSaveButton").PerformClick();
                    fileDialog = null;
                }
                // The list is copied first because closing forms changes Application.OpenForms
                // while it is being walked.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    FieldInfo text = f.GetType().GetField("msgbox_text", Any);
                    // Forms owned by another thread are skipped, since their properties must not
                    // be touched from this one.
                    if (text != null && !f.InvokeRequired)
                    {
                        messages.Add((string)text.GetValue(f));
                        // Setting DialogResult on a modal form ends its ShowDialog and returns
                        // this value to the handler.
                        f.DialogResult = answer;
                    }
                }
            }

            /// <summary>
            /// Stops the timer; messages can still be read after disposal.
            /// </summary>
            public void Dispose() { timer.Dispose(); }
        }

        /// <summary>
        /// Builds a function plot over variable x from -1 to 1 in 10 steps, listed on the given
        /// page names.
        /// </summary>
        private static MVFctDefinition function(string name, string fctStr, params string[] pages)
        {
            MVFctDefinition f = new MVFctDefinition { name = name, variable = "x", xmin = -1, xmax = 1, steps = 10 };
            f.mcFct.fctStr = fctStr;
            f.mvGraphicNamesList = pages.ToList();
            return f;
        }

        /// <summary>
        /// The tests expect the result to have one page, named "Grafik_1", which is also the
        /// current page.
        /// </summary>
        private static MVModel modelWithOnePage()
        {
            MVModel m = new MVModel();
            m.initMVGraphics();
            return m;
        }

        /// <summary>
        /// Setting fPath lets the save handler write to that path without a file dialog, which is
        /// why the driver gets none. An empty message list is taken as a silent, successful save.
        /// </summary>
        private string saveThroughMainForm(MVModel m, string fileName)
        {
            string path = Path.Combine(dir, fileName);
            MVFormMain form = new MVFormMain();
            setModel(form, m);
            typeof(MVFormMain).GetField("fPath", Any).SetValue(form, path);
            DialogDriver driver = new DialogDriver();
            using (driver) { call(form, "FileSaveMenuItem_Click", null, EventArgs.Empty); }
            Assert.Empty(driver.messages);
            return path;
        }

        /// <summary>
        /// Gives the form's named dialog the path, runs the handler, and returns the driver so the
        /// caller can inspect the message boxes.
        /// </summary>
        private static DialogDriver runWithFile(MVFormMain form, string dialogName, string handler, string path)
        {
            DialogDriver driver = new DialogDriver(field<OpenFileDialog>(form, dialogName), path);
            using (driver) { call(form, handler, null, EventArgs.Empty); }
            return driver;
        }

        [Fact]
        public void ModelIsWrittenAndReadBackIntact()
        {
            string dataFile = Path.Combine(dir, "messung.txt");
            // The heading line is followed by three rows with different separators: semicolon with
            // decimal comma, tab, and space. The check at the end expects (0, 1.5), (1, 2.5) and
            // (2, 4).
            File.WriteAllText(dataFile, "x;y\n0;1,5\n1\t2.5\n2 4\n");
            MVModel m = modelWithOnePage();
            // A second call adds a second page and makes it current, so the xmax set next lands on
            // Grafik_2, where the read-back check looks for it.
            m.initMVGraphics();
            m.mvGraphics.cs.xmax = 5.0;
            m.mcScalarList.Add(new MCScalar("a", 2.0, MCScalar.MCScalarType.INTERMEDIATE));
            m.mvSinglePlotList.Add(function("f1", "a*x", "Grafik_1"));
            m.mvSinglePlotList.Add(function("f2", "sin(x)", "Grafik_1", "Grafik_2"));
            MVParameterFct pf = new MVParameterFct("kreis") { tmin = 0.0, tmax = 6.0, steps = 60, tStyle = MVParameterFct.MVtStyle.LINEAR, mvGraphicNamesList = { "Grafik_2" } };
            pf.mcFctXt.fctStr = "cos(t)";
            pf.mcFctYt.fctStr = "a*sin(t)";
            pf.mvPen.color = "Red";
            pf.mvLegend.text = "Kreis";
            m.mvSinglePlotList.Add(pf);
            m.mvSinglePlotList.Add(new MVDatasetDefinition("messung") { path = dataFile, mvGraphicNamesList = { "Grafik_2" } });
            // The read-back checks expect each page to list the plots that name it, in plot order
            // (f1, f2 and f2, kreis, messung), so the lists are aligned before saving.
            m.adjustGraphicsPlotNames();
            string path = saveThroughMainForm(m, "modell.ralnemex");

            MVFormMain form = new MVFormMain();
            // Opening replaces the form's model with the file's contents, so modelOf returns a
            // newly read model.
            runWithFile(form, "openFileDialog1", "FileOpenMenuItem_Click", path);
            MVModel r = modelOf(form);

            Assert.Equal(2.0, r.mcScalarList.Single(x => x.name == "a").d_value);
            Assert.Equal(new[] { "Grafik_1", "Grafik_2" }, r.mvGraphicsList.Select(x => x.name));
            Assert.Equal(new[] { "f1", "f2" }, r.mvGraphicsList[0].mvPlotNamesList);
            Assert.Equal(new[] { "f2", "kreis", "messung" }, r.mvGraphicsList[1].mvPlotNamesList);
            Assert.Equal(5.0, r.mvGraphicsList[1].cs.xmax);
            Assert.Equal("sin(x)", ((MVFctDefinition)r.mvSinglePlotList[1]).mcFct.fctStr);
            Assert.Equal(new[] { "Grafik_1", "Grafik_2" }, r.mvSinglePlotList[1].mvGraphicNamesList);
            MVParameterFct rpf = (MVParameterFct)r.mvSinglePlotList[2];
            // The tuple compares formula, range end, steps, pen colour and legend in one assert.
            Assert.Equal(("a*sin(t)", 6.0, 60, "Red", "Kreis"), (rpf.mcFctYt.fctStr, rpf.tmax, rpf.steps, rpf.mvPen.color, rpf.mvLegend.text));

            // the data series read back reads its file: the heading line is skipped
            MVSinglePlot ds = r.mvSinglePlotList[3];
            // prepareSinglePlot reads the data file at the saved path; rcStr is not checked.
            Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, ds.prepareSinglePlot(new MVSinglePlot.MVCalcParams(r, r.mvGraphicsList[1]), out string rcStr));
            Assert.Equal(new double[,] { { 0, 1.5 }, { 1, 2.5 }, { 2, 4 } }, ds.dataPt);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LoadMergesASecondModelByReplaceElementsAtLoad(bool replace)
        {
            MVModel second = new MVModel();
            // The second model has no Grafik_1; its only page is Seite B, which must be added to
            // the present model in both cases.
            second.mvGraphicsList.Add(new MVGraphics("Seite B"));
            second.mcScalarList.Add(new MCScalar("a", 5.0, MCScalar.MCScalarType.INTERMEDIATE));
            second.mvSinglePlotList.Add(function("f1", "2*x", "Seite B"));
            second.mvSinglePlotList.Add(function("g", "x*x", "Seite B"));
            second.adjustGraphicsPlotNames();
            string path = saveThroughMainForm(second, "zweites.ralnemex");

            MVModel present = modelWithOnePage();
            present.mcScalarList.Add(new MCScalar("a", 1.0, MCScalar.MCScalarType.INTERMEDIATE));
            present.mvSinglePlotList.Add(function("f1", "x", "Grafik_1"));
            present.adjustGraphicsPlotNames();
            // Decides whether the same-named f1 and constant a from the file overwrite the present
            // ones. With true, f1 becomes 2*x, a becomes 5 and f1 is listed on both pages. With
            // false, both are kept and one box reports one plot not taken over.
            present.mvOptions.replaceElementsAtLoad = replace;
            MVFormMain form = new MVFormMain();
            setModel(form, present);
            DialogDriver driver = runWithFile(form, "openFileDialog1", "FileLoadMenuItem_Click", path);

            MVModel r = modelOf(form);
            Assert.Equal(replace ? "2*x" : "x", ((MVFctDefinition)r.mvSinglePlotList.Single(x => x.name == "f1")).mcFct.fctStr);
            Assert.Equal(replace ? 5.0 : 1.0, r.mcScalarList.Single().d_value);
            Assert.Contains(r.mvSinglePlotList, x => x.name == "g");
            Assert.Equal(new[] { "Grafik_1", "Seite B" }, r.mvGraphicsList.Select(x => x.name));
            Assert.Equal(replace ? new[] { "Grafik_1", "Seite B" } : new[] { "Grafik_1" }, r.mvSinglePlotList.Single(x => x.name == "f1").mvGraphicNamesList);
            if (replace) { Assert.Empty(driver.messages); }
            else { Assert.Contains("[1] Plot(s) nicht übernommen", Assert.Single(driver.messages)); }
        }

        [Fact]
        public void RenamedConstantReachesTheFunctionThatUsesIt()
        {
            MVModel m = modelWithOnePage();
            m.mcScalarList.Add(new MCScalar("k", 3.0, MCScalar.MCScalarType.INTERMEDIATE));
            m.mvSinglePlotList.Add(function("f1", "k*x+k", "Grafik_1"));
            // The dialog edits m's own plot and constant lists, which is why buttonOk_Click
            // changes m directly.
            MVFormConstantsGlobal dlg = new MVFormConstantsGlobal(null, m, m.mvSinglePlotList, m.mcScalarList);
            // The Load handler fills the grid, with the built-in rows before k.
            call(dlg, "MVConstantsForm_Load", dlg, EventArgs.Empty);
            DataGridView grid = field<DataGridView>(dlg, "dataGridView");
            const int rowOfK = 2; // after pi and e

            // the function's variable is no name for the constant: warned, answered No
            DialogDriver driver = new DialogDriver { answer = DialogResult.No };
            using (driver)
            {
                grid.Rows[rowOfK].Cells[0].Value = "x";
                call(dlg, "dataGridView_CellEndEdit", grid, new DataGridViewCellEventArgs(0, rowOfK));
                driver.answer = DialogResult.Yes;
                grid.Rows[rowOfK].Cells[0].Value = "kNeu";
                // Renaming to kNeu with the answer Yes brings a box counting two uses in one plot,
                // which is messages[2]; messages[1] is not checked.
                call(dlg, "dataGridView_CellEndEdit", grid, new DataGridViewCellEventArgs(0, rowOfK));
            }
            // OK writes the renamed constant back and replaces both uses in the formula: "k*x+k"
            // becomes "kNeu*x+kNeu".
            call(dlg, "buttonOk_Click", null, EventArgs.Empty);

            // The first box is the warning about "x", and it names f1 as the plot that uses it.
            Assert.Contains("- f1 [Funktion]", driver.messages[0]);
            Assert.Contains("[2] Vorkommen in [1] Plots", driver.messages[2]);
            Assert.Equal("kNeu", m.mcScalarList.Single().name);
            Assert.Equal("kNeu*x+kNeu", ((MVFctDefinition)m.mvSinglePlotList.Single()).mcFct.fctStr);
        }

        // the constants dialogs warn of a name that a plot uses as variable or function
        [Fact]
        public void ConstantNamedLikeAnOdeVariableOrFunctionIsReported()
        {
            MVModel m = modelWithOnePage();
            m.mvSinglePlotList.Add(new RalneMex1Gew { name = "dg1" });   // y' = F(x, y)
            string plots = string.Empty;
            // As asserted, the check returns false for the names x and y and true for k, and
            // afterwards plots begins with the dg1 entry.
            Assert.False(m.checkForUsedVariable("x", ref plots));
            Assert.False(m.checkForUsedVariable("y", ref plots));
            Assert.True(m.checkForUsedVariable("k", ref plots));
            Assert.StartsWith("- dg1 [", plots);
        }

        [Fact]
        public void FunctionDialogRefusesAnEmptyFormula()
        {
            MVModel m = modelWithOnePage();
            MVFormFunction dlg = new MVFormFunction(null, m, m.mvSinglePlotList);
            // The fields are filled as a user would fill them; the maximum is given as the
            // expression "2*pi" and arrives as 2π.
            field<ComboBox>(dlg, "comboBoxName").Text = "f1";
            field<MVTextBoxGreek>(dlg, "textBoxVariableGreek").Text = "x";
            field<TextBox>(dlg, "textBoxMin").Text = "0";
            field<TextBox>(dlg, "textBoxMax").Text = "2*pi";
            field<TextBox>(dlg, "textBoxSteps").Text = "100";

            DialogDriver driver = new DialogDriver();
            using (driver) { call(dlg, "buttonAdd_Click", null, EventArgs.Empty); }
            // With the formula empty, Add shows exactly one box containing the "Keine Funktion!"
            // line, and no plot is added.
            Assert.Contains("- Keine Funktion!", Assert.Single(driver.messages));

            field<MVTextBoxGreek>(dlg, "textBoxFctGreek").Text = "sin(x)";
            // No driver runs here, so any message box would block the test; the call is expected
            // to be silent.
            call(dlg, "buttonAdd_Click", null, EventArgs.Empty);
            call(dlg, "buttonOk_Click", null, EventArgs.Empty);
            MVFctDefinition f = (MVFctDefinition)m.mvSinglePlotList.Single();
            Assert.Equal(("f1", "sin(x)", 2 * Math.PI), (f.name, f.mcFct.fctStr, f.xmax));
            // A new function is placed on the current page.
            Assert.Equal(new[] { "Grafik_1" }, f.mvGraphicNamesList);
        }

        // --- .mvs2 import ---

        private static void writeVersion(BinaryWriter bw, int appId, int main)
        {
            // Writes five tag/value pairs (tag 0 the application id, tag 1 the main version, tags
            // 2 to 4 zero), followed by the 999 end marker.
            foreach (int[] tv in new[] { new[] { 0, appId }, new[] { 1, main }, new[] { 2, 0 }, new[] { 3, 0 }, new[] { 4, 0 } }) { bw.Write(tv[0]); bw.Write(tv[1]); }
            bw.Write(999);
        }

        // an .mvs2 file: -1 file version, -2 code version, 1 model, 999
        private string writeMVs2File(int appId, int mainVersion, Action<BinaryWriter> writeModel)
        {
            string path = Path.Combine(dir, "alt.mvs2");
            using (BinaryWriter bw = new BinaryWriter(File.Create(path)))
            {
                // writeModel must supply its own records and its own closing 999; the final 999
                // ends the file.
                bw.Write(-1); writeVersion(bw, appId, mainVersion);
                bw.Write(-2); writeVersion(bw, appId, mainVersion);
                bw.Write(1); writeModel(bw);
                bw.Write(999);
            }
            return path;
        }

        /// <summary>
        /// The label is checked after import to show that the whole coordinate system came through.
        /// </summary>
        private static MVCoordSys coordSys(double xmin, double xmax) => new MVCoordSys { xmin = xmin, xmax = xmax, labelx = "t [s]" };

        [Fact]
        public void CurrentMVs2FileIsImportedOnANewPage()
        {
            // Application id 9001 with main version 2 is accepted as the current format. The model
            // records are 1 scalar, 2 plot (type, then function), 3 coordinate system and 5
            // comment.
            string path = writeMVs2File(9001, 2, bw =>
            {
                bw.Write(1); new MCScalar("c", 2.0, MCScalar.MCScalarType.INTERMEDIATE).writeToFile(bw);
                foreach (var (name, fctStr) in new[] { ("f", "c*x"), ("g", "x*x") })
                {
                    MVs2.MVFctDefinition fct = new MVs2.MVFctDefinition(name) { variable = "x", xmin = -2, xmax = 2, steps = 50 };
                    fct.mcFct.fctStr = fctStr;
                    bw.Write(2); bw.Write((int)MVSinglePlot.MVSinglePlotType.FUNCTION); fct.writeToFile(bw);
                }
                bw.Write(3); coordSys(-2, 2).writeToFile(bw);
                bw.Write(5); new MVs2.MVComment { commentsText = "Notizen aus MVs2" }.writeToFile(bw);
                bw.Write(999);
            });
            MVFormMain form = new MVFormMain();
            // Import uses the form's second open dialog, not the one used for .ralnemex files.
            DialogDriver driver = runWithFile(form, "openFileDialog2", "FileImportMVs2MenuItem_Click", path);

            MVModel r = modelOf(form);
            Assert.Empty(driver.messages);
            Assert.Equal(new[] { "Grafik_1", "Grafik_2" }, r.mvGraphicsList.Select(x => x.name));
            // Import adds a new page, Grafik_2, and makes it current. The file's coordinate system
            // lands there, and every imported plot lists only that page.
            Assert.Same(r.mvGraphicsList[1], r.mvGraphics);
            Assert.Equal((-2.0, 2.0, "t [s]"), (r.mvGraphics.cs.xmin, r.mvGraphics.cs.xmax, r.mvGraphics.cs.labelx));
            Assert.Equal(new[] { "f", "g" }, r.mvGraphics.mvPlotNamesList);
            Assert.Equal(new[] { "c*x", "x*x" }, r.mvSinglePlotList.Cast<MVFctDefinition>().Select(x => x.mcFct.fctStr));
            Assert.All(r.mvSinglePlotList, x => Assert.Equal(new[] { "Grafik_2" }, x.mvGraphicNamesList));
            Assert.Equal("c", r.mcScalarList.Single().name);
            Assert.Equal("Notizen aus MVs2", r.mvComment.commentsText);
        }

        [Fact]
        public void Version1MVs2FileIsConvertedAndImported()
        {
            // Version 1 records: 1 holds a function as tag/value pairs ending in 999, 2 a scalar
            // as name and value, 3 a coordinate system, and 4 the comment as a plain string.
            string path = writeMVs2File(9001, 1, bw =>
            {
                bw.Write(1); // function record of version 1
                // Inside the function record, tag 1 is the name, 2 the formula and 3 the variable;
                // tags 5 and 6 give the xmax of 3 and the 30 steps checked below.
                bw.Write(1); bw.Write("f"); bw.Write(2); bw.Write("d*x"); bw.Write(3); bw.Write("x");
                bw.Write(4); bw.Write(0.0); bw.Write(5); bw.Write(3.0); bw.Write(6); bw.Write(30); bw.Write(7); bw.Write("Red");
                bw.Write(999);
                bw.Write(2); bw.Write("d"); bw.Write(0.5);
                bw.Write(3); coordSys(0, 3).writeToFile(bw);
                bw.Write(4); bw.Write("alte Notiz");
                bw.Write(999);
            });
            MVFormMain form = new MVFormMain();
            DialogDriver driver = runWithFile(form, "openFileDialog2", "FileImportMVs2MenuItem_Click", path);

            MVModel r = modelOf(form);
            Assert.Empty(driver.messages);
            MVFctDefinition f = (MVFctDefinition)r.mvSinglePlotList.Single();
            // MVFormMain converts with RalneMex's standard options: the standard pen, not "Red"
            Assert.Equal(("f", "d*x", 3.0, 30, "Black"), (f.name, f.mcFct.fctStr, f.xmax, f.steps, f.mvPen.color));
            Assert.Equal(0.5, r.mcScalarList.Single(x => x.name == "d").d_value);
            Assert.Equal(3.0, r.mvGraphics.cs.xmax);
            Assert.Equal(new[] { "f" }, r.mvGraphics.mvPlotNamesList);
            Assert.Equal("alte Notiz", r.mvComment.commentsText);
        }

        [Theory]
        [InlineData(9401, 2, "Die Datei ist nicht für die Anwendung MVs2!")]
        [InlineData(9001, 3, "Das Dateiformat ist von einer neueren, höheren Version")]
        public void ForeignOrNewerMVs2FileIsRefused(int appId, int mainVersion, string message)
        {
            // The model block is empty, so only the version checks can produce the message.
            string path = writeMVs2File(appId, mainVersion, bw => bw.Write(999));
            MVFormMain form = new MVFormMain();
            DialogDriver driver = runWithFile(form, "openFileDialog2", "FileImportMVs2MenuItem_Click", path);

            Assert.Contains(message, Assert.Single(driver.messages));
            // The model keeps its one page: nothing from the refused file was imported.
            Assert.Single(modelOf(form).mvGraphicsList);
        }

        // --- drag and drop with MCAnalysis ---

        [Fact]
        public void FunctionAndConstantDraggedFromMCAnalysisArriveInRalneMex()
        {
            MCAnaModel dragged = new MCAnaModel();
            dragged.mcScalarList.Add(new MCScalar("b", 3.0, MCScalar.MCScalarType.INTERMEDIATE));
            dragged.mcFctList.Add(new MCFct("h", "b*x+1"));
            // the stream MainWindow.dragAndDrop_FileSave writes (its window class cannot load under Mono)
            string path = Path.Combine(dir, "mcana.tmp");
            using (BinaryWriter bw = new BinaryWriter(File.Create(path)))
            {
                // Tag -3 carries the drag-and-drop format version, -2 the code version and 1 the
                // model, matching what the form's drop handler reads.
                bw.Write(-3); MCUpwardPortables.mvctVersionNumber_currentDragAndDropFormat.writeToFile(bw);
                bw.Write(-2); MCUpwardPortables.mcVersionNumber_currentCode.writeToFile(bw);
                bw.Write(1); dragged.writeToTempFileForDragAndDrop(bw);
                bw.Write(999);
            }
            MVFormMain form = new MVFormMain();
            // The drop carries only the temp file path under FileDrop; the handler opens the file
            // itself.
            DragEventArgs drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            DialogDriver driver = new DialogDriver();
            using (driver) { call(form, "MVFormMain_DragDrop", form, drop); }

            MVModel r = modelOf(form);
            Assert.Empty(driver.messages);
            MVFctDefinition h = (MVFctDefinition)r.mvSinglePlotList.Single();
            // Only a name and a formula were sent, yet the plot arrives with variable x and the
            // range -10 to 10.
            Assert.Equal(("h", "b*x+1", "x", -10.0, 10.0), (h.name, h.mcFct.fctStr, h.variable, h.xmin, h.xmax));
            // The dropped function is placed on the current page.
            Assert.Equal(new[] { "h" }, r.mvGraphics.mvPlotNamesList);
            Assert.Equal(3.0, r.mcScalarList.Single(x => x.name == "b").d_value);
        }

        [Fact]
        public void RalneMexFunctionArrivesInMCAnalysis()
        {
            MVModel dragged = new MVModel();
            dragged.mvSinglePlotList.Add(function("parabel", "x*x-1", "Grafik_1"));
            string path = Path.Combine(dir, "ralnemex.tmp");
            // The save method is static, so it is invoked with a null target.
            typeof(MVFormMain).GetMethod("dragAndDrop_FileSave", Any).Invoke(null, new object[] { path, dragged });

            // read as MainWindow.dragAndDrop_FileLoad / dragAndDrop_RalneMexFileLoad do
            MCAnaModel mcModel = new MCAnaModel();
            MVModel readIn = new MVModel();
            using (BinaryReader br = new BinaryReader(File.OpenRead(path)))
            {
                Assert.Equal(-3, br.ReadInt32());
                MCVersionNumber v = new MCVersionNumber();
                Assert.True(v.readFromFile(br));
                Assert.True(v.isRalneMexApplication());
                Assert.True(MCVersionNumber.VersionCompare(v, MCUpwardPortables.mvctVersionNumber_currentDragAndDropFormat) <= 0);
                // Reads tagged blocks until 999. A -2 block is a code version and must parse; any
                // tag other than -2 or 1 fails the assert.
                for (int fid = br.ReadInt32(); fid != 999; fid = br.ReadInt32())
                {
                    if (fid == -2) { Assert.True(new MVVersionNumber().readFromFile(br)); }
                    else { Assert.Equal(1, fid); Assert.True(readIn.readFromFile(br, new int[3])); }
                }
            }
            // The bridge turns the RalneMex function plot into an MCAnalysis function with the
            // same name and formula.
            Assert.Equal(ImportRalneMex_TransferBridge.ImportRalneMexError.NO_ERROR, ImportRalneMex_TransferBridge.transfer(mcModel, readIn, out string rcStr));
            MCFct f = mcModel.mcFctList.Single();
            Assert.Equal(("parabel", "x*x-1"), (f.name, f.fctStr));
        }

        // --- rules the jobs rest on ---

        [Fact]
        public void DroppedPlotKeepsThePagesOfTheReplacedOneANewPlotGoesOnTheCurrentPage()
        {
            MVModel m = modelWithOnePage();
            // As in the first test, the second call adds a second, current page. The asserts rely
            // on this: g is found on the current page but not on the first one.
            m.initMVGraphics();
            m.mvSinglePlotList.Add(function("f", "x", "Grafik_1"));
            m.adjustGraphicsPlotNames();
            MVModel dropped = new MVModel();
            dropped.mvSinglePlotList.Add(function("f", "2*x", "Seite X"));
            dropped.mvSinglePlotList.Add(function("g", "3*x", "Seite X"));

            // The dropped f replaces the present f and keeps its page Grafik_1, ignoring "Seite
            // X". The new g goes on the current page.
            m.AddMergeAndCheckForDragAndDrop(dropped, new int[3], true);
            m.adjustGraphicsPlotNames();

            Assert.Equal("2*x", ((MVFctDefinition)m.mvSinglePlotList[0]).mcFct.fctStr);
            Assert.Equal(new[] { "f" }, m.mvGraphicsList[0].mvPlotNamesList);
            Assert.Equal(new[] { "g" }, m.mvGraphics.mvPlotNamesList);
        }

        [Fact]
        public void FieldValuesAreNumbersOrExpressionsOfTheConstants()
        {
            MCExpressionEval eval = new MCExpressionEval(new List<MCScalar> { new MCScalar("a", 4.0, MCScalar.MCScalarType.INTERMEDIATE) });
            // A decimal comma is accepted: "1,5" gives 1.5.
            Assert.Equal(MVExpression.RCDouble.OK, MVExpression.getDoubleFromStringWithErrorCode("1,5", out double d, eval));
            Assert.Equal(1.5, d);
            // Constants are usable by name: sqrt(4) * 3 gives 6.
            Assert.Equal(MVExpression.RCDouble.OK, MVExpression.getDoubleFromStringWithErrorCode("sqrt(a) * 3", out d, eval));
            Assert.Equal(6.0, d);
            // Whitespace alone counts as empty, sqrt of -4 is reported as not real, and the
            // unknown name b as an evaluation error.
            Assert.Equal(MVExpression.RCDouble.EMPTY_STRING, MVExpression.getDoubleFromStringWithErrorCode(" ", out d, eval));
            Assert.Equal(MVExpression.RCDouble.NOT_A_REAL_SCALAR, MVExpression.getDoubleFromStringWithErrorCode("sqrt(-a)", out d, eval));
            Assert.Equal(MVExpression.RCDouble.EVAL_ERROR, MVExpression.getDoubleFromStringWithErrorCode("b+1", out d, eval));
        }

        [Fact]
        public void MCAnalysisMatrixIsNotTakenOver()
        {
            MCAnaModel dragged = new MCAnaModel();
            dragged.mcMatList.Add(new MCMat("M", 2, 2, false));
            MVModel m = new MVModel();
            // A model holding a matrix is refused as a whole, and rcStr names matrices as the
            // reason.
            Assert.Equal(ImportMCAna_TransferBridge.ImportMCAnaError.MCANA_ELEMENT_NOT_SUPPORTED,
                ImportMCAna_TransferBridge.transfer(new MVGraphics("Grafik_1"), m, dragged, out string rcStr));
            Assert.Contains("Matrizen", rcStr);
            // After the refusal the target model has no drag-and-drop data.
            Assert.False(m.hasDragAndDropData());
        }
    }
}
