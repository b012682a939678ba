/*
 * Calls the engine's numeric operations (derivatives, integrals, zeros, equation solving,
 * polynomial division, partial fractions and a data series export) by the steps their windows'
 * workers take, and checks the results against closed forms. All of them evaluate against per-test
 * lists in which x starts as a variable with value 0. valueOf and the zero searches work on that
 * one scalar, while integrate hands over a copy. Each helper fills the parameter object an
 * operation expects and returns its code, leaving the outputs in out values or in the parameter
 * object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using MCAnalysis;
using Xunit;

namespace ScientificComputing.Tests
{
    // The function operations through the engine calls their windows' workers make.
    public class FunctionsTests
    {
        private readonly List<MCScalar> scalars = new List<MCScalar> { new MCScalar("x", 0.0, MCScalar.MCScalarType.VARIABLE) };
        private readonly List<MCMat> mats = new List<MCMat>();
        private readonly List<MCFct> fcts = new List<MCFct>();

        /// <summary>
        /// Returns null when no scalar has that name.
        /// </summary>
        private MCScalar scalar(string name) => scalars.Find(s => s.name == name);

        private double valueOf(string text, double x)
        {
            // Sets the shared x in place, so later evaluations in the same test see the last
            // value.
            scalar("x").setValue(x);
            return new MCExpressionEval(scalars, mats, fcts).eval(MCExpression.prepareForProcessing(text)).mcScalar.d_value;
        }

        // MCWindowOpFctDiff.numericActionWorker with the variables of updateNumericParameters
        private MCScalar derive(string fct, params string[] vars)
        {
            MCNumericDerivativeParameters p = new MCNumericDerivativeParameters();
            foreach (string v in vars)
            {
                // Each listed name adds one element and raises n, so two names give a second or
                // mixed derivative. The elements hold the list's own scalars.
                p.m[p.n++] = new MCNumericDerivativeParameters.MCElement { diffVarScalar = scalar(v) };
            }
            p.mcFct = new MCFct("FctToDerive", fct);
            Assert.Equal(MCDerivative.MCDerivativeReturnCode.NO_ERROR,
                MCDerivative.doNumericDerivativeCalculation(new MCExpressionEval(new MCExpressionSimplify(scalars, mats, fcts)), p, out MCScalar d));
            return d;
        }

        [Fact]
        public void NumericDerivativeOfSinAtZeroIsOne()
        {
            Assert.Equal(1.0, derive("sin(x)", "x").d_value, 9);
            // After the derivative, x still reads 0, as before the call.
            Assert.Equal(0.0, scalar("x").d_value);
        }

        [Fact]
        public void SecondAndMixedDerivativesUseBothVariables()
        {
            scalars.Add(new MCScalar("y", 2.0, MCScalar.MCScalarType.VARIABLE));
            scalar("x").setValue(3.0);
            // x²y differentiated twice by x is 2y = 4; by x and then y it is 2x = 6 at x = 3.
            Assert.Equal(4.0, derive("x*x*y", "x", "x").d_value, 5);   // 2*y
            Assert.Equal(6.0, derive("x*x*y", "x", "y").d_value, 5);   // 2*x
        }

        // MCWindowOpFctInt.numericActionWorker
        private MCIntegration.MCIntegrationReturnCode integrate(string fct, double a, double b, MCIntegrationParameters.MCIntegrationMethod m, int n, out double[][,] data, out MCMat result)
        {
            MCIntegrationParameters p = new MCIntegrationParameters { a = new MCScalar(a), b = new MCScalar(b), variable = scalar("x").getCopy(), mcFct = new MCFct("f", fct), method = m, n = n };
            // The interval count is adjusted by ref for the chosen method before the integration
            // runs.
            MCIntegrationParameters.alterIntervalsToCorrectValue(m, ref p.n);
            return MCIntegration.doNumericIntegration(new MCExpressionEval(scalars, mats, fcts), p, out data, out result);
        }

        [Theory]
        [InlineData(MCIntegrationParameters.MCIntegrationMethod.Rechteck_linksseitig, 0.02)]
        [InlineData(MCIntegrationParameters.MCIntegrationMethod.Rechteck_rechtsseitig, 0.02)]
        [InlineData(MCIntegrationParameters.MCIntegrationMethod.Trapez, 1e-4)]
        [InlineData(MCIntegrationParameters.MCIntegrationMethod.Mittelpunkt, 1e-4)]
        [InlineData(MCIntegrationParameters.MCIntegrationMethod.Simpson, 1e-9)]
        [InlineData(MCIntegrationParameters.MCIntegrationMethod.Romberg, 1e-9)]
        [InlineData(MCIntegrationParameters.MCIntegrationMethod.Adaptive, 1e-9)]
        public void IntegralOfSquareOverZeroToThreeIsNine(MCIntegrationParameters.MCIntegrationMethod m, double tolerance)
        {
            // With about 1000 intervals the left rectangle errs by roughly (b - a)(f(b) -
            // f(a))/(2n) = 3·9/2000 = 0.0135, inside 0.02. The trapezoid errs by (b -
            // a)³·f''/(12n²) = 27·2/12e6 = 4.5e-6. Simpson is exact for x² up to rounding.
            Assert.Equal(MCIntegration.MCIntegrationReturnCode.NO_ERROR, integrate("x*x", 0, 3, m, 1000, out double[][,] data, out MCMat r));
            // The result is a matrix whose element [0, 0] holds the integral.
            Assert.Equal(1, r.rows);
            Assert.InRange(r.m[0, 0].d_value, 9 - tolerance, 9 + tolerance);
            // the overview reads the Romberg page as a square triangle, the others as points (x, f(x))
            if (m == MCIntegrationParameters.MCIntegrationMethod.Romberg)
                Assert.Equal(data[0].GetLength(0), data[0].GetLength(1));
            else
                Assert.Equal(data[0][1, 0] * data[0][1, 0], data[0][1, 1], 12);
        }

        // MCWindowOpFctInt offers and accepts the functions MCWindowDefFct stores (IS_NOT_ABSTRACT)
        [Fact]
        public void DefinedFunctionIsAnIntegrand()
        {
            MCFct f = new MCFct("f", "x*x") { mcFctAbstract = MCFct.MCFctAbstract.IS_NOT_ABSTRACT };
            // After IS_NOT_ABSTRACT is set, the property reads back as DO_SUBSTITUTE; the
            // integrand passed on is the text x*x.
            Assert.Equal(MCFct.MCFctAbstract.DO_SUBSTITUTE, f.mcFctAbstract);
            Assert.Equal(MCIntegration.MCIntegrationReturnCode.NO_ERROR, integrate(f.fctStr, 0, 2, MCIntegrationParameters.MCIntegrationMethod.Simpson, 10, out _, out MCMat r));
            // ∫₀² x² dx = 8/3, and Simpson with 10 intervals is exact for a square.
            Assert.Equal(8.0 / 3.0, r.m[0, 0].d_value, 7);
        }

        [Fact]
        public void ComplexIntegrandHasNoRealResult()
        {
            // sqrt(x) is imaginary on [-1, 0), so the code is returned instead of a real value.
            Assert.Equal(MCIntegration.MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR,
                integrate("sqrt(x)", -1, 1, MCIntegrationParameters.MCIntegrationMethod.Trapez, 10, out _, out _));
        }

        // MCWindowOpFctNullstellen.getAndCheckParameters + numericActionWorker
        private MCZeroDetection.MCZeroDetectionError zeros(string fct, MCZeroDetection.MCDetectionMethod m, double x1, double x2, out MCNumericZeroParameters p)
        {
            p = new MCNumericZeroParameters();
            p.mcMethod = m;
            // p.t is the shared x itself, not a copy. x1 holds the two inputs: interval ends for
            // the interval methods, start values for the others.
            p.t = scalar("x");
            p.mcExpressionEval = new MCExpressionEval(scalars, mats, fcts);
            p.mcFct = new MCFct(string.Empty, fct);
            p.x1 = new[] { x1, x2 };
            return MCZeroDetection.getZeroIntersections(p);
        }

        [Fact]
        public void ZerosOfSquareMinusTwoInTheInterval()
        {
            Assert.Equal(MCZeroDetection.MCZeroDetectionError.ALLOK, zeros("x*x-2", MCZeroDetection.MCDetectionMethod.INTERVALL, -3, 3, out MCNumericZeroParameters p));
            // x² - 2 vanishes at ±√2 ≈ ±1.41421, expected in ascending order with each f(x0)
            // within 1e-9 of 0.
            Assert.Equal(new[] { -1.41421, 1.41421 }, p.solution.Select(s => Math.Round(s.d_value, 5)));
            Assert.All(p.fx0, f => Assert.True(Math.Abs(f.d_value) < 1e-9));
            Assert.Equal(6, p.data[0].Length);   // x1, x2, x3, f(x1), f(x2), f(x3)
        }

        [Theory]
        [InlineData("x*x+1", -3.0, 3.0)]   // no change of sign
        [InlineData("1/x", -1.0, 2.0)]      // a pole is no zero
        public void IntervalWithoutZeroIsRefused(string fct, double x1, double x2)
        {
            Assert.Equal(MCZeroDetection.MCZeroDetectionError.ERROR_INTERVALL, zeros(fct, MCZeroDetection.MCDetectionMethod.REGULA_FALSI, x1, x2, out _));
        }

        [Fact]
        public void NewtonAndSecantFindOneZero()
        {
            // Newton from 1 reaches +√2 and the secant from -1 and -2 reaches -√2; each yields
            // exactly one solution.
            Assert.Equal(MCZeroDetection.MCZeroDetectionError.ALLOK, zeros("x*x-2", MCZeroDetection.MCDetectionMethod.NEWTON, 1, 0, out MCNumericZeroParameters p));
            Assert.Equal(Math.Sqrt(2), p.solution.Single().d_value, 9);
            Assert.Equal(3, p.data[0].Length);   // xn, f(xn), f'(xn)
            Assert.Equal(MCZeroDetection.MCZeroDetectionError.ALLOK, zeros("x*x-2", MCZeroDetection.MCDetectionMethod.SECANT, -1, -2, out p));
            Assert.Equal(-Math.Sqrt(2), p.solution.Single().d_value, 9);
        }

        [Fact]
        public void BairstowFindsTheZerosOfAPolynomial()
        {
            Assert.Equal(MCZeroDetection.MCZeroDetectionError.ALLOK, zeros("pow(x,3)-6*x*x+11*x-6", MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL, 0, 0, out MCNumericZeroParameters p));
            // x³ - 6x² + 11x - 6 = (x - 1)(x - 2)(x - 3), so the sorted roots are 1, 2, 3.
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, p.solution.Select(s => Math.Round(s.d_value, 8)).OrderBy(d => d));
            Assert.Equal(MCZeroDetection.MCZeroDetectionError.ALLOK, zeros("x*x*x+x", MCZeroDetection.MCDetectionMethod.BAIRSTOW, 0.5, 0.5, out p));
            // x³ + x = x(x² + 1) has roots 0 and ±i; the check asks for i as a complex scalar.
            Assert.Contains(p.solution, s => s.isComplex() && Math.Abs(Complex.Abs(s.z_value - Complex.ImaginaryOne)) < 1e-8);
            Assert.Equal(6, p.data[0].Length);   // p, q, x1, x2, f(x1), f(x2)
        }

        // MCWindowOpSolveEquation's worker
        [Fact]
        public void EquationIsSolvedForX()
        {
            MCNumericZeroParameters p = new MCNumericZeroParameters { mcMethod = MCZeroDetection.MCDetectionMethod.INTERVALL, t = scalar("x"), mcExpressionEval = new MCExpressionEval(scalars, mats, fcts) };
            p.x1 = new[] { -5.0, 5.0 };
            // x² = 2x + 3 becomes x² - 2x - 3 = (x - 3)(x + 1), with zeros -1 and 3 inside [-5,
            // 5].
            Assert.Equal(MCZeroDetection.MCZeroDetectionError.ALLOK, MCZeroDetection.solveEquation(p, "x*x", "2*x+3"));
            Assert.Equal(new[] { -1.0, 3.0 }, p.solution.Select(s => Math.Round(s.d_value, 8)));
        }

        // MCWindowOpFctPolDiv.polDivActionWorker and MCWindowOpFctPbz's worker
        private MCPolynom.MCPolynomOperationError polynom(string px, string qx, bool pbz, out string result)
        {
            // Division goes through a plausibility checker whose symbol list is filled from the
            // lists first, while partial fractions take a plain evaluator. Both read P, Q and the
            // variable name from the parameters and leave the text in resultStr.
            MCExpressionPlausibility e = new MCExpressionPlausibility(new MCExpressionEval(scalars, mats, fcts), MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
            e.fillSymbolList(scalars, mats, fcts);
            MCPbzParameters p = new MCPbzParameters { Px = px, Qx = qx, tx = "x" };
            MCPolynom.MCPolynomOperationError rc = pbz ? MCPolynom.partialFractionDecomposition(new MCExpressionEval(scalars, mats, fcts), p) : MCPolynom.polynomDivision(e, p);
            result = p.resultStr;
            return rc;
        }

        [Theory]
        [InlineData("pow(x,3)-1", "x-1", "pow(x,2)+x+1")]
        [InlineData("x*x+1", "x-1", "x+1+(2)/(x-1)")]
        public void PolynomialDivisionWithRemainder(string px, string qx, string expected)
        {
            // x³ - 1 = (x - 1)(x² + x + 1) divides evenly. x² + 1 = (x - 1)(x + 1) + 2 leaves the
            // remainder as +(2)/(x-1).
            Assert.Equal(MCPolynom.MCPolynomOperationError.NO_ERROR, polynom(px, qx, false, out string r));
            Assert.Equal(expected, r);
        }

        [Theory]
        [InlineData("pow(x,0.5)", "x", MCPolynom.MCPolynomOperationError.HAS_NOT_GANZZAHL_POWERS)]
        [InlineData("1/x", "x", MCPolynom.MCPolynomOperationError.HAS_NEGATIVE_POWER_ELEMENT)]
        [InlineData("x", "sin(x)", MCPolynom.MCPolynomOperationError.NO_POLYNOM_IN_DENOMINATOR)]
        [InlineData("i*x", "x", MCPolynom.MCPolynomOperationError.HAS_COMPLEX_COEFFICIENTS)]
        public void TextThatIsNoRealPolynomialIsRefused(string px, string qx, MCPolynom.MCPolynomOperationError rc)
        {
            // Each text fails a different check: a power of 0.5, x to the -1, a sine in the
            // denominator, an imaginary coefficient.
            Assert.Equal(rc, polynom(px, qx, false, out _));
        }

        [Fact]
        public void PartialFractionsOfOneOverSquareMinusOne()
        {
            Assert.Equal(MCPolynom.MCPolynomOperationError.NO_ERROR, polynom("1", "x*x-1", true, out string r));
            // Check at x = 0: -0.5/1 + 0.5/(-1) = -1 = 1/(0 - 1).
            Assert.Equal("-0.5/(x+1)+0.5/(x-1)", r);
        }

        [Theory]
        [InlineData("1", "(x-1)*(x-1)*(x+1)")]   // a double zero
        [InlineData("pow(x,3)", "x*x+2*x+5")]    // complex zeros and a polynomial part
        public void PartialFractionsHaveTheValueOfTheFraction(string px, string qx)
        {
            Assert.Equal(MCPolynom.MCPolynomOperationError.NO_ERROR, polynom(px, qx, true, out string r));
            // Both sides are compared by value at x = 0.7 instead of as text, so any term order in
            // the decomposition passes.
            Assert.Equal(valueOf("(" + px + ")/(" + qx + ")", 0.7), valueOf(r, 0.7), 9);
        }

        // MCWindowEditDatasetExport.actionWorker and buttonSaveAs_Click
        [Fact]
        public void DataSeriesOfAFunctionIsWrittenToATextFile()
        {
            fcts.Add(new MCFct("f", "x*x"));
            // x runs from 0 to 1 in 10 steps, 11 rows. Only column 1 is filled with f beside the x
            // column.
            MCDataset d = new MCDataset("D") { x_min = 0, x_max = 1, steps = 10 };
            d.column[0].fctOrScalarName = "x";
            d.column[1].fctOrScalarName = "f";
            d.column[1].active = true;
            MCExpressionEval e = new MCExpressionEval(scalars, mats, fcts);
            // After this call each column has room for steps + 1 values, which the loop fills and
            // the writer counts.
            d.initializeColumnValues();
            for (int n = 0; n <= d.steps; n++)
            {
                // Copying an intermediate scalar into x sets its value for evaluating f, and Re
                // keeps the real part of the result.
                new MCScalar("x", d.x_min + n * (d.x_max - d.x_min) / d.steps, MCScalar.MCScalarType.INTERMEDIATE).copyTo(scalar("x"));
                d.column[0].d_value[n] = scalar("x").d_value;
                d.column[1].d_value[n] = MCScalar.Re(e.eval(fcts[0], 0).mcScalar);
            }
            string file = Path.GetTempFileName();
            // Numbers are written in the display precision format of the main option element. A
            // decimal comma that the culture may give is replaced before comparing.
            string prec = MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY);
            using (StreamWriter w = File.CreateText(file))
                for (int i = 0; i < d.column[0].d_value.Length; i++)
                    w.WriteLine(string.Join("\t", d.column.Select(c => c.d_value[i].ToString(prec))));
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            Assert.Equal(11, lines.Length);
            // Row 3 is x = 0.3 with f = 0.09, and the three unfilled columns hold 0.
            Assert.Equal(new[] { "0.3", "0.09", "0", "0", "0" }, lines[3].Split('\t').Select(s => s.Replace(',', '.')));
        }
    }
}
