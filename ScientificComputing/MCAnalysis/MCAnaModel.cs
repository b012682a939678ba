/*
 * Holds five named collections (scalars, matrices, functions, datasets and VA elements) plus
 * options and settings, and moves them between memory and a tagged binary stream. Reading and
 * merging both look items up by name, append unknown ones by reference and overwrite known ones in
 * place with copyTo, while VA elements are swapped as whole objects. Afterwards every VA element
 * is reattached via attachToNewCoordSys. Circular-definition checks build an MCExpression over the
 * current scalar, matrix and function lists and ask each item whether it loops; one method only
 * reports, one removes offenders, and one rejects them during a drag-and-drop merge.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;

namespace MCAnalysis
{
    public class MCAnaModel
    {
        /// <summary>
        /// Items across all lists are matched by String.Compare(...) == 0, which is
        /// culture-sensitive and case-sensitive, and only the first match found is used.
        /// </summary>
        public List<MCScalar> mcScalarList;
        public List<MCMat> mcMatList;
        public List<MCFct> mcFctList;
        public List<MCDataset> mcDatasetList;
        public List<VAElement> mcVAElementList;
        /// <summary>
        /// Replaced by a fresh instance when an MCOPTIONS block is read, and left untouched by
        /// Clear.
        /// </summary>
        public MCOptions mcOptions;
        public MCSettings mcSettings;

        public MCAnaModel()
        {
            mcScalarList = new List<MCScalar>();
            mcMatList = new List<MCMat>();
            mcFctList = new List<MCFct>();
            mcDatasetList = new List<MCDataset>();
            mcVAElementList = new List<VAElement>();
            mcOptions = new MCOptions();
            mcSettings = new MCSettings();
        }

        /// <summary>
        /// Only the five lists are emptied; mcOptions and mcSettings keep their current values.
        /// </summary>
        public void Clear()
        {
            mcScalarList.Clear();
            mcMatList.Clear();
            mcFctList.Clear();
            mcDatasetList.Clear();
            mcVAElementList.Clear();
        }

        /// <summary>
        /// Report-only check: the lists are not modified. Returns true when nothing loops;
        /// resultStr[0], [1] and [2] collect the looping scalar, matrix and function names, and
        /// summaryStr is filled only on failure.
        /// </summary>
        public bool consistencyCheck(out String[] resultStr, out string summaryStr)
        {
            resultStr = new string[] { string.Empty, string.Empty, string.Empty };
            summaryStr = string.Empty;

            // A single expression is enough here because nothing is removed while checking.
            MCExpression e = new MCExpression(mcScalarList, mcMatList, mcFctList);
            foreach(MCScalar s in mcScalarList)
            {
                // Each item is tested with its own name; names are joined with one space and no
                // leading space, so looping scalars a and c give "a c".
                if (s.checkForEndlessLoop(e, s.name))
                    resultStr[0] += resultStr[0].Length > 0 ? " " + s.name : s.name;
            }
            foreach (MCMat m in mcMatList)
            {
                if (m.checkForEndlessLoop(e, m.name))
                    resultStr[1] += resultStr[1].Length > 0 ? " " + m.name : m.name;
            }
            foreach (MCFct f in mcFctList)
            {
                if (f.checkForEndlessLoop(e, f.name))
                    resultStr[2] += resultStr[2].Length > 0 ? " " + f.name : f.name;
            }
            // True only when all three name strings stayed empty.
            bool result = resultStr[0].Length == 0 && resultStr[1].Length == 0 && resultStr[2].Length == 0;

            if (!result)
            {
                // German message with one tab-separated line per category that has hits.
                summaryStr = "Es wurden in der Konsistenz-Überprüfung rekursive Definitionen gefunden:\r\n\r\n";
                if (resultStr[0].Length > 0)
                    summaryStr += "Skalar-Definitionen: \t" + resultStr[0] + "\r\n";
                if (resultStr[1].Length > 0)
                    summaryStr += "Matrix-Definitionen: \t" + resultStr[1] + "\r\n";
                if (resultStr[2].Length > 0)
                    summaryStr += "Funktions-Definitionen: \t" + resultStr[2] + "\r\n";
                summaryStr += "\nDies kann von fehlerhaften Berechnungen bis hin zu abrupten Programmbeendigungen führen! Es wird dringend empfohlen die rekursiven Definitionen aufzulösen!";
            }
            return result;
        }

        /// <summary>
        /// Like consistencyCheck but removes each looping item. Functions are processed first, then
        /// matrices, then scalars, so an item that only looped through a removed function may no
        /// longer be reported later.
        /// </summary>
        public bool resolveConsistency(out String[] resultStr, out string summaryStr)
        {
            resultStr = new string[] { string.Empty, string.Empty, string.Empty };
            summaryStr = string.Empty;

            MCExpression e = new MCExpression(mcScalarList, mcMatList, mcFctList);
            for (int i = 0; i < mcFctList.Count; i++)
            {
                MCFct f = mcFctList[i];
                if (f.checkForEndlessLoop(e, f.name))
                {
                    resultStr[2] += resultStr[2].Length > 0 ? " " + f.name : f.name;
                    // RemoveAt(i--) makes the loop revisit the same index, which now holds the
                    // next item; removing at i=2 of five sets i to 1, the increment returns it to
                    // 2, now the former index 3.
                    mcFctList.RemoveAt(i--);
                    // A new expression is built after every removal so later checks are made
                    // against the shortened lists.
                    e = new MCExpression(mcScalarList, mcMatList, mcFctList);
                }
            }
            for (int i = 0; i < mcMatList.Count; i++)
            {
                MCMat m = mcMatList[i];
                if (m.checkForEndlessLoop(e, m.name))
                {
                    resultStr[1] += resultStr[1].Length > 0 ? " " + m.name : m.name;
                    mcMatList.RemoveAt(i--);
                    e = new MCExpression(mcScalarList, mcMatList, mcFctList);
                }
            }
            for (int i = 0; i < mcScalarList.Count; i++)
            {
                MCScalar s = mcScalarList[i];
                if (s.checkForEndlessLoop(e, s.name))
                {
                    resultStr[0] += resultStr[0].Length > 0 ? " " + s.name : s.name;
                    mcScalarList.RemoveAt(i--);
                    e = new MCExpression(mcScalarList, mcMatList, mcFctList);
                }
            }
            // False means at least one item was removed; the lists have already been changed when
            // this returns.
            bool result = resultStr[0].Length == 0 && resultStr[1].Length == 0 && resultStr[2].Length == 0;

            if (!result)
            {
                summaryStr = "Es wurden in der Konsistenz-Überprüfung rekursive Definitionen gefunden! Folgende Elemente wurden aus den Listen der Skalare, Matrizen und Funktionen entfernt:\r\n\r\n";
                if (resultStr[0].Length > 0)
                    summaryStr += "Skalar-Definitionen: \t" + resultStr[0] + "\r\n";
                if (resultStr[1].Length > 0)
                    summaryStr += "Matrix-Definitionen: \t" + resultStr[1] + "\r\n";
                if (resultStr[2].Length > 0)
                    summaryStr += "Funktions-Definitionen: \t" + resultStr[2] + "\r\n";
                summaryStr += "\nSolche rekursiven Definitionen können von fehlerhaften Berechnungen bis hin zu abrupten Programmbeendigungen" +
                    " führen! Die rekursiven Definitionen wurden daher abgelehnt und aufgelöst!";
            }

            return result;
        }

        /// <summary>
        /// Merges without any loop check. New items are added as the very objects from
        /// mcModelReadIn, so both models then share them; existing ones are overwritten via copyTo
        /// only when replaceWhenEqualName is true, otherwise the current item wins. Returns false
        /// only if some VA element fails to reattach, and the merge is kept either way.
        /// </summary>
        public bool AddAndMerge(MCAnaModel mcModelReadIn, bool replaceWhenEqualName = true)
        {
            bool flg_result = true;
            foreach (MCScalar scalarReadIn in mcModelReadIn.mcScalarList)
            {
                MCScalar s = mcScalarList.Find(x => String.Compare(x.name, scalarReadIn.name) == 0);
                if (s == null)
                    mcScalarList.Add(scalarReadIn);
                else if(replaceWhenEqualName)
                    scalarReadIn.copyTo(s);
            }
            foreach (MCMat matReadIn in mcModelReadIn.mcMatList)
            {
                MCMat m = mcMatList.Find(x => String.Compare(x.name, matReadIn.name) == 0);
                if (m == null)
                    mcMatList.Add(matReadIn);
                else if (replaceWhenEqualName)
                    matReadIn.copyTo(m);
            }
            foreach (MCFct fctReadIn in mcModelReadIn.mcFctList)
            {
                MCFct f = mcFctList.Find(x => String.Compare(x.name, fctReadIn.name) == 0);
                if (f == null)
                    mcFctList.Add(fctReadIn);
                else if (replaceWhenEqualName)
                    fctReadIn.copyTo(f);
            }
            foreach (MCDataset dataSetReadIn in mcModelReadIn.mcDatasetList)
            {
                MCDataset d = mcDatasetList.Find(x => String.Compare(x.name, dataSetReadIn.name) == 0);
                if (d == null)
                    mcDatasetList.Add(dataSetReadIn);
                else if (replaceWhenEqualName)
                    dataSetReadIn.copyTo(d);
            }
            foreach (VAElement vaElementReadIn in mcModelReadIn.mcVAElementList)
            {
                VAElement ve = mcVAElementList.Find(x => String.Compare(x.name, vaElementReadIn.name) == 0);
                if (ve == null)
                    mcVAElementList.Add(vaElementReadIn);
                else if (replaceWhenEqualName)
                {
                    // VA elements are replaced by remove-then-add, so the replacement moves to the
                    // end of the list.
                    mcVAElementList.Remove(ve);
                    mcVAElementList.Add(vaElementReadIn);
                }
            }
            // All elements are reattached, not just merged ones, and every element is tried even
            // after a failure.
            foreach (VAElement ve in mcVAElementList)
            {
                if (!ve.attachToNewCoordSys())
                    flg_result = false;
            }
            return flg_result;
        }

        /// <summary>
        /// Block tags written as Int32 before each payload; MCEND terminates a stream.
        /// </summary>
        private enum MCFileFid
        {
            MCSCALARDEF = 1,
            MCMATRIXDEF = 2,
            MCFCTDEF = 3,
            MCOPTIONS = 4,
            MCHIGHPRECISION_OPTIONS = 5,
            MCDATASETS = 6,
            MCSETTINGS = 7,
            MCVAELEMENTS = 8,
            MCEND = 999
        }

        /// <summary>
        /// Reads tagged blocks until MCEND and merges them into the existing lists without clearing
        /// them first, so reading into a populated model acts as a merge. The loop stops after the
        /// first item whose own readFromFile fails, and a failed item is not inserted.
        /// </summary>
        public bool readFromFile(BinaryReader binReader)
        {
            int fid;
            MCScalar mcScalar;
            MCMat mcMat;
            MCFct mcFct;
            MCDataset mcDataset;
            MCFileFid fileFid;
            VAElement vaElement;
            MCOptions mcOptionsHigh = null;
            bool flg_result = true;
            bool flg_end = false;
            // Never changed, so same-named items from the stream always overwrite existing ones.
            bool flg_applyReadInObjectsWithSameName = true;
            while (!flg_end && flg_result)
            {
                // BinaryReader.ReadInt32 throws EndOfStreamException if the stream ends before an
                // MCEND tag.
                fid = binReader.ReadInt32();
                fileFid = (MCFileFid)fid;
                switch (fileFid)
                {
                    case MCFileFid.MCSCALARDEF:
                        mcScalar = new MCScalar();
                        flg_result = mcScalar.readFromFile(binReader);
                        if (flg_result)
                        {
                            MCScalar s = mcScalarList.Find(x => String.Compare(x.name, mcScalar.name) == 0);
                            if (s == null)
                                mcScalarList.Add(mcScalar);
                            else if (flg_applyReadInObjectsWithSameName)
                                mcScalar.copyTo(s);
                        }
                        break;
                    case MCFileFid.MCMATRIXDEF:
                        mcMat = new MCMat();
                        flg_result = mcMat.readFromFile(binReader);
                        if (flg_result)
                        {
                            MCMat m = mcMatList.Find(x => String.Compare(x.name, mcMat.name) == 0);
                            if (m == null)
                                mcMatList.Add(mcMat);
                            else if (flg_applyReadInObjectsWithSameName)
                                mcMat.copyTo(m);
                        }
                        break;
                    case MCFileFid.MCFCTDEF:
                        mcFct = new MCFct();
                        flg_result = mcFct.readFromFile(binReader);
                        if (flg_result)
                        {
                            MCFct f = mcFctList.Find(x => String.Compare(x.name, mcFct.name) == 0);
                            if (f == null)
                                mcFctList.Add(mcFct);
                            else if (flg_applyReadInObjectsWithSameName)
                                mcFct.copyTo(f);
                        }
                        break;
                    case MCFileFid.MCOPTIONS:
                        // A new object replaces mcOptions, so when several MCOPTIONS blocks appear
                        // the last one wins.
                        mcOptions = new MCOptions();
                        flg_result = mcOptions.readFromFile(binReader);
                        break;
                    case MCFileFid.MCHIGHPRECISION_OPTIONS:
                        // Read into a separate object; only its two display-precision fields are
                        // used, after the loop.
                        mcOptionsHigh = new MCOptions();
                        flg_result = mcOptionsHigh.readFromFile(binReader);
                        break;
                    case MCFileFid.MCDATASETS:
                        mcDataset = new MCDataset();
                        flg_result = mcDataset.readFromFile(binReader);
                        if (flg_result)
                        {
                            MCDataset d = mcDatasetList.Find(x => String.Compare(x.name, mcDataset.name) == 0);
                            if (d == null)
                                mcDatasetList.Add(mcDataset);
                            else if (flg_applyReadInObjectsWithSameName)
                                mcDataset.copyTo(d);
                        }
                        break;
                    case MCFileFid.MCSETTINGS:
                        mcSettings = new MCSettings();
                        flg_result = mcSettings.readFromFile(binReader);
                        break;
                    case MCFileFid.MCVAELEMENTS:
                        // The element comes back through the out parameter and may be null, which
                        // the null-conditional checks below allow for.
                        flg_result = VAElement.readVAElement(binReader, out vaElement);
                        bool flgDoInsert = true;
                        // Coordinate systems are consumed from the stream but kept only when
                        // user-defined; every other element type stays eligible for insertion.
                        if (vaElement?.getVAElementType() == VAElement.VAElement_Type.COORD_SYS)
                            flgDoInsert = ((VACoordSys)vaElement)?.getVACoordSysType() == VACoordSys.VACoordSys_Type.USER_DEFINED;
                        // The non-short-circuit & on two bools gives the same result as &&.
                        if (flg_result & flgDoInsert)
                        {
                            VAElement ve = mcVAElementList.Find(x => String.Compare(x.name, vaElement.name) == 0);
                            if (ve == null)
                                mcVAElementList.Add(vaElement);
                            else if (flg_applyReadInObjectsWithSameName)
                            {
                                // Remove-then-add puts the replacement at the end of the list.
                                mcVAElementList.Remove(ve);
                                mcVAElementList.Add(vaElement);
                            }
                        }
                        break;
                    case MCFileFid.MCEND:
                        flg_end = true;
                        break;
                    default:
                        // An unknown tag aborts at once, skipping the high-precision transfer and
                        // the reattachment below.
                        return false;
                }
            }

            // Done after the loop so block order does not matter: even if MCOPTIONS follows
            // MCHIGHPRECISION_OPTIONS and replaces mcOptions, the display precisions of the high
            // block still land in the high internal-calculation fields.
            if (mcOptionsHigh != null)
            {
                mcOptions.precisionHighInternalCalcNr = mcOptionsHigh.precisionDisplayNr;
                mcOptions.precisionHighInternalCalcNrComplex = mcOptionsHigh.precisionDisplayNrComplex;
            }
            // Runs even when an item read failed, and any failed reattachment turns the result
            // false.
            foreach (VAElement ve in mcVAElementList)
            {
                if (!ve.attachToNewCoordSys())
                    flg_result = false;
            }
            return flg_result;
        }

        /// <summary>
        /// Writes blocks in the order scalars, matrices, functions, datasets, VA elements, options,
        /// settings, then MCEND. No MCHIGHPRECISION_OPTIONS block is written.
        /// </summary>
        public void writeToFile(BinaryWriter binWriter)
        {
            foreach (MCScalar mcScalar in mcScalarList)
            {
                binWriter.Write((int)MCFileFid.MCSCALARDEF);
                mcScalar.writeToFile(binWriter);
            }
            foreach (MCMat mcMat in mcMatList)
            {
                binWriter.Write((int)MCFileFid.MCMATRIXDEF);
                mcMat.writeToFile(binWriter);
            }
            foreach (MCFct mcFct in mcFctList)
            {
                binWriter.Write((int)MCFileFid.MCFCTDEF);
                mcFct.writeToFile(binWriter);
            }
            foreach (MCDataset mcDataset in mcDatasetList)
            {
                binWriter.Write((int)MCFileFid.MCDATASETS);
                mcDataset.writeToFile(binWriter);
            }
            // When there are VA elements, every coordinate system in MCVarious.vaCoordSys_List is
            // written first, so the reader meets them before the other elements. Coordinate
            // systems inside mcVAElementList are skipped in the second loop.
            if (mcVAElementList.Count > 0)
            {
                foreach(VACoordSys csys in MCVarious.vaCoordSys_List)
                {
                    binWriter.Write((int)MCFileFid.MCVAELEMENTS);
                    VAElement.writeVAElement(binWriter, csys);
                }
                foreach (VAElement vaElement in mcVAElementList)
                {
                    if (vaElement.getVAElementType() != VAElement.VAElement_Type.COORD_SYS)
                    {
                        binWriter.Write((int)MCFileFid.MCVAELEMENTS);
                        VAElement.writeVAElement(binWriter, vaElement);
                    }
                }
            }
            // Options and settings are written unconditionally, even for a model with empty lists.
            binWriter.Write((int)MCFileFid.MCOPTIONS);
            mcOptions.writeToFile(binWriter);
            binWriter.Write((int)MCFileFid.MCSETTINGS);
            mcSettings.writeToFile(binWriter);
            binWriter.Write((int)MCFileFid.MCEND);
        }

        /// <summary>
        /// Drag-and-drop merge: each incoming scalar, matrix and function is checked for loops
        /// before insertion, and rejected ones are named in resultStr instead of being added. The
        /// return value reflects only VA-element reattachment, so callers must inspect resultStr or
        /// summaryStr to learn about rejections.
        /// </summary>
        public bool AddMergeAndCheckForDragAndDrop(MCAnaModel mcModelReadIn, out String[] resultStr, out string summaryStr, bool replaceWhenEqualName = true)
        {
            bool flg_result = true;
            resultStr = new string[] { string.Empty, string.Empty, string.Empty };
            summaryStr = string.Empty;
            MCExpression e;
            foreach (MCScalar scalarReadIn in mcModelReadIn.mcScalarList)
            {
                //first check for circular definitions
                e = new MCExpression(mcScalarList, mcMatList, mcFctList);
                // The expression is rebuilt for each incoming item, so items accepted earlier in
                // this call are visible to later checks. Scalars are checked before any incoming
                // matrix or function is added.
                if (scalarReadIn.checkForEndlessLoop(e, scalarReadIn.name))
                    resultStr[0] += resultStr[0].Length > 0 ? " " + scalarReadIn.name : scalarReadIn.name;
                else
                {
                    MCScalar s = mcScalarList.Find(x => String.Compare(x.name, scalarReadIn.name) == 0);
                    if (s == null)
                        mcScalarList.Add(scalarReadIn);
                    else if (replaceWhenEqualName)
                        scalarReadIn.copyTo(s);
                }
            }
            // Matrices are checked against the target's scalars, including those just merged.
            foreach (MCMat matReadIn in mcModelReadIn.mcMatList)
            {
                //first check for circular definitions
                e = new MCExpression(mcScalarList, mcMatList, mcFctList);
                if (matReadIn.checkForEndlessLoop(e, matReadIn.name))
                    resultStr[1] += resultStr[1].Length > 0 ? " " + matReadIn.name : matReadIn.name;
                else
                {
                    MCMat m = mcMatList.Find(x => String.Compare(x.name, matReadIn.name) == 0);
                    if (m == null)
                        mcMatList.Add(matReadIn);
                    else if (replaceWhenEqualName)
                        matReadIn.copyTo(m);
                }
            }
            // Functions come last and so are checked against all accepted scalars and matrices.
            foreach (MCFct fctReadIn in mcModelReadIn.mcFctList)
            {
                //first check for circular definitions
                e = new MCExpression(mcScalarList, mcMatList, mcFctList);
                if (fctReadIn.checkForEndlessLoop(e, fctReadIn.name))
                    resultStr[2] += resultStr[2].Length > 0 ? " " + fctReadIn.name : fctReadIn.name;
                else
                {
                    MCFct f = mcFctList.Find(x => String.Compare(x.name, fctReadIn.name) == 0);
                    if (f == null)
                        mcFctList.Add(fctReadIn);
                    else if (replaceWhenEqualName)
                        fctReadIn.copyTo(f);
                }
            }
            // Datasets and VA elements get no loop check and follow the same replace rules as
            // AddAndMerge.
            foreach (MCDataset dataSetReadIn in mcModelReadIn.mcDatasetList)
            {
                MCDataset d = mcDatasetList.Find(x => String.Compare(x.name, dataSetReadIn.name) == 0);
                if (d == null)
                    mcDatasetList.Add(dataSetReadIn);
                else if (replaceWhenEqualName)
                    dataSetReadIn.copyTo(d);
            }
            foreach (VAElement vaElementReadIn in mcModelReadIn.mcVAElementList)
            {
                VAElement ve = mcVAElementList.Find(x => String.Compare(x.name, vaElementReadIn.name) == 0);
                if (ve == null)
                    mcVAElementList.Add(vaElementReadIn);
                else if (replaceWhenEqualName)
                {
                    // Unlike AddAndMerge, the replacement takes over the old index, so list order
                    // is preserved.
                    int idx = mcVAElementList.IndexOf(ve);
                    mcVAElementList[idx] = vaElementReadIn;
                }
            }
            // Every element is reattached; one failure makes the method return false, but the
            // merge stays.
            foreach (VAElement ve in mcVAElementList)
            {
                if (!ve.attachToNewCoordSys())
                    flg_result = false;
            }
            // The summary is built only when something was rejected, independently of the returned
            // flag.
            if(resultStr[0].Length > 0 || resultStr[1].Length > 0 || resultStr[2].Length > 0)
            {
                summaryStr = "Es wurden in der Konsistenz-Überprüfung rekursive Definitionen gefunden! Folgende übertragene Elemente wurden aus den Listen der Skalare, Matrizen und Funktionen entfernt:\r\n\r\n";
                if (resultStr[0].Length > 0)
                    summaryStr += "Skalar-Definitionen: \t" + resultStr[0] + "\r\n";
                if (resultStr[1].Length > 0)
                    summaryStr += "Matrix-Definitionen: \t" + resultStr[1] + "\r\n";
                if (resultStr[2].Length > 0)
                    summaryStr += "Funktions-Definitionen: \t" + resultStr[2] + "\r\n";
                summaryStr += "\nSolche rekursiven Definitionen können von fehlerhaften Berechnungen bis hin zu abrupten Programmbeendigungen" +
                    " führen! Die rekursiven Definitionen wurden daher abgelehnt und aufgelöst!";
            }
            return flg_result;
        }

        /// <summary>
        /// Same block format as writeToFile, but it writes no options or settings, so a reader
        /// creates no new MCOptions or MCSettings from it. Instead of every global coordinate
        /// system, it writes only those in the list plus those referenced by the other elements.
        /// </summary>
        public void writeToTempFileForDragAndDrop(BinaryWriter binWriter)
        {
            foreach (MCScalar mcScalar in mcScalarList)
            {
                binWriter.Write((int)MCFileFid.MCSCALARDEF);
                mcScalar.writeToFile(binWriter);
            }
            foreach (MCMat mcMat in mcMatList)
            {
                binWriter.Write((int)MCFileFid.MCMATRIXDEF);
                mcMat.writeToFile(binWriter);
            }
            foreach (MCFct mcFct in mcFctList)
            {
                binWriter.Write((int)MCFileFid.MCFCTDEF);
                mcFct.writeToFile(binWriter);
            }
            foreach (MCDataset mcDataset in mcDatasetList)
            {
                binWriter.Write((int)MCFileFid.MCDATASETS);
                mcDataset.writeToFile(binWriter);
            }

            // Coordinate systems already written, tracked by name so each system name is written
            // only once.
            List<VACoordSys> coordSysInsertedList = new List<VACoordSys>();
            foreach (VAElement vaElement in mcVAElementList)
            {
                if (vaElement.isCoordSys())
                {
                    VACoordSys csys = (VACoordSys)vaElement;
                    if (coordSysInsertedList.Find(x => String.Compare(x.name, csys.name) == 0) == null)
                    {
                        binWriter.Write((int)MCFileFid.MCVAELEMENTS);
                        VAElement.writeVAElement(binWriter, csys);
                        coordSysInsertedList.Add(csys);
                    }
                }
                else
                {
                    // At most one system is written per element here: the search skips systems
                    // already written and stops at the first referenced one that is not.
                    foreach (VACoordSys csys in MCVarious.vaCoordSys_List)
                    {
                        if (vaElement.referencesCoordSys(csys) &&
                            coordSysInsertedList.Find(x => String.Compare(x.name, csys.name) == 0) == null)
                        {
                            binWriter.Write((int)MCFileFid.MCVAELEMENTS);
                            VAElement.writeVAElement(binWriter, csys);
                            coordSysInsertedList.Add(csys);
                            break;
                        }
                    }
                }
            }

            // Non-coordinate-system elements follow in a second pass, so every coordinate system
            // precedes them in the stream.
            foreach (VAElement vaElement in mcVAElementList)
            {
                if (!vaElement.isCoordSys())
                {
                    binWriter.Write((int)MCFileFid.MCVAELEMENTS);
                    VAElement.writeVAElement(binWriter, vaElement);
                }
            }
            binWriter.Write((int)MCFileFid.MCEND);
        }

        /// <summary>
        /// The null-conditional makes a null list yield false, because null &gt; 0 is false.
        /// </summary>
        public bool hasConstants()
        {
            return mcScalarList?.Count > 0;
        }

        public bool hasMatrices()
        {
            return mcMatList?.Count > 0;
        }

        public bool hasFcts()
        {
            return mcFctList?.Count > 0;
        }

        public bool hasDatasets()
        {
            return mcDatasetList?.Count > 0;
        }

        public bool hasVAElements()
        {
            return mcVAElementList?.Count > 0;
        }

        /// <summary>
        /// True when any of the five lists has at least one entry.
        /// </summary>
        public bool hasDragAndDropData()
        {
            return hasConstants() || hasMatrices() || hasFcts() || hasDatasets() || hasVAElements();
        }
    }

    /// <summary>
    /// A column of double values tied to a named function or scalar, with an active flag, a
    /// real/imaginary marker and its own tag-based serialization.
    /// </summary>
    public class MCDatasetColumn
    {
        public enum MCDataColReOrImType
        {
            UNSET = 0,
            REAL = 1,
            IMAGINARY = 2,
        }
        public string fctOrScalarName;
        public bool active;
        public MCDataColReOrImType reOrImType;
        public bool isComplex;
        public double[] d_value;
        public MCDatasetColumn()
        {
            fctOrScalarName = string.Empty;
            active = false;
            // Both constructors default to REAL rather than UNSET.
            reOrImType = MCDataColReOrImType.REAL;
            isComplex = false;
            d_value = null;
        }
        public MCDatasetColumn(string n)
        {
            fctOrScalarName = n;
            active = false;
            reOrImType = MCDataColReOrImType.REAL;
            isComplex = false;
            d_value = null;
        }
        /// <summary>
        /// Delegates to copyTo, so every field is set there, including the cloned value array.
        /// </summary>
        public MCDatasetColumn(MCDatasetColumn sc)
        {
            sc.copyTo(this);
        }
        public MCDatasetColumn getCopy()
        {
            MCDatasetColumn dc = new MCDatasetColumn();
            this.copyTo(dc);
            return dc;
        }
        public void copyTo(MCDatasetColumn cp)
        {
            cp.fctOrScalarName = fctOrScalarName;
            cp.active = active;
            cp.reOrImType = reOrImType;
            cp.isComplex = isComplex;
            // The array is cloned so the copy does not share values with the source; a null array
            // stays null.
            cp.d_value = (double[])d_value?.Clone();
        }
        /// <summary>
        /// Returns how many replacements MCExpression.exchangeSymbols reports for the referenced
        /// name; a null or empty name returns 0 without calling it.
        /// </summary>
        public int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int nrOfSymbolExchanges = 0;
            // exchange the scalar/fct name that is referenced in this column
            if (fctOrScalarName?.Length > 0)
                nrOfSymbolExchanges += MCExpression.exchangeSymbols(ref fctOrScalarName, oldSymbol, newSymbol);
            return nrOfSymbolExchanges;
        }

        /// <summary>
        /// Field tags for a column, each written as Int32 before its value.
        /// </summary>
        public enum MCDatasetFid
        {
            FID_NAME = 1,
            FID_ACTIVE = 2,
            FID_REORIM_TYPE = 3,
            FID_VALUES = 4,
            FID_ISCOMPLEX = 5,
            FID_END = 999
        }
        /// <summary>
        /// Fields are always written in the same fixed order, ending with FID_END.
        /// </summary>
        public void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MCDatasetFid.FID_NAME);
            binWriter.Write(fctOrScalarName);
            binWriter.Write((int)MCDatasetFid.FID_ACTIVE);
            binWriter.Write(active);
            binWriter.Write((int)MCDatasetFid.FID_REORIM_TYPE);
            binWriter.Write((int)reOrImType);
            binWriter.Write((int)MCDatasetFid.FID_ISCOMPLEX);
            binWriter.Write(isComplex);
            //save the column d_values
            int nrOfRows = d_value == null ? 0 : d_value.Length;
            binWriter.Write((int)MCDatasetFid.FID_VALUES);
            binWriter.Write(nrOfRows);
            for (int i = 0; i < nrOfRows; i++)
                binWriter.Write(d_value[i]);
            binWriter.Write((int)MCDatasetFid.FID_END);
        }

        /// <summary>
        /// Accepts fields in any order and repeats; fields that are absent keep their current
        /// values. Returns true at FID_END and false at an unknown tag, leaving the fields read so
        /// far already set.
        /// </summary>
        public bool readFromFile(BinaryReader binReader)
        {
            int nrOfRows, dataRow;
            while (true)
            {
                MCDatasetFid fileFid = (MCDatasetFid)binReader.ReadInt32();
                switch (fileFid)
                {
                    case MCDatasetFid.FID_END:
                        return true;
                    case MCDatasetFid.FID_NAME:
                        fctOrScalarName = binReader.ReadString();
                        break;
                    case MCDatasetFid.FID_ACTIVE:
                        active = binReader.ReadBoolean();
                        break;
                    case MCDatasetFid.FID_REORIM_TYPE:
                        reOrImType = (MCDataColReOrImType)binReader.ReadInt32();
                        break;
                    case MCDatasetFid.FID_ISCOMPLEX:
                        isComplex = binReader.ReadBoolean();
                        break;
                    case MCDatasetFid.FID_VALUES:
                        nrOfRows = binReader.ReadInt32();
                        // A count of zero restores null, so an empty array and a null array both
                        // read back as null.
                        if (nrOfRows == 0)
                            d_value = null;
                        else
                        {
                            d_value = new double[nrOfRows];
                            for (dataRow = 0; dataRow < nrOfRows; dataRow++)
                                d_value[dataRow] = binReader.ReadDouble();
                        }
                        break;
                    default:
                        return false;
                }
            }
        }
    }
}
