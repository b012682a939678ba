using System;
using System.Numerics;

namespace MCAnalysis {
    /// <summary>
    /// Polynomials: the roots of a polynomial given by its coefficients. The division of
    /// polynomial texts is in MCPolynomDivision.cs.
    /// </summary>
    public static partial class MCPolynom {

        public enum MCPolynomOperationError {
            UNDEF, NO_ERROR, EXCEPTION, TASK_CANCELED_BY_USER, HAS_NOT_GANZZAHL_POWERS, HAS_NEGATIVE_POWER_ELEMENT, HAS_COMPLEX_POWERS,
            HAS_COMPLEX_COEFFICIENTS, NO_POLYNOM_IN_NUMERATOR, NO_POLYNOM_IN_DENOMINATOR, ERROR_IN_ZERODETECTION
        }

        /// <summary>
        /// Tolerance and step limit of the root search.
        /// </summary>
        public class MCZeroDetectionParameters {
            public double tolerance;
            public int maxSteps;

            public MCZeroDetectionParameters() {
                tolerance = 1e-12;
                maxSteps = 1000;
            }

            /// <summary>
            /// The values set for the eigenvalues by the characteristic polynomial.
            /// </summary>
            public void getParamsForEvsCalculation(MCOptions o) {
                tolerance = o.toleranceForPolynomEvs;
                maxSteps = o.maxPolynomEvsSteps;
            }
        }

        /// <summary>
        /// All roots of c[0]*x^n + c[1]*x^(n-1) + ... + c[n] (highest power first) by the
        /// simultaneous iteration of Weierstrass (Durand-Kerner), then each root polished by
        /// Newton's method. Leading zero coefficients are dropped.
        /// </summary>
        public static MCPolynomOperationError getRoots(Complex[] c, MCZeroDetectionParameters p, out Complex[] roots) {
            int first = 0;
            while (first < c.Length && c[first] == Complex.Zero) {
                first++;
            }
            int n = c.Length - first - 1;
            roots = new Complex[Math.Max(0, n)];
            if (n <= 0) {
                return n < 0 ? MCPolynomOperationError.ERROR_IN_ZERODETECTION : MCPolynomOperationError.NO_ERROR;
            }
            Complex[] a = new Complex[n + 1];
            for (int k = 0; k <= n; k++) {
                a[k] = c[first + k] / c[first];
            }
            double radius = 0.0;
            for (int k = 1; k <= n; k++) {
                radius = Math.Max(radius, Math.Pow(Complex.Abs(a[k]), 1.0 / k));
            }
            radius = Math.Max(radius, 1e-3);
            for (int k = 0; k < n; k++) {
                roots[k] = Complex.FromPolarCoordinates(radius, 2.0 * Math.PI * k / n + 0.4);
            }
            bool converged = false;
            for (int step = 0; step < Math.Max(1, p.maxSteps) && !converged; step++) {
                MCTask.throwIfCancellationRequested();
                converged = true;
                for (int k = 0; k < n; k++) {
                    Complex den = Complex.One;
                    for (int j = 0; j < n; j++) {
                        if (j != k) {
                            den *= roots[k] - roots[j];
                        }
                    }
                    if (den == Complex.Zero) {
                        den = new Complex(1e-12, 0.0);
                    }
                    Complex delta = horner(a, roots[k]) / den;
                    roots[k] -= delta;
                    if (Complex.Abs(delta) > p.tolerance * Math.Max(1.0, Complex.Abs(roots[k]))) {
                        converged = false;
                    }
                }
            }
            for (int k = 0; k < n; k++) {
                for (int it = 0; it < 3; it++) {
                    Complex d = derivative(a, roots[k]);
                    if (d == Complex.Zero) {
                        break;
                    }
                    roots[k] -= horner(a, roots[k]) / d;
                }
            }
            return converged ? MCPolynomOperationError.NO_ERROR : MCPolynomOperationError.ERROR_IN_ZERODETECTION;
        }

        /// <summary>
        /// The value of the polynomial a (highest power first) at x.
        /// </summary>
        public static Complex horner(Complex[] a, Complex x) {
            Complex r = Complex.Zero;
            foreach (Complex ak in a) {
                r = r * x + ak;
            }
            return r;
        }

        private static Complex derivative(Complex[] a, Complex x) {
            Complex r = Complex.Zero;
            int n = a.Length - 1;
            for (int k = 0; k < n; k++) {
                r = r * x + a[k] * (n - k);
            }
            return r;
        }
    }
}
