using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MCAnalysis
{
    /// <summary>
    /// Die lokalen Listen der Operationsfenster Raumkurve, Oberflächen- und Volumenintegral: sie
    /// arbeiten auf Kopien; der Aufrufer erhält die Listen erst mit Übernehmen oder OK. Dazu, was
    /// die Fenster gleich mit den Listen tun: Auswahllisten füllen, Ergebnisse speichern und zeigen.
    /// </summary>
    internal class MCWindowVAOpLists
    {
        private readonly List<MCScalar> orgS;
        private readonly List<MCMat> orgM;
        private readonly List<MCFct> orgF;
        private readonly List<VAElement> orgVA;

        public readonly List<MCScalar> S = new List<MCScalar>();
        public readonly List<MCMat> M = new List<MCMat>();
        public readonly List<MCFct> F = new List<MCFct>();
        public readonly List<VAElement> VA = new List<VAElement>();

        public MCWindowVAOpLists(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL)
        {
            orgS = pOSL;
            orgM = pOML;
            orgF = pOFL;
            orgVA = pOVAL;
            pOSL?.ForEach(x => S.Add(x.getCopy()));
            pOML?.ForEach(x => M.Add(x.getCopy()));
            pOFL?.ForEach(x => F.Add(x.getCopy()));
            pOVAL?.ForEach(x => VA.Add(x.getCopy()));
        }

        /// <summary>
        /// Übernehmen gibt Kopien zurück, OK die lokalen Objekte selbst.
        /// </summary>
        public void transferBack(bool asCopies)
        {
            orgS.Clear();
            orgM.Clear();
            orgF.Clear();
            orgVA.Clear();
            S.ForEach(x => orgS.Add(asCopies ? x.getCopy() : x));
            M.ForEach(x => orgM.Add(asCopies ? x.getCopy() : x));
            F.ForEach(x => orgF.Add(asCopies ? x.getCopy() : x));
            VA.ForEach(x => orgVA.Add(asCopies ? x.getCopy() : x));
        }

        private static VACoordSys coordSysOf(VAElement v)
        {
            return (v as VAScalarField)?.vaCoordSys ?? (v as VAVectorField)?.vaCoordSys ?? (v as VAPosVector)?.vaCoordSys;
        }

        /// <summary>
        /// Die Namen der Elemente einer Art, die kein Entwurf sind und ein Koordinatensystem haben,
        /// das kein Entwurf ist.
        /// </summary>
        public List<string> names(Func<VAElement, bool> kind)
        {
            return VA.Where(v => kind(v) && !v.isDraft && coordSysOf(v)?.isDraft == false).Select(v => v.name).ToList();
        }

        public VAElement find(Func<VAElement, bool> kind, string name)
        {
            return VA.Find(v => kind(v) && string.Compare(v.name, name) == 0);
        }

        public MCScalar findScalar(string name)
        {
            return S.Find(x => string.Compare(x.name, name) == 0);
        }

        /// <summary>
        /// Die Integrationsparameter einer Variablen. Mit beiden Grenzen bestimmt, ohne Grenzen
        /// (nur symbolisch) unbestimmt; Fehler werden an errorString angehängt.
        /// </summary>
        public MCIntegrationParameters integrationParameter(MCIntegrationParameters method, string varName, string lower, string upper, bool numeric, ref string errorString)
        {
            MCExpressionEval mcEval = new MCExpressionEval(S, M, F);
            MCIntegrationParameters p = new MCIntegrationParameters();
            p.getNumericOptionParametersFrom(method);
            p.variable = findScalar(varName);
            if (p.variable == null)
            {
                errorString += "- Es ist keine Integrationsvariable ausgewählt.\r\n";
                return p;
            }
            // wie im Kurvenintegral: die Variable selbst, keine Kopie
            if (p.variable.isFixValue()) p.variable.setToUsableVariable();

            int missing = 0;
            string[] texts = { MCExpression.prepareForProcessing(lower), MCExpression.prepareForProcessing(upper) };
            for (int k = 0; k < 2; k++)
            {
                string what = (k == 0 ? "untere" : "obere") + " Grenze von " + varName;
                if (texts[k].Length == 0)
                {
                    missing++;
                    continue;
                }
                try
                {
                    MCSymTab st = mcEval.eval(texts[k], 0);
                    if (!st.isRealScalar())
                    {
                        errorString += "- " + what + " ist kein reeller Skalar.\r\n";
                        continue;
                    }
                    MCScalar bound = st.mcScalar.getCopy();
                    bound.str_value = MCIntegrationParameters.assignStrValue(texts[k]);
                    if (k == 0) p.a = bound; else p.b = bound;
                }
                catch (Exception)
                {
                    errorString += "- " + what + " nicht lesbar.\r\n";
                }
            }

            if (numeric)
            {
                if (missing > 0)
                    errorString += "- Es ist ein numerisches Verfahren angewählt, aber für " + varName + " fehlt eine Grenze.\r\n";
            }
            else
            {
                p.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;
                if (missing == 1)
                    errorString += "- Für " + varName + " ist nur eine Grenze angegeben: es ist nicht klar, ob mit oder ohne Grenzen integriert werden soll.\r\n";
                else if (missing == 2)
                    p.isBestimmt = false;
            }
            return p;
        }

        /// <summary>
        /// Füllt die Auswahllisten mit den Namen der Skalare; eine vorhandene Auswahl bleibt.
        /// </summary>
        public void fillScalarComboBoxes(params ComboBox[] boxes)
        {
            foreach (ComboBox box in boxes)
            {
                object selected = box.SelectedItem;
                box.Items.Clear();
                S.ForEach(s => box.Items.Add(s.name));
                box.SelectedItem = selected;
            }
        }

        /// <summary>
        /// Die Auswahl Ω (Skalarfeld) bzw. F (Vektorfeld) zum gewählten Integraltyp; ohne Feld leer.
        /// </summary>
        public void fillFieldComboBox(ContentControl label, ComboBox box, bool scalarField, bool vectorField)
        {
            box.Items.Clear();
            label.Content = scalarField ? "Ω:" : vectorField ? "F:" : "-:";
            if (scalarField) names(x => x.isScalarField()).ForEach(n => box.Items.Add(n));
            if (vectorField) names(x => x.isVectorField()).ForEach(n => box.Items.Add(n));
            if (box.Items.Count > 0) box.SelectedIndex = 0;
        }

        public static void showCalculationError(object rc, string text)
        {
            MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n[rc=" + rc + "]\r\n\n" + text, "Fehler aufgetreten!");
        }

        /// <summary>
        /// Das Ergebnis einer gelungenen Integration: mit nicht gelösten Teilen nur eine Warnung, sonst
        /// unter dem Zielnamen gespeichert. true, wenn sich dabei die Skalarliste geändert hat.
        /// </summary>
        public bool storeIntegralResult(MCVAIntegralObjPassed r)
        {
            if (r.rcIntegration?.Contains(MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION) == true)
            {
                MessageBox.Show("Es ist bei der Berechnung der Return-Code [" + MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION +
                                "] aufgetreten. Die nicht gelösten Teile des Integrals stehen weiterhin als Integrale im Ergebnis; es wird nicht gespeichert.",
                                "Unvollständiges Berechnungsergebnis!", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            return r.targetName.Length > 0 && storeResult(r.targetName, r.resultFct, r.resultScalar, r.resultVector)?.scalarListChanged == true;
        }

        /// <summary>
        /// Speichert ein Ergebnis unter dem Zielnamen in den lokalen Listen: eine symbolische Zahl
        /// als Funktion, sonst als Skalar oder Vektor.
        /// </summary>
        private MCVarious.MCReg storeResult(string targetName, MCFct resultFct, MCScalar resultScalar, MCMat resultVector)
        {
            if (resultFct != null)
            {
                resultFct.name = targetName;
                return MCVarious.validationCheck(S, M, F, resultFct) ? MCVarious.placeMCFctInList(S, M, F, resultFct) : null;
            }
            if (resultScalar != null)
            {
                resultScalar.name = targetName;
                return MCVarious.validationCheck(S, M, F, resultScalar) ? MCVarious.placeMCScalarInList(S, M, F, resultScalar) : null;
            }
            if (resultVector != null)
            {
                resultVector.name = targetName;
                return MCVarious.validationCheck(S, M, F, resultVector) ? MCVarious.placeMCMatInList(S, M, F, resultVector) : null;
            }
            return null;
        }

        /// <summary>
        /// Zeigt ein Ergebnis: eine Funktion oder einen Skalar als Text, einen Vektor in der Matrixansicht.
        /// </summary>
        public void viewIntegralResult(MCVAIntegralObjPassed r)
        {
            if (r.resultFct != null)
            {
                new MCWindowDefFctResultFunction(r.resultFct.fctStr).ShowDialog();
            }
            else if (r.resultVector != null)
            {
                MCWindowDefMatrixData w = new MCWindowDefMatrixData(S, M, F, r.resultVector);
                w.ShowDialog();
                w.Dispose();
            }
            else if (r.resultScalar != null)
            {
                new MCWindowDefFctResultFunction(r.resultScalar.getStringValue(MCOptions.MCPrecision.DISPLAY)).ShowDialog();
            }
        }
    }

    /// <summary>
    /// Datentransfer vom Arbeits-Task zur Anzeige, gemeinsam für Oberflächen- und Volumenintegral:
    /// das Feld, die Integrationsparameter und das Ergebnis.
    /// </summary>
    internal class MCVAIntegralObjPassed
    {
        public VAScalarField Om;
        public VAVectorField F;
        public MCIntegrationParameters[] mcIntPara;
        public MCIntegration.MCIntegrationReturnCode[] rcIntegration;
        public string excStr = string.Empty;
        public string targetName = string.Empty;
        public MCFct resultFct;
        public MCScalar resultScalar;
        public MCMat resultVector;

        /// <summary>
        /// Ein symbolisches skalares Ergebnis wird als Funktion gezeigt und gespeichert.
        /// </summary>
        public void setResultFct()
        {
            if (resultScalar?.isSymbolic() == true)
                resultFct = new MCFct(string.Empty, resultScalar.getStringValue(MCOptions.MCPrecision.HIGH));
        }

        /// <summary>
        /// Jede Integration ist gelungen, wenn auch vielleicht nur teilweise.
        /// </summary>
        public bool integrationsSucceeded()
        {
            return rcIntegration?.All(x => x == MCIntegration.MCIntegrationReturnCode.NO_ERROR
                                        || x == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION) ?? true;
        }

        /// <summary>
        /// Der Wert eines bestimmten skalaren Integrals für die Anzeige, sonst leer.
        /// </summary>
        public string valueToShow()
        {
            return resultScalar != null && mcIntPara.All(p => p.isBestimmt) ? resultScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) : string.Empty;
        }
    }
}
