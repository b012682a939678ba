/*
 * Defines a function plot: an expression, the name of its free variable, an x range and a step
 * count. Copies are deep for the expression, and the object is saved and loaded as a tagged binary
 * record that follows the base class data. prepareSinglePlot checks the settings against the
 * coordinate system. It then evaluates the expression on a private copy of the scalar list, at
 * steps+1 x positions that are spaced evenly on a linear or a logarithmic scale, and stores the
 * points in dataPt.
 */
namespace MVs2 {
	using System;
	using System.IO;
	using System.Collections.Generic;

	using MCAnalysis;
	using RalneMex;

	public class MVFctDefinition : MVSinglePlot {
		public MCFct mcFct;
		public string variable;
		public double xmin;
		public double xmax;
		public int steps;

		public MVFctDefinition() : this(string.Empty) {

		}

		public MVFctDefinition(string n) : base (n) {
			mcFct = new MCFct();
		}

		/// <summary>
		/// Goes through the base default constructor, so copyTo must overwrite both the base fields
		/// and this class's own fields.
		/// </summary>
		public MVFctDefinition(MVFctDefinition cp) {
			cp.copyTo(this);
		}

		public override MVSinglePlot getCopy() {
			MVFctDefinition newInstance = new MVFctDefinition();
			this.copyTo(newInstance);
			return newInstance;
		}

		public void copyTo(MVFctDefinition cp) {
			base.copyTo(cp);

			// Takes the expression through getCopy rather than sharing the reference, and a null
			// expression stays null.
			cp.mcFct = (mcFct == null) ? null : mcFct.getCopy();
			cp.variable = variable;
			cp.xmin = xmin;
			cp.xmax = xmax;
			cp.steps = steps;
		}

		/// <summary>
		/// The record order is base data, then each field after its tag, then FID_END, which tells
		/// readFromFile to stop; mcFct must not be null here.
		/// </summary>
		public override void writeToFile(BinaryWriter binWriter) {
			base.writeToFile(binWriter);
			binWriter.Write((Int32)MVFctDefFid.FID_MCFCT);
			mcFct.writeToFile(binWriter);
			binWriter.Write((Int32)MVFctDefFid.FID_VARIABLE);
			binWriter.Write(variable);
			binWriter.Write((Int32)MVFctDefFid.FID_XMIN);
			binWriter.Write(xmin);
			binWriter.Write((Int32)MVFctDefFid.FID_XMAX);
			binWriter.Write(xmax);
			binWriter.Write((Int32)MVFctDefFid.FID_STEPS);
			binWriter.Write(steps);
			binWriter.Write((Int32)MVFctDefFid.FID_END);
		}

		public override bool readFromFile(BinaryReader binReader) {
			bool rc = true;

			if (!base.readFromFile(binReader)) {
				return false;
			}
			// Reads one tag after another until FID_END or a failed nested read, so the order of
			// the tags does not matter. A field whose tag is missing keeps its current value, and
			// an unknown tag returns false at once.
			for (MVFctDefFid fid = (MVFctDefFid)binReader.ReadInt32(); fid != MVFctDefFid.FID_END && rc; fid = (MVFctDefFid)binReader.ReadInt32()) {
				switch (fid) {
					case MVFctDefFid.FID_END: {
						break;
					}
					case MVFctDefFid.FID_MCFCT: {
						rc = mcFct.readFromFile(binReader);
						break;
					}
					case MVFctDefFid.FID_VARIABLE: {
						variable = binReader.ReadString();
						break;
					}
					case MVFctDefFid.FID_XMIN: {
						xmin = binReader.ReadDouble();
						break;
					}
					case MVFctDefFid.FID_XMAX: {
						xmax = binReader.ReadDouble();
						break;
					}

					case MVFctDefFid.FID_STEPS: {
						steps = binReader.ReadInt32();
						break;
					}

					default: {
						return false;
					}
				}
			}
			return rc;
		}

		public override MVSinglePlotType getSinglePlotType() {
			return MVSinglePlotType.FUNCTION;
		}

		public override bool isVariableInPlot(string k) {
			if (base.isVariableInPlot(k)) {
				return true;
			}
			// A match on this plot's own variable name counts on top of whatever the base class
			// matches.
			if (string.Compare(variable, k) == 0) {
				return true;
			}
			return false;
		}

		public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol) {
			int cnt = 0;
			cnt += base.exchangeSymbolFromTo(oldSymbol, newSymbol);
			if (mcFct != null) {
				cnt += mcFct.exchangeSymbolFromTo(oldSymbol, newSymbol);
			}
			return cnt;
		}

		public override MVSinglePlotError prepareSinglePlot(MVCalcParams mvCalcParams, out string rc_str) {
			MVSinglePlotError rc = MVSinglePlotError.NO_ERROR;

			rc_str = string.Empty;
			try {
				MVCoordSys cs = mvCalcParams.cs;

				// A log scale needs xmin above zero, because the step width divides by xmin and
				// every x is xmin multiplied by a power of ten.
				if (cs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM && xmin <= 0.0f) {
					rc_str = "Das Koordinatensystem ist mit logarithmischer Skala definiert, der Wert [xmin=" + MVExpression.getValueString(xmin) + "] ist aber kleiner oder gleich Null!";
					return MVSinglePlotError.LOG_SCALE_BUT_NEGATIVE_DATA;
				}
				if (steps > Const_MaxSteps) {
					rc_str = "Es sind [" + steps.ToString() + "] Berechnungsschritte vorgesehen und ist damit mehr als die maximale Anzahl von [" + Const_MaxSteps.ToString() + "] Schritten!";
					return MVSinglePlotError.TOO_MANY_STEPS_ERROR;
				}
				// Overwrites the stored expression string with its prepared form, so the
				// definition itself is changed.
				mcFct.fctStr = MCExpression.prepareForProcessing(mcFct.fctStr);

				// Works on copies so that setting sc.d_value at each step leaves the caller's
				// scalar list untouched.
				List<MCScalar> copiedList = new List<MCScalar>();
				MCScalar sc;

				foreach (MCScalar s in mvCalcParams.mcScalarList) {
					copiedList.Add(s.getCopy());
				}
				// Reuses an existing scalar that has the variable's name; otherwise a new real
				// intermediate scalar is inserted at the front.
				sc = copiedList.Find(x => string.Compare(x.name, variable) == 0);
				if (sc == null) {
					sc = new MCScalar(variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
					copiedList.Insert(0, sc);
				}
				// Overwrites a non-real variable in place with a real zero, so the later d_value
				// assignments take effect.
				if (!sc.isReal()) {
					(new MCScalar(variable, 0.0, MCScalar.MCScalarType.INTERMEDIATE)).copyTo(sc);
				}
				MCExpressionEval mcExpressionEval = new MCExpressionEval(copiedList);

				bool useLogScale = (cs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM);
				// Linear example: xmin=0, xmax=10, steps=5 gives a width of 2 and x=0,2,4,6,8,10.
				// Log example: xmin=1, xmax=1000, steps=3 gives a width of 1 decade and
				// x=1,10,100,1000.
				double stepWidth = useLogScale ? Math.Log10(xmax / xmin) / steps : (xmax - xmin) / steps;

				// Holds one row per point, with x in column 0 and y in column 1; a result that is
				// not a real scalar is stored as NaN.
				dataPt = new double[steps + 1, 2];
				for (int i = 0; i <= steps; i++) {
					dataPt[i, 0] = useLogScale ? xmin * Math.Pow(10d, i * stepWidth) : xmin + i * stepWidth;
					sc.d_value = dataPt[i, 0];
					MCSymTab rv = mcExpressionEval.eval(mcFct.fctStr, 0);
					if (rv.isRealScalar() == false) {
						dataPt[i, 1] = Double.NaN;
					} else {
						dataPt[i,1] = rv.mcScalar.d_value;
					}
				}
			} catch (Exception exc) {
				// A cancellation maps to CANCELLED_ERROR. Points computed before the exception
				// stay in dataPt, while hasDrawableData is left as it was.
				rc_str = "Exception: " + exc.Message;
				return (MCTask.isOperationCanceledException(exc) ? MVSinglePlotError.CANCELLED_ERROR : MVSinglePlotError.GENERAL_ERROR);
			}
			// Is set only after every point has been computed.
			hasDrawableData = true;
			return rc;
		}

		/// <summary>
		/// These numbers are written into saved files, so changing them breaks the reading of
		/// existing files.
		/// </summary>
		private enum MVFctDefFid {
			FID_MCFCT			= 1,
			FID_VARIABLE		= 2,
			FID_XMIN			= 3,
			FID_XMAX			= 4,
			FID_STEPS			= 5,

			FID_END				= 999
		}
	}
}
