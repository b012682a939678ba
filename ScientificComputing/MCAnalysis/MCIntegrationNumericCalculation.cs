using System;
using System.Collections.Generic;
using System.Linq;

namespace MCAnalysis {
    /// <summary>
    /// The numeric integral of the integral window: the integrand (a scalar, vector or matrix
    /// function) is integrated component by component over [a, b] by the method of the
    /// parameters. Each component gives one page of data for the overview window: the points
    /// (x, f(x)) of the method, or for Romberg the triangle of its tableau, page[j, k] being the
    /// k-th trapezoid value after j extrapolations.
    /// </summary>
    public static partial class MCIntegration {

        public static MCIntegrationReturnCode doNumericIntegration(MCExpressionEval e, MCIntegrationParameters p, out double[][,] data, out MCMat result) {
            if (!p.hasNumericMethod()) {
                throw new Exception("Es ist kein numerisches Integrationsverfahren ausgewählt! [" + p.method.ToString() + "]");
            }
            MCVariableEval ve = new MCVariableEval(e);
            string str = MCExpression.prepareForProcessing(p.mcFct.fctStr);
            double a = p.a.d_value, b = p.b.d_value;
            bool complexValue = false;
            double[][,] pages = null;
            MCMat res = ve.with(p.variable.name, v => {
                Func<double, MCSymTab> at = x => ve.resultAt(str, v, x);
                MCSymTab probe = at(double.IsInfinity(a) || double.IsInfinity(b) ? 0.0 : 0.5 * (a + b));
                MCMat shape = probe.isMatrix() ? probe.mcMat : new MCMat(string.Empty, 1, 1);
                if (shape.rows * shape.columns > 1) {
                    // a matrix is evaluated once at a point, not once for each of its elements
                    Dictionary<double, MCSymTab> values = new Dictionary<double, MCSymTab>();
                    Func<double, MCSymTab> evaluate = at;
                    at = x => values.TryGetValue(x, out MCSymTab s) ? s : values[x] = evaluate(x);
                }
                MCMat r = new MCMat(string.Empty, shape.rows, shape.columns, shape.is3dVector);
                pages = new double[shape.rows * shape.columns][,];
                for (int i = 0; i < shape.rows; i++) {
                    for (int j = 0; j < shape.columns; j++) {
                        int row = i, col = j;
                        Func<double, double> f = x => {
                            MCSymTab s = at(x);
                            MCScalar c = s.isMatrix() ? s.mcMat.m[row, col] : s.mcScalar;
                            if (c.isComplex()) {
                                complexValue = true;
                            }
                            return c.d_value;
                        };
                        r.m[i, j] = new MCScalar(integrate(f, a, b, p, out pages[i * shape.columns + j]));
                    }
                }
                return r;
            });
            data = pages;
            result = res;
            if (complexValue) {
                return MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR;
            }
            foreach (MCScalar s in res.m) {
                if (double.IsNaN(s.d_value) || double.IsInfinity(s.d_value)) {
                    return MCIntegrationReturnCode.VALUE_NOT_VALID;
                }
            }
            return MCIntegrationReturnCode.NO_ERROR;
        }

        /// <summary>
        /// One component. An infinite bound is left to integrateNumeric, without data.
        /// </summary>
        private static double integrate(Func<double, double> f, double a, double b, MCIntegrationParameters p, out double[,] page) {
            page = null;
            int n = Math.Max(1, p.n);
            if (double.IsInfinity(a) || double.IsInfinity(b)) {
                return integrateNumeric(f, a, b, p.method, n, p.precision, p.maxDepth);
            }
            switch (p.method) {
                case MCIntegrationParameters.MCIntegrationMethod.Romberg:
                    return rombergTableau(f, a, b, n, out page);
                case MCIntegrationParameters.MCIntegrationMethod.Adaptive: {
                    SortedDictionary<double, double> points = new SortedDictionary<double, double>();
                    double r = adaptiveSimpson(x => points[x] = f(x), a, b, p.precision, p.maxDepth);
                    page = new double[points.Count, 2];
                    int k = 0;
                    foreach (KeyValuePair<double, double> pt in points) {
                        page[k, 0] = pt.Key;
                        page[k++, 1] = pt.Value;
                    }
                    return r;
                }
            }
            // the methods on n intervals: row i holds x_i = a + i*h (the midpoints for the
            // midpoint method, whose last row stays empty) and f(x_i)
            bool mid = p.method == MCIntegrationParameters.MCIntegrationMethod.Mittelpunkt;
            if (p.method == MCIntegrationParameters.MCIntegrationMethod.Simpson && n % 2 != 0) {
                n++;
            }
            double h = (b - a) / n, sum = 0.0;
            page = new double[n + 1, 2];
            for (int i = 0; i <= n; i++) {
                MCTask.throwIfCancellationRequested();
                if (mid && i == n) {
                    break;
                }
                double x = mid ? a + (i + 0.5) * h : a + i * h, y = f(x);
                page[i, 0] = x;
                page[i, 1] = y;
                sum += weight(p.method, i, n) * y;
            }
            return p.method == MCIntegrationParameters.MCIntegrationMethod.Simpson ? sum * h / 3.0 : sum * h;
        }

        private static double weight(MCIntegrationParameters.MCIntegrationMethod m, int i, int n) {
            switch (m) {
                case MCIntegrationParameters.MCIntegrationMethod.Rechteck_linksseitig: return i < n ? 1.0 : 0.0;
                case MCIntegrationParameters.MCIntegrationMethod.Rechteck_rechtsseitig: return i > 0 ? 1.0 : 0.0;
                case MCIntegrationParameters.MCIntegrationMethod.Trapez: return i == 0 || i == n ? 0.5 : 1.0;
                case MCIntegrationParameters.MCIntegrationMethod.Simpson: return i == 0 || i == n ? 1.0 : (i % 2 == 1 ? 4.0 : 2.0);
                default: return 1.0;
            }
        }

        /// <summary>
        /// Romberg's tableau from the trapezoid on one interval to the trapezoid on n = 2^K
        /// intervals, every level extrapolated.
        /// </summary>
        private static double rombergTableau(Func<double, double> f, double a, double b, int n, out double[,] t) {
            int levels = 0;
            while ((1 << levels) < n) {
                levels++;
            }
            t = new double[levels + 1, levels + 1];
            double h = b - a;
            t[0, 0] = 0.5 * h * (f(a) + f(b));
            for (int k = 1; k <= levels; k++) {
                MCTask.throwIfCancellationRequested();
                h /= 2.0;
                double sum = 0.0;
                for (int i = 1; i <= (1 << (k - 1)); i++) {
                    sum += f(a + (2 * i - 1) * h);
                }
                t[0, k] = 0.5 * t[0, k - 1] + h * sum;
                double p4 = 1.0;
                for (int j = 1; j <= k; j++) {
                    p4 *= 4.0;
                    t[j, k] = t[j - 1, k] + (t[j - 1, k] - t[j - 1, k - 1]) / (p4 - 1.0);
                }
            }
            return t[levels, levels];
        }
    }
}
