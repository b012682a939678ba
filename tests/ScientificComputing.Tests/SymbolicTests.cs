/*
 * Checks the symbolic side of the MCAnalysis library: derivatives, integrals, sums and products,
 * simplification, and the storing of results as functions. Most cases go through typeSymbolic,
 * which evaluates an input line numerically, simplifies it and passes the simplified string
 * through the plausibility step. When a number came out, it then checks that the final text
 * evaluates to nearly the same number. integrate calls the symbolic integration directly, and
 * abstractFct puts an abstract function into the shared list. Every evaluator built in a test
 * reads the same three lists, and xUnit creates a new instance of the class for each test, so
 * anything a test adds is not seen by another test.
 */
using System;
using System.Collections.Generic;
using MCAnalysis;
using Xunit;

namespace ScientificComputing.Tests
{
    public class SymbolicTests
    {
        /// <summary>
        /// The numeric evaluation and the cross-check use these values, for example x = 2. The
        /// order matters: scalars[0] must stay x, because integrate uses it as the integration
        /// variable.
        /// </summary>
        private readonly List<MCScalar> scalars = new List<MCScalar> {
            new MCScalar("x", 2.0, MCScalar.MCScalarType.VARIABLE), new MCScalar("a", 3.0, MCScalar.MCScalarType.VARIABLE),
            new MCScalar("b", 5.0, MCScalar.MCScalarType.VARIABLE), new MCScalar("k", 0.0, MCScalar.MCScalarType.VARIABLE) };
        /// <summary>
        /// Starts empty; VectorIsDerivedElementByElement adds its vector here before it builds the
        /// evaluator that has to find it.
        /// </summary>
        private readonly List<MCMat> mats = new List<MCMat>();
        /// <summary>
        /// Receives the functions stored by typeSymbolic through placeMCFctInList and those made by
        /// abstractFct, so later evaluations in the same test can resolve them.
        /// </summary>
        private readonly List<MCFct> fcts = new List<MCFct>();

        // MainWindow's launchedActionWorker with "symbolisch" checked (numeric eval, simplify,
        // plausibility, cross-check) and the storing of a non-number result as a function
        private string typeSymbolic(string line)
        {
            // The limit of 2 splits only at the first '='. "g = a*b+a*b" gives the target "g",
            // while a line without '=' gives one part, so the target stays empty and
            // parts[parts.Length - 1] is the whole line.
            string[] parts = line.Split(new[] { '=' }, 2);
            string target = parts.Length == 2 ? MCExpression.getPreparedNameString(parts[0]) : string.Empty;
            MCFct inFct = new MCFct(string.Empty, MCExpression.prepareForProcessing(parts[parts.Length - 1]));
            MCExpressionEval ev = new MCExpressionEval(scalars, mats, fcts);
            // When the expression holds exclusive functions there is no numeric result, and the
            // cross-check below is skipped.
            MCSymTab result = ev.containsExclusiveFunctions(inFct.fctStr) ? null : ev.eval(inFct, 0);
            MCSymTab simplified = new MCExpressionSimplify(ev).simplify(inFct);
            // The plausibility step works on the simplified string, and its output is the text the
            // tests compare.
            string text = new MCExpressionPlausibility(ev, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility(simplified.simplified_Str);
            // For "Int(x*x,x)[0,3]" the numeric result is 9, and the text "9" evaluates to 9
            // again, so the difference is within 0.001.
            if (result != null)
                Assert.True(MCVarious.deltaPrecision(result.mcScalar, ev.eval(text, 0).mcScalar) <= 0.001);
            // (MCVarious.validationCheck shows a WPF message box, which Mono cannot load)
            if (target.Length > 0 && !MCExpression.isSingleNumber(text, out double _))
                MCVarious.placeMCFctInList(scalars, mats, fcts, new MCFct(target, text));
            // The returned text is stored as a function only when a target was given and the text
            // is not a single number, so "g" is stored with "2*a*b" but a plain number would not
            // be stored.
            return text;
        }

        // MCWindowOpFctInt's symbolic worker
        private MCIntegration.MCIntegrationReturnCode integrate(string f, bool definite, double a, double b, out MCIntegrationResult r)
        {
            // a and b are set for every call, but the tests only check a value when definite is
            // true. The integrand goes in as a function named "IntFct".
            MCIntegrationParameters p = new MCIntegrationParameters { mcFct = new MCFct("IntFct", f), variable = scalars[0], isBestimmt = definite,
                a = new MCScalar(a), b = new MCScalar(b), method = MCIntegrationParameters.MCIntegrationMethod.symbolisch };
            // The return code is passed back unchanged, and the antiderivative string and value
            // come back through r.
            return MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(new MCExpressionEval(scalars, mats, fcts)), p, out r);
        }

        private MCFct abstractFct(string name, string dependencies)
        {
            // The dependencyStr lists the variables the function depends on, so a derivative with
            // respect to any other variable can come out as 0.
            MCFct f = new MCFct(name) { mcFctAbstract = MCFct.MCFctAbstract.IS_ABSTRACT, dependencyStr = dependencies };
            // The function must be in fcts before typeSymbolic builds its evaluator, or the name
            // would not resolve; it is returned so the caller can attach derivative guidelines.
            fcts.Add(f);
            return f;
        }

        [Fact]
        public void DerivativeOfXCubedIsThreeXSquared()
        {
            // x*x*x gives 3*x², which the simplifier writes as sqr.
            Assert.Equal("3*sqr(x)", typeSymbolic("Diff(x*x*x,x)"));
        }

        [Fact]
        public void DefiniteIntegralGivesItsValueAndTheAntiderivative()
        {
            // ∫₀³ x² dx = 27/3 = 9.
            Assert.Equal("9", typeSymbolic("Int(x*x,x)[0,3]"));
            Assert.Equal(MCIntegration.MCIntegrationReturnCode.NO_ERROR, integrate("x*x", true, 0, 3, out MCIntegrationResult r));
            Assert.Equal("pow(x,3)/3", r.integralResultStr);
            // The value is compared to 12 decimals: (3³ − 0)/3 = 9.
            Assert.Equal(9.0, r.resultValue.d_value, 12);
        }

        [Fact]
        public void IndefiniteIntegralOfSine()
        {
            Assert.Equal("-cos(x)", typeSymbolic("Int(sin(x),x)"));
        }

        [Fact]
        public void SumAndProductAreWrittenOut()
        {
            // 1+2+…+10 = 55 and 1·2·3·4·5 = 120. The value 0 stored for k does not matter, because
            // k is the running index.
            Assert.Equal("55", typeSymbolic("Sum(k,k)[1,10]"));
            Assert.Equal("120", typeSymbolic("Product(k,k)[1,5]"));
        }

        [Fact]
        public void SymbolicResultWithATargetIsStoredAsFunction()
        {
            // The two equal terms join into 2*a*b, which is not a number, so it is stored under
            // "g", as the next line checks.
            Assert.Equal("2*a*b", typeSymbolic("g = a*b+a*b"));
            Assert.Equal("2*a*b", fcts.Find(f => f.name == "g").fctStr);
        }

        [Fact]
        public void IntegrandWithoutRuleReportsNoSolution()
        {
            // No rule applies to x*sin(x), so the result string keeps the integral as written.
            Assert.Equal(MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION, integrate("x*sin(x)", false, 0, 0, out MCIntegrationResult r));
            Assert.Equal("Int(x*sin(x),x)", r.integralResultStr);
            // with bounds the unsolved part stays an integral the evaluator computes
            Assert.Equal("Int(x*sin(x),x)[0,1]", typeSymbolic("Int(x*sin(x),x)[0,1]"));
        }

        /// <summary>
        /// (x+1)*(x-1) is first multiplied out to x² − 1 and then integrated term by term, giving
        /// pow(x,3)/3-x.
        /// </summary>
        [Theory]
        [InlineData("cos(2*x+1)", "sin(2*x+1)/2")]
        [InlineData("1/x", "ln(abs(x))")]
        [InlineData("pow(2,x)", "1.442695040888963*pow(2,x)")]
        [InlineData("(x+1)*(x-1)", "pow(x,3)/3-x")]
        public void IntegrationRules(string f, string antiderivative)
        {
            Assert.Equal(MCIntegration.MCIntegrationReturnCode.NO_ERROR, integrate(f, false, 0, 0, out MCIntegrationResult r));
            Assert.Equal(antiderivative, r.integralResultStr);
        }

        [Fact]
        public void AbstractFunctionUsesItsGuidelineOrStaysSymbolic()
        {
            MCFct f = abstractFct("f", "x");
            // With this first-order guideline, Diff(f,x) turns into its guideStr.
            f.mcFctDerGuideList.Add(new MCFctDerGuide { gradeOfDerivative = 1, dependencyStr = "x", guideStr = "2*f" });
            Assert.Equal("2*f", typeSymbolic("Diff(f,x)"));
            // f depends only on x, so its derivative with respect to a is 0.
            Assert.Equal("0", typeSymbolic("Diff(f,a)"));
            f.mcFctDerGuideList[0].active = false;
            // With the guideline switched off, the product rule leaves Diff(f,x) unevaluated:
            // Diff(f,x)*x + f*1.
            Assert.Equal("Diff(f,x)*x+f", typeSymbolic("Diff(f*x,x)"));
            // Nested derivatives of the abstract function fold into one DiffN with order 2.
            Assert.Equal("DiffN(f,x,2)", typeSymbolic("Diff(Diff(f,x),x)"));
        }

        /// <summary>
        /// At x = 2, max(x,1) equals x, so the slope is 1; the value is checked to 6 decimals.
        /// </summary>
        [Fact]
        public void EvalFallsBackToTheNumericDerivative()
        {
            // max() has no symbolic derivative
            Assert.Equal(1.0, new MCExpressionEval(scalars, mats, fcts).eval("Diff(max(x,1),x)").mcScalar.d_value, 6);
        }

        [Fact]
        public void LongSumGoesTermByTerm()
        {
            // a*(1+…+100) = 5050*a.
            Assert.Equal("5050*a", typeSymbolic("Sum(a*k,k)[1,100]"));
            // sin(k*a) has no closed sum, and the failure surfaces as an exception whose message
            // names NO_SYMBOLIC_SOLUTION.
            Exception e = Assert.Throws<Exception>(() => typeSymbolic("Sum(sin(k*a),k)[1,50]"));
            Assert.Contains("NO_SYMBOLIC_SOLUTION", e.Message);
        }

        /// <summary>
        /// The expected -2 treats i*i as -1, and (a+b)*(a-b) is multiplied out to a difference of
        /// squares.
        /// </summary>
        [Theory]
        [InlineData("x/2+x/3", "5*x/6")]
        [InlineData("sqrt(x)*sqrt(x)", "x")]
        [InlineData("2*i*i", "-2")]
        [InlineData("(a+b)*(a-b)", "sqr(a)-sqr(b)")]
        public void PlausibilityJoinsFactorsAndTerms(string expr, string text)
        {
            Assert.Equal(text, typeSymbolic(expr));
        }

        [Fact]
        public void ProductIsSplitIntoNumeratorAndDenominator()
        {
            // MCAnaWindowActOpFctPolDiv and the log branch of the simplifier
            MCExpressionPlausibility pl = new MCExpressionPlausibility(new MCExpressionEval(scalars, mats, fcts), MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
            // The outer factor -a times the bracket (b/x) is classified as a product.
            MCExpressionPlausibility.MCPlausibilityTerm t = pl.getTermTypeData("-a*(b/x)");
            Assert.Equal(MCExpressionPlausibility.MCPlausibilityTermType.PRODUCT, t.getTermType());
            // Unifying pulls the sign out into negative and collects a and b over the single
            // denominator x.
            MCExpressionPlausibility.MCPlausibilityTermFraction u = Assert.IsType<MCExpressionPlausibility.MCPlausibilityTermFraction>(pl.unifyProductOrFractionTerm(t));
            Assert.True(u.negative);
            Assert.Equal("a*b", u.num);
            Assert.Equal("x", u.den);
        }

        [Fact]
        public void VectorIsDerivedElementByElement()
        {
            // The vector has two rows and one column, and its entries are expression strings
            // rather than numbers.
            MCMat v = new MCMat("v", 2, 1, false);
            v.m[0, 0] = new MCScalar(string.Empty, "x");
            v.m[1, 0] = new MCScalar(string.Empty, "x*x");
            mats.Add(v);
            // The result is a matrix in r.mcMat, derived entry by entry: d(x)/dx = 1 and d(x*x)/dx
            // = 2*x.
            MCSymTab r = new MCExpressionSimplify(new MCExpressionEval(scalars, mats, fcts)).simplify("Diff(v,x)");
            Assert.Equal("1", r.mcMat.m[0, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, true));
            Assert.Equal("2*x", r.mcMat.m[1, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, true));
        }
    }
}
