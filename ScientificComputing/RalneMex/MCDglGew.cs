using System;
using System.Collections.Generic;
using System.Numerics;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// Symbolic solution of a linear differential equation (or system) with constant
    /// coefficients, written as first-order system Y' = M*Y + b(x), Y(x0) = Y0. The roots of the
    /// characteristic polynomial det(λI - M) give the basis functions t^j*exp(λ*t) (a complex pair
    /// α±iβ: t^j*exp(α*t)*cos(β*t) and ...*sin(β*t)), t = x - x0. Every component of Y is a
    /// combination of them, fitted to its derivatives (M^k*Y)(x0). The particular solution is the
    /// constant -M^-1*b if b is constant and M regular, otherwise Int(exp(M*(x-τ))*b(τ), τ)[x0, x].
    /// Results per solved function: homogeneous (yH, local constants C1..Cn), particular (yP)
    /// and full solution (yF = yH + yP with the constants that meet the start values).
    /// </summary>
    public class MCDglGew
    {
        public enum MCSolutionError { UNDEF = -1, NO_ERROR = 0, CANCELLED_BY_USER, EXCEPTION, NOT_LINEAR_WITH_CONSTANT_COEFFICIENTS, OK = NO_ERROR /* NO_ERROR: MVFormPlotOverview. OK: MVFormDglAddFcts */ }

        private const string Const_IntVariable = "τ";
        // the points x0 + 0, 0.25, ... where coefficients are checked for being constant
        protected static readonly double[] samples = { 0.0, 0.25, 0.5, 0.75 };

        protected RalneMexGew dgl;
        protected List<MCScalar> mcScalarList;
        protected double[,] M;              // the coefficients
        protected string[] bStr;            // b(x) as texts ("0": none)
        protected double[] bConst;          // b, if constant (else null)
        protected List<string[]> outNames;  // per solved function: the names of yH, yP, yF ...
        protected List<int> outIndex;       // ... and its index in Y

        protected MCDglGew(RalneMexGew dgl, List<MCScalar> scalars)
        {
            this.dgl = dgl;
            mcScalarList = scalars;
            outNames = new List<string[]>();
            outIndex = new List<int>();
        }

        // fills M, bStr, bConst; returns the reason if the equation is not linear with constant coefficients
        protected virtual string buildLinearSystem() { return string.Empty; }

        protected static bool isEqual(double a, double b) { return Math.Abs(a - b) <= 1e-9 * (1.0 + Math.Abs(a) + Math.Abs(b)); }

        // state values for the linearity checks
        protected static double[] testVector(int n)
        {
            double[] v = new double[n];
            for (int i = 0; i < n; i++) v[i] = 0.5 + 0.37 * (i + 1) * (i % 2 == 0 ? 1 : -1);
            return v;
        }

        public MCSolutionError computeSolutions(out List<MCAddDglFct> addFcts, out string rcStr)
        {
            addFcts = new List<MCAddDglFct>();
            string notLinear = buildLinearSystem();
            if (notLinear.Length > 0)
            {
                rcStr = "Eine symbolische Lösung wird nur für lineare Dgln. mit konstanten Koeffizienten berechnet!\r\n\r\n" + notLinear;
                return MCSolutionError.NOT_LINEAR_WITH_CONSTANT_COEFFICIENTS;
            }
            int n = M.GetLength(0);
            List<Complex> roots = characteristicRoots();
            MCExpression.doOperation(out string t, MCExpression.MCExprSymbolicOp.MCOP_MINUS, dgl.variable, MCExpression.getValueString(dgl.x0));
            t = (dgl.x0 == 0.0) ? dgl.variable : "(" + t + ")";
            string[] basisStr = basisTexts(roots, t);

            // particular solution: constant, or the integral; its start value Y_P(x0)
            double[] c = (bConst != null) ? solve(M, Array.ConvertAll(bConst, v => -v)) : null;
            double[] yH0 = dgl.getStartValues();
            if (c != null)
            {
                for (int i = 0; i < n; i++) yH0[i] -= c[i];
            }
            rcStr = "Nullstellen des charakteristischen Polynoms: " + string.Join(", ", roots.ConvertAll(r => complexString(r))) + "\r\n";
            for (int o = 0; o < outIndex.Count; o++)
            {
                int k = outIndex[o];
                string yP = particularText(c, k, roots);
                double[] coef = fitComponent(roots, yH0, k);
                List<MCScalar> consts = new List<MCScalar>();
                string yH = string.Empty;
                for (int b = 0; b < n; b++)
                {
                    consts.Add(new MCScalar("C" + (b + 1).ToString(), snap(coef[b]), MCScalar.MCScalarType.CONSTANT));
                    MCExpression.doOperation(out string term, MCExpression.MCExprSymbolicOp.MCOP_MUL, "C" + (b + 1).ToString(), basisStr[b]);
                    MCExpression.doOperation(out yH, MCExpression.MCExprSymbolicOp.MCOP_PLUS, yH, term);
                }
                MCExpression.doOperation(out string yF, MCExpression.MCExprSymbolicOp.MCOP_PLUS, yH, yP);
                addFcts.Add(newAddFct(outNames[o][0], MCAddDglFct.MCAddFctType.COMPUTED_HOM_SOL, yH, consts));
                addFcts.Add(newAddFct(outNames[o][1], MCAddDglFct.MCAddFctType.COMPUTED_NONHOM_SOL, yP, new List<MCScalar>()));
                addFcts.Add(newAddFct(outNames[o][2], MCAddDglFct.MCAddFctType.COMPUTED_FULL_SOL, yF, consts));
                rcStr += "\r\n" + outNames[o][0] + " = " + yH + "\r\n" + outNames[o][1] + " = " + yP + "\r\n" + outNames[o][2] + " = " + yF + "\r\nmit "
                    + string.Join(", ", consts.ConvertAll(s => s.name + " = " + MCExpression.getValueString(s.d_value))) + "\r\n";
            }
            return MCSolutionError.NO_ERROR;
        }

        private static MCAddDglFct newAddFct(string name, MCAddDglFct.MCAddFctType type, string fctStr, List<MCScalar> consts)
        {
            MCAddDglFct a = new MCAddDglFct(name);
            a.mcAddFctType = type;
            a.mcFct = new MCFct(name, fctStr);
            a.mcScalarList = consts.ConvertAll(s => s.getCopy());
            return a;
        }

        #region characteristic roots and basis

        // the n roots of det(λI - M) (the eigenvalues of M), multiple ones made equal
        private List<Complex> characteristicRoots()
        {
            int n = M.GetLength(0);
            MCMat a = new MCMat("M", n, n);
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++) a.m[i, j].setValue(M[i, j]);
            }
            MCMat ev = new MCMat("ev");
            if (MCMat.calc_Eigenvalues_PolynomMethod(a, ev, new MCPolynom.MCZeroDetectionParameters()) != MCMat.MCMatError.NOERROR)
            {
                throw new Exception("Die Nullstellen des charakteristischen Polynoms konnten nicht bestimmt werden!");
            }
            // a multiple root comes out as a small cluster (a real one maybe as a pair close to the
            // real axis): each gets the cluster's mean
            List<Complex> roots = new List<Complex>();
            for (int i = 0; i < ev.rows; i++) roots.Add(ev.m[i, 0].getComplex());
            for (int i = 0; i < roots.Count; i++)
            {
                double tol = 1e-5 * Math.Max(1.0, Complex.Abs(roots[i]));
                List<int> cluster = new List<int>();
                for (int j = i; j < roots.Count; j++)
                {
                    if (Complex.Abs(roots[j] - roots[i]) <= tol) cluster.Add(j);
                }
                Complex mean = Complex.Zero;
                foreach (int j in cluster) mean += roots[j];
                mean /= cluster.Count;
                mean = new Complex(snap(mean.Real), Math.Abs(mean.Imaginary) <= tol ? 0.0 : snap(mean.Imaginary));
                foreach (int j in cluster) roots[j] = mean;
            }
            roots.Sort((a, b) => a.Real != b.Real ? a.Real.CompareTo(b.Real) : a.Imaginary.CompareTo(b.Imaginary));
            return roots;
        }

        // a number that is whole up to rounding noise becomes whole
        private static double snap(double v)
        {
            double r = Math.Round(v);
            return Math.Abs(v - r) <= 1e-9 * Math.Max(1.0, Math.Abs(v)) ? r : v;
        }

        private static string complexString(Complex z)
        {
            if (z.Imaginary == 0.0) return MCExpression.getValueString(z.Real);
            return MCExpression.getValueString(z.Real) + (z.Imaginary > 0 ? "+" : "-") + MCExpression.getValueString(Math.Abs(z.Imaginary)) + "*i";
        }

        // the basis functions in the order of roots: for each distinct real root λ (multiplicity m)
        // t^j*exp(λ*t), for each pair α±iβ t^j*exp(α*t)*cos(β*t), t^j*exp(α*t)*sin(β*t)
        private List<(Complex root, int j, bool sin)> basis(List<Complex> roots)
        {
            List<(Complex, int, bool)> b = new List<(Complex, int, bool)>();
            for (int i = 0; i < roots.Count; i++)
            {
                Complex r = roots[i];
                if (r.Imaginary < 0.0) continue;
                int j = b.FindAll(x => x.Item1 == r).Count / (r.Imaginary == 0.0 ? 1 : 2);
                b.Add((r, j, false));
                if (r.Imaginary > 0.0) b.Add((r, j, true));
            }
            if (b.Count != roots.Count)
            {
                throw new Exception("Die Nullstellen des charakteristischen Polynoms sind nicht paarweise konjugiert komplex!");
            }
            return b;
        }

        private string[] basisTexts(List<Complex> roots, string t)
        {
            return basis(roots).ConvertAll(x => basisText(x.root, x.j, x.sin, t)).ToArray();
        }

        private static string basisText(Complex r, int j, bool sin, string t)
        {
            string s = (j == 0) ? "1" : (j == 1) ? t : "pow(" + t + "," + j.ToString() + ")";
            if (r.Real != 0.0)
            {
                s = mul(s, "exp(" + MCExpression.deBraceExpression(mul(MCExpression.getValueString(r.Real), t)) + ")");
            }
            if (r.Imaginary != 0.0)
            {
                s = mul(s, (sin ? "sin(" : "cos(") + MCExpression.deBraceExpression(mul(MCExpression.getValueString(r.Imaginary), t)) + ")");
            }
            return s;
        }

        private static string mul(string a, string b)
        {
            if (a == "-1") return "-" + b;
            MCExpression.doOperation(out string r, MCExpression.MCExprSymbolicOp.MCOP_MUL, a, b);
            return r;
        }

        /// <summary>
        /// The coefficients of the basis functions for component k of exp(M*t)*y0: its
        /// derivatives at t = 0 are (M^i*y0)[k]; the basis function t^j*exp(λt) has the i-th
        /// derivative i!/(i-j)!*λ^(i-j) there (0 for i < j).
        /// </summary>
        private double[] fitComponent(List<Complex> roots, double[] y0, int k)
        {
            int n = y0.Length;
            var b = basis(roots);
            double[,] w = new double[n, n];
            double[] d = new double[n];
            double[] v = (double[])y0.Clone();
            for (int i = 0; i < n; i++)
            {
                d[i] = v[k];
                v = mulMat(v);
                for (int col = 0; col < n; col++)
                {
                    Complex z = Complex.Zero;
                    if (i >= b[col].j)
                    {
                        double f = 1.0;
                        for (int l = i - b[col].j + 1; l <= i; l++) f *= l;
                        z = f * Complex.Pow(b[col].root, i - b[col].j);
                    }
                    w[i, col] = b[col].sin ? z.Imaginary : z.Real;
                }
            }
            double[] c = solve(w, d);
            if (c == null)
            {
                throw new Exception("Die Konstanten der homogenen Lösung konnten nicht bestimmt werden!");
            }
            return c;
        }

        private double[] mulMat(double[] v)
        {
            int n = v.Length;
            double[] r = new double[n];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++) r[i] += M[i, j] * v[j];
            }
            return r;
        }

        // Gauss with pivot search; null if a is singular
        private static double[] solve(double[,] a, double[] b)
        {
            int n = b.Length;
            double[,] m = (double[,])a.Clone();
            double[] x = (double[])b.Clone();
            for (int p = 0; p < n; p++)
            {
                int best = p;
                for (int i = p + 1; i < n; i++) if (Math.Abs(m[i, p]) > Math.Abs(m[best, p])) best = i;
                if (Math.Abs(m[best, p]) < 1e-12) return null;
                for (int j = 0; j < n; j++) { double s = m[p, j]; m[p, j] = m[best, j]; m[best, j] = s; }
                double sx = x[p]; x[p] = x[best]; x[best] = sx;
                for (int i = p + 1; i < n; i++)
                {
                    double f = m[i, p] / m[p, p];
                    for (int j = p; j < n; j++) m[i, j] -= f * m[p, j];
                    x[i] -= f * x[p];
                }
            }
            for (int i = n - 1; i >= 0; i--)
            {
                for (int j = i + 1; j < n; j++) x[i] -= m[i, j] * x[j];
                x[i] /= m[i, i];
            }
            return x;
        }

        #endregion

        /// <summary>
        /// Component k of the particular solution: the constant c[k], or
        /// Int(sum_j G_kj(x-τ)*b_j(τ), τ)[x0, x] with G = exp(M*t) (G_kj: component k for Y0 = e_j).
        /// </summary>
        private string particularText(double[] c, int k, List<Complex> roots)
        {
            if (c != null)
            {
                return MCExpression.getValueString(snap(c[k]));
            }
            int n = M.GetLength(0);
            string t = "(" + dgl.variable + "-" + Const_IntVariable + ")";
            string[] basisStr = basisTexts(roots, t);
            string integrand = string.Empty;
            for (int j = 0; j < n; j++)
            {
                if (bStr[j] == "0") continue;
                double[] e = new double[n];
                e[j] = 1.0;
                double[] g = fitComponent(roots, e, k);
                string gStr = string.Empty;
                for (int b = 0; b < n; b++)
                {
                    if (Math.Abs(g[b]) < 1e-12) continue;
                    MCExpression.doOperation(out gStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, gStr, mul(MCExpression.getValueString(snap(g[b])), basisStr[b]));
                }
                if (gStr.Length == 0) continue;
                string bj = bStr[j];
                MCExpression.exchangeSymbols(ref bj, dgl.variable, Const_IntVariable);
                MCExpression.doOperation(out integrand, MCExpression.MCExprSymbolicOp.MCOP_PLUS, integrand, mul(gStr, bj));
            }
            if (integrand.Length == 0) return "0";
            return "Int(" + MCExpression.deBraceExpression(integrand) + "," + Const_IntVariable + ")[" + MCExpression.getValueString(dgl.x0) + "," + dgl.variable + "]";
        }
    }

    /// <summary>
    /// A differential equation of 1st, 2nd or n-th order y^(n) = F(x, y, ..., y^(n-1)). F must be
    /// sum(a_i*y^(i)) + r(x) with constant a_i; this is checked at sample points.
    /// </summary>
    public class MCDglNGew : MCDglGew
    {
        public MCDglNGew(RalneMexGew dgl, List<MCScalar> scalars) : base(dgl, scalars)
        {
            outNames.Add(new string[] { MCAddDglFct.Const_yHom_Name, MCAddDglFct.Const_yNonHom_Name, MCAddDglFct.Const_yFullSolution_Name });
            outIndex.Add(0);
        }

        protected override string buildLinearSystem()
        {
            int n = dgl.nth_order;
            string f = MCExpression.prepareForProcessing(dgl.getDglFctStr());
            RalneMexGew.DglEvaluator e = new RalneMexGew.DglEvaluator(dgl, mcScalarList, null, true);
            double[] zero = new double[n];
            double[] test = testVector(n);
            double[] a = new double[n];
            double r0 = 0.0;
            bool rConst = true;
            foreach (double dx in samples)
            {
                double x = dgl.x0 + dx;
                double r = e.value(f, x, zero);
                double lin = r;
                for (int i = 0; i < n; i++)
                {
                    double[] unit = new double[n];
                    unit[i] = 1.0;
                    double ai = e.value(f, x, unit) - r;
                    if (dx == 0.0) a[i] = ai;
                    else if (!isEqual(ai, a[i])) return "Der Koeffizient von [" + dgl.getDiff_N_name(i) + "] hängt von [" + dgl.variable + "] ab.";
                    lin += ai * test[i];
                }
                for (int s = 1; s >= -2; s -= 3)
                {
                    double[] ys = Array.ConvertAll(test, v => s * v);
                    if (!isEqual(e.value(f, x, ys), r + s * (lin - r))) return "Die Dgl. ist nicht linear in " + string.Join(", ", dgl.getStateNames()) + ".";
                }
                if (dx == 0.0) r0 = r;
                else rConst &= isEqual(r, r0);
            }
            M = new double[n, n];
            for (int i = 0; i < n - 1; i++) M[i, i + 1] = 1.0;
            for (int i = 0; i < n; i++) M[n - 1, i] = a[i];
            // r(x): F with y, y', ... set to 0
            string rStr = f;
            foreach (string s in dgl.getStateNames()) MCExpression.exchangeSymbols(ref rStr, s, "0");
            bStr = new string[n];
            for (int i = 0; i < n; i++) bStr[i] = "0";
            bStr[n - 1] = (rConst && r0 == 0.0) ? "0" : rStr;
            bConst = rConst ? new double[n] : null;
            if (rConst) bConst[n - 1] = r0;
            return string.Empty;
        }
    }

    /// <summary>
    /// A system Y' = A*Y + r(t): A must be constant, r may depend on t. Solved are the functions
    /// of the system (their names + "H", "P", "F").
    /// </summary>
    public class MCDglSysGew : MCDglGew
    {
        public MCDglSysGew(RalneMexSysGew dgl, List<MCScalar> scalars) : base(dgl, scalars)
        {
            int k = 0;
            foreach (RalneMexSysGew.RalneMexSysFct f in dgl.ralneMexSysFctList)
            {
                outNames.Add(new string[] { f.name + "H", f.name + "P", f.name + "F" });
                outIndex.Add(k);
                k += f.nth_order;
            }
        }

        protected override string buildLinearSystem()
        {
            RalneMexSysGew sys = (RalneMexSysGew)dgl;
            int n = sys.nth_order;
            if (sys.A == null || sys.rt == null || sys.A.rows != n || sys.A.columns != n || sys.rt.rows != n)
            {
                throw new Exception("Die Matrix A und der Vektor r(" + sys.variable + ") passen nicht zur Ordnung [" + n.ToString() + "] des Dgl.-Systems!");
            }
            RalneMexGew.DglEvaluator e = new RalneMexGew.DglEvaluator(dgl, mcScalarList, null, true);
            double[] zero = new double[n];
            double[] test = testVector(n);
            M = new double[n, n];
            bStr = new string[n];
            double[] bc = new double[n];
            bool rConst = true;
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    Func<double, double[], double> a = RalneMexSysGew.elementValue(sys.A.m[i, j], e);
                    M[i, j] = a(sys.x0, zero);
                    foreach (double dx in samples)
                    {
                        if (!isEqual(a(sys.x0 + dx, zero), M[i, j]) || !isEqual(a(sys.x0 + dx, test), M[i, j])) return "Das Element A[" + (i + 1).ToString() + "," + (j + 1).ToString() + "] ist nicht konstant.";
                    }
                }
                Func<double, double[], double> r = RalneMexSysGew.elementValue(sys.rt.m[i, 0], e);
                bc[i] = r(sys.x0, zero);
                foreach (double dx in samples)
                {
                    if (!isEqual(r(sys.x0 + dx, test), r(sys.x0 + dx, zero))) return "Das Element r[" + (i + 1).ToString() + "] hängt von den Funktionen des Systems ab.";
                    rConst &= isEqual(r(sys.x0 + dx, zero), bc[i]);
                }
                MCScalar el = sys.rt.m[i, 0];
                bStr[i] = el.isSymbolic() ? MCExpression.prepareForProcessing(el.str_value) : (bc[i] == 0.0 ? "0" : MCExpression.getValueString(bc[i]));
            }
            bConst = rConst ? bc : null;
            return string.Empty;
        }
    }
}
