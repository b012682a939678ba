/*
 * Holds a single equation of order n: the right side F as a function object and one start value
 * for each derivative from 0 to n-1. The solver takes the formula text and the start values, and
 * the start values must match the inherited order. Copies duplicate F and every start value. Files
 * store the base record first and then this class's tagged record, in which start values appear as
 * repeated entries whose order gives the derivative index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// Ordinary differential equation of n-th order y^(n) = F(x, y, y', ..., y^(n-1)) with the
    /// start values y0[i] = y^(i)(x0) (named y, yd1, ...).
    /// </summary>
    public class RalneMexNGew : RalneMexGew
    {
        /// <summary>
        /// Its fctStr is the formula handed to the solver by getDglFctStr.
        /// </summary>
        public MCFct mcDglFct_F;
        /// <summary>
        /// Index i holds the start value of the i-th derivative.
        /// </summary>
        public MCScalar[] y0;

        public RalneMexNGew()
        {
            mcDglFct_F = new MCFct();
            nth_order = 1;
            // One start value with initial value 0 and the base name, matching order 1.
            y0 = new MCScalar[] { new MCScalar(getDiff_N_name(0), 0.0, MCScalar.MCScalarType.INTERMEDIATE) };
        }

        // the copy of cp that the plot calculation computes with the method t
        public RalneMexNGew(RalneMexNGew cp, RalneMexMethod.MVMethodType t) : this()
        {
            // Copies everything, including the base part, before setMethodOfCopy applies the
            // method t to this copy.
            cp.copyTo(this);
            setMethodOfCopy(t);
        }

        public override MVSinglePlotType getSinglePlotType() { return MVSinglePlotType.DGLNGEW; }

        public override MVSinglePlot getCopy()
        {
            RalneMexNGew cp = new RalneMexNGew();
            copyTo(cp);
            return cp;
        }

        /// <summary>
        /// y0 becomes a new array of element copies, so editing the copy's start values cannot
        /// change the original. Null elements stay null.
        /// </summary>
        public void copyTo(RalneMexNGew cp)
        {
            base.copyTo(cp);
            cp.mcDglFct_F = mcDglFct_F?.getCopy();
            cp.y0 = null;
            if (y0 != null)
            {
                cp.y0 = new MCScalar[y0.Length];
                for (int i = 0; i < y0.Length; i++) cp.y0[i] = y0[i]?.getCopy();
            }
        }

        internal override string getDglFctStr() { return mcDglFct_F.fctStr; }

        /// <summary>
        /// For order 2, for example, exactly two start values are required, and a single one
        /// throws. The result keeps the index order: v[i] is the value of derivative i at x0.
        /// </summary>
        internal override double[] getStartValues()
        {
            if (y0 == null || y0.Length != nth_order)
            {
                throw new Exception("Die Anfangsbedingungen passen nicht zur Ordnung n=[" + nth_order.ToString() + "] der Dgl.!");
            }
            double[] v = new double[y0.Length];
            for (int i = 0; i < v.Length; i++) v[i] = y0[i].d_value;
            return v;
        }

        /// <summary>
        /// The total counts replacements made in the base and in F; start values are not searched.
        /// </summary>
        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            return base.exchangeSymbolFromTo(oldSymbol, newSymbol) + mcDglFct_F.exchangeSymbolFromTo(oldSymbol, newSymbol);
        }

        private enum RalneMexNGewFid { FID_DGLFCT = 1, FID_Y0 = 2, FID_END = 999 }

        /// <summary>
        /// The base record must come first to mirror readFromFile. Each start value gets its own
        /// FID_Y0 tag, which keeps their order, and y0 must be non-null here.
        /// </summary>
        public override void writeToFile(BinaryWriter bw)
        {
            base.writeToFile(bw);
            bw.Write((Int32)RalneMexNGewFid.FID_DGLFCT);
            mcDglFct_F.writeToFile(bw);
            foreach (MCScalar s in y0)
            {
                bw.Write((Int32)RalneMexNGewFid.FID_Y0);
                s.writeToFile(bw);
            }
            bw.Write((Int32)RalneMexNGewFid.FID_END);
        }

        /// <summary>
        /// The base record is read first, exactly as writeToFile wrote it.
        /// </summary>
        public override bool readFromFile(BinaryReader br)
        {
            if (!base.readFromFile(br))
            {
                return false;
            }
            List<MCScalar> l = new List<MCScalar>();
            for (RalneMexNGewFid fid = (RalneMexNGewFid)br.ReadInt32(); fid != RalneMexNGewFid.FID_END; fid = (RalneMexNGewFid)br.ReadInt32())
            {
                switch (fid)
                {
                    case RalneMexNGewFid.FID_DGLFCT:
                        if (!mcDglFct_F.readFromFile(br)) return false;
                        break;
                    case RalneMexNGewFid.FID_Y0:
                        MCScalar s = new MCScalar();
                        if (!s.readFromFile(br)) return false;
                        l.Add(s);
                        break;
                    default: return false;
                }
            }
            // y0 is replaced entirely, so a record without FID_Y0 entries yields an empty array,
            // which getStartValues rejects unless nth_order is 0.
            y0 = l.ToArray();
            return true;
        }
    }
}
