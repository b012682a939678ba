using System;
using System.Collections.Generic;
using System.IO;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// Add function of an ordinary differential equation: a symbolic function of x given by the
    /// user, a numeric one (in x and the numeric solution y, yd1, ...), or a solution computed
    /// symbolically (homogeneous, particular, full; MCAddDglFct) with its local constants.
    /// </summary>
    public class MVAddDglFct : MVSinglePlot
    {
        // the same values as MCAddDglFct.MCAddFctType
        public enum MVAddFctType { UNDEF = 0, USERS_SYMBOLIC_FCT, PRIM_NUM_ADDFCT, COMPUTED_HOM_SOL, COMPUTED_NONHOM_SOL, COMPUTED_FULL_SOL }

        public MVAddFctType mvAddFctType;
        public MCFct mcFct;
        public List<MCScalar> mcScalarList;     // lokale Konstanten

        public MVAddDglFct() : this(string.Empty) { }

        private MVAddDglFct(string name) : base(name)
        {
            mvAddFctType = MVAddFctType.UNDEF;
            mcFct = new MCFct();
            mcScalarList = new List<MCScalar>();
        }

        // a function (e.g. dropped onto the add functions) as symbolic add function
        public MVAddDglFct(string name, MVFctDefinition fct) : this(name)
        {
            mvAddFctType = MVAddFctType.USERS_SYMBOLIC_FCT;
            mcFct = fct.mcFct.getCopy();
        }

        // a solution computed by MCDglNGew / MCDglSysGew
        public MVAddDglFct(MCAddDglFct mcAddFct) : this(mcAddFct.yName)
        {
            mvAddFctType = (MVAddFctType)(int)mcAddFct.mcAddFctType;
            mcFct = mcAddFct.mcFct.getCopy();
            mcFct.name = mcAddFct.yName;
            foreach (MCScalar s in mcAddFct.mcScalarList) mcScalarList.Add(s.getCopy());
        }

        public bool isSymbolicUserFct() { return mvAddFctType == MVAddFctType.USERS_SYMBOLIC_FCT; }
        public bool isNumericUserFct() { return mvAddFctType == MVAddFctType.PRIM_NUM_ADDFCT; }
        public bool isFullSolution() { return mvAddFctType == MVAddFctType.COMPUTED_FULL_SOL; }

        // the types drawn as curves (homogeneous and particular solutions are only listed)
        public bool isDrawable() { return isSymbolicUserFct() || isNumericUserFct() || isFullSolution(); }

        public string getAddFctTypeInfoString()
        {
            switch (mvAddFctType)
            {
                case MVAddFctType.USERS_SYMBOLIC_FCT: return "symbolische Zusatzfunktion";
                case MVAddFctType.PRIM_NUM_ADDFCT: return "numerische Zusatzfunktion";
                case MVAddFctType.COMPUTED_HOM_SOL: return "homogene Lösung";
                case MVAddFctType.COMPUTED_NONHOM_SOL: return "partikuläre Lösung";
                case MVAddFctType.COMPUTED_FULL_SOL: return "vollständige Lösung";
                default: return "undefiniert";
            }
        }

        /// <summary>
        /// True if the function uses name as a local constant: it occurs in the function text and
        /// is not the variable or a function/derivative name of the host equation.
        /// </summary>
        public bool isAsLocalConstantInUse(string name, RalneMexGew host)
        {
            if (!MCExpression.getSymbols(mcFct?.fctStr).Contains(name))
            {
                return false;
            }
            return host == null || (string.Compare(name, host.variable) != 0 && Array.IndexOf(host.getStateNames(), name) < 0);
        }

        public override MVSinglePlotType getSinglePlotType() { return MVSinglePlotType.DGLADDFCT; }

        public override MVSinglePlot getCopy()
        {
            MVAddDglFct cp = new MVAddDglFct();
            copyTo(cp);
            return cp;
        }

        public void copyTo(MVAddDglFct cp)
        {
            base.copyTo(cp);
            cp.mvAddFctType = mvAddFctType;
            cp.mcFct = mcFct?.getCopy();
            cp.mcScalarList = mcScalarList?.ConvertAll(x => x.getCopy());
        }

        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int cnt = base.exchangeSymbolFromTo(oldSymbol, newSymbol) + mcFct.exchangeSymbolFromTo(oldSymbol, newSymbol);
            foreach (MCScalar s in mcScalarList) cnt += s.exchangeSymbolFromTo(oldSymbol, newSymbol);
            return cnt;
        }

        private enum MVAddDglFctFid { FID_TYPE = 1, FID_MCFCT = 2, FID_SCALAR = 3, FID_END = 999 }

        public override void writeToFile(BinaryWriter bw)
        {
            base.writeToFile(bw);
            bw.Write((Int32)MVAddDglFctFid.FID_TYPE);
            bw.Write((Int32)mvAddFctType);
            bw.Write((Int32)MVAddDglFctFid.FID_MCFCT);
            mcFct.writeToFile(bw);
            foreach (MCScalar s in mcScalarList)
            {
                bw.Write((Int32)MVAddDglFctFid.FID_SCALAR);
                s.writeToFile(bw);
            }
            bw.Write((Int32)MVAddDglFctFid.FID_END);
        }

        public override bool readFromFile(BinaryReader br)
        {
            if (!base.readFromFile(br))
            {
                return false;
            }
            mcScalarList = new List<MCScalar>();
            for (MVAddDglFctFid fid = (MVAddDglFctFid)br.ReadInt32(); fid != MVAddDglFctFid.FID_END; fid = (MVAddDglFctFid)br.ReadInt32())
            {
                switch (fid)
                {
                    case MVAddDglFctFid.FID_TYPE: mvAddFctType = (MVAddFctType)br.ReadInt32(); break;
                    case MVAddDglFctFid.FID_MCFCT:
                        if (!mcFct.readFromFile(br)) return false;
                        break;
                    case MVAddDglFctFid.FID_SCALAR:
                        MCScalar s = new MCScalar();
                        if (!s.readFromFile(br)) return false;
                        mcScalarList.Add(s);
                        break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
