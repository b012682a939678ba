/*
 * Calls the matrix engine the way the matrix windows call it. It covers inverse, numeric and
 * symbolic determinant, LU factorization, eigenvalues and eigenvectors, A·x = b with each solver,
 * the pseudoinverse, and the 3-D vector operations, and ends with the matrix text export read back
 * through the expression evaluator. Tolerances, step counts and algorithm choices come from a
 * default MCOptions, as the windows take them from the options. mat, assertMat and product build
 * matrices, compare them cell by cell and multiply them with an error check. Each expected value
 * is small enough to check by hand, and the tests check the result's name as well as its values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MCAnalysis;
using Xunit;

namespace ScientificComputing.Tests
{
    // The matrix windows' workers, called the way they call the engine (no WPF under Mono).
    public class MatrixTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so a change such as setting
        /// algInverse in one test does not carry over to another.
        /// </summary>
        private readonly MCOptions opt = new MCOptions();

        /// <summary>
        /// Builds a matrix with the shape of v and sets each cell's numeric value. is3d is passed
        /// through for the vector tests.
        /// </summary>
        private static MCMat mat(string name, double[,] v, bool is3d = false)
        {
            MCMat a = new MCMat(name, v.GetLength(0), v.GetLength(1), is3d);
            for (int i = 0; i < a.rows; i++)
                for (int j = 0; j < a.columns; j++)
                    a.m[i, j].setValue(v[i, j]);
            return a;
        }

        /// <summary>
        /// Compares the shape first, then each cell to the given number of decimal digits. The
        /// default 9 is loosened where an iterative method is used.
        /// </summary>
        private static void assertMat(double[,] expected, MCMat a, int digits = 9)
        {
            Assert.Equal(expected.GetLength(0), a.rows);
            Assert.Equal(expected.GetLength(1), a.columns);
            for (int i = 0; i < a.rows; i++)
                for (int j = 0; j < a.columns; j++)
                    Assert.Equal(expected[i, j], a.m[i, j].d_value, digits);
        }

        /// <summary>
        /// Multiplies into a new matrix and fails the test unless the engine reports NOERROR, so
        /// the callers can compare products directly.
        /// </summary>
        private static MCMat product(MCMat a, MCMat b)
        {
            MCMat r = new MCMat();
            Assert.Equal(MCMat.MCMatError.NOERROR, MCMat.matProduct(a, b, r));
            return r;
        }

        // the inverse window with each method the options offer (numeric: no simplifier)
        [Theory]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_G)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_GJ)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_DET)]
        public void InverseOfA2x2(MCMat.MCMatSolveAlg alg)
        {
            // For [[4,7],[2,6]] the determinant is 4·6 − 7·2 = 10. The inverse is then
            // (1/10)·[[6,−7],[−2,4]] = [[0.6,−0.7],[−0.2,0.4]], and each algorithm must reach it.
            // The result takes the name of the matrix passed in, A_Inv.
            opt.algInverse = alg;
            MCMat inv = new MCMat("A_Inv");
            Assert.Equal(MCMat.MCMatError.NOERR, MCMat.inverse(mat("A", new double[,] { { 4, 7 }, { 2, 6 } }), inv, opt.algInverse, opt.toleranceForInverseCalculation, null, 0));
            Assert.Equal("A_Inv", inv.name);
            assertMat(new double[,] { { 0.6, -0.7 }, { -0.2, 0.4 } }, inv);
        }

        [Theory]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_G)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_DET)]
        public void SingularMatrixHasNoInverse(MCMat.MCMatSolveAlg alg)
        {
            // [[1,2],[2,4]] has determinant 1·4 − 2·2 = 0. Both algorithms report singularity and
            // leave the result with no rows.
            MCMat inv = new MCMat("S_Inv");
            Assert.Equal(MCMat.MCMatError.ERROR_SINGULARITY, MCMat.inverse(mat("S", new double[,] { { 1, 2 }, { 2, 4 } }), inv, alg, opt.toleranceForInverseCalculation, null, 0));
            Assert.Equal(0, inv.rows);
        }

        // the determinant window: method = index of its combo box, the result keeps its name
        [Theory]
        [InlineData(MCMat.MCMatDetAlg.DET_TYPE_AUTO)]
        [InlineData(MCMat.MCMatDetAlg.DET_TYPE_RECURSIVE)]
        [InlineData(MCMat.MCMatDetAlg.DET_TYPE_LR)]
        public void DeterminantOfA3x3(MCMat.MCMatDetAlg alg)
        {
            // Expanding along the first row gives 0·(…) − 2·(3·4 − 2·1) + 1·(3·1 − (−1)·1) = −20 +
            // 4 = −16. Every algorithm must give this, and the ref scalar must keep its name detA.
            MCScalar det = new MCScalar("detA", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            MCMat a = mat("A", new double[,] { { 0, 2, 1 }, { 3, -1, 2 }, { 1, 1, 4 } });
            Assert.Equal(MCMat.MCMatError.SUCCESS, MCMat.determinant(a, ref det, alg, opt.toleranceForDeterminant, null, 0));
            Assert.Equal("detA", det.name);
            Assert.Equal(-16.0, det.d_value, 10);
        }

        // symbolic method without simplifier: the cofactor expansion joined by doOperation
        [Fact]
        public void SymbolicDeterminantOfABCD()
        {
            // The cells carry only texts a, b, c, d, filled row by row through k/2 and k%2. The
            // symbolic method joins the cofactor products into the text a*d-b*c.
            MCMat a = new MCMat("A", 2, 2);
            string[] texts = { "a", "b", "c", "d" };
            for (int k = 0; k < 4; k++)
                a.m[k / 2, k % 2].str_value = texts[k];
            MCScalar det = new MCScalar("detA", 0.0);
            Assert.Equal(MCMat.MCMatError.NOERROR, MCMat.determinant(a, ref det, MCMat.MCMatDetAlg.DET_TYPE_SYMBOLIC, opt.toleranceForDeterminant, null, 0));
            Assert.Equal("a*d-b*c", det.str_value);
        }

        [Fact]
        public void LUWithRowExchange()
        {
            // The top-left entry is 0, so the factorization has to exchange rows, and P[0,0] is 0.
            // The loop checks P·A = L·R to 12 digits, a unit diagonal in L, zeros above L's
            // diagonal and zeros below R's diagonal. Because L's diagonal is all ones, detL is 1
            // and detA = detP·detR = −16.
            MCMat a = mat("A", new double[,] { { 0, 2, 1 }, { 3, -1, 2 }, { 1, 1, 4 } });
            MCMat p = new MCMat("P"), l = new MCMat("L"), r = new MCMat("R");
            MCScalar detP = new MCScalar(0.0), detA = new MCScalar("detA", 0.0), detL = new MCScalar(0.0), detR = new MCScalar(0.0);
            Assert.Equal(MCMat.MCMatError.NOERROR, MCMat.LU_Factorization(p, a, l, r, detP, detA, detL, detR, opt.toleranceForSolver));
            Assert.Equal(new[] { "P", "L", "R" }, new[] { p.name, l.name, r.name });
            Assert.Equal(0.0, p.m[0, 0].d_value);                 // row 1 had to leave the top
            MCMat pa = product(p, a), lr = product(l, r);
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                    Assert.Equal(pa.m[i, j].d_value, lr.m[i, j].d_value, 12);
                Assert.Equal(1.0, l.m[i, i].d_value);
                for (int j = 0; j < i; j++)
                {
                    Assert.Equal(0.0, l.m[j, i].d_value);
                    Assert.Equal(0.0, r.m[i, j].d_value);
                }
            }
            Assert.Equal(-16.0, detA.d_value, 10);
            Assert.Equal(detA.d_value, detP.d_value * detR.d_value, 10);
            Assert.Equal(1.0, detL.d_value);
        }

        [Fact]
        public void LUOfASingularMatrixStillGivesDetA()
        {
            // detA starts at 7 so the test can see that it is overwritten. For the singular matrix
            // the factorization still sets detA to 0 while returning ERROR_SINGULARITY.
            MCScalar detA = new MCScalar("detA", 7.0);
            Assert.Equal(MCMat.MCMatError.ERROR_SINGULARITY, MCMat.LU_Factorization(new MCMat("P"), mat("S", new double[,] { { 1, 2 }, { 2, 4 } }), new MCMat("L"), new MCMat("R"),
                new MCScalar(0.0), detA, new MCScalar(0.0), new MCScalar(0.0), opt.toleranceForSolver));
            Assert.Equal(0.0, detA.d_value);
        }

        // the eigenvalue window's worker with the parameters of its NumParams window
        [Theory]
        [InlineData(MCMat.MCMatEigenvalueAlg.QR)]
        [InlineData(MCMat.MCMatEigenvalueAlg.POLYNOM)]
        public void EigenvaluesOfASymmetric3x3(MCMat.MCMatEigenvalueAlg alg)
        {
            // The tridiagonal matrix with 2 on the diagonal and 1 beside it has eigenvalues 2 +
            // √2, 2 and 2 − √2. Both methods must return them in that descending order as one real
            // column. The polynomial method takes its zero-search parameters from the options, as
            // the NumParams window does.
            MCMat a = mat("A", new double[,] { { 2, 1, 0 }, { 1, 2, 1 }, { 0, 1, 2 } }), evs = new MCMat("Evs");
            MCMat.MCMatError rc;
            if (alg == MCMat.MCMatEigenvalueAlg.QR)
                rc = MCMat.calc_Eigenvalues_QRMethod(a, null, null, evs, opt.toleranceForQREigenvalues, opt.qrSteps, opt.qrDeltaPercentage);
            else
            {
                MCPolynom.MCZeroDetectionParameters p = new MCPolynom.MCZeroDetectionParameters();
                p.getParamsForEvsCalculation(opt);
                rc = MCMat.calc_Eigenvalues_PolynomMethod(a, evs, p);
            }
            Assert.Equal(MCMat.MCMatError.OK, rc);
            Assert.Equal("Evs", evs.name);
            assertMat(new double[,] { { 2 + Math.Sqrt(2) }, { 2 }, { 2 - Math.Sqrt(2) } }, evs);
            Assert.True(evs.m.Cast<MCScalar>().All(s => s.isReal()));
        }

        [Fact]
        public void QRGivesComplexEigenvaluesAndItsForms()
        {
            // The upper 2×2 block [[1,−2],[2,1]] has eigenvalues 1 ± 2i, and the lone 3 is its own
            // eigenvalue. The expected order is 3, then 1+2i, then 1−2i. The intermediate forms H1
            // and H2 are filled when passed, and H2[2,1] is 0 because the third row is decoupled.
            // With tolerance 0, one step and delta 0, QR reports ERROR_ILL_CONDITIONED instead of
            // a result.
            MCMat a = mat("A", new double[,] { { 1, -2, 0 }, { 2, 1, 0 }, { 0, 0, 3 } }), h1 = new MCMat("H1"), h2 = new MCMat("H2"), evs = new MCMat("Evs");
            Assert.Equal(MCMat.MCMatError.OK, MCMat.calc_Eigenvalues_QRMethod(a, h1, h2, evs, opt.toleranceForQREigenvalues, opt.qrSteps, opt.qrDeltaPercentage));
            Assert.Equal(3.0, evs.m[0, 0].d_value, 10);
            Assert.Equal(new System.Numerics.Complex(1, 2), evs.m[1, 0].z_value);
            Assert.Equal(1.0, evs.m[2, 0].z_value.Real, 10);
            Assert.Equal(-2.0, evs.m[2, 0].z_value.Imaginary, 10);
            Assert.Equal(3, h1.rows);
            Assert.Equal(0.0, MCScalar.abs(h2.m[2, 1]));
            Assert.Equal(MCMat.MCMatError.ERROR_ILL_CONDITIONED, MCMat.calc_Eigenvalues_QRMethod(mat("B", new double[,] { { 2, 1, 0 }, { 1, 2, 1 }, { 0, 1, 2 } }), null, null, evs, 0.0, 1, 0.0));
        }

        // the eigenvector worker: all eigenvalues, near-equal ones skipped, only non-null and
        // linearly independent columns kept
        private List<MCMat> eigenvectorsLikeTheWindow(MCMat a, MCMat evs, MCMat.MCMatEigenvectorAlg alg)
        {
            // The eigenvalues are walked in order. Each one gives a matrix of candidate
            // eigenvector columns, and a column is kept only if it is not a null vector and is
            // linearly independent of those already kept. No more are kept than the matrix has
            // columns. A repeated eigenvalue is handled once, and its extra vectors come from the
            // several columns its solution gives.
            List<MCMat> list = new List<MCMat>();
            MCMat dummy = new MCMat("eVector");
            for (int i = 0; i < evs.rows; i++)
            {
                bool isDouble = false;
                for (int k = 0; k < i; k++)
                    isDouble |= MCScalar.abs(evs.m[i, 0] - evs.m[k, 0]) <= MCScalar.abs(evs.m[i, 0]) * opt.eigenvaluesDifferencePercentage;
                if (isDouble) continue;
                MCMat.MCMatError rc = alg == MCMat.MCMatEigenvectorAlg.FIRST_ALG_GJP
                    ? MCMat.calc_Eigenvectors_setGJP(a, evs.m[i, 0], dummy, opt.toleranceForEigenvectorsGJP)
                    : MCMat.calc_Eigenvectors_PseudoInverse(a, evs.m[i, 0], dummy, opt.toleranceForEigenvectorsPseudoInv);
                Assert.Equal(MCMat.MCMatError.OK, rc);
                // The list.Count < a.columns condition stops the scan as soon as a full basis has
                // been found, even if dummy has more columns.
                for (int j = 0; list.Count < a.columns && j < dummy.columns; j++)
                {
                    MCMat v = new MCMat("v", dummy.rows, 1);
                    for (int jj = 0; jj < dummy.rows; jj++) v.m[jj, 0] = dummy.m[jj, j];
                    if (!v.isNullVector(opt.toleranceForEigenvectorsIsNullvector) && MCMat.isLinearIndependent(list, v, opt.toleranceForEigenvectorsLinearIndependence) == MCMat.MCMatError.OK)
                        list.Add(v);
                }
            }
            return list;
        }

        [Theory]
        [InlineData(MCMat.MCMatEigenvectorAlg.FIRST_ALG_GJP)]
        [InlineData(MCMat.MCMatEigenvectorAlg.SECOND_ALG_PSEUDOINVERSE)]
        public void EigenvectorsOfASymmetric3x3WithADoubleEigenvalue(MCMat.MCMatEigenvectorAlg alg)
        {
            MCMat a = mat("A", new double[,] { { 2, 1, 1 }, { 1, 2, 1 }, { 1, 1, 2 } }), evs = new MCMat("Evs");
            Assert.Equal(MCMat.MCMatError.OK, MCMat.calc_Eigenvalues_QRMethod(a, null, null, evs, opt.toleranceForQREigenvalues, opt.qrSteps, opt.qrDeltaPercentage));
            assertMat(new double[,] { { 4 }, { 1 }, { 1 } }, evs);
            List<MCMat> vectors = eigenvectorsLikeTheWindow(a, evs, alg);
            Assert.Equal(3, vectors.Count);                     // the double eigenvalue gives a plane
            double[] lambda = { 4, 1, 1 };
            for (int k = 0; k < 3; k++)
            {
                MCMat av = product(a, vectors[k]);
                for (int i = 0; i < 3; i++)
                    Assert.Equal(lambda[k] * vectors[k].m[i, 0].d_value, av.m[i, 0].d_value, 9);
            }
        }

        [Fact]
        public void NoEigenvectorForANonEigenvalue()
        {
            // [[2,1],[1,2]] has eigenvalues 1 and 3. For 2, A − 2I = [[0,1],[1,0]] is regular, so
            // only the null vector solves it, and both methods report ERROR_IN_EIGENVALUEPROBLEM.
            MCMat a = mat("A", new double[,] { { 2, 1 }, { 1, 2 } }), evec = new MCMat("E");
            Assert.Equal(MCMat.MCMatError.ERROR_IN_EIGENVALUEPROBLEM, MCMat.calc_Eigenvectors_setGJP(a, new MCScalar(2.0), evec, opt.toleranceForEigenvectorsGJP));
            Assert.Equal(MCMat.MCMatError.ERROR_IN_EIGENVALUEPROBLEM, MCMat.calc_Eigenvectors_PseudoInverse(a, new MCScalar(2.0), evec, opt.toleranceForEigenvectorsPseudoInv));
        }

        // the A·x = b window: every method, iterative ones with the parameters it takes from the options
        [Theory]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_G)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_GJ)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_GP)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_INVERSE)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_DET)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_LR)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_JACOBI)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_GAUSS_SEIDEL)]
        [InlineData(MCMat.MCMatSolveAlg.SOLVE_TYPE_SOR)]
        public void SolveAxb(MCMat.MCMatSolveAlg alg)
        {
            // A is strictly diagonally dominant (4 > 1+1, 5 > 2+1, 6 > 1+1), so Jacobi,
            // Gauss-Seidel and SOR converge as well as the direct methods. b = A·(1,2,3) =
            // (9,15,21). The iterative parameters come from the options, except omega, which is
            // set to 1.1. Seven digits allow for the iterative methods stopping at their delta.
            MCSolvingAxbIterativeParameters p = new MCSolvingAxbIterativeParameters();
            p.getIterativeParametersFromOptions(opt);
            p.sorOmega = 1.1;
            MCMat x = new MCMat("x");
            MCMat.MCMatError rc = MCMat.solve(mat("A", new double[,] { { 4, 1, 1 }, { 2, 5, 1 }, { 1, 1, 6 } }), x, mat("b", new double[,] { { 9 }, { 15 }, { 21 } }), alg,
                opt.toleranceForSolver, null, p.maxSteps, p.deltaPercentage, p.sorOmega);
            Assert.Equal(MCMat.MCMatError.NO_ERROR, rc);
            Assert.Equal("x", x.name);
            assertMat(new double[,] { { 1 }, { 2 }, { 3 } }, x, 7);
        }

        [Fact]
        public void GaussWithoutPivotingExchangesAZeroPivot()
        {
            // The first pivot is 0, so plain Gauss must exchange rows to continue. x = (1,1)
            // solves it: 0·1 + 2·1 = 2 and 3·1 + 1·1 = 4.
            MCMat x = new MCMat("x");
            Assert.Equal(MCMat.MCMatError.NO_ERROR, MCMat.solve(mat("A", new double[,] { { 0, 2 }, { 3, 1 } }), x, mat("b", new double[,] { { 2 }, { 4 } }),
                MCMat.MCMatSolveAlg.SOLVE_TYPE_G, opt.toleranceForSolver, null, 0, 0, 0));
            assertMat(new double[,] { { 1 }, { 1 } }, x);
        }

        [Fact]
        public void IterationThatDivergesIsReportedAndKeepsItsLastStep()
        {
            MCMat x = new MCMat("x");
            // Jacobi on [[1,2],[2,1]] iterates with the matrix [[0,−2],[−2,0]], whose eigenvalues
            // ±2 exceed 1 in size, so the error grows each step. After 20 steps the solver reports
            // that it has not converged, but x still holds a two-row vector from the last step.
            Assert.Equal(MCMat.MCMatError.ERROR_NOT_CONVERGENT_YET, MCMat.solve(mat("A", new double[,] { { 1, 2 }, { 2, 1 } }), x, mat("b", new double[,] { { 1 }, { 1 } }),
                MCMat.MCMatSolveAlg.SOLVE_TYPE_JACOBI, opt.toleranceForSolver, null, 20, 1e-8, 1.0));
            Assert.Equal(2, x.rows);
        }

        [Fact]
        public void PseudoInverseOfA3x2()
        {
            // A has full column rank, so the left inverse (AᵀA)⁻¹Aᵀ applies. AᵀA = [[2,1],[1,2]],
            // whose inverse is (1/3)·[[2,−1],[−1,2]]. Multiplying by Aᵀ gives the rows (2,−1,1)/3
            // and (−1,2,1)/3.
            MCMat a = mat("A", new double[,] { { 1, 0 }, { 0, 1 }, { 1, 1 } }), inv = new MCMat("A_PInv");
            Assert.True(a.goesForLeftInverse());
            Assert.Equal(MCMat.MCMatError.NONE, MCMat.pseudoInverse(a, inv, opt.algInverse, opt.toleranceForInverseCalculation, null));
            assertMat(new double[,] { { 2.0 / 3, -1.0 / 3, 1.0 / 3 }, { -1.0 / 3, 2.0 / 3, 1.0 / 3 } }, inv);
        }

        [Fact]
        public void PseudoInverseOfARankDeficientMatrix()
        {
            MCMat inv = new MCMat("P");
            // A = u·vᵀ with u = (1,2) and v = (1,2,3) has rank 1. |u|² = 5 and |v|² = 14, so every
            // entry of Aᵀ is divided by 70.
            Assert.Equal(MCMat.MCMatError.NONE, MCMat.pseudoInverse(mat("A", new double[,] { { 1, 2, 3 }, { 2, 4, 6 } }), inv, opt.algInverse, opt.toleranceForInverseCalculation, null));
            double s = 1.0 / 70;                                  // A+ = A^T / (|(1,2)|²·|(1,2,3)|²)
            assertMat(new double[,] { { s, 2 * s }, { 2 * s, 4 * s }, { 3 * s, 6 * s } }, inv);
        }

        // the triple-product window: [abc] = det(a b c), its rank, and d = α·a+β·b+γ·c
        private MCMat spatMatrix(MCMat a, MCMat b, MCMat c)
        {
            // Places a, b and c as columns 0, 1 and 2. The determinant of this matrix is the
            // triple product [abc].
            MCMat m = new MCMat("SpatABC", 3, 3, false);
            for (int row = 0; row < 3; row++)
            {
                m.m[row, 0] = a.m[row, 0].getCopy();
                m.m[row, 1] = b.m[row, 0].getCopy();
                m.m[row, 2] = c.m[row, 0].getCopy();
            }
            return m;
        }

        [Fact]
        public void CrossAndTripleProduct()
        {
            // (1,2,3) × (0,1,4) = (2·4 − 3·1, 3·0 − 1·4, 1·1 − 2·0) = (5,−4,1). Dotting this with
            // c = (5,6,0) gives 25 − 24 = 1. That equals det(a b c), and the nonzero determinant
            // makes the rank 3.
            MCMat a = mat("a", new double[,] { { 1 }, { 2 }, { 3 } }, true), b = mat("b", new double[,] { { 0 }, { 1 }, { 4 } }, true), c = mat("c", new double[,] { { 5 }, { 6 }, { 0 } }, true);
            MCMat axb = new MCMat("axb");
            Assert.Equal(MCMat.MCMatError.OK, MCMat.crossProduct3D(a, b, axb));
            assertMat(new double[,] { { 5 }, { -4 }, { 1 } }, axb);
            MCScalar abc = new MCScalar("abc", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            MCMat spat = spatMatrix(a, b, c);
            Assert.Equal(MCMat.MCMatError.OK, MCMat.determinant(spat, ref abc, MCMat.MCMatDetAlg.EXACT, opt.toleranceForDeterminant, null));
            Assert.Equal(1.0, abc.d_value, 12);
            MCScalar dot = new MCScalar();
            MCMat.dotProduct3D(axb, c, ref dot);
            Assert.Equal(abc.d_value, dot.d_value, 12);
            Assert.Equal(MCMat.MCMatError.OK, MCMat.rankOfMat(spat, opt.toleranceForRank, out int rank));
            Assert.Equal(3, rank);
        }

        // MCWindowOp3DVectorOps and MCWindowOp3DVectorLen store the result under the name they gave it
        [Fact]
        public void DotProductAndLengthKeepTheResultName()
        {
            // a·b = 4 + 10 + 18 = 32 and |a| = √(1+4+9) = √14. The results must stay under the
            // names the scalars were created with.
            MCMat a = mat("a", new double[,] { { 1 }, { 2 }, { 3 } }, true), b = mat("b", new double[,] { { 4 }, { 5 }, { 6 } }, true);
            MCScalar ab = new MCScalar("ab", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            MCScalar len = new MCScalar("len", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            Assert.Equal(MCMat.MCMatError.OK, MCMat.dotProduct3D(a, b, ref ab));
            Assert.Equal(MCMat.MCMatError.OK, MCMat.length3D(a, ref len));
            Assert.Equal(("ab", 32.0), (ab.name, ab.d_value));
            Assert.Equal("len", len.name);
            Assert.Equal(Math.Sqrt(14), len.d_value, 12);
        }

        [Fact]
        public void LinearCombinationOfCoplanarVectors()
        {
            // c = a + b, so the three columns are coplanar: the determinant is 0 and the rank 2. d
            // lies in their plane, so the singular system has solutions, and the solver that
            // allows singularity finds one. Because any solution on that line will do, the check
            // multiplies it back and compares the product with d rather than comparing result.
            MCMat a = mat("a", new double[,] { { 1 }, { 2 }, { 3 } }, true), b = mat("b", new double[,] { { 0 }, { 1 }, { 4 } }, true), c = mat("c", new double[,] { { 1 }, { 3 }, { 7 } }, true);
            MCMat spat = spatMatrix(a, b, c);
            MCScalar abc = new MCScalar("abc", 1.0);
            Assert.Equal(MCMat.MCMatError.OK, MCMat.determinant(spat, ref abc, MCMat.MCMatDetAlg.EXACT, opt.toleranceForDeterminant, null));
            Assert.Equal(0.0, abc.d_value, 12);
            MCMat.rankOfMat(spat, opt.toleranceForRank, out int rank);
            Assert.Equal(2, rank);
            MCMat d = mat("VectorD", new double[,] { { 2 }, { 7 }, { 18 } }, true);    // 2·a + 3·b
            MCMat result = new MCMat("LinCombiResult", 3, 1, false);
            Assert.Equal(MCMat.MCMatError.OK, MCMat.solve_GJP_WithSingularity(spat, result, d, opt.toleranceForSolver, new MCScalar(0.0), -1, out List<int> permutations, null));
            Assert.Equal(2, permutations.Count);
            Assert.False(MCVarious.deltaPrecision(d, product(spat, result), 1e-5));
        }

        // the export window's text format (tab between cells, German: ',' -> ';' then '.' -> ',')
        // and the import worker reading it back
        [Fact]
        public void MatrixExportedAndImportedBack()
        {
            // x = 3 is the only scalar the evaluator knows. The cell text pow(x,2) must evaluate
            // to 9, matching the numeric value 9 the cell was built with.
            List<MCScalar> scalars = new List<MCScalar> { new MCScalar("x", 3.0, MCScalar.MCScalarType.VARIABLE) };
            MCMat a = mat("A", new double[,] { { 1.5, -2 }, { 0.25, 9 } });
            a.m[1, 1].str_value = "pow(x,2)";
            string file = Path.GetTempFileName();
            try
            {
                // Each row is joined with tabs. Replacing ',' with ';' first keeps argument commas
                // apart from decimal commas: 1.5 becomes 1,5, and pow(x,2) becomes pow(x;2).
                using (StreamWriter sw = File.CreateText(file))
                    for (int i = 0; i < a.rows; i++)
                        sw.WriteLine(string.Join("\t", Enumerable.Range(0, a.columns).Select(j => a.m[i, j].getValueAsReadableString(MCOptions.MCPrecision.DISPLAY, true)))
                            .Replace(',', ';').Replace('.', ','));
                string[] lines = File.ReadAllLines(file);
                Assert.Equal("1,5\t-2", lines[0]);
                // The size comes from the number of lines and the number of tab-separated cells in
                // the first line.
                MCMat imported = new MCMat("A", lines.Length, lines[0].Split('\t').Length);
                MCExpressionEval eval = new MCExpressionEval(scalars, new List<MCMat>(), new List<MCFct>());
                for (int r = 0; r < imported.rows; r++)
                    for (int c = 0; c < imported.columns; c++)
                    {
                        // The replacements run in the reverse order of the export: decimal ','
                        // back to '.', then ';' back to ','. Done the other way round, the
                        // argument separator in pow(x;2) would turn into a decimal point. The text
                        // is prepared, evaluated against the scalars, and kept as the cell's
                        // definition.
                        string expr = MCExpression.prepareForProcessing(lines[r].Split('\t')[c].Replace(',', '.').Replace(';', ','));
                        imported.m[r, c] = eval.eval(expr).mcScalar.getCopy();
                        imported.m[r, c].str_value = expr;
                    }
                assertMat(new double[,] { { 1.5, -2 }, { 0.25, 9 } }, imported);
                Assert.Equal("pow(x,2)", imported.m[1, 1].str_value);
            }
            finally { File.Delete(file); }
        }
    }
}
