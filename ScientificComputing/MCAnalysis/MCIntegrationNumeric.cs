/*
 * Describes an integration task and computes numeric integrals of a real function.
 * MCIntegrationParameters carries integrand, variable, bounds and method settings; its constructor
 * seeds the settings from the main options, and fillOptionsWithNumerics writes them back.
 * integrateNumeric normalizes the bounds: equal bounds give 0, reversed bounds flip the sign, and
 * infinite bounds go through a variable change. It then dispatches either to inline rectangle,
 * midpoint and Simpson sums or to trapez, romberg and adaptiveSimpson. romberg and adaptiveStep
 * call MCTask.throwIfCancellationRequested on every level or step.
 */
using System;

namespace MCAnalysis {
    /// <summary>
    /// The parameters of an integral: integrand, variable, bounds (definite or not) and the
    /// numeric method with its intervals, precision and depth.
    /// </summary>
    public class MCIntegrationParameters {

        /// <summary>
        /// The numeric methods are numbered as the entries of the method list in the windows.
        /// </summary>
        public enum MCIntegrationMethod {
            Method_undefined = -1,
            Rechteck_linksseitig = 0,
            Rechteck_rechtsseitig = 1,
            Trapez = 2,
            Mittelpunkt = 3,
            Simpson = 4,
            Romberg = 5,
            Adaptive = 6,
            symbolisch = 7
        }

        /// <summary>
        /// Upper clamp in alterIntervalsToCorrectValue; 1024 is a power of two, so the clamp keeps
        /// Romberg counts powers of two and Simpson counts even.
        /// </summary>
        public const int Const_MaxIntervals = 1024;

        public MCScalar a;
        public MCScalar b;
        public MCScalar variable;
        public MCFct mcFct;
        /// <summary>
        /// An abstract function that stands as the variable for the time of the integration.
        /// </summary>
        public MCFct mcAbFct;
        public bool isBestimmt;
        public MCIntegrationMethod method;
        public int n;
        public int maxDepth;
        public double precision;

        public MCIntegrationParameters() {
            a = new MCScalar(0.0);
            b = new MCScalar(0.0);
            variable = null;
            mcFct = null;
            mcAbFct = null;
            isBestimmt = true;
            // getCopy builds its copy through this constructor, then overwrites these option
            // defaults with the source's settings.
            getNumericsFromOptions(MCOptions.getMainOptionElement());
        }

        public MCIntegrationParameters getCopy() {
            MCIntegrationParameters p = new MCIntegrationParameters();
            // The null-conditional copies keep null members null instead of throwing.
            p.a = a?.getCopy();
            p.b = b?.getCopy();
            p.variable = variable?.getCopy();
            p.mcFct = mcFct?.getCopy();
            p.mcAbFct = mcAbFct?.getCopy();
            p.isBestimmt = isBestimmt;
            p.getNumericOptionParametersFrom(this);
            return p;
        }

        public bool hasNumericMethod() {
            // Relies on the numeric methods being the contiguous values 0 to 6, so
            // Method_undefined and symbolisch are excluded; a new numeric method has to be
            // numbered inside this range.
            return method >= MCIntegrationMethod.Rechteck_linksseitig && method <= MCIntegrationMethod.Adaptive;
        }

        public bool hasValidMethod() {
            return hasNumericMethod() || method == MCIntegrationMethod.symbolisch;
        }

        /// <summary>
        /// Takes over method, intervals, depth and precision.
        /// </summary>
        public void getNumericOptionParametersFrom(MCIntegrationParameters p) {
            method = p.method;
            n = p.n;
            maxDepth = p.maxDepth;
            precision = p.precision;
        }

        public void getNumericsFromOptions(MCOptions o) {
            method = o.numericIntegrationMethod;
            n = o.numericIntegrationIntervals;
            maxDepth = o.numericIntegration_adaptiveMaxDepth;
            precision = o.numericIntegrationPrecision;
        }

        public void fillOptionsWithNumerics(MCOptions o) {
            // Only a numeric method is stored in the options, so symbolisch never reaches them;
            // intervals, depth and precision are always written.
            if (hasNumericMethod()) {
                o.numericIntegrationMethod = method;
            }
            o.numericIntegrationIntervals = n;
            o.numericIntegration_adaptiveMaxDepth = maxDepth;
            o.numericIntegrationPrecision = precision;
        }

        /// <summary>
        /// Simpson needs an even number of intervals, Romberg a power of 2. Returns true if n
        /// was changed.
        /// </summary>
        public static bool alterIntervalsToCorrectValue(MCIntegrationMethod m, ref int n) {
            int org = n;
            // Clamps to 1..1024 first, e.g. 0 becomes 1 and 5000 becomes 1024.
            n = Math.Max(1, Math.Min(Const_MaxIntervals, n));
            if (m == MCIntegrationMethod.Simpson && n % 2 != 0) {
                // An odd count is raised by one, e.g. 7 becomes 8.
                n = n < Const_MaxIntervals ? n + 1 : n - 1;
            } else if (m == MCIntegrationMethod.Romberg) {
                // p doubles to the smallest power of two not below n, e.g. n = 100 runs p through
                // 1, 2, …, 128 and gives 128; n = 1 stays 1.
                int p = 1;
                while (p < n) {
                    p *= 2;
                }
                n = Math.Min(p, Const_MaxIntervals);
            }
            // Compares with the value before clamping, so an already valid count (Simpson with 8)
            // returns false.
            return n != org;
        }

        /// <summary>
        /// The source text of a bound, kept beside its value.
        /// </summary>
        public static string assignStrValue(string str) {
            return MCExpression.prepareForProcessing(str);
        }
    }

    /// <summary>
    /// The result of a symbolic integration: the antiderivative, the text of the definite
    /// integral and its value.
    /// </summary>
    public class MCIntegrationResult {
        public MCScalar resultValue;
        public string integralResultStr;
        public string bestimmtesIntegralResultStr;

        public MCIntegrationResult() {
            resultValue = new MCScalar();
            integralResultStr = string.Empty;
            bestimmtesIntegralResultStr = string.Empty;
        }
    }

    /// <summary>
    /// Integration: the numeric methods here, the symbolic integration in
    /// MCExpressionIntegration.cs.
    /// </summary>
    public static partial class MCIntegration {

        public enum MCIntegrationReturnCode {
            UNDEF = -1,
            NO_ERROR = 0,
            PARTIALLY_OR_COMPLETELY_NO_SOLUTION,
            CANCELLED_BY_USER,
            EXCEPTION,
            SOLUTION_NO_REAL_SCALAR,
            VALUE_NOT_VALID
        }

        public static double integrateNumeric(Func<double, double> f, double a, double b, MCOptions o) {
            // Takes method, intervals, precision and depth from the options.
            return integrateNumeric(f, a, b, o.numericIntegrationMethod, o.numericIntegrationIntervals, o.numericIntegrationPrecision, o.numericIntegration_adaptiveMaxDepth);
        }

        /// <summary>
        /// The integral of f over [a,b] by the method. An infinite bound is mapped to a finite
        /// interval (x = a + t/(1-t)) and integrated adaptively.
        /// </summary>
        public static double integrateNumeric(Func<double, double> f, double a, double b, MCIntegrationParameters.MCIntegrationMethod method, int n, double precision, int maxDepth) {
            // Returns 0 without evaluating f; this also covers two equal infinite bounds, since
            // infinity equals infinity.
            if (a == b) {
                return 0.0;
            }
            if (a > b) {
                // Integrates over [b, a] and negates, so from here on a < b; e.g. the integral
                // from 2 to 0 is minus the one from 0 to 2.
                return -integrateNumeric(f, b, a, method, n, precision, maxDepth);
            }
            if (double.IsInfinity(a) || double.IsInfinity(b)) {
                // Infinite bounds ignore method and n and always use adaptive Simpson on a mapped
                // interval.
                return integrateInfinite(f, a, b, precision, maxDepth);
            }
            // Keeps h finite; with a = 0, b = 1 and n = 4, h = 0.25, the left sum samples 0, 0.25,
            // 0.5 and 0.75, the right sum 0.25 to 1, and the midpoints 0.125 to 0.875.
            n = Math.Max(1, n);
            double h = (b - a) / n, sum = 0.0;
            switch (method) {
                case MCIntegrationParameters.MCIntegrationMethod.Rechteck_linksseitig:
                    for (int i = 0; i < n; i++) {
                        sum += f(a + i * h);
                    }
                    return sum * h;
                case MCIntegrationParameters.MCIntegrationMethod.Rechteck_rechtsseitig:
                    for (int i = 1; i <= n; i++) {
                        sum += f(a + i * h);
                    }
                    return sum * h;
                case MCIntegrationParameters.MCIntegrationMethod.Mittelpunkt:
                    for (int i = 0; i < n; i++) {
                        sum += f(a + (i + 0.5) * h);
                    }
                    return sum * h;
                case MCIntegrationParameters.MCIntegrationMethod.Trapez:
                    return trapez(f, a, b, n);
                case MCIntegrationParameters.MCIntegrationMethod.Simpson:
                    // Simpson needs an even count, so n = 3 becomes 4 and h is recomputed for it.
                    if (n % 2 != 0) {
                        n++;
                    }
                    h = (b - a) / n;
                    sum = f(a) + f(b);
                    for (int i = 1; i < n; i++) {
                        // Weights run 1, 4, 2, 4, …, 4, 1 over the n + 1 points; the total is then
                        // scaled by h/3.
                        sum += (i % 2 == 1 ? 4.0 : 2.0) * f(a + i * h);
                    }
                    return sum * h / 3.0;
                case MCIntegrationParameters.MCIntegrationMethod.Romberg:
                    // Levels are clamped to 2..20, so the finest step is at most (b − a)/2^20.
                    return romberg(f, a, b, precision, Math.Max(2, Math.Min(maxDepth, 20)));
                default:
                    // Adaptive, and also symbolisch and Method_undefined, fall back to adaptive
                    // Simpson.
                    return adaptiveSimpson(f, a, b, precision, maxDepth);
            }
        }

        /// <summary>
        /// Endpoints get weight 1/2 and interior points 1; integrateNumeric already ensures n ≥ 1
        /// before calling.
        /// </summary>
        public static double trapez(Func<double, double> f, double a, double b, int n) {
            double h = (b - a) / n, sum = 0.5 * (f(a) + f(b));
            for (int i = 1; i < n; i++) {
                sum += f(a + i * h);
            }
            return sum * h;
        }

        /// <summary>
        /// Romberg's tableau: the trapezoid rule with halved steps, extrapolated until two
        /// diagonal values differ by less than the precision.
        /// </summary>
        public static double romberg(Func<double, double> f, double a, double b, double precision, int maxLevels) {
            // prev holds tableau row k−1 and cur row k; they are swapped each level instead of
            // reallocated.
            double[] prev = new double[maxLevels + 1], cur = new double[maxLevels + 1];
            double h = b - a;
            prev[0] = 0.5 * h * (f(a) + f(b));
            for (int k = 1; k <= maxLevels; k++) {
                MCTask.throwIfCancellationRequested();
                h /= 2.0;
                double sum = 0.0;
                // m = 2^(k−1) new points lie at odd multiples of the halved step, e.g. k = 2 with
                // h = (b−a)/4 samples a+h and a+3h.
                int m = 1 << (k - 1);
                for (int i = 1; i <= m; i++) {
                    sum += f(a + (2 * i - 1) * h);
                }
                // The halved previous trapezoid plus h times the new points gives the trapezoid on
                // 2^k intervals without re-evaluating old points.
                cur[0] = 0.5 * prev[0] + h * sum;
                double p4 = 1.0;
                for (int j = 1; j <= k; j++) {
                    p4 *= 4.0;
                    // Richardson extrapolation divides by 4^j − 1: by 3 for j = 1 (the Simpson
                    // value), by 15 for j = 2.
                    cur[j] = cur[j - 1] + (cur[j - 1] - prev[j - 1]) / (p4 - 1.0);
                }
                // Stops no earlier than k = 4 (17 evaluations); the test is relative for |cur[k]|
                // above 1 and absolute below it.
                if (k > 3 && Math.Abs(cur[k] - prev[k - 1]) <= precision * Math.Max(1.0, Math.Abs(cur[k]))) {
                    return cur[k];
                }
                double[] t = prev;
                prev = cur;
                cur = t;
            }
            // After the final swap prev holds the last row, and its diagonal entry is returned.
            return prev[maxLevels];
        }

        public static double adaptiveSimpson(Func<double, double> f, double a, double b, double precision, int maxDepth) {
            double fa = f(a), fb = f(b), m = 0.5 * (a + b), fm = f(m);
            double whole = (b - a) / 6.0 * (fa + 4.0 * fm + fb);
            // The tolerance is floored at 1e-15 and the depth at 1; the depth counter bounds the
            // recursion in any case.
            return adaptiveStep(f, a, b, fa, fm, fb, whole, Math.Max(precision, 1e-15), Math.Max(1, maxDepth));
        }

        /// <summary>
        /// Receives the endpoint and midpoint values from its caller, so each step evaluates f only
        /// at the two quarter points.
        /// </summary>
        private static double adaptiveStep(Func<double, double> f, double a, double b, double fa, double fm, double fb, double whole, double eps, int depth) {
            MCTask.throwIfCancellationRequested();
            double m = 0.5 * (a + b), lm = 0.5 * (a + m), rm = 0.5 * (m + b);
            double flm = f(lm), frm = f(rm);
            double left = (m - a) / 6.0 * (fa + 4.0 * flm + fm), right = (b - m) / 6.0 * (fm + 4.0 * frm + fb);
            double delta = left + right - whole;
            // A difference within 15·eps is accepted, as is an exhausted depth; adding delta/15
            // extrapolates the two-half estimate.
            if (depth <= 0 || Math.Abs(delta) <= 15.0 * eps) {
                return left + right + delta / 15.0;
            }
            // Each half gets half the tolerance so the halves' errors add up to eps; with depth d
            // there are at most 2^d accepted pieces.
            return adaptiveStep(f, a, m, fa, flm, fm, left, eps / 2.0, depth - 1) + adaptiveStep(f, m, b, fm, frm, fb, right, eps / 2.0, depth - 1);
        }

        private static double integrateInfinite(Func<double, double> f, double a, double b, double precision, int maxDepth) {
            // t stops short of 1 because t/(1−t) divides by zero there; at t = 1 − 1e-9 the map
            // reaches about 1e9 past the finite bound, and the tail beyond is left out.
            const double edge = 1e-9;
            if (double.IsNegativeInfinity(a) && double.IsPositiveInfinity(b)) {
                // Both bounds infinite: the integral is split at 0 into two half-infinite parts.
                return integrateInfinite(f, double.NegativeInfinity, 0.0, precision, maxDepth) + integrateInfinite(f, 0.0, double.PositiveInfinity, precision, maxDepth);
            }
            if (double.IsPositiveInfinity(b)) {
                // x = a + t/(1−t) maps [0, 1) onto [a, ∞) with dx = dt/(1−t)²; e.g. t = 0.5 gives
                // x = a + 1 and weight 4.
                Func<double, double> g = t => f(a + t / (1.0 - t)) / ((1.0 - t) * (1.0 - t));
                return adaptiveSimpson(g, 0.0, 1.0 - edge, precision, maxDepth);
            }
            // Remaining case a = −∞: x = b − t/(1−t); the reversed direction and the negative dx
            // cancel, so the integral over [0, 1) keeps the sign.
            Func<double, double> g2 = t => f(b - t / (1.0 - t)) / ((1.0 - t) * (1.0 - t));
            return adaptiveSimpson(g2, 0.0, 1.0 - edge, precision, maxDepth);
        }
    }
}
