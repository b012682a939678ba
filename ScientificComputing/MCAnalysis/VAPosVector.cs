/*
 * Keeps position vectors and field vectors as symbolic 3×1 matrices tied to a coordinate system,
 * and writes and reads them in binary. A position vector holds the coordinate texts r_uvw and gets
 * its Cartesian form r_kart from the coordinate system's kartPosition. A field vector adds
 * components v_uvw along the unit vectors and v_kart in Cartesian form. In a file each part is a
 * field id followed by its data, and each block ends with id 999. The coordinate system is stored
 * by name and read back as a placeholder, which attachToNewCoordSys replaces with the entry of
 * that name in MCVarious.vaCoordSys_List. Copy, symbol exchange, value update and file I/O in the
 * derived class run the base part first.
 */
using System.IO;

namespace MCAnalysis
{
    /// <summary>
    /// Ein (parametrisierter) Ortsvektor: die Koordinaten u, v, w seines Koordinatensystems als
    /// Texte (r_uvw, z.B. in einem Parameter t) und daraus x, y, z (r_kart).
    /// </summary>
    public class VAPosVector : VAElement
    {
        /// <summary>
        /// The aliases share values with CANCELED and EXCEPTION, so a comparison treats each pair
        /// as the same code.
        /// </summary>
        public enum VAVectorError
        {
            UNDEF, NO_ERROR, EXCEPTION, CANCELED,
            CANCEL_ERROR = CANCELED, INTERNAL_ERROR = EXCEPTION // CANCELED, INTERNAL_ERROR: MCWindowVADefPosVector. CANCEL_ERROR, EXCEPTION: MCWindowVADefFieldVector
        }

        /// <summary>
        /// Ids are written before each part, 999 closes the block, and any other id makes
        /// readFromFile fail.
        /// </summary>
        private enum VAPosVectorFid
        {
            FID_COORDSYS = 1, FID_R_UVW = 2, FID_R_KART = 3,
            FID_END = 999
        }

        public VACoordSys vaCoordSys;
        public MCMat r_uvw, r_kart;

        public VAPosVector() { }

        public VAPosVector(string n) : base(n) { }

        /// <summary>
        /// Ohne weitere Angabe steht der Vektor an der allgemeinen Stelle (u, v, w).
        /// </summary>
        public VAPosVector(string n, VACoordSys cs) : base(n)
        {
            vaCoordSys = cs;
            // The matrix is created before the null check, so a system without coordinates still
            // gives a 3×1 r_uvw, but no r_kart.
            r_uvw = new MCMat("r_uvw", 3, 1, true);
            if (cs?.u == null) return;
            // Each entry's text is the coordinate name itself, so the vector is the general point
            // (u, v, w).
            for (int i = 0; i < 3; i++) r_uvw.m[i, 0] = new MCScalar(string.Empty, cs.u[i]);
            substituteUVWToKartesian();
        }

        public override VAElement_Type getVAElementType() { return VAElement_Type.POSITIONVECTOR; }

        /// <summary>
        /// r_kart = (x, y, z) des Koordinatensystems mit u, v, w := r_uvw.
        /// </summary>
        public void substituteUVWToKartesian()
        {
            // Leaves r_kart as it was when the system has no formulas or r_uvw is null.
            if (vaCoordSys?.xyz_von_uvw != null && r_uvw != null)
                r_kart = vaCoordSys.kartPosition(r_uvw);
        }

        public override VAElement getCopy()
        {
            VAPosVector cp = new VAPosVector();
            copyTo(cp);
            return cp;
        }

        public void copyTo(VAPosVector cp)
        {
            base.copyTo(cp);
            // The coordinate system is shared by reference, while the matrices are duplicated
            // through getCopy.
            cp.vaCoordSys = vaCoordSys;
            cp.r_uvw = r_uvw?.getCopy();
            cp.r_kart = r_kart?.getCopy();
        }

        public override bool referencesCoordSys(VACoordSys vaCs)
        {
            // Matches by name, not by reference, so a placeholder read from a file still matches
            // its list entry.
            return vaCoordSys != null && string.Compare(vaCoordSys.name, vaCs?.name) == 0;
        }

        /// <summary>
        /// Das Koordinatensystem gleichen Namens aus MCVarious.vaCoordSys_List übernehmen.
        /// </summary>
        public override bool attachToNewCoordSys()
        {
            return attach(ref vaCoordSys);
        }

        internal static bool attach(ref VACoordSys cs)
        {
            // Having no coordinate system counts as success.
            if (cs == null) return true;
            string n = cs.name;
            // When the list is null or has no system of that name, cs becomes null, the old
            // placeholder is lost, and the method returns false.
            cs = MCVarious.vaCoordSys_List?.Find(x => string.Compare(x.name, n) == 0);
            return cs != null;
        }

        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            // Adds the exchange counts of both matrices, and a missing matrix counts as 0.
            return (r_uvw?.exchangeSymbolFromTo(oldSymbol, newSymbol) ?? 0) + (r_kart?.exchangeSymbolFromTo(oldSymbol, newSymbol) ?? 0);
        }

        public override int valueUpdate(MCExpressionEval mcExpressionEval)
        {
            // The element name goes into the context text handed to each matrix's valueUpdate.
            string ctx = "im Vektor [" + name + "]";
            return (r_uvw?.valueUpdate(mcExpressionEval, ctx) ?? 0) + (r_kart?.valueUpdate(mcExpressionEval, ctx) ?? 0);
        }

        public override void writeToFile(BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);
            // Order: base, coordinate-system name, r_uvw, r_kart, end marker, and the helpers
            // write nothing at all for a null part.
            writeCoordSysName(binWriter, (int)VAPosVectorFid.FID_COORDSYS, vaCoordSys);
            writeMat(binWriter, (int)VAPosVectorFid.FID_R_UVW, r_uvw);
            writeMat(binWriter, (int)VAPosVectorFid.FID_R_KART, r_kart);
            binWriter.Write((int)VAPosVectorFid.FID_END);
        }

        public override bool readFromFile(BinaryReader binReader)
        {
            if (!base.readFromFile(binReader)) return false;
            VAPosVectorFid fid;
            // Accepts the fields in any order until 999, and an unknown id returns false with the
            // stream left mid-block.
            while ((fid = (VAPosVectorFid)binReader.ReadInt32()) != VAPosVectorFid.FID_END)
            {
                switch (fid)
                {
                    // Only a name-bearing placeholder, and attachToNewCoordSys must run before the
                    // system's formulas are used.
                    case VAPosVectorFid.FID_COORDSYS: vaCoordSys = readCoordSysName(binReader); break;
                    case VAPosVectorFid.FID_R_UVW: if ((r_uvw = readMat(binReader)) == null) return false; break;
                    case VAPosVectorFid.FID_R_KART: if ((r_kart = readMat(binReader)) == null) return false; break;
                    default: return false;
                }
            }
            return true;
        }

        // Ein Koordinatensystem steht in der Datei nur mit seinem Namen; attachToNewCoordSys sucht es.
        internal static void writeCoordSysName(BinaryWriter binWriter, int fid, VACoordSys cs)
        {
            if (cs == null) return;
            binWriter.Write(fid);
            binWriter.Write(cs.name);
        }

        internal static VACoordSys readCoordSysName(BinaryReader binReader)
        {
            return new VACoordSys_DataTemplate { name = binReader.ReadString() };
        }

        internal static void writeMat(BinaryWriter binWriter, int fid, MCMat mat)
        {
            if (mat == null) return;
            binWriter.Write(fid);
            mat.writeToFile(binWriter);
        }

        internal static MCMat readMat(BinaryReader binReader)
        {
            // A null result tells the caller that reading failed.
            MCMat mat = new MCMat();
            return mat.readFromFile(binReader) ? mat : null;
        }
    }

    /// <summary>
    /// Ein Feldvektor: ein Vektor v (Komponenten bzgl. e_u, e_v, e_w in v_uvw, kartesisch in v_kart)
    /// an der Stelle des Ortsvektors r.
    /// </summary>
    public class VAFieldVector : VAPosVector
    {
        /// <summary>
        /// These ids reuse 1 and 2, which does not clash with VAPosVectorFid because they are read
        /// in a separate loop after the base block's own 999.
        /// </summary>
        private enum VAFieldVectorFid
        {
            FID_V_UVW = 1, FID_V_KART = 2,
            FID_END = 999
        }

        public MCMat v_uvw, v_kart;

        public VAFieldVector() { }

        public VAFieldVector(string n) : base(n) { }

        public VAFieldVector(string n, VACoordSys cs) : base(n, cs)
        {
            // Created even when the base constructor had no coordinates to fill in.
            v_uvw = new MCMat("v_uvw", 3, 1, true);
            v_kart = new MCMat("v_kart", 3, 1, true);
        }

        public override VAElement_Type getVAElementType() { return VAElement_Type.FIELDVECTOR; }

        /// <summary>
        /// v_kart = Summe v_uvw[i] * e_i, die Einheitsvektoren an der Stelle r_uvw.
        /// </summary>
        public void transfer_vUVW_To_vKart(MCExpressionSimplify mcExpressionSimplify)
        {
            // r_uvw is passed as the point where the unit vectors are taken, and e_uvw must exist
            // (for a user-defined system, after calcAndAssignValues).
            if (vaCoordSys?.e_uvw != null && v_uvw != null)
                v_kart = vaCoordSys.kartFromUVW(v_uvw, r_uvw, mcExpressionSimplify);
        }

        public override VAElement getCopy()
        {
            VAFieldVector cp = new VAFieldVector();
            copyTo(cp);
            return cp;
        }

        public void copyTo(VAFieldVector cp)
        {
            base.copyTo(cp);
            cp.v_uvw = v_uvw?.getCopy();
            cp.v_kart = v_kart?.getCopy();
        }

        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            return base.exchangeSymbolFromTo(oldSymbol, newSymbol)
                 + (v_uvw?.exchangeSymbolFromTo(oldSymbol, newSymbol) ?? 0) + (v_kart?.exchangeSymbolFromTo(oldSymbol, newSymbol) ?? 0);
        }

        public override int valueUpdate(MCExpressionEval mcExpressionEval)
        {
            string ctx = "im Feldvektor [" + name + "]";
            return base.valueUpdate(mcExpressionEval)
                 + (v_uvw?.valueUpdate(mcExpressionEval, ctx) ?? 0) + (v_kart?.valueUpdate(mcExpressionEval, ctx) ?? 0);
        }

        public override void writeToFile(BinaryWriter binWriter)
        {
            // The base block ends with its own 999, so a field vector's data contains two end
            // markers.
            base.writeToFile(binWriter);
            writeMat(binWriter, (int)VAFieldVectorFid.FID_V_UVW, v_uvw);
            writeMat(binWriter, (int)VAFieldVectorFid.FID_V_KART, v_kart);
            binWriter.Write((int)VAFieldVectorFid.FID_END);
        }

        public override bool readFromFile(BinaryReader binReader)
        {
            if (!base.readFromFile(binReader)) return false;
            VAFieldVectorFid fid;
            // Starts after base.readFromFile has consumed the first end marker.
            while ((fid = (VAFieldVectorFid)binReader.ReadInt32()) != VAFieldVectorFid.FID_END)
            {
                switch (fid)
                {
                    case VAFieldVectorFid.FID_V_UVW: if ((v_uvw = readMat(binReader)) == null) return false; break;
                    case VAFieldVectorFid.FID_V_KART: if ((v_kart = readMat(binReader)) == null) return false; break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
