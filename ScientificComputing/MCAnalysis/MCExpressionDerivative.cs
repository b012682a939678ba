/*
 * Builds symbolic derivatives by parsing a formula text into an MCSymTerm tree, applying d once
 * per requested variable in order, and turning the final tree back into text. A matrix goes
 * element by element through the same text path. d returns zero at once for any subterm that does
 * not depend on the variable and handles symbols, sums, products and powers itself. It passes
 * calls to dCall, which applies special rules or the two lookup tables with the chain rule.
 * Abstract function symbols go to abstractDerivative, which parses a matching guideline or builds
 * a Diff, Diff2 or DiffN call; the two flags are stored in fields first because parsing and
 * abstractDerivative read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MCAnalysis {
    /// <summary>
    /// Symbolic derivatives of a text or of every element of a matrix: the four operators,
    /// powers and the functions of the evaluator, with the chain rule. User functions are
    /// derived through their formula. An abstract function depends on the variables of its
    /// dependencyStr: after one of them its derivative is the text of an active value guideline
    /// of that grade and those variables, else it stays symbolic (Diff(f,x), Diff2(f,x,y),
    /// DiffN(f,x,n)); after any other variable it is 0.
    /// </summary>
    public class MCExpressionDerivative : MCExpression {

        /// <summary>
        /// The result: a text, or a matrix of texts.
        /// </summary>
        public class MCDerResult {
            /// <summary>
            /// Set for a text result; for a matrix result it stays null and mcMat holds the answer,
            /// so callers test isString or isMatrix.
            /// </summary>
            public string str;
            public MCMat mcMat;

            public MCDerResult() {
                str = null;
                mcMat = null;
            }

            public bool isString() {
                return str != null;
            }

            public bool isMatrix() {
                return mcMat != null;
            }
        }

        /// <summary>
        /// Limit on the nesting depth that d and dCall pass down, one more per nested step; it
        /// bounds how deep the tree walk goes, not how many calls are made in total.
        /// </summary>
        private const int Const_MaxRecursiveCallsOfDerive = 200;

        /// <summary>
        /// f'(_u) of the functions of one argument (_u the argument).
        /// </summary>
        private static readonly Dictionary<string, MCSymTerm> derivatives = new Dictionary<string, string> {
            { "sqr", "2*_u" }, { "sin", "cos(_u)" }, { "cos", "-sin(_u)" }, { "tan", "1/sqr(cos(_u))" }, { "cot", "-1/sqr(sin(_u))" },
            { "asin", "1/sqrt(1-sqr(_u))" }, { "acos", "-1/sqrt(1-sqr(_u))" }, { "atan", "1/(1+sqr(_u))" }, { "acot", "-1/(1+sqr(_u))" },
            { "sinh", "cosh(_u)" }, { "cosh", "sinh(_u)" }, { "tanh", "1/sqr(cosh(_u))" }, { "coth", "-1/sqr(sinh(_u))" },
            { "asinh", "1/sqrt(sqr(_u)+1)" }, { "acosh", "1/sqrt(sqr(_u)-1)" }, { "atanh", "1/(1-sqr(_u))" }, { "acoth", "1/(1-sqr(_u))" },
            { "exp", "exp(_u)" }, { "ln", "1/_u" }, { "log", "1/(_u*ln(10))" }, { "ld", "1/(_u*ln(2))" },
            { "abs", "sign(_u)" }, { "sign", "0" }, { "floor", "0" }, { "ceil", "0" }, { "round", "0" }, { "Heaviside", "Dirac(_u)" },
            { "arg", "0" }, { "Value", "0" }
        }.ToDictionary(x => x.Key, x => MCSymTerm.parse(x.Value));

        /// <summary>
        /// d/d_u of the Bessel functions of order _n.
        /// </summary>
        private static readonly Dictionary<string, MCSymTerm> besselDerivatives = new Dictionary<string, string> {
            { "Jn", "(Jn(_n-1,_u)-Jn(_n+1,_u))/2" }, { "In", "(In(_n-1,_u)+In(_n+1,_u))/2" },
            { "Nn", "(Nn(_n-1,_u)-Nn(_n+1,_u))/2" }, { "Kn", "-(Kn(_n-1,_u)+Kn(_n+1,_u))/2" }
        }.ToDictionary(x => x.Key, x => MCSymTerm.parse(x.Value));

        /// <summary>
        /// Overwritten by every deriveAll on a text; abstractDerivative reads it to decide whether
        /// guidelines may replace symbolic Diff calls.
        /// </summary>
        private bool useGuidelines = true;
        /// <summary>
        /// Read by parseTerm, also when guideline texts are parsed during derivation, so it must be
        /// set before the first parse.
        /// </summary>
        private bool substitute = true;

        public MCExpressionDerivative(MCExpression mcExpr) : base(mcExpr) {
        }

        /// <summary>
        /// df/dvar. useDerGuidelines: the value guidelines of abstract functions are applied;
        /// substituteFixValues: numbers and constants are written as their values.
        /// </summary>
        public MCDerResult derive(string f, string var, bool useDerGuidelines, bool substituteFixValues) {
            return deriveAll(f, new[] { var }, useDerGuidelines, substituteFixValues);
        }

        public MCDerResult derive(MCMat f, string var, bool useDerGuidelines, bool substituteFixValues) {
            return deriveAll(f, new[] { var }, useDerGuidelines, substituteFixValues);
        }

        /// <summary>
        /// d/dvar2 (df/dvar1).
        /// </summary>
        public MCDerResult deriveTwice(string f, string var1, string var2, bool useDerGuidelines, bool substituteFixValues) {
            return deriveAll(f, new[] { var1, var2 }, useDerGuidelines, substituteFixValues);
        }

        public MCDerResult deriveTwice(MCMat f, string var1, string var2, bool useDerGuidelines, bool substituteFixValues) {
            return deriveAll(f, new[] { var1, var2 }, useDerGuidelines, substituteFixValues);
        }

        /// <summary>
        /// The n-th derivative (n = 0: f itself).
        /// </summary>
        public MCDerResult deriveN(string f, string var, int n, bool useDerGuidelines, bool substituteFixValues) {
            // n copies of var mean n successive derivatives; n = 0 gives no variables, so the
            // parsed f comes back unchanged, and a negative n makes Enumerable.Repeat throw
            // ArgumentOutOfRangeException.
            return deriveAll(f, Enumerable.Repeat(var, n).ToArray(), useDerGuidelines, substituteFixValues);
        }

        public MCDerResult deriveN(MCMat f, string var, int n, bool useDerGuidelines, bool substituteFixValues) {
            return deriveAll(f, Enumerable.Repeat(var, n).ToArray(), useDerGuidelines, substituteFixValues);
        }

        private MCDerResult deriveAll(string f, string[] vars, bool useDerGuidelines, bool substituteFixValues) {
            // The flags are stored before parseTerm, because the parse already reads substitute.
            useGuidelines = useDerGuidelines;
            substitute = substituteFixValues;
            MCSymTerm t = parseTerm(f, vars);
            // Each variable derives the previous result, so vars {x, y} give d/dy (df/dx); this is
            // why deriveTwice passes var1 first.
            foreach (string v in vars) {
                t = d(t, v, 0);
            }
            return new MCDerResult { str = t.text() };
        }

        private MCDerResult deriveAll(MCMat f, string[] vars, bool useDerGuidelines, bool substituteFixValues) {
            MCMat r = new MCMat(f.name, f.rows, f.columns, f.is3dVector);
            for (int i = 0; i < f.rows; i++) {
                for (int j = 0; j < f.columns; j++) {
                    // Each element is turned into text and derived alone through the text
                    // overload, which sets the two flag fields again for every element.
                    string txt = deriveAll(MCMat.elementText(f.m[i, j]), vars, useDerGuidelines, substituteFixValues).str;
                    r.m[i, j] = new MCScalar(f.m[i, j].name, txt);
                    // When the derived text is a plain number, such as 0 for a constant element,
                    // the value is stored as well as the text.
                    if (isSingleNumber(txt, out double val)) {
                        r.m[i, j].setValue(val);
                    }
                }
            }
            return new MCDerResult { mcMat = r };
        }

        /// <summary>
        /// The text as a tree, user functions replaced by their formulas; vars stay symbols.
        /// </summary>
        internal MCSymTerm parseTerm(string f, ICollection<string> vars) {
            // The vars are passed so the parser keeps them as symbols instead of replacing them.
            return MCSymTerm.parse(prepareForProcessing(f), this, vars, true, substitute);
        }

        internal bool dependsOn(MCSymTerm t, string v) {
            switch (t.kind) {
                case MCSymTerm.Kind.NUM:
                    return false;
                case MCSymTerm.Kind.SYM: {
                    if (t.name == v) {
                        return true;
                    }
                    // Another symbol only counts if it names a user function: an abstract one
                    // depends on v exactly when v is among its dependencyStr names, any other
                    // through its formula text. Every other symbol is independent.
                    MCSymTab st = symLook(t.name);
                    if (st?.id != MCSymTab.MCExprId.MCFctUser) {
                        return false;
                    }
                    return st.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT ? dependencies(st.mcFct).Contains(v) : !isReallyIndependentOf(st.mcFct.fctStr, v);
                }
            }
            // Calls and operators depend on v when any argument or any Int/Sum bound does; a
            // missing bound list counts as no dependence.
            return t.args.Any(a => dependsOn(a, v)) || (t.bounds?.Any(a => dependsOn(a, v)) ?? false);
        }

        /// <summary>
        /// The abstract function of that name, or null.
        /// </summary>
        private MCFct abstractFct(string name) {
            MCSymTab st = symLook(name);
            return st?.id == MCSymTab.MCExprId.MCFctUser && st.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT ? st.mcFct : null;
        }

        private static List<string> dependencies(MCFct f) {
            return names(f.dependencyStr);
        }

        private static List<string> names(string list) {
            // A null list is read as empty, so an abstract function without dependencyStr has no
            // variables and every derivative of it is 0.
            return rxUserSymbol.Matches(list ?? string.Empty).Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value).ToList();
        }

        private static MCSymTerm div(MCSymTerm a, MCSymTerm b) {
            // a / b is built as a * b^-1.
            return MCSymTerm.makeMul(a, MCSymTerm.makePow(b, MCSymTerm.MinusOne));
        }

        /// <summary>
        /// Only builds the exception; callers throw it.
        /// </summary>
        private static Exception notDerivable(string name) {
            return new Exception("Die Funktion " + name + "() kann nicht symbolisch abgeleitet werden!");
        }

        /// <summary>
        /// dt/dv.
        /// </summary>
        internal MCSymTerm d(MCSymTerm t, string v, int depth) {
            MCTask.throwIfCancellationRequested();
            if (depth > Const_MaxRecursiveCallsOfDerive) {
                throw new Exception("Maximale Rekursionstiefe wurde erreicht! - Abbruch der Berechnung!");
            }
            // Anything constant in v is zero here, so every case below may assume the term depends
            // on v.
            if (!dependsOn(t, v)) {
                return MCSymTerm.Zero;
            }
            switch (t.kind) {
                case MCSymTerm.Kind.SYM:
                    // The second branch is only reached by a symbol other than v that depends on
                    // v, which dependsOn allows only for user function names.
                    return t.name == v ? MCSymTerm.One : abstractDerivative(t, t.name, new List<string> { v });
                case MCSymTerm.Kind.ADD:
                    return MCSymTerm.makeAdd(t.args.Select(a => d(a, v, depth + 1)).ToList());
                case MCSymTerm.Kind.MUL: {
                    // Product rule for any number of factors: a*b*c gives a'*b*c + a*b'*c +
                    // a*b*c', each term a copy of the factors with one of them replaced.
                    List<MCSymTerm> sum = new List<MCSymTerm>();
                    for (int i = 0; i < t.args.Count; i++) {
                        List<MCSymTerm> f = new List<MCSymTerm>(t.args);
                        f[i] = d(t.args[i], v, depth + 1);
                        sum.Add(MCSymTerm.makeMul(f));
                    }
                    return MCSymTerm.makeAdd(sum);
                }
                case MCSymTerm.Kind.POW: {
                    MCSymTerm b = t.args[0], e = t.args[1];
                    // Exponent constant in v gives e*b^(e-1)*b'; x^3 becomes 3*x^(3+(-1))*1.
                    if (!dependsOn(e, v)) {
                        return MCSymTerm.makeMul(e, MCSymTerm.makePow(b, MCSymTerm.makeAdd(e, MCSymTerm.MinusOne)), d(b, v, depth + 1));
                    }
                    MCSymTerm lnB = MCSymTerm.makeCall("ln", b);
                    // Base constant in v gives b^e*ln(b)*e'; 2^x becomes 2^x*ln(2)*1.
                    if (!dependsOn(b, v)) {
                        return MCSymTerm.makeMul(t, lnB, d(e, v, depth + 1));
                    }
                    // Both depend on v: b^e*(e'*ln(b) + e*b'/b), so x^x becomes x^x*(1*ln(x) +
                    // x*1*x^-1).
                    return MCSymTerm.makeMul(t, MCSymTerm.makeAdd(MCSymTerm.makeMul(d(e, v, depth + 1), lnB), MCSymTerm.makeMul(e, d(b, v, depth + 1), MCSymTerm.makePow(b, MCSymTerm.MinusOne))));
                }
            }
            return dCall(t, v, depth);
        }

        private MCSymTerm dCall(MCSymTerm t, string v, int depth) {
            List<MCSymTerm> a = t.args;
            switch (t.name) {
                case "Diff":
                case "Diff2":
                case "DiffN": {
                    // For an abstract f, the variables already derived are collected and v is
                    // appended; DiffN(f,x,2) derived after y gives {x, x, y}, a grade 3 request
                    // for abstractDerivative.
                    if (a[0].kind == MCSymTerm.Kind.SYM && abstractFct(a[0].name) != null) {
                        List<string> vars = a.Skip(1).Take(t.name == "Diff2" ? 2 : 1).Select(x => x.name).ToList();
                        if (t.name == "DiffN") {
                            // The count is cast to int, so a fractional count is cut toward zero.
                            vars = Enumerable.Repeat(vars[0], (int)a[2].num).ToList();
                        }
                        vars.Add(v);
                        return abstractDerivative(t, a[0].name, vars);
                    }
                    // the derivative of a formula is formed first
                    MCSymTerm inner = a[0];
                    // DiffN repeats the inner derivative n times, Diff2 adds one more after its
                    // second variable, and only then is the result derived after v.
                    int n = t.name == "DiffN" ? (int)a[2].num : 1;
                    for (int i = 0; i < n; i++) {
                        inner = d(inner, a[1].name, depth + 1);
                    }
                    if (t.name == "Diff2") {
                        inner = d(inner, a[2].name, depth + 1);
                    }
                    return d(inner, v, depth + 1);
                }
                case "Int": {
                    // Leibniz: the derivative inside, plus g(b)*b' - g(a)*a'
                    string s = a[1].name;
                    if (t.bounds == null) {
                        // Without bounds, the integral over v itself returns its integrand; over
                        // another variable the integrand is derived inside.
                        return s == v ? a[0] : MCSymTerm.makeCall("Int", new List<MCSymTerm> { d(a[0], v, depth + 1), a[1] });
                    }
                    List<MCSymTerm> sum = new List<MCSymTerm>();
                    // When v is the integration variable it is bound, so only the bound terms
                    // remain. Int(x*t,t,0,x) after x gives the integral of the derived integrand,
                    // plus (x*x)*1, minus (x*0) times the derivative of 0.
                    if (s != v) {
                        sum.Add(MCSymTerm.makeCall("Int", new List<MCSymTerm> { d(a[0], v, depth + 1), a[1] }, t.bounds));
                    }
                    sum.Add(MCSymTerm.makeMul(a[0].subst(s, t.bounds[1]), d(t.bounds[1], v, depth + 1)));
                    sum.Add(MCSymTerm.makeMul(MCSymTerm.MinusOne, a[0].subst(s, t.bounds[0]), d(t.bounds[0], v, depth + 1)));
                    return MCSymTerm.makeAdd(sum);
                }
                case "Sum":
                    // A sum without bounds or with bounds depending on v is refused. With v as the
                    // index the result is 0; otherwise the summand is derived inside.
                    if (t.bounds == null || t.bounds.Any(x => dependsOn(x, v))) {
                        throw notDerivable(t.name);
                    }
                    return a[1].name == v ? MCSymTerm.Zero : MCSymTerm.makeCall("Sum", new List<MCSymTerm> { d(a[0], v, depth + 1), a[1] }, t.bounds);
                case "Re":
                case "Im":
                case "conj":
                    // These are treated as linear, so the derivative moves inside.
                    return MCSymTerm.makeCall(t.name, d(a[0], v, depth + 1));
                case "atan2": {
                    MCSymTerm y = a[0], x = a[1];
                    // The result is (x*y' - y*x') / (x^2 + y^2).
                    MCSymTerm num = MCSymTerm.makeAdd(MCSymTerm.makeMul(x, d(y, v, depth + 1)), MCSymTerm.makeMul(MCSymTerm.MinusOne, y, d(x, v, depth + 1)));
                    return div(num, MCSymTerm.makeAdd(MCSymTerm.makePow(x, MCSymTerm.Num(2.0)), MCSymTerm.makePow(y, MCSymTerm.Num(2.0))));
                }
                case "root":
                    // Derived only when the second argument is constant in v: t / (a[1]*a[0]) *
                    // a[0]'. root(x,3) gives root(x,3)/(3*x)*1.
                    if (dependsOn(a[1], v)) {
                        throw notDerivable(t.name);
                    }
                    return MCSymTerm.makeMul(div(t, MCSymTerm.makeMul(a[1], a[0])), d(a[0], v, depth + 1));
            }
            // Chain rule with the table: f'(_u) with the argument put in for _u, times the
            // argument's derivative; sin(x^2) gives cos(x^2) times the derivative of x^2. A table
            // name called with another argument count is not matched here.
            if (a.Count == 1 && derivatives.TryGetValue(t.name, out MCSymTerm f1)) {
                return MCSymTerm.makeMul(f1.subst("_u", a[0]), d(a[0], v, depth + 1));
            }
            // Bessel rule only when the order a[0] does not depend on v; otherwise, and for any
            // unknown name, the call is refused.
            if (a.Count == 2 && besselDerivatives.TryGetValue(t.name, out MCSymTerm f2) && !dependsOn(a[0], v)) {
                return MCSymTerm.makeMul(f2.subst("_n", a[0]).subst("_u", a[1]), d(a[1], v, depth + 1));
            }
            throw notDerivable(t.name);
        }

        /// <summary>
        /// The derivative of the abstract function fName after vars (in order); current is the
        /// derivative after all but the last of them.
        /// </summary>
        private MCSymTerm abstractDerivative(MCSymTerm current, string fName, List<string> vars) {
            MCFct f = abstractFct(fName);
            // A name that is not an abstract function gets a plain Diff of the term built so far.
            if (f == null) {
                return MCSymTerm.makeCall("Diff", current, MCSymTerm.Sym(vars[vars.Count - 1]));
            }
            List<string> dep = dependencies(f);
            // A single variable outside dependencyStr makes the whole derivative 0.
            if (vars.Any(x => !dep.Contains(x))) {
                return MCSymTerm.Zero;
            }
            if (useGuidelines && f.mcFctDerGuideList != null) {
                // Both sides are sorted ordinally and joined with commas, so {y, x} matches a
                // guideline whose names are x and y in any order. A repeated variable must appear
                // as often in the guideline's names. Grade must equal the count, the guideline
                // must be active, and the first match wins.
                string sorted = string.Join(",", vars.OrderBy(x => x, StringComparer.Ordinal));
                MCFctDerGuide g = f.mcFctDerGuideList.Find(x => x.active && x.gradeOfDerivative == vars.Count
                    && string.Join(",", names(x.dependencyStr).OrderBy(y => y, StringComparer.Ordinal)) == sorted);
                if (g != null) {
                    // The guideline text is parsed like the input, with the current vars kept as
                    // symbols.
                    return parseTerm(g.guideStr, vars);
                }
            }
            MCSymTerm fs = MCSymTerm.Sym(fName);
            MCSymTerm last = MCSymTerm.Sym(vars[vars.Count - 1]);
            // Without a guideline, one variable gives Diff(f,x), repeats of one variable
            // DiffN(f,x,n), two different ones Diff2(f,x,y), and longer mixed lists wrap Diff
            // around the term built so far.
            if (vars.Count == 1) {
                return MCSymTerm.makeCall("Diff", fs, last);
            }
            if (vars.All(x => x == vars[0])) {
                return MCSymTerm.makeCall("DiffN", fs, last, MCSymTerm.Num(vars.Count));
            }
            if (vars.Count == 2) {
                return MCSymTerm.makeCall("Diff2", fs, MCSymTerm.Sym(vars[0]), last);
            }
            return MCSymTerm.makeCall("Diff", current, last);
        }
    }
}
