using MCAnalysis;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace RalneMex
{
    /// <summary>
    /// Draws one graphics page (MVGraphics) into the client area of a PictureBox, or into a
    /// metafile of the same size: the coordinate system, the computed points of the plots and the
    /// legend. drawingSetup has to run first; it lays out the coordinate system in the client area.
    /// Only the points are drawn, nothing is calculated here: every plot brings its dataPt (column 0
    /// = x, column 1 = y; a system has function k in column k; add functions start at
    /// getAddFctArrayOffset()). Points with a non-finite value are left out, and everything is
    /// clipped to the coordinate system.
    /// </summary>
    public class MVFormGraphics
    {
        /// <summary>
        /// What a calculation task takes along and brings back to the UI thread. The forms derive
        /// their own class from it and set mvCalcParams.
        /// </summary>
        public class MVCalculationObjPassed_Base
        {
            public enum MVCalcPurpose { UNDEF, DRAW_PICTUREBOX, DRAW_EMFFILE, DRAW_EMFCLIPBOARD, UPDATE_TABLE, EXPORT_TABLE }

            public MVCalcPurpose purpose;
            public MVSinglePlot.MVSinglePlotError rc;
            public string excStr;
            public string fileName;
            public List<MVSinglePlot> mvPlotList;
            public MVSinglePlot.MVCalcParams mvCalcParams;

            public MVCalculationObjPassed_Base(MVCalcPurpose purpose)
            {
                this.purpose = purpose;
                rc = MVSinglePlot.MVSinglePlotError.NO_ERROR;
                excStr = string.Empty;
                fileName = string.Empty;
                mvPlotList = new List<MVSinglePlot>();
            }
        }

        // Used when no menu height is passed; the margins and the font follow this line height.
        private const int Const_DefaultLineHeight = 24;
        private const float Const_TickLength = 3.0f;
        private const string Const_LegendVarSymbol = "$y";

        private readonly MVGraphics mvGraphics;
        private readonly PictureBox pBox;
        private MVCoordSys cs;
        private RectangleF area;
        private int lineHeight;
        private bool csValid;

        public MVFormGraphics(MVGraphics g, PictureBox pBox)
        {
            mvGraphics = g;
            this.pBox = pBox;
        }

        /// <summary>
        /// The menu height sets the line height: the font is half of it, and the margins around the
        /// coordinate system leave room for the axis numbers when an axis lies on the border.
        /// </summary>
        public void drawingSetup(int menuHeight)
        {
            cs = mvGraphics.cs;
            lineHeight = menuHeight > 0 ? menuHeight : Const_DefaultLineHeight;

            Size size = pBox.ClientSize;
            area = RectangleF.FromLTRB((int)(3.5f * lineHeight), lineHeight, size.Width - lineHeight, size.Height - (int)(1.5f * lineHeight));

            // A range that cannot be mapped (empty, or not positive on a log axis) draws nothing.
            csValid = area.Width > 0 && area.Height > 0 && cs.xmax > cs.xmin && cs.ymax > cs.ymin
                && (!isLogX() || cs.xmin > 0.0) && (!isLogY() || cs.ymin > 0.0);
        }

        #region coordinate system

        /// <summary>
        /// Grid lines (when switched on) at the grid positions, the axes crossing at x0, ticks and
        /// numbers at the grid positions and the axis labels. A log axis has its grid at 1..9 times
        /// each decade from the grid start and its numbers at the decades; with yStyle_dB the y
        /// numbers read 20*log10(y).
        /// </summary>
        public void drawCoordinateSystem(Graphics g)
        {
            if (!csValid) return;

            List<double> xGrid = getGridValues(cs.grid_xstart, cs.grid_xdelta, cs.xmin, cs.xmax, isLogX());
            List<double> yGrid = getGridValues(cs.grid_ystart, cs.grid_ydelta, cs.ymin, cs.ymax, isLogY());

            using (Pen gridPen = new Pen(Color.LightGray, 1.0f))
            using (Pen axisPen = new Pen(Color.Black, 1.0f))
            using (Font font = createFont())
            using (Brush brush = new SolidBrush(Color.Black))
            {
                // grid and axes on whole pixels, so that they stay sharp with anti-aliasing
                if (cs.grid_LinesVisible)
                {
                    foreach (double x in xGrid) { float px = (float)Math.Round(xToPix(x)); g.DrawLine(gridPen, px, area.Top, px, area.Bottom); }
                    foreach (double y in yGrid) { float py = (float)Math.Round(yToPix(y)); g.DrawLine(gridPen, area.Left, py, area.Right, py); }
                }

                // The axes cross at x0; an x0 outside the range puts the axis on the border.
                float ax = (float)Math.Round(Math.Max(area.Left, Math.Min(area.Right, xToPix(cs.x0[0]))));
                float ay = (float)Math.Round(Math.Max(area.Top, Math.Min(area.Bottom, yToPix(cs.x0[1]))));
                if (float.IsNaN(ax)) ax = area.Left;
                if (float.IsNaN(ay)) ay = area.Bottom;
                g.DrawLine(axisPen, area.Left, ay, area.Right, ay);
                g.DrawLine(axisPen, ax, area.Top, ax, area.Bottom);

                // Numbers that would overlap the one before are left out.
                float lastRight = float.NegativeInfinity;
                foreach (double x in xGrid)
                {
                    float px = (float)xToPix(x);
                    g.DrawLine(axisPen, px, ay - Const_TickLength, px, ay + Const_TickLength);
                    if (!isLabelled(x, cs.grid_xstart, isLogX())) continue;
                    string s = getAxisValueString(x, isLogX() ? 0.0 : cs.grid_xdelta, false);
                    SizeF sz = g.MeasureString(s, font);
                    if (px - sz.Width / 2 < lastRight + 2) continue;
                    g.DrawString(s, font, brush, px - sz.Width / 2, ay + Const_TickLength);
                    lastRight = px + sz.Width / 2;
                }
                float lastTop = float.PositiveInfinity;
                foreach (double y in yGrid)
                {
                    float py = (float)yToPix(y);
                    g.DrawLine(axisPen, ax - Const_TickLength, py, ax + Const_TickLength, py);
                    if (!isLabelled(y, cs.grid_ystart, isLogY())) continue;
                    string s = getAxisValueString(y, isLogY() ? 0.0 : cs.grid_ydelta, isLogY() && cs.yStyle_dB);
                    SizeF sz = g.MeasureString(s, font);
                    if (py + sz.Height / 2 > lastTop - 1) continue;
                    g.DrawString(s, font, brush, ax - Const_TickLength - sz.Width, py - sz.Height / 2);
                    lastTop = py - sz.Height / 2;
                }

                if (!string.IsNullOrEmpty(cs.labelx))
                {
                    SizeF sz = g.MeasureString(cs.labelx, font);
                    g.DrawString(cs.labelx, font, brush, area.Right - sz.Width, ay - Const_TickLength - sz.Height);
                }
                if (!string.IsNullOrEmpty(cs.labely))
                {
                    g.DrawString(cs.labely, font, brush, ax + Const_TickLength, area.Top);
                }
            }
        }

        private static List<double> getGridValues(double start, double delta, double min, double max, bool log)
        {
            List<double> values = new List<double>();
            if (delta <= 0.0) return values;

            if (log)
            {
                if (start <= 0.0) return values;
                for (double decade = start; decade <= max; decade *= 10.0)
                {
                    for (int m = 1; m <= 9; m++)
                    {
                        double v = decade * m;
                        if (v > max * (1.0 + 1e-12)) break;
                        if (v >= min * (1.0 - 1e-12)) values.Add(v);
                    }
                }
                return values;
            }

            // The first grid value in the range, counted from the grid start in whole steps.
            double k = Math.Max(0.0, Math.Ceiling((min - start) / delta - 1e-9));
            for (double v = start + k * delta; v <= max + 1e-9 * delta; v = start + ++k * delta)
            {
                values.Add(v);
            }
            return values;
        }

        // a log axis has its numbers at the decades of its grid only
        private static bool isLabelled(double v, double start, bool log)
        {
            if (!log) return true;
            double decades = Math.Log10(v / start);
            return Math.Abs(decades - Math.Round(decades)) < 1e-9;
        }

        private static string getAxisValueString(double v, double delta, bool dB)
        {
            if (dB) v = 20.0 * Math.Log10(v);
            // A sum of steps that should give zero (e.g. -1 + 0.1*10) shows as 0.
            if (Math.Abs(v) < 1e-9 * delta) v = 0.0;
            return v.ToString("G4", MCOptions.getMainOptionElement().cultureProvider);
        }

        #endregion

        #region plots

        /// <summary>
        /// A function, parameter function, data series or Dgl curve: column 1 over column 0. A Dgl
        /// curve of one method is drawn with the pen of that method.
        /// </summary>
        public void drawSinglePlot(Graphics g, MVSinglePlot p)
        {
            if (!csValid || p.dataPt == null) return;
            drawCurve(g, p.dataPt, 0, 1, getPlotPen(p));
        }

        /// <summary>
        /// One line element per row of dataPt (column 0 = x, 1 = y, 2 = slope y'), centred on its
        /// point, with the direction of the slope. Its length follows the grid of nrOfDirFieldX
        /// times nrOfDirFieldY elements over the coordinate system.
        /// </summary>
        public void drawSinglePlot_DirectionField(Graphics g, RalneMex1Gew p)
        {
            if (!csValid || p.dataPt == null || p.dataPt.GetLength(1) < 3) return;

            double half = 0.4 * Math.Min(area.Width / p.nrOfDirFieldX, area.Height / p.nrOfDirFieldY);
            using (Pen pen = createPen(getPlotPen(p)))
            {
                for (int i = 0; i < p.dataPt.GetLength(0); i++)
                {
                    double x = p.dataPt[i, 0], y = p.dataPt[i, 1];
                    double px = xToPix(x), py = yToPix(y);
                    // direction (1, y') in pixels: the axis scales at the point
                    double vx = xScale(x), vy = yScale(y) * p.dataPt[i, 2];
                    double len = Math.Sqrt(vx * vx + vy * vy);
                    if (!isFinite(px, py, len) || len == 0.0) continue;
                    vx *= half / len; vy *= half / len;
                    drawClippedLine(g, pen, px - vx, py - vy, px + vx, py + vy);
                }
            }
        }

        /// <summary>
        /// Every function of the system that is shown in the coordinate system, with its own pen:
        /// function k (1-based, hidden ones counted) is column k.
        /// </summary>
        public void drawSinglePlot_DglSystem(Graphics g, RalneMexSysGew p)
        {
            if (!csValid || p.dataPt == null) return;

            int k = 0;
            foreach (RalneMexSysGew.RalneMexSysFct sysFct in p.ralneMexSysFctList)
            {
                k++;
                if (sysFct.visibleInCoordSys == RalneMexSysGew.RalneMexSysFct.RalneMexSysGewCoordSys.NONE) continue;
                if (k >= p.dataPt.GetLength(1)) break;
                drawCurve(g, p.dataPt, 0, k, sysFct.mvPen);
            }
        }

        /// <summary>
        /// The visible numeric add functions of a Dgl curve (they follow the method's solution).
        /// Symbolic add functions and full solutions are plots of their own in the plot list.
        /// </summary>
        public void drawAddFctPlots(Graphics g, RalneMexGew p)
        {
            if (!csValid || p.dataPt == null || p.mvAddFctList == null) return;

            for (int i = 0; i < p.mvAddFctList.Count; i++)
            {
                MVAddDglFct addFct = p.mvAddFctList[i];
                if (!isDrawnAddFct(addFct)) continue;
                int col = p.getAddFctArrayOffset() + i;
                if (col >= p.dataPt.GetLength(1)) break;
                drawCurve(g, p.dataPt, 0, col, addFct.mvPen);
            }
        }

        private static bool isDrawnAddFct(MVAddDglFct addFct)
        {
            return addFct.visible && addFct.mvAddFctType == MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT;
        }

        private void drawCurve(Graphics g, double[,] dataPt, int colX, int colY, MVPen mvPen)
        {
            int n = dataPt.GetLength(0);
            double[] px = new double[n], py = new double[n];
            for (int i = 0; i < n; i++)
            {
                px[i] = xToPix(dataPt[i, colX]);
                py[i] = yToPix(dataPt[i, colY]);
            }

            using (Pen pen = createPen(mvPen))
            {
                switch (mvPen.curveStyle)
                {
                    case MVPen.MVCurveStyle.MVSTAIRS:
                        // each value holds until the next x: horizontal, then vertical
                        double[] sx = new double[2 * n], sy = new double[2 * n];
                        for (int i = 0; i < n; i++)
                        {
                            sx[2 * i] = px[i]; sy[2 * i] = py[i];
                            sx[2 * i + 1] = i + 1 < n ? px[i + 1] : double.NaN; sy[2 * i + 1] = py[i];
                        }
                        drawLines(g, pen, sx, sy);
                        break;
                    case MVPen.MVCurveStyle.MVCROSSES:
                    case MVPen.MVCurveStyle.MVCIRCLES:
                        GraphicsState state = g.Save();
                        g.SetClip(area);
                        for (int i = 0; i < n; i++)
                        {
                            if (isFinite(px[i], py[i]) && area.Contains((float)px[i], (float)py[i])) drawMarker(g, pen, mvPen.curveStyle, (float)px[i], (float)py[i]);
                        }
                        g.Restore(state);
                        break;
                    case MVPen.MVCurveStyle.MVBARS_VERTICAL:
                        // from the x axis (at x0) to the value
                        double baseLine = Math.Max(area.Top, Math.Min(area.Bottom, yToPix(cs.x0[1])));
                        if (double.IsNaN(baseLine)) baseLine = area.Bottom;
                        for (int i = 0; i < n; i++) drawClippedLine(g, pen, px[i], baseLine, px[i], py[i]);
                        break;
                    default:
                        drawLines(g, pen, px, py);
                        break;
                }
            }
        }

        private float getMarkerSize(Pen pen) { return 3.0f + pen.Width; }

        private void drawMarker(Graphics g, Pen pen, MVPen.MVCurveStyle style, float x, float y)
        {
            float r = getMarkerSize(pen);
            if (style == MVPen.MVCurveStyle.MVCIRCLES)
            {
                g.DrawEllipse(pen, x - r, y - r, 2 * r, 2 * r);
            }
            else
            {
                g.DrawLine(pen, x - r, y - r, x + r, y + r);
                g.DrawLine(pen, x - r, y + r, x + r, y - r);
            }
        }

        /// <summary>
        /// A polyline in pixels; a non-finite point breaks it. Each piece is clipped to the
        /// coordinate system in double precision, so far-off points never reach GDI+.
        /// </summary>
        private void drawLines(Graphics g, Pen pen, double[] px, double[] py)
        {
            List<PointF> run = new List<PointF>();
            for (int i = 1; i < px.Length; i++)
            {
                double x1 = px[i - 1], y1 = py[i - 1], x2 = px[i], y2 = py[i];
                if (!isFinite(x1, y1) || !isFinite(x2, y2) || !clipLine(ref x1, ref y1, ref x2, ref y2))
                {
                    flushLines(g, pen, run);
                    continue;
                }
                // a clipped start begins a new piece
                if (x1 != px[i - 1] || y1 != py[i - 1]) flushLines(g, pen, run);
                if (run.Count == 0) run.Add(new PointF((float)x1, (float)y1));
                run.Add(new PointF((float)x2, (float)y2));
                if (x2 != px[i] || y2 != py[i]) flushLines(g, pen, run);
            }
            flushLines(g, pen, run);
        }

        private static void flushLines(Graphics g, Pen pen, List<PointF> run)
        {
            if (run.Count >= 2) g.DrawLines(pen, run.ToArray());
            run.Clear();
        }

        private void drawClippedLine(Graphics g, Pen pen, double x1, double y1, double x2, double y2)
        {
            if (isFinite(x1, y1) && isFinite(x2, y2) && clipLine(ref x1, ref y1, ref x2, ref y2))
            {
                g.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
            }
        }

        /// <summary>
        /// Liang-Barsky: cuts the segment to the coordinate system; false if nothing of it is inside.
        /// </summary>
        private bool clipLine(ref double x1, ref double y1, ref double x2, ref double y2)
        {
            double dx = x2 - x1, dy = y2 - y1;
            double[] p = { -dx, dx, -dy, dy };
            double[] q = { x1 - area.Left, area.Right - x1, y1 - area.Top, area.Bottom - y1 };
            double t0 = 0.0, t1 = 1.0;
            for (int i = 0; i < 4; i++)
            {
                if (p[i] == 0.0)
                {
                    if (q[i] < 0.0) return false;
                    continue;
                }
                double t = q[i] / p[i];
                if (p[i] < 0.0) { if (t > t1) return false; if (t > t0) t0 = t; }
                else { if (t < t0) return false; if (t < t1) t1 = t; }
            }
            if (t1 < 1.0) { x2 = x1 + t1 * dx; y2 = y1 + t1 * dy; }
            if (t0 > 0.0) { x1 += t0 * dx; y1 += t0 * dy; }
            return true;
        }

        #endregion

        #region legend

        private class MVLegendEntry
        {
            public int position;
            public MVPen mvPen;
            public string text;
        }

        /// <summary>
        /// With the page's legendVisible: one line per active legend of a drawn plot, in the order
        /// of the legend positions, at the top right of the coordinate system; with legendFrameDraw
        /// on a framed white box. "$y" in a Dgl legend text stands for the name of the curve.
        /// </summary>
        public void drawLegend(Graphics g, List<MVSinglePlot> plots)
        {
            if (!csValid || !mvGraphics.mvSettings.legendVisible) return;

            List<MVLegendEntry> entries = new List<MVLegendEntry>();
            foreach (MVSinglePlot p in plots)
            {
                if (p.hasDrawableData) addLegendEntries(p, entries);
            }
            if (entries.Count == 0) return;
            entries = entries.OrderBy(x => x.position).ToList();

            using (Font font = createFont())
            using (Brush brush = new SolidBrush(Color.Black))
            {
                float pad = lineHeight / 4.0f, sample = 1.5f * lineHeight, rowHeight = font.GetHeight(g) + pad;
                float textWidth = entries.Max(x => g.MeasureString(x.text, font).Width);
                RectangleF box = new RectangleF(0, 0, 3 * pad + sample + textWidth, pad + entries.Count * rowHeight);
                box.Location = new PointF(area.Right - pad - box.Width, area.Top + pad);

                if (mvGraphics.mvSettings.legendFrameDraw)
                {
                    g.FillRectangle(Brushes.White, box);
                    g.DrawRectangle(Pens.Black, box.X, box.Y, box.Width, box.Height);
                }

                float top = box.Top + pad;
                foreach (MVLegendEntry entry in entries)
                {
                    float mid = top + (rowHeight - pad) / 2;
                    using (Pen pen = createPen(entry.mvPen))
                    {
                        switch (entry.mvPen.curveStyle)
                        {
                            case MVPen.MVCurveStyle.MVCROSSES:
                            case MVPen.MVCurveStyle.MVCIRCLES:
                                drawMarker(g, pen, entry.mvPen.curveStyle, box.Left + pad + sample / 2, mid);
                                break;
                            case MVPen.MVCurveStyle.MVBARS_VERTICAL:
                                g.DrawLine(pen, box.Left + pad + sample / 2, top, box.Left + pad + sample / 2, top + rowHeight - pad);
                                break;
                            default:
                                g.DrawLine(pen, box.Left + pad, mid, box.Left + pad + sample, mid);
                                break;
                        }
                    }
                    g.DrawString(entry.text, font, brush, box.Left + 2 * pad + sample, top);
                    top += rowHeight;
                }
            }
        }

        private static void addLegendEntries(MVSinglePlot p, List<MVLegendEntry> entries)
        {
            if (!(p is RalneMexGew dgl))
            {
                addLegendEntry(entries, p.mvLegend, p.mvPen, null);
                return;
            }

            // A Dgl curve of one method shows the legend of that method; a curve built from an
            // add function has no method of its list and shows its own.
            RalneMexMethod method = dgl.mvMethodList?.Find(x => x.mvMethodType == dgl.mvMethodType);
            MVLegendData legend = method?.mvLegend ?? p.mvLegend;
            if (p is RalneMexSysGew sys)
            {
                foreach (RalneMexSysGew.RalneMexSysFct sysFct in sys.ralneMexSysFctList)
                {
                    if (sysFct.visibleInCoordSys != RalneMexSysGew.RalneMexSysFct.RalneMexSysGewCoordSys.NONE) addLegendEntry(entries, legend, sysFct.mvPen, sysFct.name);
                }
            }
            else
            {
                // the y name is asked for only where the text uses it
                if (legend.active) addLegendEntry(entries, legend, method?.mvPen ?? p.mvPen, legend.text.Contains(Const_LegendVarSymbol) ? p.getPlotYNameString() : null);
            }

            if (dgl.mvAddFctList == null) return;
            foreach (MVAddDglFct addFct in dgl.mvAddFctList)
            {
                if (isDrawnAddFct(addFct)) addLegendEntry(entries, addFct.mvLegend, addFct.mvPen, addFct.name);
            }
        }

        private static void addLegendEntry(List<MVLegendEntry> entries, MVLegendData legend, MVPen mvPen, string yName)
        {
            if (!legend.active) return;
            string text = legend.text;
            if (yName != null) text = text.Replace(Const_LegendVarSymbol, yName);
            entries.Add(new MVLegendEntry() { position = legend.position, mvPen = mvPen, text = text });
        }

        #endregion

        #region helpers

        private bool isLogX() { return cs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM; }
        private bool isLogY() { return cs.yStyle == MVCoordSys.mvCSStyle.LOGARITHM; }

        private static double toAxis(double v, bool log) { return log ? (v > 0.0 ? Math.Log10(v) : double.NaN) : v; }

        private double xToPix(double x)
        {
            bool log = isLogX();
            return area.Left + (toAxis(x, log) - toAxis(cs.xmin, log)) / (toAxis(cs.xmax, log) - toAxis(cs.xmin, log)) * area.Width;
        }

        // dB on a log axis: the magnitude |y| is shown
        private double yToPix(double y)
        {
            bool log = isLogY();
            if (log && cs.yStyle_dB) y = Math.Abs(y);
            return area.Bottom - (toAxis(y, log) - toAxis(cs.ymin, log)) / (toAxis(cs.ymax, log) - toAxis(cs.ymin, log)) * area.Height;
        }

        // pixels per unit at x and at y (negative: y grows upwards)
        private double xScale(double x)
        {
            return isLogX() ? area.Width / ((Math.Log10(cs.xmax) - Math.Log10(cs.xmin)) * x * Math.Log(10.0)) : area.Width / (cs.xmax - cs.xmin);
        }

        private double yScale(double y)
        {
            if (isLogY() && cs.yStyle_dB) y = Math.Abs(y);
            return -(isLogY() ? area.Height / ((Math.Log10(cs.ymax) - Math.Log10(cs.ymin)) * y * Math.Log(10.0)) : area.Height / (cs.ymax - cs.ymin));
        }

        private static bool isFinite(params double[] values)
        {
            foreach (double v in values) { if (double.IsNaN(v) || double.IsInfinity(v)) return false; }
            return true;
        }

        private Font createFont()
        {
            return new Font(FontFamily.GenericSansSerif, lineHeight / 2.0f, GraphicsUnit.Pixel);
        }

        private static Pen createPen(MVPen mvPen)
        {
            return new Pen(Color.FromName(mvPen.color), mvPen.width) { DashStyle = mvPen.dashStyle };
        }

        /// <summary>
        /// A Dgl curve of one method is drawn with the pen of that method, if its list has it.
        /// </summary>
        private static MVPen getPlotPen(MVSinglePlot p)
        {
            if (p is RalneMexGew dgl)
            {
                RalneMexMethod method = dgl.mvMethodList?.Find(x => x.mvMethodType == dgl.mvMethodType);
                if (method != null) return method.mvPen;
            }
            return p.mvPen;
        }

        #endregion
    }
}
