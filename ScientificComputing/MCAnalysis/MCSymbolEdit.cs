using System;

namespace MCAnalysis {
    /// <summary>
    /// Renaming and copying a scalar, matrix, function or vector-analysis element of a model
    /// (the data-grid context menu "Umbenennen..." and "Kopieren..."). A new name is checked like
    /// every other name and must not be in use; a rename reaches every definition that uses the
    /// symbol.
    /// </summary>
    public static class MCSymbolEdit {

        /// <summary>
        /// True if newName is a valid name that no scalar, matrix, function or VA element holds.
        /// The reason of a refusal is appended to errStr.
        /// </summary>
        public static bool isNewNameValid(MCAnaModel model, string newName, ref string errStr) {
            if (MCExpression.isValidName(newName, ref errStr, "Der neue Name", MCExpression.MCValidationNameCheck.CHECKWITH_EXP_LIST)
                    != MCExpression.MCValidationNameCheckResult.IS_OK) {
                return false;
            }
            if (exists(model, newName, false) || exists(model, newName, true)) {
                errStr += "Der Name [" + newName + "] ist bereits vergeben!\r\n";
                return false;
            }
            return true;
        }

        private static bool exists(MCAnaModel model, string name, bool vaElement) {
            return vaElement ? model.mcVAElementList.Exists(x => x.name == name)
                             : model.mcScalarList.Exists(x => x.name == name) || model.mcMatList.Exists(x => x.name == name) || model.mcFctList.Exists(x => x.name == name);
        }

        /// <summary>
        /// True if the element oldName exists and newName may be given to it (or to its copy).
        /// </summary>
        private static bool canTakeNewName(MCAnaModel model, string oldName, string newName, bool vaElement, ref string errStr) {
            if (!exists(model, oldName, vaElement)) {
                errStr += "Das Element [" + oldName + "] existiert nicht!\r\n";
                return false;
            }
            return isNewNameValid(model, newName, ref errStr);
        }

        /// <summary>
        /// Renames the element oldName and the symbol in every scalar, matrix, function, data
        /// series and VA element that uses it. Returns false (reason in errStr) if there is no
        /// such element or the new name is not allowed.
        /// </summary>
        public static bool rename(MCAnaModel model, string oldName, string newName, bool vaElement, ref string errStr) {
            if (!canTakeNewName(model, oldName, newName, vaElement, ref errStr)) {
                return false;
            }
            if (vaElement) {
                model.mcVAElementList.Find(x => x.name == oldName).name = newName;
            }
            foreach (MCScalar s in model.mcScalarList) {
                s.exchangeSymbolFromTo(oldName, newName);
            }
            foreach (MCMat m in model.mcMatList) {
                m.exchangeSymbolFromTo(oldName, newName);
            }
            foreach (MCFct f in model.mcFctList) {
                f.exchangeSymbolFromTo(oldName, newName);
            }
            foreach (MCDataset d in model.mcDatasetList) {
                d.exchangeSymbolFromTo(oldName, newName);
            }
            foreach (VAElement va in model.mcVAElementList) {
                va.exchangeSymbolFromTo(oldName, newName);
            }
            return true;
        }

        /// <summary>
        /// Places a copy of the element oldName under newName in the same list.
        /// </summary>
        public static bool copy(MCAnaModel model, string oldName, string newName, bool vaElement, ref string errStr) {
            if (!canTakeNewName(model, oldName, newName, vaElement, ref errStr)) {
                return false;
            }
            if (vaElement) {
                VAElement va = model.mcVAElementList.Find(x => x.name == oldName).getCopy();
                va.name = newName;
                model.mcVAElementList.Add(va);
                return true;
            }
            MCScalar s = model.mcScalarList.Find(x => x.name == oldName);
            MCMat m = model.mcMatList.Find(x => x.name == oldName);
            MCFct f = model.mcFctList.Find(x => x.name == oldName);
            if (s != null) {
                MCScalar c = s.getCopy();
                c.name = newName;
                MCVarious.placeMCScalarInList(model.mcScalarList, model.mcMatList, model.mcFctList, c);
            } else if (m != null) {
                MCMat c = m.getCopy();
                c.name = newName;
                MCVarious.placeMCMatInList(model.mcScalarList, model.mcMatList, model.mcFctList, c);
            } else {
                MCFct c = f.getCopy();
                c.name = newName;
                MCVarious.placeMCFctInList(model.mcScalarList, model.mcMatList, model.mcFctList, c);
            }
            return true;
        }
    }
}
