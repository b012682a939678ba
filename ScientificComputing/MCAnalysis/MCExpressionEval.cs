/*
 * Evaluates an expression text numerically to one scalar or matrix, held in an MCSymTab, by
 * recursive descent. eval splits the text into signed operands and the operators between them,
 * evalUnary reads signs and index brackets, evalOperand resolves brackets, symbols, user functions
 * and built-ins, and binary combines two results by their kinds. A level counter is passed down
 * and raised on each nested evaluation, so that eval stops at a fixed depth. Integrals, sums,
 * products and derivatives bind their variable in the symbol table for the time of the call
 * through withVariable, then evaluate the function text point by point. Every failure is thrown as
 * an exception.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text.RegularExpressions;

namespace MCAnalysis {
    /// <summary>
    /// Numeric evaluation of a text, a function or a matrix against the user's scalars, matrices
    /// and functions. Operators + - * / (with * and / first, left to right), signs, brackets,
    /// v[i] and A[i,j] (1-based), i as imaginary unit, the built-in functions and user functions.
    /// Errors are thrown as exceptions with a German message.
    /// </summary>
    public class MCExpressionEval : MCExpression {

        /// <summary>
        /// eval throws once level reaches this value; each bracket, function argument, index, user
        /// function body and evaluated matrix element adds one level.
        /// </summary>
        protected const int Const_MaxRecursiveCallsOfEval = 50;

        public MCExpressionEval(MCExpression mcExpr) : base(mcExpr) {
        }

        public MCExpressionEval(List<MCScalar> pOSL) : base(pOSL, null, null) {
        }

        public MCExpressionEval(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL) : base(pOSL, pOML, pOFL) {
        }

        /// <summary>
        /// The function's text goes through prepareForProcessing and is evaluated at the caller's
        /// level, not one deeper.
        /// </summary>
        public MCSymTab eval(MCFct mcFct, int level = 0) {
            if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT) {
                throw new Exception("Die Funktion [" + mcFct.name + "] ist abstrakt und kann nicht numerisch berechnet werden!");
            }
            return eval(prepareForProcessing(mcFct.fctStr), level);
        }

        /// <summary>
        /// A copy of the matrix with every element text evaluated.
        /// </summary>
        public MCSymTab eval(MCMat mcMat, int level = 0) {
            // The matrix returned by getCopy is the one handed to evalMat, so mcMat itself is not
            // passed on for evaluation.
            MCSymTab res = new MCSymTab(mcMat.name) { id = MCSymTab.MCExprId.MCMatrix };
            res.mcMat = mcMat.getCopy();
            // A non-zero return from evalMat counts as failure, and no partial result is returned.
            if (MCMatSymbolic.evalMat(this, res.mcMat, level + 1) != 0) {
                throw new Exception("Ein Wert oder mehrere Werte der Matrix [" + mcMat.name + "] können nicht berechnet werden!");
            }
            return res;
        }

        public virtual MCSymTab eval(string str, int level = 0) {
            // Sums, integrals and derivatives call eval once per point, so this check is what lets
            // a long computation stop when it is cancelled.
            MCTask.throwIfCancellationRequested();
            if (level >= Const_MaxRecursiveCallsOfEval) {
                throw new Exception("Maximale Rekursionstiefe wurde erreicht! - Abbruch der Berechnung!");
            }
            if (string.IsNullOrEmpty(str)) {
                throw new Exception("Keine Eingabe: der Ausdruck ist leer!");
            }
            // p is the read position, shared by ref with evalUnary, evalOperand, evalIndex and
            // evalFunction; each one advances it past the text it has consumed.
            int p = 0;
            MCSymTab first = evalUnary(str, ref p, level);
            if (p == str.Length) {
                // one operand (a bracket's or an argument's text, mostly): nothing to combine
                first.name = str;
                return first;
            }
            // operands and ops are parallel: ops[k] stands between operands[k] and operands[k+1],
            // so the loop leaves one more operand than operators.
            List<MCSymTab> operands = new List<MCSymTab> { first };
            List<char> ops = new List<char>();
            while (p < str.Length) {
                char op = str[p];
                // After an operand only an operator accepted by isBasicOperator may follow; two
                // operands side by side, such as "2 3", are refused here.
                if (!isBasicOperator(op)) {
                    throw new Exception("Unerwartetes Zeichen '" + op + "' in Formel!\r\n" + limitedOnEPSL(str));
                }
                p++;
                // A trailing operator, as in "2+", leaves nothing to read for the next operand.
                if (p >= str.Length) {
                    throw new Exception("nicht vollendeter Ausdruck in Formel! --> [" + limitedOnEPSL(str) + "]");
                }
                ops.Add(op);
                operands.Add(evalUnary(str, ref p, level));
            }
            // '*' and '/' first, then '+' and '-', each left to right
            List<MCSymTab> sums = new List<MCSymTab> { operands[0] };
            List<char> sumOps = new List<char>();
            // Trace "1+2*3-4/2": operands [1,2,3,4,2], ops [+,*,-,/]; '+' appends 2, '*' folds it
            // to 6, '-' appends 4, '/' folds it to 2, leaving sums [1,6,2] and sumOps [+,-].
            for (int k = 0; k < ops.Count; k++) {
                if (ops[k] == '*' || ops[k] == '/') {
                    sums[sums.Count - 1] = binary(sums[sums.Count - 1], ops[k], operands[k + 1], level);
                } else {
                    sums.Add(operands[k + 1]);
                    sumOps.Add(ops[k]);
                }
            }
            // Folding from the left gives "8-3-2" = 3 rather than 8-(3-2) = 7; in the trace above
            // it gives 1+6 = 7, then 7-2 = 5.
            MCSymTab res = sums[0];
            for (int k = 0; k < sumOps.Count; k++) {
                res = binary(res, sumOps[k], sums[k + 1], level);
            }
            // Naming the result after the whole text lets a following index bracket report this
            // text through v.name in evalIndex.
            res.name = str;
            return res;
        }

        private MCSymTab scalarResult(MCScalar s) {
            return new MCSymTab { id = MCSymTab.MCExprId.MCScalar, mcScalar = s };
        }

        private MCSymTab matrixResult(MCMat m) {
            return new MCSymTab { id = MCSymTab.MCExprId.MCMatrix, mcMat = m };
        }

        private static void checkMat(MCMat.MCMatError rc, string what) {
            if (rc != MCMat.MCMatError.NOERROR) {
                throw new Exception("Fehler bei " + what + "!\r\nrc = " + rc.ToString());
            }
        }

        /// <summary>
        /// With two scalars, any operator other than +, - and * is handled as division, as in the
        /// matrix branch below.
        /// </summary>
        private MCSymTab binary(MCSymTab a, char op, MCSymTab b, int level) {
            if (a.isScalar() && b.isScalar()) {
                switch (op) {
                    case '+': return scalarResult(a.mcScalar + b.mcScalar);
                    case '-': return scalarResult(a.mcScalar - b.mcScalar);
                    case '*': return scalarResult(a.mcScalar * b.mcScalar);
                    default: return scalarResult(a.mcScalar / b.mcScalar);
                }
            }
            MCMat r = new MCMat();
            if (a.isMatrix() && b.isMatrix()) {
                switch (op) {
                    case '+':
                        checkMat(MCMat.add(a.mcMat, b.mcMat, r, null, level + 1), "Addition der Matrizen");
                        return matrixResult(r);
                    case '-':
                        checkMat(MCMat.minus(a.mcMat, b.mcMat, r, null, level + 1), "Subtraktion der Matrizen");
                        return matrixResult(r);
                    case '*':
                        // Two operands for which isVector holds and whose row counts are equal
                        // give a scalar through dotProduct instead of a matrix product.
                        if (a.mcMat.isVector() && b.mcMat.isVector() && a.mcMat.rows == b.mcMat.rows) {
                            MCScalar s = new MCScalar();
                            checkMat(MCMat.dotProduct(a.mcMat, b.mcMat, ref s, null, level + 1), "Skalar-Multiplikation (Dot-Product) von Vektoren");
                            return scalarResult(s);
                        }
                        checkMat(MCMat.matProduct(a.mcMat, b.mcMat, r, null, level + 1), "Multiplikation von Matrizen");
                        return matrixResult(r);
                    default:
                        throw new Exception("Division durch eine Matrix ist nicht möglich!");
                }
            }
            // A scalar on the left is combined with a matrix only by '*'; scalar+matrix and
            // scalar/matrix reach the final throw.
            if (a.isScalar() && b.isMatrix() && op == '*') {
                checkMat(MCMat.scalarProduct(b.mcMat, a.mcScalar, r, null, level + 1), "(skalarer) Multiplikation einer Matrix");
                return matrixResult(r);
            }
            if (a.isMatrix() && b.isScalar() && (op == '*' || op == '/')) {
                // Matrix divided by scalar is computed as a product with the reciprocal: A/4
                // becomes A*0.25.
                MCScalar f = op == '*' ? b.mcScalar : new MCScalar(1.0) / b.mcScalar;
                checkMat(MCMat.scalarProduct(a.mcMat, f, r, null, level + 1), "(skalarer) Multiplikation einer Matrix");
                return matrixResult(r);
            }
            // Every remaining pairing of kinds and operator ends here, for example matrix+scalar
            // or scalar-matrix.
            throw new Exception("Die Operation '" + op + "' ist mit diesen Operanden (" + (a.isMatrix() ? "Matrix" : "Skalar") + ", "
                + (b.isMatrix() ? "Matrix" : "Skalar") + ") nicht möglich!");
        }

        /// <summary>
        /// Signs, then one operand with its index brackets.
        /// </summary>
        private MCSymTab evalUnary(string str, ref int p, int level) {
            // Signs fold into one flag: "--x" and "-+-x" are positive, "-x" and "+-x" negative.
            bool negative = false;
            while (p < str.Length && (str[p] == '+' || str[p] == '-')) {
                if (str[p] == '-') {
                    negative = !negative;
                }
                p++;
            }
            // A text made only of signs, such as "-", has no operand left to read.
            if (p >= str.Length) {
                throw new Exception("nicht vollendeter Ausdruck in Formel! --> [" + limitedOnEPSL(str) + "]");
            }
            MCSymTab v = evalOperand(str, ref p, level);
            // Index brackets bind tighter than the sign, so "-A[1,2]" negates only the selected
            // element; a second bracket after an element fails in evalIndex because the value is
            // then a scalar.
            while (p < str.Length && str[p] == '[') {
                v = evalIndex(v, str, ref p, level);
            }
            if (negative) {
                if (v.isScalar()) {
                    v = scalarResult(-v.mcScalar);
                } else {
                    MCMat r = new MCMat();
                    // A matrix is negated as its scalar product with -1, through the same checkMat
                    // error path as the other matrix operations.
                    checkMat(MCMat.scalarProduct(v.mcMat, new MCScalar(-1.0), r, null, level + 1), "Negation einer Matrix");
                    v = matrixResult(r);
                }
            }
            return v;
        }

        private MCSymTab evalIndex(MCSymTab v, string str, ref int p, int level) {
            // rest starts at the opening '[' that evalUnary has found.
            string rest = str.Substring(p);
            if (!v.isMatrix()) {
                throw new Exception("Eckige Klammer nach einem Skalar ist nicht möglich!\r\n" + limitedOnEPSL(str));
            }
            string inner = getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, v.name ?? string.Empty, rest, out string arg1, out int bracketType, out string arg2);
            // p moves past the returned inner text plus the two brackets around it.
            p += inner.Length + 2;
            int i, j;
            // bracketType 0 means a single index; it is allowed only for a matrix for which
            // isVector holds and is read as [i,1], or as [1,i] when there is one row: a 1x3 row
            // vector v[2] becomes [1,2].
            if (bracketType == 0) {
                if (!v.mcMat.isVector()) {
                    throw new Exception("Eine Matrix braucht zwei Indizes [i,j]!\r\n" + limitedOnEPSL(str));
                }
                i = getIndex(arg1, level);
                j = 1;
                if (v.mcMat.rows == 1) {
                    j = i;
                    i = 1;
                }
            } else {
                i = getIndex(arg1, level);
                j = getIndex(arg2, level);
            }
            // Indices are 1-based and checked against rows and columns; the storage in m is
            // 0-based, hence the -1 in the next line.
            if (i < 1 || i > v.mcMat.rows || j < 1 || j > v.mcMat.columns) {
                throw new Exception("Das Element [" + i + " , " + j + "] existiert nicht! (out of Range!)\r\n" + limitedOnEPSL(str));
            }
            return scalarResult(v.mcMat.m[i - 1, j - 1].getCopy());
        }

        private int getIndex(string arg, int level) {
            MCSymTab idx = eval(arg, level + 1);
            if (!idx.isRealScalar()) {
                throw new Exception("Der Index [" + arg + "] ist keine reelle Zahl!");
            }
            // The cast truncates toward zero: 2.7 becomes 2 and -0.5 becomes 0, which the range
            // check in evalIndex then refuses.
            return (int)idx.mcScalar.d_value;
        }

        private MCSymTab evalOperand(string str, ref int p, int level) {
            // A bracket is evaluated as an expression of its own one level deeper;
            // findClosingBracket gives the position of the matching ')' or a negative value.
            if (str[p] == '(') {
                int c = findClosingBracket(str, p);
                if (c < 0) {
                    throw new Exception("Fehlende schließende Klammer in Formel!\r\n" + limitedOnEPSL(str));
                }
                MCSymTab inner = eval(str.Substring(p + 1, c - p - 1), level + 1);
                p = c + 1;
                return inner;
            }
            // The match is taken at position p; when nothing matches there, the character at p is
            // reported.
            Match m = rxSymbolOrNumberAtStart.Match(str, p);
            if (!m.Success) {
                throw new Exception("Unerwartetes Zeichen '" + str[p] + "' in Formel!\r\n" + limitedOnEPSL(str));
            }
            // symLook resolves the matched text; a null result means the symbol is unknown.
            MCSymTab sym = symLook(m.Value);
            if (sym == null) {
                throw new Exception("Unbekanntes Symbol!:   " + m.Value);
            }
            // p advances only after the lookup has succeeded, so it still points at the symbol
            // when one of the errors below is thrown.
            p += m.Length;
            switch (sym.id) {
                case MCSymTab.MCExprId.MCScalar:
                    if (sym.mcScalar.isDraft()) {
                        throw new Exception("Der Skalar [" + m.Value + "] ist ein Entwurf und hat keinen Wert!");
                    }
                    return new MCSymTab(m.Value) { id = MCSymTab.MCExprId.MCScalar, mcScalar = sym.mcScalar.getCopy() };
                case MCSymTab.MCExprId.MCMatrix: {
                    MCMat mat = sym.mcMat.getCopy();
                    if (mat.getMatrixType() == MCMat.MCMatValueType.DRAFT) {
                        throw new Exception("Die Matrix [" + m.Value + "] ist ein Entwurf und hat keine Werte!");
                    }
                    // Elements of the copy that hasSymbolicElements reports are evaluated one
                    // level deeper before the matrix is used; a non-zero result from evalMat is a
                    // failure.
                    if (mat.hasSymbolicElements() && MCMatSymbolic.evalMat(this, mat, level + 1) != 0) {
                        throw new Exception("Ein Wert oder mehrere Werte der Matrix [" + m.Value + "] können nicht berechnet werden!");
                    }
                    return new MCSymTab(m.Value) { id = MCSymTab.MCExprId.MCMatrix, mcMat = mat };
                }
                case MCSymTab.MCExprId.MCFctUser:
                    if (sym.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT) {
                        throw new Exception("Die Funktion [" + m.Value + "] ist abstrakt und kann nicht numerisch berechnet werden!");
                    }
                    // A user function is replaced by its own text, evaluated one level deeper; no
                    // argument list is read here, and evalUnary may still apply index brackets to
                    // the result.
                    return eval(prepareForProcessing(sym.mcFct.fctStr), level + 1);
                case MCSymTab.MCExprId.MCFct1:
                case MCSymTab.MCExprId.MCFct2:
                case MCSymTab.MCExprId.MCFct3:
                    // Built-ins read their argument list from p onward and advance p past it.
                    return evalFunction(sym, str, ref p, level);
                default:
                    throw new Exception("unbekannter Fall aufgetreten (id=[" + sym.id.ToString() + "])!\r\n" + limitedOnEPSL(str));
            }
        }

        private MCSymTab evalFunction(MCSymTab fct, string str, ref int p, int level) {
            // The argument count follows from the id: MCFct1 gives 1, MCFct2 gives 2 and every
            // other id gives 3.
            int count = fct.id == MCSymTab.MCExprId.MCFct1 ? 1 : fct.id == MCSymTab.MCExprId.MCFct2 ? 2 : 3;
            string inner = getFctArgs(fct, str.Substring(p), count, out List<string> args);
            p += inner.Length + 2;
            switch (fct.mcTrigFunction) {
                case MCSymTab.MCTrigFct.MCInt:
                case MCSymTab.MCTrigFct.MCSum:
                case MCSymTab.MCTrigFct.MCProduct: {
                    // Int, Sum and Product need their bounds bracket directly after the argument
                    // list, as in Sum(f,k)[1,10]; without one only the symbolic path can compute
                    // them.
                    if (p >= str.Length || str[p] != '[') {
                        throw new Exception(fct.mcTrigFunction == MCSymTab.MCTrigFct.MCInt
                            ? "Ein unbestimmtes Integral [" + limitedOnEPSL(fct.name + "(" + inner + ")") + "] kann nur symbolisch berechnet werden! Für eine numerische Berechnung fehlen die Grenzen [a,b]."
                            : "Für die Berechnung von [" + limitedOnEPSL(fct.name + "(" + inner + ")") + "] fehlt die Angabe der Grenzen [a,b]!");
                    }
                    string borders = getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, fct.name, str.Substring(p), out string lo, out int _, out string hi);
                    p += borders.Length + 2;
                    // Both bounds must evaluate to real scalars; an infinite upper bound is passed
                    // on to sumOrProduct as it is.
                    double a = getRealArg(lo, fct.name, "untere Grenze", level);
                    double b = getRealArg(hi, fct.name, "obere Grenze", level);
                    if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCInt) {
                        return scalarResult(integrateNumeric(args[0], args[1], a, b, level));
                    }
                    // Sum and Product share one loop; the flag chooses product or sum.
                    return scalarResult(sumOrProduct(args[0], args[1], a, b, fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct, level));
                }
                case MCSymTab.MCTrigFct.MCDiff:
                    return scalarResult(differentiate(args[0], args[1], 1, level));
                case MCSymTab.MCTrigFct.MCDiffN: {
                    // The order must pass MCScalar.isGanzZahl and be at least 0; order 0 returns
                    // the value of f itself.
                    double n = getRealArg(args[2], fct.name, "Ordnung n", level);
                    if (!MCScalar.isGanzZahl(n) || n < 0) {
                        throw new Exception("Die Ordnung n=[" + args[2] + "] in " + fct.name + "() muss eine ganze Zahl >= 0 sein!");
                    }
                    return scalarResult(differentiate(args[0], args[1], (int)n, level));
                }
                case MCSymTab.MCTrigFct.MCDiff2:
                    return scalarResult(differentiate2(args[0], args[1], args[2], level));
            }
            // All other built-ins evaluate their first argument, and two-argument handlers also
            // get the second, each one level deeper.
            MCSymTab x = eval(args[0], level + 1);
            if (fct.id == MCSymTab.MCExprId.MCFct1) {
                return evalFunction1(fct, x, level);
            }
            return evalFunction2(fct, x, eval(args[1], level + 1), level);
        }

        private double getRealArg(string arg, string fctName, string what, int level) {
            MCSymTab r = eval(arg, level + 1);
            if (!r.isRealScalar()) {
                throw new Exception("Parameter von " + fctName + "() vom falschen Typ! - " + what + " [" + arg + "] kein Skalar oder nicht reell!");
            }
            return r.mcScalar.d_value;
        }

        private MCSymTab evalFunction1(MCSymTab fct, MCSymTab arg, int level) {
            MCOptions mcOpt = MCOptions.getMainOptionElement();
            // Value returns its argument unchanged, whether scalar or matrix.
            if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCValue) {
                return arg;
            }
            if (arg.isScalar()) {
                MCScalar s = arg.mcScalar;
                switch (fct.mcTrigFunction) {
                    case MCSymTab.MCTrigFct.MCabs: return scalarResult(new MCScalar(MCScalar.abs(s)));
                    case MCSymTab.MCTrigFct.MCarg: return scalarResult(new MCScalar(MCScalar.arg(s)));
                    case MCSymTab.MCTrigFct.MCRe: return scalarResult(new MCScalar(MCScalar.Re(s)));
                    case MCSymTab.MCTrigFct.MCIm: return scalarResult(new MCScalar(MCScalar.Im(s)));
                    case MCSymTab.MCTrigFct.MCconj: return scalarResult(MCScalar.conjugate(s));
                    case MCSymTab.MCTrigFct.MCUnitE: {
                        // The size must be real and at least 1 and is truncated: E(2.5) gives a
                        // 2x2 unit matrix.
                        if (!s.isReal() || s.d_value < 1) {
                            throw new Exception("Die Größe der Einheitsmatrix E() muss eine reelle Zahl >= 1 sein!");
                        }
                        MCMat e = new MCMat("E", (int)s.d_value, (int)s.d_value, false);
                        MCMat.unitFill(e);
                        return matrixResult(e);
                    }
                }
                if (s.isReal()) {
                    if (fct.func1_ptr == null) {
                        throw new Exception("Die Funktion " + fct.name + "() ist für einen Skalar nicht definiert!");
                    }
                    double r = fct.func1_ptr(s.d_value);
                    // When the real version gives NaN for a real input that is not NaN itself, the
                    // complex version is used instead, so an input outside the real domain can
                    // still yield a complex result.
                    if (double.IsNaN(r) && !double.IsNaN(s.d_value) && fct.funcC1_ptr != null) {
                        return scalarResult(new MCScalar(fct.funcC1_ptr(new Complex(s.d_value, 0.0))));
                    }
                    return scalarResult(new MCScalar(r));
                }
                // A complex input can only be handled by the complex version.
                if (fct.funcC1_ptr == null) {
                    throw new Exception("Die Funktion " + fct.name + "() ist für komplexe Zahlen nicht definiert!");
                }
                return scalarResult(new MCScalar(fct.funcC1_ptr(s.z_value)));
            }
            // Matrix functions take algorithm and tolerances from the options read at the start of
            // the method, and report failures through checkMat.
            MCMat a = arg.mcMat, r2 = new MCMat();
            MCScalar res = new MCScalar();
            switch (fct.mcTrigFunction) {
                case MCSymTab.MCTrigFct.MCInv:
                    checkMat(MCMat.inverse(a, r2, mcOpt.algInverse, mcOpt.toleranceForInverseCalculation, this, level + 1), "Berechnung der Inversen");
                    return matrixResult(r2);
                case MCSymTab.MCTrigFct.MCPseudoInv:
                    checkMat(MCMat.pseudoInverse(a, r2, mcOpt.algInverse, mcOpt.toleranceForInverseCalculation, this, level + 1), "Berechnung der Pseudoinversen");
                    return matrixResult(r2);
                case MCSymTab.MCTrigFct.MCLeftInv:
                    checkMat(MCMat.leftInverse(a, r2, mcOpt.algInverse, mcOpt.toleranceForInverseCalculation, this, level + 1), "Berechnung der Linksinversen");
                    return matrixResult(r2);
                case MCSymTab.MCTrigFct.MCDet:
                    checkMat(MCMat.determinant(a, ref res, MCMat.MCMatDetAlg.DET_TYPE_AUTO, mcOpt.toleranceForDeterminant, null, level + 1), "Berechnung der Determinante");
                    return scalarResult(res);
                case MCSymTab.MCTrigFct.MCTp:
                    checkMat(MCMat.transpose(a, r2), "Transponierung");
                    return matrixResult(r2);
                case MCSymTab.MCTrigFct.MCTrace:
                    checkMat(MCMat.spur(a, ref res, null, level + 1), "Berechnung der Spur");
                    return scalarResult(res);
                case MCSymTab.MCTrigFct.MCRank: {
                    checkMat(MCMat.rankOfMat(a, mcOpt.toleranceForRank, out int rank), "Berechnung des Rangs");
                    return scalarResult(new MCScalar(rank));
                }
                case MCSymTab.MCTrigFct.MCLen:
                    checkMat(MCMat.length3D(a, ref res, null, level + 1), "Berechnung der Länge");
                    return scalarResult(res);
                case MCSymTab.MCTrigFct.MCConj:
                    checkMat(MCMat.conjugate(a, r2), "Konjugation");
                    return matrixResult(r2);
            }
            // Functions with no matrix case, such as abs or the real functions, end here for a
            // matrix argument.
            throw new Exception("Die Funktion " + fct.name + "() ist für eine Matrix nicht definiert!");
        }

        private MCSymTab evalFunction2(MCSymTab fct, MCSymTab a, MCSymTab b, int level) {
            MCOptions mcOpt = MCOptions.getMainOptionElement();
            // Only the cross product and the right inverse accept two matrices; any other pair of
            // matrices falls through to the type error below.
            if (a.isMatrix() && b.isMatrix()) {
                MCMat r = new MCMat();
                if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCcross) {
                    checkMat(MCMat.crossProduct3D(a.mcMat, b.mcMat, r, null, level + 1), "Berechnung des Kreuzprodukts");
                    return matrixResult(r);
                }
                if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCRightInv) {
                    checkMat(MCMat.rightInverse(a.mcMat, b.mcMat, r, mcOpt.algInverse, mcOpt.toleranceForInverseCalculation, this, level + 1), "Berechnung der Rechtsinversen");
                    return matrixResult(r);
                }
            }
            if (!a.isScalar() || !b.isScalar()) {
                throw new Exception("Funktionsparameter in " + fct.name + "(,) vom falschen Typ!");
            }
            MCScalar x = a.mcScalar, y = b.mcScalar;
            // pow goes straight to MCScalar.pow for any pair of scalars, real or complex.
            if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCpow) {
                return scalarResult(MCScalar.pow(x, y));
            }
            // For Bessel functions the order n must be real while the argument may be complex; the
            // default branch computes Kn.
            if (fct.isBesselFunction()) {
                if (!x.isReal()) {
                    throw new Exception("Die Bessel-Funktion " + fct.name + "(,) ist mit einem nicht-reellen n nicht berechenbar!");
                }
                Complex z = y.getComplex();
                switch (fct.mcTrigFunction) {
                    case MCSymTab.MCTrigFct.MCBesselJn: return scalarResult(new MCScalar(mcBesselJn(x.d_value, z)));
                    case MCSymTab.MCTrigFct.MCBesselIn: return scalarResult(new MCScalar(mcBesselIn(x.d_value, z)));
                    case MCSymTab.MCTrigFct.MCBesselNn: return scalarResult(new MCScalar(mcBesselNn(x.d_value, z)));
                    default: return scalarResult(new MCScalar(mcBesselKn(x.d_value, z)));
                }
            }
            // A real pair goes through the real version first; a NaN result falls through to the
            // complex version only when one exists, otherwise the NaN is returned.
            if (x.isReal() && y.isReal() && fct.func2_ptr != null) {
                double r = fct.func2_ptr(x.d_value, y.d_value);
                if (!(double.IsNaN(r) && fct.funcC2_ptr != null)) {
                    return scalarResult(new MCScalar(r));
                }
            }
            // Reached with a complex argument, or when no real version exists, and only a complex
            // version can answer.
            if (fct.funcC2_ptr == null) {
                throw new Exception("Die Berechnung der Funktion [" + fct.name + "(,)] ist mit diesen Argumenten nicht möglich!");
            }
            return scalarResult(new MCScalar(fct.funcC2_ptr(x.getComplex(), y.getComplex())));
        }

        // ------------------------------ variables of Diff, Int, Sum, Product ------------------------------

        /// <summary>
        /// Runs action with a real intermediate scalar standing for the symbol var; the table gets
        /// its entry back afterwards. An unknown var is added for the time of the call.
        /// </summary>
        protected T withVariable<T>(string var, Func<MCScalar, T> action) {
            // An existing entry must be a scalar; an unknown name must at least pass
            // isValidSymbolSyntax before it is added.
            MCSymTab entry = findSymbol(var);
            if (entry != null && !entry.isScalar()) {
                throw new Exception("Die Variable [" + var + "] ist kein Skalar!");
            }
            if (entry == null && !isValidSymbolSyntax(var)) {
                throw new Exception("Die Variable [" + var + "] ist kein gültiger Name!");
            }
            MCScalar tmp = new MCScalar(var, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            if (entry != null) {
                // tmp starts with the current value of the existing scalar, which is why the
                // derivatives read their point x0 from it.
                tmp.getNumericValueFrom(entry.mcScalar);
                MCScalar org = entry.mcScalar;
                // The entry's scalar is swapped for tmp, and finally restores the original even
                // when action throws or the task is cancelled.
                entry.mcScalar = tmp;
                try {
                    return action(tmp);
                } finally {
                    entry.mcScalar = org;
                }
            }
            MCSymTab added = new MCSymTab(var) { id = MCSymTab.MCExprId.MCScalar, mcScalar = tmp };
            // The temporary entry is inserted at index 0 and removed in finally, so the list is as
            // before once the call ends.
            mcSymTabList.Insert(0, added);
            try {
                return action(tmp);
            } finally {
                mcSymTabList.Remove(added);
            }
        }

        protected Complex evalComplexAt(string f, MCScalar v, double x, int level) {
            // v is the scalar that withVariable placed in the table, so setting it changes what
            // the variable reads as when f is evaluated next.
            v.setValue(x);
            MCSymTab r = eval(f, level + 1);
            if (!r.isScalar()) {
                throw new Exception("Der Ausdruck [" + limitedOnEPSL(f) + "] liefert keinen Skalar!");
            }
            return r.mcScalar.getComplex();
        }

        /// <summary>
        /// Sum or product over k = k0, k0+1, ... n. An infinite n stops after the steps the options
        /// allow for it; a finite range longer than the limit of the options is refused.
        /// </summary>
        private MCScalar sumOrProduct(string f, string var, double k0, double n, bool product, int level) {
            MCOptions opt = MCOptions.getMainOptionElement();
            int maxIfInfinity = product ? opt.productNumericMaxStepsIfInfinity : opt.sumNumericMaxStepsIfInfinity;
            int maxIfLimited = product ? opt.productNumericMaxStepsIfLimited : opt.sumNumericMaxStepsIfLimited;
            // A finite range has n-k0+1 terms: k0=1 and n=10 give 10, which must not exceed the
            // limit for limited ranges.
            if (!double.IsInfinity(n) && n - k0 + 1 > maxIfLimited) {
                throw new Exception("Zu viele Schritte (" + (n - k0 + 1) + " > " + maxIfLimited + ") bei der Berechnung von " + (product ? "Produkt" : "Summe")
                    + "! Die Grenze kann unter \"Datei\"->\"Einstellungen\" geändert werden.");
            }
            if (double.IsInfinity(n)) {
                // An infinite upper bound is cut so that exactly the allowed number of terms is
                // taken: k0=1 and a limit of 1000 give n=1000.
                n = k0 + maxIfInfinity - 1;
            }
            return withVariable(var, v => {
                // The start value is 1 for a product and 0 for a sum, which is also the result
                // when k0 > n leaves the loop empty.
                Complex acc = product ? Complex.One : Complex.Zero;
                // (each step's eval asks for a cancellation)
                for (double k = k0; k <= n; k += 1.0) {
                    Complex t = evalComplexAt(f, v, k, level);
                    acc = product ? acc * t : acc + t;
                }
                return new MCScalar(acc);
            });
        }

        /// <summary>
        /// Int(f,x)[a,b] by the numeric method and accuracy of the options.
        /// </summary>
        private MCScalar integrateNumeric(string f, string var, double a, double b, int level) {
            MCOptions opt = MCOptions.getMainOptionElement();
            return withVariable(var, v => {
                // The real part is integrated as a real function of x by the method the options
                // choose.
                Func<double, double> re = x => evalComplexAt(f, v, x, level).Real;
                double im0 = evalComplexAt(f, v, 0.5 * (a + b), level).Imaginary;
                double r = MCIntegration.integrateNumeric(re, a, b, opt);
                // The imaginary part is probed at the midpoint and at both bounds; only when all
                // three are zero is the result real, otherwise a second integration over the
                // imaginary part gives the complex value.
                if (im0 == 0.0 && evalComplexAt(f, v, a, level).Imaginary == 0.0 && evalComplexAt(f, v, b, level).Imaginary == 0.0) {
                    return new MCScalar(r);
                }
                double i = MCIntegration.integrateNumeric(x => evalComplexAt(f, v, x, level).Imaginary, a, b, opt);
                return new MCScalar(new Complex(r, i));
            });
        }

        private MCScalar differentiate(string f, string var, int n, int level) {
            // Order 0 needs no variable and just returns the value of f, which must be a scalar.
            if (n == 0) {
                MCSymTab r = eval(f, level + 1);
                if (!r.isScalar()) {
                    throw new Exception("Der Ausdruck [" + limitedOnEPSL(f) + "] liefert keinen Skalar!");
                }
                return r.mcScalar;
            }
            // The variable must already exist because its current value is the point where the
            // derivative is taken.
            checkDiffVariable(var);
            // A symbolic derivative is tried first; a null result falls back to the numeric
            // difference below.
            MCScalar sym = symbolicDerivativeValue(f, d => d.deriveN(f, var, n, true, true), level);
            if (sym != null) {
                return sym;
            }
            return withVariable(var, v => {
                double x0 = v.d_value;
                return new MCScalar(MCDerivative.numericDerivative(x => evalComplexAt(f, v, x, level), x0, n, MCOptions.getMainOptionElement()));
            });
        }

        private MCScalar differentiate2(string f, string var1, string var2, int level) {
            // Equal variables, compared ordinally, make this the ordinary second derivative.
            if (string.CompareOrdinal(var1, var2) == 0) {
                return differentiate(f, var1, 2, level);
            }
            checkDiffVariable(var1);
            checkDiffVariable(var2);
            MCScalar sym = symbolicDerivativeValue(f, d => d.deriveTwice(f, var1, var2, true, true), level);
            if (sym != null) {
                return sym;
            }
            // Both variables are bound at once; g moves the first variable to x and evaluates f
            // with the second variable set to y.
            return withVariable(var1, v1 => withVariable(var2, v2 => {
                double x0 = v1.d_value, y0 = v2.d_value;
                MCOptions o = MCOptions.getMainOptionElement();
                Func<double, double, Complex> g = (x, y) => {
                    v1.setValue(x);
                    return evalComplexAt(f, v2, y, level);
                };
                // Each direction gets its own step width from the options, based on its own point.
                return new MCScalar(MCDerivative.mixedDerivative(g, x0, y0, MCDerivative.stepWidth(x0, 2, o), MCDerivative.stepWidth(y0, 2, o)));
            }));
        }

        /// <summary>
        /// The variable of Diff, Diff2 and DiffN is the point where the derivative is taken: an
        /// unknown one is reported like any other unknown symbol.
        /// </summary>
        private void checkDiffVariable(string var) {
            if (findSymbol(var) == null) {
                throw new Exception("Unbekanntes Symbol!:   " + var);
            }
        }

        /// <summary>
        /// With ALLWAYS_SYMBOLIC the value of the symbolic derivative of f; null where it cannot
        /// be formed or computed, so that the numeric difference is taken.
        /// </summary>
        private MCScalar symbolicDerivativeValue(string f, Func<MCExpressionDerivative, MCExpressionDerivative.MCDerResult> derive, int level) {
            // The symbolic path is taken only when the option is ALLWAYS_SYMBOLIC and
            // containsMatrix finds no matrix in f.
            if (MCOptions.getMainOptionElement().numericDiff_applyNumericIn_eval != MCOptions.MCNumericDecision.ALLWAYS_SYMBOLIC || containsMatrix(f)) {
                return null;
            }
            try {
                MCExpressionDerivative.MCDerResult r = derive(new MCExpressionDerivative(this));
                // Only a string result is evaluated, and only a scalar value is returned; anything
                // else yields null.
                if (r.isString()) {
                    MCSymTab v = eval(prepareForProcessing(r.str), level + 1);
                    if (v.isScalar()) {
                        return v.mcScalar;
                    }
                }
            } catch (Exception exc) {
                // Any failure while deriving or evaluating leads to the numeric fallback, except
                // cancellation, which is rethrown so that the computation stops.
                if (MCTask.isOperationCanceledException(exc)) {
                    throw;
                }
            }
            return null;
        }

        /// <summary>
        /// True if the text, through the definitions it uses, reaches the symbol name again.
        /// </summary>
        public bool checkForEndlessLoop(string expr, string name) {
            // reachesSymbol does the whole check; expr is the text to follow and name the symbol
            // to look for.
            return reachesSymbol(expr, name);
        }

        /// <summary>
        /// True if the text holds something only the symbolic path can compute: an integral,
        /// sum or product without bounds, or an abstract function.
        /// </summary>
        public bool containsExclusiveFunctions(string str) {
            if (string.IsNullOrEmpty(str)) {
                return false;
            }
            // Every symbol or number match is checked; a match that findSymbol does not know is
            // skipped.
            foreach (Match m in rxSymbolOrNumber.Matches(str)) {
                MCSymTab s = findSymbol(m.Value);
                if (s == null) {
                    continue;
                }
                if (s.id == MCSymTab.MCExprId.MCFctUser && s.mcFct != null && s.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT) {
                    return true;
                }
                if (s.mcTrigFunction == MCSymTab.MCTrigFct.MCInt || s.mcTrigFunction == MCSymTab.MCTrigFct.MCSum || s.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct) {
                    // Int, Sum or Product counts when it is followed by '(' and the matching ')'
                    // is missing or not directly followed by '[': "Int(x,x)" gives true,
                    // "Int(x,x)[0,1]" does not; a name not followed by '(' is not counted.
                    int p = m.Index + m.Length;
                    if (p < str.Length && str[p] == '(') {
                        int c = findClosingBracket(str, p);
                        if (c < 0 || c + 1 >= str.Length || str[c + 1] != '[') {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
