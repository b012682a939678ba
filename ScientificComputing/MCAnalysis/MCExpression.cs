/*
 * Keeps the symbol table the expression engine evaluates against: built-in constants and functions
 * plus the user's scalars, matrices and functions, whose entries can be swapped in place for
 * another scalar or switched between scalar and user function and back. Static helpers check
 * names, find symbols and numbers in texts with regular expressions, rename symbols, format and
 * parse numbers, and build operation texts such as a+b or -(a) with just the brackets they need.
 * Parsing helpers walk an input text operand by operand with bracket matching and split arguments
 * and indices at top-level commas. Bessel functions J, I, Y and K of real order come from a power
 * series using a Lanczos gamma function.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;

namespace MCAnalysis {
    /// <summary>
    /// Base of the expression engine: the symbol table (built-in functions, constants and the
    /// user's scalars, matrices and functions), the name rules, the number texts and the text
    /// operations the evaluator and the simplifier share.
    /// </summary>
    public class MCExpression {

        /// <summary>
        /// The limit isValidName applies to new scalar, matrix, function and series names.
        /// </summary>
        public const int Const_MaxNameLength = 16;
        /// <summary>
        /// Default cut length of limitedOnEPSL for texts quoted in exception messages.
        /// </summary>
        private const int Const_MaxLengthOfStringInMessages = 300;

        #region Greek letters

        /// <summary>
        /// One Greek letter with its spelled name and case; getEntryString and
        /// getSymbolFromEntryString turn it into a list text and back.
        /// </summary>
        public class MCGreekSymbolLetter {
            public enum MCGreekLetterType { SMALL, CAPITAL }

            public MCGreekLetterType mcGreekLetterType;
            public string symbol;
            public string letterName;

            public MCGreekSymbolLetter(string symbol, string letterName, MCGreekLetterType t) {
                this.symbol = symbol;
                this.letterName = letterName;
                mcGreekLetterType = t;
            }

            /// <summary>
            /// The text of a list entry: the letter, then its name.
            /// </summary>
            public string getEntryString() {
                return symbol + "    " + letterName;
            }

            /// <summary>
            /// Takes the text up to the first space, so "α    alpha" gives "α"; an entry without a
            /// space comes back whole, null or empty gives an empty string.
            /// </summary>
            public static string getSymbolFromEntryString(string entry) {
                if (string.IsNullOrEmpty(entry)) {
                    return string.Empty;
                }
                int idx = entry.IndexOf(' ');
                return idx < 0 ? entry : entry.Substring(0, idx);
            }
        }

        /// <summary>
        /// Holds 50 entries: the 24 small letters, the two variants, then the 24 capitals, in that
        /// order.
        /// </summary>
        public static readonly MCGreekSymbolLetter[] mcGreekSymbolArray = createGreekSymbolArray();

        private static MCGreekSymbolLetter[] createGreekSymbolArray() {
            // Each name pairs with the character at the same index in small and capital, so the
            // three must stay index-aligned and of equal length.
            string[] names = { "alpha", "beta", "gamma", "delta", "epsilon", "zeta", "eta", "theta", "iota", "kappa", "lambda", "mu",
                               "nu", "xi", "omikron", "pi", "rho", "sigma", "tau", "ypsilon", "phi", "chi", "psi", "omega" };
            string small = "αβγδεζηθικλμνξοπρστυφχψω";
            string capital = "ΑΒΓΔΕΖΗΘΙΚΛΜΝΞΟΠΡΣΤΥΦΧΨΩ";
            List<MCGreekSymbolLetter> l = new List<MCGreekSymbolLetter>();
            for (int i = 0; i < names.Length; i++) {
                l.Add(new MCGreekSymbolLetter(small[i].ToString(), names[i], MCGreekSymbolLetter.MCGreekLetterType.SMALL));
            }
            // The variants come after the small letters, so the capitals start at index 26.
            l.Add(new MCGreekSymbolLetter("ϑ", "theta (Variante)", MCGreekSymbolLetter.MCGreekLetterType.SMALL));
            l.Add(new MCGreekSymbolLetter("ϕ", "phi (Variante)", MCGreekSymbolLetter.MCGreekLetterType.SMALL));
            for (int i = 0; i < names.Length; i++) {
                // The capital's name is the name with its first letter raised, e.g. "alpha" gives
                // "Alpha".
                l.Add(new MCGreekSymbolLetter(capital[i].ToString(), char.ToUpper(names[i][0]) + names[i].Substring(1), MCGreekSymbolLetter.MCGreekLetterType.CAPITAL));
            }
            return l.ToArray();
        }

        #endregion

        #region enums

        public enum MCExprSymbolicOp {
            MCOP_PLUS, MCOP_MINUS, MCOP_MUL, MCOP_DIV, MCOP_PRECEDING_MINUS, MCOP_SQUARED
        }

        public enum MCExprOpError {
            NO_ERROR = 0, EMPTY_OPERAND = 1
        }

        /// <summary>
        /// FUNCTION_BORDERS requires exactly two arguments in the square brackets, MATRIX_INDEX
        /// allows one or two.
        /// </summary>
        public enum MCExprBracketTypeOfUse {
            FUNCTION_BORDERS, MATRIX_INDEX
        }

        /// <summary>
        /// CHECK_SYNTAX_ONLY skips the test against the built-in names.
        /// </summary>
        public enum MCValidationNameCheck {
            CHECK_SYNTAX_ONLY = 0, CHECKWITH_EXP_LIST = 1
        }

        public enum MCValidationNameCheckResult {
            IS_OK = 0, IS_EMPTY, IS_TOO_LONG, WRONG_SYNTAX, IS_RESERVED
        }

        #endregion

        #region regular expressions

        /// <summary>
        /// Unsigned on purpose, so a sign is always read as an operator; matches "12", "12.",
        /// "12.5", ".5" and "1e-3".
        /// </summary>
        internal const string NumberPattern = @"(?:\d+\.?\d*|\.\d+)(?:[eE][+\-]?\d+)?";
        /// <summary>
        /// A symbol starts with a Latin letter, '_' or a character of the Greek block U+0370 to
        /// U+03FF and may then also hold digits.
        /// </summary>
        internal const string SymbolPattern = @"[A-Za-z_\u0370-\u03FF][A-Za-z0-9_\u0370-\u03FF]*";

        /// <summary>
        /// A symbol or number where the match starts (Match(s, p) reads at p without a copy of the rest).
        /// </summary>
        protected static Regex rxSymbolOrNumberAtStart = new Regex(@"\G(?:" + NumberPattern + "|∞|" + SymbolPattern + ")", RegexOptions.Compiled);
        /// <summary>
        /// The number alternative comes first, so "2x" splits into "2" and "x", and "1e5" stays one
        /// number rather than yielding a symbol "e".
        /// </summary>
        protected static Regex rxSymbolOrNumber = new Regex(NumberPattern + "|∞|" + SymbolPattern, RegexOptions.Compiled);
        /// <summary>
        /// Anchored at the start of the text; symLook also compares the match length so that only a
        /// text that is wholly a number counts.
        /// </summary>
        protected static Regex rxNumberAtStart = new Regex(@"^" + NumberPattern, RegexOptions.Compiled);
        /// <summary>
        /// A name of the user's symbols (also used to split a list of names).
        /// </summary>
        public static readonly Regex rxUserSymbol = new Regex(SymbolPattern, RegexOptions.Compiled);
        private static readonly Regex rxSymbolWhole = new Regex(@"^" + SymbolPattern + "$", RegexOptions.Compiled);
        /// <summary>
        /// At most one sign: "-1.5e3" matches, "--1" and "2*3" do not.
        /// </summary>
        private static readonly Regex rxSignedNumberWhole = new Regex(@"^[+\-]?" + NumberPattern + "$", RegexOptions.Compiled);
        /// <summary>
        /// Matches only numbers with a decimal point or an exponent ("3.14159", ".5", "2e10", not
        /// "12"); the lookbehind rejects a start right after a name character or a point, so "a1.5"
        /// stays untouched.
        /// </summary>
        private static readonly Regex rxDecimalNumber = new Regex(@"(?<![A-Za-z0-9_\u0370-\u03FF.])(?:\d+\.\d*|\.\d+|\d+(?=[eE]))(?:[eE][+\-]?\d+)?", RegexOptions.Compiled);

        #endregion

        #region symbol table

        /// <summary>
        /// May be one list shared by several instances (the copy and list constructors), so
        /// fillSymbolList and the swap methods below change it for all of them.
        /// </summary>
        protected List<MCSymTab> mcSymTabList;

        /// <summary>
        /// A table with only the built-in constants and functions.
        /// </summary>
        public MCExpression() {
            mcSymTabList = new List<MCSymTab>();
            addBuiltIns(mcSymTabList);
        }

        /// <summary>
        /// Shares the symbol table of mcExpr, so a scalar swapped in one is seen by the other.
        /// </summary>
        public MCExpression(MCExpression mcExpr) {
            mcSymTabList = mcExpr.mcSymTabList;
        }

        /// <summary>
        /// Takes the list as it is, without adding the built-ins.
        /// </summary>
        public MCExpression(List<MCSymTab> list) {
            mcSymTabList = list;
        }

        /// <summary>
        /// The table refers to the user's objects themselves, so a changed value is seen at once.
        /// </summary>
        public MCExpression(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL) {
            mcSymTabList = new List<MCSymTab>();
            fillSymbolList(pOSL, pOML, pOFL);
        }

        /// <summary>
        /// Builds the table anew from the lists (in place, so expressions sharing it see it).
        /// </summary>
        public void fillSymbolList(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL) {
            // User entries come before the built-ins, and findSymbol returns the first entry of a
            // name, so a user symbol bearing a built-in name would hide the built-in.
            mcSymTabList.Clear();
            if (pOSL != null) {
                foreach (MCScalar s in pOSL) {
                    mcSymTabList.Add(new MCSymTab(s.name) { id = MCSymTab.MCExprId.MCScalar, mcScalar = s });
                }
            }
            if (pOML != null) {
                foreach (MCMat m in pOML) {
                    mcSymTabList.Add(new MCSymTab(m.name) { id = MCSymTab.MCExprId.MCMatrix, mcMat = m });
                }
            }
            if (pOFL != null) {
                foreach (MCFct f in pOFL) {
                    mcSymTabList.Add(new MCSymTab(f.name) { id = MCSymTab.MCExprId.MCFctUser, mcFct = f });
                }
            }
            addBuiltIns(mcSymTabList);
        }

        /// <summary>
        /// The symbol of infinity in texts (also "inf").
        /// </summary>
        public static readonly string mcInf_SysStr = "∞";

        /// <summary>
        /// The built-in constants; they keep their names in symbolic texts.
        /// </summary>
        private static readonly (string name, Complex value)[] builtInConstants = {
            ("pi", Math.PI), ("π", Math.PI), ("e", Math.E), ("inf", double.PositiveInfinity), (mcInf_SysStr, double.PositiveInfinity), ("i", Complex.ImaginaryOne)
        };

        /// <summary>
        /// Every table gets scalars of its own for the constants (a table may swap its scalars).
        /// </summary>
        private static void addBuiltIns(List<MCSymTab> l) {
            // Each call creates new scalar objects, so swapping a constant's scalar in one table
            // leaves the other tables alone.
            foreach ((string name, Complex value) in builtInConstants) {
                l.Add(new MCSymTab(name) { id = MCSymTab.MCExprId.MCScalar, mcScalar = new MCScalar(name, value, MCScalar.MCScalarType.INTERMEDIATE) });
            }
            // The function entries are the same objects in every table; the swap methods here only
            // touch scalar and user-function entries, so these stay unchanged.
            l.AddRange(builtInFunctions);
        }

        /// <summary>
        /// A one-argument built-in with a real and a complex delegate; either may be null, as for
        /// Inv (both) or sign (complex only).
        /// </summary>
        private static MCSymTab f1(string name, MCSymTab.MCTrigFct t, Func<double, double> f, Func<Complex, Complex> fc) {
            return new MCSymTab(name) { id = MCSymTab.MCExprId.MCFct1, mcTrigFunction = t, func1_ptr = f, funcC1_ptr = fc };
        }

        private static MCSymTab f2(string name, MCSymTab.MCTrigFct t, Func<double, double, double> f, Func<Complex, Complex, Complex> fc) {
            return new MCSymTab(name) { id = MCSymTab.MCExprId.MCFct2, mcTrigFunction = t, func2_ptr = f, funcC2_ptr = fc };
        }

        /// <summary>
        /// The three-argument built-ins carry no delegate.
        /// </summary>
        private static MCSymTab f3(string name, MCSymTab.MCTrigFct t) {
            return new MCSymTab(name) { id = MCSymTab.MCExprId.MCFct3, mcTrigFunction = t };
        }

        /// <summary>
        /// The real part when the imaginary part is negligible relative to max(1, |Re|), else NaN:
        /// 2 + 1e-15i gives 2, 2 + 1e-3i gives NaN.
        /// </summary>
        private static double realOf(Complex z) {
            return Math.Abs(z.Imaginary) <= 1e-14 * Math.Max(1.0, Math.Abs(z.Real)) ? z.Real : double.NaN;
        }

        /// <summary>
        /// The built-in functions; shared by every table, never changed.
        /// </summary>
        private static readonly MCSymTab[] builtInFunctions = {
            f1("Value", MCSymTab.MCTrigFct.MCValue, null, null),
            f1("abs", MCSymTab.MCTrigFct.MCabs, Math.Abs, z => Complex.Abs(z)),
            f1("arg", MCSymTab.MCTrigFct.MCarg, d => d < 0 ? Math.PI : 0.0, z => z.Phase),
            f1("Re", MCSymTab.MCTrigFct.MCRe, d => d, z => z.Real),
            f1("Im", MCSymTab.MCTrigFct.MCIm, d => 0.0, z => z.Imaginary),
            f1("conj", MCSymTab.MCTrigFct.MCconj, d => d, Complex.Conjugate),
            f1("E", MCSymTab.MCTrigFct.MCUnitE, null, null),
            f1("sqrt", MCSymTab.MCTrigFct.MCsqrt, Math.Sqrt, Complex.Sqrt),
            f1("sqr", MCSymTab.MCTrigFct.MCsqr, d => d * d, z => z * z),
            f1("sin", MCSymTab.MCTrigFct.MCsin, Math.Sin, Complex.Sin),
            f1("cos", MCSymTab.MCTrigFct.MCcos, Math.Cos, Complex.Cos),
            f1("tan", MCSymTab.MCTrigFct.MCtan, Math.Tan, Complex.Tan),
            f1("cot", MCSymTab.MCTrigFct.MCcot, d => 1.0 / Math.Tan(d), z => Complex.One / Complex.Tan(z)),
            f1("asin", MCSymTab.MCTrigFct.MCasin, Math.Asin, Complex.Asin),
            f1("acos", MCSymTab.MCTrigFct.MCacos, Math.Acos, Complex.Acos),
            f1("atan", MCSymTab.MCTrigFct.MCatan, Math.Atan, Complex.Atan),
            f1("acot", MCSymTab.MCTrigFct.MCacot, d => Math.PI / 2.0 - Math.Atan(d), z => Math.PI / 2.0 - Complex.Atan(z)),
            f1("sinh", MCSymTab.MCTrigFct.MCsinh, Math.Sinh, Complex.Sinh),
            f1("cosh", MCSymTab.MCTrigFct.MCcosh, Math.Cosh, Complex.Cosh),
            f1("tanh", MCSymTab.MCTrigFct.MCtanh, Math.Tanh, Complex.Tanh),
            f1("coth", MCSymTab.MCTrigFct.MCcoth, d => 1.0 / Math.Tanh(d), z => Complex.One / Complex.Tanh(z)),
            f1("asinh", MCSymTab.MCTrigFct.MCasinh, d => Math.Log(d + Math.Sqrt(d * d + 1.0)), z => Complex.Log(z + Complex.Sqrt(z * z + 1.0))),
            f1("acosh", MCSymTab.MCTrigFct.MCacosh, d => Math.Log(d + Math.Sqrt(d * d - 1.0)), z => Complex.Log(z + Complex.Sqrt(z + 1.0) * Complex.Sqrt(z - 1.0))),
            f1("atanh", MCSymTab.MCTrigFct.MCatanh, d => 0.5 * Math.Log((1.0 + d) / (1.0 - d)), z => 0.5 * Complex.Log((1.0 + z) / (1.0 - z))),
            f1("acoth", MCSymTab.MCTrigFct.MCacoth, d => 0.5 * Math.Log((d + 1.0) / (d - 1.0)), z => 0.5 * Complex.Log((z + 1.0) / (z - 1.0))),
            f1("exp", MCSymTab.MCTrigFct.MCexp, Math.Exp, Complex.Exp),
            f1("ln", MCSymTab.MCTrigFct.MCln, Math.Log, z => Complex.Log(z)),
            f1("log", MCSymTab.MCTrigFct.MClog, Math.Log10, z => Complex.Log10(z)),
            f1("ld", MCSymTab.MCTrigFct.MCld, d => Math.Log(d, 2.0), z => Complex.Log(z) / Math.Log(2.0)),
            f1("sign", MCSymTab.MCTrigFct.MCsign, d => Math.Sign(d), null),
            f1("floor", MCSymTab.MCTrigFct.MCfloor, Math.Floor, null),
            f1("ceil", MCSymTab.MCTrigFct.MCceil, Math.Ceiling, null),
            f1("round", MCSymTab.MCTrigFct.MCround, d => Math.Round(d, MidpointRounding.AwayFromZero), null),
            f1("Dirac", MCSymTab.MCTrigFct.MCDirac, d => d == 0.0 ? double.PositiveInfinity : 0.0, z => Complex.Zero),
            f1("Heaviside", MCSymTab.MCTrigFct.MCHeaviside, d => d < 0.0 ? 0.0 : 1.0, null),
            f1("Inv", MCSymTab.MCTrigFct.MCInv, null, null),
            f1("PseudoInv", MCSymTab.MCTrigFct.MCPseudoInv, null, null),
            f1("LeftInv", MCSymTab.MCTrigFct.MCLeftInv, null, null),
            f1("Det", MCSymTab.MCTrigFct.MCDet, null, null),
            f1("Tp", MCSymTab.MCTrigFct.MCTp, null, null),
            f1("Trace", MCSymTab.MCTrigFct.MCTrace, null, null),
            f1("Rank", MCSymTab.MCTrigFct.MCRank, null, null),
            f1("Len", MCSymTab.MCTrigFct.MCLen, null, null),
            f1("Conj", MCSymTab.MCTrigFct.MCConj, null, null),
            f2("pow", MCSymTab.MCTrigFct.MCpow, Math.Pow, Complex.Pow),
            f2("atan2", MCSymTab.MCTrigFct.MCatan2, Math.Atan2, null),
            f2("root", MCSymTab.MCTrigFct.MCroot, (x, n) => x < 0.0 && MCScalar.isGanzZahl(n) && ((long)n) % 2 != 0 ? -Math.Pow(-x, 1.0 / n) : Math.Pow(x, 1.0 / n),
                (x, n) => Complex.Pow(x, Complex.One / n)),
            f2("max", MCSymTab.MCTrigFct.MCmax, Math.Max, null),
            f2("min", MCSymTab.MCTrigFct.MCmin, Math.Min, null),
            f2("Jn", MCSymTab.MCTrigFct.MCBesselJn, (n, x) => realOf(mcBesselJn(n, x)), null),
            f2("In", MCSymTab.MCTrigFct.MCBesselIn, (n, x) => realOf(mcBesselIn(n, x)), null),
            f2("Nn", MCSymTab.MCTrigFct.MCBesselNn, (n, x) => realOf(mcBesselNn(n, x)), null),
            f2("Kn", MCSymTab.MCTrigFct.MCBesselKn, (n, x) => realOf(mcBesselKn(n, x)), null),
            f2("cross", MCSymTab.MCTrigFct.MCcross, null, null),
            f2("RightInv", MCSymTab.MCTrigFct.MCRightInv, null, null),
            f2("Diff", MCSymTab.MCTrigFct.MCDiff, null, null),
            f2("Int", MCSymTab.MCTrigFct.MCInt, null, null),
            f2("Sum", MCSymTab.MCTrigFct.MCSum, null, null),
            f2("Product", MCSymTab.MCTrigFct.MCProduct, null, null),
            f3("Diff2", MCSymTab.MCTrigFct.MCDiff2),
            f3("DiffN", MCSymTab.MCTrigFct.MCDiffN)
        };

        /// <summary>
        /// The names a user may not take: the built-in functions and constants.
        /// </summary>
        public static bool isReservedName(string name) {
            // The comparison is exact and case-sensitive, so "Pi" is free, while "E" (a function)
            // and "e" (a constant) are both reserved.
            return builtInConstants.Any(c => c.name == name) || builtInFunctions.Any(x => x.name == name);
        }

        /// <summary>
        /// The table entry of exactly this name, or null (a plain loop: eval looks up every operand).
        /// </summary>
        protected MCSymTab findSymbol(string name) {
            // Ordinal match, first entry wins.
            for (int k = 0; k < mcSymTabList.Count; k++) {
                if (string.CompareOrdinal(mcSymTabList[k].name, name) == 0) {
                    return mcSymTabList[k];
                }
            }
            return null;
        }

        /// <summary>
        /// The table entry of a symbol; a number gives a new fixed-value scalar. Null when
        /// unknown.
        /// </summary>
        public MCSymTab symLook(string name) {
            // A null or empty name is unknown.
            if (string.IsNullOrEmpty(name)) {
                return null;
            }
            MCSymTab s = findSymbol(name);
            if (s != null) {
                return s;
            }
            // A number gets a fresh entry that is not added to the table; its RAW_NUMBER scalar
            // keeps the typed text, so "2.50" has value 2.5 and str_value "2.50".
            Match m = rxNumberAtStart.Match(name);
            if (m.Success && m.Length == name.Length) {
                // Invariant culture, so only '.' is read as the decimal sign.
                double d = double.Parse(name, NumberStyles.Float, CultureInfo.InvariantCulture);
                MCSymTab n = new MCSymTab(name) { id = MCSymTab.MCExprId.MCScalar };
                n.mcScalar = new MCScalar(string.Empty, d, MCScalar.MCScalarType.RAW_NUMBER);
                n.mcScalar.str_value = name;
                return n;
            }
            return null;
        }

        /// <summary>
        /// The table entry holding this scalar object, or one of the same name.
        /// </summary>
        protected MCSymTab findScalarEntry(MCScalar s) {
            // The reference match comes first, so after exchangeScalars the replacement object is
            // found even if its name differs from the entry's.
            MCSymTab e = mcSymTabList.Find(x => x.isScalar() && ReferenceEquals(x.mcScalar, s));
            return e ?? mcSymTabList.Find(x => x.isScalar() && string.CompareOrdinal(x.name, s.name) == 0);
        }

        /// <summary>
        /// Puts replacement into the table where inTable stands; the same call with the two
        /// swapped undoes it.
        /// </summary>
        protected void exchangeScalars(MCScalar inTable, MCScalar replacement) {
            // Throws when the scalar is in the table neither by reference nor by name.
            MCSymTab e = findScalarEntry(inTable);
            if (e == null) {
                throw new Exception("Der Skalar [" + inTable.name + "] ist nicht in der Symboltabelle eingetragen!");
            }
            // Only the scalar object is replaced; the entry keeps its name, so lookups of that
            // name now yield the replacement.
            e.mcScalar = replacement;
        }

        /// <summary>
        /// The scalar entry (x, y or z) becomes the user function f until changeBackFctToScalar.
        /// </summary>
        public void changeScalarToFct(MCScalar s, MCFct f) {
            // Throws when the scalar is not in the table; the entry keeps its name, so that name
            // now evaluates as the function.
            MCSymTab e = findScalarEntry(s);
            if (e == null) {
                throw new Exception("Der Skalar [" + s.name + "] ist nicht in der Symboltabelle eingetragen!");
            }
            e.id = MCSymTab.MCExprId.MCFctUser;
            e.mcScalar = null;
            e.mcFct = f;
        }

        public void changeBackFctToScalar(MCFct f, MCScalar s) {
            // Finds the entry by reference to f; without such an entry the call does nothing.
            MCSymTab e = mcSymTabList.Find(x => x.id == MCSymTab.MCExprId.MCFctUser && ReferenceEquals(x.mcFct, f));
            if (e != null) {
                e.id = MCSymTab.MCExprId.MCScalar;
                e.mcFct = null;
                e.mcScalar = s;
            }
        }

        /// <summary>
        /// The user function entry f becomes the scalar s until changeBackScalarToFct.
        /// </summary>
        protected void changeFctToScalar(MCFct f, MCScalar s) {
            // Throws when f is not in the table; the entry keeps its name and now resolves to s.
            MCSymTab e = mcSymTabList.Find(x => x.id == MCSymTab.MCExprId.MCFctUser && ReferenceEquals(x.mcFct, f));
            if (e == null) {
                throw new Exception("Die Funktion [" + f.name + "] ist nicht in der Symboltabelle eingetragen!");
            }
            e.id = MCSymTab.MCExprId.MCScalar;
            e.mcScalar = s;
        }

        protected void changeBackScalarToFct(MCScalar s, MCFct f) {
            // Finds the entry by reference, so s must be the same object passed to
            // changeFctToScalar.
            MCSymTab e = mcSymTabList.Find(x => x.isScalar() && ReferenceEquals(x.mcScalar, s));
            if (e != null) {
                e.id = MCSymTab.MCExprId.MCFctUser;
                e.mcScalar = null;
                e.mcFct = f;
            }
        }

        /// <summary>
        /// The names of the symbols (not numbers) in a text, in order.
        /// </summary>
        public static List<string> getSymbols(string str) {
            // Tokens beginning with a digit or '.' are numbers and dropped; "2*x+sin(y1)" gives x,
            // sin, y1, "3e2*x" gives only x, and "∞" counts as a symbol.
            List<string> l = new List<string>();
            if (string.IsNullOrEmpty(str)) {
                return l;
            }
            foreach (Match m in rxSymbolOrNumber.Matches(str)) {
                if (!char.IsDigit(m.Value[0]) && m.Value[0] != '.') {
                    l.Add(m.Value);
                }
            }
            return l;
        }

        /// <summary>
        /// True if a matrix symbol occurs in the text, also through user functions.
        /// </summary>
        public bool containsMatrix(string str) {
            // The visited set lets a function that refers to itself end the search instead of
            // recursing forever.
            return containsMatrix(str, new HashSet<string>());
        }

        private bool containsMatrix(string str, HashSet<string> visited) {
            foreach (string n in getSymbols(str)) {
                // Each name is examined once, even if it occurs several times.
                if (!visited.Add(n)) {
                    continue;
                }
                MCSymTab s = symLook(n);
                if (s == null) {
                    continue;
                }
                // The unit vector function E counts as a matrix too.
                if (s.isMatrix() || s.mcTrigFunction == MCSymTab.MCTrigFct.MCUnitE) {
                    return true;
                }
                // A user function counts if its own text contains a matrix.
                if (s.id == MCSymTab.MCExprId.MCFctUser && s.mcFct != null && containsMatrix(s.mcFct.fctStr, visited)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True if expr does not depend on the symbol, also not through user functions or the
        /// texts of matrix elements.
        /// </summary>
        public bool isReallyIndependentOf(string expr, string symbol) {
            return !dependsOn(expr, symbol, new HashSet<string>(), false);
        }

        /// <summary>
        /// True if the definitions reachable from text lead to the symbol startName (used for the
        /// check of recursive definitions; the texts of scalars count too).
        /// </summary>
        public bool reachesSymbol(string text, string startName) {
            return dependsOn(text, startName, new HashSet<string>(), true);
        }

        /// <summary>
        /// The symbol is compared before the visited check, so a direct occurrence is found even if
        /// the name was seen before; visited only stops repeated descents into the same definition.
        /// </summary>
        private bool dependsOn(string expr, string symbol, HashSet<string> visited, bool withScalarTexts) {
            foreach (string n in getSymbols(expr)) {
                if (string.CompareOrdinal(n, symbol) == 0) {
                    return true;
                }
                if (!visited.Add(n)) {
                    continue;
                }
                // findSymbol, not symLook: unknown names and numbers lead nowhere.
                MCSymTab s = findSymbol(n);
                if (s == null) {
                    continue;
                }
                if (s.id == MCSymTab.MCExprId.MCFctUser && s.mcFct != null) {
                    if (dependsOn(s.mcFct.fctStr, symbol, visited, withScalarTexts)) {
                        return true;
                    }
                } else if (s.isMatrix() && s.mcMat != null && s.mcMat.m != null) {
                    // The symbolic texts of the matrix elements are searched as well.
                    foreach (MCScalar el in s.mcMat.m) {
                        if (el != null && el.isSymbolic() && dependsOn(el.str_value, symbol, visited, withScalarTexts)) {
                            return true;
                        }
                    }
                } else if (withScalarTexts && s.isScalar() && s.mcScalar != null && s.mcScalar.isSymbolic()) {
                    if (dependsOn(s.mcScalar.str_value, symbol, visited, withScalarTexts)) {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region names and plain texts

        /// <summary>
        /// Input text made ready for parsing: all white space removed. A text without white space
        /// is returned as it is (eval prepares a user function's text at every use).
        /// </summary>
        public static string prepareForProcessing(string str) {
            // A null text becomes empty.
            if (str == null) {
                return string.Empty;
            }
            if (!str.Any(char.IsWhiteSpace)) {
                return str;
            }
            StringBuilder sb = new StringBuilder(str.Length);
            // char.IsWhiteSpace also drops tabs and line breaks: "a + b\r\n" gives "a+b".
            foreach (char c in str) {
                if (!char.IsWhiteSpace(c)) {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        public static string getPreparedNameString(string str) {
            return prepareForProcessing(str);
        }

        public static bool isValidSymbolSyntax(string name) {
            return !string.IsNullOrEmpty(name) && rxSymbolWhole.IsMatch(name);
        }

        /// <summary>
        /// Checks a name for a new scalar, matrix or function: not empty, at most 16 characters,
        /// a letter first, then letters, digits or '_', and (CHECKWITH_EXP_LIST) no built-in name.
        /// A message is appended to errStr.
        /// </summary>
        public static MCValidationNameCheckResult isValidName(string name, ref string errStr, string label, MCValidationNameCheck mode) {
            // The checks run in the order empty, length, syntax, reserved, and the first failure
            // returns; messages are appended, so a caller can collect several in one errStr.
            string what = string.IsNullOrEmpty(label) ? "Name" : label;
            if (string.IsNullOrEmpty(name)) {
                errStr += what + " ist leer!\r\n";
                return MCValidationNameCheckResult.IS_EMPTY;
            }
            if (name.Length > Const_MaxNameLength) {
                errStr += what + " [" + name + "] ist länger als " + Const_MaxNameLength + " Zeichen!\r\n";
                return MCValidationNameCheckResult.IS_TOO_LONG;
            }
            if (!isValidSymbolSyntax(name)) {
                errStr += what + " [" + name + "] ist ungültig! Erlaubt sind ein Buchstabe am Anfang, danach Buchstaben, Ziffern und '_'.\r\n";
                return MCValidationNameCheckResult.WRONG_SYNTAX;
            }
            if (mode == MCValidationNameCheck.CHECKWITH_EXP_LIST && isReservedName(name)) {
                errStr += what + " [" + name + "] ist ein reservierter Name (vordefinierte Funktion oder Konstante)!\r\n";
                return MCValidationNameCheckResult.IS_RESERVED;
            }
            return MCValidationNameCheckResult.IS_OK;
        }

        /// <summary>
        /// The name check with a length limit (no check against the built-in names).
        /// </summary>
        public static MCValidationNameCheckResult isValidName(string name, ref string errStr, string label = null, int maxLength = Const_MaxNameLength) {
            // The inner call uses CHECKWITH_EXP_LIST, so reserved names fail here too; the inner
            // length check already rejects more than 16 characters.
            MCValidationNameCheckResult rc = isValidName(name, ref errStr, label, MCValidationNameCheck.CHECKWITH_EXP_LIST);
            // maxLength 0 or less adds no limit, and values above 16 have no effect; with 8,
            // "velocity1" (9 characters) gives IS_TOO_LONG.
            if (rc == MCValidationNameCheckResult.IS_OK && maxLength > 0 && name.Length > maxLength) {
                errStr += (string.IsNullOrEmpty(label) ? "Name" : label) + " [" + name + "] ist länger als " + maxLength + " Zeichen!\r\n";
                return MCValidationNameCheckResult.IS_TOO_LONG;
            }
            return rc;
        }

        /// <summary>
        /// Renames every occurrence of the symbol oldSym in str (whole symbols only). Returns the
        /// number of replacements.
        /// </summary>
        public static int exchangeSymbols(ref string str, string oldSym, string newSym) {
            // Nothing to do for an empty text or an empty old name; the count is then 0.
            if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(oldSym)) {
                return 0;
            }
            int cnt = 0;
            // Only whole tokens match: renaming x to t turns "x*xmax+2x" into "t*xmax+2t" and
            // returns 2, and the "e" inside the number "1e5" is never touched.
            str = rxSymbolOrNumber.Replace(str, m => {
                if (string.CompareOrdinal(m.Value, oldSym) == 0) {
                    cnt++;
                    return newSym;
                }
                return m.Value;
            });
            return cnt;
        }

        /// <summary>
        /// G15 in invariant culture unless fmt is given; infinity becomes "∞" or "-∞".
        /// </summary>
        public static string getValueString(double d, string fmt = null) {
            if (double.IsInfinity(d)) {
                return d > 0 ? mcInf_SysStr : "-" + mcInf_SysStr;
            }
            return d.ToString(string.IsNullOrEmpty(fmt) ? "G15" : fmt, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// True if the whole text is one (signed) number.
        /// </summary>
        public static bool isSingleNumber(string str, out double d) {
            // The text is trimmed first: " -2.5 " gives true and -2.5, "2*3" and "∞" give false.
            d = 0.0;
            if (string.IsNullOrEmpty(str)) {
                return false;
            }
            string s = str.Trim();
            if (!rxSignedNumberWhole.IsMatch(s)) {
                return false;
            }
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        public static string getCutDigitFormat(int digits) {
            // Digit counts below 1 give "G1".
            return "G" + Math.Max(1, digits).ToString();
        }

        /// <summary>
        /// Shortens every decimal number in a text to the format (e.g. G8); whole numbers and
        /// digits in names stay.
        /// </summary>
        public static string cutDecimalsPrecision(string line, string fmt) {
            // With "G4", "x*3.14159+2" becomes "x*3.142+2"; the whole number 2 is not matched and
            // stays.
            if (string.IsNullOrEmpty(line)) {
                return line;
            }
            return rxDecimalNumber.Replace(line, m => {
                if (double.TryParse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) {
                    return d.ToString(fmt, CultureInfo.InvariantCulture);
                }
                return m.Value;
            });
        }

        /// <summary>
        /// Shortens a text for a message.
        /// </summary>
        public static string limitedOnEPSL(string str, int length = Const_MaxLengthOfStringInMessages) {
            // A null text gives the word "null", so messages can quote it without a check.
            if (str == null) {
                return "null";
            }
            return str.Length > length ? str.Substring(0, length) + " ..." : str;
        }

        /// <summary>
        /// A number typed by the user ('.' or ',' as decimal sign).
        /// </summary>
        public static bool getDoubleFromString(string str, out double d) {
            // White space is removed and ',' becomes '.', so "1 000,5" reads as 1000.5, while
            // "1,000.5" becomes "1.000.5" and fails.
            string s = prepareForProcessing(str).Replace(',', '.');
            if (s == mcInf_SysStr || s == "inf") {
                d = double.PositiveInfinity;
                return true;
            }
            if (s == "-" + mcInf_SysStr || s == "-inf") {
                d = double.NegativeInfinity;
                return true;
            }
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        /// <summary>
        /// Removes brackets that enclose the whole text: "((a+b))" gives "a+b".
        /// </summary>
        public static string deBraceExpression(string str) {
            // Strips only while the first bracket closes at the last character, so "(a)+(b)" stays
            // as it is.
            string s = prepareForProcessing(str);
            while (s.Length >= 2 && s[0] == '(' && findClosingBracket(s, 0) == s.Length - 1) {
                s = s.Substring(1, s.Length - 2);
            }
            return s;
        }

        #endregion

        #region symbolic text operations

        /// <summary>
        /// "0", "0.0", "-0" and "0e5" all count as zero; a text with a symbol never does.
        /// </summary>
        private static bool isZeroText(string s) {
            return isSingleNumber(s, out double d) && d == 0.0;
        }

        protected static bool isNumberOne(string s) {
            return isSingleNumber(s, out double d) && d == 1.0;
        }

        /// <summary>
        /// The positions of the operators + - * / outside of brackets, without a leading sign.
        /// </summary>
        private static List<int> topLevelOperators(string s) {
            // Round and square brackets share one depth counter; index 0 is skipped, so a leading
            // sign is never an operator.
            List<int> l = new List<int>();
            int depth = 0;
            for (int i = 0; i < s.Length; i++) {
                char c = s[i];
                if (c == '(' || c == '[') {
                    depth++;
                } else if (c == ')' || c == ']') {
                    depth--;
                } else if (depth == 0 && i > 0 && isBasicOperator(c)) {
                    // a sign after an operator or an exponent belongs to the operand
                    char p = s[i - 1];
                    // In "a*-b" the '-' is a sign, and in "2e-3" it belongs to the exponent; in
                    // "x2e-3" the "e" ends a name, so its '-' is an operator.
                    if ((c == '+' || c == '-') && (isBasicOperator(p) || ((p == 'e' || p == 'E') && i >= 2 && (char.IsDigit(s[i - 2]) || s[i - 2] == '.') && isPartOfNumber(s, i - 1)))) {
                        continue;
                    }
                    l.Add(i);
                }
            }
            return l;
        }

        /// <summary>
        /// True if the digits before the 'e' at idxOfE are not preceded by a letter or '_', i.e.
        /// they start a number and not the tail of a name.
        /// </summary>
        private static bool isPartOfNumber(string s, int idxOfE) {
            int j = idxOfE - 1;
            while (j >= 0 && (char.IsDigit(s[j]) || s[j] == '.')) {
                j--;
            }
            return j < 0 || !(char.IsLetter(s[j]) || s[j] == '_');
        }

        /// <summary>
        /// True if the text needs brackets as a factor: it is a sum or difference.
        /// </summary>
        public static bool isToBraceableMulOperand(string s) {
            // "a+b" needs brackets; "(a+b)", "-a" and "a*-b" do not, as none has a top-level + or
            // - after its leading sign.
            if (string.IsNullOrEmpty(s)) {
                return false;
            }
            return topLevelOperators(s).Any(i => s[i] == '+' || s[i] == '-');
        }

        /// <summary>
        /// True if the text needs brackets as a divisor: it has any operator outside brackets or
        /// a leading sign.
        /// </summary>
        public static bool isToBraceableDivOperand(string s) {
            // A divisor also needs brackets for * or /: a/(b*c) differs from a/b*c, and "-a" gets
            // brackets too.
            if (string.IsNullOrEmpty(s)) {
                return false;
            }
            return s[0] == '-' || s[0] == '+' || topLevelOperators(s).Count > 0;
        }

        /// <summary>
        /// A single additive term (no top-level + or - after its leading sign).
        /// </summary>
        private static bool isSingleTerm(string s) {
            return !isToBraceableMulOperand(s);
        }

        /// <summary>
        /// The text of a op b with the brackets it needs; b is ignored for PRECEDING_MINUS and
        /// SQUARED.
        /// </summary>
        public static MCExprOpError doOperation(out string result, MCExprSymbolicOp op, string a, string b) {
            // Null operands count as empty.
            a = a ?? string.Empty;
            b = b ?? string.Empty;
            switch (op) {
                case MCExprSymbolicOp.MCOP_PLUS:
                    // An empty or zero a gives b without a leading '+'; b starting with a sign is
                    // joined directly, so "a" and "-c" give "a-c".
                    if (a.Length == 0 || isZeroText(a)) {
                        result = (b.Length > 0 && b[0] == '+') ? b.Substring(1) : b;
                    } else if (b.Length == 0 || isZeroText(b)) {
                        result = a;
                    } else if (b[0] == '-') {
                        result = a + b;
                    } else if (b[0] == '+') {
                        result = a + b;
                    } else {
                        result = a + "+" + b;
                    }
                    // Two zero or empty operands still give "0", never an empty text; only two
                    // empty ones report EMPTY_OPERAND.
                    if (result.Length == 0) {
                        result = "0";
                    }
                    return (a.Length == 0 && b.Length == 0) ? MCExprOpError.EMPTY_OPERAND : MCExprOpError.NO_ERROR;
                case MCExprSymbolicOp.MCOP_MINUS:
                    // Otherwise a - b is built as a + (-b): "x" minus "y-z" gives "x-(y-z)", "x"
                    // minus "-y" gives "x+y".
                    if (b.Length == 0 || isZeroText(b)) {
                        result = a.Length == 0 ? "0" : a;
                        return MCExprOpError.NO_ERROR;
                    }
                    doOperation(out string negB, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, b, null);
                    return doOperation(out result, MCExprSymbolicOp.MCOP_PLUS, a, negB);
                case MCExprSymbolicOp.MCOP_MUL:
                    // An empty operand leaves the other one as the result, flagged as
                    // EMPTY_OPERAND.
                    if (a.Length == 0 || b.Length == 0) {
                        result = a + b;
                        return MCExprOpError.EMPTY_OPERAND;
                    }
                    if (isZeroText(a) || isZeroText(b)) {
                        result = "0";
                    } else if (isNumberOne(a)) {
                        result = b;
                    } else if (isNumberOne(b)) {
                        result = a;
                    } else {
                        // A sum or difference is bracketed, and b also when it has a leading sign:
                        // "a+b" times "-c" gives "(a+b)*(-c)", while "-a" times "b" gives "-a*b".
                        string fa = isToBraceableMulOperand(a) ? "(" + a + ")" : a;
                        string fb = (isToBraceableMulOperand(b) || b[0] == '-' || b[0] == '+') ? "(" + b + ")" : b;
                        result = fa + "*" + fb;
                    }
                    return MCExprOpError.NO_ERROR;
                case MCExprSymbolicOp.MCOP_DIV:
                    // A zero numerator gives "0" whatever the divisor is.
                    if (a.Length == 0 || b.Length == 0) {
                        result = a + b;
                        return MCExprOpError.EMPTY_OPERAND;
                    }
                    if (isZeroText(a)) {
                        result = "0";
                    } else if (isNumberOne(b)) {
                        result = a;
                    } else {
                        // "a+b" over "c*d" gives "(a+b)/(c*d)", "a*b" over "c" gives "a*b/c".
                        string na = isToBraceableMulOperand(a) ? "(" + a + ")" : a;
                        string db = isToBraceableDivOperand(b) ? "(" + b + ")" : b;
                        result = na + "/" + db;
                    }
                    return MCExprOpError.NO_ERROR;
                case MCExprSymbolicOp.MCOP_PRECEDING_MINUS:
                    if (a.Length == 0) {
                        result = string.Empty;
                        return MCExprOpError.EMPTY_OPERAND;
                    }
                    if (isZeroText(a)) {
                        result = "0";
                    } else if (a[0] == '-' && isSingleTerm(a.Substring(1)) && a.Length > 1 && a[1] != '-' && a[1] != '+') {
                        result = a.Substring(1);
                    } else if (a[0] == '+' && isSingleTerm(a.Substring(1))) {
                        result = "-" + a.Substring(1);
                    } else if (isToBraceableMulOperand(a) || a[0] == '-' || a[0] == '+') {
                        result = "-(" + a + ")";
                    } else {
                        // "x*y" gives "-x*y".
                        result = "-" + a;
                    }
                    return MCExprOpError.NO_ERROR;
                case MCExprSymbolicOp.MCOP_SQUARED:
                    // The empty operand still gives "sqr()", flagged EMPTY_OPERAND.
                    result = "sqr(" + a + ")";
                    return a.Length == 0 ? MCExprOpError.EMPTY_OPERAND : MCExprOpError.NO_ERROR;
            }
            // Reached only for a value outside the enum.
            result = string.Empty;
            return MCExprOpError.EMPTY_OPERAND;
        }

        #endregion

        #region parsing helpers

        protected static bool isBasicOperator(char c) {
            return c == '+' || c == '-' || c == '*' || c == '/';
        }

        /// <summary>
        /// Index of the bracket closing the one at start ('(' or '['), or -1.
        /// </summary>
        protected static int findClosingBracket(string s, int start) {
            // Expects an opening bracket at start; the stack pairs bracket kinds, so "(a]" gives
            // -1, and a closing bracket with nothing open also gives -1.
            Stack<char> st = new Stack<char>();
            for (int i = start; i < s.Length; i++) {
                char c = s[i];
                if (c == '(' || c == '[') {
                    st.Push(c);
                } else if (c == ')' || c == ']') {
                    if (st.Count == 0) {
                        return -1;
                    }
                    char o = st.Pop();
                    if ((o == '(' && c != ')') || (o == '[' && c != ']')) {
                        return -1;
                    }
                    if (st.Count == 0) {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// End index (exclusive) of the operand starting at p: a number, a symbol with an optional
        /// call bracket, or a bracket; then any index or bound brackets. -1 if there is none.
        /// </summary>
        protected static int skipOperand(string s, int p) {
            // "sin(x)[1]+2" from 0 gives 9, the end of the index bracket; a bracket directly after
            // a number is not a call, so "2(x)" gives 1.
            if (p >= s.Length) {
                return -1;
            }
            if (s[p] == '(') {
                int c = findClosingBracket(s, p);
                if (c < 0) {
                    return -1;
                }
                p = c + 1;
            } else {
                Match m = rxSymbolOrNumberAtStart.Match(s, p);
                if (!m.Success) {
                    return -1;
                }
                p += m.Length;
                if (p < s.Length && s[p] == '(' && !char.IsDigit(m.Value[0]) && m.Value[0] != '.') {
                    int c = findClosingBracket(s, p);
                    if (c < 0) {
                        return -1;
                    }
                    p = c + 1;
                }
            }
            // Chained indices such as "M[1][2]" are all part of the operand.
            while (p < s.Length && s[p] == '[') {
                int c = findClosingBracket(s, p);
                if (c < 0) {
                    return -1;
                }
                p = c + 1;
            }
            return p;
        }

        /// <summary>
        /// The next partial expression: an optional operator, optional signs and one operand.
        /// Example: "*-b+c" gives "*-b". Null if the text ends before an operand.
        /// </summary>
        protected static string determineNextPartialExpression(string str) {
            if (string.IsNullOrEmpty(str)) {
                return null;
            }
            int p = 0;
            // At most one operator is taken, so "**b" has no operand after it and gives null.
            if (isBasicOperator(str[p])) {
                p++;
            }
            // Any run of signs may follow, e.g. "+--a" is returned whole.
            while (p < str.Length && (str[p] == '+' || str[p] == '-')) {
                p++;
            }
            int e = skipOperand(str, p);
            if (e < 0) {
                return null;
            }
            return str.Substring(0, e);
        }

        /// <summary>
        /// The inside of the bracket that starts str; bracketType is the width of one bracket.
        /// </summary>
        protected static string determineInnerRoundBrackets2(string str, out int bracketType) {
            // bracketType is 1 on success and 0 when the text does not start with a matched round
            // bracket.
            bracketType = 0;
            if (string.IsNullOrEmpty(str) || str[0] != '(') {
                return null;
            }
            int c = findClosingBracket(str, 0);
            if (c < 0) {
                return null;
            }
            bracketType = 1;
            return str.Substring(1, c - 1);
        }

        /// <summary>
        /// Strips the leading signs; true if they make the operand negative.
        /// </summary>
        protected static bool isNegative(string str, out string inner) {
            // Only the parity of '-' counts: "--a" is positive, "-+-x" too, and the inner text is
            // what follows all signs.
            int p = 0, minus = 0;
            while (p < str.Length && (str[p] == '+' || str[p] == '-')) {
                if (str[p] == '-') {
                    minus++;
                }
                p++;
            }
            inner = str.Substring(p);
            return minus % 2 == 1;
        }

        /// <summary>
        /// Splits a text at the commas outside of brackets.
        /// </summary>
        public static List<string> splitArguments(string inner) {
            // An empty text gives one empty argument; "a,(b,c)" gives "a" and "(b,c)"; a trailing
            // comma gives an empty last argument.
            List<string> l = new List<string>();
            int depth = 0, last = 0;
            for (int i = 0; i < inner.Length; i++) {
                char c = inner[i];
                if (c == '(' || c == '[') {
                    depth++;
                } else if (c == ')' || c == ']') {
                    depth--;
                } else if (c == ',' && depth == 0) {
                    l.Add(inner.Substring(last, i - last));
                    last = i + 1;
                }
            }
            l.Add(inner.Substring(last));
            return l;
        }

        /// <summary>
        /// The text between the call brackets that start rest; args are its count arguments.
        /// </summary>
        protected static string getFctArgs(MCSymTab fct, string rest, int count, out List<string> args) {
            // rest begins right after the function name, so rest[0] must be the call bracket.
            if (string.IsNullOrEmpty(rest) || rest[0] != '(') {
                throw new Exception("Die Funktion " + fct.name + "() wird ohne Klammer und Argument aufgerufen!\r\n" + limitedOnEPSL(fct.name + rest));
            }
            int c = findClosingBracket(rest, 0);
            if (c < 0) {
                throw new Exception("Fehlende schließende Klammer nach Funktion " + fct.name + "()!\r\n" + limitedOnEPSL(fct.name + rest));
            }
            string inner = rest.Substring(1, c - 1);
            args = splitArguments(inner);
            // Wrong argument counts and empty arguments are errors, e.g. "pow(2,)" or "sin(a,b)".
            if (args.Count != count || args.Any(a => a.Length == 0)) {
                throw new Exception("Die Funktion " + fct.name + "() erwartet " + count + " Argument" + (count > 1 ? "e" : "") + "!\r\n[" + limitedOnEPSL(fct.name + "(" + inner + ")") + "]");
            }
            return inner;
        }

        /// <summary>
        /// The text between the call brackets; arg is the one argument.
        /// </summary>
        protected string getFirstFctArg(MCSymTab fct, string rest, out string arg) {
            string inner = getFctArgs(fct, rest, 1, out List<string> a);
            arg = a[0];
            return inner;
        }

        protected string getFirstAndSecondFctArg(MCSymTab fct, string rest, out string arg1, out string arg2) {
            string inner = getFctArgs(fct, rest, 2, out List<string> a);
            arg1 = a[0];
            arg2 = a[1];
            return inner;
        }

        protected string getFirstToThirdFctArg(MCSymTab fct, string rest, out string arg1, out string arg2, out string arg3) {
            string inner = getFctArgs(fct, rest, 3, out List<string> a);
            arg1 = a[0];
            arg2 = a[1];
            arg3 = a[2];
            return inner;
        }

        /// <summary>
        /// The text between the square brackets that start rest. bracketType 0: one index
        /// (arg1); 1: two (arg1, arg2). Bounds of Int, Sum and Product need two.
        /// </summary>
        protected string getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse use, string name, string rest, out string arg1, out int bracketType, out string arg2) {
            // "[i,j]" gives arg1 i, arg2 j and bracketType 1; "[i]" gives bracketType 0; more than
            // two arguments always fail.
            arg1 = arg2 = string.Empty;
            bracketType = 0;
            if (string.IsNullOrEmpty(rest) || rest[0] != '[') {
                throw new Exception("Eckige Klammer nach [" + name + "] erwartet!");
            }
            int c = findClosingBracket(rest, 0);
            if (c < 0) {
                throw new Exception("Fehlende schließende eckige Klammer nach [" + limitedOnEPSL(name + rest) + "]!");
            }
            string inner = rest.Substring(1, c - 1);
            List<string> a = splitArguments(inner);
            if (a.Count > 2 || a.Any(x => x.Length == 0) || (use == MCExprBracketTypeOfUse.FUNCTION_BORDERS && a.Count != 2)) {
                throw new Exception((use == MCExprBracketTypeOfUse.FUNCTION_BORDERS ? "Falsche Grenzen [a,b]" : "Falscher Index") + " bei [" + limitedOnEPSL(name + "[" + inner + "]") + "]!");
            }
            arg1 = a[0];
            if (a.Count == 2) {
                arg2 = a[1];
                bracketType = 1;
            }
            return inner;
        }

        /// <summary>
        /// True if str is one fraction num/den (no sum, one '/' after all '*').
        /// </summary>
        protected static bool isSingleFraction(string str, ref string num, ref string den) {
            // "a*b/c" gives "a*b" over "c"; "a/b*c" fails because the last operator is '*',
            // "a/b/c" because of two '/'; "(a+b)/c" passes since its '+' is inside brackets. num
            // and den change only on success.
            if (string.IsNullOrEmpty(str)) {
                return false;
            }
            List<int> ops = topLevelOperators(str);
            if (ops.Count == 0 || ops.Any(i => str[i] == '+' || str[i] == '-')) {
                return false;
            }
            int last = ops[ops.Count - 1];
            if (str[last] != '/' || ops.Count(i => str[i] == '/') != 1) {
                return false;
            }
            num = str.Substring(0, last);
            den = str.Substring(last + 1);
            return num.Length > 0 && den.Length > 0;
        }

        #endregion

        #region Bessel functions

        /// <summary>
        /// Coefficients of the sum in gamma: the first is added as it is, each other one divided by
        /// (x + i) for its index i.
        /// </summary>
        private static readonly double[] lanczos = { 0.99999999999980993, 676.5203681218851, -1259.1392167224028, 771.32342877765313,
            -176.61502916214059, 12.507343278686905, -0.13857109526572012, 9.9843695780195716e-6, 1.5056327351493116e-7 };

        /// <summary>
        /// 1/Gamma(x), 0 at the poles.
        /// </summary>
        public static double reciprocalGamma(double x) {
            // 1/Gamma is 0 at x = 0, -1, -2 …, where Gamma has its poles; besselSeries relies on
            // this for negative whole orders.
            if (x <= 0.0 && MCScalar.isGanzZahl(x)) {
                return 0.0;
            }
            return 1.0 / gamma(x);
        }

        public static double gamma(double x) {
            // Arguments below 0.5 use the reflection Gamma(x) Gamma(1-x) = π / sin(πx):
            // gamma(-0.5) = π / (sin(-π/2) · Gamma(1.5)) ≈ -3.545.
            if (x < 0.5) {
                return Math.PI / (Math.Sin(Math.PI * x) * gamma(1.0 - x));
            }
            x -= 1.0;
            double a = lanczos[0], t = x + 7.5;
            for (int i = 1; i < 9; i++) {
                a += lanczos[i] / (x + i);
            }
            return Math.Sqrt(2.0 * Math.PI) * Math.Pow(t, x + 0.5) * Math.Exp(-t) * a;
        }

        /// <summary>
        /// Sum over k of sign^k (z/2)^(2k+n) / (k! Gamma(k+n+1)): J (sign -1) and I (sign +1).
        /// </summary>
        private static Complex besselSeries(double n, Complex z, int sign) {
            // At z = 0 only order 0 gives 1, any other order gives 0.
            if (z == Complex.Zero) {
                return n == 0.0 ? Complex.One : Complex.Zero;
            }
            // q is sign·(z/2)², so multiplying a term by q/((k+1)(k+1+n)) gives the next term of
            // the series.
            Complex half = z / 2.0, q = half * half * sign;
            Complex sum = Complex.Zero;
            Complex pre = Complex.Pow(half, n);
            int k0 = 0;
            // for a negative whole order the first terms vanish (1/Gamma at its poles)
            if (n < 0 && MCScalar.isGanzZahl(n)) {
                // For n = -2 the terms k = 0 and 1 vanish, so the sum starts at k0 = 2.
                k0 = (int)(-n);
            }
            // The first non-vanishing term q^k0 / (k0! · Gamma(k0+n+1)); the loop below divides by
            // k0!.
            Complex term = Complex.Pow(q, k0) * reciprocalGamma(k0 + n + 1.0);
            for (int k = 1; k <= k0; k++) {
                term /= k;
            }
            // At most 500 terms; the sum stops once a term falls below 1e-17 of the sum, but never
            // before three terms past k0.
            for (int k = k0; k < 500; k++) {
                sum += term;
                if (Complex.Abs(term) < 1e-17 * Complex.Abs(sum) && k > k0 + 2) {
                    break;
                }
                term *= q / ((k + 1.0) * (k + 1.0 + n));
            }
            // pre is (z/2)^n from Complex.Pow, taken out of the sum.
            return pre * sum;
        }

        /// <summary>
        /// Sign -1 gives J.
        /// </summary>
        public static Complex mcBesselJn(double n, Complex z) {
            return besselSeries(n, z, -1);
        }

        /// <summary>
        /// Sign +1 gives I.
        /// </summary>
        public static Complex mcBesselIn(double n, Complex z) {
            return besselSeries(n, z, 1);
        }

        /// <summary>
        /// Neumann function Y; for a whole order the mean of two neighbouring orders.
        /// </summary>
        public static Complex mcBesselNn(double n, Complex z) {
            // At a whole order sin(nπ) in neumann is 0, so the mean of orders n ± 1e-5 is used; n
            // = 0 averages the orders 1e-5 and -1e-5.
            if (MCScalar.isGanzZahl(n)) {
                const double eps = 1e-5;
                return 0.5 * (neumann(n + eps, z) + neumann(n - eps, z));
            }
            return neumann(n, z);
        }

        private static Complex neumann(double n, Complex z) {
            // Y_n = (J_n cos(nπ) − J_−n) / sin(nπ), defined for non-whole n only.
            return (mcBesselJn(n, z) * Math.Cos(n * Math.PI) - mcBesselJn(-n, z)) / Math.Sin(n * Math.PI);
        }

        public static Complex mcBesselKn(double n, Complex z) {
            // The same averaging of neighbouring orders as for Y, for the same reason.
            if (MCScalar.isGanzZahl(n)) {
                const double eps = 1e-5;
                return 0.5 * (macdonald(n + eps, z) + macdonald(n - eps, z));
            }
            return macdonald(n, z);
        }

        private static Complex macdonald(double n, Complex z) {
            // K_n = π/2 · (I_−n − I_n) / sin(nπ), defined for non-whole n only.
            return Math.PI / 2.0 * (mcBesselIn(-n, z) - mcBesselIn(n, z)) / Math.Sin(n * Math.PI);
        }

        #endregion
    }
}
