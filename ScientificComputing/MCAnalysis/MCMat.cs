/*
 * Represents a named matrix of MCScalar elements and implements its element-wise and product
 * arithmetic, vector operations, tagged binary I/O and text-evaluation helpers. Each arithmetic
 * operation first computes the number with MCScalar operators. When an operand element counts as
 * symbolic, it also builds the combined text lazily through op and withText. Passing an
 * MCExpressionSimplify as e lets withText replace text and value by the simplifier's scalar
 * result. Results go into a caller-supplied res through setResult, which swaps its array but keeps
 * its name, or into a ref scalar through keepName. MCMatSymbolic changes existing matrices in
 * place: evalMat recomputes numbers from element texts, and simplifyMat rewrites those texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

namespace MCAnalysis {
    /// <summary>
    /// A matrix (or vector, or 3D vector) of MCScalar elements. Elements may carry a symbolic
    /// text (str_value); the operations then combine the texts too, and with a simplifier as
    /// context (MCExpressionSimplify) the texts are simplified. Equal names make equal matrices.
    /// The inverses, determinants, decompositions, eigenvalues and solvers are in
    /// MCMatAlgorithms.cs.
    /// </summary>
    public partial class MCMat : IEquatable<MCMat> {

        /// <summary>
        /// getMatrixType returns DRAFT as soon as it meets a draft or null element; otherwise it
        /// returns COMPLEX if any element is complex.
        /// </summary>
        public enum MCMatValueType {
            REAL, COMPLEX, DRAFT
        }

        /// <summary>
        /// The results of the matrix operations. The windows spell success and cancellation in
        /// many ways; those spellings are aliases of NOERROR and CANCELLED_BY_USER.
        /// </summary>
        public enum MCMatError {
            UNDEF = -1,
            NOERROR = 0,
            EXCEPTION,
            CANCELLED_BY_USER,
            ERROR_UNKNOWN_METHOD,
            ERROR_DIMENSION,
            ERROR_NOT_QUADRATIC,
            ERROR_NO_3D_VECTOR,
            ERROR_SINGULARITY,
            ERROR_ILL_CONDITIONED,
            ERROR_NOT_CONVERGENT_YET,
            ERROR_RESULT_APPARENTLY_FALSE,
            ERROR_IN_EIGENVALUEPROBLEM,
            ERROR_LIST_SIZE,
            /// <summary>
            /// The aliases share their numbers, so a switch may list only one name per value, and
            /// ToString on such a value may print any of the aliased names.
            /// </summary>
            NO_ERROR = NOERROR, OK = NOERROR, NONE = NOERROR, NOERR = NOERROR, SUCCESS = NOERROR,
            CANCELLED = CANCELLED_BY_USER, CANCEL = CANCELLED_BY_USER, CANCELED = CANCELLED_BY_USER, USER_CANCELED = CANCELLED_BY_USER,
            MAT_ARITH_CANCELED = CANCELLED_BY_USER, OPERATION_CANCELED = CANCELLED_BY_USER, TASK_CANCELED = CANCELLED_BY_USER,
            TASK_CANCELED_BY_OPERATOR = CANCELLED_BY_USER, WORKER_IS_CANCELED = CANCELLED_BY_USER, WORK_CANCELLED = CANCELLED_BY_USER
        }

        /// <summary>
        /// The determinant methods, numbered as the entries of the determinant window.
        /// </summary>
        public enum MCMatDetAlg {
            DET_TYPE_AUTO = 0, DET_TYPE_RECURSIVE = 1, DET_TYPE_LR = 2, DET_TYPE_SYMBOLIC = 3,
            /// <summary>
            /// EXACT and CSR carry the same numbers as DET_TYPE_AUTO and DET_TYPE_SYMBOLIC; code
            /// compares the values, not the names.
            /// </summary>
            EXACT = DET_TYPE_AUTO, CSR = DET_TYPE_SYMBOLIC
        }

        /// <summary>
        /// The methods for inverses and linear systems, numbered as the entries of the A·x = b
        /// window: Gauss, Gauss-Jordan, each also with pivoting, by the inverse, by Cramer's rule
        /// (determinants), by LR decomposition, the iterative methods and the symbolic one.
        /// </summary>
        public enum MCMatSolveAlg {
            SOLVE_TYPE_G = 0, SOLVE_TYPE_GJ = 1, SOLVE_TYPE_GP = 2, SOLVE_TYPE_GJP = 3, SOLVE_TYPE_INVERSE = 4, SOLVE_TYPE_DET = 5,
            SOLVE_TYPE_LR = 6, SOLVE_TYPE_JACOBI = 7, SOLVE_TYPE_GAUSS_SEIDEL = 8, SOLVE_TYPE_SOR = 9, SOLVE_TYPE_SYMBOLIC_DET = 10
        }

        public enum MCMatEigenvalueAlg {
            UNDEF = -1, QR = 0, POLYNOM = 1
        }

        public enum MCMatEigenvectorAlg {
            UNDEF = -1, FIRST_ALG_GJP = 0, SECOND_ALG_PSEUDOINVERSE = 1
        }

        public string name;
        public int rows;
        public int columns;
        /// <summary>
        /// Indexed [row, column]; it is expected to be rows × columns, and setResult, emptyFill and
        /// readFromFile restore that after changes.
        /// </summary>
        public MCScalar[,] m;
        /// <summary>
        /// The operations decide this flag by their own rules: add and minus need both operands
        /// flagged, matProduct sets it only for a 3×1 result with a flagged right operand, and
        /// crossProduct3D always sets it.
        /// </summary>
        public bool is3dVector;

        public MCMat() : this(string.Empty) {
        }

        public MCMat(string name) {
            // A null name becomes empty, so the name is never null after construction.
            this.name = name ?? string.Empty;
            rows = 0;
            columns = 0;
            m = new MCScalar[0, 0];
            is3dVector = false;
        }

        public MCMat(MCMat cp) : this() {
            // copyTo replaces every field, including the element array, so no element is shared
            // with cp.
            cp.copyTo(this);
        }

        public MCMat(string name, int rows, int columns, bool is3dVector = false) {
            this.name = name ?? string.Empty;
            this.rows = rows;
            this.columns = columns;
            this.is3dVector = is3dVector;
            m = new MCScalar[rows, columns];
            // Every element starts as its own zero INTERMEDIATE scalar, not null.
            emptyFill(this);
        }

        public bool Equals(MCMat other) {
            // Identity is by name only: matrices with different contents but the same name are
            // equal.
            return other != null && string.Compare(name, other.name) == 0;
        }

        public override bool Equals(object obj) {
            return Equals(obj as MCMat);
        }

        public override int GetHashCode() {
            return (name ?? string.Empty).GetHashCode();
        }

        public MCMat getCopy() {
            MCMat cp = new MCMat();
            copyTo(cp);
            return cp;
        }

        public void copyTo(MCMat cp) {
            cp.name = name;
            cp.rows = rows;
            cp.columns = columns;
            cp.is3dVector = is3dVector;
            cp.m = new MCScalar[rows, columns];
            for (int i = 0; i < rows; i++) {
                for (int j = 0; j < columns; j++) {
                    // Non-null elements are deep-copied with getCopy; null elements become zero
                    // scalars.
                    cp.m[i, j] = m[i, j]?.getCopy() ?? new MCScalar();
                }
            }
        }

        /// <summary>
        /// Resizes to the shape of src and takes over the numbers of its elements, keeping the
        /// name.
        /// </summary>
        public void getNumericValuesFrom(MCMat src) {
            // On a shape mismatch all of src is copied, including texts, types and the 3D flag,
            // and only the name is restored; on a match each element takes just its number from
            // src and keeps its own text.
            if (rows != src.rows || columns != src.columns) {
                string n = name;
                src.copyTo(this);
                name = n;
                return;
            }
            for (int i = 0; i < rows; i++) {
                for (int j = 0; j < columns; j++) {
                    m[i, j].getNumericValueFrom(src.m[i, j]);
                }
            }
        }

        public bool isVector() {
            // A 3×1 and a 1×3 matrix both count as vectors, and so does a 1×1 matrix.
            return columns == 1 || rows == 1;
        }

        public bool isQuadratic() {
            // Requires at least one row, so a 0×0 matrix is not quadratic.
            return rows == columns && rows > 0;
        }

        public MCMatValueType getMatrixType() {
            MCMatValueType t = MCMatValueType.REAL;
            foreach (MCScalar s in m) {
                if (s == null || s.isDraft()) {
                    return MCMatValueType.DRAFT;
                }
                if (s.isComplex()) {
                    t = MCMatValueType.COMPLEX;
                }
            }
            return t;
        }

        public bool hasSymbolicElements() {
            foreach (MCScalar s in m) {
                if (s != null && s.isSymbolic()) {
                    return true;
                }
            }
            return false;
        }

        public bool isNullVector(double tol) {
            foreach (MCScalar s in m) {
                // Each element's absolute value must be within tol; an empty matrix counts as a
                // null vector.
                if (MCScalar.abs(s) > tol) {
                    return false;
                }
            }
            return true;
        }

        public void alterWithTolerance(MCOptions o) {
            foreach (MCScalar s in m) {
                s?.alterWithTolerance(o);
            }
        }

        /// <summary>
        /// The number of elements that are not zero (a symbolic text counts as not zero).
        /// </summary>
        public int nrOfNotZeroes(MCOptions o) {
            int n = 0;
            foreach (MCScalar s in m) {
                if (s == null) {
                    continue;
                }
                // A symbolic element counts even if its current value is within the zero
                // tolerance.
                if (s.isSymbolic() || MCScalar.abs(s) > o.zeroTolerance) {
                    n++;
                }
            }
            return n;
        }

        public bool checkForEndlessLoop(MCExpression e, string startName) {
            foreach (MCScalar s in m) {
                // Reports a cycle as soon as one symbolic element's text leads to startName,
                // according to e.reachesSymbol.
                if (s != null && s.isSymbolic() && e.reachesSymbol(s.str_value, startName)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Recomputes the symbolic elements; returns the number of changed elements.
        /// </summary>
        public int valueUpdate(MCExpressionEval e, string context) {
            int n = 0;
            foreach (MCScalar s in m) {
                if (s != null) {
                    // Sums the per-element counts from MCScalar.valueUpdate; null elements add
                    // nothing.
                    n += s.valueUpdate(e, context);
                }
            }
            return n;
        }

        public int exchangeSymbolFromTo(string oldSymbol, string newSymbol) {
            int cnt = 0;
            // Renaming the matrix itself counts as one exchange; the element texts add the counts
            // from MCExpression.exchangeSymbols.
            if (string.Compare(name, oldSymbol) == 0) {
                name = newSymbol;
                cnt++;
            }
            foreach (MCScalar s in m) {
                if (s != null && !string.IsNullOrEmpty(s.str_value)) {
                    // The field is passed by ref, so the text is rewritten inside the element
                    // itself.
                    cnt += MCExpression.exchangeSymbols(ref s.str_value, oldSymbol, newSymbol);
                }
            }
            return cnt;
        }

        public static void unitFill(MCMat mat) {
            for (int i = 0; i < mat.rows; i++) {
                for (int j = 0; j < mat.columns; j++) {
                    // Puts 1 where i == j and 0 elsewhere, also for non-square shapes; unlike
                    // emptyFill it never reallocates, so m must already be rows × columns.
                    mat.m[i, j] = new MCScalar(string.Empty, i == j ? 1.0 : 0.0, MCScalar.MCScalarType.INTERMEDIATE);
                }
            }
        }

        public static void emptyFill(MCMat mat) {
            // Reallocates only when the array's shape differs from rows × columns; every element
            // is then replaced by a new zero in either case.
            if (mat.m == null || mat.m.GetLength(0) != mat.rows || mat.m.GetLength(1) != mat.columns) {
                mat.m = new MCScalar[mat.rows, mat.columns];
            }
            for (int i = 0; i < mat.rows; i++) {
                for (int j = 0; j < mat.columns; j++) {
                    mat.m[i, j] = new MCScalar(string.Empty, 0.0, MCScalar.MCScalarType.INTERMEDIATE);
                }
            }
        }

        // ------------------------------ element texts ------------------------------

        /// <summary>
        /// The text an element stands for in a symbolic operation: its text, else its number.
        /// </summary>
        public static string elementText(MCScalar s) {
            // Numeric elements enter the combined texts with high-precision digits.
            return s.getStringValue(MCOptions.MCPrecision.HIGH);
        }

        /// <summary>
        /// The result element: the number computed, and, when an operand was symbolic, the
        /// combined text; a simplifier as context simplifies that text (its value is then taken).
        /// </summary>
        protected static MCScalar withText(MCScalar value, bool symbolic, Func<string> text, MCExpression e, int level) {
            // The passed scalar itself is modified and returned, so callers pass the freshly
            // computed operator result.
            value.name = string.Empty;
            value.scalarType = MCScalar.MCScalarType.INTERMEDIATE;
            value.str_value = string.Empty;
            if (!symbolic) {
                return value;
            }
            // The text delegate runs only for symbolic results, so purely numeric operations skip
            // all string building.
            string t = text();
            if (e is MCExpressionSimplify s) {
                MCSymTab st = s.simplify(t, level);
                // A non-scalar simplification falls through: the result keeps the computed number
                // and the raw combined text.
                if (st.isScalar()) {
                    MCScalar r = st.mcScalar.getCopy();
                    r.name = string.Empty;
                    r.scalarType = MCScalar.MCScalarType.INTERMEDIATE;
                    r.str_value = st.simplified_Str;
                    return r;
                }
            }
            value.str_value = t;
            return value;
        }

        internal static string op(MCExpression.MCExprSymbolicOp o, string a, string b) {
            // Only the out text of doOperation is used; its return value is ignored.
            MCExpression.doOperation(out string r, o, a, b);
            return r;
        }

        // ------------------------------ arithmetic ------------------------------

        public static MCMatError add(MCMat a, MCMat b, MCMat res, MCExpression e = null, int level = 0) {
            return elementwise(a, b, res, true, e, level);
        }

        public static MCMatError minus(MCMat a, MCMat b, MCMat res, MCExpression e = null, int level = 0) {
            return elementwise(a, b, res, false, e, level);
        }

        public static MCMatError add3D(MCMat a, MCMat b, MCMat res, MCExpression e = null, int level = 0) {
            if (!is3D(a) || !is3D(b)) {
                return MCMatError.ERROR_NO_3D_VECTOR;
            }
            return add(a, b, res, e, level);
        }

        public static MCMatError minus3D(MCMat a, MCMat b, MCMat res, MCExpression e = null, int level = 0) {
            if (!is3D(a) || !is3D(b)) {
                return MCMatError.ERROR_NO_3D_VECTOR;
            }
            return minus(a, b, res, e, level);
        }

        private static MCMatError elementwise(MCMat a, MCMat b, MCMat res, bool plus, MCExpression e, int level) {
            // Both shapes must match exactly; on error res is left unchanged.
            if (a.rows != b.rows || a.columns != b.columns) {
                return MCMatError.ERROR_DIMENSION;
            }
            MCScalar[,] r = new MCScalar[a.rows, a.columns];
            for (int i = 0; i < a.rows; i++) {
                for (int j = 0; j < a.columns; j++) {
                    MCScalar x = a.m[i, j], y = b.m[i, j];
                    // E.g. x = 2 and y with text "a": the value comes from both numbers, and the
                    // text is op(MCOP_PLUS) of "2" and "a".
                    r[i, j] = withText(plus ? x + y : x - y, x.isSymbolic() || y.isSymbolic(),
                        () => op(plus ? MCExpression.MCExprSymbolicOp.MCOP_PLUS : MCExpression.MCExprSymbolicOp.MCOP_MINUS, elementText(x), elementText(y)), e, level);
                }
            }
            // The result is flagged 3D only when both operands are flagged.
            setResult(res, r, a.is3dVector && b.is3dVector);
            return MCMatError.NOERROR;
        }

        /// <summary>
        /// res takes r itself and keeps its name; because r is complete before this runs, res may
        /// be the same object as an operand, e.g. add(a, b, a).
        /// </summary>
        private static void setResult(MCMat res, MCScalar[,] r, bool is3d) {
            res.rows = r.GetLength(0);
            res.columns = r.GetLength(1);
            res.m = r;
            res.is3dVector = is3d;
        }

        public static MCMatError matProduct(MCMat a, MCMat b, MCMat res, MCExpression e = null, int level = 0) {
            if (a.columns != b.rows) {
                return MCMatError.ERROR_DIMENSION;
            }
            MCScalar[,] r = new MCScalar[a.rows, b.columns];
            for (int i = 0; i < a.rows; i++) {
                for (int j = 0; j < b.columns; j++) {
                    // Cancellation is checked once per result element.
                    MCTask.throwIfCancellationRequested();
                    MCScalar sum = new MCScalar(0.0);
                    bool symbolic = false;
                    for (int k = 0; k < a.columns; k++) {
                        // E.g. a 2×2 times a 2×1 gives r[0,0] = a00·b00 + a01·b10, starting from a
                        // numeric zero.
                        sum = sum + a.m[i, k] * b.m[k, j];
                        symbolic |= a.m[i, k].isSymbolic() || b.m[k, j].isSymbolic();
                    }
                    // The lambda captures per-iteration copies of i and j, so its indices stay
                    // fixed however late it runs.
                    int ii = i, jj = j;
                    r[i, j] = withText(sum, symbolic, () => {
                        string t = string.Empty;
                        for (int k = 0; k < a.columns; k++) {
                            t = op(MCExpression.MCExprSymbolicOp.MCOP_PLUS, t, op(MCExpression.MCExprSymbolicOp.MCOP_MUL, elementText(a.m[ii, k]), elementText(b.m[k, jj])));
                        }
                        return t;
                    }, e, level);
                }
            }
            // E.g. a 3×3 matrix times a flagged 3-element column vector gives a flagged 3×1
            // result.
            setResult(res, r, b.is3dVector && a.rows == 3 && b.columns == 1);
            return MCMatError.NOERROR;
        }

        public static MCMatError scalarProduct(MCMat a, MCScalar s, MCMat res, MCExpression e = null, int level = 0) {
            MCScalar[,] r = new MCScalar[a.rows, a.columns];
            // With a simplifier, a scalar that merely carries text also counts as symbolic, so its
            // text enters every element.
            bool sSym = s.isSymbolic() || (!string.IsNullOrEmpty(s.str_value) && e is MCExpressionSimplify);
            // The scalar's text is built once, outside the loop.
            string sText = elementText(s);
            for (int i = 0; i < a.rows; i++) {
                for (int j = 0; j < a.columns; j++) {
                    MCScalar x = a.m[i, j];
                    r[i, j] = withText(s * x, sSym || x.isSymbolic(), () => op(MCExpression.MCExprSymbolicOp.MCOP_MUL, sText, elementText(x)), e, level);
                }
            }
            setResult(res, r, a.is3dVector);
            return MCMatError.NOERROR;
        }

        public static MCMatError scalarProduct3D(MCMat a, MCScalar s, MCMat res, MCExpression e = null, int level = 0) {
            if (!is3D(a)) {
                return MCMatError.ERROR_NO_3D_VECTOR;
            }
            return scalarProduct(a, s, res, e, level);
        }

        public static MCMatError transpose(MCMat a, MCMat res) {
            MCScalar[,] r = new MCScalar[a.columns, a.rows];
            for (int i = 0; i < a.rows; i++) {
                for (int j = 0; j < a.columns; j++) {
                    // Elements are deep-copied; the 3D flag is kept because a 3×1 turned 1×3 still
                    // satisfies is3D.
                    r[j, i] = a.m[i, j].getCopy();
                }
            }
            setResult(res, r, a.is3dVector);
            return MCMatError.NOERROR;
        }

        public static MCMatError conjugate(MCMat a, MCMat res) {
            MCScalar[,] r = new MCScalar[a.rows, a.columns];
            for (int i = 0; i < a.rows; i++) {
                for (int j = 0; j < a.columns; j++) {
                    MCScalar x = a.m[i, j];
                    // Conjugation never simplifies; a symbolic element's text is wrapped as
                    // conj(…).
                    r[i, j] = withText(MCScalar.conjugate(x), x.isSymbolic(), () => "conj(" + elementText(x) + ")", null, 0);
                }
            }
            setResult(res, r, a.is3dVector);
            return MCMatError.NOERROR;
        }

        /// <summary>
        /// value becomes the result res and keeps the name res had (the caller's name for it).
        /// </summary>
        private static void keepName(ref MCScalar res, MCScalar value) {
            // A null res yields an empty name.
            value.name = res?.name ?? string.Empty;
            res = value;
        }

        /// <summary>
        /// The sum of the diagonal of a square matrix.
        /// </summary>
        public static MCMatError spur(MCMat a, ref MCScalar res, MCExpression e = null, int level = 0) {
            if (!a.isQuadratic()) {
                return MCMatError.ERROR_NOT_QUADRATIC;
            }
            MCScalar sum = new MCScalar(0.0);
            bool symbolic = false;
            for (int i = 0; i < a.rows; i++) {
                sum = sum + a.m[i, i];
                symbolic |= a.m[i, i].isSymbolic();
            }
            keepName(ref res, withText(sum, symbolic, () => {
                string t = string.Empty;
                for (int i = 0; i < a.rows; i++) {
                    t = op(MCExpression.MCExprSymbolicOp.MCOP_PLUS, t, elementText(a.m[i, i]));
                }
                return t;
            }, e, level));
            return MCMatError.NOERROR;
        }

        /// <summary>
        /// The sum of a[i]*b[i] of two vectors with the same number of elements (no conjugation).
        /// </summary>
        public static MCMatError dotProduct(MCMat a, MCMat b, ref MCScalar res, MCExpression e = null, int level = 0) {
            // Compares element counts, so a 3×1 and a 1×3 vector can be combined; both are
            // flattened row by row.
            if (!a.isVector() || !b.isVector() || a.m.Length != b.m.Length) {
                return MCMatError.ERROR_DIMENSION;
            }
            List<MCScalar> va = elements(a), vb = elements(b);
            MCScalar sum = new MCScalar(0.0);
            bool symbolic = false;
            for (int k = 0; k < va.Count; k++) {
                sum = sum + va[k] * vb[k];
                symbolic |= va[k].isSymbolic() || vb[k].isSymbolic();
            }
            keepName(ref res, withText(sum, symbolic, () => {
                string t = string.Empty;
                for (int k = 0; k < va.Count; k++) {
                    t = op(MCExpression.MCExprSymbolicOp.MCOP_PLUS, t, op(MCExpression.MCExprSymbolicOp.MCOP_MUL, elementText(va[k]), elementText(vb[k])));
                }
                return t;
            }, e, level));
            return MCMatError.NOERROR;
        }

        public static MCMatError dotProduct3D(MCMat a, MCMat b, ref MCScalar res, MCExpression e = null, int level = 0) {
            if (!is3D(a) || !is3D(b)) {
                return MCMatError.ERROR_NO_3D_VECTOR;
            }
            return dotProduct(a, b, ref res, e, level);
        }

        public static MCMatError crossProduct3D(MCMat a, MCMat b, MCMat res, MCExpression e = null, int level = 0) {
            if (!is3D(a) || !is3D(b)) {
                return MCMatError.ERROR_NO_3D_VECTOR;
            }
            List<MCScalar> x = elements(a), y = elements(b);
            MCScalar[,] r = new MCScalar[3, 1];
            for (int k = 0; k < 3; k++) {
                // Cyclic indices: k = 0 gives x1·y2 − x2·y1, k = 1 gives x2·y0 − x0·y2, and k = 2
                // gives x0·y1 − x1·y0.
                int p = (k + 1) % 3, q = (k + 2) % 3;
                r[k, 0] = withText(x[p] * y[q] - x[q] * y[p], x[p].isSymbolic() || x[q].isSymbolic() || y[p].isSymbolic() || y[q].isSymbolic(),
                    () => op(MCExpression.MCExprSymbolicOp.MCOP_MINUS, op(MCExpression.MCExprSymbolicOp.MCOP_MUL, elementText(x[p]), elementText(y[q])),
                                                                       op(MCExpression.MCExprSymbolicOp.MCOP_MUL, elementText(x[q]), elementText(y[p]))), e, level);
            }
            // The result is always a 3×1 column flagged 3D, even for row inputs.
            setResult(res, r, true);
            return MCMatError.NOERROR;
        }

        /// <summary>
        /// The length sqrt(a1*conj(a1)+...) of a 3D vector (or any vector).
        /// </summary>
        public static MCMatError length3D(MCMat a, ref MCScalar res, MCExpression e = null, int level = 0) {
            // Accepts any vector; a non-vector gets ERROR_NO_3D_VECTOR. Complex elements add |z|²,
            // and (3, 4) gives 5.
            if (!a.isVector()) {
                return MCMatError.ERROR_NO_3D_VECTOR;
            }
            List<MCScalar> v = elements(a);
            double sum = 0.0;
            bool symbolic = false;
            foreach (MCScalar s in v) {
                double abs = MCScalar.abs(s);
                sum += abs * abs;
                symbolic |= s.isSymbolic();
            }
            // The value is always a real scalar; the symbolic text squares each element instead of
            // multiplying it by its conjugate.
            keepName(ref res, withText(new MCScalar(Math.Sqrt(sum)), symbolic, () => {
                string t = string.Empty;
                foreach (MCScalar s in v) {
                    t = op(MCExpression.MCExprSymbolicOp.MCOP_PLUS, t, op(MCExpression.MCExprSymbolicOp.MCOP_SQUARED, elementText(s), null));
                }
                return "sqrt(" + t + ")";
            }, e, level));
            return MCMatError.NOERROR;
        }

        protected static bool is3D(MCMat a) {
            // Exactly three elements in a single row or column.
            return a.m.Length == 3 && a.isVector();
        }

        /// <summary>
        /// The elements of a vector in order (column or row).
        /// </summary>
        public static List<MCScalar> elements(MCMat a) {
            List<MCScalar> l = new List<MCScalar>();
            for (int i = 0; i < a.rows; i++) {
                for (int j = 0; j < a.columns; j++) {
                    l.Add(a.m[i, j]);
                }
            }
            return l;
        }

        // ------------------------------ file ------------------------------

        private enum MCMatFid {
            /// <summary>
            /// Tag numbers are stored in files; changing one makes earlier files unreadable.
            /// </summary>
            FID_NAME = 1, FID_ROWS = 2, FID_COLUMNS = 3, FID_IS3DVECTOR = 4, FID_ELEMENTS = 5,
            FID_END = 999
        }

        public void writeToFile(BinaryWriter binWriter) {
            binWriter.Write((int)MCMatFid.FID_NAME);
            binWriter.Write(name ?? string.Empty);
            binWriter.Write((int)MCMatFid.FID_ROWS);
            binWriter.Write(rows);
            binWriter.Write((int)MCMatFid.FID_COLUMNS);
            binWriter.Write(columns);
            binWriter.Write((int)MCMatFid.FID_IS3DVECTOR);
            binWriter.Write(is3dVector);
            binWriter.Write((int)MCMatFid.FID_ELEMENTS);
            for (int i = 0; i < rows; i++) {
                for (int j = 0; j < columns; j++) {
                    // Elements go out row by row with no count; the reader takes the count from
                    // the rows and columns read before.
                    m[i, j].writeToFile(binWriter);
                }
            }
            binWriter.Write((int)MCMatFid.FID_END);
        }

        /// <summary>
        /// The elements follow their tag, rows times columns, so rows and columns come first.
        /// </summary>
        public bool readFromFile(BinaryReader binReader) {
            for (MCMatFid fid = (MCMatFid)binReader.ReadInt32(); fid != MCMatFid.FID_END; fid = (MCMatFid)binReader.ReadInt32()) {
                switch (fid) {
                    case MCMatFid.FID_NAME: name = binReader.ReadString(); break;
                    case MCMatFid.FID_ROWS: rows = binReader.ReadInt32(); break;
                    case MCMatFid.FID_COLUMNS: columns = binReader.ReadInt32(); break;
                    case MCMatFid.FID_IS3DVECTOR: is3dVector = binReader.ReadBoolean(); break;
                    case MCMatFid.FID_ELEMENTS:
                        // Allocates with the shape read so far and fills it in the writer's
                        // row-by-row order.
                        m = new MCScalar[rows, columns];
                        for (int i = 0; i < rows; i++) {
                            for (int j = 0; j < columns; j++) {
                                m[i, j] = new MCScalar();
                                if (!m[i, j].readFromFile(binReader)) {
                                    // On failure the matrix stays partly read.
                                    return false;
                                }
                            }
                        }
                        break;
                    default:
                        // An unknown tag ends reading, since its payload cannot be skipped.
                        return false;
                }
            }
            // With no elements tag, or a shape read after the elements, m is rebuilt as zeros so
            // it matches rows × columns.
            if (m.GetLength(0) != rows || m.GetLength(1) != columns) {
                m = new MCScalar[rows, columns];
                emptyFill(this);
            }
            return true;
        }
    }

    /// <summary>
    /// Matrices with symbolic elements: evaluating and simplifying the element texts.
    /// </summary>
    public static class MCMatSymbolic {

        /// <summary>
        /// Computes the value of every element from its text. Returns the number of elements
        /// that could not be computed (0: all right). Drafts and elements without text stay.
        /// </summary>
        public static int evalMat(MCExpressionEval e, MCMat mat, int level = 0) {
            int errors = 0;
            foreach (MCScalar s in mat.m) {
                // Null elements, drafts and elements without text are skipped and do not count as
                // errors.
                if (s == null || s.isDraft() || string.IsNullOrEmpty(s.str_value)) {
                    continue;
                }
                try {
                    // A non-scalar result counts as an error and leaves the element's value as it
                    // was.
                    MCSymTab r = e.eval(MCExpression.prepareForProcessing(s.str_value), level);
                    if (r.isScalar()) {
                        s.getNumericValueFrom(r.mcScalar);
                    } else {
                        errors++;
                    }
                } catch (Exception exc) {
                    // Cancellation is rethrown so it aborts the whole evaluation; any other
                    // exception just counts as one error.
                    if (MCTask.isOperationCanceledException(exc)) {
                        throw;
                    }
                    errors++;
                }
            }
            return errors;
        }

        /// <summary>
        /// Simplifies the text of every element; each must give a scalar.
        /// </summary>
        public static MCMat.MCMatError simplifyMat(MCExpressionSimplify s, MCMat mat, int level) {
            // Works in place and stops at the first non-scalar result: elements before it are
            // already replaced, and later ones stay untouched.
            for (int i = 0; i < mat.rows; i++) {
                for (int j = 0; j < mat.columns; j++) {
                    MCScalar el = mat.m[i, j];
                    if (el == null || el.isDraft()) {
                        continue;
                    }
                    // elementText lets an element without text be simplified from its number.
                    MCSymTab st = s.simplify(MCMat.elementText(el), level);
                    if (!st.isScalar()) {
                        return MCMat.MCMatError.ERROR_RESULT_APPARENTLY_FALSE;
                    }
                    MCScalar r = st.mcScalar.getCopy();
                    // Keeps the element's name, whereas withText clears it.
                    r.name = el.name;
                    r.scalarType = MCScalar.MCScalarType.INTERMEDIATE;
                    r.str_value = st.simplified_Str;
                    mat.m[i, j] = r;
                }
            }
            return MCMat.MCMatError.NOERROR;
        }
    }
}
