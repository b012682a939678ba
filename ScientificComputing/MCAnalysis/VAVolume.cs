/*
 * Describes a volume by a position vector whose coordinates depend on three named parameters, and
 * computes its volume element on demand. calc_Characteristics checks the data and takes the
 * tangent along each parameter. It then forms the scalar triple product of the three tangents and
 * stores its absolute value in vaCh. Copies and files carry the position vector and the parameter
 * names but not vaCh, so the element must be recalculated after copying or loading.
 */
using System.IO;

namespace MCAnalysis
{
    /// <summary>
    /// Ein Volumen r(u, v, w): ein Ortsvektor, dessen Koordinaten von drei Parametern abhängen.
    /// </summary>
    public class VAVolume : VAElement
    {
        public enum VAVolume_Error { NO_ERROR, DATA_NULL_ERROR, PARAMETER_NOSCALAR_ERROR }

        /// <summary>
        /// dV: der Betrag der Funktionaldeterminante (r_u x r_v) · r_w.
        /// </summary>
        public class VAVolumeCharacteristics
        {
            public MCScalar dV;
        }

        private enum VAVolumeFid
        {
            FID_PARAMETER_U = 1, FID_PARAMETER_V = 2, FID_PARAMETER_W = 3, FID_POSVECTOR = 4,
            FID_END = 999
        }

        public VAPosVector a;
        public string u, v, w;
        public VAVolumeCharacteristics vaCh;

        public VAVolume() { }

        public VAVolume(string n, VAPosVector a, string u, string v, string w) : base(n)
        {
            this.a = a;
            this.u = u;
            this.v = v;
            this.w = w;
        }

        public override VAElement_Type getVAElementType() { return VAElement_Type.VOLUME; }

        public VAVolume_Error calc_Characteristics(MCExpressionEval mcExpressionEval)
        {
            VACoordSys cs = a?.vaCoordSys;
            // The order u, v, w fixes the product as (r_u x r_v) · r_w; swapping two names flips
            // the sign of det.
            string[] p = { u, v, w };
            // Missing data is checked before the parameter test, so an empty name gives
            // DATA_NULL_ERROR whatever the other names are. On either error vaCh keeps its
            // previous value.
            if (cs?.h_uvw == null || a.r_uvw == null || System.Array.Exists(p, string.IsNullOrEmpty)) return VAVolume_Error.DATA_NULL_ERROR;
            if (!System.Array.TrueForAll(p, x => VASpaceCurve.isParameter(mcExpressionEval, x))) return VAVolume_Error.PARAMETER_NOSCALAR_ERROR;

            MCExpressionSimplify mcSimplify = new MCExpressionSimplify(mcExpressionEval);
            // A right-handed orthogonal system supplies the tangents in u, v, w components, any
            // other in Cartesian ones; the cross and dot products then work in that one component
            // set.
            bool uvw = cs.isOrthogonal() == VACoordSys.VACoordSys_Orthogonal.RIGHT_HANDED;
            MCMat[] r = new MCMat[3];
            for (int i = 0; i < 3; i++)
            {
                VAFieldVector T = cs.getTangent(mcSimplify, a.r_uvw, p[i]);
                r[i] = uvw ? T.v_uvw : T.v_kart;
            }
            MCMat n = new MCMat("n");
            MCScalar det = new MCScalar();
            MCMat.crossProduct3D(r[0], r[1], n, mcSimplify);
            MCMat.dotProduct3D(n, r[2], ref det, mcSimplify);
            // The absolute value removes the orientation sign. Tangents (1,0,0), (0,1,0), (0,0,1)
            // give n = (0,0,1) and det = 1, and with the third reversed to (0,0,-1) det = -1, yet
            // both give dV = 1. A symbolic det is wrapped as sqrt(sqr(det)) and simplified.
            vaCh = new VAVolumeCharacteristics
            {
                dV = det.isSymbolic() ? VACoordSys.simplified(mcSimplify, "sqrt(sqr(" + det.str_value + "))") : new MCScalar(System.Math.Abs(det.d_value))
            };
            return VAVolume_Error.NO_ERROR;
        }

        public override VAElement getCopy()
        {
            VAVolume cp = new VAVolume();
            copyTo(cp);
            return cp;
        }

        public void copyTo(VAVolume cp)
        {
            base.copyTo(cp);
            cp.a = (VAPosVector)a?.getCopy();
            cp.u = u;
            cp.v = v;
            cp.w = w;
            cp.vaCh = null;
        }

        /// <summary>
        /// Without a position vector the volume references no coordinate system, and attaching
        /// counts as successful.
        /// </summary>
        public override bool referencesCoordSys(VACoordSys vaCs) { return a?.referencesCoordSys(vaCs) == true; }

        public override bool attachToNewCoordSys() { return a?.attachToNewCoordSys() ?? true; }

        public override int valueUpdate(MCExpressionEval mcExpressionEval) { return a?.valueUpdate(mcExpressionEval) ?? 0; }

        public override void writeToFile(BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);
            binWriter.Write((int)VAVolumeFid.FID_PARAMETER_U);
            // Null names are stored as empty strings, so after reading they come back empty and
            // calc_Characteristics reports DATA_NULL_ERROR.
            binWriter.Write(u ?? string.Empty);
            binWriter.Write((int)VAVolumeFid.FID_PARAMETER_V);
            binWriter.Write(v ?? string.Empty);
            binWriter.Write((int)VAVolumeFid.FID_PARAMETER_W);
            binWriter.Write(w ?? string.Empty);
            VASpaceCurve.writePosVector(binWriter, (int)VAVolumeFid.FID_POSVECTOR, a);
            binWriter.Write((int)VAVolumeFid.FID_END);
        }

        public override bool readFromFile(BinaryReader binReader)
        {
            if (!base.readFromFile(binReader)) return false;
            VAVolumeFid fid;
            while ((fid = (VAVolumeFid)binReader.ReadInt32()) != VAVolumeFid.FID_END)
            {
                switch (fid)
                {
                    case VAVolumeFid.FID_PARAMETER_U: u = binReader.ReadString(); break;
                    case VAVolumeFid.FID_PARAMETER_V: v = binReader.ReadString(); break;
                    case VAVolumeFid.FID_PARAMETER_W: w = binReader.ReadString(); break;
                    case VAVolumeFid.FID_POSVECTOR: if ((a = VASpaceCurve.readPosVector(binReader)) == null) return false; break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
