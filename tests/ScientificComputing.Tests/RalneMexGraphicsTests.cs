/*
 * Tests the graphics of the plotting program in two ways. The first half has MVFormGraphics draw
 * pages into an offscreen bitmap. frame finds the coordinate system from the longest dark pixel
 * runs, Frame.pix maps data coordinates to pixels, and count counts pixels of an exact colour
 * around an expected point. The second half opens MVFormMain and clicks its menu items. A WinForms
 * timer inside drive watches Application.OpenForms and runs scripted Steps on each dialog as it
 * appears. The test then waits for the calculation task and copies the picture box from the
 * screen, and the pixels that change when the picture is clicked are taken as the plots. Controls
 * and fields are reached by name through reflection, so a renamed field breaks these tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MVc2;
using RalneMex;
using Xunit;

namespace ScientificComputing.Tests
{
    // MVFormGraphics draws into a Bitmap the way MVFormMain draws into its PictureBox:
    // drawingSetup(menu height), drawCoordinateSystem, the plots, drawLegend. The plots carry
    // their points in dataPt, filled here by hand.
    // The window tests drive the program's own dialogs, found among Application.OpenForms (the
    // tests run one after another, AssemblyInfo.cs).
    public class RalneMexGraphicsTests
    {
        /// <summary>
        /// xmin, xmax, ymin and ymax set the ranges. x0 is where the axes cross: x0[0] = xmin puts
        /// the y axis on the left border, and x0y sets the height of the x axis. Grid lines and
        /// axis labels are switched off, so only the axes are dark, which is what frame looks for.
        /// </summary>
        private static MVGraphics page(double xmin, double xmax, double ymin, double ymax, double x0y)
        {
            MVGraphics page = new MVGraphics("Grafik_1");
            MVCoordSys cs = page.cs;
            cs.xmin = xmin; cs.xmax = xmax; cs.ymin = ymin; cs.ymax = ymax;
            // the y axis on the left border: the tests find the coordinate system by its axes
            cs.x0[0] = xmin; cs.x0[1] = x0y;
            cs.xStyle = cs.yStyle = MVCoordSys.mvCSStyle.LINEAR;
            cs.grid_xdelta = cs.grid_ydelta = 0; cs.grid_LinesVisible = false; cs.labelx = cs.labely = null;
            return page;
        }

        /// <summary>
        /// The colour is given by name. count compares exact ARGB values, so only pixels drawn in
        /// exactly that known colour are counted, and blended edge pixels are not.
        /// </summary>
        private static MVPen pen(string color, MVPen.MVCurveStyle style = MVPen.MVCurveStyle.MVLINEAR)
        {
            return new MVPen() { color = color, dashStyle = DashStyle.Solid, curveStyle = style, width = 1.0f };
        }

        /// <summary>
        /// Each row is one point in dataPt. The column count is taken from the first row, or 2 when
        /// no rows are given, as for a plot that only needs a legend. The legend starts inactive,
        /// and hasDrawableData is set so that drawing does not skip the plot.
        /// </summary>
        private static T plot<T>(T p, MVPen mvPen, params double[][] rows) where T : MVSinglePlot
        {
            p.name = "p"; p.visible = true; p.mvPen = mvPen;
            p.mvLegend = new MVLegendData() { active = false, text = "", position = 0 };
            p.dataPt = new double[rows.Length, rows.Length > 0 ? rows[0].Length : 2];
            for (int i = 0; i < rows.Length; i++) for (int j = 0; j < rows[i].Length; j++) p.dataPt[i, j] = rows[i][j];
            p.hasDrawableData = true;
            return p;
        }

        /// <summary>
        /// The bitmap and the PictureBox are both 400×300, so the graphics object's layout matches
        /// the pixels drawn. drawingSetup gets 24 as the menu height. The optional callback draws
        /// plots or a legend after the axes, and without one the bitmap shows the coordinate system
        /// alone.
        /// </summary>
        private static Bitmap draw(MVGraphics page, Action<MVFormGraphics, Graphics> plots = null)
        {
            PictureBox pBox = new PictureBox() { Size = new Size(400, 300) };
            Bitmap bmp = new Bitmap(400, 300);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                MVFormGraphics mvFormGraphics = new MVFormGraphics(page, pBox);
                mvFormGraphics.drawingSetup(24);
                mvFormGraphics.drawCoordinateSystem(g);
                plots?.Invoke(mvFormGraphics, g);

            }
            return bmp;
        }

        // The frame of the coordinate system from its axes drawn alone: the y axis is the longest
        // dark vertical line (left border), the x axis the longest dark horizontal one.
        private sealed class Frame
        {
            /// <summary>
            /// left, top, right and bottom are the pixel borders of the plot area. xAxis is the
            /// pixel row of the x axis.
            /// </summary>
            public float left, top, right, bottom, xAxis;
            public MVCoordSys cs;
            /// <summary>
            /// Maps data to pixels linearly in each axis, with y flipped because pixel rows grow
            /// downward. Example: on a 0..6, −1..1 page with left = 50, right = 350, top = 20 and
            /// bottom = 280, the point (3, 0.5) maps to x = 50 + 0.5·300 = 200 and y = 280 −
            /// 0.75·260 = 85.
            /// </summary>
            public PointF pix(double x, double y) => new PointF(
                (float)(left + (x - cs.xmin) / (cs.xmax - cs.xmin) * (right - left)),
                (float)(bottom - (y - cs.ymin) / (cs.ymax - cs.ymin) * (bottom - top)));
        }

        /// <summary>
        /// Scans each pixel row (horizontal) or column for runs of pixels with brightness below
        /// 0.3. It returns {line, start, end} of the longest run, keeping the first of equal
        /// length. i runs one past the last pixel so that a run reaching the border is closed. The
        /// initial length of −1 lets any one-pixel run win.
        /// </summary>
        private static int[] longestDarkRun(Bitmap b, bool horizontal)
        {
            int[] best = { 0, 0, -1 };
            int lines = horizontal ? b.Height : b.Width, length = horizontal ? b.Width : b.Height;
            for (int l = 0; l < lines; l++)
            {
                for (int i = 0, start = 0; i <= length; i++)
                {
                    if (i < length && (horizontal ? b.GetPixel(i, l) : b.GetPixel(l, i)).GetBrightness() < 0.3) continue;
                    if (i - 1 - start > best[2] - best[1]) best = new[] { l, start, i - 1 };
                    start = i + 1;
                }
            }
            return best;
        }

        /// <summary>
        /// With the y axis on the left border, the longest vertical run gives left, top and bottom.
        /// The longest horizontal run gives the x axis row and its right end.
        /// </summary>
        private static Frame frame(MVGraphics page)
        {
            Bitmap b = draw(page);
            int[] v = longestDarkRun(b, false), h = longestDarkRun(b, true);
            return new Frame() { left = v[0], top = v[1], bottom = v[2], right = h[2], xAxis = h[0], cs = page.cs };
        }

        /// <summary>
        /// Counts pixels in the square of side 2r+1 around the rounded point, skipping those
        /// outside the bitmap. r = 0 tests the single pixel.
        /// </summary>
        private static int count(Bitmap b, Color c, PointF at, int r)
        {
            int n = 0;
            for (int x = (int)Math.Round(at.X) - r; x <= (int)Math.Round(at.X) + r; x++)
                for (int y = (int)Math.Round(at.Y) - r; y <= (int)Math.Round(at.Y) + r; y++)
                    if (x >= 0 && y >= 0 && x < b.Width && y < b.Height && b.GetPixel(x, y).ToArgb() == c.ToArgb()) n++;
            return n;
        }

        /// <summary>
        /// Centring the square with half-width max(width, height) covers the whole bitmap.
        /// </summary>
        private static int count(Bitmap b, Color c) => count(b, c, new PointF(b.Width / 2, b.Height / 2), Math.Max(b.Width, b.Height));

        [Fact]
        public void CoordinateSystem_DrawsTheGridFromItsStartAndStep_AndTheAxesThroughX0()
        {
            // The grid starts at 0.5 with step 1, so vertical grid lines lie at x = 0.5, 1.5, 2.5,
            // 3.5 and so on. There is light gray near x = 3.5 but none at x = 3.0, and none at all
            // once grid_LinesVisible is false. The x axis must lie within a pixel of y = 0.
            MVGraphics p = page(0, 6, -1, 1, 0);
            p.cs.grid_xstart = 0.5; p.cs.grid_xdelta = 1; p.cs.grid_ystart = -1; p.cs.grid_ydelta = 0.5;
            p.cs.grid_LinesVisible = true;
            Bitmap b = draw(p);
            Frame f = frame(p);

            Assert.InRange(f.xAxis - f.pix(0, 0).Y, -1, 1); // x axis at x0.y = 0
            Assert.True(count(b, Color.LightGray, f.pix(3.5, 0.75), 1) > 0); // grid x = 0.5 + 3
            Assert.Equal(0, count(b, Color.LightGray, f.pix(3.0, 0.75), 1));
            p.cs.grid_LinesVisible = false;
            Assert.Equal(0, count(draw(p), Color.LightGray, f.pix(3.5, 0.75), 1));
        }

        [Fact]
        public void LogAxis_PutsEachDecadeAtTheSameDistance()
        {
            // With a logarithmic x axis the bars at 1, 10, 100 and 1000 must be evenly spaced.
            // Their height 1 is the top of the 0..1 range, so the middle pixel row crosses every
            // bar. The test expects exactly four red columns, one per bar, and each gap may differ
            // from the first by at most one pixel.
            MVGraphics p = page(0.5, 2000, 0, 1, 0);
            p.cs.xStyle = MVCoordSys.mvCSStyle.LOGARITHM;
            MVSinglePlot bars = plot(new MVDatasetDefinition(), pen("Red", MVPen.MVCurveStyle.MVBARS_VERTICAL),
                new[] { 1.0, 1 }, new[] { 10.0, 1 }, new[] { 100.0, 1 }, new[] { 1000.0, 1 });
            Bitmap b = draw(p, (fg, g) => fg.drawSinglePlot(g, bars));

            List<int> columns = new List<int>();
            for (int x = 0; x < b.Width; x++)
                if (count(b, Color.Red, new PointF(x, b.Height / 2), 0) > 0) columns.Add(x);
            Assert.Equal(4, columns.Count);
            Assert.InRange(columns[2] - columns[1] - (columns[1] - columns[0]), -1, 1);
            Assert.InRange(columns[3] - columns[2] - (columns[1] - columns[0]), -1, 1);
        }

        [Fact]
        public void Function_SinIsDrawnWhereSinLies()
        {
            // 201 samples over 0..6.28 make a smooth curve. Points on sin must have blue within 2
            // pixels. The point (π/2, 0.5) lies halfway below the peak, and at 3π/2 the curve is
            // at −1, not 0, so neither has blue within 3 pixels.
            MVGraphics p = page(0, 6.28, -1.5, 1.5, 0);
            double[][] rows = new double[201][];
            for (int i = 0; i <= 200; i++) rows[i] = new[] { i * 6.28 / 200, Math.Sin(i * 6.28 / 200) };
            MVFctDefinition sin = plot(new MVFctDefinition(), pen("Blue"), rows);
            Bitmap b = draw(p, (fg, g) => fg.drawSinglePlot(g, sin));
            Frame f = frame(p);

            foreach (double x in new[] { 0.5, Math.PI / 2, 3.0, 4.5, 6.0 }) Assert.True(count(b, Color.Blue, f.pix(x, Math.Sin(x)), 2) > 0, "x = " + x);
            Assert.Equal(0, count(b, Color.Blue, f.pix(Math.PI / 2, 0.5), 3));
            Assert.Equal(0, count(b, Color.Blue, f.pix(3 * Math.PI / 2, 0.0), 3));
        }

        // (1, 1) to (3, -1), x axis at y = 0: where each style puts colour and where it doesn't
        [Theory]
        [InlineData(MVPen.MVCurveStyle.MVLINEAR, 2.0, 0.0, 1, true)]
        [InlineData(MVPen.MVCurveStyle.MVSTAIRS, 2.0, 1.0, 1, true)]
        [InlineData(MVPen.MVCurveStyle.MVSTAIRS, 2.0, 0.0, 3, false)]
        [InlineData(MVPen.MVCurveStyle.MVCROSSES, 1.0, 1.0, 1, true)]
        [InlineData(MVPen.MVCurveStyle.MVCROSSES, 2.0, 0.0, 3, false)]
        [InlineData(MVPen.MVCurveStyle.MVCIRCLES, 1.0, 1.0, 1, false)]
        [InlineData(MVPen.MVCurveStyle.MVCIRCLES, 1.0, 1.0, 5, true)]
        [InlineData(MVPen.MVCurveStyle.MVBARS_VERTICAL, 1.0, 0.5, 1, true)]
        [InlineData(MVPen.MVCurveStyle.MVBARS_VERTICAL, 3.0, -0.5, 1, true)]
        [InlineData(MVPen.MVCurveStyle.MVBARS_VERTICAL, 2.0, 0.0, 3, false)]
        public void CurveStyles_PutTheirMarksWhereTheyBelong(MVPen.MVCurveStyle style, double x, double y, int r, bool coloured)
        {
            // Each row is (x, y, third value). Linear passes (2,0), the midpoint between the
            // points. Stairs hold y = 1 up to x = 3, so (2,1) is coloured and (2,0) is not.
            // Crosses mark only the points. A circle leaves its centre empty within 1 pixel but
            // reaches 5 pixels. Bars run from the x axis to each point, so (1,0.5) and (3,−0.5)
            // are coloured and (2,0) is not.
            MVGraphics p = page(0, 4, -2, 2, 0);
            MVSinglePlot pf = plot(new MVParameterFct(), pen("Green", style), new[] { 1.0, 1, 0 }, new[] { 3.0, -1, 1 });
            Bitmap b = draw(p, (fg, g) => fg.drawSinglePlot(g, pf));

            Assert.Equal(coloured, count(b, Color.Green, frame(p).pix(x, y), r) > 0);
        }

        [Fact]
        public void Curve_LeavesOutNonFiniteValues_AndClipsFarPointsToTheCoordinateSystem()
        {
            // The NaN at x = 1 removes both segments that touch it, so there is no blue around
            // (0.5, 0.5), while the segment from 2 to 3 remains. The last point, 1e300, lies far
            // above the range.
            MVGraphics p = page(0, 4, -1, 1, 0);
            MVSinglePlot ds = plot(new MVDatasetDefinition(), pen("Blue"),
                new[] { 0.0, 0.5 }, new[] { 1.0, double.NaN }, new[] { 2.0, 0.5 }, new[] { 3.0, 0.5 }, new[] { 3.5, 1e300 });
            Bitmap b = draw(p, (fg, g) => fg.drawSinglePlot(g, ds));
            Frame f = frame(p);

            Assert.Equal(0, count(b, Color.Blue, f.pix(0.5, 0.5), 3));
            Assert.True(count(b, Color.Blue, f.pix(2.5, 0.5), 1) > 0);
            // the segment to 1e300 runs up to the top border and no further
            Assert.True(count(b, Color.Blue, f.pix(3.0, 1.0), 2) > 0);
            // Every pixel row above the top border, with one row of slack, must be free of blue,
            // which shows the steep segment was clipped and not drawn past the frame.
            for (int y = 0; y < f.top - 1; y++)
                for (int x = 0; x < b.Width; x++) Assert.NotEqual(Color.Blue.ToArgb(), b.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void DirectionField_DrawsOneLineElementPerPointAlongItsSlope()
        {
            // The third column gives the slope at each point: 0 at (1,1) and 1 at (3,−1). With a
            // DIRECTION_FIELD method in the list and a 4×4 grid, drawSinglePlot_DirectionField
            // draws one line element per point in the method's DarkGray pen.
            MVGraphics p = page(0, 4, -2, 2, 0);
            RalneMex1Gew dgl = plot(new RalneMex1Gew(), pen("Black"), new[] { 1.0, 1, 0 }, new[] { 3.0, -1, 1 });
            RalneMexMethod field = new RalneMexMethod(RalneMexMethod.MVMethodType.DIRECTION_FIELD, "DarkGray", 1.0f, DashStyle.Solid, "$y Richtungsfeld", 1);
            field.mvMethodType = RalneMexMethod.MVMethodType.DIRECTION_FIELD; field.mvPen = pen("DarkGray");
            dgl.mvMethodList = new List<RalneMexMethod>() { field };
            dgl.mvMethodType = RalneMexMethod.MVMethodType.DIRECTION_FIELD;
            dgl.nrOfDirFieldX = dgl.nrOfDirFieldY = 4;
            Bitmap b = draw(p, (fg, g) => fg.drawSinglePlot_DirectionField(g, dgl));
            Frame f = frame(p);

            // slope 0: horizontal through (1, 1); slope 1: along (1, 1) in data units
            PointF c0 = f.pix(1, 1), c1 = f.pix(3, -1), d = f.pix(3.2, -0.8);
            // The horizontal element through (1,1) reaches 15 pixels to the right and has no pixel
            // 8 pixels above its centre. The element with slope 1 passes (3.2, −0.8) but not a
            // point 15 pixels straight to the right of (3,−1).
            Assert.True(count(b, Color.DarkGray, new PointF(c0.X + 15, c0.Y), 1) > 0);
            Assert.Equal(0, count(b, Color.DarkGray, new PointF(c0.X, c0.Y - 8), 2));
            Assert.True(count(b, Color.DarkGray, d, 1) > 0);
            Assert.Equal(0, count(b, Color.DarkGray, new PointF(c1.X + 15, c1.Y), 2));
        }

        [Fact]
        public void DglSystem_DrawsEachShownFunctionFromItsColumnWithItsPen()
        {
            MVGraphics p = page(0, 4, -2, 2, 0);
            // Each row is (t, x1, x2, x3) with constant values 1, −1 and 0.5. Function k is read
            // from column k+1 and drawn with its own pen.
            RalneMexSysGew sys = plot(new RalneMexSysGew(), pen("Black"), new[] { 0.0, 1, -1, 0.5 }, new[] { 4.0, 1, -1, 0.5 });
            sys.ralneMexSysFctList = new List<RalneMexSysGew.RalneMexSysFct>();
            string[] colors = { "Blue", "Red", "Green" };
            for (int k = 0; k < 3; k++)
            {
                var sysFct = new RalneMexSysGew.RalneMexSysFct("x" + (k + 1)) { name = "x" + (k + 1), mvPen = pen(colors[k]) };
                // The second function, in Red, is shown in no coordinate system, so the whole
                // bitmap must hold no red. The other two are drawn on the left system at heights 1
                // and 0.5.
                sysFct.visibleInCoordSys = k == 1 ? RalneMexSysGew.RalneMexSysFct.RalneMexSysGewCoordSys.NONE : RalneMexSysGew.RalneMexSysFct.RalneMexSysGewCoordSys.LEFT;
                sys.ralneMexSysFctList.Add(sysFct);
            }
            Bitmap b = draw(p, (fg, g) => fg.drawSinglePlot_DglSystem(g, sys));
            Frame f = frame(p);

            Assert.True(count(b, Color.Blue, f.pix(2, 1), 1) > 0);
            Assert.Equal(0, count(b, Color.Red));
            Assert.True(count(b, Color.Green, f.pix(2, 0.5), 1) > 0);
        }

        // getAddFctArrayOffset is the Dgl merge's (column 2 for an equation of 1st order)
        [Fact]
        public void AddFunctions_TheVisibleNumericOnesAreDrawnFromTheirColumns()
        {
            MVGraphics p = page(0, 4, -2, 2, 0);
            // The columns are x, 0, 1, −1 and 1.5. For a first-order equation the add functions
            // start at column 2, so the numeric add function n is drawn at height 1. The test
            // expects nothing from the symbolic function or from the invisible numeric one.
            RalneMex1Gew dgl = plot(new RalneMex1Gew(), pen("Black"), new[] { 0.0, 0, 1, -1, 1.5 }, new[] { 4.0, 0, 1, -1, 1.5 });
            dgl.mvAddFctList = new List<MVAddDglFct>()
            {
                new MVAddDglFct() { name = "n", visible = true, mvAddFctType = MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT, mvPen = pen("Blue") },
                new MVAddDglFct() { name = "s", visible = true, mvAddFctType = MVAddDglFct.MVAddFctType.USERS_SYMBOLIC_FCT, mvPen = pen("Red") },
                new MVAddDglFct() { name = "m", visible = false, mvAddFctType = MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT, mvPen = pen("Green") },
            };
            Bitmap b = draw(p, (fg, g) => fg.drawAddFctPlots(g, dgl));

            Assert.True(count(b, Color.Blue, frame(p).pix(2, 1), 1) > 0);
            Assert.Equal(0, count(b, Color.Red) + count(b, Color.Green));
        }

        [Fact]
        public void Legend_ShowsTheActiveEntriesOfDrawnPlots_WhenThePageShowsALegend()
        {
            // Three cases for the legend: an active entry of a drawn plot, an inactive entry, and
            // an active entry whose plot has no drawable data. Only the first may show. With
            // legendVisible false the page shows no legend at all.
            MVGraphics p = page(0, 4, -2, 2, 0);
            MVSinglePlot shown = plot(new MVFctDefinition(), pen("Blue"));
            shown.mvLegend = new MVLegendData() { active = true, text = "f", position = 1 };
            MVSinglePlot inactive = plot(new MVFctDefinition(), pen("Red"));
            MVSinglePlot notDrawn = plot(new MVFctDefinition(), pen("Green"));
            notDrawn.mvLegend = new MVLegendData() { active = true, text = "g", position = 2 };
            notDrawn.hasDrawableData = false;
            List<MVSinglePlot> plots = new List<MVSinglePlot>() { shown, inactive, notDrawn };

            p.mvSettings.legendVisible = true;
            Bitmap b = draw(p, (fg, g) => fg.drawLegend(g, plots));
            Assert.True(count(b, Color.Blue) > 10);
            Assert.Equal(0, count(b, Color.Red) + count(b, Color.Green));
            p.mvSettings.legendVisible = false;
            Assert.Equal(0, count(draw(p, (fg, g) => fg.drawLegend(g, plots)), Color.Blue));
        }
    
        #region the program through its main window and its own handlers


        /// <summary>
        /// Public and non-public instance members, so private control fields can be read. field
        /// returns the value of the field named on the object's runtime type. An unknown name
        /// leaves GetField with nothing to read, and the test then fails with an exception instead
        /// of an assert.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        private static object field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);
        /// <summary>
        /// Sets control state through the control objects themselves, and PerformClick runs the
        /// button's click handler, so each dialog reacts as it would to a user.
        /// </summary>
        private static void text(Form f, string name, string value) => ((Control)field(f, name)).Text = value;
        private static void check(Form f, string name, bool value) => ((CheckBox)field(f, name)).Checked = value;
        private static void select(Form f, string name, string item) => ((ComboBox)field(f, name)).SelectedItem = item;
        private static void click(Form f, string name) => ((Button)field(f, name)).PerformClick();

        private static void pump(int ms = 200)
        {
            // Runs the message loop on the test thread for about ms milliseconds, sleeping 10 ms
            // between rounds, so painting, timers and queued BeginInvoke calls get processed.
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(10)) Application.DoEvents();
        }

        private static MVFormMain start()
        {
            // A fixed position at the screen origin and a fixed size keep the window on screen,
            // because screen copies the picture box from the screen pixels. The pump after Show
            // lets the first paint happen.
            MVFormMain main = new MVFormMain() { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), Size = new Size(900, 650) };
            main.Show();
            pump();
            return main;
        }

        private static void close(MVFormMain main)
        {
            // savedFlag is set to true through reflection before Close. Dispose then frees the
            // window, so the next test starts with a new MVFormMain.
            main.GetType().GetProperty("savedFlag", Any).SetValue(main, true);
            main.Close();
            main.Dispose();
        }

        // A dialog the menu action opens and what the user does in it.
        private sealed class Step { public Func<Form, bool> match; public Action<Form> act; }
        /// <summary>
        /// Matches a dialog by its type and casts it for the action.
        /// </summary>
        private static Step on<T>(Action<T> act) where T : Form => new Step() { match = f => f is T, act = f => act((T)f) };
        /// <summary>
        /// Mono's file dialog is recognised by its type name. Its controls are collected
        /// breadth-first: the list grows while the loop walks it, so nested controls are reached
        /// too. The dialog starts in the folder it used last, so the action first clicks the
        /// "Personal" place, then types the full path into the editable combo box and clicks Save
        /// or Open.
        /// </summary>
        private static Step fileDialog(string path) => new Step()
        {
            match = f => f.GetType().FullName.Contains("CommonDialog"),
            act = f =>
            {
                List<Control> all = new List<Control>() { f };
                for (int i = 0; i < all.Count; i++) all.AddRange(all[i].Controls.Cast<Control>());
                // Mono's dialog starts in the folder it last used; from the home folder on, a
                // full path is taken whatever that was
                typeof(Control).GetMethod("OnClick", Any).Invoke(all.First(c => c.GetType().Name == "PopupButton" && c.Text == "Personal"), new object[] { EventArgs.Empty });
                all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                all.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            }
        };
        /// <summary>
        /// Matches a message box and clicks the button with the given text, ignoring the &amp; that
        /// marks access keys.
        /// </summary>
        private static Step answer(string button) => new Step()
        {
            match = f => f.GetType().Name == "MessageBoxForm",
            act = f => f.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick()
        };

        // Clicks the menu item (path "Menu/Item") and works through the dialogs it opens, in order,
        // until a drawing it starts is done; any other message box is noted and closed. Returns
        // the texts of those message boxes.
        private static List<string> menu(MVFormMain main, string path, params Step[] steps)
        {
            // Each path segment must equal a menu item's text exactly, and First throws when a
            // segment is missing. The click goes through drive, so the dialogs it opens are
            // handled as they appear.
            ToolStripItemCollection items = ((MenuStrip)field(main, "menuStrip1")).Items;
            ToolStripMenuItem item = null;
            foreach (string t in path.Split('/')) { item = items.OfType<ToolStripMenuItem>().First(x => x.Text == t); items = item.DropDownItems; }
            return drive(main, item.PerformClick, steps);
        }

        private static List<string> drive(MVFormMain main, Action action, params Step[] steps)
        {
            // The timer fires on the UI thread. action() blocks while a modal dialog is open, and
            // the ticks keep running inside that dialog's message loop, which is where the steps
            // run. pending marks a form whose action is queued, so the same form is not handled
            // twice. acted keeps every form handled, for the wait below. After 60 seconds any
            // remaining form is closed and "timeout in" plus its title is noted.
            List<string> messages = new List<string>();
            int next = 0;
            Form pending = null;
            List<Form> acted = new List<Form>();
            DateTime deadline = DateTime.Now.AddSeconds(60);
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // The last visible form other than the main window, excluding forms on another
                    // thread, is taken as the one on top.
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f != main && !f.InvokeRequired);
                    if (top == null || top == pending) return;
                    if (DateTime.Now > deadline) { messages.Add("timeout in " + top.Text); top.Close(); return; }
                    // a dialog that was closed but whose ShowDialog has not returned yet: the code
                    // after it has still to run
                    if (acted.Any(f => f != top && f.Modal && !f.Visible && !f.IsDisposed)) return;
                    // Steps are used strictly in order. A dialog that matches neither the next
                    // step nor a message box is left open until the deadline.
                    if (next < steps.Length && steps[next].match(top))
                    {
                        Step step = steps[next++];
                        pending = top;
                        acted.Add(top);
                        // The action is queued with BeginInvoke rather than run inside the tick.
                        // An action that opens another modal dialog then blocks in its own message
                        // loop, not inside the timer handler, and pending is cleared just before
                        // the action runs.
                        top.BeginInvoke((Action)(() => { pending = null; step.act(top); }));
                    }
                    else if (top.GetType().Name == "MessageBoxForm")
                    {
                        // not the program's: Mono's file dialog when the folder it last used is gone
                        string text = (string)field(top, "msgbox_text");
                        // The text is read from Mono's private msgbox_text field, and clicking the
                        // last button closes the box.
                        if (!text.EndsWith("correct directory name.")) messages.Add(text);
                        pending = top;
                        acted.Add(top);
                        top.BeginInvoke((Action)(() => { pending = null; top.Controls.OfType<Button>().Last().PerformClick(); }));
                    }
                };
                timer.Start();
                action();
                waitForDrawing(main);
            }
            // Fails when a scripted dialog never appeared. The message lists the texts noted so
            // far to show what came instead.
            Assert.True(next == steps.Length, "dialog steps done: " + next + " of " + steps.Length + "; " + string.Join(" | ", messages));
            return messages;
        }

        // the drawing of a click on the picture: a task computes the points, BeginInvoke draws
        private static void clickPicture(MVFormMain main)
        {
            // OnClick is raised on the picture box through reflection, since PictureBox offers no
            // PerformClick. The drawing must run without any message box.
            Assert.Empty(drive(main, () => typeof(Control).GetMethod("OnClick", Any).Invoke(field(main, "pBoxMain"), new object[] { EventArgs.Empty })));
        }

        private static void waitForDrawing(MVFormMain main)
        {
            // The wait continues while the calculation task exists and is not completed, or while
            // the tab control is disabled. A null task makes the first test false, so with no task
            // only the tab control counts. Waiting is capped at 60 seconds, and the final pump
            // lets the drawing queued by BeginInvoke reach the screen.
            DateTime end = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < end && (((Task)field(main, "calculationActionWorker_Task"))?.IsCompleted == false || !((TabControl)field(main, "tabControlMain")).Enabled)) pump(20);
            pump();
        }

        private static Bitmap screen(MVFormMain main)
        {
            // The pixels are copied from the screen, not from a control bitmap, so they show what
            // was drawn onto the picture box. That needs the window visible and not covered.
            PictureBox pBox = (PictureBox)field(main, "pBoxMain");
            Bitmap b = new Bitmap(pBox.ClientSize.Width, pBox.ClientSize.Height);
            using (Graphics g = Graphics.FromImage(b)) g.CopyFromScreen(pBox.PointToScreen(Point.Empty), Point.Empty, pBox.ClientSize);
            return b;
        }

        // the page as Paint leaves it (axes only) and after a click (axes and plots): the pixels
        // that differ are the plots
        private static bool[,] plotsOnClick(MVFormMain main)
        {
            ((Control)field(main, "pBoxMain")).Invalidate();
            // Invalidate and pump repaint the page as Paint draws it, with axes only. The click
            // then adds the plots, and every pixel that differs between the two copies is marked
            // as drawn.
            pump();
            Bitmap before = screen(main);
            clickPicture(main);
            Bitmap after = screen(main);
            bool[,] drawn = new bool[after.Width, after.Height];
            for (int x = 0; x < after.Width; x++)
                for (int y = 0; y < after.Height; y++) drawn[x, y] = before.GetPixel(x, y) != after.GetPixel(x, y);
            return drawn;
        }

        private static int count(bool[,] drawn, PointF at, int r)
        {
            // The square is clamped to the array bounds. The centre is truncated with (int),
            // unlike the bitmap count, which rounds.
            int n = 0;
            for (int x = Math.Max(0, (int)at.X - r); x <= Math.Min(drawn.GetLength(0) - 1, (int)at.X + r); x++)
                for (int y = Math.Max(0, (int)at.Y - r); y <= Math.Min(drawn.GetLength(1) - 1, (int)at.Y + r); y++)
                    if (drawn[x, y]) n++;
            return n;
        }

        private static int count(bool[,] drawn) => count(drawn, new PointF(drawn.GetLength(0) / 2, drawn.GetLength(1) / 2), Math.Max(drawn.GetLength(0), drawn.GetLength(1)));

        // a new page: -10 to 10 on both axes, crossing at 0; units from the axes' lengths
        private static Frame pageFrame(MVFormMain main, double ymin = -10, double ymax = 10)
        {
            ((Control)field(main, "pBoxMain")).Invalidate();
            // Here the axes cross in the middle of the page. So left and right come from the x
            // axis run, which spans the full width, and top and bottom from the y axis run. The
            // ranges are not read from the program: they are the new page's −10..10, with ymin and
            // ymax passed in for a changed y range.
            pump();
            Bitmap b = screen(main);
            int[] v = longestDarkRun(b, false), h = longestDarkRun(b, true);
            MVCoordSys cs = new MVCoordSys() { xmin = -10, xmax = 10, ymin = ymin, ymax = ymax };
            return new Frame() { left = h[1], right = h[2], top = v[1], bottom = v[2], xAxis = h[0], cs = cs };
        }

        private static int colourLike(Bitmap b, Color c)
        {
            // A pixel counts when the channel differences add up to less than 60, so anti-aliased
            // shades still count. Example: against OrangeRed (255,69,0), a pixel of (250,80,10)
            // differs by 5 + 11 + 10 = 26 and counts.
            int n = 0;
            for (int x = 0; x < b.Width; x++)
                for (int y = 0; y < b.Height; y++)
                {
                    Color p = b.GetPixel(x, y);
                    if (Math.Abs(p.R - c.R) + Math.Abs(p.G - c.G) + Math.Abs(p.B - c.B) < 60) n++;
                }
            return n;
        }

        /// <summary>
        /// Fills the function dialog for f = sin(x) on 0..6.28 with 200 steps, visible. buttonAdd
        /// puts the definition in the list, and buttonOk closes the dialog.
        /// </summary>
        private static Step sinFunction() => on<MVFormFunction>(f =>
        {
            text(f, "comboBoxName", "f"); text(f, "textBoxFctGreek", "sin(x)"); text(f, "textBoxVariableGreek", "x");
            text(f, "textBoxMin", "0"); text(f, "textBoxMax", "6.28"); text(f, "textBoxSteps", "200"); check(f, "checkBoxVisible", true);
            click(f, "buttonAdd"); click(f, "buttonOk");
        });

        [Fact]
        public void Program_StartsWithItsMenuAndAnEmptyCoordinateSystem()
        {
            MVFormMain main = start();
            try
            {
                // The six menu titles must appear in this order, and there must be a single page,
                // Grafik_1.
                Assert.Equal(new[] { "Datei", "Bearbeiten", "Definitionen", "Berechnungen", "Grafik", "Hilfe" },
                    ((MenuStrip)field(main, "menuStrip1")).Items.Cast<ToolStripItem>().Select(x => x.Text));
                Assert.Equal(new[] { "Grafik_1" }, ((TabControl)field(main, "tabControlMain")).TabPages.Cast<TabPage>().Select(x => x.Text));
                Frame f = pageFrame(main);
                // The frame must span more than 200 pixels in each direction, and a click with
                // nothing defined must change no pixel.
                Assert.True(f.bottom - f.top > 200 && f.right - f.left > 200);
                Assert.Equal(0, count(plotsOnClick(main)));
            }
            finally { close(main); }
        }

        [Fact]
        public void Function_DefinedThroughTheMenu_IsDrawnOnAClick()
        {
            MVFormMain main = start();
            try
            {
                Assert.Empty(menu(main, "Definitionen/Funktionen...", sinFunction()));
                Frame f = pageFrame(main);
                bool[,] drawn = plotsOnClick(main);

                foreach (double x in new[] { 0.5, Math.PI / 2, 3.0, 3 * Math.PI / 2, 6.0 }) Assert.True(count(drawn, f.pix(x, Math.Sin(x)), 2) > 0, "x = " + x);
                // Nothing may be drawn at x = −1, which is outside the function's range 0..6.28,
                // nor at (π/2, −1), which is off the curve.
                Assert.Equal(0, count(drawn, f.pix(-1, 0), 3) + count(drawn, f.pix(Math.PI / 2, -1), 3));
            }
            finally { close(main); }
        }

        [Fact]
        public void ParameterFunctionAndDataSeries_AreDrawnOnASecondPage()
        {
            string file = Path.GetTempFileName();
            // Three tab-separated points: (−8,−8), (−6,−2) and (−4,−6).
            File.WriteAllText(file, "-8\t-8\n-6\t-2\n-4\t-6\n");
            MVFormMain main = start();
            try
            {
                // The admin dialog inserts a second page, and selecting that tab goes through
                // drive so any drawing it starts is awaited.
                Assert.Empty(menu(main, "Grafik/Grafikseiten-Verwaltung...", on<MVFormGraphicsAdmin>(f => { click(f, "buttonInsert"); click(f, "buttonOk"); })));
                TabControl tabs = (TabControl)field(main, "tabControlMain");
                Assert.Equal(new[] { "Grafik_1", "Grafik_2" }, tabs.TabPages.Cast<TabPage>().Select(x => x.Text));
                Assert.Empty(drive(main, () => tabs.SelectedIndex = 1));
                Assert.Empty(menu(main, "Definitionen/Parameterfunktionen...", on<MVFormParameterFunction>(f =>
                {
                    text(f, "comboBoxName", "kreis"); text(f, "textBoxVariableGreek", "t"); text(f, "textBoxFctXtGreek", "5*cos(t)"); text(f, "textBoxFctYtGreek", "5*sin(t)");
                    text(f, "textBoxMin", "0"); text(f, "textBoxMax", "6.2832"); text(f, "textBoxSteps", "200"); check(f, "checkBoxVisible", true);
                    click(f, "buttonAdd"); click(f, "buttonOk");
                })));
                Assert.Empty(menu(main, "Definitionen/Datenreihen...", on<MVFormDataset>(f =>
                {
                    text(f, "comboBoxName", "messung"); text(f, "textBoxFilename", file);
                    text(f, "textBoxColumns", "2"); text(f, "textBoxXColumn", "1"); text(f, "textBoxYColumn", "2"); check(f, "checkBoxVisible", true);
                    click(f, "buttonAdd"); click(f, "buttonOk");
                })));
                Frame fr = pageFrame(main);
                bool[,] drawn = plotsOnClick(main);

                // The circle of radius 5 passes (5,0), (0,−5) and about (−3.5, 3.5), since 5/√2 ≈
                // 3.54. The series segments pass their midpoints: (−7,−5) between the first two
                // points and (−5,−4) between the last two. The centre of the circle stays empty.
                Assert.True(count(drawn, fr.pix(5, 0), 2) > 0 && count(drawn, fr.pix(0, -5), 2) > 0 && count(drawn, fr.pix(-3.5, 3.5), 2) > 0);
                Assert.True(count(drawn, fr.pix(-7, -5), 2) > 0 && count(drawn, fr.pix(-5, -4), 2) > 0);
                Assert.Equal(0, count(drawn, fr.pix(0, 0), 5));
                // Back on the first page a click draws nothing, so both plots were added to the
                // second page only.
                Assert.Empty(drive(main, () => tabs.SelectedIndex = 0));
                Assert.Equal(0, count(plotsOnClick(main)));
            }
            finally { close(main); File.Delete(file); }
        }

        [Fact]
        public void Dgl_RungeKuttaCurveOfYPrimeEqualsY_AndItsDirectionField_AreDrawn()
        {
            MVFormMain main = start();
            try
            {
                // The first-order form opens the methods dialog and comes back after it closes.
                // That is why the third step matches MVFormDgl1Gew again, to add the equation and
                // close. Only Runge-Kutta and the direction field are kept, the field on a 10×10
                // grid.
                Assert.Empty(menu(main, "Definitionen/gewöhnliche Dgl.'s/1. Ordnung...",
                    on<MVFormDgl1Gew>(f =>
                    {
                        text(f, "comboBoxName", "wachstum"); text(f, "textBoxDglFctGreek", "y"); text(f, "textBoxFunctionYGreek", "y"); text(f, "textBoxVariableXGreek", "x");
                        text(f, "textBox_xmin", "-2"); text(f, "textBox_xmax", "2"); text(f, "textBox_h", "0.01"); text(f, "textBox_x0", "0"); text(f, "textBox_y0", "1");
                        check(f, "checkBoxVisible", true);
                        click(f, "buttonMethods");
                    }),
                    on<MVFormDglGewVerfahren>(f =>
                    {
                        foreach (string c in new[] { "checkBoxEuler", "checkBoxEulerImproved", "checkBoxHeun", "checkBoxMidPoint", "checkBoxMilneSimpson", "checkBoxAdamsBashforth" }) check(f, c, false);
                        check(f, "checkBoxRungeKutta", true); check(f, "checkBoxRichtungsfeld", true);
                        text(f, "textBoxRichtungsFeldXSteps", "10"); text(f, "textBoxRichtungsFeldYSteps", "10");
                        click(f, "buttonOk");
                    }),
                    on<MVFormDgl1Gew>(f => { click(f, "buttonAdd"); click(f, "buttonOk"); })));
                // y′ = y with y(0) = 1 gives e^x on −2..2, so the curve must pass (x, e^x) at each
                // whole x in that range.
                Frame fr = pageFrame(main);
                bool[,] drawn = plotsOnClick(main);
                Bitmap b = screen(main);

                // the curve e^x (its method's pen, OrangeRed) and line elements at the field's points
                foreach (double x in new[] { -2, -1, 0, 1, 2 }) Assert.True(count(drawn, fr.pix(x, Math.Exp(x)), 2) > 0, "x = " + x);
                // The pixels are compared by similarity, since the curve's colour is checked in
                // the screen copy rather than as an exact value.
                Assert.True(colourLike(b, Color.OrangeRed) > 50);
                // The direction field must also have drawn something within 2 pixels of (−9,−9),
                // (−3,−3) and (5,5).
                foreach (double p in new[] { -9, -3, 5 }) Assert.True(count(drawn, fr.pix(p, p), 2) > 0, "field at " + p);
            }
            finally { close(main); }
        }

        // a dialog's worker task (the field of that name) done, and the result it hands on shown
        private static void waitForTask(Form f, string taskField)
        {
            // Polls until the named task field holds a completed task, for at most 30 seconds. A
            // field that is still null keeps the loop waiting. The pump afterwards lets the result
            // be shown.
            for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end && ((Task)field(f, taskField))?.IsCompleted != true;) pump(20);
            pump();
        }

        private static void cells(Form f, string grid, int column, params string[] values)
        {
            DataGridView g = (DataGridView)field(f, grid);
            // Writes values down one column, starting at the first row. The grid must already have
            // at least as many rows as there are values.
            for (int i = 0; i < values.Length; i++) g.Rows[i].Cells[column].Value = values[i];
        }

        [Fact]
        public void DglSystem_DefinedThroughTheMenu_GivesSineAndCosine()
        {
            MVFormMain main = start();
            try
            {
                // x1' = x2, x2' = -x1, x1(0) = 0, x2(0) = 1 (the form starts with "x1 x2" and t)
                Assert.Empty(menu(main, "Definitionen/gewöhnliche Dgl.'s/System n-ter Ordnung...",
                    on<MVFormDglSystemGew>(f =>
                    {
                        // Both equations get order 1 in the orders grid.
                        text(f, "comboBoxName", "rotation"); cells(f, "dataGridViewOrdersN", 1, "1", "1");
                        text(f, "textBox_xmin", "0"); text(f, "textBox_xmax", "2"); text(f, "textBox_h", "0.01"); text(f, "textBox_x0", "0");
                        check(f, "checkBoxVisible", true);
                        click(f, "buttonMatrixA");
                    }),
                    on<MVFormDglSystemGewAypr>(f =>
                    {
                        // Column 0 receives 0 and −1, and column 1 receives 1 and 0, so A =
                        // [[0,1],[−1,0]]: x1′ = x2 and x2′ = −x1. The right-hand side is zero, and
                        // with x1(0) = 0 and x2(0) = 1 the solution is x1 = sin t, x2 = cos t.
                        cells(f, "dataGridViewA", 0, "0", "-1"); cells(f, "dataGridViewA", 1, "1", "0"); cells(f, "dataGridViewRt", 0, "0", "0");
                        click(f, "buttonOk");
                    }),
                    on<MVFormDglSystemGew>(f => click(f, "buttonInitialConditions")),
                    on<MVFormDglNGewInitialConditions>(f => { cells(f, "dataGridView", 1, "0", "1"); click(f, "buttonOk"); }),
                    on<MVFormDglSystemGew>(f => { click(f, "buttonAdd"); click(f, "buttonOk"); })));
                string[] atOne = null;
                Assert.Empty(menu(main, "Berechnungen/Datenauswertung und -Export...", on<MVFormPlotDataAndExportTable>(f =>
                {
                    select(f, "comboBoxName", "rotation"); click(f, "buttonUpdate");
                    waitForTask(f, "calculationActionWorker_Task");
                    // Takes the table row whose first cell is "1", the step at t = 1 with h =
                    // 0.01. Its cells are read as strings.
                    atOne = ((DataGridView)field(f, "dataGridView")).Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value).ToArray()).First(r => r[0] == "1");
                    click(f, "buttonCancel");
                })));
                IFormatProvider fp = MCAnalysis.MCOptions.getMainOptionElement().cultureProvider;
                // The cells are parsed with the options' culture provider, and must match sin 1 ≈
                // 0.841471 and cos 1 ≈ 0.540302 to 6 digits.
                Assert.Equal(Math.Sin(1), double.Parse(atOne[1], fp), 6);
                Assert.Equal(Math.Cos(1), double.Parse(atOne[2], fp), 6);
            }
            finally { close(main); }
        }

        // Mono's DataGridView raises SelectionChanged from Rows.Add before the row has its name
        [Fact]
        public void DglAddFcts_ComputedAndSet_WithoutEmptyNameBoxes()
        {
            MVFormMain main = start();
            try
            {
                // Defines y′ = −y with y(0) = 1, the equation the add functions are computed from.
                menu(main, "Definitionen/gewöhnliche Dgl.'s/1. Ordnung...", on<MVFormDgl1Gew>(f =>
                {
                    text(f, "comboBoxName", "abkling"); text(f, "textBoxDglFctGreek", "-y"); text(f, "textBoxFunctionYGreek", "y"); text(f, "textBoxVariableXGreek", "x");
                    text(f, "textBox_xmin", "-2"); text(f, "textBox_xmax", "2"); text(f, "textBox_h", "0.01"); text(f, "textBox_x0", "0"); text(f, "textBox_y0", "1");
                    click(f, "buttonAdd"); click(f, "buttonOk");
                }));
                int rows = 0;
                List<string> messages = menu(main, "Definitionen/Plot-Übersicht...",
                    on<MVFormPlotOverview>(f => click(f, "buttonAddFct")),
                    on<MVFormDglAddFcts>(f =>
                    {
                        // The solutions are computed first, and the dialog's own task is awaited
                        // before z1 = 2*y is set.
                        click(f, "buttonComputeSolutions");
                        waitForTask(f, "actionWorkerSolvingDgl_Task");
                        text(f, "textBoxName", "z1"); text(f, "textBoxGreekFct", "2*y"); click(f, "buttonSetFct"); click(f, "buttonOk");
                    }),
                    on<MVFormPlotOverview>(f => { rows = ((DataGridView)field(f, "dataGridViewAddFcts")).Rows.Count; click(f, "buttonOk"); }));
                // After the add-functions dialog closes, the overview's add-function grid must
                // hold 4 rows. Exactly one message box is expected, the one about the zeros of the
                // characteristic polynomial, which drive notes and closes.
                Assert.Equal(4, rows);
                Assert.Single(messages);
                Assert.StartsWith("Nullstellen des charakteristischen Polynoms", messages[0]);
            }
            finally { close(main); }
        }

        [Fact]
        public void PlotOverview_ListsThePlots()
        {
            MVFormMain main = start();
            try
            {
                menu(main, "Definitionen/Funktionen...", sinFunction());
                List<string> names = null;
                Assert.Empty(menu(main, "Definitionen/Plot-Übersicht...", on<MVFormPlotOverview>(f =>
                {
                    // The first cell of each row in the plot grid holds the plot name, and only f
                    // has been defined.
                    names = ((DataGridView)field(f, "dataGridViewPlots")).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToList();
                    click(f, "buttonCancel");
                })));
                Assert.Equal(new[] { "f" }, names);
            }
            finally { close(main); }
        }

        [Fact]
        public void DataAndExport_WritesThePlottedPointsToATextFile()
        {
            // A file name unique to each run, so leftovers from an earlier run cannot match.
            string file = Path.Combine(Path.GetTempPath(), "ralnemex_export_" + Guid.NewGuid().ToString("N") + ".txt");
            MVFormMain main = start();
            try
            {
                menu(main, "Definitionen/Funktionen...", sinFunction());
                Assert.Empty(menu(main, "Berechnungen/Datenauswertung und -Export...",
                    on<MVFormPlotDataAndExportTable>(f => { select(f, "comboBoxName", "f"); check(f, "checkBoxExportHeaderLine", true); click(f, "buttonExport"); }),
                    fileDialog(file),
                    on<MVFormPlotDataAndExportTable>(f => click(f, "buttonCancel"))));

                string[] lines = File.ReadAllLines(file);
                Assert.Equal("x\tf(x)", lines[0]);
                Assert.Equal(202, lines.Length);
                IFormatProvider fp = MCAnalysis.MCOptions.getMainOptionElement().cultureProvider;
                foreach (string line in new[] { lines[1], lines[51], lines[201] })
                {
                    double[] v = line.Split('\t').Select(x => double.Parse(x, fp)).ToArray();
                    Assert.Equal(Math.Sin(v[0]), v[1], 6);
                }
                Assert.Equal(6.28, double.Parse(lines[201].Split('\t')[0], fp), 6);
            }
            finally { close(main); File.Delete(file); }
        }

        [Fact]
        public void Calculator_Evaluates2Times3Plus4To14()
        {
            MVFormMain main = start();
            try
            {
                string result = null;
                Assert.Empty(menu(main, "Berechnungen/Online-Rechner...", on<MVFormCalculator>(f =>
                {
                    text(f, "textBoxFctGreek", "2*(3+4)"); text(f, "textBoxVariableGreek", "");
                    click(f, "buttonDoCalculation");
                    // The calculation counts as done once buttonDoCalculation is enabled again,
                    // waiting at most 30 seconds. The label holds the real part of the result,
                    // 2·(3+4) = 14.
                    for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end && !((Button)field(f, "buttonDoCalculation")).Enabled;) pump(20);
                    result = ((Label)field(f, "labelResultRe")).Text;
                    click(f, "buttonOk");
                })));
                Assert.Equal("14", result.Trim());
            }
            finally { close(main); }
        }

        [Fact]
        public void Appearance_DrawsThePlotInTheChosenColour()
        {
            MVFormMain main = start();
            try
            {
                menu(main, "Definitionen/Funktionen...", sinFunction());
                clickPicture(main);
                // Before the style change no pixel of the picture is near red. After f is set to
                // Red with width 2, more than 100 pixels must be near red.
                Assert.Equal(0, colourLike(screen(main), Color.Red));
                Assert.Empty(menu(main, "Grafik/Zeichenstile...", on<MVFormAppearance>(f =>
                {
                    select(f, "comboBoxName", "f"); select(f, "comboBoxColor", "Red"); text(f, "textBoxWidth", "2");
                    click(f, "buttonSet"); click(f, "buttonOk");
                })));
                clickPicture(main);
                Assert.True(colourLike(screen(main), Color.Red) > 100);
            }
            finally { close(main); }
        }

        [Fact]
        public void Legend_AppearsAtTheTopRightWhenSwitchedOn()
        {
            MVFormMain main = start();
            try
            {
                menu(main, "Definitionen/Funktionen...", sinFunction());
                Frame fr = pageFrame(main);
                // (7, 8.5) lies in the top-right corner of the −10..10 page. The square of
                // half-width 40 pixels around it must be empty before the legend is switched on
                // and hold more than 50 changed pixels afterwards.
                PointF topRight = fr.pix(7, 8.5);
                Assert.Equal(0, count(plotsOnClick(main), topRight, 40));
                Assert.Empty(menu(main, "Grafik/Legende...", on<MVFormLegend>(f =>
                {
                    select(f, "comboBoxName", "f"); check(f, "checkBoxActive", true); text(f, "textBoxTextGreek", "Sinus"); text(f, "textBoxPosition", "1");
                    check(f, "checkBoxLegendVisible", true); check(f, "checkBoxFrame", true);
                    click(f, "buttonSet"); click(f, "buttonOk");
                })));
                Assert.True(count(plotsOnClick(main), topRight, 40) > 50);
            }
            finally { close(main); }
        }

        [Fact]
        public void Cosys_ChangedRange_ScalesTheCurve()
        {
            MVFormMain main = start();
            try
            {
                menu(main, "Definitionen/Funktionen...", sinFunction());
                Assert.Empty(menu(main, "Grafik/Koordinatensystem...", on<MVFormCosys>(f =>
                {
                    // The new y range is −1.5..1.5, with grid start and step set to match.
                    // pageFrame is given the same range, so pix maps the peaks at ±1 correctly.
                    text(f, "textBoxYmin", "-1.5"); text(f, "textBoxYmax", "1.5"); text(f, "textBoxYstart", "-1.5"); text(f, "textBoxYdelta", "0.5");
                    click(f, "buttonOk");
                })));
                Frame fr = pageFrame(main, -1.5, 1.5);
                bool[,] drawn = plotsOnClick(main);

                // The curve must reach 1 at π/2 and −1 at 3π/2 in the new scale, and nothing may
                // be drawn at (π/2, 0.5), below the peak.
                Assert.True(count(drawn, fr.pix(Math.PI / 2, 1), 2) > 0 && count(drawn, fr.pix(3 * Math.PI / 2, -1), 2) > 0);
                Assert.Equal(0, count(drawn, fr.pix(Math.PI / 2, 0.5), 3));
            }
            finally { close(main); }
        }

        [Fact]
        public void GraphicsAdmin_NewPage_ShowsNoneOfThePlotsOfTheFirst()
        {
            MVFormMain main = start();
            try
            {
                menu(main, "Definitionen/Funktionen...", sinFunction());
                // More than 100 changed pixels on the first page show the function is drawn there.
                // The new second page must then draw nothing.
                Assert.True(count(plotsOnClick(main)) > 100);
                Assert.Empty(menu(main, "Grafik/Grafikseiten-Verwaltung...", on<MVFormGraphicsAdmin>(f => { click(f, "buttonInsert"); click(f, "buttonOk"); })));
                TabControl tabs = (TabControl)field(main, "tabControlMain");
                Assert.Empty(drive(main, () => tabs.SelectedIndex = 1));
                Assert.Equal("Grafik_2", tabs.SelectedTab.Text);
                Assert.Equal(0, count(plotsOnClick(main)));
            }
            finally { close(main); }
        }

        [Fact]
        public void SaveThenOpen_RestoresTheDrawing()
        {
            // The foreign file lives next to the saved one, and the finally block deletes both.
            string file = Path.Combine(Path.GetTempPath(), "ralnemex_" + Guid.NewGuid().ToString("N") + ".ralnemex"), foreign = file + ".foreign.ralnemex";
            MVFormMain main = start();
            try
            {
                menu(main, "Definitionen/Funktionen...", sinFunction());
                Frame fr = pageFrame(main);
                // The first save asks for a name through the file dialog.
                Assert.Empty(menu(main, "Datei/Speichern", fileDialog(file)));
                byte[] saved = File.ReadAllBytes(file);
                // saved over a larger file, then kept apart from a file that was refused
                File.AppendAllText(file, new string('#', 1000));
                // The second save opens no dialog and writes to the same path, so the file has to
                // be rewritten to the same bytes. The 1000 '#' characters appended before must not
                // remain behind the shorter content.
                Assert.Empty(menu(main, "Datei/Speichern"));
                Assert.Equal(saved, File.ReadAllBytes(file));
                // A 4-byte file holding only one int is refused with a single message box.
                File.WriteAllBytes(foreign, BitConverter.GetBytes(12345));
                Assert.Contains("Unbekanntes Datenelement", Assert.Single(menu(main, "Datei/Öffnen...", fileDialog(foreign))));
                // The save after the refused open must write to the file that was saved, not to
                // the foreign one, so the foreign file keeps its 4 bytes.
                Assert.Empty(menu(main, "Datei/Speichern"));
                Assert.Equal(4, new FileInfo(foreign).Length);
                // After Datei/Neu a click draws nothing. Opening the saved file must bring back
                // the sine curve at the same pixels as before.
                Assert.Empty(menu(main, "Datei/Neu"));
                Assert.Equal(0, count(plotsOnClick(main)));
                Assert.Empty(menu(main, "Datei/Öffnen...", fileDialog(file)));
                bool[,] drawn = plotsOnClick(main);

                foreach (double x in new[] { 0.5, Math.PI / 2, 4.5 }) Assert.True(count(drawn, fr.pix(x, Math.Sin(x)), 2) > 0, "x = " + x);
            }
            finally { close(main); File.Delete(file); File.Delete(foreign); }
        }

        // Under Mono the metafile is recorded empty and user32 has no clipboard: the jobs end and
        // report as the code does (the dialog enabled again, at most the copy error).
        [Fact]
        public void EditExportAndCopy_EndAndReportAsTheCodeDoes()
        {
            // The .emf export goes through the file dialog, and the file must exist afterwards.
            string file = Path.Combine(Path.GetTempPath(), "ralnemex_" + Guid.NewGuid().ToString("N") + ".emf");
            MVFormMain main = start();
            try
            {
                menu(main, "Definitionen/Funktionen...", sinFunction());
                Assert.Empty(menu(main, "Bearbeiten/Export...", fileDialog(file)));
                Assert.True(File.Exists(file));
                // Every message the copy produces must mention Kopieren, and the tab control must
                // be enabled again once the job is done.
                List<string> messages = menu(main, "Bearbeiten/Kopieren");
                Assert.All(messages, m => Assert.Contains("Kopieren", m));
                Assert.True(((TabControl)field(main, "tabControlMain")).Enabled);
            }
            finally { close(main); File.Delete(file); }
        }

        #endregion
    }
}
