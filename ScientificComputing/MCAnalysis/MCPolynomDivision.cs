/*
 * Reads two texts as polynomials in one variable, divides them with remainder and splits the
 * remaining fraction into partial fractions, writing each result back as text with pow(x,n).
 * polynomDivision and partialFractionDecomposition both go through readFraction, which calls
 * getPolynomCoefficients for Px and Qx. getPolynomCoefficients runs PolynomReader, a recursive
 * reader that builds coefficient arrays and throws NoPolynomException for parts that are not
 * polynomial; that exception becomes a return code. divide does the long division. For the
 * decomposition, the denominator's zeros come from getRoots and are grouped by multiplicity, and
 * each group's coefficients come from Taylor expansions at the zero. Every array holds the lowest
 * power first; it is reversed only for getRoots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;

namespace MCAnalysis {
    /// <summary>
    /// Polynomials given as texts: recognition and coefficients (getPolynomCoefficients), the
    /// division P(x)/Q(x) with remainder and the partial fraction decomposition. A text is a
    /// polynomial in x when it is built by + - * from x, numbers and terms free of x, with
    /// pow(.., n) and sqr(..) for powers and / only by terms free of x; user functions count by
    /// their formula. Results are written with pow(x,n).
    /// </summary>
    public static partial class MCPolynom {

        /// <summary>
        /// The coefficients of the text as a polynomial in var, the lowest power first and the
        /// highest one non-zero. A text that is no polynomial gives NO_POLYNOM_IN_NUMERATOR (or
        /// the kind of power that is not allowed); complex coefficients give
        /// HAS_COMPLEX_COEFFICIENTS, c being set all the same.
        /// </summary>
        public static MCPolynomOperationError getPolynomCoefficients(MCExpression e, string str, string var, out Complex[] c) {
            try {
                // trim is applied after reading, so c never ends in a zero or negligible highest
                // coefficient, except that an all-zero text gives [0].
                c = trim(new PolynomReader(e, var).read(MCExpression.prepareForProcessing(str), 0));
            } catch (NoPolynomException npe) {
                // NoPolynomException carries the specific error code; c is set to null so that the
                // out parameter is assigned on this path.
                c = null;
                return npe.rc;
            }
            // The test is on the exact imaginary part after trim. A complex polynomial is still
            // returned in c, so callers can use it despite the error code.
            return c.Any(z => z.Imaginary != 0.0) ? MCPolynomOperationError.HAS_COMPLEX_COEFFICIENTS : MCPolynomOperationError.NO_ERROR;
        }

        /// <summary>
        /// P(x)/Q(x) = S(x) + R(x)/Q(x): p.resultStr gets S and, if R is not 0, the fraction.
        /// </summary>
        public static MCPolynomOperationError polynomDivision(MCExpressionPlausibility e, MCPbzParameters p) {
            MCPolynomOperationError rc = readFraction(e, p, out Complex[] num, out Complex[] den);
            if (rc != MCPolynomOperationError.NO_ERROR) {
                return rc;
            }
            divide(num, den, out Complex[] s, out Complex[] r);
            List<string> parts = new List<string>();
            // divide trims q to [0] when the quotient vanishes, so the exact isZero test is enough
            // here.
            if (!isZero(s)) {
                parts.Add(toText(s, p.tx));
            }
            if (!isZero(r)) {
                // The remainder is written over the full, undivided denominator.
                parts.Add("(" + toText(r, p.tx) + ")/(" + toText(den, p.tx) + ")");
            }
            p.resultStr = join(parts);
            return MCPolynomOperationError.NO_ERROR;
        }

        /// <summary>
        /// P(x)/Q(x) as S(x) plus the partial fractions of R(x)/Q(x): A/(x-a) and
        /// A/pow(x-a,j) for a real zero a of Q of multiplicity m (j = 2..m), and for a pair of
        /// complex zeros (B*x+C)/(x*x+b*x+c) (with pow(..,j) for multiple ones).
        /// </summary>
        public static MCPolynomOperationError partialFractionDecomposition(MCExpression e, MCPbzParameters p) {
            MCPolynomOperationError rc = readFraction(e, p, out Complex[] num, out Complex[] den);
            if (rc != MCPolynomOperationError.NO_ERROR) {
                return rc;
            }
            divide(num, den, out Complex[] s, out Complex[] r);
            List<string> parts = new List<string>();
            if (!isZero(s)) {
                parts.Add(toText(s, p.tx));
            }
            if (!isZero(r)) {
                // getRoots is given the coefficients reversed, highest power first; the rest of
                // this class uses lowest first.
                if (getRoots(Enumerable.Reverse(den).ToArray(), new MCZeroDetectionParameters(), out Complex[] roots) != MCPolynomOperationError.NO_ERROR) {
                    return MCPolynomOperationError.ERROR_IN_ZERODETECTION;
                }
                foreach (KeyValuePair<Complex, int> z in groupRoots(roots)) {
                    // groupRoots makes nearly real zeros exactly real, so only true complex pairs
                    // reach this test. The partner with positive imaginary part writes the real
                    // quadratic term for both.
                    if (z.Key.Imaginary < 0.0) {
                        continue;   // written with its conjugate
                    }
                    // Dividing Q by (x-z) once per multiplicity leaves qr with Q = (x-z)^m * qr;
                    // the remainders (about 0) are discarded.
                    Complex[] qr = den;
                    for (int k = 0; k < z.Value; k++) {
                        qr = syntheticDivision(qr, z.Key, out Complex _);
                    }
                    // Near z, R/qr = sum t_k (x-z)^k, so rt = qt*t as power series. The loop
                    // solves t_k = (rt_k - sum qt_i*t_(k-i)) / qt_0. Example: R = x, Q =
                    // pow(x,2)-2*x+1, z = 1, m = 2: qr = [1], rt = [1,1], qt = [1,0], t = [1,1].
                    Complex[] rt = taylorAt(r, z.Key, z.Value), qt = taylorAt(qr, z.Key, z.Value), t = new Complex[z.Value];
                    for (int k = 0; k < z.Value; k++) {
                        Complex sum = rt[k];
                        for (int i = 1; i <= k; i++) {
                            sum -= qt[i] * t[k - i];
                        }
                        t[k] = sum / qt[0];
                    }
                    // The fraction with pow(x-z,j) takes t[m-j]. In the example this gives 1/(x-1)
                    // + 1/pow(x-1,2).
                    for (int j = 1; j <= z.Value; j++) {
                        string term = fractionTerm(t[z.Value - j], z.Key, j, p.tx);
                        if (term != null) {
                            parts.Add(term);
                        }
                    }
                }
            }
            p.resultStr = join(parts);
            return MCPolynomOperationError.NO_ERROR;
        }

        private static MCPolynomOperationError readFraction(MCExpression e, MCPbzParameters p, out Complex[] num, out Complex[] den) {
            // den must be assigned before the early return because it is an out parameter.
            den = null;
            MCPolynomOperationError rc = getPolynomCoefficients(e, p.Px, p.tx, out num);
            if (rc != MCPolynomOperationError.NO_ERROR) {
                return rc;
            }
            rc = getPolynomCoefficients(e, p.Qx, p.tx, out den);
            // The reader only reports NO_POLYNOM_IN_NUMERATOR, so for Qx that code is renamed
            // here. Other denominator codes pass through unchanged.
            if (rc == MCPolynomOperationError.NO_POLYNOM_IN_NUMERATOR) {
                return MCPolynomOperationError.NO_POLYNOM_IN_DENOMINATOR;
            }
            if (rc == MCPolynomOperationError.NO_ERROR && isZero(den)) {
                // The denominator is trimmed, so a zero denominator arrives as [0]. It throws
                // rather than returning a code.
                throw new Exception("Der Nenner Q(" + p.tx + ") ist 0!");
            }
            return rc;
        }

        /// <summary>
        /// The term of A/(x-z)^j; for a complex z with its conjugate: 2*Re(A*(x-conj(z))^j) over
        /// (x*x - 2*Re(z)*x + |z|^2)^j. Null for A = 0.
        /// </summary>
        private static string fractionTerm(Complex a, Complex z, int j, string var) {
            // A negligible coefficient (absolute test) yields no term; the caller skips the null.
            if (Complex.Abs(a) <= Const_ZeroTolerance) {
                return null;
            }
            string den, numText;
            if (z.Imaginary == 0.0) {
                // For a real zero the denominator reads x-z, and only the real part of A is
                // written.
                den = toText(new[] { -z, Complex.One }, var);
                numText = MCExpression.getValueString(a.Real);
            } else {
                // For a complex zero, (x-z)(x-conj z) = x*x - 2*Re(z)*x + |z|^2 has real
                // coefficients.
                den = toText(new[] { new Complex(z.Magnitude * z.Magnitude, 0.0), new Complex(-2.0 * z.Real, 0.0), Complex.One }, var);
                Complex[] n = { a };
                // A/(x-z)^j + conj(A)/(x-conj z)^j = 2*Re(A*(x-conj z)^j) over the real quadratic
                // to the j. Example: z = i, j = 1, A = -i/2: n = [1/2, -i/2], doubled real parts
                // give "(1)/(pow(x,2)+1)".
                for (int k = 0; k < j; k++) {
                    n = multiply(n, new[] { -Complex.Conjugate(z), Complex.One });
                }
                numText = "(" + toText(n.Select(c => new Complex(2.0 * c.Real, 0.0)).ToArray(), var) + ")";
            }
            return numText + (j == 1 ? "/(" + den + ")" : "/pow(" + den + "," + j + ")");
        }

        /// <summary>
        /// Zeros closer than Const_RootGroupTolerance (relative) make one zero of higher
        /// multiplicity (the mean of them); zeros with a tiny imaginary part are real.
        /// </summary>
        private static List<KeyValuePair<Complex, int>> groupRoots(Complex[] roots) {
            List<List<Complex>> groups = new List<List<Complex>>();
            // Each sorted zero joins the first group whose current mean lies within the relative
            // tolerance. Example: 0.999999 and 1.000001 differ by 2e-6 <= 1e-5, giving one zero 1
            // of multiplicity 2.
            foreach (Complex r in roots.OrderBy(x => x.Real).ThenBy(x => x.Imaginary)) {
                List<Complex> g = groups.Find(x => Complex.Abs(x.Aggregate(Complex.Zero, (a, b) => a + b) / x.Count - r) <= Const_RootGroupTolerance * Math.Max(1.0, Complex.Abs(r)));
                if (g == null) {
                    groups.Add(new List<Complex> { r });
                } else {
                    g.Add(r);
                }
            }
            return groups.Select(g => {
                Complex m = g.Aggregate(Complex.Zero, (a, b) => a + b) / g.Count;
                // Making the mean exactly real lets the later Imaginary == 0 tests treat it as a
                // real zero.
                if (Math.Abs(m.Imaginary) <= Const_RootGroupTolerance * Math.Max(1.0, Complex.Abs(m))) {
                    m = new Complex(m.Real, 0.0);
                }
                return new KeyValuePair<Complex, int>(m, g.Count);
            }).ToList();
        }

        // ------------------------------ arithmetic (lowest power first) ------------------------------

        private const double Const_ZeroTolerance = 1e-12;
        private const double Const_RootGroupTolerance = 1e-5;

        private static bool isZero(Complex[] a) {
            // The test is exact; it relies on trim or divide having already set negligible
            // coefficients to 0.
            return a.All(c => c == Complex.Zero);
        }

        /// <summary>
        /// Drops the highest coefficients that are 0 or tiny beside the largest one.
        /// </summary>
        private static Complex[] trim(Complex[] a) {
            double max = a.Max(c => Complex.Abs(c));
            // Every coefficient below 1e-12 times the largest is zeroed, inner ones too. Example:
            // [1, 2, 1e-13] gives [1, 2].
            Complex[] r = a.Select(c => Complex.Abs(c) <= Const_ZeroTolerance * max ? Complex.Zero : c).ToArray();
            int n = r.Length;
            // At least one coefficient is kept, so an all-zero input gives [0].
            while (n > 1 && r[n - 1] == Complex.Zero) {
                n--;
            }
            return r.Take(n).ToArray();
        }

        private static Complex[] multiply(Complex[] a, Complex[] b) {
            // This is a convolution with degrees adding. Example: [1,1]*[1,1] = [1,2,1].
            Complex[] r = new Complex[a.Length + b.Length - 1];
            for (int i = 0; i < a.Length; i++) {
                for (int j = 0; j < b.Length; j++) {
                    r[i + j] += a[i] * b[j];
                }
            }
            return r;
        }

        private static void divide(Complex[] num, Complex[] den, out Complex[] q, out Complex[] r) {
            int n = num.Length - 1, m = den.Length - 1;
            // When the numerator's degree is lower, the quotient is 0 and the numerator is the
            // whole remainder.
            if (n < m) {
                q = new[] { Complex.Zero };
                r = num;
                return;
            }
            Complex[] rest = (Complex[])num.Clone();
            q = new Complex[n - m + 1];
            // Each step takes the highest remaining coefficient over den[m] and subtracts that
            // multiple of den, shifted by k. Example: [-1,0,1] / [-1,1] gives q = [1,1] (x+1) and
            // rest = [0,0,0].
            for (int k = n - m; k >= 0; k--) {
                q[k] = rest[m + k] / den[m];
                for (int j = 0; j <= m; j++) {
                    rest[j + k] -= q[k] * den[j];
                }
            }
            // Remainder entries small beside the numerator's largest coefficient are rounding
            // noise and become 0.
            double scale = num.Max(c => Complex.Abs(c));
            r = rest.Take(Math.Max(1, m)).Select(c => Complex.Abs(c) <= Const_ZeroTolerance * scale ? Complex.Zero : c).ToArray();
            // The remainder's degree is below m, so only its first m entries count. A constant
            // divisor (m = 0) always leaves remainder 0.
            r = m == 0 ? new[] { Complex.Zero } : trim(r);
            q = trim(q);
        }

        /// <summary>
        /// a(x) = (x - z)*quotient(x) + value.
        /// </summary>
        private static Complex[] syntheticDivision(Complex[] a, Complex z, out Complex value) {
            int n = a.Length - 1;
            // This is Horner's scheme. A constant input gives the quotient [0] rather than an
            // empty array. Example: [1,-2,1] at z = 1 gives q = [-1,1] and value 0.
            Complex[] q = new Complex[Math.Max(1, n)];
            Complex acc = a[n];
            for (int i = n - 1; i >= 0; i--) {
                q[i] = acc;
                acc = a[i] + acc * z;
            }
            value = acc;
            return q;
        }

        /// <summary>
        /// The first count coefficients of a in powers of (x - z).
        /// </summary>
        private static Complex[] taylorAt(Complex[] a, Complex z, int count) {
            Complex[] t = new Complex[count];
            for (int k = 0; k < count; k++) {
                // Each pass divides by (x-z) again, and its remainder is the next coefficient of
                // the expansion about z. A new array is built each time, so the caller's array is
                // left unchanged.
                a = syntheticDivision(a, z, out t[k]);
            }
            return t;
        }

        /// <summary>
        /// The polynomial as a text (real parts), highest power first, e.g. pow(x,2)-2*x+1.
        /// </summary>
        public static string toText(Complex[] c, string var) {
            StringBuilder sb = new StringBuilder();
            for (int k = c.Length - 1; k >= 0; k--) {
                double d = c[k].Real;
                // Only real parts are written; a term whose real part is 0 is left out.
                if (d == 0.0) {
                    continue;
                }
                string coef = MCExpression.getValueString(Math.Abs(d));
                string mon = k == 0 ? string.Empty : (k == 1 ? var : "pow(" + var + "," + k + ")");
                // A coefficient whose text is exactly 1 is omitted before x or pow(x,k). Example:
                // [1,-2,1] gives pow(x,2)-2*x+1.
                string term = k == 0 ? coef : (coef == "1" ? mon : coef + "*" + mon);
                sb.Append(d < 0.0 ? "-" : (sb.Length > 0 ? "+" : string.Empty)).Append(term);
            }
            return sb.Length > 0 ? sb.ToString() : "0";
        }

        private static string join(List<string> parts) {
            StringBuilder sb = new StringBuilder();
            foreach (string s in parts) {
                // A '+' is inserted only between parts and only when the next part has no leading
                // '-'. No part is empty, because toText gives at least "0".
                sb.Append(sb.Length > 0 && s[0] != '-' ? "+" : string.Empty).Append(s);
            }
            return sb.Length > 0 ? sb.ToString() : "0";
        }

        // ------------------------------ reading a text ------------------------------

        private sealed class NoPolynomException : Exception {
            /// <summary>
            /// The code that getPolynomCoefficients returns; other reading errors are plain
            /// exceptions and reach the caller.
            /// </summary>
            public readonly MCPolynomOperationError rc;

            public NoPolynomException(MCPolynomOperationError rc) {
                this.rc = rc;
            }
        }

        /// <summary>
        /// Reads a text as a polynomial the way the evaluator reads it (the same operators and
        /// operands); parts free of the variable are evaluated.
        /// </summary>
        private sealed class PolynomReader : MCExpressionEval {
            private readonly string var;

            public PolynomReader(MCExpression e, string var) : base(e) {
                this.var = var;
            }

            public Complex[] read(string str, int level) {
                MCTask.throwIfCancellationRequested();
                // The recursion depth rises with brackets, function bodies and pow arguments, and
                // the evaluator's limit applies.
                if (level >= Const_MaxRecursiveCallsOfEval) {
                    throw new Exception("Maximale Rekursionstiefe wurde erreicht! - Abbruch der Berechnung!");
                }
                if (string.IsNullOrEmpty(str)) {
                    throw new Exception("Keine Eingabe: der Ausdruck ist leer!");
                }
                int p = 0;
                // Each * or / is folded into the last summand at once. Any other operator starts a
                // new summand, which is subtracted only for '-'. Example: "2*x+3" gives summands
                // [0,2] and [3], then [3,2].
                List<Complex[]> sums = new List<Complex[]> { unary(str, ref p, level) };
                List<char> sumOps = new List<char>();
                while (p < str.Length) {
                    char op = str[p++];
                    // An operator must be followed by an operand; a trailing operator is an error.
                    if (!isBasicOperator(op) || p >= str.Length) {
                        throw new Exception("Unerwartetes Zeichen '" + op + "' in Formel!\r\n" + limitedOnEPSL(str));
                    }
                    Complex[] b = unary(str, ref p, level);
                    if (op == '*') {
                        sums[sums.Count - 1] = multiply(sums[sums.Count - 1], b);
                    } else if (op == '/') {
                        sums[sums.Count - 1] = divideByConstant(sums[sums.Count - 1], b);
                    } else {
                        sums.Add(b);
                        sumOps.Add(op);
                    }
                }
                Complex[] r = sums[0];
                for (int k = 0; k < sumOps.Count; k++) {
                    Complex[] b = sums[k + 1];
                    // Summands of different degree are padded with zeros to the longer length.
                    Complex[] s = new Complex[Math.Max(r.Length, b.Length)];
                    for (int i = 0; i < s.Length; i++) {
                        s[i] = (i < r.Length ? r[i] : Complex.Zero) + (sumOps[k] == '-' ? -1.0 : 1.0) * (i < b.Length ? b[i] : Complex.Zero);
                    }
                    r = s;
                }
                return r;
            }

            private static Complex[] divideByConstant(Complex[] a, Complex[] b) {
                b = trim(b);
                if (b.Length > 1) {
                    // a power of the variable alone in the denominator is a negative power
                    throw new NoPolynomException(b.Count(c => c != Complex.Zero) == 1 ? MCPolynomOperationError.HAS_NEGATIVE_POWER_ELEMENT : MCPolynomOperationError.NO_POLYNOM_IN_NUMERATOR);
                }
                return a.Select(c => c / b[0]).ToArray();
            }

            private Complex[] unary(string str, ref int p, int level) {
                bool negative = false;
                while (p < str.Length && (str[p] == '+' || str[p] == '-')) {
                    // Leading signs are folded: an odd number of '-' negates the operand.
                    negative ^= str[p] == '-';
                    p++;
                }
                int end = skipOperand(str, p);
                // A negative end from skipOperand marks an operand that cannot be delimited.
                if (end < 0) {
                    throw new Exception("Unerwartetes Zeichen in Formel!\r\n" + limitedOnEPSL(str));
                }
                Complex[] v = operand(str.Substring(p, end - p), level);
                p = end;
                return negative ? v.Select(c => -c).ToArray() : v;
            }

            private Complex[] operand(string text, int level) {
                // An operand wholly enclosed in one pair of brackets is read as a new expression,
                // one level deeper.
                if (text[0] == '(' && findClosingBracket(text, 0) == text.Length - 1) {
                    return read(text.Substring(1, text.Length - 2), level + 1);
                }
                // Text free of the variable is evaluated to a constant. It must yield a scalar, so
                // that it fits as one coefficient.
                if (isReallyIndependentOf(text, var)) {
                    MCSymTab r = eval(text, level + 1);
                    if (!r.isScalar()) {
                        throw new NoPolynomException(MCPolynomOperationError.NO_POLYNOM_IN_NUMERATOR);
                    }
                    return new[] { r.mcScalar.getComplex() };
                }
                Match m = rxSymbolOrNumberAtStart.Match(text);
                string rest = text.Substring(m.Length);
                if (string.CompareOrdinal(m.Value, var) == 0 && rest.Length == 0) {
                    // The bare variable is the polynomial x, [0,1].
                    return new[] { Complex.Zero, Complex.One };
                }
                MCSymTab s = symLook(m.Value);
                if (s != null && s.id == MCSymTab.MCExprId.MCFctUser && s.mcFct.mcFctAbstract != MCFct.MCFctAbstract.IS_ABSTRACT && rest.Length == 0) {
                    // A user function that is not abstract and is written without arguments is
                    // replaced by its formula.
                    return read(MCExpression.prepareForProcessing(s.mcFct.fctStr), level + 1);
                }
                if (s != null && (s.mcTrigFunction == MCSymTab.MCTrigFct.MCsqr || s.mcTrigFunction == MCSymTab.MCTrigFct.MCpow)
                    && rest.Length > 1 && rest[0] == '(' && findClosingBracket(rest, 0) == rest.Length - 1) {
                    // Only sqr(a) and pow(a,n) with the argument list closing the text are
                    // expanded. Other functions, such as sin(x), fall through to the error.
                    List<string> args = splitArguments(rest.Substring(1, rest.Length - 2));
                    Complex[] b = read(args[0], level + 1);
                    if (s.mcTrigFunction == MCSymTab.MCTrigFct.MCsqr && args.Count == 1) {
                        return multiply(b, b);
                    }
                    if (args.Count == 2) {
                        return power(b, args[1], level);
                    }
                }
                throw new NoPolynomException(MCPolynomOperationError.NO_POLYNOM_IN_NUMERATOR);
            }

            private Complex[] power(Complex[] b, string exponent, int level) {
                // The exponent must be free of the variable and evaluate to a real, whole,
                // non-negative number, each failure having its own code.
                if (!isReallyIndependentOf(exponent, var)) {
                    throw new NoPolynomException(MCPolynomOperationError.NO_POLYNOM_IN_NUMERATOR);
                }
                MCSymTab e = eval(exponent, level + 1);
                if (!e.isScalar()) {
                    throw new NoPolynomException(MCPolynomOperationError.NO_POLYNOM_IN_NUMERATOR);
                }
                if (e.mcScalar.isComplex()) {
                    throw new NoPolynomException(MCPolynomOperationError.HAS_COMPLEX_POWERS);
                }
                double n = e.mcScalar.d_value;
                if (!MCScalar.isGanzZahl(n)) {
                    throw new NoPolynomException(MCPolynomOperationError.HAS_NOT_GANZZAHL_POWERS);
                }
                if (n < 0) {
                    throw new NoPolynomException(MCPolynomOperationError.HAS_NEGATIVE_POWER_ELEMENT);
                }
                Complex[] r = { Complex.One };
                // The power is built by repeated multiplication. Example: pow(x+1,2) goes [1] to
                // [1,1] to [1,2,1]; exponent 0 gives [1].
                for (int k = 0; k < (int)n; k++) {
                    r = multiply(r, b);
                }
                return r;
            }
        }
    }

    /// <summary>
    /// The parameters of a polynomial division or partial fraction decomposition: numerator
    /// Px, denominator Qx, their variable tx (an abstract function may stand as a scalar of its
    /// name) and the result text.
    /// </summary>
    public class MCPbzParameters {
        public string Px;
        public string Qx;
        public string tx;
        public string resultStr;
        public MCFct mcAbFct;

        public MCPbzParameters() {
            Px = string.Empty;
            Qx = string.Empty;
            // tx stays null until the caller sets it; readFraction reads both Px and Qx in this
            // variable.
            tx = null;
            resultStr = string.Empty;
            mcAbFct = null;
        }

        public MCPbzParameters getCopy() {
            return new MCPbzParameters { Px = Px, Qx = Qx, tx = tx, resultStr = resultStr, mcAbFct = mcAbFct };
        }
    }
}
