/*
 * Finds zeros numerically, starting from getZeroIntersections. It turns the function string into a
 * real function of t through MCVariableEval.with and passes it to one of the searches, which
 * collect roots and table rows in shared lists. Bairstow's method skips this step and works on the
 * polynomial's coefficients. p.data is set in a finally block, so the table survives an exception
 * or a cancellation. p.solution and p.fx0 are only set when a search returns ALLOK.
 * MCNumericZeroParameters takes its method and accuracies from MCOptions and carries the start
 * values and results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace MCAnalysis {
    /// <summary>
    /// Zeros of a function f(t) by the methods of the zeros window (numbered as its method list):
    /// interval halving and regula falsi find every zero with a change of sign in [x1, x2] (the
    /// interval is scanned in Const_ScanIntervals parts, each part with a change of sign is
    /// narrowed down); the secant method starts at x1 and x2, Newton's method at x1; Bairstow's
    /// method finds the factor t*t + p*t + q of a polynomial from a start p, q, and with
    /// BAIRSTOW_ALL all of its zeros. A step ends the iteration when |f| is within the tolerance
    /// or x changes by less than the percentage. The iteration data go to p.data, one row per
    /// step in the layout of the overview window.
    /// </summary>
    public static class MCZeroDetection {

        public enum MCDetectionMethod {
            /// <summary>
            /// Any value other than SECANT, NEWTON and the two Bairstow values goes through
            /// scanInterval.
            /// </summary>
            INTERVALL = 0, REGULA_FALSI = 1, SECANT = 2, NEWTON = 3, BAIRSTOW = 4, BAIRSTOW_ALL = 5
        }

        public enum MCZeroDetectionError {
            UNDEF, ALLOK, EXCEPTION, ThreadCancel, ERROR_INTERVALL, NOT_CONVERGENT
        }

        /// <summary>
        /// For [0, 10] each part is 0.1 wide.
        /// </summary>
        public const int Const_ScanIntervals = 100;

        /// <summary>
        /// Fills p.solution, p.fx0 and p.data. Errors in the function are thrown.
        /// </summary>
        public static MCZeroDetectionError getZeroIntersections(MCNumericZeroParameters p) {
            // Cleared first, so a failure or exception leaves no results from an earlier run.
            p.solution = null;
            p.fx0 = null;
            p.data = null;
            MCVariableEval ve = new MCVariableEval(p.mcExpressionEval);
            string str = MCExpression.prepareForProcessing(p.mcFct.fctStr);
            if (p.mcMethod == MCDetectionMethod.BAIRSTOW || p.mcMethod == MCDetectionMethod.BAIRSTOW_ALL) {
                return bairstow(ve, str, p);
            }
            // with binds t's name to v for the lambda; f evaluates str with x as the value of t.
            return ve.with(p.t.name, v => {
                Func<double, double> f = x => {
                    Complex z = ve.valueAt(str, v, x);
                    // Any imaginary part ends the whole search with an exception.
                    if (z.Imaginary != 0.0) {
                        throw new Exception("Die Funktion hat an der Stelle x = " + MCExpression.getValueString(x) + " einen komplexen Wert!");
                    }
                    return z.Real;
                };
                List<MCScalar[]> rows = new List<MCScalar[]>();
                List<double> roots = new List<double>();
                MCZeroDetectionError rc;
                try {
                    switch (p.mcMethod) {
                        case MCDetectionMethod.SECANT: rc = secant(f, p, rows, roots); break;
                        case MCDetectionMethod.NEWTON: rc = newton(f, p, rows, roots); break;
                        default: rc = scanInterval(f, p, rows, roots); break;
                    }
                } finally {
                    // Rows are kept even when f throws or cancellation is requested; with no rows,
                    // data is null.
                    p.data = rows.Count > 0 ? rows.ToArray() : null;
                }
                // Roots are sorted ascending; fx0 evaluates f again at each root, so it holds the
                // residuals.
                if (rc == MCZeroDetectionError.ALLOK) {
                    roots.Sort();
                    p.solution = roots.Select(x => new MCScalar(x)).ToArray();
                    p.fx0 = roots.Select(x => new MCScalar(f(x))).ToArray();
                }
                return rc;
            });
        }

        /// <summary>
        /// The zeros of lhs - rhs: the solutions of the equation lhs = rhs.
        /// </summary>
        public static MCZeroDetectionError solveEquation(MCNumericZeroParameters p, string lhs, string rhs) {
            // The parentheses keep each side whole: lhs "x+1" and rhs "2*x" give "(x+1)-(2*x)".
            p.mcFct = new MCFct(string.Empty, "(" + MCExpression.prepareForProcessing(lhs) + ")-(" + MCExpression.prepareForProcessing(rhs) + ")");
            return getZeroIntersections(p);
        }

        private static MCScalar[] row(params double[] v) {
            return v.Select(d => new MCScalar(d)).ToArray();
        }

        private static bool isDone(MCNumericZeroParameters p, double fx, double x, double xOld) {
            // Either test suffices. With percentDelta 0.01, x = 2 and xOld = 2.0001: 0.0001*100 =
            // 0.01 <= 0.02, so the step is done. While xOld is NaN, only the |f| test can hold.
            return Math.Abs(fx) <= p.zeroFxTolerance || Math.Abs(x - xOld) * 100.0 <= p.percentDelta * Math.Abs(x);
        }

        private static MCZeroDetectionError scanInterval(Func<double, double> f, MCNumericZeroParameters p, List<MCScalar[]> rows, List<double> roots) {
            // The bounds may come in either order; equal bounds or NaN fail the test.
            double lo = Math.Min(p.x1[0], p.x1[1]), hi = Math.Max(p.x1[0], p.x1[1]);
            if (!(hi > lo)) {
                return MCZeroDetectionError.ERROR_INTERVALL;
            }
            bool notConvergent = false;
            double xa = lo, fa = f(lo);
            // The loop tests only right ends, so an exact zero at lo is taken here.
            if (fa == 0.0) {
                roots.Add(lo);
            }
            for (int i = 1; i <= Const_ScanIntervals; i++) {
                MCTask.throwIfCancellationRequested();
                // The last point is exactly hi, so rounding in lo + i*h cannot move it.
                double xb = i == Const_ScanIntervals ? hi : lo + i * (hi - lo) / Const_ScanIntervals, fb = f(xb);
                // For f = t on [-1, 1], i = 50 gives xb = 0 exactly. At i = 51, fa is 0, so that
                // part is not narrowed.
                if (fb == 0.0) {
                    roots.Add(xb);
                } else if (fa != 0.0 && Math.Sign(fa) != Math.Sign(fb)) {
                    double fx = narrow(f, p, xa, xb, fa, fb, rows, out double x, out bool converged);
                    if (!converged) {
                        // One part that does not converge makes the whole result NOT_CONVERGENT,
                        // and getZeroIntersections then stores none of the roots.
                        notConvergent = true;
                    } else if (Math.Abs(fx) <= Math.Max(Math.Abs(fa), Math.Abs(fb))) {
                        roots.Add(x);
                    }   // else a pole with a change of sign (e.g. 1/t at 0)
                }
                xa = xb;
                fa = fb;
            }
            if (notConvergent) {
                return MCZeroDetectionError.NOT_CONVERGENT;
            }
            // With no change of sign and no exact zero in the interval, the interval counts as
            // wrong.
            return roots.Count > 0 ? MCZeroDetectionError.ALLOK : MCZeroDetectionError.ERROR_INTERVALL;
        }

        /// <summary>
        /// Interval halving or regula falsi in [a, b] with f(a), f(b) of different signs; returns
        /// f(x).
        /// </summary>
        private static double narrow(Func<double, double> f, MCNumericZeroParameters p, double a, double b, double fa, double fb, List<MCScalar[]> rows, out double x, out bool converged) {
            // xOld is NaN, so the first step can only end through the |f| tolerance.
            double xOld = double.NaN, fx = fa;
            x = a;
            for (int step = 0; step < p.maxSteps; step++) {
                MCTask.throwIfCancellationRequested();
                // Example with a = 0, b = 2, fa = -1, fb = 3: regula falsi gives (0*3 - 2*(-1))/4
                // = 0.5, and halving gives 1.
                x = p.mcMethod == MCDetectionMethod.REGULA_FALSI ? (a * fb - b * fa) / (fb - fa) : 0.5 * (a + b);
                fx = f(x);
                // Row layout: a, b, x, f(a), f(b), f(x).
                rows.Add(row(a, b, x, fa, fb, fx));
                if (isDone(p, fx, x, xOld)) {
                    converged = true;
                    return fx;
                }
                // Replaces the end whose value has the same sign as fx, so [a, b] keeps a change
                // of sign.
                if (Math.Sign(fx) == Math.Sign(fa)) {
                    a = x;
                    fa = fx;
                } else {
                    b = x;
                    fb = fx;
                }
                xOld = x;
            }
            converged = false;
            return fx;
        }

        private static MCZeroDetectionError secant(Func<double, double> f, MCNumericZeroParameters p, List<MCScalar[]> rows, List<double> roots) {
            // The two start values get one row each: x and f(x).
            double x0 = p.x1[0], x1 = p.x1[1], f0 = f(x0), f1 = f(x1);
            rows.Add(row(x0, f0));
            rows.Add(row(x1, f1));
            for (int step = 0; step < p.maxSteps; step++) {
                MCTask.throwIfCancellationRequested();
                // Equal values would make the divisor f1 - f0 zero.
                if (f1 == f0) {
                    throw new Exception("Sekanten-Verfahren: f(x) hat bei x = " + MCExpression.getValueString(x0) + " und x = " + MCExpression.getValueString(x1)
                        + " denselben Wert; die Sekante schneidet die x-Achse nicht!");
                }
                // For f = t*t - 2 with x0 = 1 (f0 = -1) and x1 = 2 (f1 = 2): x2 = 2 - 2*1/3 ≈
                // 1.333.
                double x2 = x1 - f1 * (x1 - x0) / (f1 - f0), f2 = f(x2);
                rows.Add(row(x2, f2));
                // x1 serves as the previous value for the percentage test.
                if (isDone(p, f2, x2, x1)) {
                    roots.Add(x2);
                    return MCZeroDetectionError.ALLOK;
                }
                x0 = x1;
                f0 = f1;
                x1 = x2;
                f1 = f2;
            }
            return MCZeroDetectionError.NOT_CONVERGENT;
        }

        private static MCZeroDetectionError newton(Func<double, double> f, MCNumericZeroParameters p, List<MCScalar[]> rows, List<double> roots) {
            MCOptions o = MCOptions.getMainOptionElement();
            double x = p.x1[0], xOld = double.NaN;
            for (int step = 0; step < p.maxSteps; step++) {
                MCTask.throwIfCancellationRequested();
                // The derivative is numeric (order 1, main options), and only its real part is
                // used; the row is x, f(x), f'(x).
                double fx = f(x), d = MCDerivative.numericDerivative(t => f(t), x, 1, o).Real;
                rows.Add(row(x, fx, d));
                // The test comes before the step, so a start value already at a zero ends the
                // search at once. For f = t*t - 2 and x = 1: fx = -1, d ≈ 2, so the next x is 1.5.
                if (isDone(p, fx, x, xOld)) {
                    roots.Add(x);
                    return MCZeroDetectionError.ALLOK;
                }
                if (d == 0.0) {
                    throw new Exception("Newton-Verfahren: die Ableitung f'(x) ist bei x = " + MCExpression.getValueString(x) + " gleich 0!");
                }
                xOld = x;
                x -= fx / d;
            }
            return MCZeroDetectionError.NOT_CONVERGENT;
        }

        // ------------------------------ Bairstow ------------------------------

        private static MCZeroDetectionError bairstow(MCVariableEval ve, string str, MCNumericZeroParameters p) {
            // cc holds the coefficients with the lowest power first; rest[0] is the constant term.
            MCPolynom.MCPolynomOperationError prc = MCPolynom.getPolynomCoefficients(ve, str, p.t.name, out Complex[] cc);
            if (prc != MCPolynom.MCPolynomOperationError.NO_ERROR) {
                throw new Exception("Das Bairstow-Verfahren braucht ein Polynom in [" + p.t.name + "] mit reellen Koeffizienten! (rc = " + prc.ToString() + ")");
            }
            // Imaginary parts of the coefficients are dropped.
            double[] a = cc.Select(z => z.Real).ToArray();
            if (a.Length < 2) {
                throw new Exception("Ein konstantes Polynom hat keine Nullstellen!");
            }
            List<Complex> roots = new List<Complex>();
            List<MCScalar[]> rows = new List<MCScalar[]>();
            bool all = p.mcMethod == MCDetectionMethod.BAIRSTOW_ALL;
            // rest is the polynomial left after each deflation. pp and qq start from the user's p
            // and q.
            double[] rest = a;
            double pp = p.x1[0], qq = p.x1[1];
            // In the all-zeros mode, each zero constant term gives the root 0 and lowers the
            // degree by one.
            while (all && rest.Length > 1 && rest[0] == 0.0) {
                roots.Add(Complex.Zero);
                rest = rest.Skip(1).ToArray();
            }
            try {
                while (rest.Length > 1) {
                    // A linear remainder a0 + a1*t has the root -a0/a1.
                    if (rest.Length == 2) {
                        roots.Add(-rest[0] / rest[1]);
                        break;
                    }
                    bool found = false;
                    // The all-zeros mode tries up to 10 start factors; single mode makes one
                    // attempt with the user's start.
                    for (int attempt = 0; attempt < (all ? 10 : 1) && !found; attempt++) {
                        if (all) {
                            // The start is (t - z)(t - z̄) with |z| = |a0/an|^(1/n) and angle φ =
                            // 0.3, 1.0, 1.7, …. Example: for t^3 - 8, rad = 2 and attempt 0 gives
                            // pp ≈ -3.82 and qq = 4.
                            double rad = Math.Pow(Math.Abs(rest[0] / rest[rest.Length - 1]), 1.0 / (rest.Length - 1)), phi = 0.3 + 0.7 * attempt;
                            pp = -2.0 * rad * Math.Cos(phi);
                            qq = rad * rad;
                        }
                        // Rows are only recorded in single mode; the all-zeros mode passes null.
                        found = quadraticFactor(rest, p, ref pp, ref qq, all ? null : rows, out rest);
                    }
                    // One failed factor ends the search with p.solution left null, even if roots
                    // were found before.
                    if (!found) {
                        return MCZeroDetectionError.NOT_CONVERGENT;
                    }
                    roots.AddRange(quadraticRoots(pp, qq));
                    // Single mode stops after its one factor, which gives two roots.
                    if (!all) {
                        break;
                    }
                }
            } finally {
                // Set even when an exception or a cancellation leaves the loop.
                p.data = rows.Count > 0 ? rows.ToArray() : null;
            }
            // fx0 is computed on the original polynomial a, not on the deflated rest; a is
            // reversed for MCPolynom.horner.
            Complex[] ac = a.Select(d => new Complex(d, 0.0)).Reverse().ToArray();
            p.solution = roots.Select(z => new MCScalar(z)).ToArray();
            p.fx0 = roots.Select(z => new MCScalar(MCPolynom.horner(ac, z))).ToArray();
            return MCZeroDetectionError.ALLOK;
        }

        private static Complex[] quadraticRoots(double pp, double qq) {
            // Example pp = -3, qq = 2: w = sqrt(9/4 - 2) = 0.5, so the roots are 2 and 1. A
            // negative radicand gives a complex pair.
            Complex w = Complex.Sqrt(new Complex(pp * pp / 4.0 - qq, 0.0));
            return new[] { -pp / 2.0 + w, -pp / 2.0 - w };
        }

        /// <summary>
        /// Newton's method for the factor t*t + pp*t + qq of the polynomial a (lowest power
        /// first); quotient is the polynomial divided by the factor. A polynomial of degree 2 is
        /// its own factor.
        /// </summary>
        private static bool quadraticFactor(double[] a, MCNumericZeroParameters p, ref double pp, ref double qq, List<MCScalar[]> rows, out double[] quotient) {
            int n = a.Length - 1;
            quotient = a;
            // Dividing by the leading coefficient: 2t² - 6t + 4 gives pp = -3 and qq = 2, with
            // quotient {2}.
            if (n == 2) {
                pp = a[1] / a[2];
                qq = a[0] / a[2];
                addBairstowRow(rows, a, pp, qq);
                quotient = new[] { a[2] };
                return true;
            }
            // b is the synthetic division of a by the factor, where b[0] and b[1] form the
            // remainder. c is the same division applied to b and gives the derivatives of the
            // remainder with respect to r and s.
            double[] b = new double[n + 1], c = new double[n + 1];
            bool settled = false;
            for (int step = 0; step < p.maxSteps; step++) {
                MCTask.throwIfCancellationRequested();
                // division by t*t - r*t - s with r = -pp, s = -qq
                double r = -pp, s = -qq;
                b[n] = a[n];
                b[n - 1] = a[n - 1] + r * b[n];
                for (int i = n - 2; i >= 0; i--) {
                    b[i] = a[i] + r * b[i + 1] + s * b[i + 2];
                }
                c[n] = b[n];
                c[n - 1] = b[n - 1] + r * c[n];
                for (int i = n - 2; i >= 1; i--) {
                    c[i] = b[i] + r * c[i + 1] + s * c[i + 2];
                }
                addBairstowRow(rows, a, pp, qq);
                // The remainder tolerance is relative to the leading coefficient. settled forces
                // one more division with the final factor, so the quotient matches it.
                double scale = Math.Abs(a[n]);
                if (settled || (Math.Abs(b[0]) <= p.zeroFxTolerance * scale && Math.Abs(b[1]) <= p.zeroFxTolerance * scale)) {
                    // b[2..n] is the quotient of degree n - 2, lowest power first.
                    quotient = b.Skip(2).ToArray();
                    return true;
                }
                // A singular Jacobian leaves no Newton step, so the factor is not found.
                double det = c[2] * c[2] - c[3] * c[1];
                if (det == 0.0) {
                    return false;
                }
                // The Newton correction for r and s, by Cramer's rule.
                double dr = (b[0] * c[3] - b[1] * c[2]) / det, ds = (b[1] * c[1] - b[0] * c[2]) / det;
                // Converts back, since r = -pp and s = -qq.
                pp = -(r + dr);
                qq = -(s + ds);
                // the factor no longer changes: one more division gives the quotient
                settled = Math.Abs(dr) + Math.Abs(ds) <= 1e-14 * (1.0 + Math.Abs(r) + Math.Abs(s));
            }
            // maxSteps reached without the remainder falling within the tolerance.
            return false;
        }

        private static void addBairstowRow(List<MCScalar[]> rows, double[] a, double pp, double qq) {
            if (rows == null) {
                return;
            }
            Complex[] ac = a.Select(d => new Complex(d, 0.0)).Reverse().ToArray();
            Complex[] x = quadraticRoots(pp, qq);
            // The row is pp, qq, both roots of the factor, and the polynomial's value at each
            // root.
            rows.Add(new[] { new MCScalar(pp), new MCScalar(qq), new MCScalar(x[0]), new MCScalar(x[1]), new MCScalar(MCPolynom.horner(ac, x[0])), new MCScalar(MCPolynom.horner(ac, x[1])) });
        }
    }

    /// <summary>
    /// The parameters of a zero search: method, step limit, accuracies, start values (x1[0],
    /// x1[1]: the interval, the start values, or p and q for Bairstow), the function and its
    /// variable t (an abstract function may stand as a scalar of its name), and the results.
    /// </summary>
    public class MCNumericZeroParameters {
        public MCZeroDetection.MCDetectionMethod mcMethod;
        public int maxSteps;
        public double percentDelta;
        public double zeroFxTolerance;
        public MCFct mcFct;
        public MCFct mcAbFct;
        public MCScalar t;
        public MCExpressionEval mcExpressionEval;
        /// <summary>
        /// Two entries, read by each method as described in the class comment.
        /// </summary>
        public double[] x1;
        public MCScalar[] solution;
        public MCScalar[] fx0;
        /// <summary>
        /// Row length depends on the method: 6 for interval halving and regula falsi, 2 for secant,
        /// 3 for Newton, 6 for Bairstow.
        /// </summary>
        public MCScalar[][] data;

        public MCNumericZeroParameters() {
            // The defaults come from the main options, and x1 starts as {0, 0}.
            getZeroDetectionParametersFromOptions(MCOptions.getMainOptionElement());
            x1 = new double[2];
        }

        public MCNumericZeroParameters getCopy() {
            MCNumericZeroParameters cp = new MCNumericZeroParameters();
            // The option values from the constructor are overwritten by this object's values.
            cp.getNumericOptionParametersFrom(this);
            cp.mcFct = mcFct?.getCopy();
            // t, mcAbFct and mcExpressionEval are shared with the original.
            cp.mcAbFct = mcAbFct;
            cp.t = t;
            cp.mcExpressionEval = mcExpressionEval;
            cp.x1 = (double[])x1?.Clone();
            // Array.Clone is shallow: the MCScalar objects, and in data the row arrays, are shared
            // with the original.
            cp.solution = (MCScalar[])solution?.Clone();
            cp.fx0 = (MCScalar[])fx0?.Clone();
            cp.data = (MCScalar[][])data?.Clone();
            return cp;
        }

        public void getNumericOptionParametersFrom(MCNumericZeroParameters p) {
            mcMethod = p.mcMethod;
            maxSteps = p.maxSteps;
            percentDelta = p.percentDelta;
            zeroFxTolerance = p.zeroFxTolerance;
        }

        public void getZeroDetectionParametersFromOptions(MCOptions o) {
            mcMethod = o.numZeroDetectionMethod;
            maxSteps = o.numZeroDetectionMaxSteps;
            percentDelta = o.numZeroDetectionDeltaPercentage;
            zeroFxTolerance = o.numZeroDetectionTolerance;
        }
    }
}
