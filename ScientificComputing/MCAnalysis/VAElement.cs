/*
 * Base type for named analysis elements: it holds a name and a draft flag and supplies copying,
 * name-only equality, and virtual hooks that default to "no effect". It also defines the binary
 * format: writeVAElement writes an integer type tag followed by the element's fields, and
 * readVAElement reads the tag, creates the matching subclass and hands the reader to it. Each
 * field is stored as an integer field id followed by its value, and the list ends with FID_END, so
 * fields may appear in any order and absent ones keep their defaults.
 */
using System;
using RenraRenHelpers;

namespace MCAnalysis
{
    public class VAElement : IEquatable<VAElement>
    {
        public enum VAElement_Type
        {
            UNDEF             = -1,
            VAELEMENT_BASECLASS = 0,
            COORD_SYS           = 1,
            SPACECURVE          = 2,
            SCALARFIELD         = 3,
            VECTORFIELD         = 4,
            POSITIONVECTOR      = 5,
            FIELDVECTOR         = 6,
            SURFACE             = 7,
            VOLUME              = 8
        }
        /// <summary>
        /// These numbers are stored in files, so changing a value makes earlier data unreadable.
        /// </summary>
        public enum VAElementFid
        {
            FID_NAME      = 1,
            FID_ISDRAFT   = 2,
            FID_END = 999
        }

        public string name;
        public bool isDraft { get; set; }

        public VAElement() { name = string.Empty; isDraft = false; }
        public VAElement(string n) { name = n; isDraft = false; }
        /// <summary>
        /// The copy constructor reuses copyTo, so it copies exactly the name and the draft flag.
        /// </summary>
        public VAElement(VAElement va) { va.copyTo(this); }

        /// <summary>
        /// The base version always yields a plain VAElement; subclasses must override it to keep
        /// their own type.
        /// </summary>
        public virtual VAElement getCopy()
        {
            VAElement cp = new VAElement();
            copyTo(cp);
            return cp;
        }

        public void copyTo(VAElement cp)
        {
            cp.name = name;
            cp.isDraft = isDraft;
        }

        /// <summary>
        /// Equality uses only the name, via culture-sensitive string.Compare; the draft flag is
        /// ignored, and a null argument gives false.
        /// </summary>
        public bool Equals(VAElement right) { return right != null && string.Compare(name, right.name) == 0; }

        public virtual bool referencesCoordSys(VACoordSys vaCs) { return false; }

        public virtual bool attachToNewCoordSys() { return true; }

        public virtual int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        { return 0; } // no change

        public virtual int valueUpdate(MCExpressionEval mcExpressionEval)
        { return 0; }

        /// <summary>
        /// Returns false for UNDEF or an unknown tag, leaving vaElement null, and also when the
        /// element's own reader fails.
        /// </summary>
        public static bool readVAElement(System.IO.BinaryReader binReader, out VAElement vaElement)
        {
            vaElement = null;

            // der erste Wert entscheidet ueber die Art des folgenden Elementes
            VAElement_Type enumVAElementType = (VAElement_Type)binReader.ReadInt32();
            switch (enumVAElementType)
            {
                case VAElement_Type.VAELEMENT_BASECLASS: vaElement = new VAElement(); break;
                case VAElement_Type.COORD_SYS: vaElement = new VACoordSys_DataTemplate(); break;
                case VAElement_Type.SPACECURVE: vaElement = new VASpaceCurve(); break;
                case VAElement_Type.SCALARFIELD: vaElement = new VAScalarField(); break;
                case VAElement_Type.VECTORFIELD: vaElement = new VAVectorField(); break;
                case VAElement_Type.POSITIONVECTOR: vaElement = new VAPosVector(); break;
                case VAElement_Type.FIELDVECTOR: vaElement = new VAFieldVector(); break;
                case VAElement_Type.SURFACE: vaElement = new VASurface(); break;
                case VAElement_Type.VOLUME: vaElement = new VAVolume(); break;
                case VAElement_Type.UNDEF: break;
            }

            bool rc;
            if (enumVAElementType == VAElement_Type.COORD_SYS)
            {
                // Coordinate systems are read through a method that returns the resulting element,
                // which replaces the freshly created template; success means a non-null result.
                vaElement = ((VACoordSys)vaElement)?.readFromFile(binReader, true);
                rc = vaElement != null;
            }
            else rc = vaElement?.readFromFile(binReader) == true;

            return rc;
        }

        public static void writeVAElement(System.IO.BinaryWriter binWriter, VAElement vaElement)
        {
            // The tag comes from the virtual getVAElementType, so subclasses are tagged with their
            // own type, which readVAElement relies on.
            binWriter.Write((int)vaElement.getVAElementType());
            vaElement.writeToFile(binWriter);
        }

        public virtual void writeToFile(System.IO.BinaryWriter binWriter)
        {
            // Example record stream: 1, name string, 2, bool, 999.
            binWriter.Write((int)VAElementFid.FID_NAME);
            binWriter.Write(name);

            binWriter.Write((int)VAElementFid.FID_ISDRAFT);
            binWriter.Write(isDraft);

            binWriter.Write((int)VAElementFid.FID_END);
        }

        public virtual bool readFromFile(System.IO.BinaryReader binReader)
        {
            // sequentielles Einlesen der Datei Element fuer Element

            VAElementFid fid;
            // An unknown id returns false immediately, because the length of its value cannot be
            // known. The FID_END case inside the switch is never reached, since the loop condition
            // exits first.
            while ((fid = (VAElementFid)binReader.ReadInt32()) != VAElementFid.FID_END)
            {
                switch (fid)
                {
                    case VAElementFid.FID_END: break;
                    case VAElementFid.FID_NAME: name = binReader.ReadString(); break;
                    case VAElementFid.FID_ISDRAFT: isDraft = binReader.ReadBoolean(); break;
                    default: return false;
                }
            }
            return true;
        }

        public bool isCoordSys() { return getVAElementType() == VAElement_Type.COORD_SYS; }
        public bool isPosVector() { return getVAElementType() == VAElement_Type.POSITIONVECTOR; }
        public bool isFieldVector() { return getVAElementType() == VAElement_Type.FIELDVECTOR; }
        public bool isSpaceCurve() { return getVAElementType() == VAElement_Type.SPACECURVE; }
        public bool isScalarField() { return getVAElementType() == VAElement_Type.SCALARFIELD; }
        public bool isVectorField() { return getVAElementType() == VAElement_Type.VECTORFIELD; }
        public bool isSurface() { return getVAElementType() == VAElement_Type.SURFACE; }
        public bool isVolume() { return getVAElementType() == VAElement_Type.VOLUME; }
        /// <summary>
        /// True only for a plain base instance; every subclass reports its own type.
        /// </summary>
        public bool isEmpty() { return getVAElementType() == VAElement_Type.VAELEMENT_BASECLASS; }

        /// <summary>
        /// Subclasses override this; the value is also the tag written to files, so it must match a
        /// case in readVAElement.
        /// </summary>
        public virtual VAElement_Type getVAElementType()
        {
            return VAElement_Type.VAELEMENT_BASECLASS;
        }
    }
} // MCAnalysis
