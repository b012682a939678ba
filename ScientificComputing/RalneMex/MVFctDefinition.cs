using System.Collections.Generic;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// RalneMex's function plot y = f(x). It is the function plot of MVs2 (sampling, file record,
    /// renaming), so .mvs2 functions carry over unchanged; RalneMex adds the function made from an
    /// additional function of a differential equation.
    /// </summary>
    public class MVFctDefinition : MVs2.MVFctDefinition
    {
        public MVFctDefinition() : base(string.Empty) { }

        /// <summary>
        /// The function of an additional function of host, on host's range and pages. Its local
        /// constants are put into the formula as values, so the function needs nothing of host.
        /// </summary>
        public MVFctDefinition(string name, RalneMexGew host, MVAddDglFct addFct) : base(name)
        {
            mcFct.fctStr = addFct.mcFct.fctStr;
            foreach (MCScalar s in addFct.mcScalarList)
            {
                MCExpression.exchangeSymbols(ref mcFct.fctStr, s.name, "(" + MVExpression.getValueString(s) + ")");
            }
            variable = host.variable;
            xmin = host.xmin;
            xmax = host.xmax;
            steps = host.steps;
            visible = addFct.visible;
            addFct.mvPen.copyTo(mvPen);
            addFct.mvLegend.copyTo(mvLegend);
            mvGraphicNamesList = new List<string>(host.mvGraphicNamesList);
        }

        public override MVSinglePlot getCopy()
        {
            MVFctDefinition cp = new MVFctDefinition();
            copyTo(cp);
            return cp;
        }
    }
}
