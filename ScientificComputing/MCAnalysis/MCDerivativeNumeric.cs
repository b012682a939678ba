using System;
using System.Numerics;

namespace MCAnalysis {
    /// <summary>
    /// Numeric derivatives: central differences of order n with one Richardson step. The
    /// step width follows the options (numericDiff_h_value) and grows with the order.
    /// </summary>
    public static partial class MCDerivative {

        /// <summary>
        /// The step width for the n-th derivative at x0.
        /// </summary>
        public static double stepWidth(double x0, int n, MCOptions o) {
            double h = o.numericDiff_h_value > 0.0 ? o.numericDiff_h_value : 1e-5;
            if (n > 1) {
                h = Math.Pow(h, 3.0 / (n + 2.0));
            }
            return h * Math.Max(1.0, Math.Abs(x0));
        }

        public static Complex numericDerivative(Func<double, Complex> f, double x0, int n, MCOptions o) {
            if (n <= 0) {
                return f(x0);
            }
            double h = stepWidth(x0, n, o);
            Complex d1 = centralDifference(f, x0, n, h), d2 = centralDifference(f, x0, n, h / 2.0);
            return (4.0 * d2 - d1) / 3.0;
        }

        /// <summary>
        /// The mixed second derivative of f(x, y) at (x0, y0) by central differences with the
        /// steps h and k.
        /// </summary>
        public static Complex mixedDerivative(Func<double, double, Complex> f, double x0, double y0, double h, double k) {
            return (f(x0 + h, y0 + k) - f(x0 + h, y0 - k) - f(x0 - h, y0 + k) + f(x0 - h, y0 - k)) / (4.0 * h * k);
        }

        /// <summary>
        /// (1/h^n) * sum over k of (-1)^k * C(n,k) * f(x0 + (n/2 - k) h).
        /// </summary>
        private static Complex centralDifference(Func<double, Complex> f, double x0, int n, double h) {
            Complex sum = Complex.Zero;
            double binom = 1.0;
            for (int k = 0; k <= n; k++) {
                sum += ((k % 2 == 0) ? binom : -binom) * f(x0 + (n / 2.0 - k) * h);
                binom = binom * (n - k) / (k + 1);
            }
            return sum / Math.Pow(h, n);
        }
    }
}
