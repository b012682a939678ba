/*
 * Samples a pair of formulas x(t), y(t) over a parameter range and stores the points for drawing.
 * prepareSinglePlot checks the range and the step count, builds its own list of constants with the
 * parameter placed first, then evaluates both formulas at each step into dataPt. copyTo,
 * writeToFile and readFromFile each handle the base class first and then the fields declared here.
 * The file record is a run of tags closed by FID_END, so the fields may come in any order, and a
 * field with no tag keeps its constructor value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// Parameter function (x(t), y(t)): t runs over [tmin, tmax] in 'steps' intervals, linear or
    /// logarithmic, which gives steps + 1 points.
    /// </summary>
    public class MVParameterFct : MVSinglePlot
    {
        /// <summary>
        /// Stored as int in files: the values must not change.
        /// </summary>
        public enum MVtStyle { LINEAR = 0, LOGARITHM = 1 }

        /// <summary>
        /// Only this name counts for isVariableInPlot; names used inside the two formulas do not.
        /// </summary>
        public string variable_t;
        public MCFct mcFctXt, mcFctYt;
        /// <summary>
        /// The constructor leaves tmin, tmax and steps at 0, so a new plot has an empty range until
        /// they are set or read.
        /// </summary>
        public double tmin, tmax;
        public int steps;
        public MVtStyle tStyle;

        public MVParameterFct() : this(string.Empty) { }

        public MVParameterFct(string n) : base(n)
        {
            variable_t = "t";
            mcFctXt = new MCFct();
            mcFctYt = new MCFct();
            tStyle = MVtStyle.LINEAR;
        }

        public override MVSinglePlot getCopy()
        {
            MVParameterFct cp = new MVParameterFct();
            copyTo(cp);
            return cp;
        }

        public void copyTo(MVParameterFct cp)
        {
            base.copyTo(cp);
            cp.variable_t = variable_t;
            cp.mcFctXt = mcFctXt.getCopy();
            cp.mcFctYt = mcFctYt.getCopy();
            cp.tmin = tmin;
            cp.tmax = tmax;
            cp.steps = steps;
            cp.tStyle = tStyle;
        }

        public override MVSinglePlotType getSinglePlotType() { return MVSinglePlotType.PARAMFCT; }

        public override bool isVariableInPlot(string k) { return string.Compare(variable_t, k) == 0; }

        /// <summary>
        /// Returns the sum of the hits in both formulas; MVModel.isUnusedConstant passes the same
        /// name as old and new, so any result above 0 means the constant is in use.
        /// </summary>
        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            return mcFctXt.exchangeSymbolFromTo(oldSymbol, newSymbol) + mcFctYt.exchangeSymbolFromTo(oldSymbol, newSymbol);
        }

        /// <summary>
        /// dataPt[i, 0] = x(t), dataPt[i, 1] = y(t), dataPt[i, 2] = t; a non-real value is stored as
        /// NaN.
        /// </summary>
        public override MVSinglePlotError prepareSinglePlot(MVCalcParams mvCalcParams, out string rcStr)
        {
            rcStr = string.Empty;
            try
            {
                bool useLogScale = tStyle == MVtStyle.LOGARITHM;
                // The log check runs before the step check, so a bad range is reported even when
                // steps is also too large.
                if (useLogScale && (tmin <= 0.0 || tmax <= 0.0))
                {
                    rcStr = "Der Parameter [" + variable_t + "] ist logarithmisch gestuft, der Bereich [" + MVExpression.getValueString(tmin) + ", " +
                            MVExpression.getValueString(tmax) + "] enthält aber Werte kleiner oder gleich Null!";
                    return MVSinglePlotError.LOG_SCALE_BUT_NEGATIVE_DATA;
                }
                if (steps > Const_MaxSteps)
                {
                    rcStr = "Es sind [" + steps.ToString() + "] Berechnungsschritte vorgesehen und ist damit mehr als die maximale Anzahl von [" + Const_MaxSteps.ToString() + "] Schritten!";
                    return MVSinglePlotError.TOO_MANY_STEPS_ERROR;
                }

                // evaluated on copies, with t as a real intermediate in front of the constants
                List<MCScalar> copiedList = new List<MCScalar>();
                foreach (MCScalar s in mvCalcParams.mcScalarList)
                {
                    copiedList.Add(s.getCopy());
                }
                MCScalar t = new MCScalar(variable_t, 0.0, MCScalar.MCScalarType.INTERMEDIATE);
                // A constant with the parameter's name is removed, so inside the formulas that
                // name always means the parameter.
                copiedList.RemoveAll(x => string.Compare(x.name, variable_t) == 0);
                copiedList.Insert(0, t);
                MCExpressionEval mcExpressionEval = new MCExpressionEval(copiedList);
                string xStr = MCExpression.prepareForProcessing(mcFctXt.fctStr);
                string yStr = MCExpression.prepareForProcessing(mcFctYt.fctStr);

                // Linear: tmin 0, tmax 1, steps 4 gives a width of 0.25 and t = 0, 0.25, 0.5,
                // 0.75, 1. Logarithmic: tmin 1, tmax 100, steps 2 gives a width of log10(100) / 2
                // = 1 and t = 1, 10, 100.
                double stepWidth = useLogScale ? Math.Log10(tmax / tmin) / steps : (tmax - tmin) / steps;
                // The array has steps + 1 rows because both ends of the range are sampled; a
                // negative steps makes this allocation throw, and the catch then reports
                // EXCEPTION.
                dataPt = new double[steps + 1, 3];
                for (int i = 0; i <= steps; i++)
                {
                    // t.d_value is set before both formulas are evaluated, so x and y in one row
                    // belong to the same parameter value.
                    t.d_value = useLogScale ? tmin * Math.Pow(10d, i * stepWidth) : tmin + i * stepWidth;
                    dataPt[i, 2] = t.d_value;
                    MCSymTab rx = mcExpressionEval.eval(xStr, 0);
                    MCSymTab ry = mcExpressionEval.eval(yStr, 0);
                    // A result that is not a real scalar still takes its row, as NaN, so the row
                    // index keeps matching the step.
                    dataPt[i, 0] = rx.isRealScalar() ? rx.mcScalar.d_value : double.NaN;
                    dataPt[i, 1] = ry.isRealScalar() ? ry.mcScalar.d_value : double.NaN;
                }
            }
            catch (Exception exc)
            {
                rcStr = "Exception: " + exc.Message;
                // A cancelled task is reported as CANCELLED_BY_USER, not as a failure; in both
                // cases hasDrawableData is left as it was, and dataPt may hold a partly filled
                // array.
                return MCTask.isOperationCanceledException(exc) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
            }
            hasDrawableData = true;
            return MVSinglePlotError.NO_ERROR;
        }

        private enum MVParameterFctFid { FID_VARIABLE_T = 1, FID_MCFCT_XT = 2, FID_MCFCT_YT = 3, FID_TMIN = 4, FID_TMAX = 5, FID_STEPS = 6, FID_TSTYLE = 7, FID_END = 999 }

        public override void writeToFile(BinaryWriter binWriter)
        {
            // The base record is written first because readFromFile reads it first, before the
            // tags of this class.
            base.writeToFile(binWriter);
            binWriter.Write((int)MVParameterFctFid.FID_VARIABLE_T);
            binWriter.Write(variable_t);
            binWriter.Write((int)MVParameterFctFid.FID_MCFCT_XT);
            mcFctXt.writeToFile(binWriter);
            binWriter.Write((int)MVParameterFctFid.FID_MCFCT_YT);
            mcFctYt.writeToFile(binWriter);
            binWriter.Write((int)MVParameterFctFid.FID_TMIN);
            binWriter.Write(tmin);
            binWriter.Write((int)MVParameterFctFid.FID_TMAX);
            binWriter.Write(tmax);
            binWriter.Write((int)MVParameterFctFid.FID_STEPS);
            binWriter.Write(steps);
            binWriter.Write((int)MVParameterFctFid.FID_TSTYLE);
            binWriter.Write((int)tStyle);
            binWriter.Write((int)MVParameterFctFid.FID_END);
        }

        public override bool readFromFile(BinaryReader binReader)
        {
            if (!base.readFromFile(binReader))
            {
                return false;
            }
            // Any tag this loop does not know ends the read with false, so a record that carries
            // further tags is rejected as a whole.
            for (MVParameterFctFid fid = (MVParameterFctFid)binReader.ReadInt32(); fid != MVParameterFctFid.FID_END; fid = (MVParameterFctFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVParameterFctFid.FID_VARIABLE_T: variable_t = binReader.ReadString(); break;
                    case MVParameterFctFid.FID_MCFCT_XT: if (!mcFctXt.readFromFile(binReader)) { return false; } break;
                    case MVParameterFctFid.FID_MCFCT_YT: if (!mcFctYt.readFromFile(binReader)) { return false; } break;
                    case MVParameterFctFid.FID_TMIN: tmin = binReader.ReadDouble(); break;
                    case MVParameterFctFid.FID_TMAX: tmax = binReader.ReadDouble(); break;
                    case MVParameterFctFid.FID_STEPS: steps = binReader.ReadInt32(); break;
                    case MVParameterFctFid.FID_TSTYLE: tStyle = (MVtStyle)binReader.ReadInt32(); break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
