/*
 * Represents a surface as a position vector a in the parameters named u and v, and computes the
 * vector surface element r_u × r_v and its length. calc_Characteristics caches the result in vaCh,
 * and copies drop that cache, so it must be computed again on a copy. For a right-handed
 * orthogonal system the cross product uses components along the unit vectors. Otherwise it is
 * taken in Cartesian form and projected onto each unit vector. File I/O reuses the VASpaceCurve
 * helpers for the position vector.
 */
using System.IO;

namespace MCAnalysis
{
    /// <summary>
    /// Eine Fläche r(u, v): ein Ortsvektor, dessen Koordinaten von den Parametern u und v abhängen.
    /// </summary>
    public class VASurface : VAElement
    {
        /// <summary>
        /// dSVec: der Normalenvektor r_u x r_v; dSLen: seine Länge.
        /// </summary>
        public class VASurfaceCharacteristics
        {
            public MCScalar dSLen;
            public VAFieldVector dSVec;
        }

        private enum VASurfaceFid
        {
            FID_PARAMETER_U = 1, FID_PARAMETER_V = 2, FID_POSVECTOR = 3,
            FID_END = 999
        }

        public VAPosVector a;
        public string u, v;
        /// <summary>
        /// Null until calc_Characteristics succeeds, and an error return leaves any earlier value
        /// in place.
        /// </summary>
        public VASurfaceCharacteristics vaCh;

        public VASurface() { }

        public VASurface(string n, VAPosVector a, string u, string v) : base(n)
        {
            this.a = a;
            this.u = u;
            this.v = v;
        }

        public override VAElement_Type getVAElementType() { return VAElement_Type.SURFACE; }

        /// <summary>
        /// Bestimmt r_u x r_v und |r_u x r_v|; bei orthogonalen, rechtshändigen Koordinaten über die
        /// Komponenten bzgl. e_u, e_v, e_w, sonst kartesisch.
        /// </summary>
        public VASurfaceIntegration.VASurfaceIntError calc_Characteristics(MCExpressionEval mcExpressionEval)
        {
            VACoordSys cs = a?.vaCoordSys;
            // u and v here are the surface's parameter names, not the coordinate names of the
            // system.
            if (cs?.h_uvw == null || a.r_uvw == null || string.IsNullOrEmpty(u) || string.IsNullOrEmpty(v))
                return VASurfaceIntegration.VASurfaceIntError.DATA_NULL_ERROR;
            if (!VASpaceCurve.isParameter(mcExpressionEval, u) || !VASpaceCurve.isParameter(mcExpressionEval, v))
                return VASurfaceIntegration.VASurfaceIntError.COORDSYS_PARAMETER_NOSCALAR_ERROR;

            MCExpressionSimplify mcSimplify = new MCExpressionSimplify(mcExpressionEval);
            // Tangents r_u and r_v at the point r_uvw, each with components along e_u, e_v, e_w
            // and in Cartesian form.
            VAFieldVector ru = cs.getTangent(mcSimplify, a.r_uvw, u);
            VAFieldVector rv = cs.getTangent(mcSimplify, a.r_uvw, v);
            VAFieldVector n = new VAFieldVector("dS", cs);
            // n gets its own copy of the point, so it shares no matrix with a, and its r_kart is
            // then derived from that copy.
            n.r_uvw = a.r_uvw.getCopy();
            n.substituteUVWToKartesian();
            // Only in a right-handed orthonormal basis does the component cross product equal the
            // components of r_u × r_v (e_u × e_v = e_w). UNDEF, left-handed and non-orthogonal
            // systems therefore take the Cartesian route.
            if (cs.isOrthogonal() == VACoordSys.VACoordSys_Orthogonal.RIGHT_HANDED)
            {
                MCMat.crossProduct3D(ru.v_uvw, rv.v_uvw, n.v_uvw, mcSimplify);
                n.transfer_vUVW_To_vKart(mcSimplify);
            }
            else
            {
                // The Cartesian product is exact in every system, and v_uvw is then filled one
                // entry at a time.
                MCMat.crossProduct3D(ru.v_kart, rv.v_kart, n.v_kart, mcSimplify);
                for (int i = 0; i < 3; i++)
                {
                    MCMat e = new MCMat("e", 3, 1, true);
                    // Unit vector i is evaluated at the surface point as three component texts.
                    string[] ek = cs.unitVectorAt(i, a.r_uvw);
                    for (int k = 0; k < 3; k++) e.m[k, 0] = VACoordSys.scalarOf(ek[k]);
                    MCScalar c = new MCScalar();
                    // The dot product with e_i is the projection onto e_i, and it equals the
                    // expansion coefficient only for orthonormal unit vectors.
                    MCMat.dotProduct3D(n.v_kart, e, ref c, mcSimplify);
                    n.v_uvw.m[i, 0] = c;
                }
            }
            // The length comes from the coordinate system's getLength of the normal vector.
            vaCh = new VASurfaceCharacteristics { dSVec = n, dSLen = cs.getLength(n, mcSimplify) };
            return VASurfaceIntegration.VASurfaceIntError.NO_ERROR;
        }

        public override VAElement getCopy()
        {
            VASurface cp = new VASurface();
            copyTo(cp);
            return cp;
        }

        public void copyTo(VASurface cp)
        {
            base.copyTo(cp);
            cp.a = (VAPosVector)a?.getCopy();
            cp.u = u;
            cp.v = v;
            // The cached characteristics are dropped and must be computed again for the copy.
            cp.vaCh = null;
        }

        public override bool referencesCoordSys(VACoordSys vaCs) { return a?.referencesCoordSys(vaCs) == true; }

        public override bool attachToNewCoordSys() { return a?.attachToNewCoordSys() ?? true; }

        public override int valueUpdate(MCExpressionEval mcExpressionEval) { return a?.valueUpdate(mcExpressionEval) ?? 0; }

        public override void writeToFile(BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);
            binWriter.Write((int)VASurfaceFid.FID_PARAMETER_U);
            // Null parameter names are written as empty strings, so after reading they fail the
            // IsNullOrEmpty check in calc_Characteristics.
            binWriter.Write(u ?? string.Empty);
            binWriter.Write((int)VASurfaceFid.FID_PARAMETER_V);
            binWriter.Write(v ?? string.Empty);
            VASpaceCurve.writePosVector(binWriter, (int)VASurfaceFid.FID_POSVECTOR, a);
            binWriter.Write((int)VASurfaceFid.FID_END);
        }

        public override bool readFromFile(BinaryReader binReader)
        {
            if (!base.readFromFile(binReader)) return false;
            VASurfaceFid fid;
            while ((fid = (VASurfaceFid)binReader.ReadInt32()) != VASurfaceFid.FID_END)
            {
                switch (fid)
                {
                    case VASurfaceFid.FID_PARAMETER_U: u = binReader.ReadString(); break;
                    case VASurfaceFid.FID_PARAMETER_V: v = binReader.ReadString(); break;
                    case VASurfaceFid.FID_POSVECTOR: if ((a = VASpaceCurve.readPosVector(binReader)) == null) return false; break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
