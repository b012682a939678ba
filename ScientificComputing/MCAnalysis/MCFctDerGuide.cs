/*
 * Holds one derivative guideline for an abstract function and round-trips it through a tagged
 * binary format. writeToFile emits each field after an integer tag and closes with an end tag.
 * readFromFile loops over tags until that end tag, so fields may come in any order and absent ones
 * keep their constructor defaults. Equality and hashing use only the grade and the dependency text
 * after MCExpression.prepareForProcessing, so guidelines that differ only in guide text or active
 * flag count as duplicates.
 */
using System;
using System.IO;

namespace MCAnalysis {
    /// <summary>
    /// A value guideline of an abstract function: the text of its derivative of a grade (1 to 3)
    /// after the variables in dependencyStr (e.g. f'(x) = 2*f). Two guidelines are equal when
    /// they are for the same grade and variables.
    /// </summary>
    public class MCFctDerGuide : IEquatable<MCFctDerGuide> {
        public bool active;
        public int gradeOfDerivative;
        public string dependencyStr;
        public string guideStr;

        public MCFctDerGuide() {
            active = true;
            gradeOfDerivative = 1;
            dependencyStr = string.Empty;
            guideStr = string.Empty;
        }

        public bool Equals(MCFctDerGuide other) {
            return other != null && gradeOfDerivative == other.gradeOfDerivative
                && string.Compare(MCExpression.prepareForProcessing(dependencyStr), MCExpression.prepareForProcessing(other.dependencyStr)) == 0;
        }

        public override bool Equals(object obj) {
            return Equals(obj as MCFctDerGuide);
        }

        public override int GetHashCode() {
            // Hashes the same normalized text that Equals compares, so equal guidelines get equal
            // hash codes, as hash-based collections require.
            return gradeOfDerivative.GetHashCode() ^ MCExpression.prepareForProcessing(dependencyStr).GetHashCode();
        }

        public MCFctDerGuide getCopy() {
            MCFctDerGuide g = new MCFctDerGuide();
            copyTo(g);
            return g;
        }

        /// <summary>
        /// Strings are immutable, so sharing the references is enough for the copy to be
        /// independent of this object.
        /// </summary>
        public void copyTo(MCFctDerGuide g) {
            g.active = active;
            g.gradeOfDerivative = gradeOfDerivative;
            g.dependencyStr = dependencyStr;
            g.guideStr = guideStr;
        }

        /// <summary>
        /// These tag numbers are stored in the files; changing one makes readFromFile reject files
        /// written with the old number.
        /// </summary>
        private enum MCFctDerGuideFid {
            FID_ACTIVE = 1, FID_GRADE = 2, FID_DEPENDENCY = 3, FID_GUIDE = 4,
            FID_END = 999
        }

        public void writeToFile(BinaryWriter bw) {
            bw.Write((int)MCFctDerGuideFid.FID_ACTIVE);
            bw.Write(active);
            bw.Write((int)MCFctDerGuideFid.FID_GRADE);
            bw.Write(gradeOfDerivative);
            bw.Write((int)MCFctDerGuideFid.FID_DEPENDENCY);
            // A null text is written as empty because BinaryWriter.Write(string) throws on null.
            bw.Write(dependencyStr ?? string.Empty);
            bw.Write((int)MCFctDerGuideFid.FID_GUIDE);
            bw.Write(guideStr ?? string.Empty);
            bw.Write((int)MCFctDerGuideFid.FID_END);
        }

        public bool readFromFile(BinaryReader br) {
            // If the stream ends before the end tag, ReadInt32 throws EndOfStreamException and the
            // exception propagates.
            for (MCFctDerGuideFid fid = (MCFctDerGuideFid)br.ReadInt32(); fid != MCFctDerGuideFid.FID_END; fid = (MCFctDerGuideFid)br.ReadInt32()) {
                switch (fid) {
                    case MCFctDerGuideFid.FID_ACTIVE: active = br.ReadBoolean(); break;
                    case MCFctDerGuideFid.FID_GRADE: gradeOfDerivative = br.ReadInt32(); break;
                    case MCFctDerGuideFid.FID_DEPENDENCY: dependencyStr = br.ReadString(); break;
                    case MCFctDerGuideFid.FID_GUIDE: guideStr = br.ReadString(); break;
                    // An unknown tag stops reading because its payload length is unknown and
                    // cannot be skipped; fields already read stay assigned.
                    default: return false;
                }
            }
            return true;
        }
    }
}
