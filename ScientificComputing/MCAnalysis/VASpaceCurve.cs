/*
 * Represents a space curve as a position vector a whose coordinate texts depend on the parameter
 * named t, and computes its tangent and the tangent's length. calc_CharacteristicsTo_dsdt requires
 * scale factors on the coordinate system and a scalar in the symbol table for the parameter. It
 * hands the derivative to the system's getTangent and the length to getLength. The file writes the
 * parameter name, then the whole position vector with its type code, so a field vector can come
 * back as one. isParameter, writePosVector and readPosVector are also used by VASurface.
 */
using System.IO;

namespace MCAnalysis
{
    /// <summary>
    /// Eine Raumkurve r(t): ein Ortsvektor, dessen Koordinaten vom Parameter t abhängen.
    /// </summary>
    public class VASpaceCurve : VAElement
    {
        public enum VACurveError { NO_ERROR, DATA_NULL_ERROR, PARAMETER_NOSCALAR_ERROR }

        /// <summary>
        /// T: der Tangentenvektor dr/dt (v_kart kartesisch, v_uvw bzgl. e_u, e_v, e_w);
        /// dsdt: seine Länge |dr/dt|.
        /// </summary>
        public class VACharacteristics
        {
            public MCScalar dsdt;
            public VAFieldVector T;
        }

        private enum VASpaceCurveFid
        {
            FID_PARAMETER = 1, FID_POSVECTOR = 2,
            FID_END = 999
        }

        public VAPosVector a;
        public string t;

        public VASpaceCurve() { }

        public VASpaceCurve(string n) : base(n) { }

        public VASpaceCurve(string n, VAPosVector a, string t) : base(n)
        {
            this.a = a;
            this.t = t;
        }

        public override VAElement_Type getVAElementType() { return VAElement_Type.SPACECURVE; }

        /// <summary>
        /// Bestimmt dr/dt und ds/dt zum Parameter var (ein Skalar der Symboltabelle).
        /// </summary>
        public VACurveError calc_CharacteristicsTo_dsdt(MCExpressionEval mcExpressionEval, string var, out VACharacteristics vaCh)
        {
            vaCh = null;
            // h_uvw is null, for example, in a user-defined system before calcAndAssignValues has
            // run, and on every error vaCh stays null.
            if (a?.vaCoordSys?.h_uvw == null || a.r_uvw == null || string.IsNullOrEmpty(var)) return VACurveError.DATA_NULL_ERROR;
            // var must exist in the evaluator's symbol table as a scalar, not as a matrix or an
            // unknown name.
            if (!isParameter(mcExpressionEval, var)) return VACurveError.PARAMETER_NOSCALAR_ERROR;

            MCExpressionSimplify mcSimplify = new MCExpressionSimplify(mcExpressionEval);
            // The derivative is taken with respect to var, which need not equal the stored t.
            vaCh = new VACharacteristics { T = a.vaCoordSys.getTangent(mcSimplify, a.r_uvw, var) };
            // ds/dt is the length of the tangent as computed by the coordinate system.
            vaCh.dsdt = a.vaCoordSys.getLength(vaCh.T, mcSimplify);
            return VACurveError.NO_ERROR;
        }

        internal static bool isParameter(MCExpression mcExpression, string var)
        {
            // An unknown symbol gives null, and null == true yields false.
            return mcExpression.symLook(var)?.isScalar() == true;
        }

        public override VAElement getCopy()
        {
            VASpaceCurve cp = new VASpaceCurve();
            copyTo(cp);
            return cp;
        }

        public void copyTo(VASpaceCurve cp)
        {
            base.copyTo(cp);
            // The vector's own getCopy is used, so a field vector stays a field vector in the
            // copy.
            cp.a = (VAPosVector)a?.getCopy();
            cp.t = t;
        }

        public override bool referencesCoordSys(VACoordSys vaCs) { return a?.referencesCoordSys(vaCs) == true; }

        /// <summary>
        /// Having no vector counts as success, as for an element without a coordinate system.
        /// </summary>
        public override bool attachToNewCoordSys() { return a?.attachToNewCoordSys() ?? true; }

        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int n = a?.exchangeSymbolFromTo(oldSymbol, newSymbol) ?? 0;
            // t is renamed only on an exact match and counts as one exchange.
            if (string.Compare(t, oldSymbol) == 0) { t = newSymbol; n++; }
            return n;
        }

        public override int valueUpdate(MCExpressionEval mcExpressionEval) { return a?.valueUpdate(mcExpressionEval) ?? 0; }

        public override void writeToFile(BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);
            binWriter.Write((int)VASpaceCurveFid.FID_PARAMETER);
            // A null parameter is written as an empty string and reads back as "".
            binWriter.Write(t ?? string.Empty);
            writePosVector(binWriter, (int)VASpaceCurveFid.FID_POSVECTOR, a);
            binWriter.Write((int)VASpaceCurveFid.FID_END);
        }

        public override bool readFromFile(BinaryReader binReader)
        {
            if (!base.readFromFile(binReader)) return false;
            VASpaceCurveFid fid;
            while ((fid = (VASpaceCurveFid)binReader.ReadInt32()) != VASpaceCurveFid.FID_END)
            {
                switch (fid)
                {
                    case VASpaceCurveFid.FID_PARAMETER: t = binReader.ReadString(); break;
                    // readPosVector also returns null when the stored element is not a position
                    // vector, which ends the read with false.
                    case VASpaceCurveFid.FID_POSVECTOR: if ((a = readPosVector(binReader)) == null) return false; break;
                    default: return false;
                }
            }
            return true;
        }

        // Der Ortsvektor wird mit seinem Typ-Code geschrieben (er kann auch ein Feldvektor sein).
        internal static void writePosVector(BinaryWriter binWriter, int fid, VAPosVector a)
        {
            if (a == null) return;
            binWriter.Write(fid);
            writeVAElement(binWriter, a);
        }

        internal static VAPosVector readPosVector(BinaryReader binReader)
        {
            // The as cast gives null for any other element type, as it does for a failed read.
            return readVAElement(binReader, out VAElement el) ? el as VAPosVector : null;
        }
    }
}
