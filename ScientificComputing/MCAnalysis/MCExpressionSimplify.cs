/*
 * Simplifies expression text into an MCSymTab that carries both a computed value (scalar or
 * matrix) and a simplified text, using the symbol table held by the base class. simplify reads one
 * leading operand (a symbol, number, function call, signed part or bracketed part), choosing its
 * branch by the kind of the symbol table entry, then applies any index brackets, then splits the
 * rest into operator-prefixed partial expressions that it simplifies recursively. Those operands
 * are folded in two passes, first '*' and '/', then '+' and '-', so products bind tighter than
 * sums. The text helpers multiplyBraces, divideBraces, negative, minusBraces and addBraces rebuild
 * the simplified text for non-fixed scalars and call simplify back on each piece. Derivative and
 * integral branches swap entries of the shared symbol table for intermediate scalars and put them
 * back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text.RegularExpressions;

namespace MCAnalysis {
    /// <summary>
    /// Simplifies expression text into a value and a simplified text, covering scalars, matrices
    /// and vectors, built-in and user functions, derivatives, integrals, sums and products.
    /// </summary>
    public class MCExpressionSimplify : MCExpression {

        /// <summary>
        /// simplify throws once level reaches this value. Nested calls in simplify pass level + 1.
        /// The operand re-parsing in divideBraces, multiplyBraces and negative passes the caller's
        /// level unchanged, so it adds nothing to this count.
        /// </summary>
        protected const int Const_MaxRecursiveCallsOfSimplify = 50;
        /// <summary>
        /// divideBraces expands term by term only if the numerator has more symbol or number
        /// matches than the denominator, and the denominator has at most this many. Example:
        /// (a+b+c)/d has 3 against 1 and is expanded; a/(b+c) has 1 against 2 and goes to
        /// divideBraces_formerVersion.
        /// </summary>
        private const int Const_MaxDenThresholdForNewDivideBraces = 5;


        /// <summary>
        /// Each constructor only forwards its arguments to the matching MCExpression base
        /// constructor.
        /// </summary>
        public MCExpressionSimplify() : base() {
        }

        /// <summary>
        /// Used in the Diff2 and DiffN branches as new MCExpressionSimplify(this) to simplify with
        /// a plain instance built from the current one.
        /// </summary>
        public MCExpressionSimplify(MCExpression mcExpr) : base(mcExpr) {
        }

        public MCExpressionSimplify(List<MCSymTab> list) : base(list) {
        }

        /// <summary>
        /// Takes scalar, matrix and function lists and hands them on to the base constructor
        /// unchanged.
        /// </summary>
        public MCExpressionSimplify(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL) : 
                base(pOSL, pOML, pOFL) {
        }



        /// <summary>
        /// The function text is prepared by prepareForProcessing before it is simplified.
        /// </summary>
        public MCSymTab simplify(MCFct mcFct, int level = 0) {
            // The string overload receives the prepared text at the same level, so converting the
            // function adds no recursion depth; callers that nest it, as the user-function branch
            // does, pass level + 1 themselves.
            return simplify(MCExpression.prepareForProcessing(mcFct.fctStr), level);
        }

        /// <summary>
        /// Parses str from the left. It reads one operand (symbol, number, function call, signed or
        /// bracketed part), then optional index brackets, then the remaining operands joined by
        /// operators. It returns the kind, value and simplified text. It throws on a null or empty
        /// string, an unknown symbol, too deep recursion, or cancellation.
        /// </summary>
        public virtual MCSymTab simplify(string str, int level = 0) {
            // res starts empty. Each branch below fills in id, name and simplified_Str, and a res
            // still at NO_ID after the first-operand step makes the method throw.
            MCSymTab res = new MCSymTab();
            // The main options supply the inverse algorithm and tolerances, the rank and
            // determinant tolerances, the integration numerics and the tolerance step applied to
            // finished results.
            MCOptions mcOpt = MCOptions.getMainOptionElement();

            // Checked on every recursion step, so long nested simplifications can be stopped.
            MCTask.throwIfCancellationRequested();
            // Example: a call at level 49 proceeds, and every nested simplify it makes at level 50
            // throws at once, so a chain of 50 nested calls starting at level 0 is the deepest
            // allowed.
            if (level >= Const_MaxRecursiveCallsOfSimplify) {
                throw new Exception("Maximale Rekursionstiefe wurde erreicht! - Abbruch der Berechnung!");
            }
            // This also guards the str[0] reads in the operator branch, which would fail on an
            // empty string.
            if (str == null || str.Length == 0) {
                throw new Exception("Symbolik soll auf leeren oder null-String str=[" + limitedOnEPSL(str) + "] angewendet werden!");
            }

            // The match value serves both as the lookup key and as the consumed text, and m.Index
            // + m.Length is where a function's argument text starts.
            Match m = rxSymbolOrNumberAtStart.Match(str);
            // Only a match at position 0 counts. Otherwise the string begins with an operator or a
            // bracket and goes to the else branch.
            if (m.Success && m.Index == 0) {       // first char is not a basic operator
                // A null lookup result falls to the else at the end of this block and throws the
                // unknown-symbol exception with the matched text.
                MCSymTab tmp = symLook(m.Value);
                if (tmp != null) {
                    // The entry's id chooses the branch: scalar, function of one, two or three
                    // arguments, matrix or user function. Any other id throws in the default case.
                    switch (tmp.id) {
                        case MCSymTab.MCExprId.MCScalar:
                            res.id = MCSymTab.MCExprId.MCScalar;
                            // substituteFlag is set below on what getCopy returns, not on
                            // tmp.mcScalar.
                            res.mcScalar = tmp.mcScalar.getCopy();
                            // name is the matched text alone, so parsing of further operators or
                            // index brackets starts right after the symbol.
                            res.name = m.Value;
                            res.simplified_Str = m.Value;
                            // A fixed value is written as its readable number; anything else keeps
                            // the symbol name as its text.
                            if (res.mcScalar.isFixValue()) {
                                res.mcScalar.substituteFlag = true;
                                res.simplified_Str = tmp.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            }
                            break;
                        case MCSymTab.MCExprId.MCFct1:
                            // The argument is taken from the text after the function name. strArg
                            // rebuilds the consumed call text as name(strArg), and secondStr is
                            // the text that is evaluated or simplified below.
                            string strArg = getFirstFctArg(tmp, str.Substring(m.Index + m.Length), out string secondStr);
                            // This function evaluates its argument numerically instead of
                            // simplifying it. A scalar result is written as a readable number.
                            if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCValue) {
                                // eval replaces res wholesale, so the kind and value come from the
                                // evaluator. Only name, the flag and simplified_Str are adjusted
                                // afterwards.
                                res = new MCExpressionEval(this).eval(secondStr, level+1);
                                // name(strArg) is exactly the call text consumed from str, which
                                // lets the tail of simplify continue after the closing bracket.
                                res.name = m.Value + "(" + strArg + ")";
                                if (res.isScalar()) {
                                    // For a user-defined scalar, substituteFlag goes onto what
                                    // getCopy returns rather than the object eval returned.
                                    if (res.mcScalar.isUserDefined()) {
                                        res.mcScalar = res.mcScalar.getCopy();
                                    }
                                    res.mcScalar.substituteFlag = true;
                                    res.simplified_Str = res.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                                } else {
                                    // A matrix or other non-scalar result keeps the argument text
                                    // unchanged as its simplified text.
                                    res.simplified_Str = secondStr;
                                }
                            } else {
                                // s stays empty unless a log argument is split into numerator and
                                // denominator below.
                                string s = string.Empty;
                                // For log functions a fraction argument is split so its numerator
                                // and denominator are simplified separately. Both must be scalars,
                                // and their quotient text replaces the simplified argument's text.
                                if (tmp.isLogFunction()) {
                                    // The plausibility helper classifies the argument text, and
                                    // unifyProductOrFractionTerm reshapes a product or fraction
                                    // term before its type is tested.
                                    MCExpressionPlausibility plClass = new MCExpressionPlausibility(this, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                                    MCExpressionPlausibility.MCPlausibilityTerm plT = plClass.getTermTypeData(secondStr);
                                    plT = plClass.unifyProductOrFractionTerm(plT);
                                    if (plT.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.FRACTION) {
                                        // Numerator and denominator are each simplified one level
                                        // deeper, independently of the full-argument
                                        // simplification that follows.
                                        MCSymTab num = simplify(((MCExpressionPlausibility.MCPlausibilityTermFraction)plT).num, level + 1);
                                        MCSymTab den = simplify(((MCExpressionPlausibility.MCPlausibilityTermFraction)plT).den, level + 1);
                                        if (!num.isScalar()) {
                                            throw new Exception("Fehler bei Auswertung der Skalarfunktion " + m.Value + "(). Der Zähler [" + limitedOnEPSL(((MCExpressionPlausibility.MCPlausibilityTermFraction)plT).num) +
                                                    "] des Arguments ist kein Skalar!");
                                        }
                                        if (!den.isScalar()) {
                                            throw new Exception("Fehler bei Auswertung der Skalarfunktion " + m.Value + "(). Der Nenner [" + limitedOnEPSL(((MCExpressionPlausibility.MCPlausibilityTermFraction)plT).den) +
                                                    "] des Arguments ist kein Skalar!");
                                        }
                                        // The string form of doOperation writes the quotient text
                                        // of the two simplified halves into s.
                                        doOperation(out s, MCExprSymbolicOp.MCOP_DIV, num.simplified_Str, den.simplified_Str);
                                    }
                                }
                                // Example: for a log of a/b the halves a and b are simplified into
                                // s, and the whole a/b is still simplified here to supply the
                                // value.
                                MCSymTab tmp2 = simplify(secondStr, level + 1);
                                // Only the text is replaced. tmp2's value still comes from
                                // simplifying the whole argument. s stays empty when the argument
                                // is no fraction.
                                if (s.Length > 0) {
                                    tmp2.simplified_Str = s;
                                }
                                // res.name must equal the consumed call text so parsing resumes
                                // right after the closing bracket.
                                res.name = m.Value + "(" + strArg + ")";
                                // The simplified text keeps the function name around the
                                // simplified argument. It is replaced by a number further down
                                // when the argument is a fixed value.
                                res.simplified_Str = m.Value + "(" + tmp2.simplified_Str + ")";
                                // Only scalar and matrix arguments are handled. Any other kind
                                // leaves res without an id, so the NO_ID check after the switch
                                // throws.
                                if (tmp2.isScalar()) {
                                    // abs, arg, Im and Re are handled for any scalar before the
                                    // real and complex split.
                                    if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCabs) {
                                        res.id = MCSymTab.MCExprId.MCScalar;
                                        // Each of these four results is a new scalar named after
                                        // the call text and built by the MCScalar helper from the
                                        // whole argument, whether it is real or complex.
                                        res.mcScalar = new MCScalar(m.Value + "(" + strArg + ")", MCScalar.abs(tmp2.mcScalar));
                                    } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCarg) {
                                        res.id = MCSymTab.MCExprId.MCScalar;
                                        res.mcScalar = new MCScalar(m.Value + "(" + strArg + ")", MCScalar.arg(tmp2.mcScalar));
                                    } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCIm) {
                                        res.id = MCSymTab.MCExprId.MCScalar;
                                        res.mcScalar = new MCScalar(m.Value + "(" + strArg + ")", MCScalar.Im(tmp2.mcScalar));
                                    } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCRe) {
                                        res.id = MCSymTab.MCExprId.MCScalar;
                                        res.mcScalar = new MCScalar(m.Value + "(" + strArg + ")", MCScalar.Re(tmp2.mcScalar));
                                    } else if (tmp2.mcScalar.valueType == MCScalar.MCScalarValueType.REAL) {
                                        if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCUnitE) {
                                            res.id = MCSymTab.MCExprId.MCMatrix;
                                            // The size of the unit matrix is the argument
                                            // truncated to int. Example: 3.7 gives a 3x3 matrix.
                                            res.mcMat = new MCMat("E", (int)tmp2.mcScalar.d_value, (int)tmp2.mcScalar.d_value, false);
                                            // unitFill fills the newly created matrix as a unit
                                            // matrix.
                                            MCMat.unitFill(res.mcMat);
                                        } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCconj) {
                                            res.id = MCSymTab.MCExprId.MCScalar;
                                            // For a real argument the result keeps the argument's
                                            // d_value as it is.
                                            res.mcScalar = new MCScalar(m.Value + "(" + strArg + ")", tmp2.mcScalar.d_value);
                                        } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCsqrt && tmp2.mcScalar.d_value < 0) {
                                            res.id = MCSymTab.MCExprId.MCScalar;
                                            // A negative real under sqrt is cast to Complex and
                                            // handed to the complex routine funcC1_ptr instead of
                                            // the real one. Zero and positive values take the
                                            // func1_ptr path below.
                                            res.mcScalar = new MCScalar(m.Value + "(" + strArg + ")", tmp.funcC1_ptr((System.Numerics.Complex)tmp2.mcScalar.d_value));
                                        } else if (tmp.isLogFunction() && tmp2.mcScalar.d_value < 0) {
                                            res.id = MCSymTab.MCExprId.MCScalar;
                                            // Log functions take the same complex route for
                                            // negative reals. Zero is not negative and therefore
                                            // goes to func1_ptr.
                                            res.mcScalar = new MCScalar(m.Value + "(" + strArg + ")", tmp.funcC1_ptr((System.Numerics.Complex)tmp2.mcScalar.d_value));
                                        } else if (tmp.func1_ptr != null) {
                                            res.id = MCSymTab.MCExprId.MCScalar;
                                            // The real routine gets d_value directly. When
                                            // func1_ptr is null, the else branch throws.
                                            res.mcScalar = new MCScalar(m.Value + "(" + strArg + ")", tmp.func1_ptr(tmp2.mcScalar.d_value));
                                        } else
                                            throw new Exception("Fehler bei Auswertung der Skalarfunktion " + m.Value + "() mit reellem Parameter:\r\n" +
                                                limitedOnEPSL(res.name) + "\nrc = [ ERROR_UNKNOWN_METHOD ]");
                                    } else if (tmp.isDiracFunction()) {
                                        // A Dirac function with a non-real argument yields the
                                        // value 0 without calling any routine.
                                        res.id = MCSymTab.MCExprId.MCScalar;
                                        res.mcScalar = new MCScalar(m.Value + "(" + strArg + ")", 0);
                                    } else if (tmp.funcC1_ptr != null) {
                                        res.id = MCSymTab.MCExprId.MCScalar;
                                        // Non-real arguments use the complex value z_value. A
                                        // function without funcC1_ptr throws below.
                                        res.mcScalar = new MCScalar(m.Value + "(" + strArg + ")", tmp.funcC1_ptr(tmp2.mcScalar.z_value));
                                    } else
                                        throw new Exception("Fehler bei Auswertung der Skalarfunktion " + m.Value + "() mit komplexem Parameter:\r\n" +
                                                limitedOnEPSL(res.name) + "\nrc = [ ERROR_UNKNOWN_METHOD ]");
                                    // Written as a number only when the argument was a fixed
                                    // value; otherwise the text stays in the form name(argument).
                                    if (res.isScalar() && tmp2.mcScalar.isFixValue()) {
                                        res.mcScalar.substituteFlag = true;
                                        res.simplified_Str = res.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                                    }
                                } else if (tmp2.isMatrix()) {
                                    // Starts at ERROR_UNKNOWN_METHOD, so a matrix argument to a
                                    // function not listed below throws after the chain.
                                    MCMat.MCMatError rcMat = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                                    // Each matrix function sets the result kind, creates an empty
                                    // result object and lets the MCMat routine fill it and return
                                    // an error code.
                                    if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCInv) {
                                        res.id = MCSymTab.MCExprId.MCMatrix;
                                        res.mcMat = new MCMat();
                                        rcMat = MCMat.inverse(tmp2.mcMat, res.mcMat, mcOpt.algInverse, mcOpt.toleranceForInverseCalculation, this, level + 1);
                                    } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCPseudoInv) {
                                        res.id = MCSymTab.MCExprId.MCMatrix;
                                        res.mcMat = new MCMat();
                                        rcMat = MCMat.pseudoInverse(tmp2.mcMat, res.mcMat, mcOpt.algInverse, mcOpt.toleranceForInverseCalculation, this, level + 1);
                                    } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCLeftInv) {
                                        res.id = MCSymTab.MCExprId.MCMatrix;
                                        res.mcMat = new MCMat();
                                        rcMat = MCMat.leftInverse(tmp2.mcMat, res.mcMat, mcOpt.algInverse, mcOpt.toleranceForInverseCalculation, this, level + 1);
                                    } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCDet) {
                                        res.id = MCSymTab.MCExprId.MCScalar;
                                        res.mcScalar = new MCScalar();
                                        // The determinant uses the symbolic algorithm with the
                                        // determinant tolerance. Its text comes from the scalar's
                                        // string value rather than from a readable number.
                                        rcMat = MCMat.determinant(tmp2.mcMat, ref res.mcScalar, MCMat.MCMatDetAlg.DET_TYPE_SYMBOLIC, mcOpt.toleranceForDeterminant, this, level + 1);
                                        res.simplified_Str = res.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
                                    } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCTp) {
                                        res.id = MCSymTab.MCExprId.MCMatrix;
                                        res.mcMat = new MCMat();
                                        // Transpose and conjugate need neither options nor a
                                        // recursion level.
                                        rcMat = MCMat.transpose(tmp2.mcMat, res.mcMat);
                                    } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCTrace) {
                                        res.id = MCSymTab.MCExprId.MCScalar;
                                        res.mcScalar = new MCScalar();
                                        rcMat = MCMat.spur(tmp2.mcMat, ref res.mcScalar, this, level + 1);
                                        res.simplified_Str = res.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
                                    } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCRank) {
                                        int rank;
                                        res.id = MCSymTab.MCExprId.MCScalar;
                                        // The rank comes back as an int through the out parameter
                                        // and is wrapped in a new scalar.
                                        rcMat = MCMat.rankOfMat(tmp2.mcMat, mcOpt.toleranceForRank, out rank);
                                        res.mcScalar = new MCScalar(rank);
                                        // The rank scalar's text is the call text itself.
                                        res.mcScalar.str_value = res.name;
                                        res.simplified_Str = res.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
                                    } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCLen) {
                                        res.id = MCSymTab.MCExprId.MCScalar;
                                        res.mcScalar = new MCScalar();
                                        // length3D gets this only for REAL matrices; other matrix
                                        // types get null.
                                        rcMat = MCMat.length3D(tmp2.mcMat, ref res.mcScalar, tmp2.mcMat.getMatrixType() == MCMat.MCMatValueType.REAL ? this : null, level + 1);
                                        res.simplified_Str = res.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
                                    } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCConj) {
                                        res.id = MCSymTab.MCExprId.MCMatrix;
                                        res.mcMat = new MCMat();
                                        rcMat = MCMat.conjugate(tmp2.mcMat, res.mcMat);
                                    }

                                    // Any error code ends here with the function name and code in
                                    // the message. That includes the initial ERROR_UNKNOWN_METHOD
                                    // when no branch matched.
                                    if (rcMat != MCMat.MCMatError.NOERROR) {
                                        throw new Exception("Fehler bei Auswertung der Matrixfunktion " + m.Value + "():\r\n" + res.name +
                                                " :\nrc = " + rcMat.ToString());
                                    }
                                }
                            }
                            break;
                        case MCSymTab.MCExprId.MCFct2:
                            // The two argument texts arrive in sarg1 and sarg2, and strArg again
                            // rebuilds the consumed call text.
                            strArg = getFirstAndSecondFctArg(tmp, str.Substring(m.Index + m.Length), out string sarg1, out string sarg2);
                            // Derivative, integral, product, sum and Bessel functions each have a
                            // branch. Every other two-argument function goes to the general branch
                            // at the end.
                            if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff) {
                                // The variable is found by case-sensitive name comparison and must
                                // be a scalar or a user function.
                                MCSymTab schlimpfSTab = mcSymTabList.Find(x => string.Compare(x.name, sarg2) == 0);
                                // The variable name must be present in the symbol table. Otherwise
                                // the method throws before any swap is made.
                                if (schlimpfSTab == null) {
                                    throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                            "Zweiter Parameter [" + sarg2 + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str));
                                }
                                if (schlimpfSTab.isScalar() || schlimpfSTab.id == MCSymTab.MCExprId.MCFctUser) {
                                    // The variable's scalar is swapped for an INTERMEDIATE REAL
                                    // scalar of the same name carrying its numeric value. The
                                    // finally block swaps it back. Any swap made before the try
                                    // must be undone there, so the symbol table gets its entry
                                    // back even when derivation throws.
                                    MCScalar copiedScalar = null;
                                    if (schlimpfSTab.isScalar()) {
                                        copiedScalar = new MCScalar(schlimpfSTab.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                        copiedScalar.getNumericValueFrom(schlimpfSTab.mcScalar);
                                        exchangeScalars(schlimpfSTab.mcScalar, copiedScalar);
                                    }
                                    try {
                                        // The expression is simplified while the swapped-in
                                        // intermediate scalar stands in for the variable.
                                        MCSymTab tmpSimplify = simplify(sarg1, level + 1);
                                        MCExpressionDerivative.MCDerResult schlimpfDer;
                                        if (tmpSimplify.isScalar()) {
                                            // The derivative is taken from the simplified text,
                                            // not from the raw argument.
                                            schlimpfDer = new MCExpressionDerivative(this).derive(tmpSimplify.simplified_Str, schlimpfSTab.name, true, true);
                                        } else if (tmpSimplify.isMatrix()) {
                                            // A matrix result goes to the matrix overload of
                                            // derive with the same variable name and flags.
                                            schlimpfDer = new MCExpressionDerivative(this).derive(tmpSimplify.mcMat, schlimpfSTab.name, true, true);
                                        } else {
                                            // Any other kind gives an empty result, which is
                                            // neither string nor matrix and reaches the exception
                                            // below.
                                            schlimpfDer = new MCExpressionDerivative.MCDerResult();
                                        }

                                        // A string derivative becomes a scalar result whose only
                                        // content is text.
                                        if (schlimpfDer.isString()) {
                                            res.id = MCSymTab.MCExprId.MCScalar;
                                            res.name = m.Value + "(" + strArg + ")";
                                            res.simplified_Str = schlimpfDer.str;
                                            // The derivative text is simplified again and must
                                            // come back as a scalar. The result scalar carries
                                            // only that text, with no numeric value set here.
                                            MCSymTab tmpST = new MCExpressionSimplifyWOAnalysis(this).simplify(res.simplified_Str, level + 1);
                                            if (!tmpST.isScalar())
                                                throw new Exception("Falsches Ergebnis der Funktion " + tmp.name + "(,) mit MCExprSimWOA! - kein Skalar, sondern id=[" + tmpST.id.ToString() + "]!");
                                            res.simplified_Str = tmpST.simplified_Str;
                                            res.mcScalar = new MCScalar();
                                            res.mcScalar.str_value = res.simplified_Str;
                                        } else if (schlimpfDer.isMatrix()) {
                                            res.id = MCSymTab.MCExprId.MCMatrix;
                                            // The derivative matrix becomes the result, and
                                            // simplifyMat simplifies its elements in place through
                                            // a simplifier without analysis.
                                            res.mcMat = schlimpfDer.mcMat;
                                            res.name = m.Value + "(" + strArg + ")";
                                            MCMat.MCMatError rcMat = MCMatSymbolic.simplifyMat(new MCExpressionSimplifyWOAnalysis(this), res.mcMat, level + 1);
                                            if (rcMat != MCMat.MCMatError.NOERROR) {
                                                throw new Exception("Fehler rcMat=[" + rcMat.ToString() + "] bei  Funktion " + tmp.name + "(,) mit MCExprSimWOA!");
                                            }
                                        } else {
                                            throw new Exception("Kein oder falsches Ergebnis der Funktion " + tmp.name + "(,)! - weder Skalar noch Matrix!");
                                        }
                                    }
                                    finally {
                                        // Mirrors the swap made before the try. A user function
                                        // used as the variable was never swapped, so nothing is
                                        // undone for it.
                                        if (schlimpfSTab.isScalar()) {
                                            exchangeScalars(copiedScalar, schlimpfSTab.mcScalar);
                                        }
                                    }
                                } else {
                                    throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + sarg2 + "] nicht als Skalar oder Funktion eingetragen!\r\n" + limitedOnEPSL(str));
                                }
                            } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCInt) {
                                // The lookup follows the same case-sensitive rule as in the
                                // derivative branch.
                                MCSymTab schlimpfSTab = mcSymTabList.Find(x => string.Compare(x.name, sarg2) == 0);
                                if (schlimpfSTab == null) {
                                    throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                            "Zweiter Parameter [" + sarg2 + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str));
                                }
                                // The integration variable must be a scalar or an abstract user
                                // function.
                                if (schlimpfSTab.isScalar() || (schlimpfSTab.id == MCSymTab.MCExprId.MCFctUser && schlimpfSTab.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)) {
                                    // res.name is set before looking for bounds, so its length
                                    // points at the character right after the call.
                                    res.name = m.Value + "(" + strArg + ")";
                                    MCIntegrationParameters schlimpfInt = new MCIntegrationParameters();
                                    // A '[' right after the call text marks a definite integral.
                                    // The bounds are evaluated numerically and must be real
                                    // scalars. The bracket text is appended to res.name so parsing
                                    // resumes after it. Without brackets the integral is
                                    // indefinite, with both bounds 0.
                                    if (res.name.Length < str.Length && str[res.name.Length] == '[') {
                                        int bracketType;
                                        // The bounds text after the call is split into arg1
                                        // (lower) and arg2 (upper). arg0 is the whole text between
                                        // the brackets.
                                        string arg0 = getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, tmp.name,
                                                str.Substring(res.name.Length), out string arg1, out bracketType, out string arg2);
                                        res.name = res.name + "[" + arg0 + "]";
                                        // Example: for a call followed by [0,1], the texts 0 and 1
                                        // are evaluated numerically, and each must come back as a
                                        // real scalar.
                                        MCSymTab lower = new MCExpressionEval(this).eval(arg1, level + 1);
                                        if (lower.isRealScalar()) {
                                            schlimpfInt.a = lower.mcScalar.getCopy();
                                            // Each bound keeps its source text alongside its
                                            // numeric value.
                                            schlimpfInt.a.str_value = MCIntegrationParameters.assignStrValue(arg1);
                                        } else {
                                            throw new Exception("IntegralParameter von " + res.name + " vom falschen Typ! - untere Grenze a kein Skalar oder nicht reell!\r\n" + tmp.name + "(,)[" + limitedOnEPSL(arg0) + "]");
                                        }
                                        MCSymTab upper = new MCExpressionEval(this).eval(arg2, level + 1);
                                        if (upper.isRealScalar()) {
                                            schlimpfInt.b = upper.mcScalar.getCopy();
                                            schlimpfInt.b.str_value = MCIntegrationParameters.assignStrValue(arg2);
                                        } else {
                                            throw new Exception("IntegralParameter von " + res.name + " vom falschen Typ! - obere Grenze b kein Skalar oder nicht reell!\r\n" + tmp.name + "(,)[" + limitedOnEPSL(arg0) + "]");
                                        }
                                    } else {
                                        // Without brackets, both bounds are set to 0 and the
                                        // method is symbolisch.
                                        schlimpfInt.isBestimmt = false;
                                        schlimpfInt.a = new MCScalar(0);
                                        schlimpfInt.b = new MCScalar(0);
                                        schlimpfInt.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;
                                    }
                                    // A scalar variable is swapped like in the derivative branch.
                                    // An abstract user function is turned into a scalar for the
                                    // integration with changeFctToScalar. The finally block
                                    // reverses whichever of the two was done.
                                    if (schlimpfSTab.isScalar()) {
                                        schlimpfInt.variable = new MCScalar(schlimpfSTab.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                        schlimpfInt.variable.getNumericValueFrom(schlimpfSTab.mcScalar);
                                        exchangeScalars(schlimpfSTab.mcScalar, schlimpfInt.variable);
                                    } else if (schlimpfSTab.id == MCSymTab.MCExprId.MCFctUser) {   // abstract function
                                        schlimpfInt.variable = new MCScalar(schlimpfSTab.mcFct.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                        changeFctToScalar(schlimpfSTab.mcFct, schlimpfInt.variable);
                                    }

                                    try {
                                        // The integrand is simplified with the integration
                                        // variable already swapped into place.
                                        MCSymTab tmpSimplify = simplify(sarg1, level + 1);
                                        // The plausibility helper with the INTEGRATION purpose
                                        // checks each integrand text before it is turned into a
                                        // function.
                                        MCExpressionPlausibility mcpl = new MCExpressionPlausibility(this, MCExpressionPlausibility.MCPlbPurpose.INTEGRATION);
                                        if (tmpSimplify.isScalar()) {
                                            schlimpfInt.getNumericsFromOptions(mcOpt);
                                            // The method is assigned after getNumericsFromOptions,
                                            // so it is symbolisch whatever that call sets.
                                            schlimpfInt.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;
                                            // checkPlausibility's returned text, not the
                                            // simplified text itself, becomes the body of the
                                            // function to integrate.
                                            schlimpfInt.mcFct = new MCFct("IntegrationFct", mcpl.checkPlausibility(tmpSimplify.simplified_Str));
                                            MCIntegrationResult schlimpfIntResult;
                                            // doSymbolicIntegration fills schlimpfIntResult
                                            // through its out parameter.
                                            MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(this), schlimpfInt, out schlimpfIntResult);
                                            res.id = MCSymTab.MCExprId.MCScalar;
                                            res.mcScalar = schlimpfIntResult.resultValue;
                                            // The text is bestimmtesIntegralResultStr when
                                            // isBestimmt is true and integralResultStr otherwise.
                                            // isBestimmt is set to false here only when no bounds
                                            // were given.
                                            res.simplified_Str = schlimpfInt.isBestimmt ? schlimpfIntResult.bestimmtesIntegralResultStr : schlimpfIntResult.integralResultStr;
                                            // The chosen text is simplified once more and must
                                            // come back as a scalar, or the method throws.
                                            MCSymTab tmpST = new MCExpressionSimplifyWOAnalysis(this).simplify(res.simplified_Str, level + 1);
                                            if (!tmpST.isScalar())
                                                throw new Exception("Falsches Ergebnis der Funktion " + tmp.name + "(,) mit MCExprSimWOA! - kein Skalar, sondern id=[" + tmpST.id.ToString() + "]!");
                                            res.simplified_Str = tmpST.simplified_Str;
                                            // Leaving the switch from inside the try still runs
                                            // the finally, so the variable is restored before the
                                            // tail of simplify runs.
                                            break;
                                        } else if (tmpSimplify.isMatrix()) {
                                            // A matrix integrand must be a vector. Each component
                                            // in column 0 is integrated on its own. A 3d vector
                                            // always uses 3 components, and other vectors use all
                                            // rows.
                                            if (!tmpSimplify.mcMat.isVector()) {
                                                throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                                        "\r\nDer Integrand [" + limitedOnEPSL(sarg1) + "] liefert eine Matrix (keinen Vektor oder eine Skalar-Funktion) und kann nicht integriert werden!");
                                            }
                                            res.id = MCSymTab.MCExprId.MCMatrix;
                                            // The result vector has the integrand's shape,
                                            // including the 3d flag, and starts empty. Each
                                            // integrated component is written into column 0.
                                            res.mcMat = new MCMat(string.Empty, tmpSimplify.mcMat.rows, tmpSimplify.mcMat.columns, tmpSimplify.mcMat.is3dVector);
                                            MCMat.emptyFill(res.mcMat);
                                            schlimpfInt.getNumericsFromOptions(mcOpt);
                                            schlimpfInt.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;
                                            // Example: a 5-row vector integrates 5 components, and
                                            // a vector flagged as 3d integrates exactly 3.
                                            int max = tmpSimplify.mcMat.is3dVector ? 3 : tmpSimplify.mcMat.rows;
                                            for (int i = 0; i < max; i++) {
                                                // Each component's text is checked for plausibility
                                                // and becomes the function to integrate. The same
                                                // schlimpfInt is reused for every component.
                                                schlimpfInt.mcFct = new MCFct("IntegrationFct", mcpl.checkPlausibility(tmpSimplify.mcMat.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH)));
                                                MCIntegrationResult schlimpfIntResult;
                                                MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(this), schlimpfInt, out schlimpfIntResult);
                                                res.mcMat.m[i, 0] = schlimpfIntResult.resultValue;
                                                res.mcMat.m[i, 0].str_value = schlimpfInt.isBestimmt ? schlimpfIntResult.bestimmtesIntegralResultStr : schlimpfIntResult.integralResultStr;
                                                // simplifyMat runs over the whole result after each
                                                // component, so components written earlier are
                                                // simplified again on later passes.
                                                MCMat.MCMatError rcMat = MCMatSymbolic.simplifyMat(new MCExpressionSimplifyWOAnalysis(this), res.mcMat, level + 1);
                                                if (rcMat != MCMat.MCMatError.NOERROR) {
                                                    throw new Exception("Fehler rcMat=[" + rcMat.ToString() + "] bei  Funktion " + tmp.name + "(,) mit MCExprSimWOA!");
                                                }
                                            }
                                            break;
                                        } else {
                                            throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                                "Die Integrations-Funktion [" + limitedOnEPSL(sarg1) + "] liefert weder einen Skalar noch eine Matrix (Vektor)!\r\n" + limitedOnEPSL(str));
                                        }
                                    }
                                    finally {
                                        // Restores in the same branch order as the setup: a
                                        // swapped scalar goes back with exchangeScalars, and an
                                        // abstract function goes back with changeBackScalarToFct.
                                        if (schlimpfSTab.isScalar()) {
                                            exchangeScalars(schlimpfInt.variable, schlimpfSTab.mcScalar);
                                        } else if (schlimpfSTab.id == MCSymTab.MCExprId.MCFctUser) {   // abstract function
                                            changeBackScalarToFct(schlimpfInt.variable, schlimpfSTab.mcFct);
                                        }
                                    }
                                } else {
                                    throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                            "Zweiter Parameter [" + sarg2 + "] nicht als Skalar oder abstrakte Funktion eingetragen!\r\n" + limitedOnEPSL(str));
                                }
                            } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct) {
                                // The running index of a product must be a scalar in the symbol
                                // table. Unlike the integral, an abstract function is not accepted
                                // here.
                                MCSymTab schlimpfSTab = mcSymTabList.Find(x => string.Compare(x.name, sarg2) == 0);
                                if (schlimpfSTab == null) {
                                    throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                            "Zweiter Parameter [" + sarg2 + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str));
                                }
                                if (schlimpfSTab.isScalar()) {
                                    // The same consumed-text rule as for the integral applies, but
                                    // here the bounds are required.
                                    res.name = m.Value + "(" + strArg + ")";
                                    MCProductParameters schlimpfProd = new MCProductParameters();
                                    // Products and sums need explicit bounds for symbolic work.
                                    // Unlike the integral there is no indefinite form, and a
                                    // missing bracket throws.
                                    if (res.name.Length < str.Length && str[res.name.Length] == '[') {
                                        int bracketType;
                                        string arg0 = getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, tmp.name,
                                                str.Substring(res.name.Length), out string arg1, out bracketType, out string arg2);
                                        res.name = res.name + "[" + arg0 + "]";
                                        MCSymTab lower = new MCExpressionEval(this).eval(arg1, level + 1);
                                        if (lower.isRealScalar()) {
                                            // k0 is the lower bound and n the upper bound. Each
                                            // keeps its source text next to its numeric value.
                                            schlimpfProd.k0 = lower.mcScalar.getCopy();
                                            schlimpfProd.k0.str_value = MCProductParameters.assignStrValue(arg1);
                                        } else {
                                            throw new Exception("ProduktParameter von " + res.name + " vom falschen Typ! - untere Grenze kein Skalar oder nicht reell!\r\n" + tmp.name + "(,)[" + limitedOnEPSL(arg0) + "]");
                                        }
                                        MCSymTab upper = new MCExpressionEval(this).eval(arg2, level + 1);
                                        if (upper.isRealScalar()) {
                                            schlimpfProd.n = upper.mcScalar.getCopy();
                                            schlimpfProd.n.str_value = MCProductParameters.assignStrValue(arg2);
                                        } else {
                                            throw new Exception("ProduktParameter von " + res.name + " vom falschen Typ! - obere Grenze kein Skalar oder nicht reell!\r\n" + tmp.name + "(,)[" + limitedOnEPSL(arg0) + "]");
                                        }
                                    } else {
                                        throw new Exception("Für eine symbolische Verarbeitung des Produkts fehlt die Angabe der Grenzen:\r\n\n[" + limitedOnEPSL(res.name) + "] !\r\n");
                                    }
                                    // The options are read before the method is set to symbolisch,
                                    // so the method always ends up symbolic.
                                    schlimpfProd.getOptionParametersFrom(mcOpt);
                                    schlimpfProd.method = MCProductParameters.MCProductMethod.symbolisch;
                                    // The body is the raw sarg1 text. Unlike the integrand in the
                                    // integral branch, it is not simplified first.
                                    schlimpfProd.mcFct = new MCFct("ProductFct", sarg1);
                                    // The running index is the symbol table's scalar itself,
                                    // handed over without the swap and restore used for
                                    // derivatives and integrals.
                                    schlimpfProd.k = schlimpfSTab.mcScalar;
                                    // The product routine receives the next recursion level
                                    // together with this instance.
                                    schlimpfProd.level = level + 1;
                                    MCProduct.MCProductError rcError = MCProduct.productSymbolic(this, schlimpfProd);
                                    if (rcError == MCProduct.MCProductError.NOERROR) {
                                        // A null result counts as neither scalar nor matrix and
                                        // ends in the "ohne Ergebnis" exception.
                                        if (schlimpfProd.result?.isScalar() ?? false) {
                                            res.id = MCSymTab.MCExprId.MCScalar;
                                            // The product's scalar and text are taken over as they
                                            // are. A matrix result gets no simplified text here.
                                            res.mcScalar = schlimpfProd.result.mcScalar;
                                            res.simplified_Str = schlimpfProd.result.simplified_Str;
                                        } else if (schlimpfProd.result?.isMatrix() ?? false) {
                                            res.id = MCSymTab.MCExprId.MCMatrix;
                                            res.mcMat = schlimpfProd.result.mcMat;
                                        } else {
                                            throw new Exception("Symbolische Produkt-Berechnung kehrt ohne Ergebnis zurück!\r\n\n[ " + res.name + " ]");
                                        }
                                    } else {
                                        // Any code other than NOERROR throws with the code's name.
                                        throw new Exception("Symbolische Produkt-Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rcError.ToString() + "]");
                                    }
                                } else {
                                    throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                            "Zweiter Parameter [" + sarg2 + "] nicht als Skalar oder abstrakte Funktion eingetragen!\r\n" + limitedOnEPSL(str));
                                }
                            } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCSum) {
                                MCSymTab schlimpfSTab = mcSymTabList.Find(x => string.Compare(x.name, sarg2) == 0);
                                if (schlimpfSTab == null) {
                                    throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                            "Zweiter Parameter [" + sarg2 + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str));
                                }
                                // As with the product, the running index of a sum must be a
                                // scalar, and an abstract function is rejected.
                                if (schlimpfSTab.isScalar()) {
                                    res.name = m.Value + "(" + strArg + ")";
                                    // Mirrors the product branch with sum parameters: bounds are
                                    // required, the body is raw text, the table's scalar is the
                                    // running index, and results are taken over unchanged.
                                    MCSigmaParameters schlimpfSumme = new MCSigmaParameters();
                                    if (res.name.Length < str.Length && str[res.name.Length] == '[') {
                                        int bracketType;
                                        string arg0 = getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, tmp.name,
                                                str.Substring(res.name.Length), out string arg1, out bracketType, out string arg2);
                                        res.name = res.name + "[" + arg0 + "]";
                                        MCSymTab lower = new MCExpressionEval(this).eval(arg1, level + 1);
                                        if (lower.isRealScalar()) {
                                            schlimpfSumme.k0 = lower.mcScalar.getCopy();
                                            schlimpfSumme.k0.str_value = MCSigmaParameters.assignStrValue(arg1);
                                        } else {
                                            throw new Exception("SummenParameter von " + res.name + " vom falschen Typ! - untere Grenze kein Skalar oder nicht reell!\r\n" + tmp.name + "(,)[" + limitedOnEPSL(arg0) + "]");
                                        }
                                        MCSymTab upper = new MCExpressionEval(this).eval(arg2, level + 1);
                                        if (upper.isRealScalar()) {
                                            schlimpfSumme.n = upper.mcScalar.getCopy();
                                            schlimpfSumme.n.str_value = MCSigmaParameters.assignStrValue(arg2);
                                        } else {
                                            throw new Exception("SummenParameter von " + res.name + " vom falschen Typ! - obere Grenze kein Skalar oder nicht reell!\r\n" + tmp.name + "(,)[" + limitedOnEPSL(arg0) + "]");
                                        }
                                    } else {
                                        throw new Exception("Für eine symbolische Verarbeitung der Summe fehlt die Angabe der Grenzen:\r\n\n[" + limitedOnEPSL(res.name) + "] !\r\n");
                                    }
                                    schlimpfSumme.getOptionParametersFrom(mcOpt);
                                    schlimpfSumme.method = MCSigmaParameters.MCSigmaMethod.symbolisch;
                                    schlimpfSumme.mcFct = new MCFct("SumFct", sarg1);
                                    schlimpfSumme.k = schlimpfSTab.mcScalar;
                                    schlimpfSumme.level = level + 1;
                                    MCSigma.MCSigmaError rcError = MCSigma.sigmaSumSymbolic(this, schlimpfSumme);
                                    if (rcError == MCSigma.MCSigmaError.NOERROR) {
                                        if (schlimpfSumme.result?.isScalar() ?? false) {
                                            res.id = MCSymTab.MCExprId.MCScalar;
                                            res.mcScalar = schlimpfSumme.result.mcScalar;
                                            res.simplified_Str = schlimpfSumme.result.simplified_Str;
                                        } else if (schlimpfSumme.result?.isMatrix() ?? false) {
                                            res.id = MCSymTab.MCExprId.MCMatrix;
                                            res.mcMat = schlimpfSumme.result.mcMat;
                                        } else {
                                            throw new Exception("Symbolische Summen-Berechnung kehrt ohne Ergebnis zurück!\r\n\n[ " + res.name + " ]");
                                        }
                                    } else {
                                        throw new Exception("Symbolische Summen-Berechnung kehrt mit Fehlercode zurück!\r\n\r\nrc = [" + rcError.ToString() + "]");
                                    }
                                } else {
                                    throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                            "Zweiter Parameter [" + sarg2 + "] nicht als Skalar oder abstrakte Funktion eingetragen!\r\n" + limitedOnEPSL(str));
                                }
                            } else if (tmp.isBesselFunction()) {
                                // Both Bessel arguments are simplified one level deeper before
                                // their kinds are checked.
                                MCSymTab tmp1 = simplify(sarg1, level + 1);
                                MCSymTab tmp2 = simplify(sarg2, level + 1);
                                res.name = m.Value + "(" + strArg + ")";
                                // The simplified text is rebuilt as name(n,x) from the two
                                // simplified argument texts.
                                res.simplified_Str = m.Value + "(";
                                // A simplified argument containing a comma is wrapped in
                                // parentheses, so the rebuilt call still reads as exactly two
                                // arguments. Example: f(a,b) becomes (f(a,b)).
                                res.simplified_Str += tmp1.simplified_Str.Contains(',') ? "(" + tmp1.simplified_Str + ")," : tmp1.simplified_Str + ",";
                                res.simplified_Str += tmp2.simplified_Str.Contains(',') ? "(" + tmp2.simplified_Str + "))" : tmp2.simplified_Str + ")";
                                if (tmp1.isScalar() && tmp2.isScalar()) {
                                    res.id = MCSymTab.MCExprId.MCScalar;
                                    // The order n must be real. A real x uses func2_ptr. A complex
                                    // x is accepted only for Jn, In, Nn and Kn, each through its
                                    // own complex routine.
                                    if (!tmp1.mcScalar.isReal()) {
                                        throw new Exception("Die Berechnung der Bessel-Funktion [" + tmp.name + "(,)] ist mit einem nicht-reellen n=[" + limitedOnEPSL(sarg1) +
                                                "] nicht möglich:\r\n[" + limitedOnEPSL(res.name) + "] !\r\n");
                                    }
                                    if (tmp2.mcScalar.isReal()) {
                                        // Example: with order 2 and a real x, both d_values go to
                                        // func2_ptr. res.simplified_Str stays name(n,x) even when
                                        // both arguments are fixed values, because of the early
                                        // return.
                                        res.mcScalar = new MCScalar(tmp.func2_ptr(tmp1.mcScalar.d_value, tmp2.mcScalar.d_value));
                                        // Returns at once with the value, skipping the
                                        // substitution and tolerance steps at the end of simplify.
                                        return res;
                                    } else {
                                        if ((tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselJn) && tmp2.mcScalar.isComplex()) {
                                            // A complex x is passed as z_value, together with the
                                            // real order as d_value, to the class's own complex
                                            // routine for that Bessel kind.
                                            res.mcScalar = new MCScalar(MCExpression.mcBesselJn(tmp1.mcScalar.d_value, tmp2.mcScalar.z_value));
                                            return res;
                                        } else if ((tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselIn) && tmp2.mcScalar.isComplex()) {
                                            res.mcScalar = new MCScalar(MCExpression.mcBesselIn(tmp1.mcScalar.d_value, tmp2.mcScalar.z_value));
                                            return res;
                                        } else if ((tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselNn) && tmp2.mcScalar.isComplex()) {
                                            res.mcScalar = new MCScalar(MCExpression.mcBesselNn(tmp1.mcScalar.d_value, tmp2.mcScalar.z_value));
                                            return res;
                                        } else if ((tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselKn) && tmp2.mcScalar.isComplex()) {
                                            res.mcScalar = new MCScalar(MCExpression.mcBesselKn(tmp1.mcScalar.d_value, tmp2.mcScalar.z_value));
                                            return res;
                                        } else {
                                            // A complex x for any other Bessel kind throws, and so
                                            // does an x that is neither real nor complex.
                                            throw new Exception("Die Berechnung der Bessel-Funktion [" + tmp.name + "(,)] ist mit diesen 2 Argumenten nicht möglich:\r\n["
                                                    + limitedOnEPSL(res.name) + "] !\r\n");
                                        }
                                    }
                                } else {
                                    throw new Exception("Die Berechnung der Bessel-Funktion [" + tmp.name + "(,)] ist mit diesen 2 Argumenten nicht möglich! " +
                                            "Beide Parameter müssen Skalare sein!\r\n[" + limitedOnEPSL(res.name) + "] !\r\n");
                                }

                            } else {
                                // Every two-argument function not handled above simplifies both
                                // arguments and rebuilds its text the same way as the Bessel
                                // branch.
                                MCSymTab tmp1 = simplify(sarg1, level + 1);
                                MCSymTab tmp2 = simplify(sarg2, level + 1);
                                res.name = m.Value + "(" + strArg + ")";
                                res.simplified_Str = m.Value + "(";
                                res.simplified_Str += tmp1.simplified_Str.Contains(',') ? "(" + tmp1.simplified_Str + ")," : tmp1.simplified_Str + ",";
                                res.simplified_Str += tmp2.simplified_Str.Contains(',') ? "(" + tmp2.simplified_Str + "))" : tmp2.simplified_Str + ")";
                                if (tmp1.isScalar() && tmp2.isScalar()) {
                                    res.id = MCSymTab.MCExprId.MCScalar;
                                    // pow takes any mix of real and complex through MCScalar.pow.
                                    // Other functions use func2_ptr for two reals and need
                                    // funcC2_ptr once either argument is complex.
                                    if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCpow) {
                                        // pow combines the two scalars through MCScalar.pow,
                                        // whatever their value types.
                                        res.mcScalar = MCScalar.pow(tmp1.mcScalar, tmp2.mcScalar);
                                    } else {
                                        if ((tmp1.mcScalar.valueType == MCScalar.MCScalarValueType.REAL) &&
                                                (tmp2.mcScalar.valueType == MCScalar.MCScalarValueType.REAL)) {
                                            // Two reals go to func2_ptr by their d_values.
                                            res.mcScalar = new MCScalar(tmp.func2_ptr(tmp1.mcScalar.d_value, tmp2.mcScalar.d_value));
                                        } else {
                                            // Once either argument is complex, funcC2_ptr must
                                            // exist. Otherwise the complex case throws.
                                            if (tmp.funcC2_ptr == null) {
                                                throw new Exception("Die Berechnung der Funktion [" + tmp.name + "(,)] ist mit komplexen Argumenten nicht möglich:\r\n["
                                                        + limitedOnEPSL(res.name) + "] !\r\n");
                                            }
                                            if ((tmp1.mcScalar.valueType == MCScalar.MCScalarValueType.COMPLEX) &&
                                                (tmp2.mcScalar.valueType == MCScalar.MCScalarValueType.REAL)) {
                                                // The three mixed cases pass each argument as
                                                // d_value or z_value according to its own value
                                                // type. Example: a complex first and a real second
                                                // argument pass z_value and d_value.
                                                res.mcScalar = new MCScalar(tmp.funcC2_ptr(tmp1.mcScalar.z_value, tmp2.mcScalar.d_value));
                                            } else if ((tmp1.mcScalar.valueType == MCScalar.MCScalarValueType.REAL) &&
                                                (tmp2.mcScalar.valueType == MCScalar.MCScalarValueType.COMPLEX)) {
                                                res.mcScalar = new MCScalar(tmp.funcC2_ptr(tmp1.mcScalar.d_value, tmp2.mcScalar.z_value));
                                            } else {
                                                res.mcScalar = new MCScalar(tmp.funcC2_ptr(tmp1.mcScalar.z_value, tmp2.mcScalar.z_value));
                                            }
                                        }
                                    }
                                    // Written as a number only when both arguments are fixed
                                    // values.
                                    if (tmp1.mcScalar.isFixValue() && tmp2.mcScalar.isFixValue()) {
                                        res.mcScalar.substituteFlag = true;
                                        res.simplified_Str = res.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                                    }
                                } else if (tmp1.isMatrix() && tmp2.isMatrix()) {
                                    // Starts at NOERROR. For any function other than cross or
                                    // RightInv on two matrices, no error is thrown here and res is
                                    // left without an id for the check after the switch.
                                    MCMat.MCMatError rcMat = MCMat.MCMatError.NOERROR;
                                    if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCcross) {
                                        res.id = MCSymTab.MCExprId.MCMatrix;
                                        res.mcMat = new MCMat();
                                        // For two matrices only the cross product and the right
                                        // inverse are computed.
                                        rcMat = MCMat.crossProduct3D(tmp1.mcMat, tmp2.mcMat, res.mcMat, this, level + 1);
                                    } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCRightInv) {
                                        res.id = MCSymTab.MCExprId.MCMatrix;
                                        res.mcMat = new MCMat();
                                        rcMat = MCMat.rightInverse(tmp1.mcMat, tmp2.mcMat, res.mcMat, mcOpt.algInverse, mcOpt.toleranceForInverseCalculation, this, level + 1);
                                    }

                                    if (rcMat != MCMat.MCMatError.NOERROR) {
                                        throw new Exception("Fehler bei Auswertung der Matrixfunktion " + m.Value + "(,):\r\n" + res.name +
                                                " :\nrc = " + rcMat.ToString());
                                    }
                                } else {
                                    // Mixed scalar and matrix arguments throw, and so do arguments
                                    // of any other kind.
                                    throw new Exception("Funktionsparameter in " + m.Value + "(,) vom falschen Typ!\r\n" + limitedOnEPSL(str));
                                }
                            }
                            break;
                        case MCSymTab.MCExprId.MCFct3:
                            // Three-argument functions split their text into sarg1, sarg2 and
                            // sarg3.
                            strArg = getFirstToThirdFctArg(tmp, str.Substring(m.Index + m.Length), out sarg1, out sarg2, out string sarg3);
                            if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff2) {
                                MCSymTab schlimpfSTabL = mcSymTabList.Find(x => string.Compare(x.name, sarg2) == 0);
                                MCSymTab schlimpfSTabR = mcSymTabList.Find(x => string.Compare(x.name, sarg3) == 0);
                                // Both variable names must be known before any swap happens.
                                if ((schlimpfSTabL == null) || (schlimpfSTabR == null)) {
                                    throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                            "Zweiter oder dritter Parameter  [" + sarg2 + "] oder [" + sarg3 + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str));
                                }
                                if (schlimpfSTabL.isScalar() || schlimpfSTabL.id == MCSymTab.MCExprId.MCFctUser) {
                                    if (schlimpfSTabR.isScalar() || schlimpfSTabR.id == MCSymTab.MCExprId.MCFctUser) {
                                        MCScalar copiedScalarL = null, copiedScalarR = null;
                                        // Each variable that is a scalar gets its own intermediate
                                        // copy swapped in. A user function is used as it is.
                                        if (schlimpfSTabL.isScalar()) {
                                            copiedScalarL = new MCScalar(schlimpfSTabL.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                            copiedScalarL.getNumericValueFrom(schlimpfSTabL.mcScalar);
                                            exchangeScalars(schlimpfSTabL.mcScalar, copiedScalarL);
                                        }
                                        if (schlimpfSTabR.isScalar()) {
                                            copiedScalarR = new MCScalar(schlimpfSTabR.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                            copiedScalarR.getNumericValueFrom(schlimpfSTabR.mcScalar);
                                            exchangeScalars(schlimpfSTabR.mcScalar, copiedScalarR);
                                        }
                                        try {
                                            MCSymTab tmpSimplify;
                                            // Only an argument with a matrix in it is simplified
                                            // first; otherwise the raw text goes to the
                                            // derivative. A plain MCExpressionSimplify does this
                                            // step, so an override of the virtual simplify in a
                                            // derived class is not used here.
                                            if (containsMatrix(sarg1)) {
                                                tmpSimplify = new MCExpressionSimplify(this).simplify(sarg1, level + 1);
                                            } else {
                                                tmpSimplify = null;
                                            }
                                            // sAbl is the raw sarg1 when no matrix was found, and
                                            // the simplified text otherwise.
                                            string sAbl = tmpSimplify == null ? sarg1 : tmpSimplify.simplified_Str;
                                            MCExpressionDerivative.MCDerResult schlimpfDer;
                                            if (tmpSimplify == null || tmpSimplify.isScalar()) {
                                                // deriveTwice takes the left variable name, then the
                                                // right one. The string form is used whenever no
                                                // matrix was found in the argument.
                                                schlimpfDer = new MCExpressionDerivative(this).deriveTwice(sAbl, schlimpfSTabL.name, schlimpfSTabR.name, true, true);
                                            } else if(tmpSimplify != null && tmpSimplify.isMatrix()) {
                                                schlimpfDer = new MCExpressionDerivative(this).deriveTwice(tmpSimplify.mcMat, schlimpfSTabL.name, schlimpfSTabR.name, true, true);
                                            } else {
                                                schlimpfDer = new MCExpressionDerivative.MCDerResult();
                                            }

                                            if (schlimpfDer.isString()) {
                                                res.id = MCSymTab.MCExprId.MCScalar;
                                                res.name = m.Value + "(" + strArg + ")";
                                                res.simplified_Str = schlimpfDer.str;
                                                // The second derivative text is simplified again and
                                                // must come back as a scalar, as in the single
                                                // derivative branch.
                                                MCSymTab tmpST = new MCExpressionSimplifyWOAnalysis(this).simplify(res.simplified_Str, level + 1);
                                                if (!tmpST.isScalar())
                                                    throw new Exception("Falsches Ergebnis der Funktion " + tmp.name + "(,) mit MCExprSimWOA! - kein Skalar, sondern id=[" + tmpST.id.ToString() + "]!");
                                                res.simplified_Str = tmpST.simplified_Str;
                                                res.mcScalar = new MCScalar();
                                                res.mcScalar.str_value = res.simplified_Str;
                                            } else if (schlimpfDer.isMatrix()) {
                                                res.id = MCSymTab.MCExprId.MCMatrix;
                                                res.mcMat = schlimpfDer.mcMat;
                                                res.name = m.Value + "(" + strArg + ")";
                                                MCMat.MCMatError rcMat = MCMatSymbolic.simplifyMat(new MCExpressionSimplifyWOAnalysis(this), res.mcMat, level + 1);
                                                if (rcMat != MCMat.MCMatError.NOERROR) {
                                                    throw new Exception("Fehler rcMat=[" + rcMat.ToString() + "] bei  Funktion " + tmp.name + "(,) mit MCExprSimWOA!");
                                                }
                                            } else {
                                                throw new Exception("Kein oder falsches Ergebnis der Funktion " + tmp.name + "(,,)! - weder Skalar noch Matrix!");
                                            }
                                        } finally {
                                            // Undoes the two swaps in reverse order of setup,
                                            // right first, then left. Only the scalars that were
                                            // swapped are restored.
                                            if (schlimpfSTabR.isScalar()) {
                                                exchangeScalars(copiedScalarR, schlimpfSTabR.mcScalar);
                                            }
                                            if (schlimpfSTabL.isScalar()) {
                                                exchangeScalars(copiedScalarL, schlimpfSTabL.mcScalar);
                                            }
                                        }
                                    } else {
                                        throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                            "Zweiter Parameter [" + sarg2 + "] nicht als Skalar oder Funktion eingetragen!\r\n" + limitedOnEPSL(str));
                                    }
                                } else {
                                    throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + sarg2 + "] nicht als Skalar oder Funktion eingetragen!\r\n" + limitedOnEPSL(str));
                                }
                            } else if (tmp.mcTrigFunction == MCSymTab.MCTrigFct.MCDiffN) {
                                MCSymTab schlimpfSTabL = mcSymTabList.Find(x => string.Compare(x.name, sarg2) == 0);
                                if (schlimpfSTabL == null) {
                                    throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                            "Zweiter Parameter  [" + sarg2 + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str));
                                }
                                // The order is evaluated numerically before any swap, so a bad
                                // order throws while the symbol table is still untouched.
                                MCSymTab n = new MCExpressionEval(this).eval(sarg3, level + 1);
                                // The order must be a real whole number not below zero, so zero
                                // passes this check. It is truncated to int when handed on.
                                if (!n.isRealScalar() || !MCScalar.isGanzZahl(n.mcScalar.d_value) || n.mcScalar.d_value < 0) {
                                    throw new Exception("3. Parameter in " + m.Value + "(,,) vom falschen Typ! - keine positive ganze Zahl, die eine Ableitungsordnung darstellen könnte!\r\n" + limitedOnEPSL(str));
                                }
                                // The variable must be a scalar or a user function, and only a
                                // scalar is swapped.
                                if (schlimpfSTabL.isScalar() || schlimpfSTabL.id == MCSymTab.MCExprId.MCFctUser) {
                                    MCScalar copiedScalarL = null;
                                    if (schlimpfSTabL.isScalar()) {
                                        copiedScalarL = new MCScalar(schlimpfSTabL.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                        copiedScalarL.getNumericValueFrom(schlimpfSTabL.mcScalar);
                                        exchangeScalars(schlimpfSTabL.mcScalar, copiedScalarL);
                                    }
                                    try {
                                        MCSymTab tmpSimplify;
                                        if (containsMatrix(sarg1)) {
                                            tmpSimplify = new MCExpressionSimplify(this).simplify(sarg1, level + 1);
                                        } else {
                                            tmpSimplify = null;
                                        }
                                        string sAbl = tmpSimplify == null ? sarg1 : tmpSimplify.simplified_Str;
                                        MCExpressionDerivative.MCDerResult schlimpfDer;
                                        if (tmpSimplify == null || tmpSimplify.isScalar()) {
                                            // Example: an order of 3 passes (int)3.0, which is 3,
                                            // to deriveN.
                                            schlimpfDer = new MCExpressionDerivative(this).deriveN(sAbl, schlimpfSTabL.name, (int)n.mcScalar.d_value, true, true);
                                                } else if(tmpSimplify != null && tmpSimplify.isMatrix()) {
                                            schlimpfDer = new MCExpressionDerivative(this).deriveN(tmpSimplify.mcMat, schlimpfSTabL.name, (int)n.mcScalar.d_value, true, true);
                                        } else {
                                            schlimpfDer = new MCExpressionDerivative.MCDerResult();
                                        }

                                        if (schlimpfDer.isString()) {
                                            res.id = MCSymTab.MCExprId.MCScalar;
                                            res.name = m.Value + "(" + strArg + ")";
                                            res.simplified_Str = schlimpfDer.str;
                                            MCSymTab tmpST = new MCExpressionSimplifyWOAnalysis(this).simplify(res.simplified_Str, level + 1);
                                            if (!tmpST.isScalar())
                                                throw new Exception("Falsches Ergebnis der Funktion " + tmp.name + "(,) mit MCExprSimWOA! - kein Skalar, sondern id=[" + tmpST.id.ToString() + "]!");
                                            res.simplified_Str = tmpST.simplified_Str;
                                            res.mcScalar = new MCScalar();
                                            res.mcScalar.str_value = res.simplified_Str;
                                        } else if (schlimpfDer.isMatrix()) {
                                            res.id = MCSymTab.MCExprId.MCMatrix;
                                            res.mcMat = schlimpfDer.mcMat;
                                            res.name = m.Value + "(" + strArg + ")";
                                            MCMat.MCMatError rcMat = MCMatSymbolic.simplifyMat(new MCExpressionSimplifyWOAnalysis(this), res.mcMat, level + 1);
                                            if (rcMat != MCMat.MCMatError.NOERROR) {
                                                throw new Exception("Fehler rcMat=[" + rcMat.ToString() + "] bei  Funktion " + tmp.name + "(,) mit MCExprSimWOA!");
                                            }
                                        } else {
                                            throw new Exception("Kein oder falsches Ergebnis der Funktion " + tmp.name + "(,,)! - weder Skalar noch Matrix!");
                                        }
                                    } finally {
                                        if (schlimpfSTabL.isScalar()) {
                                            exchangeScalars(copiedScalarL, schlimpfSTabL.mcScalar);
                                        }
                                    }
                                } else {
                                    throw new Exception("Parameterfehler in Funktion " + tmp.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + sarg2 + "] nicht als Skalar oder Funktion eingetragen!\r\n" + limitedOnEPSL(str));
                                }
                            }
                            break;
                        case MCSymTab.MCExprId.MCMatrix:
                            res.id = MCSymTab.MCExprId.MCMatrix;
                            // evalMat works on the object getCopy returned, not on tmp.mcMat
                            // itself.
                            res.mcMat = tmp.mcMat.getCopy();
                            // The matrix's elements are evaluated through eval, and a nonzero
                            // return means an element could not be computed.
                            if (MCMatSymbolic.evalMat(new MCExpressionEval(this), res.mcMat, level + 1) != 0) {
                                throw new Exception("Ein Wert oder mehrere Werte der Matrix [" + m.Value + "] kann nicht berechnet werden!\r\n\r\n[" + limitedOnEPSL(str) + "]");
                            }
                            // name is the matrix symbol alone, so index brackets or operators
                            // after it are seen next.
                            res.name = m.Value;
                            break;
                        case MCSymTab.MCExprId.MCFctUser:
                            // An abstract user function yields a scalar whose only content is the
                            // function's name as text.
                            if (tmp.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT) {
                                res.id = MCSymTab.MCExprId.MCFctDetermined;
                                res.simplified_Str = tmp.mcFct.name;
                                res.name = m.Value;
                                res.id = MCSymTab.MCExprId.MCScalar;		// This is a trick to add an abstract function result to all calculated functions
                                res.mcScalar = new MCScalar();
                                res.mcScalar.str_value = res.simplified_Str;
                            } else {
                                // A non-abstract user function is simplified from its own body
                                // text, one level deeper.
                                res = simplify(tmp.mcFct, level + 1);
                                res.name = m.Value;
                            }
                            break;
                        default:
                            // Any other id throws with the id's name in the message.
                            throw new Exception("unbekannter Fall aufgetreten (id=[" + tmp.id.ToString() + "])!\r\n" + limitedOnEPSL(str));
                    }
                } else
                    throw new Exception("Unbekanntes Symbol!:   " + m.Value);
            } else {	// first char is a basic operator
                // Only '+', '-' and '(' may start a part that is not a symbol or number. Any other
                // first character falls through to the id check below.
                if ((str[0] == '+') || (str[0] == '-') || (str[0] == '(')) {
                    string sStr;
                    // sStr is the partial expression at the start of str, including its leading
                    // sign or bracket. A null result means the part could not be completed.
                    sStr = determineNextPartialExpression(str);
                    if (sStr == null) {
                        throw new Exception("nicht vollendeter Ausdruck in Formel! --> [" + limitedOnEPSL(str) + "]");
                    }
                    // For a signed part, the whole partial, sign included, counts as consumed.
                    res.name = sStr;
                    if ((str[0] == '+') || (str[0] == '-')) {
                        // cStr is what gets simplified in both branches; the sign is applied here.
                        if (!isNegative(sStr, out string cStr)) {		// positive value
                            MCSymTab tmp = simplify(cStr, level + 1);
                            if (tmp.isScalar()) {
                                res.id = MCSymTab.MCExprId.MCScalar;
                                // The scalar object is shared with tmp. Its readable number is
                                // used as text only when it is a fixed value.
                                res.mcScalar = tmp.mcScalar;
                                if (tmp.mcScalar.isFixValue()) {
                                    // The flag is carried over from the operand rather than set to
                                    // true.
                                    res.mcScalar.substituteFlag = tmp.mcScalar.substituteFlag;
                                    res.simplified_Str = res.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                                } else {
                                    res.simplified_Str = tmp.simplified_Str;
                                }
                            } else if (tmp.isMatrix()) {
                                res.id = MCSymTab.MCExprId.MCMatrix;
                                res.mcMat = tmp.mcMat;
                                res.simplified_Str = tmp.simplified_Str;
                            }
                        } else {
                            MCSymTab tmp = simplify(cStr, level + 1);
                            if (tmp.isScalar()) {
                                res.id = MCSymTab.MCExprId.MCScalar;
                                // The negated scalar comes from MCScalar's unary minus operator.
                                res.mcScalar = -tmp.mcScalar;
                                if (tmp.mcScalar.isFixValue()) {
                                    res.mcScalar.substituteFlag = tmp.mcScalar.substituteFlag;
                                    res.simplified_Str = res.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                                } else {
                                    // A non-fixed operand's text is negated term by term by
                                    // negative().
                                    res.simplified_Str = negative(tmp.simplified_Str, level + 1);
                                }
                            } else if (tmp.isMatrix()) {
                                res.id = MCSymTab.MCExprId.MCMatrix;
                                res.mcMat = new MCMat();
                                // A matrix is negated as a scalar product with -1. The text "-1"
                                // is set so symbolic elements get the factor in text form.
                                MCScalar hf = new MCScalar(-1.0);
                                hf.str_value = "-1";
                                // scalarProduct fills res.mcMat with the matrix times the factor
                                // -1 and reports failure through its code.
                                MCMat.MCMatError rcMat = MCMat.scalarProduct(tmp.mcMat, hf, res.mcMat, this, level + 1);
                                if (rcMat != MCMat.MCMatError.NOERROR)
                                    throw new Exception("Fehler bei Negation einer Matrix oder eines 3d-Vektors!\r\n" +
                                            "- [" + tmp.name + "]:\r\n rc = " + rcMat.ToString());
                                // The matrix text is also negated term by term.
                                res.simplified_Str = negative(tmp.simplified_Str, level + 1);
                            }
                        }
                    } else if (str[0] == '(') {
                        // bracketType is the width of one bracket, so the operand's text is the
                        // inner part plus two brackets. Example: "(a+b)*c" gives inner "a+b" of
                        // length 3 and bracketType 1, so res.name is "(a+b)" of length 5. A null
                        // inner string leaves res without an id, and the id check below throws.
                        string innerBraceStr = determineInnerRoundBrackets2(sStr, out int bracketType);
                        if (innerBraceStr != null) {
                            // The inner text is simplified one level deeper, without its brackets.
                            MCSymTab tmp = simplify(innerBraceStr, level + 1);
                            tmp.copyTo(res);
                            // copyTo brings over the inner result, then the name is widened to
                            // include the brackets.
                            res.name = sStr.Substring(0, innerBraceStr.Length + 2 * bracketType);
                            // A fixed scalar inside brackets is written as a bare number, so the
                            // brackets vanish from the text.
                            if (tmp.isScalar() && tmp.mcScalar.isFixValue()) {
                                res.mcScalar.substituteFlag = tmp.mcScalar.substituteFlag;
                                res.simplified_Str = res.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            }
                        }
                    }
                }
            }
            // Reached when no branch above assigned a kind.
            if (res.id == MCSymTab.MCExprId.NO_ID) {
                throw new Exception("Unerwarteter Start in Formel!:\r\n" + limitedOnEPSL(str));
            }
            // Index brackets directly after a matrix operand select one element, and that element
            // becomes the operand. Indices are 1-based and truncated to int, and anything outside
            // rows or columns throws.
            if (res.isMatrix() && res.name.Length < str.Length 
                    && str[res.name.Length] == '[') {
                // arg1 and arg2 receive the index texts, and bracketType tells one index from two.
                // strBetweenBrackets is the full text between the brackets.
                string strBetweenBrackets = getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, res.name,
                        str.Substring(res.name.Length), out string arg1, out int bracketType, out string arg2);
                // bracketType 0 means a single index. That form is allowed only on a vector and
                // reads column 1. Example: v[2] gives m[1,0].
                if (res.mcMat.isVector() && bracketType == 0) {
                    // The bracket text is appended first, so res.name already covers the indexed
                    // operand.
                    res.name = res.name + "[" + strBetweenBrackets + "]";
                    // The index is evaluated numerically and must be a real scalar.
                    MCSymTab idx = new MCExpressionEval(this).eval(arg1, level + 1);
                    if (!idx.isRealScalar()) {
                        throw new Exception("Vektorklammerparameter in " + limitedOnEPSL(res.name) + " vom falschen Typ!\r\n" + limitedOnEPSL(str));
                    }
                    res.id = MCSymTab.MCExprId.MCScalar;
                    // Example: v[2.9] truncates to i = 2, and j is fixed at 1, so the element read
                    // is m[1,0].
                    int i = (int)idx.mcScalar.d_value, j = 1;
                    if (i < 1 || i > res.mcMat.rows || j < 1 || j > res.mcMat.columns) {
                        throw new Exception("Fehler in der Bestimmung des Vektorelements " + limitedOnEPSL(res.name) + " !\r\n" +
                                "Matrixelement [" + i.ToString() + " , " + j.ToString() + "] bzw. Vektorelement [" + i.ToString() +
                                "] existiert nicht! (out of Range!)");
                    }
                    // res.mcScalar is the matrix's own element object, so the tolerance and
                    // substituteFlag steps below act on that element.
                    res.mcScalar = res.mcMat.m[i - 1, j - 1];
                    // The element's readable text is built with the true flag, unlike the false
                    // used for fixed values elsewhere.
                    res.simplified_Str = res.mcMat.m[i - 1, j - 1].getValueAsReadableString(MCOptions.MCPrecision.HIGH, true);
                } else {
                    // A non-vector matrix needs two indices; a single index throws here.
                    if (bracketType == 0) {
                        throw new Exception("Parameterfehler in Matrix-Element " + limitedOnEPSL(res.name) + "[,]!\r\n" +
                                limitedOnEPSL(str.Substring(res.name.Length)));
                    }
                    // Both indices are evaluated numerically. The bracket text is appended to name
                    // only afterwards.
                    MCSymTab num = new MCExpressionEval(this).eval(arg1, level + 1);
                    MCSymTab den = new MCExpressionEval(this).eval(arg2, level + 1);
                    res.name = res.name + "[" + strBetweenBrackets + "]";
                    if (!num.isRealScalar() || !den.isRealScalar()) {
                        throw new Exception("Matrixklammerparameter in " + limitedOnEPSL(res.name) + " vom falschen Typ!\r\n" + limitedOnEPSL(str));
                    }
                    res.id = MCSymTab.MCExprId.MCScalar;
                    // Example: M[2,3] on a 2x2 matrix gives i = 2 and j = 3, and j > columns
                    // throws.
                    int i = (int)num.mcScalar.d_value, j = (int)den.mcScalar.d_value;
                    if (i < 1 || i > res.mcMat.rows || j < 1 || j > res.mcMat.columns) {
                        throw new Exception("Fehler in der Bestimmung des Matrixelements " + limitedOnEPSL(res.name) + " !\r\n" +
                                "Element [" + i.ToString() + " , " + j.ToString() + "] existiert nicht! (out of Range!)");
                    }
                    // As in the vector case, res.mcScalar is the matrix's own element object.
                    res.mcScalar = res.mcMat.m[i - 1, j - 1];
                    res.simplified_Str = res.mcMat.m[i - 1, j - 1].getValueAsReadableString(MCOptions.MCPrecision.HIGH, true);
                }
            }
            // res.name always holds exactly the text consumed from the front of str so far, and
            // its length is where parsing goes on. When it covers the whole string, no operator
            // follows and the single operand is finished here. Any branch that consumes more text,
            // such as index or bound brackets, must append that text to res.name.
            if (res.name.Length >= str.Length) {
                if (res.isScalar()) {
                    // The tolerance step runs before the fixed-value check, so the readable number
                    // reflects any change it makes.
                    res.mcScalar.alterWithTolerance(mcOpt);
                    if (res.mcScalar.isFixValue()) {
                        res.mcScalar.substituteFlag = true;
                        res.simplified_Str = res.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                    }
                } else if (res.isMatrix()) {
                    // Matrices get the tolerance step but keep their text.
                    res.mcMat.alterWithTolerance(mcOpt);
                }
                return res;
            }
            // l1 holds every operand with its operator. l2 receives the folded products for the
            // additive pass.
            List<MCExprSOperand> l1 = new List<MCExprSOperand>();
            List<MCExprSOperand> l2 = new List<MCExprSOperand>();
            MCExprSOperand m1;
            m1 = new MCExprSOperand();
            // The first operand is the result parsed so far, including any index brackets.
            m1.result = res;
            // 'q' marks the first operand, which has no operator in front of it. It always sits at
            // index 0 of l1 and of l2, and both folding loops start at 1, so neither switch ever
            // sees it.
            m1.op = 'q';
            l1.Add(m1);
            int i1;
            // Each partial expression starts with its operator character. That character goes into
            // op, and the rest is simplified one level deeper. The index then jumps to the last
            // character of the partial, so the loop increment lands on the next operator. Example:
            // in "a*b+c" the first operand ends at 1, "*b" moves the index to 2, and the next pass
            // starts at the '+' at 3.
            for (i1 = res.name.Length; i1 < str.Length; i1++) {
                // The partial expression starting at position i1 includes its operator as the
                // first character.
                string aStr = determineNextPartialExpression(str.Substring(i1));
                if (aStr == null) {
                    throw new Exception("Unerwarteter Teilausdruck in Formel!:\r\n" + limitedOnEPSL(str));
                }
                m1 = new MCExprSOperand();
                // Each operand after an operator is simplified on its own. Example: "a*b+c" gives
                // the operands b and c, each simplified separately one level deeper.
                m1.result = simplify(aStr.Substring(1), level + 1);
                m1.op = str[i1];
                l1.Add(m1);
                i1 += aStr.Length - 1;
            }
            MCExprSOperand a, b;
            // a starts as the first operand and absorbs each '*' or '/' folded into it.
            a = l1[0];
            // The first pass folds '*' and '/' left to right into a. A '+' or '-' closes the
            // current product into l2 and starts a new one, so products bind tighter than sums.
            // Example: "a+b*c" leaves l2 holding a and +b*c.
            for (int l = 1; l < l1.Count; l++) {
                b = l1[l];
                switch (b.op) {
                    case '*':
                        if (a.result.isScalar() && b.result.isScalar()) {
                            // The new name joins the two operand names around the operator.
                            res = new MCSymTab(a.result.name + b.op + b.result.name);
                            res.id = MCSymTab.MCExprId.MCScalar;
                            // The value comes from MCScalar's '*' operator. The text is a number
                            // only when both factors are fixed.
                            res.mcScalar = a.result.mcScalar * b.result.mcScalar;
                            if (a.result.mcScalar.isFixValue() && b.result.mcScalar.isFixValue()) {
                                res.mcScalar.substituteFlag = true;
                                res.simplified_Str = res.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            } else {
                                // For non-fixed factors, multiplyBraces expands the product of the
                                // two texts term by term.
                                res.simplified_Str = multiplyBraces(a.result.simplified_Str, b.result.simplified_Str, level + 1);
                            }
                        } else if (a.result.isMatrix() && b.result.isMatrix()) {
                            res = new MCSymTab(a.result.name + b.op + b.result.name);
                            // Matrix products keep the plain joined text rather than an expanded
                            // one.
                            res.simplified_Str = a.result.simplified_Str + b.op + b.result.simplified_Str;
                            // Two vectors with equal row counts give their dot product as a
                            // scalar; any other pair of matrices goes to the matrix product.
                            if (a.result.mcMat.isVector() && b.result.mcMat.isVector() && a.result.mcMat.rows == b.result.mcMat.rows) {
                                res.id = MCSymTab.MCExprId.MCScalar;
                                res.mcScalar = new MCScalar();
                                MCMat.MCMatError rcMat = MCMat.dotProduct(a.result.mcMat, b.result.mcMat, ref res.mcScalar, this, level + 1);
                                if (rcMat != MCMat.MCMatError.NOERROR)
                                    throw new Exception("Fehler bei Skalar-Multiplikation (Dot-Product) von Vektoren!\r\n" +
                                        "[" + a.result.name + "] * [" + b.result.name + "] :\r\nrc = " + rcMat.ToString());
                                // A dot product's text is the str_value of the scalar that
                                // dotProduct filled.
                                res.simplified_Str = res.mcScalar.str_value;
                            } else {
                                res.id = MCSymTab.MCExprId.MCMatrix;
                                res.mcMat = new MCMat();
                                // Any error code from matProduct throws with both operand names.
                                MCMat.MCMatError rcMat = MCMat.matProduct(a.result.mcMat, b.result.mcMat, res.mcMat, this, level + 1);
                                if (rcMat != MCMat.MCMatError.NOERROR)
                                    throw new Exception("Fehler bei Multiplikation von Matrizen!\r\n" +
                                        "[" + a.result.name + "] * [" + b.result.name + "] :\r\nrc = " + rcMat.ToString());
                            }
                        } else if (a.result.isScalar() && b.result.isMatrix()) {
                            res = new MCSymTab(a.result.name + b.op + b.result.name);
                            res.id = MCSymTab.MCExprId.MCMatrix;
                            res.mcMat = new MCMat();
                            res.simplified_Str = a.result.simplified_Str + b.op + b.result.simplified_Str;
                            // str_value is set on the object getCopy returns, so the scalar
                            // product sees the operand's simplified text.
                            a.result.mcScalar = a.result.mcScalar.getCopy();
                            a.result.mcScalar.str_value = a.result.simplified_Str;
                            MCMat.MCMatError rcMat = MCMat.scalarProduct(b.result.mcMat, a.result.mcScalar, res.mcMat, this, level + 1);
                            if (rcMat != MCMat.MCMatError.NOERROR) {
                                throw new Exception("Fehler bei (skalarer-) Multiplikation von Matrizen!\r\n" +
                                    "(" + a.result.name + ") * [" + b.result.name + "] :\r\nrc = " + rcMat.ToString());
                            }
                        } else if (a.result.isMatrix() && b.result.isScalar()) {
                            res = new MCSymTab(a.result.name + b.op + b.result.name);
                            res.id = MCSymTab.MCExprId.MCMatrix;
                            res.mcMat = new MCMat();
                            res.simplified_Str = a.result.simplified_Str + b.op + b.result.simplified_Str;
                            // Mirrors the scalar-times-matrix case with the scalar on the right.
                            b.result.mcScalar = b.result.mcScalar.getCopy();
                            b.result.mcScalar.str_value = b.result.simplified_Str;
                            MCMat.MCMatError rcMat = MCMat.scalarProduct(a.result.mcMat, b.result.mcScalar, res.mcMat, this, level + 1);
                            if (rcMat != MCMat.MCMatError.NOERROR) {
                                throw new Exception("Fehler bei (skalarer) Multiplikation von Matrizen!\r\n" +
                                    "[" + a.result.name + "] * (" + b.result.name + ") :\r\nrc = " + rcMat.ToString());
                            }
                        } else {
                            throw new Exception("Fehler bei Multiplikation!\nUnbekannte Operanden!:\r\n" +
                                "[" + a.result.name + "] * [" + b.result.name + "]");
                        }
                        // Only a.result is replaced; a.op stays. A folded product therefore keeps
                        // the sign operator of its first factor for the additive pass.
                        a.result = res;
                        break;
                    case '/':
                        if (a.result.isScalar() && b.result.isScalar()) {
                            res = new MCSymTab(a.result.name + b.op + b.result.name);
                            res.id = MCSymTab.MCExprId.MCScalar;
                            // The quotient comes from MCScalar's '/' operator.
                            res.mcScalar = a.result.mcScalar / b.result.mcScalar;
                            if (a.result.mcScalar.isFixValue() && b.result.mcScalar.isFixValue()) {
                                res.mcScalar.substituteFlag = true;
                                res.simplified_Str = res.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            } else {
                                // divideBraces chooses between term-by-term expansion and a plain
                                // bracketed quotient.
                                res.simplified_Str = divideBraces(a.result.simplified_Str, b.result.simplified_Str, level + 1);
                            }
                        } else if (a.result.isMatrix() && b.result.isScalar()) {
                            res = new MCSymTab(a.result.name + b.op + b.result.name);
                            res.id = MCSymTab.MCExprId.MCMatrix;
                            res.mcMat = new MCMat();
                            res.simplified_Str = a.result.simplified_Str + b.op + b.result.simplified_Str;
                            // A matrix divided by a scalar is computed as a product with 1/b. The
                            // divisor's text is bracketed when isToBraceableDivOperand asks for
                            // it.
                            MCScalar inv = new MCScalar(1) / b.result.mcScalar;
                            if (MCExpression.isToBraceableDivOperand(b.result.simplified_Str)) {
                                inv.str_value = "1/(" + b.result.simplified_Str + ")";
                            } else
                                inv.str_value = "1/" + b.result.simplified_Str;
                            MCMat.MCMatError rcMat = MCMat.scalarProduct(a.result.mcMat, inv, res.mcMat, this, level + 1);
                            if (rcMat != MCMat.MCMatError.NOERROR) {
                                throw new Exception("Fehler bei (skalarer) Division einer Matrix!:\r\n" +
                                    "[" + a.result.name + "] / (" + b.result.name + ") :\r\nrc = " + rcMat.ToString());
                            }
                        } else {
                            // Only scalar/scalar and matrix/scalar can be divided; a matrix as
                            // divisor throws.
                            throw new Exception("Fehler bei Division!\nDivision dieser Operanden nicht möglich!:\r\n" +
                                "[" + a.result.name + "] / [" + b.result.name + "]");
                        }
                        a.result = res;
                        break;
                    default:
                        // Any operator other than '*', '/', '+' or '-' is rejected here.
                        if ((b.op != '+') && (b.op != '-')) {
                            throw new Exception("Unerwartetes Zeichen '" + b.op.ToString() + "' in Formel!\r\n" +
                                "[" + a.result.name + "] " + b.op.ToString() + " [" + b.result.name + "]");
                        }
                        // The finished product goes to l2, and b, with its '+' or '-', starts the
                        // next product.
                        l2.Add(a);
                        a = b;
                        break;
                }
            }
            // The last open product is added after the loop, since no operator closes it.
            l2.Add(a);
            // Example: "a-b*c+d" leaves l2 holding a, -(b*c) and +d, which fold from left to right
            // into (a-b*c)+d.
            a = l2[0];
            for (int l = 1; l < l2.Count; l++) {
                b = l2[l];
                switch (b.op) {
                    case '+':
                        if (a.result.isScalar() && b.result.isScalar()) {
                            res = new MCSymTab(a.result.name + b.op + b.result.name);
                            res.id = MCSymTab.MCExprId.MCScalar;
                            // Scalar sums use MCScalar's '+' operator. The text is a number only
                            // when both sides are fixed.
                            res.mcScalar = a.result.mcScalar + b.result.mcScalar;
                            if (a.result.mcScalar.isFixValue() && b.result.mcScalar.isFixValue()) {
                                res.mcScalar.substituteFlag = true;
                                res.simplified_Str = res.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            } else {
                                // addBraces joins the two texts through the string form of
                                // doOperation.
                                res.simplified_Str = addBraces(a.result.simplified_Str, b.result.simplified_Str);
                            }
                        } else if (a.result.isMatrix() && b.result.isMatrix()) {
                            res = new MCSymTab(a.result.name + b.op + b.result.name);
                            res.id = MCSymTab.MCExprId.MCMatrix;
                            res.mcMat = new MCMat();
                            res.simplified_Str = a.result.simplified_Str + b.op + b.result.simplified_Str;
                            // Matrix sums keep the plain joined text, and MCMat.add reports any
                            // failure through its code.
                            MCMat.MCMatError rcMat = MCMat.add(a.result.mcMat, b.result.mcMat, res.mcMat, this, level + 1);
                            if (rcMat != MCMat.MCMatError.NOERROR) {
                                throw new Exception("Fehler bei Addition der Matrizen!:\r\n" +
                                    "[" + a.result.name + "] + [" + b.result.name + "] :\r\nrc = " + rcMat.ToString());
                            }
                        } else {
                            // A scalar plus a matrix, or any other mix of kinds, throws.
                            throw new Exception("Fehler bei Addition!\nAddition dieser Operanden nicht möglich!:\r\n" +
                                "[" + a.result.name + "] + [" + b.result.name + "]");
                        }
                        a.result = res;
                        break;
                    case '-':
                        if (a.result.isScalar() && b.result.isScalar()) {
                            res = new MCSymTab(a.result.name + b.op + b.result.name);
                            res.id = MCSymTab.MCExprId.MCScalar;
                            // Scalar differences use MCScalar's '-' operator.
                            res.mcScalar = a.result.mcScalar - b.result.mcScalar;
                            if (a.result.mcScalar.isFixValue() && b.result.mcScalar.isFixValue()) {
                                res.mcScalar.substituteFlag = true;
                                res.simplified_Str = res.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            } else {
                                // The subtrahend's text is negated term by term before being
                                // added.
                                res.simplified_Str = minusBraces(a.result.simplified_Str, b.result.simplified_Str, level + 1);
                            }
                        } else if (a.result.isMatrix() && b.result.isMatrix()) {
                            res = new MCSymTab(a.result.name + b.op + b.result.name);
                            res.id = MCSymTab.MCExprId.MCMatrix;
                            res.mcMat = new MCMat();
                            res.simplified_Str = a.result.simplified_Str + b.op + b.result.simplified_Str;
                            MCMat.MCMatError rcMat = MCMat.minus(a.result.mcMat, b.result.mcMat, res.mcMat, this, level + 1);
                            if (rcMat != MCMat.MCMatError.NOERROR) {
                                throw new Exception("Fehler bei Subtraktion dieser Matrizen!\r\n" +
                                    "[" + a.result.name + "] - [" + b.result.name + "] :\r\nrc = " + rcMat.ToString());
                            }
                        } else {
                            throw new Exception("Fehler bei Subtraktion!\nSubtraktion dieser Operanden nicht möglich!:\r\n" +
                                "[" + a.result.name + "] - [" + b.result.name + "]");
                        }
                        a.result = res;
                        break;
                    default:
                        // Every l2 entry after the first carries '+' or '-', because the first
                        // pass adds only operands that opened a new product.
                        throw new Exception("Unerwartetes Zeichen '" + b.op.ToString() + "' in Formel!\r\n" +
                            "[" + a.result.name + "] " + b.op.ToString() + " [" + b.result.name + "]");
                }
            }
            // After the last fold, a.result holds the whole expression.
            res = a.result;
            l1.Clear();
            l2.Clear();
            // The combined result is run through the tolerance step again, and a fixed value is
            // written as a number.
            if (res.isScalar()) {
                res.mcScalar.alterWithTolerance(mcOpt);
                if (res.mcScalar.isFixValue()) {
                    res.mcScalar.substituteFlag = true;
                    res.simplified_Str = res.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                }
            } else if (res.isMatrix()) {
                res.mcMat.alterWithTolerance(mcOpt);
            } 
            return res;
        }

        /// <summary>
        /// Builds the operand texts and lets the string form of doOperation combine them. A
        /// user-defined scalar gives its name unless substituteFlag is set, in which case it gives
        /// its value. c carries only the resulting str_value.
        /// </summary>
        public static MCExprOpError doOperation(out MCScalar c, MCExprSymbolicOp op, MCScalar a, MCScalar b) {
            string sa;
            string sb = string.Empty;
            // Example: a user scalar named x contributes "x" when substituteFlag is false and its
            // readable value when the flag is set.
            if (a.isUserDefined()) {
                sa =a.substituteFlag ? a.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false) : a.name;
            } else {
                // A scalar that is not user-defined always contributes its readable value, built
                // with the true flag.
                sa = a.getValueAsReadableString(MCOptions.MCPrecision.HIGH, true);
            }
            // For preceding minus and squared, b is ignored and its text stays empty. The same
            // happens when b is null.
            if ((op != MCExprSymbolicOp.MCOP_PRECEDING_MINUS) && (op != MCExprSymbolicOp.MCOP_SQUARED) && (b != null)) {
                if (b.isUserDefined()) {
                    sb =b.substituteFlag ? b.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false) : b.name;
                } else {
                    sb = b.getValueAsReadableString(MCOptions.MCPrecision.HIGH, true);
                }
            }
            // c is created only after both texts are built, and only its str_value is written.
            c = new MCScalar();
            // The return code of the string form is passed straight to the caller.
            return MCExpression.doOperation(out c.str_value, op, sa, sb);
        }

        /// <summary>
        /// Writes str1 divided by str2 as text, adding brackets and moving signs. It does no
        /// term-by-term expansion.
        /// </summary>
        protected string divideBraces_formerVersion(string str1, string str2, int level) {
            string res = string.Empty;
            string ssa, ssb;
            bool rm = false, sm = false;
            string snum = string.Empty, sden = string.Empty;
            // A numerator that needs brackets for multiplication is wrapped. Its sign is then
            // inside the brackets, so rm stays false.
            if (isToBraceableMulOperand(str1)) {
                ssa = "(" + str1 + ")";
            } else {
                ssa = str1;
                // rm records a leading minus on an unbracketed numerator. Reading str1[0] requires
                // a non-empty str1.
                rm = str1[0] == '-';
            }
            // When str2 is a single fraction snum/sden, dividing by it is written as multiplying
            // by sden over snum.
            if (isSingleFraction(str2, ref snum, ref sden)) {
                if (sden[0] == '-') {
                    // Example: when isSingleFraction yields snum b and sden -c for numerator a,
                    // the '-' is dropped from sden, so ssa becomes a*c and then -a*c, and the
                    // result is -a*c/b.
                    ssa = ssa + "*" + sden.Substring(1);
                    if (rm) {
                        // With a negative numerator the two minuses cancel, so the leading '-' of
                        // ssa is removed.
                        ssa = ssa.Substring(1);
                    } else
                        ssa = '-' + ssa;
                } else
                    ssa = ssa + "*" + sden;
                // The fraction's numerator becomes the new divisor.
                ssb = snum;
                // A minus on the new denominator is moved to the numerator, and two minuses
                // cancel. Example: snum -b and sden c with str1 a give -a*c/b.
                if (ssb[0] == '-') {		// transcribe last minus to numerator
                    if (ssa[0] == '-') {
                        ssa = ssa.Substring(1);
                        ssb = ssb.Substring(1);
                    } else {
                        ssa = "-" + ssa;	
                        ssb = ssb.Substring(1);
                    }
                }
            } else {
                // A divisor that needs brackets is wrapped, and sm stays false, so its sign is not
                // moved.
                if (isToBraceableDivOperand(str2)) {
                    ssb = "(" + str2 + ")";
                } else {
                    ssb = str2;
                    sm = str2[0] == '-';
                }
                // When both operands start with '-', both signs are dropped. Example: -a over -b
                // gives a/b. When only the divisor is negative, its sign goes into the numerator
                // through negative().
                if (rm && sm) {
                    ssa = str1.Substring(1);
                    ssb = str2.Substring(1);
                } else if (sm) {                // negative(str1)/str2.Substring(1) 
                    // negative() flips every term of str1, and the result is bracketed again when
                    // it needs brackets as a factor.
                    ssa = negative(str1, level);
                    if (isToBraceableMulOperand(ssa)) {
                        ssa = "(" + ssa + ")";
                    }
                    ssb = str2.Substring(1);
                }
            }
            // Example: a over b+c gives a/(b+c) when the helper asks for brackets around the
            // divisor.
            res = ssa + "/" + ssb;
            return res;
        }

        /// <summary>
        /// Divides str1 by str2 as text. When the numerator has more symbol or number matches than
        /// a small divisor that is a single term, each additive term of the numerator is divided
        /// separately. Otherwise divideBraces_formerVersion writes one quotient. The pieces are
        /// simplified at the caller's level.
        /// </summary>
        protected string divideBraces(string str1, string str2, int level) {
            string sStr;
            int i;
            string result = string.Empty;

            // Matches are counted with the unanchored rxSymbolOrNumber pattern over each whole
            // text.
            MatchCollection matchesNum = rxSymbolOrNumber.Matches(str1);
            MatchCollection matchesDen = rxSymbolOrNumber.Matches(str2);
            // Small or sum-heavy denominators go to divideBraces_formerVersion, which only places
            // brackets and moves signs.
            if (matchesNum.Count <= matchesDen.Count || matchesDen.Count > Const_MaxDenThresholdForNewDivideBraces) {
                result = divideBraces_formerVersion(str1, str2, level);
                return result;
            }

            MCExprSOperand m;

            List<MCExprSOperand> l1 = new List<MCExprSOperand>();

            // The divisor is split into operator-prefixed partial expressions, and each is
            // simplified and stored with its operator.
            for (i = 0; i < str2.Length; i++) {
                sStr = determineNextPartialExpression(str2.Substring(i));
                if (sStr == null) {
                    throw new Exception("Unerwarteter Teilausdruck in multiplyBraces - str2!:\r\n" + limitedOnEPSL(str2));
                }
                // Only pieces after position 0 are checked, so a divisor that starts with '-' can
                // still be expanded.
                if (i > 0) {
		            // A '+' or '-' after position 0 means the divisor is a sum, which is not
		            // expanded term by term, so the whole quotient is built by
		            // divideBraces_formerVersion instead.
		            if ((sStr[0] == '+') || (sStr[0] == '-')) {
                        // calculates symbolic without braces
                        l1.Clear();
		                l1 = null;
		                result = divideBraces_formerVersion(str1, str2, level);
		                return result;
		            }
	            }
                m = new MCExprSOperand();
                // The operator character, if any, is dropped before the piece is simplified.
                m.result = simplify(sStr.Substring(isBasicOperator(sStr[0]) ? 1 : 0), level);
                // A first piece without a sign gets '+' as its operator.
                m.op = isBasicOperator(sStr[0]) ? sStr[0] : '+';
                // In the divisor, a '*' factor ends up in the result's denominator, so it is
                // checked with isToBraceableDivOperand. A '/' factor ends up multiplied into the
                // numerator, so it is checked with isToBraceableMulOperand.
                if ((m.op == '*' && isToBraceableDivOperand(m.result.simplified_Str)) || (m.op == '/' && isToBraceableMulOperand(m.result.simplified_Str))) {
                    m.result.simplified_Str = "(" + m.result.simplified_Str + ")";
                } else {
                    // Example: in the divisor c*d, the piece c is followed by '*', so c is wrapped
                    // when isToBraceableDivOperand asks for it, since it will stand inside a
                    // product in the denominator.
                    int idx = i + sStr.Length;
                    if (idx < str2.Length) {
                        if (str2[idx] == '*' || str2[idx] == '/') {
                            if (isToBraceableDivOperand(m.result.simplified_Str)) {		// only change if not already done
                                m.result.simplified_Str = "(" + m.result.simplified_Str + ")";
                            }
                        }
                    }
                }
                l1.Add(m);
                i += sStr.Length - 1;
            }
            List<MCExprSOperand> l2 = new List<MCExprSOperand>();
            // The numerator is split the same way, with product bracket rules: '*' factors are
            // checked as multiplication operands and '/' factors as divisors.
            for (i = 0; i < str1.Length; i++) {
                sStr = determineNextPartialExpression(str1.Substring(i));
                if (sStr == null) {
                    throw new Exception("Unerwarteter Teilausdruck in multiplyBraces - str1!:\r\n" + limitedOnEPSL(str1));
                }
                m = new MCExprSOperand();
                m.result = simplify(sStr.Substring(isBasicOperator(sStr[0]) ? 1 : 0), level);
                m.op = isBasicOperator(sStr[0]) ? sStr[0] : '+';
		        if (m.op == '*' && isToBraceableMulOperand(m.result.simplified_Str) || m.op == '/' && isToBraceableDivOperand(m.result.simplified_Str)) {
                    m.result.simplified_Str = "(" + m.result.simplified_Str + ")";
                } else {
                    int idx = i + sStr.Length;
                    if (idx < str1.Length) {
                        if (str1[idx] == '*' || str1[idx] == '/') {
                            if (isToBraceableMulOperand(m.result.simplified_Str)) {		// only change if not already done
                                m.result.simplified_Str = "(" + m.result.simplified_Str + ")";
                            }
                        }
                    }
                }
                l2.Add(m);
                i += sStr.Length - 1;
            }

            MCExprSOperand mco;
            MCExprSOperand mcoLast = new MCExprSOperand();

            bool first = true;

            // Each numerator term collects its following '*' factors into strNum and its '/'
            // factors into strDen, up to the next '+' or '-'. Each term is then divided by the
            // divisor. Example: (a+b)/c gives a/c+b/c when no brackets are needed.
            for (int ii = 0; ii < l2.Count; ii++) {
                // strNum starts with the term's first operand and then absorbs its '*' factors.
                string strNum = l2[ii].result.simplified_Str;
                // opLast keeps the term's sign, so op can be restored after each divisor entry.
                char opLast = l2[ii].op;
                char op = opLast;
                string strDen = string.Empty;
                while (ii + 1 < l2.Count) {
		            mcoLast = l2[ii + 1];
                    if (mcoLast.op == '*') {
			            strNum = strNum + mcoLast.op + mcoLast.result.simplified_Str;
			            ii++;
		            } else if (mcoLast.op == '/') {
                        // Several '/' factors in one term are joined with '*'. Example: a/b/c
                        // gives strDen b*c.
                        if (strDen.Length > 0) {
                            strDen = strDen + "*" + mcoLast.result.simplified_Str;
                        } else {
                            strDen = mcoLast.result.simplified_Str;
                        }
                        ii++;
                    } else
                        break;	// break from the inner loop
                }
                // The term's joined numerator and denominator are wrapped when they need brackets
                // as products.
                if (isToBraceableMulOperand(strNum)) {
                    strNum = "(" + strNum + ")";
                }
                if (isToBraceableMulOperand(strDen)) {
                    strDen = "(" + strDen + ")";
                }
                // The divisor reaching this point has no '+' or '-' after its start. Each entry it
                // takes first absorbs the '*' and '/' factors that follow it.
                for (int jj = 0; jj < l1.Count; jj++) {
                    string strNumL = l1[jj].result.simplified_Str;
		            // A term's sign is '-' when the numerator term and the divisor have opposite
		            // signs, and '+' otherwise. Example: (a-b)/(-c) gives -a/c+b/c.
		            if ((op == '+' && l1[jj].op == '-') || (op == '-' && l1[jj].op == '+')) {
			            op = '-';
		            } else
			            op = '+';
			        // "1" is a placeholder. The first '/' factor of the divisor replaces it, and
			        // while it stays "1" no "*1" is written.
			        string strDenL = "1";
                    while (jj + 1 < l1.Count) {
                        mco = l1[jj + 1];
			            if (mco.op == '*') {
				            strNumL = strNumL + mco.op + mco.result.simplified_Str;
				            jj++;
			            } else if (mco.op == '/') {
                            // While strDenL is still the number one, the first '/' factor replaces
                            // it instead of being appended.
                            if (isNumberOne(strDenL)) {
                                strDenL = mco.result.simplified_Str;
                            } else
                                strDenL = strDenL + "*" + mco.result.simplified_Str;
                            jj++;
				        } else
					        break;	// break from the inner loop
		            }
                    if (isToBraceableMulOperand(strDenL)) {
                        strDenL = "(" + strDenL + ")";
                    }
                    if (isToBraceableMulOperand(strNumL)) {
                        strNumL = "(" + strNumL + ")";
                    }
                    string strDenT;
		            // The new denominator is the numerator term's own divisors times the divisor's
		            // factors. The divisor's own '/' factors were moved into the numerator as
		            // strDenL.
		            if (strDen.Length == 0 && strNumL.Length == 0) {
                        strDenT = string.Empty;
                    } else if (strDen.Length > 0 && strNumL.Length == 0) {
			            strDenT = strDen;
                    } else if (strDen.Length == 0 && strNumL.Length > 0) {
			            strDenT = strNumL;
		            } else {
			            strDenT = strDen + '*' + strNumL;
		            }

                    // The first term written drops a leading '+', and every later term writes its
                    // sign.
                    if (first && op == '+') {
			            result = result + strNum;
		            } else
			            result = result + op + strNum;
                    // A divisor with no '/' factors adds no "*1".
                    if (!isNumberOne(strDenL)) {
                        result = result + "*" + strDenL;
                    }
                    if (strDenT.Length > 0) {
                        if (isToBraceableDivOperand(strDenT)) {
                            strDenT = "(" + strDenT + ")";
                        }
                        result = result + "/" + strDenT;
                    }
                    // first turns false once any term is written, so every later term carries its
                    // sign.
                    first = false;
                    // op is reused by the sign rule inside the loop, so it is reset to the term's
                    // own operator before the next divisor entry.
                    op = opLast;
                }
            }
            l2.Clear();
            l2 = null;
            l1.Clear();
            l1 = null;
            return result;
        }

        /// <summary>
        /// Distributes a product of two sums into a sum of products, taking every term of str1
        /// times every term of str2. Each term's '/' factors are merged into one denominator.
        /// Example: (a+b)*(c-d) gives a*c-a*d+b*c-b*d when no brackets are needed.
        /// </summary>
        protected string multiplyBraces(string str1, string str2, int level) {
            string sStr;
            int i;
            string result = string.Empty;
            MCExprSOperand m;

            List<MCExprSOperand> l1 = new List<MCExprSOperand>();

            // Both factors are split into operator-prefixed pieces, each simplified at the
            // caller's level. The bracket rules match those used for the numerator in
            // divideBraces.
            for (i = 0; i < str1.Length; i++) {
                sStr = determineNextPartialExpression(str1.Substring(i));
                if (sStr == null) {
                    throw new Exception("Unerwarteter Teilausdruck in multiplyBraces - str1!:\r\n" + limitedOnEPSL(str1));
                }
                m = new MCExprSOperand();
                m.result = simplify(sStr.Substring(isBasicOperator(sStr[0]) ? 1 : 0), level);
                m.op = isBasicOperator(sStr[0]) ? sStr[0] : '+';
                if (m.op == '*' && isToBraceableMulOperand(m.result.simplified_Str) || m.op == '/' && isToBraceableDivOperand(m.result.simplified_Str)) {
                    m.result.simplified_Str = "(" + m.result.simplified_Str + ")";
                } else {
                    int idx = i + sStr.Length;
                    if (idx < str1.Length) {
                        if (str1[idx] == '*' || str1[idx] == '/') {
                            if (isToBraceableMulOperand(m.result.simplified_Str)) {		// only change if not already done
                                m.result.simplified_Str = "(" + m.result.simplified_Str + ")";
                            }
                        }
                    }
                }
                l1.Add(m);
                i += sStr.Length - 1;
            }
            List<MCExprSOperand> l2 = new List<MCExprSOperand>();
            for (i = 0; i < str2.Length; i++) {
                sStr = determineNextPartialExpression(str2.Substring(i));
                if (sStr == null) {
                    throw new Exception("Unerwarteter Teilausdruck in multiplyBraces - str2!:\r\n" + limitedOnEPSL(str2));
                }
                m = new MCExprSOperand();
                m.result = simplify(sStr.Substring(isBasicOperator(sStr[0]) ? 1 : 0), level);
                m.op = isBasicOperator(sStr[0]) ? sStr[0] : '+';
                if (m.op == '*' && isToBraceableMulOperand(m.result.simplified_Str) || m.op == '/' && isToBraceableDivOperand(m.result.simplified_Str)) {
                    m.result.simplified_Str = "(" + m.result.simplified_Str + ")";
                } else {
                    int idx = i + sStr.Length;
                    if (idx < str2.Length) {
                        if (str2[idx] == '*' || str2[idx] == '/') {
                            if (isToBraceableMulOperand(m.result.simplified_Str)) {		// only change if not already done
                                m.result.simplified_Str = "(" + m.result.simplified_Str + ")";
                            }
                        }
                    }
                }
                l2.Add(m);
                i += sStr.Length - 1;
            }
            MCExprSOperand mco;
            MCExprSOperand mcoLast = new MCExprSOperand();

            bool first = true;
            // Each str1 term collects its '*' factors into strNum and its '/' factors into strDen
            // before it is combined with every str2 term.
            for (int ii = 0; ii < l1.Count; ii++) {
                string strNum = l1[ii].result.simplified_Str;
                char opLast = l1[ii].op;
                char op = opLast;
                string strDen = string.Empty;
                while (ii + 1 < l1.Count) {
		            mcoLast = l1[ii + 1];
                    if (mcoLast.op == '*') {
			            strNum = strNum + mcoLast.op + mcoLast.result.simplified_Str;
			            ii++;
		            } else if (mcoLast.op == '/') {
                        if (strDen.Length > 0) {
                            strDen = strDen + "*" + mcoLast.result.simplified_Str;
                        } else {
                            strDen = mcoLast.result.simplified_Str;
                        }
                        ii++;
                    } else
                        break;	// break from the inner loop
                }
                if (isToBraceableMulOperand(strNum)) {
                    strNum = "(" + strNum + ")";
                }
                if (isToBraceableMulOperand(strDen)) {
                    strDen = "(" + strDen + ")";
                }
                // Each str2 term is built the same way, into strNumL and strDenL.
                for (int jj = 0; jj < l2.Count; jj++) {
                    string strNumL = l2[jj].result.simplified_Str;
		            // The product's sign is '-' when the two terms' signs differ, and '+' when
		            // they match.
		            if ((op == '+' && l2[jj].op == '-') || (op == '-' && l2[jj].op == '+')) {
			            op = '-';
		            } else
			            op = '+';
			        // strDenL starts empty, so a term without '/' factors adds nothing to the
			        // denominator.
			        string strDenL = string.Empty;
                    while (jj + 1 < l2.Count) {
                        mco = l2[jj + 1];
			            if (mco.op == '*') {
				            strNumL = strNumL + mco.op + mco.result.simplified_Str;
				            jj++;
			            } else if (mco.op == '/') {
                            if (strDenL.Length > 0) {
                                strDenL = strDenL + "*" + mco.result.simplified_Str;
                            } else {
                                strDenL = mco.result.simplified_Str;
                            }
                            jj++;
				        } else
					        break;	// break from the inner loop
		            }
                    if (isToBraceableMulOperand(strDenL)) {
                        strDenL = "(" + strDenL + ")";
                    }
                    if (isToBraceableMulOperand(strNumL)) {
                        strNumL = "(" + strNumL + ")";
                    }
                    string strDenT;
		            // The combined denominator joins both terms' denominators. Example:
		            // (a/b)*(c/d) gives strDen b and strDenL d, so the product is written
		            // a*c/(b*d) when brackets are needed.
		            if (strDen.Length == 0 && strDenL.Length == 0) {
                        strDenT = string.Empty;
                    } else if (strDen.Length > 0 && strDenL.Length == 0) {
			            strDenT = strDen;
                    } else if (strDen.Length == 0 && strDenL.Length > 0) {
			            strDenT = strDenL;
		            } else {
			            strDenT = strDen + '*' + strDenL;
		            }

                    // The product text always joins strNum and strNumL with '*', even when either
                    // one is a plain number.
                    if (first && op == '+') {
			            result = result + strNum + "*" + strNumL;
		            } else
			            result = result + op + strNum + "*" + strNumL;
                    if (strDenT.Length > 0) {
                        if (isToBraceableDivOperand(strDenT)) {
                            strDenT = "(" + strDenT + ")";
                        }
                        result = result + "/" + strDenT;
                    }
                    first = false;
                    // op is overwritten by the sign rule for each str2 term, so it is reset to the
                    // str1 term's operator.
                    op = opLast;
                }
            }
            l1.Clear();
            l1 = null;
            l2.Clear();
            l2 = null;
            return result;
        }

        /// <summary>
        /// Flips the sign of each additive term of str1. '*' and '/' factors stay with their term,
        /// and '/' factors are gathered into one denominator. Example: a-b*c/d gives -a+b*c/d when
        /// no brackets are needed.
        /// </summary>
        protected string negative(string str1, int level) {
            string sStr;
            int i;
            string result = string.Empty;
            MCExprSOperand m;

            List<MCExprSOperand> l1 = new List<MCExprSOperand>();
            // str1 is split into operator-prefixed pieces as in multiplyBraces, each simplified at
            // the caller's level.
            for (i = 0; i < str1.Length; i++) {
                sStr = determineNextPartialExpression(str1.Substring(i));
                if (sStr == null) {
                    throw new Exception("Unerwarteter Teilausdruck in negative()!:\r\n" + limitedOnEPSL(str1));
                }
                m = new MCExprSOperand();
                m.result = simplify(sStr.Substring(isBasicOperator(sStr[0]) ? 1 : 0), level);
                m.op = isBasicOperator(sStr[0]) ? sStr[0] : '+';
                if (m.op == '*' && isToBraceableMulOperand(m.result.simplified_Str) || m.op == '/' && isToBraceableDivOperand(m.result.simplified_Str)) {
                    m.result.simplified_Str = "(" + m.result.simplified_Str + ")";
                } else {
                    int idx = i + sStr.Length;
                    if (idx < str1.Length) {
                        if (str1[idx] == '*' || str1[idx] == '/') {
                            if (isToBraceableMulOperand(m.result.simplified_Str)) {		// only change if not already done
                                m.result.simplified_Str = "(" + m.result.simplified_Str + ")";
                            }
                        }
                    }
                }
                l1.Add(m);
                i += sStr.Length - 1;
            }
            MCExprSOperand mco = new MCExprSOperand();
            bool first = true;
            for (int ii = 0; ii < l1.Count; ii++) {
                string strNum = l1[ii].result.simplified_Str;
                char op;
                // A term must begin with '+' or '-'. The first term counts as '+' when it has no
                // sign. A term starting with any other operator throws.
                if (l1[ii].op == '+') {
                    op = '-';
                } else if (l1[ii].op == '-') {
                    op = '+';
                } else
                    throw new Exception("Unerwarteter Operator in Vorzeichenumkehr!:\r\n" + limitedOnEPSL(str1));
                string strDen = string.Empty;
                // The term's '*' factors join strNum and its '/' factors join strDen, so only the
                // term's leading sign flips.
                while (ii + 1 < l1.Count) {
                    mco = l1[ii + 1];
                    if (mco.op == '*') {
                        strNum = strNum + mco.op + mco.result.simplified_Str;
                        ii++;
                    } else if (mco.op == '/') {
                        if (strDen.Length == 0) {
                            strDen = mco.result.simplified_Str;
                        } else {
                            strDen = strDen + "*" + mco.result.simplified_Str;
                        }
                        ii++;
                    } else
                        break; // break from the inner loop
                }
                if (isToBraceableMulOperand(strNum)) {
                    strNum = "(" + strNum + ")";
                }
                // A leading '+' is dropped only for the first term, so the result never starts
                // with '+'.
                if (first && op == '+') {
                    result = result + strNum;
                } else {
                    result = result + op + strNum;
                }
                // Example: a/b/c gives strNum a and strDen b*c, which is written as -a/(b*c) when
                // brackets are needed.
                if (strDen.Length > 0) {
                    if (isToBraceableDivOperand(strDen)) {
                        strDen = "(" + strDen + ")";
                    }
                    result = result + "/" + strDen;
                }
                first = false;
            }
            l1.Clear();
            l1 = null;
            return result;
        }


        /// <summary>
        /// Joins the two texts with the PLUS form of the string doOperation, which decides the
        /// resulting layout.
        /// </summary>
        protected string addBraces(string str1, string str2) {
            string result;
            MCExpression.doOperation(out result, MCExprSymbolicOp.MCOP_PLUS, str1, str2);
            return result;
        }

        /// <summary>
        /// a - b is written as the sum of a and the negated text of b. Example: x - (y-z) becomes
        /// the sum of x and -y+z.
        /// </summary>
        protected string minusBraces(string str1, string str2, int level) {
            string result;
            MCExpression.doOperation(out result, MCExprSymbolicOp.MCOP_PLUS, str1, negative(str2, level));
            return result;
        }

        /// <summary>
        /// Holds one operand's result and the operator in front of it.
        /// </summary>
        protected class MCExprSOperand {
            /// <summary>
            /// result holds the operand's simplified kind, value and text. The folding passes in
            /// simplify replace it with the combined result.
            /// </summary>
            public MCSymTab result;
            /// <summary>
            /// op is the operator character in front of the operand. It is 'q' for the first
            /// operand in simplify and '+' for an unsigned first piece in the text helpers.
            /// </summary>
            public char op;

            public MCExprSOperand() {
            }
        }
    }
}
