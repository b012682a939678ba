/*
 * Stores a vector field as a reference to a coordinate system plus two 3 by 1 matrices of
 * component texts. v_uvw holds the components along the system's basis vectors, and v_kart holds
 * the Cartesian ones. The Cartesian form is derived from v_uvw on request through the coordinate
 * system. Copying, symbol renaming, value updates and file storage treat both matrices alike, and
 * the stored form is a sequence of tagged fields closed by an end tag.
 */
using System.IO;

namespace MCAnalysis
{
    /// <summary>
    /// Ein Vektorfeld F(u, v, w): Komponenten bzgl. e_u, e_v, e_w (v_uvw) und kartesisch (v_kart),
    /// als Texte in den Koordinaten seines Koordinatensystems.
    /// </summary>
    public class VAVectorField : VAElement
    {
        public enum VAVectorFieldError { UNDEF, NO_ERROR, CANCELED, EVAL_ERROR }

        /// <summary>
        /// These values are written to files as Int32 tags, so changing them makes previously
        /// written files unreadable.
        /// </summary>
        private enum VAVectorFieldFid
        {
            FID_COORDSYS = 1, FID_V_UVW = 2, FID_V_KART = 3,
            FID_END = 999
        }

        public VACoordSys vaCoordSys;
        public MCMat v_uvw, v_kart;

        public VAVectorField() { }

        public VAVectorField(string n) : base(n) { }

        /// <summary>
        /// v_uvw wird angelegt (3 x 1); v_kart entsteht erst mit transfer_vUVW_To_vKart.
        /// </summary>
        public VAVectorField(string n, VACoordSys cs) : base(n)
        {
            vaCoordSys = cs;
            v_uvw = new MCMat("v_uvw", 3, 1, true);
        }

        public override VAElement_Type getVAElementType() { return VAElement_Type.VECTORFIELD; }

        public bool isUvwSet() { return isSet(v_uvw); }

        public bool isKartSet() { return isSet(v_kart); }

        private static bool isSet(MCMat v)
        {
            // A matrix counts as set only with exactly 3 rows, 1 column and all three entries
            // present; a null matrix or any missing entry gives false.
            return v?.m != null && v.rows == 3 && v.columns == 1 && v.m[0, 0] != null && v.m[1, 0] != null && v.m[2, 0] != null;
        }

        /// <summary>
        /// v_kart = Summe v_uvw[i] * e_i(u, v, w).
        /// </summary>
        public void transfer_vUVW_To_vKart(MCExpressionSimplify mcExpressionSimplify)
        {
            // Without basis vectors or with incomplete components nothing happens, and v_kart
            // keeps its previous value, which may be null.
            if (vaCoordSys?.e_uvw != null && isUvwSet())
                v_kart = vaCoordSys.kartFromUVW(v_uvw, null, mcExpressionSimplify);
        }

        public override VAElement getCopy()
        {
            VAVectorField cp = new VAVectorField();
            copyTo(cp);
            return cp;
        }

        public void copyTo(VAVectorField cp)
        {
            base.copyTo(cp);
            // The copy shares the coordinate system object but gets its own duplicates of both
            // matrices; a null matrix stays null.
            cp.vaCoordSys = vaCoordSys;
            cp.v_uvw = v_uvw?.getCopy();
            cp.v_kart = v_kart?.getCopy();
        }

        public override bool referencesCoordSys(VACoordSys vaCs)
        {
            // Coordinate systems are matched by name, not by object identity.
            return vaCoordSys != null && string.Compare(vaCoordSys.name, vaCs?.name) == 0;
        }

        public override bool attachToNewCoordSys() { return VAPosVector.attach(ref vaCoordSys); }

        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            // Returns the total count reported by both matrices; a missing matrix adds 0.
            return (v_uvw?.exchangeSymbolFromTo(oldSymbol, newSymbol) ?? 0) + (v_kart?.exchangeSymbolFromTo(oldSymbol, newSymbol) ?? 0);
        }

        public override int valueUpdate(MCExpressionEval mcExpressionEval)
        {
            string ctx = "im Vektorfeld [" + name + "]";
            return (v_uvw?.valueUpdate(mcExpressionEval, ctx) ?? 0) + (v_kart?.valueUpdate(mcExpressionEval, ctx) ?? 0);
        }

        public override void writeToFile(BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);
            // Fields are written in a fixed order, but the reader below accepts them in any order.
            VAPosVector.writeCoordSysName(binWriter, (int)VAVectorFieldFid.FID_COORDSYS, vaCoordSys);
            VAPosVector.writeMat(binWriter, (int)VAVectorFieldFid.FID_V_UVW, v_uvw);
            VAPosVector.writeMat(binWriter, (int)VAVectorFieldFid.FID_V_KART, v_kart);
            binWriter.Write((int)VAVectorFieldFid.FID_END);
        }

        public override bool readFromFile(BinaryReader binReader)
        {
            if (!base.readFromFile(binReader)) return false;
            VAVectorFieldFid fid;
            // Reads tags until FID_END; an unknown tag ends the read with false.
            while ((fid = (VAVectorFieldFid)binReader.ReadInt32()) != VAVectorFieldFid.FID_END)
            {
                switch (fid)
                {
                    // A null coordinate system from the reader does not end the read, unlike a
                    // null matrix in the next two cases.
                    case VAVectorFieldFid.FID_COORDSYS: vaCoordSys = VAPosVector.readCoordSysName(binReader); break;
                    case VAVectorFieldFid.FID_V_UVW: if ((v_uvw = VAPosVector.readMat(binReader)) == null) return false; break;
                    case VAVectorFieldFid.FID_V_KART: if ((v_kart = VAPosVector.readMat(binReader)) == null) return false; break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
