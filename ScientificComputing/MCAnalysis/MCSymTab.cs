/*
 * Holds one symbol-table entry or one evaluation result. id says which payload field (mcScalar,
 * mcMat, mcFct or the function delegates) carries the value, and mcTrigFunction names a built-in
 * function. The is* queries read only these two tags, plus the scalar itself for the real and
 * complex checks, and copyTo moves every field into another entry.
 */
using System;
using System.Numerics;

namespace MCAnalysis {
    /// <summary>
    /// An entry of the symbol table (scalar, matrix, built-in or user function) and the result of
    /// an evaluation. As a result, name holds exactly the text that was consumed.
    /// </summary>
    public class MCSymTab {

        /// <summary>
        /// Selects the meaningful payload. A new entry starts as NO_ID, and MCSigma.writtenOut sets
        /// MCMatrix when it returns a matrix result.
        /// </summary>
        public enum MCExprId {
            NO_ID = 0,
            MCUndef,
            MCScalar,
            MCMatrix,
            MCFct1,
            MCFct2,
            MCFct3,
            MCFctUser,
            MCFctDetermined
        }

        /// <summary>
        /// The built-in functions. MCValue evaluates its argument numerically.
        /// </summary>
        public enum MCTrigFct {
            /// <summary>
            /// MCNone is what every new entry holds until a built-in function is assigned.
            /// </summary>
            MCNone = 0,
            MCValue, MCabs, MCarg, MCIm, MCRe, MCUnitE, MCconj, MCsqrt, MCsqr,
            MCsin, MCcos, MCtan, MCcot, MCasin, MCacos, MCatan, MCacot,
            MCsinh, MCcosh, MCtanh, MCcoth, MCasinh, MCacosh, MCatanh, MCacoth,
            MCexp, MCln, MClog, MCld, MCsign, MCfloor, MCceil, MCround, MCDirac, MCHeaviside,
            MCInv, MCPseudoInv, MCLeftInv, MCDet, MCTp, MCTrace, MCRank, MCLen, MCConj,
            MCDiff, MCInt, MCProduct, MCSum, MCBesselJn, MCBesselIn, MCBesselNn, MCBesselKn,
            MCpow, MCatan2, MCroot, MCmax, MCmin, MCcross, MCRightInv, MCDiff2, MCDiffN
        }

        public string name;
        public MCExprId id;
        public MCScalar mcScalar;
        public MCMat mcMat;
        public MCFct mcFct;
        public string simplified_Str;
        public MCTrigFct mcTrigFunction;

        /// <summary>
        /// MCSymTerm.makeCall folds a call with number arguments through func1_ptr for one argument
        /// or func2_ptr for two, and keeps the call when the result is NaN or infinite.
        /// </summary>
        public Func<double, double> func1_ptr;
        public Func<double, double, double> func2_ptr;
        public Func<Complex, Complex> funcC1_ptr;
        public Func<Complex, Complex, Complex> funcC2_ptr;

        public MCSymTab() : this(string.Empty) {
        }

        /// <summary>
        /// Leaves all payload fields null and simplified_Str empty, so a caller must set id
        /// together with the matching field.
        /// </summary>
        public MCSymTab(string name) {
            this.name = name;
            id = MCExprId.NO_ID;
            simplified_Str = string.Empty;
            mcTrigFunction = MCTrigFct.MCNone;
        }

        public bool isScalar() {
            return id == MCExprId.MCScalar;
        }

        public bool isMatrix() {
            return id == MCExprId.MCMatrix;
        }

        /// <summary>
        /// The null check makes an MCScalar entry without a scalar count as neither real nor
        /// complex instead of throwing.
        /// </summary>
        public bool isRealScalar() {
            return id == MCExprId.MCScalar && mcScalar != null && mcScalar.isReal();
        }

        public bool isComplexScalar() {
            return id == MCExprId.MCScalar && mcScalar != null && mcScalar.isComplex();
        }

        public bool isLogFunction() {
            return mcTrigFunction == MCTrigFct.MCln || mcTrigFunction == MCTrigFct.MClog || mcTrigFunction == MCTrigFct.MCld;
        }

        public bool isDiracFunction() {
            return mcTrigFunction == MCTrigFct.MCDirac;
        }

        public bool isBesselFunction() {
            return mcTrigFunction == MCTrigFct.MCBesselJn || mcTrigFunction == MCTrigFct.MCBesselIn
                || mcTrigFunction == MCTrigFct.MCBesselNn || mcTrigFunction == MCTrigFct.MCBesselKn;
        }

        /// <summary>
        /// Assigns each field in turn, so a reference-type payload such as the scalar ends up
        /// shared with cp rather than duplicated.
        /// </summary>
        public void copyTo(MCSymTab cp) {
            cp.name = name;
            cp.id = id;
            cp.mcScalar = mcScalar;
            cp.mcMat = mcMat;
            cp.mcFct = mcFct;
            cp.simplified_Str = simplified_Str;
            cp.mcTrigFunction = mcTrigFunction;
            cp.func1_ptr = func1_ptr;
            cp.func2_ptr = func2_ptr;
            cp.funcC1_ptr = funcC1_ptr;
            cp.funcC2_ptr = funcC2_ptr;
        }
    }
}
