/*
 * Represents a second-order equation y'' = f(x, y, y') by its right-side formula and two start
 * values. The base class solves it as a first-order system with the state (y, y'), taking the
 * formula from getDglFctStr and the start values from getStartValues. Copying, symbol renaming and
 * file I/O each handle the base part first, then this class's fields. Its file record follows the
 * base record and ends with its own tag 999.
 */
using System;
using System.IO;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// Ordinary differential equation of 2nd order y'' = f(x, y, y'), y(x0) = y0, y'(x0) = yd0.
    /// </summary>
    public class RalneMex2Gew : RalneMexGew
    {
        public MCFct mcDglFct;
        public double y0, yd0;

        public RalneMex2Gew()
        {
            mcDglFct = new MCFct();
            // Order 2 makes the base class use the two states y and yd1 and the right side (y',
            // f).
            nth_order = 2;
        }

        // the copy of cp that the plot calculation computes with the method t
        public RalneMex2Gew(RalneMex2Gew cp, RalneMexMethod.MVMethodType t) : this()
        {
            // This copies everything, including the method list, so that setMethodOfCopy can then
            // find method t's pen and legend.
            cp.copyTo(this);
            setMethodOfCopy(t);
        }

        // e.g. "yd2=-y" (the overview puts "y(x):  " before it)
        public string buildDglStrForOverview() { return getDiff_N_name(2) + "=" + mcDglFct.fctStr; }

        public override MVSinglePlotType getSinglePlotType() { return MVSinglePlotType.DGL2GEW; }

        /// <summary>
        /// The override creates a RalneMex2Gew, so the copy keeps the formula and start values.
        /// </summary>
        public override MVSinglePlot getCopy()
        {
            RalneMex2Gew cp = new RalneMex2Gew();
            copyTo(cp);
            return cp;
        }

        public void copyTo(RalneMex2Gew cp)
        {
            base.copyTo(cp);
            cp.mcDglFct = mcDglFct?.getCopy();
            cp.y0 = y0;
            cp.yd0 = yd0;
        }

        internal override string getDglFctStr() { return mcDglFct.fctStr; }

        /// <summary>
        /// The order y0, yd0 must match getStateNames (y, then yd1) and the state vector of the
        /// right side.
        /// </summary>
        internal override double[] getStartValues() { return new double[] { y0, yd0 }; }

        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            // The result is the count from the base part (its add functions) plus the count from
            // this formula.
            return base.exchangeSymbolFromTo(oldSymbol, newSymbol) + mcDglFct.exchangeSymbolFromTo(oldSymbol, newSymbol);
        }

        private enum RalneMex2GewFid { FID_DGLFCT = 1, FID_Y0 = 2, FID_YD0 = 3, FID_END = 999 }

        /// <summary>
        /// The base record comes first, and readFromFile reads it in the same order.
        /// </summary>
        public override void writeToFile(BinaryWriter bw)
        {
            base.writeToFile(bw);
            bw.Write((Int32)RalneMex2GewFid.FID_DGLFCT);
            mcDglFct.writeToFile(bw);
            bw.Write((Int32)RalneMex2GewFid.FID_Y0);
            bw.Write(y0);
            bw.Write((Int32)RalneMex2GewFid.FID_YD0);
            bw.Write(yd0);
            bw.Write((Int32)RalneMex2GewFid.FID_END);
        }

        public override bool readFromFile(BinaryReader br)
        {
            // If the base record fails, the reader's position is undefined, so this stops at once.
            if (!base.readFromFile(br))
            {
                return false;
            }
            for (RalneMex2GewFid fid = (RalneMex2GewFid)br.ReadInt32(); fid != RalneMex2GewFid.FID_END; fid = (RalneMex2GewFid)br.ReadInt32())
            {
                switch (fid)
                {
                    case RalneMex2GewFid.FID_DGLFCT:
                        // The formula is read into the existing MCFct object.
                        if (!mcDglFct.readFromFile(br)) return false;
                        break;
                    case RalneMex2GewFid.FID_Y0: y0 = br.ReadDouble(); break;
                    case RalneMex2GewFid.FID_YD0: yd0 = br.ReadDouble(); break;
                    // An unknown tag returns false; fields read before it keep their new values.
                    default: return false;
                }
            }
            return true;
        }
    }
}
