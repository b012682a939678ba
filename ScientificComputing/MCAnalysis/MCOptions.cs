/*
 * Holds the numeric and display parameters of the calculations, plus one shared static instance
 * that callers fetch through getMainOptionElement and replace through setMainOptionElement. Most
 * fields are saved as a tagged binary stream: each field is written as an int tag followed by its
 * value, and the stream ends with tag 999. readFromFile walks these tags in a loop. Copying and
 * comparison both reuse that stream: copyTo writes to memory and reads the bytes back, and
 * isDifferentFrom compares the bytes. MCSettings keeps two values in the same tagged format and
 * clamps the digit count when reading.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MCAnalysis {
    /// <summary>
    /// The options of a model: display precision, tolerances and the parameters of the numeric
    /// methods (edited in "Einstellungen"). The current model's options are the main option
    /// element every calculation reads.
    /// </summary>
    public class MCOptions {

        /// <summary>
        /// getPrecisionDisplayFormat only tests for DISPLAY, so any other value, including one cast
        /// from an int, takes the HIGH branch.
        /// </summary>
        public enum MCPrecision {
            DISPLAY, HIGH
        }

        /// <summary>
        /// Whether Diff() in an evaluation is computed numerically or through the symbolic
        /// derivative.
        /// </summary>
        public enum MCNumericDecision {
            /// <summary>
            /// These explicit numbers are the ints writeToFile saves under FID_DIFF_NUMERIC_IN_EVAL
            /// and readFromFile casts back, so renumbering them changes what saved streams mean.
            /// </summary>
            NUMERIC_IN_EVAL = 0, ALLWAYS_SYMBOLIC = 1
        }

        /// <summary>
        /// The type under which the main option element is handed out.
        /// </summary>
        public class MCMainOptionElement {
            /// <summary>
            /// Holds a reference to the options, not a snapshot, so later changes to their fields
            /// are visible through the wrapper.
            /// </summary>
            public readonly MCOptions options;

            /// <summary>
            /// Private, so the implicit conversion below is the only way to create a wrapper.
            /// </summary>
            private MCMainOptionElement(MCOptions o) {
                options = o;
            }

            /// <summary>
            /// Converting null gives null instead of a wrapper around null. Each conversion
            /// allocates a new wrapper, so two conversions of the same options are different
            /// objects.
            /// </summary>
            public static implicit operator MCMainOptionElement(MCOptions o) {
                return o == null ? null : new MCMainOptionElement(o);
            }
        }

        /// <summary>
        /// Process-wide state, started with the defaults of the field initializers below.
        /// </summary>
        private static MCOptions mainOptionElement = new MCOptions();

        /// <summary>
        /// Returns the shared instance itself, so a caller that changes its fields changes them for
        /// every other reader. Use getCopy to get an independent object.
        /// </summary>
        public static MCOptions getMainOptionElement() {
            return mainOptionElement;
        }

        /// <summary>
        /// Null is replaced by a new default instance, so getMainOptionElement never returns null.
        /// </summary>
        public static void setMainOptionElement(MCOptions o) {
            mainOptionElement = o ?? new MCOptions();
        }

        /// <summary>
        /// Not written by writeToFile. copyTo assigns it directly, and isDifferentFrom does not
        /// compare it.
        /// </summary>
        public IFormatProvider cultureProvider = CultureInfo.InvariantCulture;
        /// <summary>
        /// The number format the digit count is appended to ("G" + "8").
        /// </summary>
        public string precisionDisplayFormat = "G";
        /// <summary>
        /// Saved under tag 1 as a one-byte bool.
        /// </summary>
        public bool replaceElementsAtLoad = true;

        /// <summary>
        /// Digit counts are kept as text and parsed only in getPrecisionDisplayFormat through
        /// digits(). Text that is not a positive integer, such as "x" or "0", falls back to 8 or 16
        /// there.
        /// </summary>
        public string precisionDisplayNr = "8";
        public string precisionDisplayNrComplex = "4";
        public string precisionHighInternalCalcNr = "16";
        public string precisionHighInternalCalcNrComplex = "8";
        /// <summary>
        /// Saved as its int value under tag 6, and cast back on read without checking.
        /// </summary>
        public MCScalar.MCScalarComplexFormat mcComplexFormat = MCScalar.MCScalarComplexFormat.CARTESIAN;
        /// <summary>
        /// Values whose amount is below this count as 0 (alterWithTolerance).
        /// </summary>
        public double zeroTolerance = 1e-13;

        /// <summary>
        /// Both algorithm choices are saved as ints under tags 8 and 9.
        /// </summary>
        public MCMat.MCMatSolveAlg algInverse = MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;
        public MCMat.MCMatSolveAlg algSolver = MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;
        public double toleranceForInverseCalculation = 1e-12;
        public double toleranceForDeterminant = 1e-12;
        public double toleranceForRank = 1e-10;
        public double toleranceForSolver = 1e-12;
        public double toleranceForSymbolic = 1e-10;

        public int iterativeSteps = 100;
        public double iterativeDeltaPercentage = 1e-8;
        public double iterativeRelaxationFactor = 1.0;

        public double toleranceForQREigenvalues = 1e-12;
        public int qrSteps = 199;
        public double qrDeltaPercentage = 1e-10;
        public double toleranceForPolynomEvs = 1e-12;
        public int maxPolynomEvsSteps = 199;
        public double eigenvaluesGanzzahlTolerance = 1e-9;
        public double eigenvaluesDifferencePercentage = 1e-6;
        public double toleranceForEigenvectorsGJP = 1e-8;
        public double toleranceForEigenvectorsPseudoInv = 1e-8;
        public double toleranceForEigenvectorsIsNullvector = 1e-8;
        public double toleranceForEigenvectorsLinearIndependence = 1e-8;

        public MCZeroDetection.MCDetectionMethod numZeroDetectionMethod = MCZeroDetection.MCDetectionMethod.INTERVALL;
        public int numZeroDetectionMaxSteps = 200;
        public double numZeroDetectionDeltaPercentage = 1e-10;
        public double numZeroDetectionTolerance = 1e-10;

        /// <summary>
        /// The twelve product and sum limits are saved under tags 33 to 44, in the same order as
        /// they are declared here.
        /// </summary>
        public int productNumericMaxStepsIfInfinity = 10000;
        public int productNumericMaxStepsIfLimited = 10000;
        public bool productExpandIfInfinity = false;
        public int productExpandNrOfStepsIfInfinity = 10;
        public bool productExpandIfLimited = true;
        public int productExpandNrOfStepsThreshold = 20;
        public int sumNumericMaxStepsIfInfinity = 10000;
        public int sumNumericMaxStepsIfLimited = 10000;
        public bool sumExpandIfInfinity = false;
        public int sumExpandNrOfStepsIfInfinity = 10;
        public bool sumExpandIfLimited = true;
        public int sumExpandNrOfStepsThreshold = 20;

        public MCNumericDecision numericDiff_applyNumericIn_eval = MCNumericDecision.ALLWAYS_SYMBOLIC;
        /// <summary>
        /// Relative step width of the numeric derivatives (h) and of the second variable (k).
        /// </summary>
        public double numericDiff_h_value = 1e-5;
        public double numericDiff_k_value = 1e-5;

        public MCIntegrationParameters.MCIntegrationMethod numericIntegrationMethod = MCIntegrationParameters.MCIntegrationMethod.Adaptive;
        public int numericIntegrationIntervals = 1000;
        public double numericIntegrationPrecision = 1e-10;
        public int numericIntegration_adaptiveMaxDepth = 16;

        public double equationMinPrecisionForReducing = 1e-10;
        public double factorialStartOfStirling = 171.0;
        public bool ggT_isActive = true;
        public int ggT_maxShiftOfDigits = 6;

        /// <summary>
        /// Every field gets its default from its initializer. getCopy and setMainOptionElement
        /// start from this state.
        /// </summary>
        public MCOptions() {
        }

        /// <summary>
        /// A fresh default instance has all streamed fields overwritten by copyTo, so the copy
        /// shares no mutable state with this object.
        /// </summary>
        public MCOptions getCopy() {
            MCOptions o = new MCOptions();
            copyTo(o);
            return o;
        }

        public void copyTo(MCOptions o) {
            // Each copy serializes every streamed field into a new in-memory buffer.
            MemoryStream ms = new MemoryStream();
            writeToFile(new BinaryWriter(ms));
            // Rewinding is required: if the stream stayed at its end, the first ReadInt32 in
            // readFromFile would throw EndOfStreamException.
            ms.Position = 0;
            // The bool result is not checked. The bytes come from writeToFile of this same class,
            // so every tag in them is known to the reader.
            o.readFromFile(new BinaryReader(ms));
            // These two fields bypass the stream and are set here. cultureProvider is copied by
            // reference.
            o.cultureProvider = cultureProvider;
            o.precisionDisplayFormat = precisionDisplayFormat;
        }

        /// <summary>
        /// Two options count as equal when their serialized bytes match. Doubles are therefore
        /// compared bit by bit: 0.0 and -0.0 differ, and identical NaN bits are equal. A null
        /// string and "" both serialize as "" and compare equal. A null argument throws
        /// NullReferenceException on the next line.
        /// </summary>
        public bool isDifferentFrom(MCOptions o) {
            MemoryStream a = new MemoryStream(), b = new MemoryStream();
            writeToFile(new BinaryWriter(a));
            o.writeToFile(new BinaryWriter(b));
            return !a.ToArray().SequenceEqual(b.ToArray());
        }

        /// <summary>
        /// Uses invariant culture, so signs and surrounding whitespace are accepted but group
        /// separators are not. For example, "12" gives 12, while "-3" parses but fails d &gt; 0 and
        /// yields the fallback.
        /// </summary>
        private static int digits(string nr, int fallback) {
            return int.TryParse(nr, NumberStyles.Integer, CultureInfo.InvariantCulture, out int d) && d > 0 ? d : fallback;
        }

        /// <summary>
        /// The number format of a precision: DISPLAY shows precisionDisplayNr digits, HIGH
        /// (texts that are read again) precisionHighInternalCalcNr.
        /// </summary>
        public string getPrecisionDisplayFormat(MCPrecision p, bool complex = false) {
            // With the defaults, this returns "G8" for plain values and "G4" for complex ones.
            if (p == MCPrecision.DISPLAY) {
                return "G" + digits(complex ? precisionDisplayNrComplex : precisionDisplayNr, 8);
            }
            // With the defaults, this returns "G16" or "G8". Unparsable complex text falls back to
            // 16, not to the default of 8, so it gives "G16".
            return "G" + digits(complex ? precisionHighInternalCalcNrComplex : precisionHighInternalCalcNr, 16);
        }

        /// <summary>
        /// These numbers are the identifiers stored in the stream. Each must stay unique and must
        /// not be 999. Renumbering one makes existing streams load its value into another field, or
        /// end the read at the default branch.
        /// </summary>
        private enum MCOptionsFid {
            FID_REPLACE_AT_LOAD = 1, FID_PREC_DISPLAY = 2, FID_PREC_DISPLAY_COMPLEX = 3, FID_PREC_HIGH = 4, FID_PREC_HIGH_COMPLEX = 5,
            FID_COMPLEX_FORMAT = 6, FID_ZERO_TOLERANCE = 7, FID_ALG_INVERSE = 8, FID_ALG_SOLVER = 9, FID_TOL_INVERSE = 10, FID_TOL_DET = 11,
            FID_TOL_RANK = 12, FID_TOL_SOLVER = 13, FID_TOL_SYMBOLIC = 14, FID_ITERATIVE_STEPS = 15, FID_ITERATIVE_DELTA = 16,
            FID_ITERATIVE_OMEGA = 17, FID_TOL_QR = 18, FID_QR_STEPS = 19, FID_QR_DELTA = 20, FID_TOL_POLYNOM_EVS = 21,
            FID_POLYNOM_EVS_STEPS = 22, FID_EVS_GANZZAHL_TOL = 23, FID_EVS_DIFF_PERCENTAGE = 24, FID_TOL_EVEC_GJP = 25,
            FID_TOL_EVEC_PSEUDOINV = 26, FID_TOL_EVEC_NULLVECTOR = 27, FID_TOL_EVEC_LININD = 28, FID_ZERO_METHOD = 29,
            FID_ZERO_STEPS = 30, FID_ZERO_DELTA = 31, FID_ZERO_TOL = 32, FID_PRODUCT_STEPS_INF = 33, FID_PRODUCT_STEPS_LIM = 34,
            FID_PRODUCT_EXPAND_INF = 35, FID_PRODUCT_EXPAND_STEPS_INF = 36, FID_PRODUCT_EXPAND_LIM = 37, FID_PRODUCT_EXPAND_THRESHOLD = 38,
            FID_SUM_STEPS_INF = 39, FID_SUM_STEPS_LIM = 40, FID_SUM_EXPAND_INF = 41, FID_SUM_EXPAND_STEPS_INF = 42, FID_SUM_EXPAND_LIM = 43,
            FID_SUM_EXPAND_THRESHOLD = 44, FID_DIFF_NUMERIC_IN_EVAL = 45, FID_DIFF_H = 46, FID_DIFF_K = 47, FID_INT_METHOD = 48,
            FID_INT_INTERVALS = 49, FID_INT_PRECISION = 50, FID_INT_MAXDEPTH = 51, FID_EQUATION_MIN_PRECISION = 52, FID_STIRLING = 53,
            FID_GGT_ACTIVE = 54, FID_GGT_SHIFT = 55,
            FID_END = 999
        }

        /// <summary>
        /// Each overload writes the tag and then the value in that type's binary form: 4 bytes for
        /// int, 8 for double, 1 for bool, and a length-prefixed string. readFromFile must read each
        /// tag with the same type, or every later read is misaligned.
        /// </summary>
        private static void w(BinaryWriter bw, MCOptionsFid fid, int v) { bw.Write((int)fid); bw.Write(v); }
        private static void w(BinaryWriter bw, MCOptionsFid fid, double v) { bw.Write((int)fid); bw.Write(v); }
        private static void w(BinaryWriter bw, MCOptionsFid fid, bool v) { bw.Write((int)fid); bw.Write(v); }
        /// <summary>
        /// Null is written as "", so it comes back as an empty string, which digits() then replaces
        /// with its fallback.
        /// </summary>
        private static void w(BinaryWriter bw, MCOptionsFid fid, string v) { bw.Write((int)fid); bw.Write(v ?? string.Empty); }

        /// <summary>
        /// Writes every streamed field once and then the end tag. The reader dispatches on tags, so
        /// the order here is not required for reading, but isDifferentFrom relies on both sides
        /// writing the same order.
        /// </summary>
        public void writeToFile(BinaryWriter bw) {
            w(bw, MCOptionsFid.FID_REPLACE_AT_LOAD, replaceElementsAtLoad);
            w(bw, MCOptionsFid.FID_PREC_DISPLAY, precisionDisplayNr);
            w(bw, MCOptionsFid.FID_PREC_DISPLAY_COMPLEX, precisionDisplayNrComplex);
            w(bw, MCOptionsFid.FID_PREC_HIGH, precisionHighInternalCalcNr);
            w(bw, MCOptionsFid.FID_PREC_HIGH_COMPLEX, precisionHighInternalCalcNrComplex);
            w(bw, MCOptionsFid.FID_COMPLEX_FORMAT, (int)mcComplexFormat);
            w(bw, MCOptionsFid.FID_ZERO_TOLERANCE, zeroTolerance);
            w(bw, MCOptionsFid.FID_ALG_INVERSE, (int)algInverse);
            w(bw, MCOptionsFid.FID_ALG_SOLVER, (int)algSolver);
            w(bw, MCOptionsFid.FID_TOL_INVERSE, toleranceForInverseCalculation);
            w(bw, MCOptionsFid.FID_TOL_DET, toleranceForDeterminant);
            w(bw, MCOptionsFid.FID_TOL_RANK, toleranceForRank);
            w(bw, MCOptionsFid.FID_TOL_SOLVER, toleranceForSolver);
            w(bw, MCOptionsFid.FID_TOL_SYMBOLIC, toleranceForSymbolic);
            w(bw, MCOptionsFid.FID_ITERATIVE_STEPS, iterativeSteps);
            w(bw, MCOptionsFid.FID_ITERATIVE_DELTA, iterativeDeltaPercentage);
            w(bw, MCOptionsFid.FID_ITERATIVE_OMEGA, iterativeRelaxationFactor);
            w(bw, MCOptionsFid.FID_TOL_QR, toleranceForQREigenvalues);
            w(bw, MCOptionsFid.FID_QR_STEPS, qrSteps);
            w(bw, MCOptionsFid.FID_QR_DELTA, qrDeltaPercentage);
            w(bw, MCOptionsFid.FID_TOL_POLYNOM_EVS, toleranceForPolynomEvs);
            w(bw, MCOptionsFid.FID_POLYNOM_EVS_STEPS, maxPolynomEvsSteps);
            w(bw, MCOptionsFid.FID_EVS_GANZZAHL_TOL, eigenvaluesGanzzahlTolerance);
            w(bw, MCOptionsFid.FID_EVS_DIFF_PERCENTAGE, eigenvaluesDifferencePercentage);
            w(bw, MCOptionsFid.FID_TOL_EVEC_GJP, toleranceForEigenvectorsGJP);
            w(bw, MCOptionsFid.FID_TOL_EVEC_PSEUDOINV, toleranceForEigenvectorsPseudoInv);
            w(bw, MCOptionsFid.FID_TOL_EVEC_NULLVECTOR, toleranceForEigenvectorsIsNullvector);
            w(bw, MCOptionsFid.FID_TOL_EVEC_LININD, toleranceForEigenvectorsLinearIndependence);
            w(bw, MCOptionsFid.FID_ZERO_METHOD, (int)numZeroDetectionMethod);
            w(bw, MCOptionsFid.FID_ZERO_STEPS, numZeroDetectionMaxSteps);
            w(bw, MCOptionsFid.FID_ZERO_DELTA, numZeroDetectionDeltaPercentage);
            w(bw, MCOptionsFid.FID_ZERO_TOL, numZeroDetectionTolerance);
            w(bw, MCOptionsFid.FID_PRODUCT_STEPS_INF, productNumericMaxStepsIfInfinity);
            w(bw, MCOptionsFid.FID_PRODUCT_STEPS_LIM, productNumericMaxStepsIfLimited);
            w(bw, MCOptionsFid.FID_PRODUCT_EXPAND_INF, productExpandIfInfinity);
            w(bw, MCOptionsFid.FID_PRODUCT_EXPAND_STEPS_INF, productExpandNrOfStepsIfInfinity);
            w(bw, MCOptionsFid.FID_PRODUCT_EXPAND_LIM, productExpandIfLimited);
            w(bw, MCOptionsFid.FID_PRODUCT_EXPAND_THRESHOLD, productExpandNrOfStepsThreshold);
            w(bw, MCOptionsFid.FID_SUM_STEPS_INF, sumNumericMaxStepsIfInfinity);
            w(bw, MCOptionsFid.FID_SUM_STEPS_LIM, sumNumericMaxStepsIfLimited);
            w(bw, MCOptionsFid.FID_SUM_EXPAND_INF, sumExpandIfInfinity);
            w(bw, MCOptionsFid.FID_SUM_EXPAND_STEPS_INF, sumExpandNrOfStepsIfInfinity);
            w(bw, MCOptionsFid.FID_SUM_EXPAND_LIM, sumExpandIfLimited);
            w(bw, MCOptionsFid.FID_SUM_EXPAND_THRESHOLD, sumExpandNrOfStepsThreshold);
            w(bw, MCOptionsFid.FID_DIFF_NUMERIC_IN_EVAL, (int)numericDiff_applyNumericIn_eval);
            w(bw, MCOptionsFid.FID_DIFF_H, numericDiff_h_value);
            w(bw, MCOptionsFid.FID_DIFF_K, numericDiff_k_value);
            w(bw, MCOptionsFid.FID_INT_METHOD, (int)numericIntegrationMethod);
            w(bw, MCOptionsFid.FID_INT_INTERVALS, numericIntegrationIntervals);
            w(bw, MCOptionsFid.FID_INT_PRECISION, numericIntegrationPrecision);
            w(bw, MCOptionsFid.FID_INT_MAXDEPTH, numericIntegration_adaptiveMaxDepth);
            w(bw, MCOptionsFid.FID_EQUATION_MIN_PRECISION, equationMinPrecisionForReducing);
            w(bw, MCOptionsFid.FID_STIRLING, factorialStartOfStirling);
            w(bw, MCOptionsFid.FID_GGT_ACTIVE, ggT_isActive);
            w(bw, MCOptionsFid.FID_GGT_SHIFT, ggT_maxShiftOfDigits);
            // Without this terminator, readFromFile would keep reading tags and throw at the end
            // of the stream.
            bw.Write((int)MCOptionsFid.FID_END);
        }

        /// <summary>
        /// Fields whose tag is missing keep their value; an unknown tag ends the read with false.
        /// </summary>
        public bool readFromFile(BinaryReader br) {
            // The loop reads a tag, reads a value of the matching type, and repeats until tag 999.
            // A stream that ends before 999 throws EndOfStreamException from ReadInt32. A repeated
            // tag simply overwrites the field again.
            for (MCOptionsFid fid = (MCOptionsFid)br.ReadInt32(); fid != MCOptionsFid.FID_END; fid = (MCOptionsFid)br.ReadInt32()) {
                switch (fid) {
                    case MCOptionsFid.FID_REPLACE_AT_LOAD: replaceElementsAtLoad = br.ReadBoolean(); break;
                    case MCOptionsFid.FID_PREC_DISPLAY: precisionDisplayNr = br.ReadString(); break;
                    case MCOptionsFid.FID_PREC_DISPLAY_COMPLEX: precisionDisplayNrComplex = br.ReadString(); break;
                    case MCOptionsFid.FID_PREC_HIGH: precisionHighInternalCalcNr = br.ReadString(); break;
                    case MCOptionsFid.FID_PREC_HIGH_COMPLEX: precisionHighInternalCalcNrComplex = br.ReadString(); break;
                    // Enum casts are not validated: an int with no matching member is stored as
                    // is.
                    case MCOptionsFid.FID_COMPLEX_FORMAT: mcComplexFormat = (MCScalar.MCScalarComplexFormat)br.ReadInt32(); break;
                    case MCOptionsFid.FID_ZERO_TOLERANCE: zeroTolerance = br.ReadDouble(); break;
                    case MCOptionsFid.FID_ALG_INVERSE: algInverse = (MCMat.MCMatSolveAlg)br.ReadInt32(); break;
                    case MCOptionsFid.FID_ALG_SOLVER: algSolver = (MCMat.MCMatSolveAlg)br.ReadInt32(); break;
                    case MCOptionsFid.FID_TOL_INVERSE: toleranceForInverseCalculation = br.ReadDouble(); break;
                    case MCOptionsFid.FID_TOL_DET: toleranceForDeterminant = br.ReadDouble(); break;
                    case MCOptionsFid.FID_TOL_RANK: toleranceForRank = br.ReadDouble(); break;
                    case MCOptionsFid.FID_TOL_SOLVER: toleranceForSolver = br.ReadDouble(); break;
                    case MCOptionsFid.FID_TOL_SYMBOLIC: toleranceForSymbolic = br.ReadDouble(); break;
                    case MCOptionsFid.FID_ITERATIVE_STEPS: iterativeSteps = br.ReadInt32(); break;
                    case MCOptionsFid.FID_ITERATIVE_DELTA: iterativeDeltaPercentage = br.ReadDouble(); break;
                    case MCOptionsFid.FID_ITERATIVE_OMEGA: iterativeRelaxationFactor = br.ReadDouble(); break;
                    case MCOptionsFid.FID_TOL_QR: toleranceForQREigenvalues = br.ReadDouble(); break;
                    case MCOptionsFid.FID_QR_STEPS: qrSteps = br.ReadInt32(); break;
                    case MCOptionsFid.FID_QR_DELTA: qrDeltaPercentage = br.ReadDouble(); break;
                    case MCOptionsFid.FID_TOL_POLYNOM_EVS: toleranceForPolynomEvs = br.ReadDouble(); break;
                    case MCOptionsFid.FID_POLYNOM_EVS_STEPS: maxPolynomEvsSteps = br.ReadInt32(); break;
                    case MCOptionsFid.FID_EVS_GANZZAHL_TOL: eigenvaluesGanzzahlTolerance = br.ReadDouble(); break;
                    case MCOptionsFid.FID_EVS_DIFF_PERCENTAGE: eigenvaluesDifferencePercentage = br.ReadDouble(); break;
                    case MCOptionsFid.FID_TOL_EVEC_GJP: toleranceForEigenvectorsGJP = br.ReadDouble(); break;
                    case MCOptionsFid.FID_TOL_EVEC_PSEUDOINV: toleranceForEigenvectorsPseudoInv = br.ReadDouble(); break;
                    case MCOptionsFid.FID_TOL_EVEC_NULLVECTOR: toleranceForEigenvectorsIsNullvector = br.ReadDouble(); break;
                    case MCOptionsFid.FID_TOL_EVEC_LININD: toleranceForEigenvectorsLinearIndependence = br.ReadDouble(); break;
                    case MCOptionsFid.FID_ZERO_METHOD: numZeroDetectionMethod = (MCZeroDetection.MCDetectionMethod)br.ReadInt32(); break;
                    case MCOptionsFid.FID_ZERO_STEPS: numZeroDetectionMaxSteps = br.ReadInt32(); break;
                    case MCOptionsFid.FID_ZERO_DELTA: numZeroDetectionDeltaPercentage = br.ReadDouble(); break;
                    case MCOptionsFid.FID_ZERO_TOL: numZeroDetectionTolerance = br.ReadDouble(); break;
                    case MCOptionsFid.FID_PRODUCT_STEPS_INF: productNumericMaxStepsIfInfinity = br.ReadInt32(); break;
                    case MCOptionsFid.FID_PRODUCT_STEPS_LIM: productNumericMaxStepsIfLimited = br.ReadInt32(); break;
                    case MCOptionsFid.FID_PRODUCT_EXPAND_INF: productExpandIfInfinity = br.ReadBoolean(); break;
                    case MCOptionsFid.FID_PRODUCT_EXPAND_STEPS_INF: productExpandNrOfStepsIfInfinity = br.ReadInt32(); break;
                    case MCOptionsFid.FID_PRODUCT_EXPAND_LIM: productExpandIfLimited = br.ReadBoolean(); break;
                    case MCOptionsFid.FID_PRODUCT_EXPAND_THRESHOLD: productExpandNrOfStepsThreshold = br.ReadInt32(); break;
                    case MCOptionsFid.FID_SUM_STEPS_INF: sumNumericMaxStepsIfInfinity = br.ReadInt32(); break;
                    case MCOptionsFid.FID_SUM_STEPS_LIM: sumNumericMaxStepsIfLimited = br.ReadInt32(); break;
                    case MCOptionsFid.FID_SUM_EXPAND_INF: sumExpandIfInfinity = br.ReadBoolean(); break;
                    case MCOptionsFid.FID_SUM_EXPAND_STEPS_INF: sumExpandNrOfStepsIfInfinity = br.ReadInt32(); break;
                    case MCOptionsFid.FID_SUM_EXPAND_LIM: sumExpandIfLimited = br.ReadBoolean(); break;
                    case MCOptionsFid.FID_SUM_EXPAND_THRESHOLD: sumExpandNrOfStepsThreshold = br.ReadInt32(); break;
                    case MCOptionsFid.FID_DIFF_NUMERIC_IN_EVAL: numericDiff_applyNumericIn_eval = (MCNumericDecision)br.ReadInt32(); break;
                    case MCOptionsFid.FID_DIFF_H: numericDiff_h_value = br.ReadDouble(); break;
                    case MCOptionsFid.FID_DIFF_K: numericDiff_k_value = br.ReadDouble(); break;
                    case MCOptionsFid.FID_INT_METHOD: numericIntegrationMethod = (MCIntegrationParameters.MCIntegrationMethod)br.ReadInt32(); break;
                    case MCOptionsFid.FID_INT_INTERVALS: numericIntegrationIntervals = br.ReadInt32(); break;
                    case MCOptionsFid.FID_INT_PRECISION: numericIntegrationPrecision = br.ReadDouble(); break;
                    case MCOptionsFid.FID_INT_MAXDEPTH: numericIntegration_adaptiveMaxDepth = br.ReadInt32(); break;
                    case MCOptionsFid.FID_EQUATION_MIN_PRECISION: equationMinPrecisionForReducing = br.ReadDouble(); break;
                    case MCOptionsFid.FID_STIRLING: factorialStartOfStirling = br.ReadDouble(); break;
                    case MCOptionsFid.FID_GGT_ACTIVE: ggT_isActive = br.ReadBoolean(); break;
                    case MCOptionsFid.FID_GGT_SHIFT: ggT_maxShiftOfDigits = br.ReadInt32(); break;
                    // The fields read before this tag keep their new values and the rest keep
                    // their old ones. The reader is left in the middle of the options data.
                    default: return false;
                }
            }
            // True is returned only after the end tag is reached.
            return true;
        }
    }

    /// <summary>
    /// The main window's state that is saved with a model: "symbolisch" and the digits shown.
    /// </summary>
    public class MCSettings {
        /// <summary>
        /// Defaults to false in the constructor. Saved under tag 1.
        /// </summary>
        public bool symbolic;
        /// <summary>
        /// Defaults to 8 in the constructor. readFromFile limits it to 1..20.
        /// </summary>
        public int digits;

        public MCSettings() {
            symbolic = false;
            digits = 8;
        }

        /// <summary>
        /// A tag space separate from MCOptionsFid, using the same 999 terminator, so the two
        /// streams cannot be read with each other's reader.
        /// </summary>
        private enum MCSettingsFid {
            FID_SYMBOLIC = 1, FID_DIGITS = 2,
            FID_END = 999
        }

        /// <summary>
        /// Writes digits unclamped. A value outside 1..20 is stored as is and limited only when
        /// read back.
        /// </summary>
        public void writeToFile(BinaryWriter bw) {
            bw.Write((int)MCSettingsFid.FID_SYMBOLIC);
            bw.Write(symbolic);
            bw.Write((int)MCSettingsFid.FID_DIGITS);
            bw.Write(digits);
            bw.Write((int)MCSettingsFid.FID_END);
        }

        public bool readFromFile(BinaryReader br) {
            for (MCSettingsFid fid = (MCSettingsFid)br.ReadInt32(); fid != MCSettingsFid.FID_END; fid = (MCSettingsFid)br.ReadInt32()) {
                switch (fid) {
                    case MCSettingsFid.FID_SYMBOLIC: symbolic = br.ReadBoolean(); break;
                    // The stored value is clamped: 0 is read as 1, and 25 as 20.
                    case MCSettingsFid.FID_DIGITS: digits = Math.Min(20, Math.Max(1, br.ReadInt32())); break;
                    // An unknown tag stops the read. symbolic keeps whatever was already read or
                    // its previous value.
                    default: return false;
                }
            }
            // Returned only after FID_END. A stream that ends earlier throws from ReadInt32
            // instead.
            return true;
        }
    }
}
