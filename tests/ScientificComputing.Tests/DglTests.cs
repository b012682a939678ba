/*
 * Solves ordinary differential equations of first, second and n-th order and systems by the routes
 * the program takes, and checks the numbers against closed forms. The helpers build calculation
 * parameters from an empty model and a plot coordinate system, fill a first-order equation, and
 * run prepareSinglePlot. After that, dataPt holds one row per step: x in column 0, the solution
 * after it, and add functions from getAddFctArrayOffset on. Symbolic solutions come from MCDglNGew
 * or MCDglSysGew as a list of add functions, looked up by yName and evaluated with their own
 * constants plus x.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using MCAnalysis;
using MVc2;
using RalneMex;
using Xunit;
using MethodType = RalneMex.RalneMexMethod.MVMethodType;

namespace ScientificComputing.Tests
{
    // Ordinary differential equations of RalneMex: the numeric methods as the plot calculation
    // runs them (prepareSinglePlot of a copy with its method), the symbolic solutions as the add
    // function dialogs ask for them, the pictures of the Dgl forms.
    public class DglTests
    {
        /// <summary>
        /// Only the coordinate system and the constant list are set. Constants passed here are the
        /// global ones an equation sees, and null becomes an empty list.
        /// </summary>
        private static MVSinglePlot.MVCalcParams calcParams(List<MCScalar> constants = null)
        {
            MVSinglePlot.MVCalcParams p = new MVSinglePlot.MVCalcParams(new MVModel(), new MVGraphics());
            p.cs = new MVCoordSys(MVCoordSys.mvCSType.PLOT);
            p.mcScalarList = constants ?? new List<MCScalar>();
            return p;
        }

        /// <summary>
        /// Fills y' = f(x, y) with start point (x0, y0), range and step h. The step count the
        /// object reports follows from these, e.g. [0, 1] with h = 0.1 gives 10.
        /// </summary>
        private static RalneMex1Gew dgl1(string f, double y0, double x0, double xmin, double xmax, double h, MethodType t)
        {
            RalneMex1Gew d = new RalneMex1Gew();
            d.mcDglFct.fctStr = f;
            d.y0 = y0;
            d.x0 = x0;
            d.xmin = xmin;
            d.xmax = xmax;
            d.h = h;
            d.mvMethodType = t;
            return d;
        }

        /// <summary>
        /// Fails the test unless the calculation returns NO_ERROR with an empty message and marks
        /// its data drawable, then hands back the rows kept on the equation object.
        /// </summary>
        private static double[,] solved(RalneMexGew d, List<MCScalar> constants = null)
        {
            Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, d.prepareSinglePlot(calcParams(constants), out string err));
            Assert.Equal(string.Empty, err);
            Assert.True(d.hasDrawableData);
            return d.dataPt;
        }

        /// <summary>
        /// Copies the solution's own scalar list so that its constants reach the evaluator, and
        /// appends x as an intermediate; the solution object itself gets no new entry.
        /// </summary>
        private static double value(MCAddDglFct a, double x)
        {
            List<MCScalar> l = new List<MCScalar>(a.mcScalarList) { new MCScalar("x", x, MCScalar.MCScalarType.INTERMEDIATE) };
            return new MCExpressionEval(l).eval(a.mcFct.fctStr, 0).mcScalar.d_value;
        }

        /// <summary>
        /// List.Find returns null when no entry has that yName, and the callers then fail on it.
        /// </summary>
        private static MCAddDglFct solution(List<MCAddDglFct> l, string name) { return l.Find(a => a.yName == name); }

        [Theory]
        [InlineData(MethodType.EULER, 1)]
        [InlineData(MethodType.EULER_IMPROVED, 2)]
        [InlineData(MethodType.HEUN, 2)]
        [InlineData(MethodType.RUNGE_KUTTA, 4)]
        [InlineData(MethodType.MIDPOINT, 2)]
        [InlineData(MethodType.MILNE_SIMPSON, 4)]
        [InlineData(MethodType.ADAMS_BASHFORTH, 4)]
        public void EachMethodGivesEWithinItsOrder(MethodType t, int order)
        {
            // y' = y, y(0) = 1 on [0, 1]: y(1) = e; halving h divides the error by 2^order
            double[,] pt1 = solved(dgl1("y", 1.0, 0.0, 0.0, 1.0, 0.0125, t));
            // Halving h doubles the rows: 1/0.0125 = 80 steps and 1/0.00625 = 160, so rows 80 and
            // 160 both sit at x = 1.
            double[,] pt2 = solved(dgl1("y", 1.0, 0.0, 0.0, 1.0, 0.00625, t));
            Assert.Equal(1.0, pt1[80, 0], 12);
            double err1 = Math.Abs(pt1[80, 1] - Math.E), err2 = Math.Abs(pt2[160, 1] - Math.E);
            // The bound 2*h^order keeps the first error in the expected size, e.g. for RUNGE_KUTTA
            // 2*0.0125^4 ≈ 4.9e-8.
            Assert.True(err1 < 2.0 * Math.Pow(0.0125, order), t + ": " + err1);
            double ratio = err1 / err2;
            // The ratio checks the order itself: for order 4 it must lie in [12.8, 20] around 16,
            // for order 1 in [1.6, 2.5] around 2.
            Assert.InRange(ratio, 0.8 * Math.Pow(2, order), 1.25 * Math.Pow(2, order));
        }

        [Fact]
        public void SecondOrderEquationGivesSine()
        {
            // y'' = -y, y(0) = 0, y'(0) = 1, as 2nd order and as n-th order equation
            RalneMex2Gew d2 = new RalneMex2Gew { xmin = 0.0, xmax = 3.0, h = 0.01, yd0 = 1.0 };
            // d2 gets only yd0 = 1 and keeps the start value of y as created, which the sine check
            // needs to be 0. dn takes its start values as a scalar array, y first and then yd1.
            d2.mcDglFct.fctStr = "-y";
            RalneMexNGew dn = new RalneMexNGew { nth_order = 2, xmin = 0.0, xmax = 3.0, h = 0.01 };
            dn.mcDglFct_F.fctStr = "-y";
            dn.y0 = new[] { new MCScalar("y", 0.0), new MCScalar("yd1", 1.0) };
            foreach (double[,] pt in new[] { solved(d2), solved(dn) })
            {
                // [0, 3] with h = 0.01 gives 300 steps and 301 rows, the start row included.
                Assert.Equal(301, pt.GetLength(0));
                for (int k = 0; k < 301; k++) Assert.Equal(Math.Sin(pt[k, 0]), pt[k, 1], 1e-8);
            }
        }

        private static RalneMexSysGew rotation()
        {
            // x1' = x2, x2' = -x1, x1(0) = 0, x2(0) = 1
            RalneMexSysGew s = new RalneMexSysGew { xmin = 0.0, xmax = 2.0, h = 0.01 };
            foreach (string n in new[] { "x1", "x2" })
            {
                // Each function gets one start value slot through resizeOrder(1). rt is created 2
                // by 1 and given no entries.
                RalneMexSysGew.RalneMexSysFct f = new RalneMexSysGew.RalneMexSysFct(n);
                f.resizeOrder(1);
                s.ralneMexSysFctList.Add(f);
            }
            // Index 1 is x2 in the order the loop added the functions. x1 keeps its start value as
            // created, which the sine column needs to be 0.
            s.ralneMexSysFctList[1].y0[0].d_value = 1.0;
            s.A = new MCMat("A", 2, 2);
            s.A.m[0, 1].str_value = "1";
            s.A.m[1, 0].str_value = "-1";
            s.rt = new MCMat("rt", 2, 1);
            return s;
        }

        [Fact]
        public void SystemGivesSineAndCosine()
        {
            RalneMexSysGew s = rotation();
            double[,] pt = solved(s);
            // Column 0 is x and columns 1 and 2 hold x1 and x2, so add functions would start at
            // column 3.
            Assert.Equal(3, s.getAddFctArrayOffset());
            // [0, 2] with h = 0.01 gives rows 0 to 200.
            for (int k = 0; k <= 200; k++)
            {
                Assert.Equal(Math.Sin(pt[k, 0]), pt[k, 1], 1e-8);
                Assert.Equal(Math.Cos(pt[k, 0]), pt[k, 2], 1e-8);
            }
        }

        [Fact]
        public void DirectionFieldOfYdEqualsX()
        {
            RalneMex1Gew d = dgl1("x", 0.0, 0.0, 0.0, 1.0, 0.1, MethodType.DIRECTION_FIELD);
            // h and the range [0, 1] play no part in the checked rows, which follow the page set
            // below.
            d.nrOfDirFieldX = 4;
            d.nrOfDirFieldY = 2;
            MVSinglePlot.MVCalcParams p = calcParams();
            // The page splits into x cells of width 1 with middles -1.5, -0.5, 0.5, 1.5 and y
            // cells of height 1 with middles -0.5, 0.5. Row 0 is the lowest corner cell, row 7 the
            // highest.
            p.cs.xmin = -2.0; p.cs.xmax = 2.0; p.cs.ymin = -1.0; p.cs.ymax = 1.0;
            Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, d.prepareSinglePlot(p, out string err));
            // rows (x, y, slope) in the middle of each of the 4 x 2 parts of the page
            Assert.Equal(8, d.dataPt.GetLength(0));
            Assert.Equal(new[] { -1.5, -0.5 }, new[] { d.dataPt[0, 0], d.dataPt[0, 1] });
            Assert.Equal(new[] { 1.5, 0.5 }, new[] { d.dataPt[7, 0], d.dataPt[7, 1] });
            // Since y' = x, each slope in column 2 equals the row's x.
            for (int k = 0; k < 8; k++) Assert.Equal(d.dataPt[k, 0], d.dataPt[k, 2]);
        }

        [Fact]
        public void SymbolicFullSolutionOfOscillator()
        {
            // y'' + y = 0, y(0) = 0, y'(0) = 1: roots ±i, yF = C1*cos(x)+C2*sin(x) = sin(x)
            RalneMexNGew d = new RalneMexNGew { nth_order = 2 };
            d.mcDglFct_F.fctStr = "-y";
            d.y0 = new[] { new MCScalar("y", 0.0), new MCScalar("yd1", 1.0) };
            // This call is expected to report OK, where the other symbolic tests expect NO_ERROR.
            Assert.Equal(MCDglGew.MCSolutionError.OK, new MCDglNGew(d, new List<MCScalar>()).computeSolutions(out List<MCAddDglFct> l, out string msg));
            MCAddDglFct yF = solution(l, "yF");
            Assert.Equal("C1*cos(x)+C2*sin(x)", yF.mcFct.fctStr);
            Assert.Equal(MCAddDglFct.MCAddFctType.COMPUTED_FULL_SOL, yF.mcAddFctType);
            // sin(0.9) matches C1 = 0, C2 = 1, the values y(0) = 0 and y'(0) = 1 demand.
            Assert.Equal(Math.Sin(0.9), value(yF, 0.9), 12);
            // With no inhomogeneous part, the particular solution is the text 0.
            Assert.Equal("0", solution(l, "yP").mcFct.fctStr);
        }

        [Fact]
        public void SymbolicFullSolutionWithConstantRightSide()
        {
            // y' = 2y + 1, y(0) = 1: yP = -0.5, yF = 1.5*exp(2x) - 0.5
            RalneMex1Gew d = dgl1("2*y+1", 1.0, 0.0, 0.0, 1.0, 0.1, MethodType.RUNGE_KUTTA);
            // The particular solution is the constant p with 0 = 2p + 1, so p = -0.5. Then y(0) =
            // C1 - 0.5 = 1 gives C1 = 1.5.
            Assert.Equal(MCDglGew.MCSolutionError.NO_ERROR, new MCDglNGew(d, new List<MCScalar>()).computeSolutions(out List<MCAddDglFct> l, out string msg));
            Assert.Equal("-0.5", solution(l, "yP").mcFct.fctStr);
            Assert.Equal("C1*exp(2*x)-0.5", solution(l, "yF").mcFct.fctStr);
            Assert.Equal(1.5 * Math.Exp(1.4) - 0.5, value(solution(l, "yF"), 0.7), 10);
            // yH is the homogeneous part alone, 1.5*exp(2*0.7), which is yF without the -0.5.
            Assert.Equal(1.5 * Math.Exp(1.4), value(solution(l, "yH"), 0.7), 10);
        }

        [Fact]
        public void StepWidthZeroIsRefused()
        {
            RalneMex1Gew d = dgl1("y", 1.0, 0.0, 0.0, 1.0, 0.0, MethodType.RUNGE_KUTTA);
            // With h = 0 the step count stays 0. The refusal comes from prepareSinglePlot, which
            // returns EXCEPTION with the German message that h is negative or 0 and leaves no
            // drawable data.
            Assert.Equal(0, d.steps);
            Assert.Equal(MVSinglePlot.MVSinglePlotError.EXCEPTION, d.prepareSinglePlot(calcParams(), out string err));
            Assert.Equal("Die Schrittweite h ist negativ oder 0!", err);
            Assert.False(d.hasDrawableData);
        }

        [Fact]
        public void StartValueInsideTheRangeIsSolvedBothWays()
        {
            // y' = y, y(0.5) = 1 on [0, 1]: the row of x0 holds the start value
            RalneMex1Gew d = dgl1("y", 1.0, 0.5, 0.0, 1.0, 0.1, MethodType.RUNGE_KUTTA);
            // 10 steps over [0, 1]; x0 = 0.5 falls on row (0.5 - 0)/0.1 = 5, and rows 0 to 4 lie
            // before it.
            Assert.Equal(10, d.steps);
            double[,] pt = solved(d);
            Assert.Equal(0.5, pt[5, 0]);
            Assert.Equal(1.0, pt[5, 1]);
            // y = exp(x - 0.5), so x = 0 gives exp(-0.5) and x = 1 gives exp(0.5).
            Assert.Equal(Math.Exp(-0.5), pt[0, 1], 6);
            Assert.Equal(Math.Exp(0.5), pt[10, 1], 6);
        }

        [Fact]
        public void AddFunctionColumnsFollowTheSolution()
        {
            // a numeric add function in y, a symbolic one in x with a local constant over a global one
            RalneMex1Gew d = dgl1("y", 1.0, 0.0, 0.0, 1.0, 0.1, MethodType.RUNGE_KUTTA);
            MVAddDglFct num = new MVAddDglFct { mvAddFctType = MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT };
            num.mcFct.fctStr = "2*y";
            MVAddDglFct sym = new MVAddDglFct { mvAddFctType = MVAddDglFct.MVAddFctType.USERS_SYMBOLIC_FCT };
            sym.mcFct.fctStr = "a*x";
            sym.mcScalarList.Add(new MCScalar("a", 3.0, MCScalar.MCScalarType.CONSTANT));
            d.mvAddFctList.Add(num);
            d.mvAddFctList.Add(sym);
            double[,] pt = solved(d, new List<MCScalar> { new MCScalar("a", 5.0, MCScalar.MCScalarType.CONSTANT) });
            // Columns are x and y, then one per add function in list order from
            // getAddFctArrayOffset on.
            Assert.Equal(4, pt.GetLength(1));
            Assert.Equal(2.0 * pt[7, 1], pt[7, d.getAddFctArrayOffset()], 12);
            // Row 7 is x = 0.7, so the symbolic column must hold 3*0.7 = 2.1, not 5*0.7 = 3.5.
            Assert.Equal(3.0 * pt[7, 0], pt[7, d.getAddFctArrayOffset() + 1], 12);
        }

        [Theory]
        [InlineData("y*y")]
        [InlineData("x*y")]
        public void EquationOutsideLinearConstantCoefficientsIsReported(string f)
        {
            // y*y is not linear, and x*y has a coefficient that depends on x.
            RalneMex1Gew d = dgl1(f, 1.0, 0.0, 0.0, 1.0, 0.1, MethodType.RUNGE_KUTTA);
            Assert.Equal(MCDglGew.MCSolutionError.NOT_LINEAR_WITH_CONSTANT_COEFFICIENTS, new MCDglNGew(d, new List<MCScalar>()).computeSolutions(out List<MCAddDglFct> l, out string msg));
            // On refusal the list stays empty, and the message starts with the German text saying
            // symbolic solutions are computed only for linear equations with constant
            // coefficients.
            Assert.Empty(l);
            Assert.StartsWith("Eine symbolische Lösung wird nur für lineare Dgln. mit konstanten Koeffizienten berechnet!", msg);
        }

        [Fact]
        public void RightSideInXGivesTheParticularSolutionAsIntegral()
        {
            // y' = -y + x, y(0) = 1: y = x - 1 + 2*exp(-x)
            RalneMex1Gew d = dgl1("-y+x", 1.0, 0.0, 0.0, 1.0, 0.1, MethodType.RUNGE_KUTTA);
            Assert.Equal(MCDglGew.MCSolutionError.NO_ERROR, new MCDglNGew(d, new List<MCScalar>()).computeSolutions(out List<MCAddDglFct> l, out string msg));
            // A right side in x makes yP an integral expression whose text starts with Int(,
            // computed when yF is evaluated.
            Assert.StartsWith("Int(", solution(l, "yP").mcFct.fctStr);
            // At 1.2 the closed form is 0.2 + 2*exp(-1.2). The six-digit tolerance leaves room for
            // the numeric integral inside.
            Assert.Equal(1.2 - 1.0 + 2.0 * Math.Exp(-1.2), value(solution(l, "yF"), 1.2), 6);
        }

        [Fact]
        public void SymbolicSolutionOfSystem()
        {
            RalneMexSysGew s = rotation();
            Assert.Equal(MCDglGew.MCSolutionError.NO_ERROR, new MCDglSysGew(s, new List<MCScalar>()).computeSolutions(out List<MCAddDglFct> l, out string msg));
            // The system solution uses t as its variable, so t, not x, is appended to the
            // constants of x1F.
            List<MCScalar> t = new List<MCScalar>(solution(l, "x1F").mcScalarList) { new MCScalar("t", 0.8, MCScalar.MCScalarType.INTERMEDIATE) };
            // The rotation gives x1 = sin(t), so t = 0.8 yields sin(0.8).
            Assert.Equal(Math.Sin(0.8), new MCExpressionEval(t).eval(solution(l, "x1F").mcFct.fctStr, 0).mcScalar.d_value, 12);
            // The list holds 6 entries for the two functions of the system.
            Assert.Equal(6, l.Count);
        }

        [Theory]
        [InlineData(typeof(MVFormDglNGew), "pictureBox1.Image")]
        [InlineData(typeof(MVFormDglNGew), "pictureBox2.Image")]
        [InlineData(typeof(MVFormDglSystemGew), "buttonMatrixA.Image")]
        [InlineData(typeof(MVFormDglSystemGew), "pictureBox1.Image")]
        [InlineData(typeof(MVFormDglSystemGew), "pictureBox2.Image")]
        [InlineData(typeof(MVFormDglSystemGewAypr), "pictureBoxYp.Image")]
        [InlineData(typeof(MVFormDglSystemGewAypr), "pictureBoxAy.Image")]
        [InlineData(typeof(MVFormDglSystemGewAypr), "pictureBoxR.Image")]
        public void FormPicturesLoadAsInitializeComponentLoadsThem(Type form, string name)
        {
            // ComponentResourceManager reads the form's embedded resources by key. GetObject
            // returns null for a missing key, which fails the Image check.
            Assert.IsAssignableFrom<Image>(new ComponentResourceManager(form).GetObject(name));
        }

        // ---- the following need the RalneMex model (MVSinglePlot, MVPen, MVOptions, icon) ----

        [Fact]
        public void PlotCalculationCopiesPerMethodAndAddFunction()
        {
            // as MVFormMain.createLocalPlotList: one copy per method, one curve per full solution
            RalneMex1Gew host = dgl1("2*y+1", 1.0, 0.0, 0.0, 1.0, 0.1, MethodType.RUNGE_KUTTA);
            host.name = "d";
            // Both counts 3 make the direction field copy yield 3 × 3 = 9 rows.
            host.nrOfDirFieldX = host.nrOfDirFieldY = 3;
            host.mvMethodList.Add(MVVarious.ralneMexMethodList.Find(x => x.isRungeKutta()).getCopy());
            host.mvMethodList.Add(MVVarious.ralneMexMethodList.Find(x => x.isDirectionField()).getCopy());
            // The solution code is not checked here; only yF is taken and added to the host as a
            // visible add function.
            new MCDglNGew(host, new List<MCScalar>()).computeSolutions(out List<MCAddDglFct> l, out string msg);
            host.mvAddFctList.Add(new MVAddDglFct(solution(l, "yF")) { visible = true });

            // Each method copy takes the host's equation with one method, and the add function
            // constructor makes a plot of yF alone.
            RalneMex1Gew rk = new RalneMex1Gew(host, MethodType.RUNGE_KUTTA);
            RalneMex1Gew df = new RalneMex1Gew(host, MethodType.DIRECTION_FIELD);
            RalneMexGew yF = new RalneMexGew(host, host.mvAddFctList[0]);
            // The RUNGE_KUTTA copy gets the pen color OrangeRed, and the direction field copy
            // takes none of the host's add functions.
            Assert.Equal("OrangeRed", rk.mvPen.color);
            Assert.Empty(df.mvAddFctList);
            Assert.True(yF.isSymbolic());
            double[,] pt = solved(rk);
            double[,] curve = solved(yF);
            Assert.Equal(9, solved(df).GetLength(0));
            // At x = 1, RUNGE_KUTTA with h = 0.1 stays within 1e-3 of the exact curve. The add
            // function column of rk repeats the curve to ten digits because it is the same
            // formula.
            Assert.Equal(curve[10, 1], pt[10, 1], 1e-3);
            Assert.Equal(curve[10, 1], pt[10, rk.getAddFctArrayOffset()], 10);
            // yF = 1.5*exp(2x) - 0.5 at x = 1 is 1.5*e² - 0.5 ≈ 10.58.
            Assert.Equal(1.5 * Math.Exp(2.0) - 0.5, curve[10, 1], 10);
        }

        [Fact]
        public void EquationsKeepTheirDataInTheFile()
        {
            RalneMexSysGew s = rotation();
            s.name = "s";
            s.mvMethodList.Add(MVVarious.ralneMexMethodList.Find(x => x.isHeun()).getCopy());
            MemoryStream ms = new MemoryStream();
            // The read runs after rewinding, and writer and reader must agree on the layout, so
            // reading ends exactly at the stream's end.
            s.writeToFile(new BinaryWriter(ms));
            ms.Position = 0;
            RalneMexSysGew r = new RalneMexSysGew();
            Assert.True(r.readFromFile(new BinaryReader(ms)));
            Assert.Equal(ms.Length, ms.Position);
            // rotation() never sets nth_order; the read object reports 2 for its two functions.
            Assert.Equal(2, r.nth_order);
            Assert.Equal("-1", r.A.m[1, 0].str_value);
            Assert.Equal(MethodType.HEUN, r.mvMethodList[0].mvMethodType);
            // The original and the read copy must give the same value at row 100, which is x = 1.
            Assert.Equal(solved(s)[100, 1], solved(r)[100, 1]);
        }

        [Fact]
        public void DglFormsConstruct()
        {
            MVModel m = new MVModel();
            // initMVGraphics gives the model a graphics object whose name both plots list as
            // theirs. Each form is built with null as its first argument.
            m.initMVGraphics();
            RalneMex2Gew d2 = new RalneMex2Gew { name = "d2", xmin = 0.0, xmax = 1.0, h = 0.1, mvGraphicNamesList = new List<string> { m.mvGraphics.name } };
            RalneMexSysGew s = rotation();
            s.name = "s";
            s.mvGraphicNamesList = new List<string> { m.mvGraphics.name };
            List<MVSinglePlot> plots = new List<MVSinglePlot> { d2, s };
            Assert.NotNull(new MVFormDglNGew(null, m, plots));
            Assert.NotNull(new MVFormDglSystemGew(null, m, plots));
            // The Aypr form takes the system with separate A and rt matrices, and the 2nd-order
            // form is given the name d2 from the plot list.
            Assert.NotNull(new MVFormDglSystemGewAypr(null, m, rotation(), new MCMat("A", 2, 2), new MCMat("rt", 2, 1)));
            Assert.NotNull(new MVFormDgl2Gew(null, m, plots, "d2"));
        }
    }
}
