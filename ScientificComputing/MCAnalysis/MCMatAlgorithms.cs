using System;
using System.Collections.Generic;
using System.Numerics;

namespace MCAnalysis {
    /// <summary>
    /// The algorithms of MCMat: inverses (also pseudo-, left and right inverse), determinants,
    /// rank, LR decomposition, linear systems (direct and iterative), eigenvalues and
    /// eigenvectors. The elements are worked on as MCScalar; their texts are carried along only
    /// in a symbolic run (a simplifier as context, or a symbolic method), and simplified by the
    /// simplifier; a numeric run gives numbers only. Pivots and ranks are decided on the numbers:
    /// an element counts as zero when its amount is at most the tolerance times the largest
    /// amount in the matrix (in a symbolic run an element with a text never counts as zero).
    /// </summary>
    public partial class MCMat {

        /// <summary>
        /// The element arithmetic of one run: the numbers, and in a symbolic run the combined
        /// texts (see withText).
        /// </summary>
        private sealed class MCMatOps {
            public readonly bool texts;
            private readonly MCExpression e;
            private readonly int level;

            public MCMatOps(bool texts, MCExpression e, int level) {
                this.texts = texts;
                this.e = e;
                this.level = Math.Max(0, level);
            }

            public MCScalar add(MCScalar x, MCScalar y) => join(x + y, MCExpression.MCExprSymbolicOp.MCOP_PLUS, x, y);
            public MCScalar sub(MCScalar x, MCScalar y) => join(x - y, MCExpression.MCExprSymbolicOp.MCOP_MINUS, x, y);
            public MCScalar mul(MCScalar x, MCScalar y) => join(x * y, MCExpression.MCExprSymbolicOp.MCOP_MUL, x, y);
            public MCScalar div(MCScalar x, MCScalar y) => join(x / y, MCExpression.MCExprSymbolicOp.MCOP_DIV, x, y);

            public MCScalar neg(MCScalar x) {
                return withText(-x, texts && x.isSymbolic(), () => op(MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, elementText(x), null), e, level);
            }

            public MCScalar conj(MCScalar x) {
                return withText(MCScalar.conjugate(x), texts && x.isSymbolic(), () => "conj(" + elementText(x) + ")", e, level);
            }

            /// <summary>
            /// An element taken into the run: a copy without name, its text dropped in a numeric
            /// run.
            /// </summary>
            public MCScalar keep(MCScalar x) {
                MCScalar c = x.getCopy();
                c.name = string.Empty;
                c.scalarType = MCScalar.MCScalarType.INTERMEDIATE;
                if (!texts || !c.isSymbolic()) {
                    c.str_value = string.Empty;
                }
                return c;
            }

            public bool isZero(MCScalar x, double limit) {
                return !(texts && x.isSymbolic()) && MCScalar.abs(x) <= limit;
            }

            private MCScalar join(MCScalar value, MCExpression.MCExprSymbolicOp o, MCScalar x, MCScalar y) {
                return withText(value, texts && (x.isSymbolic() || y.isSymbolic()), () => op(o, elementText(x), elementText(y)), e, level);
            }
        }

        private static readonly MCMatOps numericOps = new MCMatOps(false, null, 0);

        /// <summary>
        /// Texts are carried with a simplifier as context or for a symbolic method.
        /// </summary>
        private static MCMatOps opsFor(MCExpression e, int level, bool symbolicMethod) {
            return new MCMatOps(symbolicMethod || e is MCExpressionSimplify, e, level);
        }

        // ------------------------------ simple members ------------------------------

        /// <summary>
        /// More rows than columns: the pseudo-inverse is a left inverse.
        /// </summary>
        public bool goesForLeftInverse() {
            return rows > columns;
        }

        /// <summary>
        /// More columns than rows: the pseudo-inverse is a right inverse.
        /// </summary>
        public bool goesForRightInverse() {
            return rows < columns;
        }

        /// <summary>
        /// Takes over the elements of src that lie within both shapes (a matrix defined anew
        /// with another size keeps its old elements).
        /// </summary>
        public void getSharedDataFrom(MCMat src) {
            for (int i = 0; i < Math.Min(rows, src.rows); i++) {
                for (int j = 0; j < Math.Min(columns, src.columns); j++) {
                    m[i, j] = src.m[i, j].getCopy();
                }
            }
        }

        public static bool isIterativeSolver(MCMatSolveAlg alg) {
            return alg == MCMatSolveAlg.SOLVE_TYPE_JACOBI || alg == MCMatSolveAlg.SOLVE_TYPE_GAUSS_SEIDEL || alg == MCMatSolveAlg.SOLVE_TYPE_SOR;
        }

        public static bool isSymbolicSolver(MCMatSolveAlg alg) {
            return alg == MCMatSolveAlg.SOLVE_TYPE_SYMBOLIC_DET;
        }

        // ------------------------------ rank, independence ------------------------------

        public static MCMatError rankOfMat(MCMat a, double tol, out int rank) {
            MCScalar[,] g = grid(a, numericOps);
            Complex det = Complex.One;
            rank = eliminate(g, null, true, false, tol * maxAbs(g), numericOps, ref det).Count;
            return MCMatError.NOERROR;
        }

        /// <summary>
        /// NOERROR if v is linearly independent of the vectors (each scaled to length 1, then the
        /// rank decides), else ERROR_SINGULARITY.
        /// </summary>
        public static MCMatError isLinearIndependent(List<MCMat> vectors, MCMat v, double tol) {
            List<MCMat> all = new List<MCMat>(vectors) { v };
            int n = v.m.Length;
            MCScalar[,] g = new MCScalar[n, all.Count];
            for (int k = 0; k < all.Count; k++) {
                List<MCScalar> el = elements(all[k]);
                if (el.Count != n) {
                    return MCMatError.ERROR_DIMENSION;
                }
                double len = 0.0;
                foreach (MCScalar s in el) {
                    len += MCScalar.abs(s) * MCScalar.abs(s);
                }
                len = Math.Sqrt(len);
                for (int i = 0; i < n; i++) {
                    g[i, k] = new MCScalar(len > 0.0 ? el[i].getComplex() / len : Complex.Zero);
                }
            }
            Complex det = Complex.One;
            int rank = eliminate(g, null, true, false, tol * maxAbs(g), numericOps, ref det).Count;
            return rank == all.Count ? MCMatError.NOERROR : MCMatError.ERROR_SINGULARITY;
        }

        // ------------------------------ inverses ------------------------------

        /// <summary>
        /// The inverse by the method of the options: Gauss (-Jordan, with pivoting), the
        /// determinants (adjugate) or LR; the methods an inverse cannot use go by Gauss-Jordan
        /// with pivoting.
        /// </summary>
        public static MCMatError inverse(MCMat a, MCMat res, MCMatSolveAlg alg, double tol, MCExpression e, int level = 0) {
            if (!a.isQuadratic()) {
                return MCMatError.ERROR_NOT_QUADRATIC;
            }
            MCMatOps o = opsFor(e, level, isSymbolicSolver(alg));
            MCMatError rc = inverseGrid(grid(a, o), alg, tol, o, out MCScalar[,] r);
            if (rc == MCMatError.NOERROR) {
                setResult(res, r, false);
            }
            return rc;
        }

        /// <summary>
        /// The Moore-Penrose pseudo-inverse: with full column rank the left inverse, with full
        /// row rank the right inverse B = A*, else by the full-rank factorisation A = F·G (F the
        /// pivot columns of A, G the non-zero rows of its reduced row echelon form): A+ = G+·F+.
        /// </summary>
        public static MCMatError pseudoInverse(MCMat a, MCMat res, MCMatSolveAlg alg, double tol, MCExpression e, int level = 0) {
            MCMatOps o = opsFor(e, level, isSymbolicSolver(alg));
            MCScalar[,] g = grid(a, o), rref = (MCScalar[,])g.Clone(), r = null;
            Complex det = Complex.One;
            List<int> piv = eliminate(rref, null, true, true, tol * maxAbs(g), o, ref det);
            MCMatError rc = MCMatError.NOERROR;
            if (piv.Count == 0) {
                r = zeros(a.columns, a.rows);
            } else if (piv.Count == a.rows && piv.Count == a.columns) {
                rc = inverseGrid((MCScalar[,])g.Clone(), alg, tol, o, out r);
            } else if (piv.Count == a.columns) {
                rc = leftInverseGrid(g, alg, tol, o, out r);
            } else if (piv.Count == a.rows) {
                rc = rightInverseGrid(g, adjoint(g, o), alg, tol, o, out r);
            } else {
                MCScalar[,] f = new MCScalar[a.rows, piv.Count], gr = new MCScalar[piv.Count, a.columns];
                for (int k = 0; k < piv.Count; k++) {
                    for (int i = 0; i < a.rows; i++) {
                        f[i, k] = g[i, piv[k]];
                    }
                    for (int j = 0; j < a.columns; j++) {
                        gr[k, j] = rref[k, j];
                    }
                }
                rc = rightInverseGrid(gr, adjoint(gr, o), alg, tol, o, out MCScalar[,] gp);
                if (rc == MCMatError.NOERROR) {
                    rc = leftInverseGrid(f, alg, tol, o, out MCScalar[,] fp);
                    r = rc == MCMatError.NOERROR ? product(gp, fp, o) : null;
                }
            }
            if (rc == MCMatError.NOERROR) {
                setResult(res, r, false);
            }
            return rc;
        }

        /// <summary>
        /// The left inverse (A*·A)^-1·A* of a matrix with full column rank.
        /// </summary>
        public static MCMatError leftInverse(MCMat a, MCMat res, MCMatSolveAlg alg, double tol, MCExpression e, int level = 0) {
            MCMatOps o = opsFor(e, level, isSymbolicSolver(alg));
            MCMatError rc = leftInverseGrid(grid(a, o), alg, tol, o, out MCScalar[,] r);
            if (rc == MCMatError.NOERROR) {
                setResult(res, r, false);
            }
            return rc;
        }

        /// <summary>
        /// The right inverse B·(A·B)^-1 of A built with B (A·X = E; B = A* gives the
        /// pseudo-inverse of a matrix with full row rank).
        /// </summary>
        public static MCMatError rightInverse(MCMat a, MCMat b, MCMat res, MCMatSolveAlg alg, double tol, MCExpression e, int level = 0) {
            MCMatOps o = opsFor(e, level, isSymbolicSolver(alg));
            MCMatError rc = rightInverseGrid(grid(a, o), grid(b, o), alg, tol, o, out MCScalar[,] r);
            if (rc == MCMatError.NOERROR) {
                setResult(res, r, false);
            }
            return rc;
        }

        private static MCMatError leftInverseGrid(MCScalar[,] a, MCMatSolveAlg alg, double tol, MCMatOps o, out MCScalar[,] r) {
            r = null;
            if (a.GetLength(0) < a.GetLength(1)) {
                return MCMatError.ERROR_DIMENSION;
            }
            MCScalar[,] ah = adjoint(a, o);
            MCMatError rc = inverseGrid(product(ah, a, o), alg, tol, o, out MCScalar[,] inv);
            if (rc == MCMatError.NOERROR) {
                r = product(inv, ah, o);
            }
            return rc;
        }

        private static MCMatError rightInverseGrid(MCScalar[,] a, MCScalar[,] b, MCMatSolveAlg alg, double tol, MCMatOps o, out MCScalar[,] r) {
            r = null;
            if (b.GetLength(0) != a.GetLength(1) || b.GetLength(1) != a.GetLength(0)) {
                return MCMatError.ERROR_DIMENSION;
            }
            MCMatError rc = inverseGrid(product(a, b, o), alg, tol, o, out MCScalar[,] inv);
            if (rc == MCMatError.NOERROR) {
                r = product(b, inv, o);
            }
            return rc;
        }

        /// <summary>
        /// The inverse of the square grid a (a is changed).
        /// </summary>
        private static MCMatError inverseGrid(MCScalar[,] a, MCMatSolveAlg alg, double tol, MCMatOps o, out MCScalar[,] inv) {
            int n = a.GetLength(0);
            inv = null;
            if (alg == MCMatSolveAlg.SOLVE_TYPE_DET || alg == MCMatSolveAlg.SOLVE_TYPE_SYMBOLIC_DET) {
                MCScalar d = detOf(a, o, tol * maxAbs(a));
                if (o.isZero(d, tol * rowScale(a))) {
                    return MCMatError.ERROR_SINGULARITY;
                }
                inv = new MCScalar[n, n];
                for (int i = 0; i < n; i++) {
                    for (int j = 0; j < n; j++) {
                        MCScalar c = detOf(minor(a, j, i), o, tol * maxAbs(a));
                        inv[i, j] = o.div((i + j) % 2 == 0 ? c : o.neg(c), d);
                    }
                }
                return MCMatError.NOERROR;
            }
            if (alg == MCMatSolveAlg.SOLVE_TYPE_INVERSE || isIterativeSolver(alg)) {
                alg = MCMatSolveAlg.SOLVE_TYPE_GJP;
            }
            return solveDirect(a, unitGrid(n), alg, tol, o, out inv);
        }

        // ------------------------------ determinant ------------------------------

        /// <summary>
        /// The determinant by expansion along the first row (recursive, and symbolic with the
        /// texts), by LR decomposition, or automatically (expansion up to 3x3, else LR). The
        /// result keeps the name of res.
        /// </summary>
        public static MCMatError determinant(MCMat a, ref MCScalar res, MCMatDetAlg alg, double tol, MCExpression e, int level = 0) {
            if (!a.isQuadratic()) {
                return MCMatError.ERROR_NOT_QUADRATIC;
            }
            MCMatOps o = new MCMatOps(alg == MCMatDetAlg.DET_TYPE_SYMBOLIC, e, level);
            MCScalar[,] g = grid(a, o);
            MCScalar d;
            switch (alg) {
                case MCMatDetAlg.DET_TYPE_AUTO:
                    d = a.rows <= 3 ? laplace(g, o) : detLR(g, tol * maxAbs(g), o);
                    break;
                case MCMatDetAlg.DET_TYPE_RECURSIVE:
                case MCMatDetAlg.DET_TYPE_SYMBOLIC:
                    d = laplace(g, o);
                    break;
                case MCMatDetAlg.DET_TYPE_LR:
                    d = detLR(g, tol * maxAbs(g), o);
                    break;
                default:
                    return MCMatError.ERROR_UNKNOWN_METHOD;
            }
            keepName(ref res, d);
            return MCMatError.NOERROR;
        }

        /// <summary>
        /// Expansion along the first row; zero elements are left out.
        /// </summary>
        private static MCScalar laplace(MCScalar[,] a, MCMatOps o) {
            int n = a.GetLength(0);
            if (n == 0) {
                return new MCScalar(1.0);
            }
            if (n == 1) {
                return o.keep(a[0, 0]);
            }
            MCScalar sum = null;
            for (int j = 0; j < n; j++) {
                if (o.isZero(a[0, j], 0.0)) {
                    continue;
                }
                MCTask.throwIfCancellationRequested();
                MCScalar t = o.mul(a[0, j], laplace(minor(a, 0, j), o));
                if (sum == null) {
                    sum = j % 2 == 0 ? t : o.neg(t);
                } else {
                    sum = j % 2 == 0 ? o.add(sum, t) : o.sub(sum, t);
                }
            }
            return sum ?? new MCScalar(0.0);
        }

        /// <summary>
        /// The product of the pivots of the LR decomposition; 0 if a is singular (a is changed).
        /// </summary>
        private static MCScalar detLR(MCScalar[,] a, double limit, MCMatOps o) {
            if (!lu(a, out int[] _, out MCScalar[,] _, limit, o, out int sign)) {
                return new MCScalar(0.0);
            }
            MCScalar d = new MCScalar((double)sign);
            for (int i = 0; i < a.GetLength(0); i++) {
                d = o.mul(d, a[i, i]);
            }
            return d;
        }

        /// <summary>
        /// The determinant for Cramer's rule and the adjugate: with texts by expansion, else by
        /// LR (a stays unchanged).
        /// </summary>
        private static MCScalar detOf(MCScalar[,] a, MCMatOps o, double limit) {
            return o.texts ? laplace(a, o) : detLR((MCScalar[,])a.Clone(), limit, o);
        }

        // ------------------------------ LR decomposition ------------------------------

        /// <summary>
        /// P·A = L·R with L a unit lower and R an upper triangular matrix, P the row exchanges
        /// (largest pivot of each column), and the determinants (det A = det P · det R). A
        /// singular A gives ERROR_SINGULARITY with det A = 0.
        /// </summary>
        public static MCMatError LU_Factorization(MCMat p, MCMat a, MCMat l, MCMat r, MCScalar detP, MCScalar detA, MCScalar detL, MCScalar detR, double tol) {
            if (!a.isQuadratic()) {
                return MCMatError.ERROR_NOT_QUADRATIC;
            }
            int n = a.rows;
            MCScalar[,] g = grid(a, numericOps);
            bool regular = lu(g, out int[] perm, out MCScalar[,] lg, tol * maxAbs(g), numericOps, out int sign);
            MCScalar[,] pg = zeros(n, n);
            Complex dR = Complex.One;
            for (int i = 0; i < n; i++) {
                pg[i, perm[i]] = new MCScalar(1.0);
                dR *= g[i, i].getComplex();
            }
            setResult(p, pg, false);
            setResult(l, lg, false);
            setResult(r, g, false);
            setNumber(detP, sign);
            setNumber(detL, Complex.One);
            setNumber(detR, regular ? dR : Complex.Zero);
            setNumber(detA, regular ? sign * dR : Complex.Zero);
            return regular ? MCMatError.NOERROR : MCMatError.ERROR_SINGULARITY;
        }

        /// <summary>
        /// Gauss elimination with the largest pivot of each column: a becomes R, l the unit lower
        /// L, perm[i] the row of A in row i of P·A. False if a column has no pivot (singular; its
        /// rest below the diagonal is set to 0).
        /// </summary>
        private static bool lu(MCScalar[,] a, out int[] perm, out MCScalar[,] l, double limit, MCMatOps o, out int sign) {
            int n = a.GetLength(0);
            bool regular = true;
            perm = new int[n];
            l = unitGrid(n);
            sign = 1;
            for (int i = 0; i < n; i++) {
                perm[i] = i;
            }
            for (int k = 0; k < n; k++) {
                MCTask.throwIfCancellationRequested();
                int p = pivotRow(a, k, k, true, limit, o);
                if (p < 0) {
                    regular = false;
                    for (int i = k + 1; i < n; i++) {
                        a[i, k] = new MCScalar(0.0);
                    }
                    continue;
                }
                if (p != k) {
                    swapRows(a, p, k);
                    for (int j = 0; j < k; j++) {
                        MCScalar t = l[p, j]; l[p, j] = l[k, j]; l[k, j] = t;
                    }
                    int q = perm[p]; perm[p] = perm[k]; perm[k] = q;
                    sign = -sign;
                }
                for (int i = k + 1; i < n; i++) {
                    if (o.isZero(a[i, k], 0.0)) {
                        continue;
                    }
                    MCScalar f = o.div(a[i, k], a[k, k]);
                    l[i, k] = f;
                    for (int j = k + 1; j < n; j++) {
                        a[i, j] = o.sub(a[i, j], o.mul(f, a[k, j]));
                    }
                    a[i, k] = new MCScalar(0.0);
                }
            }
            return regular;
        }

        // ------------------------------ linear systems ------------------------------

        /// <summary>
        /// Solves A·x = B (A square, B with any number of columns) by the given method. The
        /// iterative methods start at x = 0 and stop when no element changed by more than
        /// deltaPercentage percent of the largest one; after maxSteps steps x is the last
        /// iterate and the result ERROR_NOT_CONVERGENT_YET.
        /// </summary>
        public static MCMatError solve(MCMat a, MCMat x, MCMat b, MCMatSolveAlg alg, double tol, MCExpression e, int maxSteps, double deltaPercentage, double sorOmega) {
            if (!a.isQuadratic()) {
                return MCMatError.ERROR_NOT_QUADRATIC;
            }
            if (b.rows != a.rows) {
                return MCMatError.ERROR_DIMENSION;
            }
            MCMatError rc;
            MCScalar[,] r;
            if (isIterativeSolver(alg)) {
                rc = solveIterative(a, b, alg, tol, maxSteps, deltaPercentage, alg == MCMatSolveAlg.SOLVE_TYPE_SOR ? sorOmega : 1.0, out r);
            } else {
                MCMatOps o = opsFor(e, 0, isSymbolicSolver(alg));
                rc = solveDirect(grid(a, o), grid(b, o), alg, tol, o, out r);
            }
            if (r != null) {
                setResult(x, r, b.is3dVector);
            }
            return rc;
        }

        /// <summary>
        /// Gauss-Jordan with pivoting that goes on past a singularity: the columns without pivot
        /// (free unknowns) get 0, so a solvable singular system gets one solution (the caller
        /// checks A·x = B). permutations: the columns that got a pivot, in the order of their
        /// rows; det gets the determinant (0 if singular).
        /// </summary>
        public static MCMatError solve_GJP_WithSingularity(MCMat a, MCMat x, MCMat b, double tol, MCScalar det, int level, out List<int> permutations, MCExpression e) {
            permutations = new List<int>();
            if (b.rows != a.rows) {
                return MCMatError.ERROR_DIMENSION;
            }
            MCMatOps o = opsFor(e, level, false);
            MCScalar[,] g = grid(a, o), r = grid(b, o);
            Complex d = Complex.One;
            permutations = eliminate(g, r, true, true, tol * maxAbs(g), o, ref d);
            det?.setValue(a.isQuadratic() && permutations.Count == a.rows ? d : Complex.Zero);
            MCScalar[,] xg = zeros(a.columns, b.columns);
            for (int k = 0; k < permutations.Count; k++) {
                for (int j = 0; j < b.columns; j++) {
                    xg[permutations[k], j] = r[k, j];
                }
            }
            setResult(x, xg, false);
            return MCMatError.NOERROR;
        }

        /// <summary>
        /// The direct methods on square a and b (both changed); x the solution.
        /// </summary>
        private static MCMatError solveDirect(MCScalar[,] a, MCScalar[,] b, MCMatSolveAlg alg, double tol, MCMatOps o, out MCScalar[,] x) {
            int n = a.GetLength(0);
            double limit = tol * maxAbs(a);
            x = null;
            switch (alg) {
                case MCMatSolveAlg.SOLVE_TYPE_G:
                case MCMatSolveAlg.SOLVE_TYPE_GJ:
                case MCMatSolveAlg.SOLVE_TYPE_GP:
                case MCMatSolveAlg.SOLVE_TYPE_GJP: {
                    bool jordan = alg == MCMatSolveAlg.SOLVE_TYPE_GJ || alg == MCMatSolveAlg.SOLVE_TYPE_GJP;
                    Complex det = Complex.One;
                    if (eliminate(a, b, alg == MCMatSolveAlg.SOLVE_TYPE_GP || alg == MCMatSolveAlg.SOLVE_TYPE_GJP, jordan, limit, o, ref det).Count < n) {
                        return MCMatError.ERROR_SINGULARITY;
                    }
                    x = jordan ? b : backSubstitution(a, b, o);
                    return MCMatError.NOERROR;
                }
                case MCMatSolveAlg.SOLVE_TYPE_LR: {
                    if (!lu(a, out int[] perm, out MCScalar[,] l, limit, o, out int _)) {
                        return MCMatError.ERROR_SINGULARITY;
                    }
                    MCScalar[,] y = new MCScalar[n, b.GetLength(1)];
                    for (int j = 0; j < b.GetLength(1); j++) {
                        for (int i = 0; i < n; i++) {
                            MCScalar s = b[perm[i], j];
                            for (int k = 0; k < i; k++) {
                                if (!o.isZero(l[i, k], 0.0)) {
                                    s = o.sub(s, o.mul(l[i, k], y[k, j]));
                                }
                            }
                            y[i, j] = s;
                        }
                    }
                    x = backSubstitution(a, y, o);
                    return MCMatError.NOERROR;
                }
                case MCMatSolveAlg.SOLVE_TYPE_DET:
                case MCMatSolveAlg.SOLVE_TYPE_SYMBOLIC_DET: {
                    MCScalar d = detOf(a, o, limit);
                    if (o.isZero(d, tol * rowScale(a))) {
                        return MCMatError.ERROR_SINGULARITY;
                    }
                    x = new MCScalar[n, b.GetLength(1)];
                    for (int i = 0; i < n; i++) {
                        for (int j = 0; j < b.GetLength(1); j++) {
                            MCScalar[,] ai = (MCScalar[,])a.Clone();
                            for (int k = 0; k < n; k++) {
                                ai[k, i] = b[k, j];
                            }
                            x[i, j] = o.div(detOf(ai, o, limit), d);
                        }
                    }
                    return MCMatError.NOERROR;
                }
                case MCMatSolveAlg.SOLVE_TYPE_INVERSE: {
                    MCMatError rc = inverseGrid(a, MCMatSolveAlg.SOLVE_TYPE_GJP, tol, o, out MCScalar[,] inv);
                    if (rc == MCMatError.NOERROR) {
                        x = product(inv, b, o);
                    }
                    return rc;
                }
            }
            return MCMatError.ERROR_UNKNOWN_METHOD;
        }

        /// <summary>
        /// Jacobi, Gauss-Seidel and SOR (omega 1 for the first two) on the numbers.
        /// </summary>
        private static MCMatError solveIterative(MCMat a, MCMat b, MCMatSolveAlg alg, double tol, int maxSteps, double deltaPercentage, double omega, out MCScalar[,] x) {
            int n = a.rows, k = b.columns;
            Complex[,] am = complexOf(a), bm = complexOf(b), xm = new Complex[n, k];
            x = null;
            double limit = tol * maxAbs(am);
            for (int i = 0; i < n; i++) {
                if (Complex.Abs(am[i, i]) <= limit) {
                    return MCMatError.ERROR_SINGULARITY;
                }
            }
            bool converged = false;
            for (int step = 0; step < maxSteps && !converged; step++) {
                MCTask.throwIfCancellationRequested();
                Complex[,] old = (Complex[,])xm.Clone();
                for (int j = 0; j < k; j++) {
                    for (int i = 0; i < n; i++) {
                        Complex s = bm[i, j];
                        for (int c = 0; c < n; c++) {
                            if (c != i) {
                                s -= am[i, c] * (alg == MCMatSolveAlg.SOLVE_TYPE_JACOBI ? old[c, j] : xm[c, j]);
                            }
                        }
                        xm[i, j] = (1.0 - omega) * old[i, j] + omega * s / am[i, i];
                    }
                }
                double change = 0.0, size = 0.0;
                for (int i = 0; i < n; i++) {
                    for (int j = 0; j < k; j++) {
                        change = Math.Max(change, Complex.Abs(xm[i, j] - old[i, j]));
                        size = Math.Max(size, Complex.Abs(xm[i, j]));
                    }
                }
                converged = change <= deltaPercentage / 100.0 * size;
            }
            x = scalarsOf(xm);
            return converged ? MCMatError.NOERROR : MCMatError.ERROR_NOT_CONVERGENT_YET;
        }

        /// <summary>
        /// Row reduction of a (b alongside, may be null), column by column: the pivot is the
        /// largest element of the column (pivotMax) or the first non-zero one; Jordan makes the
        /// pivots 1 and clears above them too. Returns the pivot columns in row order; det is
        /// multiplied by the pivots and the signs of the exchanges.
        /// </summary>
        private static List<int> eliminate(MCScalar[,] a, MCScalar[,] b, bool pivotMax, bool jordan, double limit, MCMatOps o, ref Complex det) {
            int rows = a.GetLength(0), cols = a.GetLength(1), bc = b?.GetLength(1) ?? 0;
            List<int> pivots = new List<int>();
            for (int c = 0; c < cols && pivots.Count < rows; c++) {
                MCTask.throwIfCancellationRequested();
                int r = pivots.Count;
                int p = pivotRow(a, c, r, pivotMax, limit, o);
                if (p < 0) {
                    continue;
                }
                if (p != r) {
                    swapRows(a, p, r);
                    if (b != null) {
                        swapRows(b, p, r);
                    }
                    det = -det;
                }
                MCScalar piv = a[r, c];
                det *= piv.getComplex();
                if (jordan) {
                    for (int j = c; j < cols; j++) {
                        a[r, j] = o.div(a[r, j], piv);
                    }
                    for (int j = 0; j < bc; j++) {
                        b[r, j] = o.div(b[r, j], piv);
                    }
                }
                for (int i = jordan ? 0 : r + 1; i < rows; i++) {
                    if (i == r || o.isZero(a[i, c], 0.0)) {
                        continue;
                    }
                    MCScalar f = jordan ? a[i, c] : o.div(a[i, c], a[r, c]);
                    for (int j = c + 1; j < cols; j++) {
                        a[i, j] = o.sub(a[i, j], o.mul(f, a[r, j]));
                    }
                    for (int j = 0; j < bc; j++) {
                        b[i, j] = o.sub(b[i, j], o.mul(f, b[r, j]));
                    }
                    a[i, c] = new MCScalar(0.0);
                }
                pivots.Add(c);
            }
            return pivots;
        }

        /// <summary>
        /// The pivot row for column c from row 'from' on, -1 if all are zero.
        /// </summary>
        private static int pivotRow(MCScalar[,] a, int c, int from, bool pivotMax, double limit, MCMatOps o) {
            int p = -1;
            for (int i = from; i < a.GetLength(0); i++) {
                if (o.isZero(a[i, c], limit)) {
                    continue;
                }
                if (p < 0 || MCScalar.abs(a[i, c]) > MCScalar.abs(a[p, c])) {
                    p = i;
                }
                if (!pivotMax) {
                    break;
                }
            }
            return p;
        }

        /// <summary>
        /// x of the upper triangular r·x = y.
        /// </summary>
        private static MCScalar[,] backSubstitution(MCScalar[,] r, MCScalar[,] y, MCMatOps o) {
            int n = r.GetLength(0), k = y.GetLength(1);
            MCScalar[,] x = new MCScalar[n, k];
            for (int j = 0; j < k; j++) {
                for (int i = n - 1; i >= 0; i--) {
                    MCScalar s = y[i, j];
                    for (int c = i + 1; c < n; c++) {
                        if (!o.isZero(r[i, c], 0.0)) {
                            s = o.sub(s, o.mul(r[i, c], x[c, j]));
                        }
                    }
                    x[i, j] = o.div(s, r[i, i]);
                }
            }
            return x;
        }

        // ------------------------------ eigenvalues ------------------------------

        /// <summary>
        /// Eigenvalues by the QR algorithm: reduction to Hessenberg form (into h1 if given), then
        /// QR steps with Wilkinson shifts on the active block until the last subdiagonal element
        /// is below tol (relative to its diagonal neighbours) or, while it shrinks, the last
        /// diagonal element changes by no more than deltaPercentage percent; the final
        /// triangular form goes into h2 if given. More than 'steps' steps: ERROR_ILL_CONDITIONED.
        /// </summary>
        public static MCMatError calc_Eigenvalues_QRMethod(MCMat a, MCMat h1, MCMat h2, MCMat evs, double tol, int steps, double deltaPercentage) {
            if (!a.isQuadratic()) {
                return MCMatError.ERROR_NOT_QUADRATIC;
            }
            int n = a.rows;
            Complex[,] h = complexOf(a);
            hessenberg(h);
            if (h1 != null) {
                setResult(h1, scalarsOf(h), false);
            }
            double norm = maxAbs(h), prevSub = double.PositiveInfinity;
            Complex prevDiag = Complex.Zero;
            int step = 0, iter = 0;
            for (int hi = n - 1; hi > 0;) {
                MCTask.throwIfCancellationRequested();
                int l = hi;
                for (; l > 0; l--) {
                    double s = Complex.Abs(h[l - 1, l - 1]) + Complex.Abs(h[l, l]);
                    if (Complex.Abs(h[l, l - 1]) <= tol * (s > 0.0 ? s : norm)) {
                        h[l, l - 1] = Complex.Zero;
                        break;
                    }
                }
                double sub = Complex.Abs(h[hi, hi - 1]);
                bool settled = iter > 0 && sub < prevSub && Complex.Abs(h[hi, hi] - prevDiag) <= deltaPercentage / 100.0 * Complex.Abs(h[hi, hi]);
                if (l == hi || settled) {
                    h[hi, hi - 1] = Complex.Zero;
                    hi--;
                    iter = 0;
                    prevSub = double.PositiveInfinity;
                    continue;
                }
                if (++step > steps) {
                    return MCMatError.ERROR_ILL_CONDITIONED;
                }
                prevDiag = h[hi, hi];
                prevSub = sub;
                Complex mu = wilkinsonShift(h, hi);
                if (++iter % 10 == 0) {
                    mu += sub;
                }
                qrStep(h, l, hi, mu);
            }
            if (h2 != null) {
                setResult(h2, scalarsOf(h), false);
            }
            Complex[] ev = new Complex[n];
            for (int i = 0; i < n; i++) {
                ev[i] = h[i, i];
            }
            return setEigenvalues(evs, ev, tol * norm);
        }

        /// <summary>
        /// Eigenvalues as the roots of the characteristic polynomial det(λE - A), whose
        /// coefficients come from the method of Faddeev-LeVerrier; the roots by MCPolynom.
        /// A root search that does not converge gives ERROR_NOT_CONVERGENT_YET.
        /// </summary>
        public static MCMatError calc_Eigenvalues_PolynomMethod(MCMat a, MCMat evs, MCPolynom.MCZeroDetectionParameters p) {
            if (!a.isQuadratic()) {
                return MCMatError.ERROR_NOT_QUADRATIC;
            }
            int n = a.rows;
            Complex[,] am = complexOf(a), mk = new Complex[n, n];
            Complex[] c = new Complex[n + 1];
            c[0] = Complex.One;
            for (int k = 1; k <= n; k++) {
                MCTask.throwIfCancellationRequested();
                Complex[,] next = multiply(am, mk);
                for (int i = 0; i < n; i++) {
                    next[i, i] += c[k - 1];
                }
                mk = next;
                Complex[,] amk = multiply(am, mk);
                Complex tr = Complex.Zero;
                for (int i = 0; i < n; i++) {
                    tr += amk[i, i];
                }
                c[k] = -tr / k;
            }
            if (MCPolynom.getRoots(c, p, out Complex[] roots) != MCPolynom.MCPolynomOperationError.NO_ERROR) {
                return MCMatError.ERROR_NOT_CONVERGENT_YET;
            }
            return setEigenvalues(evs, roots, p.tolerance * maxAbs(am));
        }

        /// <summary>
        /// evs: the eigenvalues as a column, largest real part first; imaginary parts not above
        /// imLimit are dropped. A value that is not a number: ERROR_RESULT_APPARENTLY_FALSE.
        /// </summary>
        private static MCMatError setEigenvalues(MCMat evs, Complex[] ev, double imLimit) {
            for (int i = 0; i < ev.Length; i++) {
                if (double.IsNaN(ev[i].Real) || double.IsNaN(ev[i].Imaginary) || double.IsInfinity(ev[i].Real) || double.IsInfinity(ev[i].Imaginary)) {
                    return MCMatError.ERROR_RESULT_APPARENTLY_FALSE;
                }
                if (Math.Abs(ev[i].Imaginary) <= imLimit) {
                    ev[i] = new Complex(ev[i].Real, 0.0);
                }
            }
            // the real parts compared to 9 digits, so the two values of a conjugate pair keep
            // their order (positive imaginary part first)
            double scale = 0.0;
            foreach (Complex z in ev) {
                scale = Math.Max(scale, Complex.Abs(z));
            }
            Array.Sort(ev, (x, y) => {
                double rx = Math.Round(x.Real / scale, 9), ry = Math.Round(y.Real / scale, 9);
                return rx != ry ? ry.CompareTo(rx) : y.Imaginary.CompareTo(x.Imaginary);
            });
            MCScalar[,] g = new MCScalar[ev.Length, 1];
            for (int i = 0; i < ev.Length; i++) {
                g[i, 0] = new MCScalar(ev[i]);
            }
            setResult(evs, g, false);
            return MCMatError.NOERROR;
        }

        /// <summary>
        /// Householder reduction to upper Hessenberg form (a similarity transformation).
        /// </summary>
        private static void hessenberg(Complex[,] h) {
            int n = h.GetLength(0);
            for (int k = 0; k < n - 2; k++) {
                int len = n - k - 1;
                Complex[] v = new Complex[len];
                double norm = 0.0;
                for (int i = 0; i < len; i++) {
                    v[i] = h[k + 1 + i, k];
                    norm += v[i].Real * v[i].Real + v[i].Imaginary * v[i].Imaginary;
                }
                norm = Math.Sqrt(norm);
                if (norm == 0.0) {
                    continue;
                }
                Complex x0 = v[0];
                v[0] += (x0 == Complex.Zero ? Complex.One : x0 / Complex.Abs(x0)) * norm;
                double vv = 0.0;
                foreach (Complex z in v) {
                    vv += z.Real * z.Real + z.Imaginary * z.Imaginary;
                }
                for (int j = 0; j < n; j++) {
                    Complex s = Complex.Zero;
                    for (int i = 0; i < len; i++) {
                        s += Complex.Conjugate(v[i]) * h[k + 1 + i, j];
                    }
                    s *= 2.0 / vv;
                    for (int i = 0; i < len; i++) {
                        h[k + 1 + i, j] -= s * v[i];
                    }
                }
                for (int i = 0; i < n; i++) {
                    Complex s = Complex.Zero;
                    for (int j = 0; j < len; j++) {
                        s += h[i, k + 1 + j] * v[j];
                    }
                    s *= 2.0 / vv;
                    for (int j = 0; j < len; j++) {
                        h[i, k + 1 + j] -= s * Complex.Conjugate(v[j]);
                    }
                }
                for (int i = k + 2; i < n; i++) {
                    h[i, k] = Complex.Zero;
                }
            }
        }

        /// <summary>
        /// The eigenvalue of the last 2x2 block of the active part nearer to its last element.
        /// </summary>
        private static Complex wilkinsonShift(Complex[,] h, int hi) {
            Complex a = h[hi - 1, hi - 1], b = h[hi - 1, hi], c = h[hi, hi - 1], d = h[hi, hi];
            Complex half = (a + d) / 2.0, root = Complex.Sqrt((a - d) * (a - d) / 4.0 + b * c);
            Complex mu1 = half + root, mu2 = half - root;
            return Complex.Abs(mu1 - d) <= Complex.Abs(mu2 - d) ? mu1 : mu2;
        }

        /// <summary>
        /// One shifted QR step H - mu·E = Q·R, H = R·Q + mu·E on the block l..hi by Givens
        /// rotations, applied to the whole matrix (a unitary similarity transformation).
        /// </summary>
        private static void qrStep(Complex[,] h, int l, int hi, Complex mu) {
            int n = h.GetLength(0);
            Complex[] gx = new Complex[hi - l], gy = new Complex[hi - l];
            for (int i = l; i <= hi; i++) {
                h[i, i] -= mu;
            }
            for (int k = l; k < hi; k++) {
                Complex x = h[k, k], y = h[k + 1, k];
                double r = Math.Sqrt(Complex.Abs(x) * Complex.Abs(x) + Complex.Abs(y) * Complex.Abs(y));
                if (r == 0.0) {
                    x = Complex.One;
                    y = Complex.Zero;
                } else {
                    x /= r;
                    y /= r;
                }
                gx[k - l] = x;
                gy[k - l] = y;
                for (int j = k; j < n; j++) {
                    Complex t1 = h[k, j], t2 = h[k + 1, j];
                    h[k, j] = Complex.Conjugate(x) * t1 + Complex.Conjugate(y) * t2;
                    h[k + 1, j] = -y * t1 + x * t2;
                }
            }
            for (int k = l; k < hi; k++) {
                Complex x = gx[k - l], y = gy[k - l];
                for (int i = 0; i <= Math.Min(k + 2, hi); i++) {
                    Complex t1 = h[i, k], t2 = h[i, k + 1];
                    h[i, k] = t1 * x + t2 * y;
                    h[i, k + 1] = -t1 * Complex.Conjugate(y) + t2 * Complex.Conjugate(x);
                }
            }
            for (int i = l; i <= hi; i++) {
                h[i, i] += mu;
            }
        }

        // ------------------------------ eigenvectors ------------------------------

        /// <summary>
        /// The eigenvectors to ev (columns of evec): a basis of the null space of A - ev·E from
        /// its reduced row echelon form by Gauss-Jordan with pivoting (each free unknown 1 in
        /// turn). No free unknown: ERROR_IN_EIGENVALUEPROBLEM.
        /// </summary>
        public static MCMatError calc_Eigenvectors_setGJP(MCMat a, MCScalar ev, MCMat evec, double tol) {
            if (!a.isQuadratic()) {
                return MCMatError.ERROR_NOT_QUADRATIC;
            }
            int n = a.rows;
            MCScalar[,] b = shifted(a, ev), r = (MCScalar[,])b.Clone();
            double limit = tol * maxAbs(b);
            Complex det = Complex.One;
            List<int> piv = eliminate(r, null, true, true, limit, numericOps, ref det);
            List<int> free = new List<int>();
            for (int j = 0; j < n; j++) {
                if (!piv.Contains(j)) {
                    free.Add(j);
                }
            }
            MCScalar[,] v = zeros(n, free.Count);
            for (int q = 0; q < free.Count; q++) {
                v[free[q], q] = new MCScalar(1.0);
                for (int k = 0; k < piv.Count; k++) {
                    v[piv[k], q] = -r[k, free[q]];
                }
            }
            return setEigenvectors(b, v, evec, limit);
        }

        /// <summary>
        /// The eigenvectors to ev as the columns of E - B+·B, the projection onto the null space
        /// of B = A - ev·E (B+ its pseudo-inverse). B regular: ERROR_IN_EIGENVALUEPROBLEM.
        /// </summary>
        public static MCMatError calc_Eigenvectors_PseudoInverse(MCMat a, MCScalar ev, MCMat evec, double tol) {
            if (!a.isQuadratic()) {
                return MCMatError.ERROR_NOT_QUADRATIC;
            }
            int n = a.rows;
            MCScalar[,] b = shifted(a, ev);
            MCMat bm = new MCMat(), bp = new MCMat();
            setResult(bm, b, false);
            rankOfMat(bm, tol, out int rank);
            if (rank == n) {
                return MCMatError.ERROR_IN_EIGENVALUEPROBLEM;
            }
            MCMatError rc = pseudoInverse(bm, bp, MCMatSolveAlg.SOLVE_TYPE_GJP, tol, null);
            if (rc != MCMatError.NOERROR) {
                return rc;
            }
            MCScalar[,] v = product(bp.m, b, numericOps);
            for (int i = 0; i < n; i++) {
                for (int j = 0; j < n; j++) {
                    v[i, j] = new MCScalar(i == j ? 1.0 : 0.0) - v[i, j];
                }
            }
            return setEigenvectors(b, v, evec, tol * maxAbs(b));
        }

        private static MCScalar[,] shifted(MCMat a, MCScalar ev) {
            MCScalar[,] b = grid(a, numericOps);
            for (int i = 0; i < a.rows; i++) {
                b[i, i] = numericOps.sub(b[i, i], ev);
            }
            return b;
        }

        /// <summary>
        /// evec = v, unless no vector is left (ERROR_IN_EIGENVALUEPROBLEM) or B·v is not 0 within
        /// n·limit per unit of the vector (ERROR_RESULT_APPARENTLY_FALSE).
        /// </summary>
        private static MCMatError setEigenvectors(MCScalar[,] b, MCScalar[,] v, MCMat evec, double limit) {
            int n = b.GetLength(0);
            if (v.GetLength(1) == 0) {
                return MCMatError.ERROR_IN_EIGENVALUEPROBLEM;
            }
            MCScalar[,] bv = product(b, v, numericOps);
            for (int q = 0; q < v.GetLength(1); q++) {
                double size = 0.0, res = 0.0;
                for (int i = 0; i < n; i++) {
                    size = Math.Max(size, MCScalar.abs(v[i, q]));
                    res = Math.Max(res, MCScalar.abs(bv[i, q]));
                }
                if (res > n * limit * size) {
                    return MCMatError.ERROR_RESULT_APPARENTLY_FALSE;
                }
            }
            setResult(evec, v, false);
            return MCMatError.NOERROR;
        }

        // ------------------------------ grids ------------------------------

        private static MCScalar[,] grid(MCMat a, MCMatOps o) {
            MCScalar[,] g = new MCScalar[a.rows, a.columns];
            for (int i = 0; i < a.rows; i++) {
                for (int j = 0; j < a.columns; j++) {
                    g[i, j] = o.keep(a.m[i, j]);
                }
            }
            return g;
        }

        private static MCScalar[,] zeros(int r, int c) {
            MCScalar[,] g = new MCScalar[r, c];
            for (int i = 0; i < r; i++) {
                for (int j = 0; j < c; j++) {
                    g[i, j] = new MCScalar(0.0);
                }
            }
            return g;
        }

        private static MCScalar[,] unitGrid(int n) {
            MCScalar[,] g = zeros(n, n);
            for (int i = 0; i < n; i++) {
                g[i, i] = new MCScalar(1.0);
            }
            return g;
        }

        private static MCScalar[,] minor(MCScalar[,] a, int row, int col) {
            int n = a.GetLength(0);
            MCScalar[,] g = new MCScalar[n - 1, n - 1];
            for (int i = 0, gi = 0; i < n; i++) {
                if (i == row) {
                    continue;
                }
                for (int j = 0, gj = 0; j < n; j++) {
                    if (j != col) {
                        g[gi, gj++] = a[i, j];
                    }
                }
                gi++;
            }
            return g;
        }

        private static MCScalar[,] product(MCScalar[,] a, MCScalar[,] b, MCMatOps o) {
            int n = a.GetLength(0), m = a.GetLength(1), k = b.GetLength(1);
            MCScalar[,] r = new MCScalar[n, k];
            for (int i = 0; i < n; i++) {
                MCTask.throwIfCancellationRequested();
                for (int j = 0; j < k; j++) {
                    MCScalar s = null;
                    for (int q = 0; q < m; q++) {
                        if (o.isZero(a[i, q], 0.0) || o.isZero(b[q, j], 0.0)) {
                            continue;
                        }
                        MCScalar t = o.mul(a[i, q], b[q, j]);
                        s = s == null ? t : o.add(s, t);
                    }
                    r[i, j] = s ?? new MCScalar(0.0);
                }
            }
            return r;
        }

        /// <summary>
        /// The conjugate transpose (the transpose of a real matrix).
        /// </summary>
        private static MCScalar[,] adjoint(MCScalar[,] a, MCMatOps o) {
            bool complex = false;
            foreach (MCScalar s in a) {
                complex |= s.isComplex();
            }
            MCScalar[,] r = new MCScalar[a.GetLength(1), a.GetLength(0)];
            for (int i = 0; i < a.GetLength(0); i++) {
                for (int j = 0; j < a.GetLength(1); j++) {
                    r[j, i] = complex ? o.conj(a[i, j]) : a[i, j];
                }
            }
            return r;
        }

        private static void swapRows(MCScalar[,] a, int p, int q) {
            for (int j = 0; j < a.GetLength(1); j++) {
                MCScalar t = a[p, j];
                a[p, j] = a[q, j];
                a[q, j] = t;
            }
        }

        private static double maxAbs(MCScalar[,] a) {
            double m = 0.0;
            foreach (MCScalar s in a) {
                m = Math.Max(m, MCScalar.abs(s));
            }
            return m;
        }

        private static double maxAbs(Complex[,] a) {
            double m = 0.0;
            foreach (Complex z in a) {
                m = Math.Max(m, Complex.Abs(z));
            }
            return m;
        }

        /// <summary>
        /// The product of the largest amounts of the rows, the scale of the determinant.
        /// </summary>
        private static double rowScale(MCScalar[,] a) {
            double p = 1.0;
            for (int i = 0; i < a.GetLength(0); i++) {
                double m = 0.0;
                for (int j = 0; j < a.GetLength(1); j++) {
                    m = Math.Max(m, MCScalar.abs(a[i, j]));
                }
                p *= m;
            }
            return p;
        }

        private static Complex[,] complexOf(MCMat a) {
            Complex[,] z = new Complex[a.rows, a.columns];
            for (int i = 0; i < a.rows; i++) {
                for (int j = 0; j < a.columns; j++) {
                    z[i, j] = a.m[i, j].getComplex();
                }
            }
            return z;
        }

        private static MCScalar[,] scalarsOf(Complex[,] z) {
            MCScalar[,] g = new MCScalar[z.GetLength(0), z.GetLength(1)];
            for (int i = 0; i < z.GetLength(0); i++) {
                for (int j = 0; j < z.GetLength(1); j++) {
                    g[i, j] = new MCScalar(z[i, j]);
                }
            }
            return g;
        }

        private static Complex[,] multiply(Complex[,] a, Complex[,] b) {
            int n = a.GetLength(0), m = a.GetLength(1), k = b.GetLength(1);
            Complex[,] r = new Complex[n, k];
            for (int i = 0; i < n; i++) {
                for (int j = 0; j < k; j++) {
                    for (int q = 0; q < m; q++) {
                        r[i, j] += a[i, q] * b[q, j];
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// A number written into a scalar of the caller (name kept, an old text dropped).
        /// </summary>
        private static void setNumber(MCScalar s, Complex z) {
            s.setValue(z);
            s.str_value = string.Empty;
        }
    }
}
