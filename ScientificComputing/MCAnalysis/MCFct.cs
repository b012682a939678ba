/*
 * Holds one user function as a name, a formula text, a target, a type, an abstract flag, a
 * dependency text, computed results and derivative guidelines, and compares and hashes instances
 * by name alone. copyTo copies every field, sending the results and each guideline through their
 * own getCopy. exchangeSymbolFromTo renames a symbol in all of these texts and returns how many
 * replacements it made. writeToFile writes a tagged record in which each field follows an int id
 * and FID_END closes it. readFromFile loops over those ids until FID_END, so the order of the
 * fields does not matter on reading, but every id must be a known one.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MCAnalysis {
    /// <summary>
    /// A user function: a name and a formula text. An abstract function (e.g. f(x, y)) has no
    /// formula and stays symbolic; dependencyStr names its variables and mcFctDerGuideList holds
    /// the value guidelines of its derivatives. A target names where the result is stored.
    /// Equal names make equal functions.
    /// </summary>
    public class MCFct : IEquatable<MCFct> {

        public enum MCFctType {
            SCALAR = 0, MATRIX = 1, FUNCTION = 2
        }

        public enum MCFctAbstract {
            /// <summary>
            /// DO_SUBSTITUTE has the same value 0 as IS_NOT_ABSTRACT, so the two cannot be told
            /// apart at run time or in a file.
            /// </summary>
            IS_NOT_ABSTRACT = 0, IS_ABSTRACT = 1, DO_SUBSTITUTE = IS_NOT_ABSTRACT
        }

        public string name;
        public string fctStr;
        public string targetName;
        public string dependencyStr;
        public MCFctType mcFctType;
        public MCFctAbstract mcFctAbstract;
        public MCScalar mcScalar_result;
        public MCMat mcMat_result;
        public string mcFctStr_result;
        public List<MCFctDerGuide> mcFctDerGuideList;

        public MCFct() : this(string.Empty, string.Empty) {
        }

        public MCFct(string name) : this(name, string.Empty) {
        }

        /// <summary>
        /// Null arguments become empty strings, so name and fctStr are never null after
        /// construction; the results start as empty objects, not null.
        /// </summary>
        public MCFct(string name, string fctStr) {
            this.name = name ?? string.Empty;
            this.fctStr = fctStr ?? string.Empty;
            targetName = string.Empty;
            dependencyStr = string.Empty;
            mcFctType = MCFctType.SCALAR;
            mcFctAbstract = MCFctAbstract.IS_NOT_ABSTRACT;
            mcScalar_result = new MCScalar();
            mcMat_result = new MCMat();
            mcFctStr_result = string.Empty;
            mcFctDerGuideList = new List<MCFctDerGuide>();
        }

        /// <summary>
        /// Only the name counts, compared case-sensitively: two functions with equal names but
        /// different formulas are equal.
        /// </summary>
        public bool Equals(MCFct other) {
            return other != null && string.Compare(name, other.name) == 0;
        }

        public override bool Equals(object obj) {
            return Equals(obj as MCFct);
        }

        public override int GetHashCode() {
            // A null name hashes like the empty string, the value the constructor would have put
            // in its place.
            return (name ?? string.Empty).GetHashCode();
        }

        public bool hasTarget() {
            return !string.IsNullOrEmpty(targetName);
        }

        public MCFct getCopy() {
            MCFct cp = new MCFct();
            copyTo(cp);
            return cp;
        }

        public void copyTo(MCFct cp) {
            cp.name = name;
            cp.fctStr = fctStr;
            cp.targetName = targetName;
            cp.dependencyStr = dependencyStr;
            cp.mcFctType = mcFctType;
            cp.mcFctAbstract = mcFctAbstract;
            // A null result stays null in the copy, and writeToFile then leaves out its tag.
            cp.mcScalar_result = mcScalar_result?.getCopy();
            cp.mcMat_result = mcMat_result?.getCopy();
            cp.mcFctStr_result = mcFctStr_result;
            // The copy always gets a new list, even when this list is null, so the two objects
            // never share the list itself.
            cp.mcFctDerGuideList = new List<MCFctDerGuide>();
            if (mcFctDerGuideList != null) {
                foreach (MCFctDerGuide g in mcFctDerGuideList) {
                    cp.mcFctDerGuideList.Add(g.getCopy());
                }
            }
        }

        /// <summary>
        /// Renames a symbol in the name, the formula, the target and the guidelines.
        /// </summary>
        public int exchangeSymbolFromTo(string oldSymbol, string newSymbol) {
            // The name and the target each add one when they equal oldSymbol exactly, and the text
            // fields add whatever exchangeSymbols reports; renaming "a" to "b" when both the name
            // and the target are "a" counts at least 2.
            int cnt = 0;
            if (string.Compare(name, oldSymbol) == 0) {
                name = newSymbol;
                cnt++;
            }
            if (string.Compare(targetName, oldSymbol) == 0) {
                targetName = newSymbol;
                cnt++;
            }
            cnt += MCExpression.exchangeSymbols(ref fctStr, oldSymbol, newSymbol);
            cnt += MCExpression.exchangeSymbols(ref dependencyStr, oldSymbol, newSymbol);
            if (mcFctDerGuideList != null) {
                foreach (MCFctDerGuide g in mcFctDerGuideList) {
                    cnt += MCExpression.exchangeSymbols(ref g.guideStr, oldSymbol, newSymbol);
                    cnt += MCExpression.exchangeSymbols(ref g.dependencyStr, oldSymbol, newSymbol);
                }
            }
            return cnt;
        }

        /// <summary>
        /// True if the formula reaches the symbol startName again (a recursive definition).
        /// </summary>
        public bool checkForEndlessLoop(MCExpression e, string startName) {
            // An abstract function has no formula to follow, so it never counts as recursive and
            // fctStr is not looked at.
            if (mcFctAbstract == MCFctAbstract.IS_ABSTRACT) {
                return false;
            }
            return e.reachesSymbol(fctStr, startName);
        }

        /// <summary>
        /// These numbers are written into files, so changing one makes data written before the
        /// change unreadable.
        /// </summary>
        private enum MCFctFid {
            FID_NAME = 1, FID_FCTSTR = 2, FID_TARGET = 3, FID_TYPE = 4, FID_ABSTRACT = 5, FID_DEPENDENCY = 6,
            FID_SCALAR_RESULT = 7, FID_MAT_RESULT = 8, FID_FCTSTR_RESULT = 9, FID_DERGUIDE = 10,
            FID_END = 999
        }

        public void writeToFile(BinaryWriter bw) {
            // Each field is written as its id followed by its value; null strings are written as
            // empty, because BinaryWriter.Write(string) throws on null.
            bw.Write((int)MCFctFid.FID_NAME);
            bw.Write(name ?? string.Empty);
            bw.Write((int)MCFctFid.FID_FCTSTR);
            bw.Write(fctStr ?? string.Empty);
            bw.Write((int)MCFctFid.FID_TARGET);
            bw.Write(targetName ?? string.Empty);
            bw.Write((int)MCFctFid.FID_TYPE);
            bw.Write((int)mcFctType);
            bw.Write((int)MCFctFid.FID_ABSTRACT);
            bw.Write((int)mcFctAbstract);
            bw.Write((int)MCFctFid.FID_DEPENDENCY);
            bw.Write(dependencyStr ?? string.Empty);
            // A result that is null is left out completely, and on reading the field keeps
            // whatever value it had.
            if (mcScalar_result != null) {
                bw.Write((int)MCFctFid.FID_SCALAR_RESULT);
                mcScalar_result.writeToFile(bw);
            }
            if (mcMat_result != null) {
                bw.Write((int)MCFctFid.FID_MAT_RESULT);
                mcMat_result.writeToFile(bw);
            }
            bw.Write((int)MCFctFid.FID_FCTSTR_RESULT);
            bw.Write(mcFctStr_result ?? string.Empty);
            if (mcFctDerGuideList != null) {
                foreach (MCFctDerGuide g in mcFctDerGuideList) {
                    bw.Write((int)MCFctFid.FID_DERGUIDE);
                    g.writeToFile(bw);
                }
            }
            // The reader stops at this id; without it the read loop would run past the record.
            bw.Write((int)MCFctFid.FID_END);
        }

        public bool readFromFile(BinaryReader br) {
            // The guideline list is reset so that read guidelines do not pile onto old ones; other
            // fields whose tag is absent keep their current values.
            mcFctDerGuideList = new List<MCFctDerGuide>();
            // Each pass reads one id and then its value. An id not listed returns false, because
            // the size of its value is unknown and the stream could not be realigned.
            for (MCFctFid fid = (MCFctFid)br.ReadInt32(); fid != MCFctFid.FID_END; fid = (MCFctFid)br.ReadInt32()) {
                switch (fid) {
                    case MCFctFid.FID_NAME: name = br.ReadString(); break;
                    case MCFctFid.FID_FCTSTR: fctStr = br.ReadString(); break;
                    case MCFctFid.FID_TARGET: targetName = br.ReadString(); break;
                    // The int is cast without a range check, so any number is accepted as a type.
                    case MCFctFid.FID_TYPE: mcFctType = (MCFctType)br.ReadInt32(); break;
                    case MCFctFid.FID_ABSTRACT: mcFctAbstract = (MCFctAbstract)br.ReadInt32(); break;
                    case MCFctFid.FID_DEPENDENCY: dependencyStr = br.ReadString(); break;
                    case MCFctFid.FID_SCALAR_RESULT:
                        mcScalar_result = new MCScalar();
                        // A failed nested read stops at once with false; the fields read before it
                        // stay set on this object.
                        if (!mcScalar_result.readFromFile(br)) {
                            return false;
                        }
                        break;
                    case MCFctFid.FID_MAT_RESULT:
                        mcMat_result = new MCMat();
                        if (!mcMat_result.readFromFile(br)) {
                            return false;
                        }
                        break;
                    case MCFctFid.FID_FCTSTR_RESULT: mcFctStr_result = br.ReadString(); break;
                    case MCFctFid.FID_DERGUIDE: {
                        MCFctDerGuide g = new MCFctDerGuide();
                        if (!g.readFromFile(br)) {
                            return false;
                        }
                        mcFctDerGuideList.Add(g);
                        break;
                    }
                    default: return false;
                }
            }
            // True only once FID_END has been read; a stream that ends earlier makes ReadInt32
            // throw instead.
            return true;
        }
    }
}
