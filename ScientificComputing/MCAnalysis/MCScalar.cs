using System;
using System.IO;
using System.Numerics;

namespace MCAnalysis {
    /// <summary>
    /// A real or complex number with a name and, for symbolic work, a text (str_value). Two
    /// scalars are equal when their names are equal, so List.Remove(new MCScalar(name, ...))
    /// removes the scalar of that name.
    /// </summary>
    public class MCScalar : IEquatable<MCScalar> {

        /// <summary>
        /// RAW_NUMBER: a number written in a formula (a fixed value, always shown as its number).
        /// CONSTANT and VARIABLE: defined by the user. INTERMEDIATE: a computed value.
        /// DRAFT: defined by the user without a value.
        /// </summary>
        public enum MCScalarType {
            UNDEF = -1,
            RAW_NUMBER = 0,
            CONSTANT = 1,
            VARIABLE = 2,
            INTERMEDIATE = 3,
            DRAFT = 4
        }

        public enum MCScalarValueType {
            REAL = 0,
            COMPLEX = 1
        }

        public enum MCScalarComplexFormat {
            CARTESIAN = 0,
            POLAR = 1
        }

        public string name;
        public MCScalarType scalarType;
        public MCScalarValueType valueType;
        public double d_value;
        public Complex z_value;
        /// <summary>
        /// The defining or symbolic text; empty for a plain number.
        /// </summary>
        public string str_value;
        /// <summary>
        /// Set: the simplifier writes the value instead of the name.
        /// </summary>
        public bool substituteFlag;

        public MCScalar() : this(string.Empty, MCScalarType.INTERMEDIATE, MCScalarValueType.REAL) {
        }

        public MCScalar(MCScalar cp) : this() {
            cp.copyTo(this);
        }

        public MCScalar(double d) : this(string.Empty, d) {
        }

        public MCScalar(Complex z) : this(string.Empty, z) {
        }

        public MCScalar(string name, double d) : this(name, d, MCScalarType.INTERMEDIATE) {
        }

        public MCScalar(string name, Complex z) : this(name, MCScalarType.INTERMEDIATE, MCScalarValueType.COMPLEX) {
            setValue(z);
        }

        /// <summary>
        /// A symbolic scalar: the text is kept, the value is computed later (e.g. by evalMat).
        /// </summary>
        public MCScalar(string name, string strValue) : this(name, MCScalarType.INTERMEDIATE, MCScalarValueType.REAL) {
            str_value = strValue ?? string.Empty;
        }

        /// <summary>
        /// The value (number and text) of another scalar under a new name.
        /// </summary>
        public MCScalar(string name, MCScalar value) : this() {
            value.copyTo(this);
            this.name = name ?? string.Empty;
        }

        public MCScalar(string name, double d, MCScalarType mcType) : this(name, mcType, MCScalarValueType.REAL) {
            d_value = d;
            z_value = new Complex(d, 0.0);
        }

        public MCScalar(string name, Complex z, MCScalarType mcType) : this(name, mcType, MCScalarValueType.COMPLEX) {
            setValue(z);
        }

        public MCScalar(string name, MCScalarType mcType, MCScalarValueType mcValType) {
            this.name = name ?? string.Empty;
            scalarType = mcType;
            valueType = mcValType;
            d_value = 0.0;
            z_value = Complex.Zero;
            str_value = string.Empty;
            substituteFlag = false;
        }

        public bool Equals(MCScalar other) {
            return other != null && string.Compare(name, other.name) == 0;
        }

        public override bool Equals(object obj) {
            return Equals(obj as MCScalar);
        }

        public override int GetHashCode() {
            return (name ?? string.Empty).GetHashCode();
        }

        public MCScalar getCopy() {
            MCScalar cp = new MCScalar();
            copyTo(cp);
            return cp;
        }

        public void copyTo(MCScalar cp) {
            cp.name = name;
            cp.scalarType = scalarType;
            cp.valueType = valueType;
            cp.d_value = d_value;
            cp.z_value = z_value;
            cp.str_value = str_value;
            cp.substituteFlag = substituteFlag;
        }

        /// <summary>
        /// Takes over the number of s (real or complex), keeping name, type and text.
        /// </summary>
        public void getNumericValueFrom(MCScalar s) {
            valueType = s.valueType;
            d_value = s.d_value;
            z_value = s.z_value;
        }

        /// <summary>
        /// Sets a complex value; a value with an imaginary part of exactly 0 becomes real.
        /// </summary>
        public void setValue(Complex z) {
            if (z.Imaginary == 0.0) {
                valueType = MCScalarValueType.REAL;
                d_value = z.Real;
            } else {
                valueType = MCScalarValueType.COMPLEX;
                d_value = z.Real;
            }
            z_value = z;
        }

        public void setValue(double d) {
            valueType = MCScalarValueType.REAL;
            d_value = d;
            z_value = new Complex(d, 0.0);
        }

        /// <summary>
        /// The value as a complex number, for a real scalar too.
        /// </summary>
        public Complex getComplex() {
            return valueType == MCScalarValueType.REAL ? new Complex(d_value, 0.0) : z_value;
        }

        /// <summary>
        /// A number or a constant: the simplifier writes its value, not its name.
        /// </summary>
        public bool isFixValue() {
            return scalarType == MCScalarType.RAW_NUMBER || scalarType == MCScalarType.CONSTANT;
        }

        /// <summary>
        /// Makes a constant usable as the variable of a derivative, integral or zero search.
        /// </summary>
        public void setToUsableVariable() {
            if (isFixValue()) {
                scalarType = MCScalarType.VARIABLE;
            }
            substituteFlag = false;
        }

        /// <summary>
        /// Rounds a value that lies within tol of a whole number (real and imaginary part).
        /// </summary>
        public void alterGanzzahlWithTolerance(double tol) {
            Complex z = getComplex();
            double re = Math.Abs(z.Real - Math.Round(z.Real)) < tol ? Math.Round(z.Real) : z.Real;
            double im = Math.Abs(z.Imaginary - Math.Round(z.Imaginary)) < tol ? Math.Round(z.Imaginary) : z.Imaginary;
            setValue(new Complex(re, im));
        }

        public bool isUserDefined() {
            return scalarType != MCScalarType.RAW_NUMBER && !string.IsNullOrEmpty(name);
        }

        public bool isReal() {
            return valueType == MCScalarValueType.REAL;
        }

        public bool isComplex() {
            return valueType == MCScalarValueType.COMPLEX;
        }

        public bool isInfinity() {
            return isReal() ? double.IsInfinity(d_value) : (double.IsInfinity(z_value.Real) || double.IsInfinity(z_value.Imaginary));
        }

        public bool isNaN() {
            return isReal() ? double.IsNaN(d_value) : (double.IsNaN(z_value.Real) || double.IsNaN(z_value.Imaginary));
        }

        /// <summary>
        /// True if the defining text is more than a plain number.
        /// </summary>
        public bool isSymbolic() {
            return !string.IsNullOrEmpty(str_value) && !MCExpression.isSingleNumber(str_value, out double _);
        }

        public bool isDraft() {
            return scalarType == MCScalarType.DRAFT;
        }

        public bool isZero() {
            return isReal() ? d_value == 0.0 : z_value == Complex.Zero;
        }

        /// <summary>
        /// The number as text that the parser reads back: a complex value as [im*i+re].
        /// With includeName a user scalar gives its name, unless its value is to be substituted,
        /// and a symbolic element gives its text.
        /// </summary>
        public string getValueAsReadableString(MCOptions.MCPrecision p, bool includeName = true) {
            if (includeName) {
                if (isUserDefined() && !substituteFlag && MCExpression.isValidSymbolSyntax(name)) {
                    return name;
                }
                if (isSymbolic()) {
                    return str_value;
                }
            }
            return getNumberString(p);
        }

        /// <summary>
        /// The text shown to the user: the symbolic text when asked for and present, else the
        /// number (a draft shows its text).
        /// </summary>
        public string getValueAsStringToShow(MCOptions.MCPrecision p = MCOptions.MCPrecision.DISPLAY, bool symbolic = false) {
            if ((symbolic || isDraft()) && !string.IsNullOrEmpty(str_value)) {
                return str_value;
            }
            return getNumberString(p);
        }

        /// <summary>
        /// The defining text, or the number when there is no text.
        /// </summary>
        public string getStringValue(MCOptions.MCPrecision p = MCOptions.MCPrecision.HIGH) {
            if (!string.IsNullOrEmpty(str_value)) {
                return str_value;
            }
            return getNumberString(p);
        }

        public string getNumberString(MCOptions.MCPrecision p) {
            MCOptions opt = MCOptions.getMainOptionElement();
            if (isReal()) {
                return MCExpression.getValueString(d_value, opt.getPrecisionDisplayFormat(p));
            }
            string fmt = opt.getPrecisionDisplayFormat(p, true);
            if (opt.mcComplexFormat == MCScalarComplexFormat.POLAR) {
                return MCExpression.getValueString(z_value.Magnitude, fmt) + "*exp(" + MCExpression.getValueString(z_value.Phase, fmt) + "*i)";
            }
            MCExpression.doOperation(out string s, MCExpression.MCExprSymbolicOp.MCOP_PLUS,
                    MCExpression.getValueString(z_value.Imaginary, fmt) + "*i", MCExpression.getValueString(z_value.Real, fmt));
            return s;
        }

        public override string ToString() {
            return getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
        }

        /// <summary>
        /// Values below the zero tolerance of the options become 0; a complex value whose
        /// imaginary part vanishes becomes real.
        /// </summary>
        public void alterWithTolerance(MCOptions o) {
            double tol = o.zeroTolerance;
            if (isReal()) {
                if (Math.Abs(d_value) < tol) {
                    d_value = 0.0;
                    z_value = Complex.Zero;
                }
                return;
            }
            double re = Math.Abs(z_value.Real) < tol ? 0.0 : z_value.Real;
            double im = Math.Abs(z_value.Imaginary) < tol ? 0.0 : z_value.Imaginary;
            if (im != 0.0 && re != 0.0 && Math.Abs(im) < tol * Math.Abs(re)) {
                im = 0.0;
            }
            setValue(new Complex(re, im));
        }

        /// <summary>
        /// True if the defining text reaches the symbol [startName] again through the user's
        /// definitions (a recursive definition).
        /// </summary>
        public bool checkForEndlessLoop(MCExpression e, string startName) {
            return e.reachesSymbol(str_value, startName);
        }

        /// <summary>
        /// Recomputes a symbolic scalar from its text. Returns 1 if the value changed, else 0.
        /// </summary>
        public int valueUpdate(MCExpressionEval e, string context) {
            if (isDraft() || !isSymbolic()) {
                return 0;
            }
            MCSymTab r = e.eval(MCExpression.prepareForProcessing(str_value), 0);
            if (!r.isScalar()) {
                throw new Exception("Der Skalar [" + name + "] " + context + " liefert keinen Skalar als Ergebnis!");
            }
            if (r.mcScalar.valueType == valueType && r.mcScalar.d_value.Equals(d_value) && r.mcScalar.z_value.Equals(z_value)) {
                return 0;
            }
            getNumericValueFrom(r.mcScalar);
            return 1;
        }

        public int exchangeSymbolFromTo(string oldSymbol, string newSymbol) {
            int cnt = 0;
            if (string.Compare(name, oldSymbol) == 0) {
                name = newSymbol;
                cnt++;
            }
            if (!string.IsNullOrEmpty(str_value)) {
                cnt += MCExpression.exchangeSymbols(ref str_value, oldSymbol, newSymbol);
            }
            return cnt;
        }

        private enum MCScalarFid {
            FID_NAME = 1, FID_SCALARTYPE = 2, FID_VALUETYPE = 3, FID_D_VALUE = 4, FID_Z_RE = 5, FID_Z_IM = 6,
            FID_STR_VALUE = 7, FID_SUBSTITUTE = 8,
            FID_END = 999
        }

        public void writeToFile(BinaryWriter binWriter) {
            binWriter.Write((int)MCScalarFid.FID_NAME);
            binWriter.Write(name ?? string.Empty);
            binWriter.Write((int)MCScalarFid.FID_SCALARTYPE);
            binWriter.Write((int)scalarType);
            binWriter.Write((int)MCScalarFid.FID_VALUETYPE);
            binWriter.Write((int)valueType);
            binWriter.Write((int)MCScalarFid.FID_D_VALUE);
            binWriter.Write(d_value);
            binWriter.Write((int)MCScalarFid.FID_Z_RE);
            binWriter.Write(z_value.Real);
            binWriter.Write((int)MCScalarFid.FID_Z_IM);
            binWriter.Write(z_value.Imaginary);
            binWriter.Write((int)MCScalarFid.FID_STR_VALUE);
            binWriter.Write(str_value ?? string.Empty);
            binWriter.Write((int)MCScalarFid.FID_SUBSTITUTE);
            binWriter.Write(substituteFlag);
            binWriter.Write((int)MCScalarFid.FID_END);
        }

        public bool readFromFile(BinaryReader binReader) {
            double re = z_value.Real, im = z_value.Imaginary;
            for (MCScalarFid fid = (MCScalarFid)binReader.ReadInt32(); fid != MCScalarFid.FID_END; fid = (MCScalarFid)binReader.ReadInt32()) {
                switch (fid) {
                    case MCScalarFid.FID_NAME: name = binReader.ReadString(); break;
                    case MCScalarFid.FID_SCALARTYPE: scalarType = (MCScalarType)binReader.ReadInt32(); break;
                    case MCScalarFid.FID_VALUETYPE: valueType = (MCScalarValueType)binReader.ReadInt32(); break;
                    case MCScalarFid.FID_D_VALUE: d_value = binReader.ReadDouble(); break;
                    case MCScalarFid.FID_Z_RE: re = binReader.ReadDouble(); break;
                    case MCScalarFid.FID_Z_IM: im = binReader.ReadDouble(); break;
                    case MCScalarFid.FID_STR_VALUE: str_value = binReader.ReadString(); break;
                    case MCScalarFid.FID_SUBSTITUTE: substituteFlag = binReader.ReadBoolean(); break;
                    default: return false;
                }
            }
            z_value = new Complex(re, im);
            return true;
        }

        // ------------------------------ arithmetic ------------------------------

        /// <summary>
        /// A result is a fixed value only when both operands are; otherwise it is intermediate.
        /// </summary>
        private static MCScalar result(MCScalar a, MCScalar b, Complex z) {
            MCScalar r = new MCScalar(string.Empty, z, (a.isFixValue() && (b == null || b.isFixValue())) ? MCScalarType.RAW_NUMBER : MCScalarType.INTERMEDIATE);
            return r;
        }

        private static MCScalar result(MCScalar a, MCScalar b, double d) {
            return new MCScalar(string.Empty, d, (a.isFixValue() && (b == null || b.isFixValue())) ? MCScalarType.RAW_NUMBER : MCScalarType.INTERMEDIATE);
        }

        public static MCScalar operator +(MCScalar a, MCScalar b) {
            if (a.isReal() && b.isReal()) {
                return result(a, b, a.d_value + b.d_value);
            }
            return result(a, b, a.getComplex() + b.getComplex());
        }

        public static MCScalar operator -(MCScalar a, MCScalar b) {
            if (a.isReal() && b.isReal()) {
                return result(a, b, a.d_value - b.d_value);
            }
            return result(a, b, a.getComplex() - b.getComplex());
        }

        public static MCScalar operator *(MCScalar a, MCScalar b) {
            if (a.isReal() && b.isReal()) {
                return result(a, b, a.d_value * b.d_value);
            }
            return result(a, b, a.getComplex() * b.getComplex());
        }

        public static MCScalar operator /(MCScalar a, MCScalar b) {
            if (a.isReal() && b.isReal()) {
                return result(a, b, a.d_value / b.d_value);
            }
            return result(a, b, a.getComplex() / b.getComplex());
        }

        public static MCScalar operator -(MCScalar a) {
            if (a.isReal()) {
                return result(a, null, -a.d_value);
            }
            return result(a, null, -a.z_value);
        }

        public static double abs(MCScalar s) {
            return s.isReal() ? Math.Abs(s.d_value) : Complex.Abs(s.z_value);
        }

        public static double arg(MCScalar s) {
            return s.isReal() ? (s.d_value < 0.0 ? Math.PI : 0.0) : s.z_value.Phase;
        }

        public static double Re(MCScalar s) {
            return s.isReal() ? s.d_value : s.z_value.Real;
        }

        public static double Im(MCScalar s) {
            return s.isReal() ? 0.0 : s.z_value.Imaginary;
        }

        public static MCScalar conjugate(MCScalar s) {
            return s.isReal() ? result(s, null, s.d_value) : result(s, null, Complex.Conjugate(s.z_value));
        }

        /// <summary>
        /// a to the power b: real while a is not negative or b is an integer, else complex.
        /// </summary>
        public static MCScalar pow(MCScalar a, MCScalar b) {
            if (a.isReal() && b.isReal() && (a.d_value >= 0.0 || isGanzZahl(b.d_value))) {
                return result(a, b, Math.Pow(a.d_value, b.d_value));
            }
            if (b.isReal() && isGanzZahl(b.d_value) && Math.Abs(b.d_value) <= 64) {
                Complex z = Complex.One, basis = a.getComplex();
                for (int k = 0; k < Math.Abs((int)b.d_value); k++) {
                    z *= basis;
                }
                return result(a, b, b.d_value < 0 ? Complex.One / z : z);
            }
            if (a.isZero()) {
                return result(a, b, 0.0);
            }
            return result(a, b, Complex.Pow(a.getComplex(), b.getComplex()));
        }

        public static bool isGanzZahl(double d) {
            return !double.IsInfinity(d) && !double.IsNaN(d) && Math.Floor(d) == d;
        }
    }
}
