/*
 * Moves the scalars and functions of an MCAnalysis model onto a RalneMex page. It first rejects
 * the whole model if it holds any unsupported element. It then copies the scalars, and after that
 * turns each function into a plot over the page's x range. An abstract function stops the transfer
 * partway, so the scalars and any earlier plots stay in mvModel. Exceptions end up as EXCEPTION
 * with the message in rcStr.
 */
using System;
using System.Collections.Generic;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// MCAnalysis -> RalneMex: functions dragged from MCAnalysis become function plots on the page
    /// dropped on (over its x range), scalars become global constants. The reverse direction is
    /// MCAnalysis.ImportRalneMex_TransferBridge.
    /// </summary>
    public static class ImportMCAna_TransferBridge
    {
        public enum ImportMCAnaError { EXCEPTION = -1, NO_ERROR = 0, MCANA_ELEMENT_NOT_SUPPORTED = 1 }

        /// <summary>
        /// The number of steps given to each imported plot.
        /// </summary>
        public const int Const_DefaultSteps = 500;

        public static ImportMCAnaError transfer(MVGraphics mvGraphics, MVModel mvModel, MCAnaModel mcAnaModel, out string rcStr)
        {
            rcStr = string.Empty;
            try
            {
                // This check runs before anything is added, so a rejection here leaves mvModel
                // unchanged.
                if (mcAnaModel.hasMatrices() || mcAnaModel.hasDatasets() || mcAnaModel.hasVAElements())
                {
                    rcStr = "Es können nur Funktionen und Skalare aus MCAnalysis hierher nach RalneMex transferiert werden!" + "\r\n\r\n" +
                            "Matrizen, Datenreihen oder Elemente der Vektoranalysis zu verschieben ist nicht möglich!";
                    return ImportMCAnaError.MCANA_ELEMENT_NOT_SUPPORTED;
                }
                foreach (MCScalar s in mcAnaModel.mcScalarList)
                {
                    // Scalars are added before the functions so that getVariable, which receives
                    // mvModel.mcScalarList, treats them as constants and not as free symbols.
                    mvModel.mcScalarList.Add(s.getCopy());
                }
                foreach (MCFct mcFct in mcAnaModel.mcFctList)
                {
                    // This returns in the middle of the loop, so plots added for earlier functions
                    // remain.
                    if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                    {
                        rcStr = "Die Funktion [" + mcFct.name + "] ist abstrakt, ohne Formel, und kann nicht als Plot übernommen werden!";
                        return ImportMCAnaError.MCANA_ELEMENT_NOT_SUPPORTED;
                    }
                    MVFctDefinition fct = new MVFctDefinition();
                    fct.name = mcFct.name;
                    fct.mcFct.fctStr = mcFct.fctStr;
                    fct.variable = getVariable(mcFct, mvModel.mcScalarList);
                    fct.xmin = mvGraphics.cs.xmin;
                    fct.xmax = mvGraphics.cs.xmax;
                    fct.steps = Const_DefaultSteps;
                    // The page is linked by name only.
                    fct.mvGraphicNamesList = new List<string> { mvGraphics.name };
                    mvModel.mvSinglePlotList.Add(fct);
                }
            }
            catch (Exception exc)
            {
                rcStr = exc.Message;
                return ImportMCAnaError.EXCEPTION;
            }
            return ImportMCAnaError.NO_ERROR;
        }

        /// <summary>
        /// The variable of an MCAnalysis function: the first of its dependencies, else "x" or the
        /// first free symbol of the formula (neither built in nor a constant), else "x".
        /// </summary>
        private static string getVariable(MCFct mcFct, List<MCScalar> constants)
        {
            List<string> dependencies = MCExpression.getSymbols(mcFct.dependencyStr);
            if (dependencies.Count > 0) { return dependencies[0]; }
            // The name comparison is case-sensitive.
            List<string> free = MCExpression.getSymbols(mcFct.fctStr).FindAll(x => !MCExpression.isReservedName(x) && !constants.Exists(s => string.Compare(s.name, x) == 0));
            // Example: with no dependencies, "a*t" where a is a constant gives free = [t], so the
            // result is "t". "x*t" contains x, so the result is "x".
            return free.Contains("x") || free.Count == 0 ? "x" : free[0];
        }
    }
}
