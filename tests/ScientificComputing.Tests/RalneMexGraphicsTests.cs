using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MVc2;
using RalneMex;
using Xunit;

namespace ScientificComputing.Tests
{
    // MVFormGraphics draws into a Bitmap the way MVFormMain draws into its PictureBox:
    // drawingSetup(menu height), drawCoordinateSystem, the plots, drawLegend. The plots carry
    // their points in dataPt, filled here by hand.
    public class RalneMexGraphicsTests
    {
        private static MVGraphics page(double xmin, double xmax, double ymin, double ymax, double x0y)
        {
            MVGraphics page = new MVGraphics("Grafik_1");
            MVCoordSys cs = page.cs;
            cs.xmin = xmin; cs.xmax = xmax; cs.ymin = ymin; cs.ymax = ymax;
            // the y axis on the left border: the tests find the coordinate system by its axes
            cs.x0[0] = xmin; cs.x0[1] = x0y;
            cs.xStyle = cs.yStyle = MVCoordSys.mvCSStyle.LINEAR;
            return page;
        }

        private static MVPen pen(string color, MVPen.MVCurveStyle style = MVPen.MVCurveStyle.MVLINEAR)
        {
            return new MVPen() { color = color, dashStyle = DashStyle.Solid, curveStyle = style, width = 1.0f };
        }

        private static T plot<T>(T p, MVPen mvPen, params double[][] rows) where T : MVSinglePlot
        {
            p.name = "p"; p.visible = true; p.mvPen = mvPen;
            p.mvLegend = new MVLegendData() { active = false, text = "", position = 0 };
            p.dataPt = new double[rows.Length, rows.Length > 0 ? rows[0].Length : 2];
            for (int i = 0; i < rows.Length; i++) for (int j = 0; j < rows[i].Length; j++) p.dataPt[i, j] = rows[i][j];
            p.hasDrawableData = true;
            return p;
        }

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
        // black vertical line (left border), the x axis the longest black horizontal one.
        private sealed class Frame
        {
            public float left, top, right, bottom, xAxis;
            public MVCoordSys cs;
            public PointF pix(double x, double y) => new PointF(
                (float)(left + (x - cs.xmin) / (cs.xmax - cs.xmin) * (right - left)),
                (float)(bottom - (y - cs.ymin) / (cs.ymax - cs.ymin) * (bottom - top)));
        }

        private static int[] longestBlackRun(Bitmap b, bool horizontal)
        {
            int[] best = { 0, 0, -1 };
            int lines = horizontal ? b.Height : b.Width, length = horizontal ? b.Width : b.Height;
            for (int l = 0; l < lines; l++)
            {
                for (int i = 0, start = 0; i <= length; i++)
                {
                    if (i < length && (horizontal ? b.GetPixel(i, l) : b.GetPixel(l, i)).ToArgb() == Color.Black.ToArgb()) continue;
                    if (i - 1 - start > best[2] - best[1]) best = new[] { l, start, i - 1 };
                    start = i + 1;
                }
            }
            return best;
        }

        private static Frame frame(MVGraphics page)
        {
            Bitmap b = draw(page);
            int[] v = longestBlackRun(b, false), h = longestBlackRun(b, true);
            return new Frame() { left = v[0], top = v[1], bottom = v[2], right = h[2], xAxis = h[0], cs = page.cs };
        }

        private static int count(Bitmap b, Color c, PointF at, int r)
        {
            int n = 0;
            for (int x = (int)Math.Round(at.X) - r; x <= (int)Math.Round(at.X) + r; x++)
                for (int y = (int)Math.Round(at.Y) - r; y <= (int)Math.Round(at.Y) + r; y++)
                    if (x >= 0 && y >= 0 && x < b.Width && y < b.Height && b.GetPixel(x, y).ToArgb() == c.ToArgb()) n++;
            return n;
        }

        private static int count(Bitmap b, Color c) => count(b, c, new PointF(b.Width / 2, b.Height / 2), Math.Max(b.Width, b.Height));

        [Fact]
        public void CoordinateSystem_DrawsTheGridFromItsStartAndStep_AndTheAxesThroughX0()
        {
            MVGraphics p = page(0, 6, -1, 1, 0);
            p.cs.grid_xstart = 0.5; p.cs.grid_xdelta = 1; p.cs.grid_ystart = -1; p.cs.grid_ydelta = 0.5;
            p.cs.grid_LinesVisible = true;
            Bitmap b = draw(p);
            Frame f = frame(p);

            Assert.InRange(f.xAxis - f.pix(0, 0).Y, -1, 1); // x axis at x0.y = 0
            Assert.True(count(b, Color.LightGray, f.pix(3.5, 0.75), 1) > 0); // grid x = 0.5 + 3
            Assert.Equal(0, count(b, Color.LightGray, f.pix(3.0, 0.75), 1));
            p.cs.grid_LinesVisible = false;
            Assert.Equal(0, count(draw(p), Color.LightGray));
        }

        [Fact]
        public void LogAxis_PutsEachDecadeAtTheSameDistance()
        {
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
            MVGraphics p = page(0, 4, -2, 2, 0);
            MVSinglePlot pf = plot(new MVParameterFct(), pen("Green", style), new[] { 1.0, 1, 0 }, new[] { 3.0, -1, 1 });
            Bitmap b = draw(p, (fg, g) => fg.drawSinglePlot(g, pf));

            Assert.Equal(coloured, count(b, Color.Green, frame(p).pix(x, y), r) > 0);
        }

        [Fact]
        public void Curve_LeavesOutNonFiniteValues_AndClipsFarPointsToTheCoordinateSystem()
        {
            MVGraphics p = page(0, 4, -1, 1, 0);
            MVSinglePlot ds = plot(new MVDatasetDefinition(), pen("Blue"),
                new[] { 0.0, 0.5 }, new[] { 1.0, double.NaN }, new[] { 2.0, 0.5 }, new[] { 3.0, 0.5 }, new[] { 3.5, 1e300 });
            Bitmap b = draw(p, (fg, g) => fg.drawSinglePlot(g, ds));
            Frame f = frame(p);

            Assert.Equal(0, count(b, Color.Blue, f.pix(0.5, 0.5), 3));
            Assert.True(count(b, Color.Blue, f.pix(2.5, 0.5), 1) > 0);
            // the segment to 1e300 runs up to the top border and no further
            Assert.True(count(b, Color.Blue, f.pix(3.0, 1.0), 2) > 0);
            for (int y = 0; y < f.top - 1; y++)
                for (int x = 0; x < b.Width; x++) Assert.NotEqual(Color.Blue.ToArgb(), b.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void DirectionField_DrawsOneLineElementPerPointAlongItsSlope()
        {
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
            Assert.True(count(b, Color.DarkGray, new PointF(c0.X + 15, c0.Y), 1) > 0);
            Assert.Equal(0, count(b, Color.DarkGray, new PointF(c0.X, c0.Y - 8), 2));
            Assert.True(count(b, Color.DarkGray, d, 1) > 0);
            Assert.Equal(0, count(b, Color.DarkGray, new PointF(c1.X + 15, c1.Y), 2));
        }

        [Fact]
        public void DglSystem_DrawsEachShownFunctionFromItsColumnWithItsPen()
        {
            MVGraphics p = page(0, 4, -2, 2, 0);
            RalneMexSysGew sys = plot(new RalneMexSysGew(), pen("Black"), new[] { 0.0, 1, -1, 0.5 }, new[] { 4.0, 1, -1, 0.5 });
            sys.ralneMexSysFctList = new List<RalneMexSysGew.RalneMexSysFct>();
            string[] colors = { "Blue", "Red", "Green" };
            for (int k = 0; k < 3; k++)
            {
                var sysFct = new RalneMexSysGew.RalneMexSysFct("x" + (k + 1)) { name = "x" + (k + 1), mvPen = pen(colors[k]) };
                sysFct.visibleInCoordSys = k == 1 ? RalneMexSysGew.RalneMexSysFct.RalneMexSysGewCoordSys.NONE : RalneMexSysGew.RalneMexSysFct.RalneMexSysGewCoordSys.LEFT;
                sys.ralneMexSysFctList.Add(sysFct);
            }
            Bitmap b = draw(p, (fg, g) => fg.drawSinglePlot_DglSystem(g, sys));
            Frame f = frame(p);

            Assert.True(count(b, Color.Blue, f.pix(2, 1), 1) > 0);
            Assert.Equal(0, count(b, Color.Red));
            Assert.True(count(b, Color.Green, f.pix(2, 0.5), 1) > 0);
        }

        [Fact]
        public void Legend_ShowsTheActiveEntriesOfDrawnPlots_WhenThePageShowsALegend()
        {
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
    }
}
