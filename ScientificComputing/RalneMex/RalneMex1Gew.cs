/*
 * Holds a first-order ODE, made of one right-side function and one start value. Plot preparation
 * goes to the base class's numeric methods, except for the direction-field method, which samples
 * the slope on a grid over the coordinate system. Copies chain through the base copyTo before
 * duplicating the function and start value. Saving writes the base fields first, then tagged
 * fields closed by an end tag, and reading takes them in that same order.
 */
using System;
using System.IO;
using MCAnalysis;
using MVc2;

namespace RalneMex
{
    /// <summary>
    /// Ordinary differential equation of 1st order y' = f(x, y), y(x0) = y0. Besides the numeric
    /// methods it has a direction field: nrOfDirFieldX * nrOfDirFieldY points spread evenly over the
    /// page's coordinate system, dataPt row = (x, y, slope f(x, y)).
    /// </summary>
    public class RalneMex1Gew : RalneMexGew
    {
        public MCFct mcDglFct;
        public double y0;

        public RalneMex1Gew()
        {
            mcDglFct = new MCFct();
            nth_order = 1;
        }

        // the copy of cp that the plot calculation computes with the method t
        public RalneMex1Gew(RalneMex1Gew cp, RalneMexMethod.MVMethodType t) : this()
        {
            // This runs after this(), so the function made by the default constructor is replaced
            // by cp's copy before the method type is set.
            cp.copyTo(this);
            setMethodOfCopy(t);
        }

        public override MVSinglePlotType getSinglePlotType() { return MVSinglePlotType.DGL1GEW; }

        public override MVSinglePlot getCopy()
        {
            RalneMex1Gew cp = new RalneMex1Gew();
            copyTo(cp);
            return cp;
        }

        public void copyTo(RalneMex1Gew cp)
        {
            base.copyTo(cp);
            // If the source has no function, the copy also gets null.
            cp.mcDglFct = mcDglFct?.getCopy();
            cp.y0 = y0;
        }

        internal override string getDglFctStr() { return mcDglFct.fctStr; }

        /// <summary>
        /// There is one start value, matching nth_order = 1 set in the constructor.
        /// </summary>
        internal override double[] getStartValues() { return new double[] { y0 }; }

        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            // Adds the two counts, the one from the base fields and the one from the right-side
            // function.
            return base.exchangeSymbolFromTo(oldSymbol, newSymbol) + mcDglFct.exchangeSymbolFromTo(oldSymbol, newSymbol);
        }

        public override MVSinglePlotError prepareSinglePlot(MVCalcParams p, out string rcStr)
        {
            if (mvMethodType != RalneMexMethod.MVMethodType.DIRECTION_FIELD)
            {
                return base.prepareSinglePlot(p, out rcStr);
            }
            rcStr = string.Empty;
            try
            {
                Func<double, double[], double[]> f = createRightSide(new DglEvaluator(this, p.mcScalarList, null, true));
                MVCoordSys cs = p.cs;
                // Negative counts clamp to zero, which gives an empty array and no loop passes,
                // yet the plot is still marked drawable.
                int nx = Math.Max(0, nrOfDirFieldX), ny = Math.Max(0, nrOfDirFieldY);
                double[,] pt = new double[nx * ny, 3];
                for (int i = 0; i < nx; i++)
                {
                    for (int j = 0; j < ny; j++)
                    {
                        MCTask.throwIfCancellationRequested();
                        // Rows are grouped by x column, for example ny = 4, i = 2, j = 1 gives row
                        // 9.
                        int row = i * ny + j;
                        pt[row, 0] = fieldPosition(cs.xmin, cs.xmax, i, nx, cs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM);
                        pt[row, 1] = fieldPosition(cs.ymin, cs.ymax, j, ny, cs.yStyle == MVCoordSys.mvCSStyle.LOGARITHM);
                        // The right side takes the state as an array, so the scalar y is wrapped,
                        // and component 0 of the result is the slope.
                        pt[row, 2] = f(pt[row, 0], new double[] { pt[row, 1] })[0];
                    }
                }
                dataPt = pt;
            }
            catch (Exception exc)
            {
                rcStr = "Exception: " + exc.Message;
                // dataPt is assigned only after the whole grid is done, so a cancelled or failed
                // run leaves the earlier data in place.
                return MCTask.isOperationCanceledException(exc) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
            }
            hasDrawableData = true;
            return MVSinglePlotError.NO_ERROR;
        }

        // the middle of the i-th of n equal parts of [min, max] (on a logarithmic axis equal on the screen)
        private static double fieldPosition(double min, double max, int i, int n, bool log)
        {
            // The log branch needs min and max of the same sign. Example: n = 4, i = 0 gives q =
            // 0.125, so [0, 8] gives 1 and log on [1, 16] gives 16^0.125 ≈ 1.414.
            double q = (i + 0.5) / n;
            return log ? min * Math.Pow(max / min, q) : min + q * (max - min);
        }

        private enum RalneMex1GewFid { FID_DGLFCT = 1, FID_Y0 = 2, FID_END = 999 }

        public override void writeToFile(BinaryWriter bw)
        {
            base.writeToFile(bw);
            bw.Write((Int32)RalneMex1GewFid.FID_DGLFCT);
            mcDglFct.writeToFile(bw);
            bw.Write((Int32)RalneMex1GewFid.FID_Y0);
            bw.Write(y0);
            bw.Write((Int32)RalneMex1GewFid.FID_END);
        }

        public override bool readFromFile(BinaryReader br)
        {
            if (!base.readFromFile(br))
            {
                return false;
            }
            // Tagged fields may come in any order, but an unknown id fails the whole read, so each
            // new id needs its own case here.
            for (RalneMex1GewFid fid = (RalneMex1GewFid)br.ReadInt32(); fid != RalneMex1GewFid.FID_END; fid = (RalneMex1GewFid)br.ReadInt32())
            {
                switch (fid)
                {
                    case RalneMex1GewFid.FID_DGLFCT:
                        if (!mcDglFct.readFromFile(br)) return false;
                        break;
                    case RalneMex1GewFid.FID_Y0: y0 = br.ReadDouble(); break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
