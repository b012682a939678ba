/*
 * Stores a scalar field as one formula scalar tied to a coordinate system. The class supports
 * copying, renaming symbols inside the formula, updating values, and the same field-id binary
 * format as the vector elements. The coordinate system is written by name through the VAPosVector
 * helpers. After reading, attachToNewCoordSys must link it again.
 */
using System.IO;

namespace MCAnalysis
{
    /// <summary>
    /// Ein Skalarfeld Ω(u, v, w): ein Formeltext in den Koordinaten seines Koordinatensystems.
    /// </summary>
    public class VAScalarField : VAElement
    {
        public enum VAScalarFieldError { UNDEF, NO_ERROR, NO_REAL_SCALAR, FIELD_IS_MATRIX_OR_VEKTOR, FIELD_NO_SCALAR_NOR_MATRIX_NOR_VECTOR, ERROR_CANCELLED, ERROR_EXCEPTION }

        private enum VAScalarFieldFid
        {
            FID_COORDSYS = 1, FID_SCALAR = 2,
            FID_END = 999
        }

        /// <summary>
        /// Compared by name in referencesCoordSys, and after readFromFile only a placeholder until
        /// attachToNewCoordSys runs.
        /// </summary>
        public VACoordSys vaCoordSys;
        public MCScalar mcScalar;

        public VAScalarField() { }

        public VAScalarField(string n) : base(n) { }

        public VAScalarField(string n, MCScalar s, VACoordSys cs) : base(n)
        {
            mcScalar = s;
            vaCoordSys = cs;
        }

        public override VAElement_Type getVAElementType() { return VAElement_Type.SCALARFIELD; }

        public override VAElement getCopy()
        {
            VAScalarField cp = new VAScalarField();
            copyTo(cp);
            return cp;
        }

        public void copyTo(VAScalarField cp)
        {
            base.copyTo(cp);
            cp.vaCoordSys = vaCoordSys;
            // The coordinate system is shared, while the scalar is duplicated through its getCopy.
            cp.mcScalar = mcScalar?.getCopy();
        }

        public override bool referencesCoordSys(VACoordSys vaCs)
        {
            return vaCoordSys != null && string.Compare(vaCoordSys.name, vaCs?.name) == 0;
        }

        /// <summary>
        /// Uses the same lookup by name as VAPosVector, so a name that is not found leaves
        /// vaCoordSys null and returns false.
        /// </summary>
        public override bool attachToNewCoordSys() { return VAPosVector.attach(ref vaCoordSys); }

        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            // Renames inside the formula text itself, and a null scalar or empty text gives 0
            // renamings.
            return mcScalar == null || string.IsNullOrEmpty(mcScalar.str_value) ? 0 : MCExpression.exchangeSymbols(ref mcScalar.str_value, oldSymbol, newSymbol);
        }

        public override int valueUpdate(MCExpressionEval mcExpressionEval)
        {
            // A missing scalar counts as 0, and the field name goes into the context text.
            return mcScalar?.valueUpdate(mcExpressionEval, "im Skalarfeld [" + name + "]") ?? 0;
        }

        public override void writeToFile(BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);
            VAPosVector.writeCoordSysName(binWriter, (int)VAScalarFieldFid.FID_COORDSYS, vaCoordSys);
            // The scalar is written inline after its id, and when it is absent the block holds
            // only the name and the end marker.
            if (mcScalar != null)
            {
                binWriter.Write((int)VAScalarFieldFid.FID_SCALAR);
                mcScalar.writeToFile(binWriter);
            }
            binWriter.Write((int)VAScalarFieldFid.FID_END);
        }

        public override bool readFromFile(BinaryReader binReader)
        {
            if (!base.readFromFile(binReader)) return false;
            VAScalarFieldFid fid;
            while ((fid = (VAScalarFieldFid)binReader.ReadInt32()) != VAScalarFieldFid.FID_END)
            {
                switch (fid)
                {
                    case VAScalarFieldFid.FID_COORDSYS: vaCoordSys = VAPosVector.readCoordSysName(binReader); break;
                    case VAScalarFieldFid.FID_SCALAR:
                        // A fresh scalar is read, and on failure the method returns false with
                        // this scalar left partly filled.
                        mcScalar = new MCScalar();
                        if (!mcScalar.readFromFile(binReader)) return false;
                        break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
