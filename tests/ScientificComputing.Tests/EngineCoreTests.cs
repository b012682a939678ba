/*
 * Runs the expression engine the way typed input does. typeLine splits a line at its first equals
 * sign and evaluates the right part against the test's scalar, matrix and function lists; for a
 * named scalar result it stores a renamed copy. xUnit builds a new instance per test, so the three
 * lists start empty each time and each test sees only what it adds.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using MCAnalysis;
using Xunit;

namespace ScientificComputing.Tests
{
    public class EngineCoreTests
    {
        private readonly List<MCScalar> scalars = new List<MCScalar>();
        private readonly List<MCMat> mats = new List<MCMat>();
        private readonly List<MCFct> fcts = new List<MCFct>();

        // the way MainWindow's typed input evaluates a line: [target =] expression
        private MCSymTab typeLine(string line)
        {
            // A split count of 2 keeps any further '=' in the expression. The last part is always
            // the expression; the first is a target only when an '=' was found.
            string[] parts = line.Split(new[] { '=' }, 2);
            string target = parts.Length == 2 ? MCExpression.getPreparedNameString(parts[0]) : string.Empty;
            MCFct inFct = new MCFct(string.Empty, MCExpression.prepareForProcessing(parts[parts.Length - 1]));
            MCSymTab result = new MCExpressionEval(scalars, mats, fcts).eval(inFct, 0);
            if (target.Length > 0 && result.isScalar())
            {
                // A copy is renamed, so the result keeps its own name. Results that are not
                // scalars are never stored.
                MCScalar s = result.mcScalar.getCopy();
                s.name = target;
                // (MCVarious.validationCheck shows a WPF message box, which Mono cannot load)
                MCVarious.placeMCScalarInList(scalars, mats, fcts, s);
            }
            return result;
        }

        [Fact]
        public void TypedAssignmentStoresTheScalar()
        {
            typeLine("a = 2*(3+4)");
            MCScalar a = scalars.Find(x => x.name == "a");
            Assert.Equal(14.0, a.d_value);
            // The second line finds a = 14 in the list and gives 28.
            Assert.Equal(28.0, typeLine("a*2").mcScalar.d_value);
        }

        [Fact]
        public void RootOfANegativeNumberIsImaginary()
        {
            MCSymTab r = typeLine("sqrt(-4)");
            Assert.True(r.mcScalar.isComplex());
            Assert.Equal(new Complex(0, 2), r.mcScalar.z_value);
        }

        [Fact]
        public void UserFunctionUsesTheCurrentScalars()
        {
            scalars.Add(new MCScalar("x", 3.0, MCScalar.MCScalarType.VARIABLE));
            fcts.Add(new MCFct("f", "x*x+1"));
            Assert.Equal(10.0, typeLine("f").mcScalar.d_value);
        }

        [Fact]
        public void MatrixElementIsIndexedFromOne()
        {
            MCMat A = new MCMat("A", 2, 2, false);
            // m[1,0] is row 2, column 1 in the 1-based text. A[3,1] lies outside the 2 × 2 matrix
            // and throws.
            A.m[1, 0].setValue(7.0);
            mats.Add(A);
            Assert.Equal(7.0, typeLine("A[2,1]").mcScalar.d_value);
            Assert.Throws<Exception>(() => typeLine("A[3,1]"));
        }

        [Theory]
        [InlineData("2*q")]
        [InlineData("Diff(x*x*x,x)")]
        [InlineData("Diff2(x*y,x,y)")]
        public void UnknownSymbolIsRefused(string line)
        {
            // The lists are empty here, so q is unknown, and so are x and y inside Diff and Diff2.
            Exception e = Assert.Throws<Exception>(() => typeLine(line));
            Assert.Contains("Unbekanntes Symbol", e.Message);
        }

        [Theory]
        [InlineData("2+3*4-6/2", 11.0)]
        [InlineData("-2*-3", 6.0)]
        [InlineData("pow(2,10)", 1024.0)]
        [InlineData("Sum(k,k)[1,10]", 55.0)]
        [InlineData("Product(k,k)[1,5]", 120.0)]
        [InlineData("Int(x*x,x)[0,3]", 9.0)]
        [InlineData("-∞", double.NegativeInfinity)]
        public void OperatorsAndBuiltInFunctions(string expr, double expected)
        {
            // Sum and Product run k over [1,10] and [1,5], giving 55 and 5! = 120. The integral of
            // x² over [0,3] is 27/3 = 9.
            Assert.Equal(expected, typeLine(expr).mcScalar.d_value, 8);
        }
    
        [Fact]
        public void PolynomialRootsAreFoundWithTheirMultiplicity()
        {
            // (x-1)^2 (x^2+4) = x^4 - 2x^3 + 5x^2 - 8x + 4
            Complex[] c = { 1, -2, 5, -8, 4 };
            // Coefficients run from x^4 down to the constant. The double root 1 must show up
            // twice, checked with the looser 1e-6.
            Assert.Equal(MCPolynom.MCPolynomOperationError.NO_ERROR, MCPolynom.getRoots(c, new MCPolynom.MCZeroDetectionParameters(), out Complex[] r));
            Assert.Equal(4, r.Length);
            Assert.Equal(2, Array.FindAll(r, z => Complex.Abs(z - 1) < 1e-6).Length);
            Assert.Contains(r, z => Complex.Abs(z - new Complex(0, 2)) < 1e-9);
            Assert.Contains(r, z => Complex.Abs(z - new Complex(0, -2)) < 1e-9);
        }
    }
}
