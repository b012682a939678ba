/*
 * Builds, compares and prints formula trees for the symbolic code. Parsing splits a prepared text
 * into top-level operands with their operators, turns '-' into a factor -1 and '/' into a power
 * -1, and recurses into brackets and call arguments. Every node is then built through makePow,
 * makeMul, makeAdd or makeCall, so trees stay canonical and numbers fold while they are combined.
 * key() gives a cached, order-independent identity that makeMul and makeAdd use to merge equal
 * factors and terms. text() turns a tree back into evaluator text, writing negative powers as a
 * denominator and coefficients as small fractions where rational finds one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MCAnalysis {
    /// <summary>
    /// A formula as a tree for the symbolic classes (plausibility, derivative, integration, sums
    /// and products): numbers, symbols, sums, products, powers and calls. The make* functions
    /// give the canonical form: numbers folded, equal factors joined to powers, equal terms
    /// joined, factors 1 and terms 0 dropped, in the order of first appearance (numbers first in
    /// a product, last in a sum). text() writes it in the grammar of the evaluator, which has no
    /// '^': sqr(u), sqrt(u) and pow(u,e).
    /// </summary>
    internal sealed class MCSymTerm {

        /// <summary>
        /// NUM uses num, SYM uses name, ADD, MUL and POW use args, and CALL uses name, args and
        /// possibly bounds; the other fields keep their defaults.
        /// </summary>
        public enum Kind { NUM, SYM, ADD, MUL, POW, CALL }

        public readonly Kind kind;
        public readonly double num;
        /// <summary>
        /// SYM: the symbol, or an operand kept as it stands (a matrix element v[2]); CALL: the function.
        /// </summary>
        public readonly string name;
        /// <summary>
        /// ADD: the terms; MUL: the factors (a number first); POW: base and exponent; CALL: the arguments.
        /// </summary>
        public readonly List<MCSymTerm> args;
        /// <summary>
        /// CALL: the bounds [a,b] of Int, Sum and Product, else null.
        /// </summary>
        public readonly List<MCSymTerm> bounds;
        /// <summary>
        /// Filled on the first key() call and returned afterwards, so args and bounds must not be
        /// changed once a term exists.
        /// </summary>
        private string keyStr;

        public static readonly MCSymTerm Zero = Num(0.0), One = Num(1.0), MinusOne = Num(-1.0);

        /// <summary>
        /// Built-in functions, to fold calls with numbers as arguments.
        /// </summary>
        private static readonly MCExpression builtIns = new MCExpression();
        /// <summary>
        /// \G anchors a match at the start index passed to Match(s, p), so a number or symbol is
        /// recognised only exactly at p and never further along.
        /// </summary>
        private static readonly Regex rxNumber = new Regex(@"\G" + MCExpression.NumberPattern, RegexOptions.Compiled);
        private static readonly Regex rxSymbol = new Regex(@"\G" + MCExpression.SymbolPattern, RegexOptions.Compiled);

        /// <summary>
        /// Private, so outside callers go through Num, Sym and the make* functions. Those functions
        /// call it directly once a form is already canonical.
        /// </summary>
        private MCSymTerm(Kind kind, double num, string name, List<MCSymTerm> args, List<MCSymTerm> bounds) {
            this.kind = kind;
            this.num = num;
            this.name = name;
            this.args = args;
            this.bounds = bounds;
        }

        public static MCSymTerm Num(double d) {
            return new MCSymTerm(Kind.NUM, d, null, null, null);
        }

        public static MCSymTerm Sym(string name) {
            return new MCSymTerm(Kind.SYM, 0.0, name, null, null);
        }

        public bool isNum(double d) {
            return kind == Kind.NUM && num == d;
        }

        /// <summary>
        /// A non-power counts as base^1, so makeMul can join x and pow(x,2) under the same base
        /// key.
        /// </summary>
        public MCSymTerm powBase {
            get { return kind == Kind.POW ? args[0] : this; }
        }

        public MCSymTerm powExp {
            get { return kind == Kind.POW ? args[1] : One; }
        }

        /// <summary>
        /// The terms of a sum, or the term itself.
        /// </summary>
        public List<MCSymTerm> terms() {
            // For a sum this returns the args list itself, so a caller must not modify it.
            return kind == Kind.ADD ? args : new List<MCSymTerm> { this };
        }

        /// <summary>
        /// The factors of a product, or the term itself.
        /// </summary>
        public List<MCSymTerm> factors() {
            return kind == Kind.MUL ? args : new List<MCSymTerm> { this };
        }

        // ------------------------------ canonical construction ------------------------------

        public static MCSymTerm makePow(MCSymTerm b, MCSymTerm e) {
            // Numeric exponents are checked in a fixed order. An exponent of 0 gives 1, even for
            // base 0, and an exponent of 1 gives b. A number base is computed unless the result is
            // NaN or infinite. For example, pow(-8, 1/3) stays a power because Math.Pow returns
            // NaN.
            if (e.kind == Kind.NUM) {
                if (e.num == 0.0) {
                    return One;
                }
                if (e.num == 1.0) {
                    return b;
                }
                if (b.kind == Kind.NUM) {
                    double r = Math.Pow(b.num, e.num);
                    if (!double.IsNaN(r) && !double.IsInfinity(r)) {
                        return Num(r);
                    }
                }
                // Only whole exponents are pushed inward, so pow(pow(x,a),3) becomes pow(x,3*a)
                // and pow(x*y,2) becomes sqr(x)*sqr(y). For fractional exponents this would not
                // hold, since pow(sqr(x),0.5) is |x|, not x.
                if (MCScalar.isGanzZahl(e.num)) {
                    if (b.kind == Kind.POW) {
                        return makePow(b.args[0], makeMul(b.args[1], e));
                    }
                    if (b.kind == Kind.MUL) {
                        return makeMul(b.args.Select(f => makePow(f, e)));
                    }
                    // i is read as the imaginary unit, with the exponent taken mod 4 and shifted
                    // into 0..3. For e = -1 the index is (-1 % 4 + 4) % 4 = 3, so pow(i,-1) gives
                    // -1*i.
                    if (b.kind == Kind.SYM && b.name == "i") {
                        switch ((int)(((long)e.num % 4 + 4) % 4)) {
                            case 0: return One;
                            case 1: return b;
                            case 2: return MinusOne;
                            default: return makeMul(MinusOne, b);
                        }
                    }
                }
            }
            // 1 to any power is 1, even with a symbolic exponent; every other case becomes an
            // explicit POW node.
            if (b.isNum(1.0)) {
                return One;
            }
            return new MCSymTerm(Kind.POW, 0.0, null, new List<MCSymTerm> { b, e }, null);
        }

        public static MCSymTerm makeMul(params MCSymTerm[] f) {
            return makeMul((IEnumerable<MCSymTerm>)f);
        }

        /// <summary>
        /// Factors are flattened out of nested products. Numbers multiply into coef, and other
        /// factors are grouped by the key of their base with their exponents added. For example,
        /// x*2*pow(x,2)*3 gives coef 6 and base x with exponent 1+2 = 3.
        /// </summary>
        public static MCSymTerm makeMul(IEnumerable<MCSymTerm> fs) {
            double coef = 1.0;
            List<MCSymTerm> bases = new List<MCSymTerm>(), exps = new List<MCSymTerm>();
            Dictionary<string, int> keys = new Dictionary<string, int>();
            // Declared first and assigned after, so the lambda can call itself for nested
            // products.
            Action<MCSymTerm> add = null;
            add = f => {
                if (f.kind == Kind.MUL) {
                    f.args.ForEach(add);
                } else if (f.kind == Kind.NUM) {
                    coef *= f.num;
                } else {
                    if (!keys.TryGetValue(f.powBase.key(), out int idx)) {
                        keys.Add(f.powBase.key(), bases.Count);
                        bases.Add(f.powBase);
                        exps.Add(f.powExp);
                    } else {
                        exps[idx] = makeAdd(exps[idx], f.powExp);
                    }
                }
            };
            foreach (MCSymTerm f in fs) {
                add(f);
            }
            // A zero number factor makes the whole product 0, even when symbolic factors are
            // present.
            if (coef == 0.0) {
                return Zero;
            }
            List<MCSymTerm> res = new List<MCSymTerm>();
            bool again = false;
            for (int i = 0; i < bases.Count; i++) {
                // Each base is rebuilt with its summed exponent. A power that folds to a number
                // moves into coef; for example, x*pow(x,-1) gives exponent 0, so makePow returns
                // One.
                MCSymTerm p = makePow(bases[i], exps[i]);
                if (p.kind == Kind.NUM) {
                    coef *= p.num;
                } else {
                    // makePow can return a product. For example, sqrt(x*y)*sqrt(x*y) merges to
                    // base x*y with exponent 1, so its factors need another pass to merge with the
                    // rest.
                    again |= p.kind == Kind.MUL;
                    res.Add(p);
                }
            }
            if (again) {
                res.Insert(0, Num(coef));
                return makeMul(res);
            }
            if (coef == 0.0 || res.Count == 0) {
                return Num(coef);
            }
            // A single remaining factor with coefficient 1 is returned bare rather than wrapped in
            // a product.
            if (coef == 1.0 && res.Count == 1) {
                return res[0];
            }
            // The number goes first, which makeAdd and mulParts rely on when they inspect args[0].
            if (coef != 1.0) {
                res.Insert(0, Num(coef));
            }
            return new MCSymTerm(Kind.MUL, 0.0, null, res, null);
        }

        public static MCSymTerm makeAdd(params MCSymTerm[] t) {
            return makeAdd((IEnumerable<MCSymTerm>)t);
        }

        /// <summary>
        /// A coefficient that is left from cancelling terms (below 1e-12 of the largest one) is 0.
        /// </summary>
        public static MCSymTerm makeAdd(IEnumerable<MCSymTerm> ts) {
            // Nested sums are flattened. Plain numbers add into c, and every other term is split
            // into a number coefficient and a rest. Rests with equal keys get their coefficients
            // added, so 2*x + y + 3*x gives 5*x + y.
            double c = 0.0, cMax = 0.0;
            List<MCSymTerm> rests = new List<MCSymTerm>();
            List<double> coefs = new List<double>(), maxs = new List<double>();
            Dictionary<string, int> keys = new Dictionary<string, int>();
            Action<MCSymTerm> add = null;
            add = t => {
                if (t.kind == Kind.ADD) {
                    t.args.ForEach(add);
                } else if (t.kind == Kind.NUM) {
                    c += t.num;
                    cMax = Math.Max(cMax, Math.Abs(t.num));
                } else {
                    double co = 1.0;
                    MCSymTerm rest = t;
                    if (t.kind == Kind.MUL && t.args[0].kind == Kind.NUM) {
                        co = t.args[0].num;
                        // With two factors the rest is the other factor. With more, the rest is a
                        // product of the remaining ones, built directly because they are already
                        // canonical.
                        rest = t.args.Count == 2 ? t.args[1] : new MCSymTerm(Kind.MUL, 0.0, null, t.args.Skip(1).ToList(), null);
                    }
                    if (!keys.TryGetValue(rest.key(), out int idx)) {
                        keys.Add(rest.key(), rests.Count);
                        rests.Add(rest);
                        coefs.Add(co);
                        maxs.Add(Math.Abs(co));
                    } else {
                        coefs[idx] += co;
                        maxs[idx] = Math.Max(maxs[idx], Math.Abs(co));
                    }
                }
            };
            foreach (MCSymTerm t in ts) {
                add(t);
            }
            List<MCSymTerm> res = new List<MCSymTerm>();
            for (int i = 0; i < rests.Count; i++) {
                // coef*rest is rebuilt in order of first appearance, and a rest whose coefficients
                // cancelled is dropped.
                if (!vanishes(coefs[i], maxs[i])) {
                    res.Add(makeMul(Num(coefs[i]), rests[i]));
                }
            }
            // The number part is appended last, so the sum prints as x+1 rather than 1+x.
            if (!vanishes(c, cMax)) {
                res.Add(Num(c));
            }
            if (res.Count == 0) {
                return Zero;
            }
            return res.Count == 1 ? res[0] : new MCSymTerm(Kind.ADD, 0.0, null, res, null);
        }

        /// <summary>
        /// c counts as 0 when it is exactly 0 or at most 1e-12 times the largest coefficient
        /// summed. For example, 0.1+0.2-0.3 leaves about 5.6e-17, below 1e-12*0.3, so it vanishes.
        /// With an infinite scale, only an exact 0 counts.
        /// </summary>
        private static bool vanishes(double c, double max) {
            return c == 0.0 || (!double.IsInfinity(max) && Math.Abs(c) <= 1e-12 * max);
        }

        /// <summary>
        /// sqr, sqrt and pow become powers; a built-in function of numbers becomes its value when
        /// that is a finite real number.
        /// </summary>
        public static MCSymTerm makeCall(string name, List<MCSymTerm> args, List<MCSymTerm> bounds = null) {
            // When bounds are given (Int, Sum, Product), nothing is folded and the call is kept as
            // written.
            if (bounds == null) {
                if (name == "sqr" && args.Count == 1) {
                    return makePow(args[0], Num(2.0));
                }
                if (name == "sqrt" && args.Count == 1) {
                    return makePow(args[0], Num(0.5));
                }
                if (name == "pow" && args.Count == 2) {
                    return makePow(args[0], args[1]);
                }
                // The name is looked up among the built-ins and evaluated through the one- or
                // two-argument delegate. An unknown name, another argument count, or a NaN or
                // infinite result keeps the call unevaluated.
                if (args.All(a => a.kind == Kind.NUM)) {
                    MCSymTab f = builtIns.symLook(name);
                    double r = double.NaN;
                    if (f != null && args.Count == 1 && f.func1_ptr != null) {
                        r = f.func1_ptr(args[0].num);
                    } else if (f != null && args.Count == 2 && f.func2_ptr != null) {
                        r = f.func2_ptr(args[0].num, args[1].num);
                    }
                    if (!double.IsNaN(r) && !double.IsInfinity(r)) {
                        return Num(r);
                    }
                }
            }
            return new MCSymTerm(Kind.CALL, 0.0, name, args, bounds);
        }

        public static MCSymTerm makeCall(string name, params MCSymTerm[] args) {
            return makeCall(name, args.ToList());
        }

        /// <summary>
        /// The term with the symbol sym replaced by r. A bound variable (Int, Sum, Product) is
        /// replaced in the bounds only.
        /// </summary>
        public MCSymTerm subst(string sym, MCSymTerm r) {
            // Rebuilding through the make* functions makes the result canonical again; for
            // example, x*y with x replaced by 2 gives 2*y.
            switch (kind) {
                case Kind.NUM: return this;
                case Kind.SYM: return name == sym ? r : this;
                case Kind.ADD: return makeAdd(args.Select(a => a.subst(sym, r)));
                case Kind.MUL: return makeMul(args.Select(a => a.subst(sym, r)));
                case Kind.POW: return makePow(args[0].subst(sym, r), args[1].subst(sym, r));
            }
            List<MCSymTerm> b = bounds?.Select(a => a.subst(sym, r)).ToList();
            // When the second argument of the call is the replaced symbol, that symbol is bound
            // inside the call and only the bounds change. For example, Sum(k,k)[1,n] with k
            // replaced keeps its summand and index.
            if (b != null && args.Count == 2 && args[1].kind == Kind.SYM && args[1].name == sym) {
                return makeCall(name, args, b);
            }
            return makeCall(name, args.Select(a => a.subst(sym, r)).ToList(), b);
        }

        /// <summary>
        /// Products of sums multiplied out, also whole powers (up to 12) of sums.
        /// </summary>
        public MCSymTerm expand() {
            // A sum expands term by term. A product, or a whole power from 2 to 12 of a sum,
            // becomes a list of factors whose terms are multiplied out pairwise.
            if (kind == Kind.ADD) {
                return makeAdd(args.Select(a => a.expand()));
            }
            List<MCSymTerm> parts;
            if (kind == Kind.MUL) {
                parts = args.Select(a => a.expand()).ToList();
            } else if (kind == Kind.POW && args[0].kind == Kind.ADD && args[1].kind == Kind.NUM
                    && MCScalar.isGanzZahl(args[1].num) && args[1].num > 1 && args[1].num <= 12) {
                parts = Enumerable.Repeat(args[0].expand(), (int)args[1].num).ToList();
            } else {
                return this;
            }
            // Starts from the single term 1 and multiplies every partial term by every term of the
            // next factor, so (a+b)*(c+d) gives a*c, a*d, b*c and b*d. Above 5000 partial terms,
            // the unexpanded term is returned instead.
            List<MCSymTerm> sum = new List<MCSymTerm> { One };
            foreach (MCSymTerm p in parts) {
                sum = (from t in sum from s in p.terms() select makeMul(t, s)).ToList();
                if (sum.Count > 5000) {
                    return this;
                }
            }
            return makeAdd(sum);
        }

        /// <summary>
        /// Collects symbols from arguments and bounds alike, including bound variables and operands
        /// kept whole, such as v[2] as one text.
        /// </summary>
        public void collectSymbols(HashSet<string> set) {
            if (kind == Kind.SYM) {
                set.Add(name);
            }
            args?.ForEach(a => a.collectSymbols(set));
            bounds?.ForEach(a => a.collectSymbols(set));
        }

        /// <summary>
        /// Equal terms have equal keys; sums and products sort theirs.
        /// </summary>
        public string key() {
            if (keyStr != null) {
                return keyStr;
            }
            switch (kind) {
                // Formatting with the invariant culture keeps the key independent of the user's
                // locale.
                case Kind.NUM: keyStr = "#" + num.ToString("R", CultureInfo.InvariantCulture); break;
                case Kind.SYM: keyStr = name; break;
                case Kind.POW: keyStr = "^(" + args[0].key() + "," + args[1].key() + ")"; break;
                case Kind.CALL:
                    keyStr = name + "(" + string.Join(",", args.Select(a => a.key())) + ")" + (bounds == null ? string.Empty : "[" + string.Join(",", bounds.Select(a => a.key())) + "]");
                    break;
                default:
                    // Operand keys are sorted ordinally, so x*y and y*x, or a+b and b+a, get the
                    // same key while the stored order stays as it was.
                    keyStr = (kind == Kind.MUL ? "*(" : "+(") + string.Join(",", args.Select(a => a.key()).OrderBy(k => k, StringComparer.Ordinal)) + ")";
                    break;
            }
            return keyStr;
        }

        // ------------------------------ text ------------------------------

        public string text() {
            // A sum joins its terms with '+', which is left out when a term already starts with
            // '-', so the sum of x and -2*y prints as x-2*y.
            switch (kind) {
                case Kind.NUM: return numText(num);
                case Kind.SYM: return name;
                case Kind.CALL:
                    return name + "(" + string.Join(",", args.Select(a => a.text())) + ")" + (bounds == null ? string.Empty : "[" + string.Join(",", bounds.Select(a => a.text())) + "]");
                case Kind.ADD: {
                    StringBuilder sb = new StringBuilder(args[0].text());
                    foreach (MCSymTerm a in args.Skip(1)) {
                        string t = a.text();
                        sb.Append(t[0] == '-' ? t : "+" + t);
                    }
                    return sb.ToString();
                }
            }
            // Products and powers split into sign, numerator and denominator; for example,
            // 0.5*x*pow(y,-2) prints as x/(2*sqr(y)).
            mulParts(out bool neg, out List<string> nu, out List<string> de);
            string s = (neg ? "-" : string.Empty) + string.Join("*", nu);
            return de.Count == 0 ? s : s + "/" + denText(de);
        }

        /// <summary>
        /// A product (or power) written as one fraction: numerator, denominator and sign.
        /// False if there is no denominator.
        /// </summary>
        public bool fraction(out string numStr, out string denStr, out bool negative) {
            numStr = denStr = string.Empty;
            negative = false;
            // Anything but a product or power gives empty strings and false. For pow(x,-1), the
            // numerator is the number 1 that mulParts inserts.
            if (kind != Kind.MUL && kind != Kind.POW) {
                return false;
            }
            mulParts(out negative, out List<string> nu, out List<string> de);
            numStr = string.Join("*", nu);
            denStr = denText(de);
            return de.Count > 0;
        }

        private static string denText(List<string> de) {
            string d = string.Join("*", de);
            // A denominator is bracketed when it has several factors or when
            // MCExpression.isToBraceableDivOperand requires it, so a/(2*x) is not read as a/2*x.
            return de.Count > 1 || MCExpression.isToBraceableDivOperand(d) ? "(" + d + ")" : d;
        }

        private void mulParts(out bool neg, out List<string> nu, out List<string> de) {
            double coef = 1.0;
            nu = new List<string>();
            de = new List<string>();
            // Numbers multiply into coef. A factor with a negative number exponent moves to the
            // denominator with the exponent's sign flipped, so pow(x,-0.5) becomes sqrt(x) below
            // the line.
            foreach (MCSymTerm f in factors()) {
                if (f.kind == Kind.NUM) {
                    coef *= f.num;
                } else if (f.powExp.kind == Kind.NUM && f.powExp.num < 0.0) {
                    de.Add(factorText(f.powBase, Num(-f.powExp.num)));
                } else {
                    nu.Add(factorText(f.powBase, f.powExp));
                }
            }
            neg = coef < 0.0;
            double a = Math.Abs(coef);
            // a complex number keeps the form im*i+re the evaluator writes
            if (!(nu.Count == 1 && de.Count == 0 && nu[0] == "i") && rational(a, out long p, out long q)) {
                // p is written before the numerator unless it is 1 and other factors exist, and q
                // leads the denominator; for example, 2/3*x prints as 2*x/3.
                if (p != 1 || nu.Count == 0) {
                    nu.Insert(0, p.ToString(CultureInfo.InvariantCulture));
                }
                de.Insert(0, q.ToString(CultureInfo.InvariantCulture));
            } else if (a != 1.0 || nu.Count == 0) {
                nu.Insert(0, numText(a));
            }
        }

        private static string factorText(MCSymTerm b, MCSymTerm e) {
            if (e.isNum(1.0)) {
                // With exponent 1 the base prints as it is, bracketed when it is a sum or a
                // negative number, as in (a+b) or (-2).
                return b.kind == Kind.ADD || (b.kind == Kind.NUM && b.num < 0.0) ? "(" + b.text() + ")" : b.text();
            }
            if (e.isNum(2.0)) {
                return "sqr(" + b.text() + ")";
            }
            if (e.isNum(0.5)) {
                return "sqrt(" + b.text() + ")";
            }
            // Other number exponents print as a fraction where rational finds one, so an exponent
            // of -1/3 prints as pow(x,-1/3).
            string et = e.kind == Kind.NUM && rational(Math.Abs(e.num), out long p, out long q) ? (e.num < 0 ? "-" : string.Empty) + p + "/" + q : e.text();
            return "pow(" + b.text() + "," + et + ")";
        }

        /// <summary>
        /// a = p/q with q up to 1000, for a number that is not a short decimal (halves, thirds up
        /// to ninths always).
        /// </summary>
        private static bool rational(double a, out long p, out long q) {
            // Whole numbers, 0 and values above 1e9 are rejected. The smallest q from 2 to 1000
            // where a*q lies within 1e-12 (relative) of a whole p ≥ 1 wins. A value with at most
            // three decimals is accepted only for q up to 9. So 0.125 gives 1/8, while 0.35 is
            // found as 7/20 but still prints as a decimal.
            p = q = 1;
            if (a == 0.0 || a > 1e9 || MCScalar.isGanzZahl(a)) {
                return false;
            }
            bool shortDecimal = MCScalar.isGanzZahl(Math.Round(a * 1000.0, 9));
            for (q = 2; q <= 1000; q++) {
                double x = a * q, r = Math.Round(x);
                if (r >= 1.0 && Math.Abs(x - r) <= 1e-12 * x) {
                    p = (long)r;
                    return q <= 9 || !shortDecimal;
                }
            }
            return false;
        }

        /// <summary>
        /// Infinity prints as inf or -inf. Other numbers use the main options' high-precision
        /// display format.
        /// </summary>
        public static string numText(double d) {
            if (double.IsInfinity(d)) {
                return d > 0 ? "inf" : "-inf";
            }
            return MCExpression.getValueString(d, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH));
        }

        // ------------------------------ reading ------------------------------

        /// <summary>
        /// Reads a prepared text. With a context, a real fixed value (number or constant) is
        /// written as its number (substituteFixValues) and a user function that is not abstract
        /// as its formula (expandFcts); the names in keep (the variables) always stay symbols.
        /// </summary>
        public static MCSymTerm parse(string s, MCExpression ctx = null, ICollection<string> keep = null, bool expandFcts = false, bool substituteFixValues = true) {
            // Each call builds a new Parser holding the settings, so whole, unary, operand and
            // symbol share them throughout the recursion.
            return new Parser { ctx = ctx, keep = keep, expand = expandFcts, substitute = substituteFixValues }.whole(s, 0);
        }

        /// <summary>
        /// s[p] must be an opening bracket. Round and square brackets are counted together, the
        /// index of the matching close is returned, and an unbalanced text throws.
        /// </summary>
        private static int closing(string s, int p) {
            int depth = 0;
            for (int i = p; i < s.Length; i++) {
                if (s[i] == '(' || s[i] == '[') {
                    depth++;
                } else if ((s[i] == ')' || s[i] == ']') && --depth == 0) {
                    return i;
                }
            }
            throw new Exception("Fehlende schließende Klammer in Formel!\r\n" + MCExpression.limitedOnEPSL(s));
        }

        /// <summary>
        /// End of the operand at p (without signs): a bracket, a number, or a symbol with its call
        /// bracket; then its index or bound brackets.
        /// </summary>
        private static int skipOperand(string s, int p) {
            // Tries in order a bracket, the infinity text's first character, a number, and then a
            // symbol with an optional call bracket. After that, any number of [..] suffixes are
            // skipped, so v[2] or Sum(k,k)[1,n] count as one operand.
            Match m;
            if (p < s.Length && s[p] == '(') {
                p = closing(s, p) + 1;
            } else if (p < s.Length && s[p] == MCExpression.mcInf_SysStr[0]) {
                p++;
            } else if ((m = rxNumber.Match(s, p)).Success) {
                p += m.Length;
            } else if ((m = rxSymbol.Match(s, p)).Success) {
                p += m.Length;
                if (p < s.Length && s[p] == '(') {
                    p = closing(s, p) + 1;
                }
            } else {
                throw new Exception((p < s.Length ? "Unerwartetes Zeichen '" + s[p] + "' in Formel!\r\n" : "nicht vollendeter Ausdruck in Formel! --> [") + MCExpression.limitedOnEPSL(s));
            }
            while (p < s.Length && s[p] == '[') {
                p = closing(s, p) + 1;
            }
            return p;
        }

        /// <summary>
        /// The operands outside of brackets with the operator in front of each ('\0' for the
        /// first); an operand keeps its signs.
        /// </summary>
        public static List<KeyValuePair<char, string>> topLevelOperands(string s) {
            // Leading signs stay with the operand, so a*-b yields ('\0',"a") and ('*',"-b"). After
            // each operand, the text must end or continue with one of + - * /.
            List<KeyValuePair<char, string>> l = new List<KeyValuePair<char, string>>();
            char op = '\0';
            int p = 0;
            while (true) {
                int start = p;
                while (p < s.Length && (s[p] == '+' || s[p] == '-')) {
                    p++;
                }
                p = skipOperand(s, p);
                l.Add(new KeyValuePair<char, string>(op, s.Substring(start, p - start)));
                if (p >= s.Length) {
                    return l;
                }
                op = s[p++];
                if ("+-*/".IndexOf(op) < 0) {
                    throw new Exception("Unerwartetes Zeichen '" + op + "' in Formel!\r\n" + MCExpression.limitedOnEPSL(s));
                }
            }
        }

        private sealed class Parser {
            public MCExpression ctx;
            public ICollection<string> keep;
            public bool expand, substitute;

            /// <summary>
            /// Operands collect into a product until a '+' or '-' operator closes it into the sum.
            /// For example, a*b-c/d gives the terms a*b and -1*c*pow(d,-1). depth counts nested
            /// brackets, call arguments and expanded user functions.
            /// </summary>
            public MCSymTerm whole(string s, int depth) {
                if (depth > 50) {
                    throw new Exception("Maximale Rekursionstiefe wurde erreicht! - Abbruch der Berechnung!");
                }
                if (string.IsNullOrEmpty(s)) {
                    throw new Exception("Symbolik soll auf einen leeren Ausdruck angewendet werden!");
                }
                List<MCSymTerm> sum = new List<MCSymTerm>(), prod = new List<MCSymTerm>();
                foreach (KeyValuePair<char, string> o in topLevelOperands(s)) {
                    if (o.Key == '+' || o.Key == '-') {
                        sum.Add(makeMul(prod));
                        prod.Clear();
                    }
                    MCSymTerm t = unary(o.Value, depth);
                    prod.Add(o.Key == '/' ? makePow(t, MinusOne) : o.Key == '-' ? makeMul(MinusOne, t) : t);
                }
                sum.Add(makeMul(prod));
                return makeAdd(sum);
            }

            /// <summary>
            /// An odd number of minus signs negates, so --x stays x and +-x becomes -1*x.
            /// </summary>
            private MCSymTerm unary(string s, int depth) {
                int p = 0;
                bool minus = false;
                while (s[p] == '+' || s[p] == '-') {
                    minus ^= s[p++] == '-';
                }
                MCSymTerm t = operand(s.Substring(p), depth);
                return minus ? makeMul(MinusOne, t) : t;
            }

            private MCSymTerm operand(string s, int depth) {
                // A bracket that closes at the very end is parsed as a nested formula. A bracket
                // followed by more, such as (a)[2], is kept whole as a symbol.
                if (s[0] == '(') {
                    int cb = closing(s, 0);
                    return cb == s.Length - 1 ? whole(s.Substring(1, cb - 1), depth + 1) : Sym(s);
                }
                if (s == MCExpression.mcInf_SysStr) {
                    return Num(double.PositiveInfinity);
                }
                Match m = rxNumber.Match(s, 0);
                if (m.Success) {
                    // A number with a suffix after it is kept whole as a symbol.
                    if (m.Length < s.Length) {
                        return Sym(s);
                    }
                    return Num(double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
                }
                m = rxSymbol.Match(s, 0);
                int p = m.Length;
                if (p == s.Length) {
                    return symbol(s, depth);
                }
                if (s[p] != '(') {
                    return Sym(s);              // a matrix element, kept as it stands
                }
                int c = closing(s, p);
                // Each argument from MCExpression.splitArguments is parsed as a whole formula one
                // level deeper.
                List<MCSymTerm> a = MCExpression.splitArguments(s.Substring(p + 1, c - p - 1)).Select(x => whole(x, depth + 1)).ToList();
                if (c == s.Length - 1) {
                    return makeCall(m.Value, a);
                }
                // Only Int, Sum and Product take one bracket of bounds after the call. Any other
                // suffix keeps the whole text as a symbol.
                if ((m.Value == "Int" || m.Value == "Sum" || m.Value == "Product") && s[c + 1] == '[' && closing(s, c + 1) == s.Length - 1) {
                    return makeCall(m.Value, a, MCExpression.splitArguments(s.Substring(c + 2, s.Length - c - 3)).Select(x => whole(x, depth + 1)).ToList());
                }
                return Sym(s);
            }

            private MCSymTerm symbol(string name, int depth) {
                // keep is checked before the table, so a variable that also has a fixed value is
                // never replaced by it.
                if (ctx == null || (keep != null && keep.Contains(name))) {
                    return Sym(name);
                }
                MCSymTab st = ctx.symLook(name);
                if (substitute && st != null && st.isScalar() && st.mcScalar.isFixValue() && st.mcScalar.isReal() && !st.mcScalar.isInfinity()) {
                    return Num(st.mcScalar.d_value);
                }
                if (expand && st != null && st.id == MCSymTab.MCExprId.MCFctUser && st.mcFct.mcFctAbstract != MCFct.MCFctAbstract.IS_ABSTRACT) {
                    // The user function's formula is parsed one level deeper, so a function whose
                    // formula leads back to itself ends at the depth limit of 50 with an
                    // exception.
                    return whole(MCExpression.prepareForProcessing(st.mcFct.fctStr), depth + 1);
                }
                return Sym(name);
            }
        }
    }
}
