/*
 * Writes models through the same binary frame the main window uses, reads them back, and exercises
 * the model operations the window calls on them: merging, consistency checks, value updates,
 * drag-and-drop import, renaming and copying. The frame is a sequence of int ids. Each negative id
 * is followed by a version record, id 1 by the model body, and 999 ends it. save and open write
 * and read this frame, and most tests pass a model through both before checking it. sampleModel is
 * the shared fixture: scalars, a matrix cell, a function and a dataset whose definition texts
 * refer to one another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MCAnalysis;
using Xunit;

namespace ScientificComputing.Tests
{
    // MainWindow (WPF) cannot be loaded under Mono; these tests run its file, merge, check and
    // update paths through the model classes the window calls, with the window's file frame.
    public class MCAnalysisProgramTests
    {
        /// <summary>
        /// Builds a VARIABLE scalar with numeric value v and definition text def. The default empty
        /// def leaves it a plain value with no formula.
        /// </summary>
        private static MCScalar variable(string name, double v, string def = "")
        {
            MCScalar s = new MCScalar(name, v, MCScalar.MCScalarType.VARIABLE);
            s.str_value = def;
            return s;
        }

        /// <summary>
        /// The fixture's values agree with its definitions. With a = 2, b = a*3 = 6, and cell
        /// A[1,1] has text "b" and value 6. The consistency check therefore passes, and a later
        /// update of a changes both b and the cell. The function f uses a and b, and the dataset's
        /// second column evaluates f over x.
        /// </summary>
        private static MCAnaModel sampleModel()
        {
            MCAnaModel m = new MCAnaModel();
            m.mcScalarList.Add(variable("a", 2.0));
            m.mcScalarList.Add(variable("b", 6.0, "a*3"));
            MCMat A = new MCMat("A", 2, 2, false);
            A.m[0, 0].setValue(1.0);
            A.m[1, 1].str_value = "b";
            A.m[1, 1].setValue(6.0);
            m.mcMatList.Add(A);
            m.mcFctList.Add(new MCFct("f", "a*x+b"));
            MCDataset d = new MCDataset("D");
            d.column[0].fctOrScalarName = "x";
            d.column[1].fctOrScalarName = "f";
            d.column[1].active = true;
            d.initializeColumnValues();
            m.mcDatasetList.Add(d);
            return m;
        }

        // Datei -> Speichern: frame -1 file version, -2 code version, 1 model, 999 (MenuItem_FileSaveClick)
        private static byte[] save(MCAnaModel m)
        {
            // Ids and records are written in the order file version, code version, model, END.
            // open reads ids until it meets END, so END has to come last or the reader runs past
            // the end of the stream.
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write((int)MainWindowFid.FILE_VERSION);
            MCUpwardPortables.mcVersionNumber_currentFileFormat.writeToFile(w);
            w.Write((int)MainWindowFid.CODE_VERSION);
            MCUpwardPortables.mcVersionNumber_currentCode.writeToFile(w);
            w.Write((int)MainWindowFid.MODEL);
            m.writeToFile(w);
            w.Write((int)MainWindowFid.END);
            return ms.ToArray();
        }

        // Datei -> Öffnen (MenuItem_FileOpenClick): versions checked, the model read
        private static MCAnaModel open(byte[] file)
        {
            // Every id other than MODEL and END is taken as a version record. The record must
            // read, must belong to this application, and must not be newer than the current file
            // format. An id written without a record after it would make the next int be read as
            // part of a record.
            BinaryReader r = new BinaryReader(new MemoryStream(file));
            MCAnaModel readIn = new MCAnaModel();
            for (MainWindowFid fid = (MainWindowFid)r.ReadInt32(); fid != MainWindowFid.END; fid = (MainWindowFid)r.ReadInt32())
            {
                if (fid == MainWindowFid.MODEL)
                {
                    // continue skips the version check, which applies only to version ids.
                    Assert.True(readIn.readFromFile(r));
                    continue;
                }
                MCVersionNumber v = new MCVersionNumber();
                Assert.True(v.readFromFile(r));
                Assert.True(v.isThisApplication());
                Assert.True(MCVersionNumber.VersionCompare(v, MCUpwardPortables.mcVersionNumber_currentFileFormat) <= 0);
            }
            return readIn;
        }

        /// <summary>
        /// The values mirror the ids the window writes. Any id that is neither MODEL nor END is
        /// read as a version record, so the drag-and-drop version passes the same checks as the
        /// file version.
        /// </summary>
        private enum MainWindowFid { DRAGANDDROP_VERSION = -3, CODE_VERSION = -2, FILE_VERSION = -1, MODEL = 1, END = 999 }

        [Fact]
        public void SavedModelOpensIntact()
        {
            MCAnaModel m = open(save(sampleModel()));
            Assert.Equal("a*3", m.mcScalarList.Find(x => x.name == "b").str_value);
            Assert.Equal(6.0, m.mcMatList[0].m[1, 1].d_value);
            Assert.Equal("a*x+b", m.mcFctList[0].fctStr);
            Assert.Equal(11, m.mcDatasetList[0].column[0].d_value.Length);
            Assert.Equal("f", m.mcDatasetList[0].column[1].fctOrScalarName);
        }

        [Fact]
        public void LadenMergesASecondFileAndReplacesEqualNames()
        {
            MCAnaModel first = sampleModel();
            MCAnaModel second = new MCAnaModel();
            second.mcScalarList.Add(variable("a", 5.0));
            second.mcScalarList.Add(variable("c", 1.0));
            // The merge uses the replaceElementsAtLoad option, and the asserts expect a to be
            // replaced by the loaded 5.0 rather than doubled. That leaves a, b from the first
            // model and c from the second: 3 scalars.
            first.AddAndMerge(open(save(second)), MCOptions.getMainOptionElement().replaceElementsAtLoad);
            Assert.Equal(5.0, first.mcScalarList.Find(x => x.name == "a").d_value);
            Assert.Contains(first.mcScalarList, x => x.name == "c");
            Assert.Equal(3, first.mcScalarList.Count);
        }

        [Fact]
        public void ConsistencyCheckFindsARecursiveDefinition()
        {
            MCAnaModel m = new MCAnaModel();
            m.mcScalarList.Add(variable("a", 1.0, "b+1"));
            m.mcScalarList.Add(variable("b", 1.0, "a*2"));
            m.mcScalarList.Add(variable("c", 1.0, "2"));
            // a and b refer to each other, so the check fails and the first entry names the pair
            // "a b". c only has a constant definition and is not reported.
            Assert.False(m.consistencyCheck(out string[] found, out string summary));
            Assert.Equal("a b", found[0]);
            Assert.Contains("rekursive", summary);
            Assert.True(sampleModel().consistencyCheck(out _, out _));
        }

        [Fact]
        public void ValueUpdateRecomputesADependentScalar()
        {
            MCAnaModel m = sampleModel();
            // After a is set to 10, valueUpdate must recompute b = a*3 = 30. It must also
            // recompute the matrix cell whose text is "b", and that cell only reaches 30 if it is
            // evaluated with the new b. The lists are handed over as the model's own list
            // references, so the results land in m.
            m.mcScalarList.Find(x => x.name == "a").setValue(10.0);
            var obj = new MCVarious.MCValueUpdateObjPassed
            {
                mcScalarList = m.mcScalarList, mcMatList = m.mcMatList, mcFctList = m.mcFctList, mcVAElementList = m.mcVAElementList
            };
            MCVarious.valueUpdate(obj);
            Assert.Equal(MCVarious.MCValueUpdateObjPassed.RCCode.NO_ERROR, obj.rc);
            Assert.Equal(30.0, m.mcScalarList.Find(x => x.name == "b").d_value);
            Assert.Equal(30.0, m.mcMatList[0].m[1, 1].d_value);
        }

        [Fact]
        public void DragAndDropStreamCarriesTheDraggedItem()
        {
            // dragMCAnaModel writes a one-item model: -3 drag-and-drop version, -2, 1, 999
            MCAnaModel dragged = new MCAnaModel();
            dragged.mcFctList.Add(new MCFct("g", "sin(x)"));
            // This stream has the same layout as the file frame. DRAGANDDROP_VERSION replaces
            // FILE_VERSION, and writeToTempFileForDragAndDrop writes the body. open accepts it
            // because every non-model id is checked as a version record.
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write((int)MainWindowFid.DRAGANDDROP_VERSION);
            MCUpwardPortables.mvctVersionNumber_currentDragAndDropFormat.writeToFile(w);
            w.Write((int)MainWindowFid.CODE_VERSION);
            MCUpwardPortables.mcVersionNumber_currentCode.writeToFile(w);
            w.Write((int)MainWindowFid.MODEL);
            dragged.writeToTempFileForDragAndDrop(w);
            w.Write((int)MainWindowFid.END);

            MCAnaModel target = sampleModel();
            MCAnaModel readIn = open(ms.ToArray());
            Assert.True(readIn.hasDragAndDropData());
            Assert.True(target.AddMergeAndCheckForDragAndDrop(readIn, out string[] refused, out _));
            Assert.Equal("sin(x)", target.mcFctList.Find(x => x.name == "g").fctStr);
        }

        [Fact]
        public void RenameReachesTheFunctionThatUsesTheScalar()
        {
            MCAnaModel m = sampleModel();
            string err = string.Empty;
            // Renaming a to alpha has to rewrite every text that uses a: f's "a*x+b" and b's
            // "a*3". Renaming b to an existing function name or to "sin" fails. Copying f to f2
            // gives f2 the already renamed text.
            Assert.True(MCSymbolEdit.rename(m, "a", "alpha", false, ref err));
            Assert.Equal("alpha*x+b", m.mcFctList[0].fctStr);
            Assert.Equal("alpha*3", m.mcScalarList.Find(x => x.name == "b").str_value);
            Assert.False(MCSymbolEdit.rename(m, "b", "f", false, ref err));
            Assert.False(MCSymbolEdit.rename(m, "b", "sin", false, ref err));
            Assert.True(MCSymbolEdit.copy(m, "f", "f2", false, ref err));
            Assert.Equal("alpha*x+b", m.mcFctList.Find(x => x.name == "f2").fctStr);
        }
    }
}
