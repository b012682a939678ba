using System;
using System.Collections.Generic;
using System.IO;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// Base of the ordinary differential equations (1st, 2nd, n-th order, systems). The equation
    /// is solved on the grid x0 + k*h that covers [xmin, xmax] (and x0, if it lies outside); the
    /// row of x0 holds the start values. The plot calculation works on one copy per method
    /// (mvMethodType) and fills dataPt: column 0 = x, then the solution (1 column, a system one
    /// per function), then from getAddFctArrayOffset() one column per function of mvAddFctList.
    /// A RalneMexGew made from an add function (isSymbolic) is the curve of that function on the
    /// same grid (columns x and value).
    /// </summary>
    public class RalneMexGew : MVSinglePlot
    {
        public List<RalneMexMethod> mvMethodList;
        public List<MVAddDglFct> mvAddFctList;
        public RalneMexMethod.MVMethodType mvMethodType;    // Verfahren einer Kopie für die Berechnung
        public int nrOfDirFieldX, nrOfDirFieldY;            // Anzahl der Pfeile des Richtungsfelds
        public string variable;
        public double xmin, xmax, h, x0;
        public MCFct mcYFct;                                // Name der gesuchten Funktion y
        private int nthOrder;
        private MVAddDglFct symbolicAddFct;                 // nur bei einer Kurve einer Zusatzfunktion

        public RalneMexGew()
        {
            mvMethodList = new List<RalneMexMethod>();
            mvAddFctList = new List<MVAddDglFct>();
            mvMethodType = RalneMexMethod.MVMethodType.RUNGE_KUTTA;
            variable = "x";
            mcYFct = new MCFct("y");
            nthOrder = 1;
        }

        /// <summary>
        /// The curve of an add function (a symbolic user function or a full solution) of host,
        /// computed on host's grid and drawn with the add function's pen and legend.
        /// </summary>
        public RalneMexGew(RalneMexGew host, MVAddDglFct addFct) : this()
        {
            host.copyTo(this);
            name = addFct.name;
            visible = addFct.visible;
            mvPen = addFct.mvPen;
            mvLegend = addFct.mvLegend;
            mvMethodList = new List<RalneMexMethod>();
            mvAddFctList = new List<MVAddDglFct>();
            mvMethodType = addFct.isFullSolution() ? RalneMexMethod.MVMethodType.SYMBOLIC_FULL_SOLUTION : RalneMexMethod.MVMethodType.SYMBOLIC;
            symbolicAddFct = addFct;
        }

        // the order of the equation; a system has the sum of its functions' orders
        public virtual int nth_order { get { return nthOrder; } set { nthOrder = value; } }

        // steps from x0 down to xmin and up to xmax; h <= 0 gives no step
        private int stepsDown { get { return (h > 0.0 && x0 > xmin) ? countSteps(x0 - xmin) : 0; } }
        private int stepsUp { get { return (h > 0.0 && xmax > x0) ? countSteps(xmax - x0) : 0; } }
        private int countSteps(double d) { return (int)Math.Min(Math.Floor(d / h + 1e-9), int.MaxValue / 2); }

        public int steps { get { return stepsDown + stepsUp; } }

        public bool isSymbolic() { return symbolicAddFct != null; }

        public virtual int getAddFctArrayOffset() { return 2; }

        public string getDiff_N_name(int i)
        {
            return (i == 0) ? getPlotYNameString() : getPlotYNameString() + "d" + i.ToString();
        }

        public override string getPlotYNameString() { return mcYFct?.name ?? string.Empty; }

        public override MVSinglePlotType getSinglePlotType() { return MVSinglePlotType.DGLADDFCT; }

        public override MVSinglePlot getCopy()
        {
            RalneMexGew cp = new RalneMexGew();
            copyTo(cp);
            return cp;
        }

        public void copyTo(RalneMexGew cp)
        {
            base.copyTo(cp);
            cp.mvMethodList = new List<RalneMexMethod>();
            foreach (RalneMexMethod m in mvMethodList) cp.mvMethodList.Add(m.getCopy());
            cp.mvAddFctList = new List<MVAddDglFct>();
            foreach (MVAddDglFct a in mvAddFctList) cp.mvAddFctList.Add((MVAddDglFct)a.getCopy());
            cp.mvMethodType = mvMethodType;
            cp.nrOfDirFieldX = nrOfDirFieldX;
            cp.nrOfDirFieldY = nrOfDirFieldY;
            cp.variable = variable;
            cp.xmin = xmin;
            cp.xmax = xmax;
            cp.h = h;
            cp.x0 = x0;
            cp.mcYFct = mcYFct?.getCopy();
            cp.nthOrder = nthOrder;
            cp.symbolicAddFct = symbolicAddFct;
        }

        /// <summary>
        /// The copy the plot calculation makes for one method: the method's pen and legend; a
        /// direction field has no add-function columns.
        /// </summary>
        protected void setMethodOfCopy(RalneMexMethod.MVMethodType t)
        {
            mvMethodType = t;
            RalneMexMethod m = mvMethodList.Find(x => x.mvMethodType == t);
            if (m != null)
            {
                mvPen = m.mvPen;
                mvLegend = m.mvLegend;
            }
            if (t == RalneMexMethod.MVMethodType.DIRECTION_FIELD)
            {
                mvAddFctList = new List<MVAddDglFct>();
            }
        }

        // the variable and the names of the state values (function and derivatives)
        public override bool isVariableInPlot(string k)
        {
            return string.Compare(variable, k) == 0 || Array.IndexOf(getStateNames(), k) >= 0;
        }

        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int cnt = base.exchangeSymbolFromTo(oldSymbol, newSymbol);
            foreach (MVAddDglFct a in mvAddFctList) cnt += a.exchangeSymbolFromTo(oldSymbol, newSymbol);
            return cnt;
        }

        #region equation (overridden by the Dgl types)

        // the right side of y^(n) = F(x, y, y', ..., y^(n-1))
        internal virtual string getDglFctStr() { return string.Empty; }

        // y(x0), y'(x0), ..., y^(n-1)(x0); a system: those of each function in turn
        internal virtual double[] getStartValues() { return new double[nth_order]; }

        // the names of the state values in the order of getStartValues
        internal virtual string[] getStateNames()
        {
            string[] n = new string[nth_order];
            for (int i = 0; i < n.Length; i++) n[i] = getDiff_N_name(i);
            return n;
        }

        /// <summary>
        /// The equation as first-order system Y' = F(x, Y) with Y = (y, y', ..., y^(n-1)).
        /// </summary>
        internal virtual Func<double, double[], double[]> createRightSide(DglEvaluator e)
        {
            string f = MCExpression.prepareForProcessing(getDglFctStr());
            int n = nth_order;
            return (x, y) =>
            {
                double[] d = new double[n];
                for (int i = 0; i < n - 1; i++) d[i] = y[i + 1];
                d[n - 1] = e.value(f, x, y);
                return d;
            };
        }

        // writes the solution of one row into dataPt, beginning at column 1
        internal virtual void setSolutionColumns(double[,] pt, int row, double[] y) { pt[row, 1] = y[0]; }

        #endregion

        /// <summary>
        /// Evaluates formula texts in x and the state values, with the global constants and the
        /// local constants of an add function (which win over globals of the same name).
        /// </summary>
        internal class DglEvaluator
        {
            private readonly MCExpressionEval eval;
            private readonly MCScalar xSc;
            private readonly MCScalar[] ySc;

            public DglEvaluator(RalneMexGew dgl, List<MCScalar> globals, List<MCScalar> locals, bool withStates)
            {
                List<MCScalar> l = new List<MCScalar>();
                if (globals != null) foreach (MCScalar s in globals) l.Add(s.getCopy());
                if (locals != null)
                {
                    foreach (MCScalar s in locals)
                    {
                        l.RemoveAll(x => string.Compare(x.name, s.name) == 0);
                        l.Add(s.getCopy());
                    }
                }
                xSc = addVariable(l, dgl.variable);
                string[] names = withStates ? dgl.getStateNames() : new string[0];
                ySc = new MCScalar[names.Length];
                for (int i = 0; i < names.Length; i++) ySc[i] = addVariable(l, names[i]);
                eval = new MCExpressionEval(l);
            }

            private static MCScalar addVariable(List<MCScalar> l, string name)
            {
                l.RemoveAll(x => string.Compare(x.name, name) == 0);
                MCScalar s = new MCScalar(name, 0.0, MCScalar.MCScalarType.INTERMEDIATE);
                l.Insert(0, s);
                return s;
            }

            // a value that is not a real number gives NaN
            public double value(string str, double x, double[] y)
            {
                xSc.setValue(x);
                for (int i = 0; i < ySc.Length; i++) ySc[i].setValue(y[i]);
                MCSymTab r = eval.eval(str, 0);
                return r.isRealScalar() ? r.mcScalar.d_value : double.NaN;
            }
        }

        public override MVSinglePlotError prepareSinglePlot(MVCalcParams p, out string rcStr)
        {
            rcStr = string.Empty;
            try
            {
                if (!(h > 0.0))
                {
                    rcStr = "Die Schrittweite h ist negativ oder 0!";
                    return MVSinglePlotError.EXCEPTION;
                }
                if (steps > Const_MaxSteps)
                {
                    rcStr = "Es sind [" + steps.ToString() + "] Berechnungsschritte vorgesehen und ist damit mehr als die maximale Anzahl von [" + Const_MaxSteps.ToString() + "] Schritten!";
                    return MVSinglePlotError.EXCEPTION;
                }
                if (isSymbolic())
                {
                    dataPt = computeAddFctCurve(p);
                }
                else if (mvMethodType >= RalneMexMethod.MVMethodType.EULER && mvMethodType <= RalneMexMethod.MVMethodType.ADAMS_BASHFORTH)
                {
                    dataPt = computeSolution(p);
                }
                else
                {
                    rcStr = "Das Verfahren [" + RalneMexMethod.getMethodInfoString(mvMethodType) + "] ist für diese Differentialgleichung nicht möglich!";
                    return MVSinglePlotError.EXCEPTION;
                }
            }
            catch (Exception exc)
            {
                rcStr = "Exception: " + exc.Message;
                return MCTask.isOperationCanceledException(exc) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
            }
            hasDrawableData = true;
            return MVSinglePlotError.NO_ERROR;
        }

        private double gridX(int row) { return x0 + (row - stepsDown) * h; }

        private double[,] computeAddFctCurve(MVCalcParams p)
        {
            DglEvaluator e = new DglEvaluator(this, p.mcScalarList, symbolicAddFct.mcScalarList, false);
            string f = MCExpression.prepareForProcessing(symbolicAddFct.mcFct.fctStr);
            double[,] pt = new double[steps + 1, 2];
            for (int k = 0; k <= steps; k++)
            {
                pt[k, 0] = gridX(k);
                pt[k, 1] = e.value(f, pt[k, 0], null);
            }
            return pt;
        }

        private double[,] computeSolution(MVCalcParams p)
        {
            int down = stepsDown, up = stepsUp;
            Func<double, double[], double[]> f = createRightSide(new DglEvaluator(this, p.mcScalarList, null, true));
            double[] ys = getStartValues();
            double[][] fw = integrate(mvMethodType, f, x0, ys, h, up);
            double[][] bw = integrate(mvMethodType, f, x0, ys, -h, down);

            int offset = getAddFctArrayOffset();
            double[,] pt = new double[down + up + 1, offset + mvAddFctList.Count];
            for (int k = 0; k <= down + up; k++)
            {
                pt[k, 0] = gridX(k);
                setSolutionColumns(pt, k, k < down ? bw[down - k] : fw[k - down]);
            }
            // add functions: a numeric one in x and the state values of this method's solution,
            // the others in x
            for (int i = 0; i < mvAddFctList.Count; i++)
            {
                DglEvaluator e = new DglEvaluator(this, p.mcScalarList, mvAddFctList[i].mcScalarList, true);
                string a = MCExpression.prepareForProcessing(mvAddFctList[i].mcFct.fctStr);
                for (int k = 0; k <= down + up; k++)
                {
                    pt[k, offset + i] = e.value(a, pt[k, 0], k < down ? bw[down - k] : fw[k - down]);
                }
            }
            return pt;
        }

        #region numeric methods

        /// <summary>
        /// count steps of width hs (negative: backwards) from (xs, ys); result[k] belongs to
        /// xs + k*hs. The multistep methods take their start values from Runge-Kutta.
        /// </summary>
        internal static double[][] integrate(RalneMexMethod.MVMethodType t, Func<double, double[], double[]> f, double xs, double[] ys, double hs, int count)
        {
            double[][] y = new double[count + 1][];
            double[][] fy = new double[count + 1][];
            y[0] = ys;
            int startSteps = (t == RalneMexMethod.MVMethodType.MIDPOINT) ? 1 :
                (t == RalneMexMethod.MVMethodType.MILNE_SIMPSON || t == RalneMexMethod.MVMethodType.ADAMS_BASHFORTH) ? 3 : count;
            for (int k = 0; k < count; k++)
            {
                MCTask.throwIfCancellationRequested();
                double x = xs + k * hs;
                fy[k] = f(x, y[k]);
                if (k < startSteps)
                {
                    // a multistep method's start values: singleStep takes Runge-Kutta for it
                    y[k + 1] = singleStep(t, f, x, y[k], fy[k], hs);
                }
                else if (t == RalneMexMethod.MVMethodType.MIDPOINT)
                {
                    y[k + 1] = lin(y[k - 1], 2.0 * hs, fy[k]);
                }
                else if (t == RalneMexMethod.MVMethodType.ADAMS_BASHFORTH)
                {
                    y[k + 1] = lin(y[k], 55.0 * hs / 24.0, fy[k], -59.0 * hs / 24.0, fy[k - 1], 37.0 * hs / 24.0, fy[k - 2], -9.0 * hs / 24.0, fy[k - 3]);
                }
                else
                {
                    // Milne predictor, Simpson corrector
                    double[] yp = lin(y[k - 3], 8.0 * hs / 3.0, fy[k], -4.0 * hs / 3.0, fy[k - 1], 8.0 * hs / 3.0, fy[k - 2]);
                    y[k + 1] = lin(y[k - 1], hs / 3.0, f(x + hs, yp), 4.0 * hs / 3.0, fy[k], hs / 3.0, fy[k - 1]);
                }
            }
            return y;
        }

        private static double[] singleStep(RalneMexMethod.MVMethodType t, Func<double, double[], double[]> f, double x, double[] y, double[] k1, double hs)
        {
            switch (t)
            {
                case RalneMexMethod.MVMethodType.EULER:
                    return lin(y, hs, k1);
                case RalneMexMethod.MVMethodType.EULER_IMPROVED:
                    return lin(y, hs, f(x + hs / 2.0, lin(y, hs / 2.0, k1)));
                case RalneMexMethod.MVMethodType.HEUN:
                    return lin(y, hs / 2.0, k1, hs / 2.0, f(x + hs, lin(y, hs, k1)));
                default:
                    double[] k2 = f(x + hs / 2.0, lin(y, hs / 2.0, k1));
                    double[] k3 = f(x + hs / 2.0, lin(y, hs / 2.0, k2));
                    double[] k4 = f(x + hs, lin(y, hs, k3));
                    return lin(y, hs / 6.0, k1, hs / 3.0, k2, hs / 3.0, k3, hs / 6.0, k4);
            }
        }

        // y + c1*v1 + c2*v2 + ...
        private static double[] lin(double[] y, double c1, double[] v1, double c2 = 0.0, double[] v2 = null, double c3 = 0.0, double[] v3 = null, double c4 = 0.0, double[] v4 = null)
        {
            double[] r = new double[y.Length];
            for (int i = 0; i < r.Length; i++)
            {
                r[i] = y[i] + c1 * v1[i] + (v2 != null ? c2 * v2[i] : 0.0) + (v3 != null ? c3 * v3[i] : 0.0) + (v4 != null ? c4 * v4[i] : 0.0);
            }
            return r;
        }

        #endregion

        private enum RalneMexGewFid
        {
            FID_METHOD = 1, FID_ADDFCT = 2, FID_METHODTYPE = 3, FID_DIRFIELD_X = 4, FID_DIRFIELD_Y = 5, FID_ORDER = 6,
            FID_VARIABLE = 7, FID_XMIN = 8, FID_XMAX = 9, FID_H = 10, FID_X0 = 11, FID_YFCT = 12,
            FID_END = 999
        }

        public override void writeToFile(BinaryWriter bw)
        {
            base.writeToFile(bw);
            foreach (RalneMexMethod m in mvMethodList)
            {
                bw.Write((Int32)RalneMexGewFid.FID_METHOD);
                m.writeToFile(bw);
            }
            foreach (MVAddDglFct a in mvAddFctList)
            {
                bw.Write((Int32)RalneMexGewFid.FID_ADDFCT);
                a.writeToFile(bw);
            }
            bw.Write((Int32)RalneMexGewFid.FID_METHODTYPE);
            bw.Write((Int32)mvMethodType);
            bw.Write((Int32)RalneMexGewFid.FID_DIRFIELD_X);
            bw.Write(nrOfDirFieldX);
            bw.Write((Int32)RalneMexGewFid.FID_DIRFIELD_Y);
            bw.Write(nrOfDirFieldY);
            bw.Write((Int32)RalneMexGewFid.FID_ORDER);
            bw.Write(nthOrder);
            bw.Write((Int32)RalneMexGewFid.FID_VARIABLE);
            bw.Write(variable ?? string.Empty);
            bw.Write((Int32)RalneMexGewFid.FID_XMIN);
            bw.Write(xmin);
            bw.Write((Int32)RalneMexGewFid.FID_XMAX);
            bw.Write(xmax);
            bw.Write((Int32)RalneMexGewFid.FID_H);
            bw.Write(h);
            bw.Write((Int32)RalneMexGewFid.FID_X0);
            bw.Write(x0);
            bw.Write((Int32)RalneMexGewFid.FID_YFCT);
            mcYFct.writeToFile(bw);
            bw.Write((Int32)RalneMexGewFid.FID_END);
        }

        public override bool readFromFile(BinaryReader br)
        {
            if (!base.readFromFile(br))
            {
                return false;
            }
            mvMethodList = new List<RalneMexMethod>();
            mvAddFctList = new List<MVAddDglFct>();
            for (RalneMexGewFid fid = (RalneMexGewFid)br.ReadInt32(); fid != RalneMexGewFid.FID_END; fid = (RalneMexGewFid)br.ReadInt32())
            {
                switch (fid)
                {
                    case RalneMexGewFid.FID_METHOD:
                        RalneMexMethod m = new RalneMexMethod();
                        if (!m.readFromFile(br)) return false;
                        mvMethodList.Add(m);
                        break;
                    case RalneMexGewFid.FID_ADDFCT:
                        MVAddDglFct a = new MVAddDglFct();
                        if (!a.readFromFile(br)) return false;
                        mvAddFctList.Add(a);
                        break;
                    case RalneMexGewFid.FID_METHODTYPE: mvMethodType = (RalneMexMethod.MVMethodType)br.ReadInt32(); break;
                    case RalneMexGewFid.FID_DIRFIELD_X: nrOfDirFieldX = br.ReadInt32(); break;
                    case RalneMexGewFid.FID_DIRFIELD_Y: nrOfDirFieldY = br.ReadInt32(); break;
                    case RalneMexGewFid.FID_ORDER: nthOrder = br.ReadInt32(); break;
                    case RalneMexGewFid.FID_VARIABLE: variable = br.ReadString(); break;
                    case RalneMexGewFid.FID_XMIN: xmin = br.ReadDouble(); break;
                    case RalneMexGewFid.FID_XMAX: xmax = br.ReadDouble(); break;
                    case RalneMexGewFid.FID_H: h = br.ReadDouble(); break;
                    case RalneMexGewFid.FID_X0: x0 = br.ReadDouble(); break;
                    case RalneMexGewFid.FID_YFCT:
                        if (!mcYFct.readFromFile(br)) return false;
                        break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
