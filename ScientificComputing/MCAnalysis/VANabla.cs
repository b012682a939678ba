/*
 * Computes the gradient, divergence, rotation and Laplacian of scalar and vector fields given in a
 * coordinate system. Each method asks the field's coordinate system for the operator's expression
 * strings and then takes one of two paths. If a simplifier is passed, the strings are simplified
 * symbolically, checked for plausibility and evaluated; otherwise they are evaluated numerically.
 * Vector results are written component by component into the v_uvw column and then transferred to
 * the Cartesian v_kart column. Every method saves the shared main option
 * numericDiff_applyNumericIn_eval before its try block and restores it in finally; the numeric
 * path sets it to NUMERIC_IN_EVAL in between.
 */
using System;
using System.Windows;

namespace MCAnalysis
{

	public static class VANabla
	{
		/// <summary>
		/// Names the five operators this class provides, with 0 reserved for an undefined choice.
		/// </summary>
		public enum VANabla_Type
		{
			UNDEF = 0,			// undefiniert
			GRAD_OM = 1,		// Gradient eines Skalarfelds
			DIV_F = 2,			// Divergenz eines Vektorfelds
			ROT_F = 3,			// Rotation eines Vektorfelds
			LAP_OM = 4,			// Laplace-Operator angewendet auf Skalarfeld
			LAP_F = 5			// Laplace-Operator angewendet auf Vektorfeld
		}

		/// <summary>
		/// Error codes: negative values for cancellation, exception and the undefined state, zero
		/// for success, and positive values for specific errors.
		/// </summary>
		public enum VANablaError
		{
			CANCELLED_BY_USER = -3,
			EXCEPTION = -2,
			UNDEF = -1,
			NO_ERROR = 0,
			ERROR_UNDEFINED_METHOD = 1
		}

		//
		// Funktion bestimmt den Gradienten des übergebenen VA-Elements.
		// Numerisch oder symbolisch wird evtl. übergebenen "mcExpressionEval" bzw. "mcExpressionSimplify" unterschieden.
		//
		public static VAVectorField grad
		(	VAScalarField vaOm,
			MCExpressionSimplify mcExpressionSimplify, MCExpressionEval mcExpressionEval
		)
		{
			// 1. Plausibilität und Vorbereitung
			if (vaOm?.vaCoordSys == null)
				throw new Exception
				(	"Es soll der Gradient eines undefinierten Skalarfelds oder eines Skalarfelds " +
					"in einem undefinierten Koordinatensystem berechnet werden!"
				);

			// The evaluator is required on both paths: the symbolic path still uses it to evaluate
			// its simplified results, while the simplifier's presence alone selects the symbolic
			// path.
			if (mcExpressionEval == null)
				throw new Exception
				(	"Undefinierter Aufruf der Gradientenberechnung! Es ist unklar, wie der Gradient berechnet werden " +
					"soll - symbolisch oder nicht symbolisch."
				);

			// 2. Alle Variablen initialisieren
			MCOptions
				mainOptions = MCOptions.getMainOptionElement();

			// The result shares the input field's coordinate system, so its components are named
			// after the same coordinates u[0..2].
			VAVectorField
				vaGradOm = new VAVectorField(string.Empty, vaOm.vaCoordSys);

			// Holds the result of each simplify or eval call in turn; the null-conditional checks
			// below treat a null result like a wrong result type.
			MCSymTab? 
				symTab;

			// 4. Hauptberechnung (mit Fehlerabfang)
			MCOptions.MCNumericDecision
				numericDiff_applyNumericIn_eval = mainOptions.numericDiff_applyNumericIn_eval;

			// The finally block must run even when a component check throws, otherwise the global
			// numeric option would stay switched for later calculations.
			try
			{
				// The scalar is passed as its high-precision string, and getGrad returns one
				// expression per coordinate; the loops below read exactly indices 0 to 2.
				string[]
					grad = vaOm.vaCoordSys.getGrad(vaOm.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH));

				if (mcExpressionSimplify != null)
				{
					for (int i = 0; i < 3; i++)
					{
						symTab = mcExpressionSimplify.simplify(grad[i]);
						// symTab?.isScalar() yields null for a missing result, and null != true
						// holds, so a null result also throws.
						if (symTab?.isScalar() != true)
							throw new Exception
							(	"Fehler beim symbolischen Berechnungsergebnis des Gradienten in der " + (i + 1) + ". Komponente (" +
								vaOm.vaCoordSys.u[i] + "): kein Skalar!"
							);

						// The component is named after its coordinate, for example "grad_r" for a
						// coordinate r, and keeps the simplified string as its value.
						vaGradOm.v_uvw.m[i, 0] = new MCScalar("grad_" + vaOm.vaCoordSys.u[i], symTab.simplified_Str);
					}

					// The plausibility check runs once over the whole column, so it only starts
					// after all three components are filled.
					new MCExpressionPlausibility
					(	mcExpressionSimplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL
					).checkPlausibility(vaGradOm.v_uvw);

					// The uvw column is evaluated before the transfer; the Cartesian column is
					// then built from it and evaluated separately.
					MCMatSymbolic.evalMat(mcExpressionEval, vaGradOm.v_uvw);
						
					vaGradOm.transfer_vUVW_To_vKart(mcExpressionSimplify);
					MCMatSymbolic.evalMat(mcExpressionEval, vaGradOm.v_kart);

					return vaGradOm;
				}

				// wir arbeiten auch in vaDiv.grad nicht mit MCOptions.MCOptions.MCCalculationType.EVAL_EXPRESSION_SIMPLIFY

				mainOptions.numericDiff_applyNumericIn_eval = MCOptions.MCNumericDecision.NUMERIC_IN_EVAL;
				// The numeric path requires a real scalar, a stricter check than the symbolic
				// path's isScalar.
				for (int i = 0; i < 3; i++)
				{
					symTab = mcExpressionEval.eval(grad[i]);
					if (symTab?.isRealScalar() != true)
						throw new Exception
						(	"Fehler beim numerischen Berechnungsergebnis des Gradienten in der " + (i + 1) + ". Komponente (" +
							vaOm.vaCoordSys.u[i] + "): kein reeller Skalar!"
						);

					// Only the numeric value is stored, marked as INTERMEDIATE, so these
					// components carry no symbolic string.
					vaGradOm.v_uvw.m[i, 0] =
						new MCScalar
						(	"grad_" + vaOm.vaCoordSys.u[i],
							symTab.mcScalar.d_value, MCScalar.MCScalarType.INTERMEDIATE
						);
				}

				// The transfer needs a simplifier even on the numeric path, so one is built around
				// the given evaluator.
				vaGradOm.transfer_vUVW_To_vKart(new MCExpressionSimplify(mcExpressionEval));
				MCMatSymbolic.evalMat(mcExpressionEval, vaGradOm.v_kart);

				return vaGradOm;
			}
			finally
			{
				// Restores the value saved before the try, whichever path ran or threw.
				mainOptions.numericDiff_applyNumericIn_eval = numericDiff_applyNumericIn_eval;
			}
		}

		//
		// Funktion bestimmt die Divergenz des übergebenen VA-Elements.
		// Numerisch oder symbolisch wird evtl. übergebenen "mcExpressionEval" bzw. "mcExpressionSimplify" unterschieden.
		//
		public static VAScalarField div
		(	VAVectorField vaF,
			MCExpressionSimplify mcExpressionSimplify, MCExpressionEval mcExpressionEval
		)
		{
			// 1. Plausibilität und Vorbereitung
			if (vaF?.vaCoordSys == null)
				throw new Exception
				(	"Es soll die Divergenz eines undefinierten Vektorfelds oder eines Vektorfelds " +
					"in einem undefinierten Koordinatensystem berechnet werden!"
				);

			if (mcExpressionEval == null)
				throw new Exception
				(	"Undefinierter Aufruf der Divergenzberechnung! Es ist unklar, wie die Divergenz berechnet werden " +
					"soll - symbolisch oder nicht symbolisch."
				);

			// 2. Alle Variablen initialisieren
			MCOptions
				mainOptions = MCOptions.getMainOptionElement();

			// The result starts with an empty scalar that the chosen path fills in.
			VAScalarField
				vaDivF = new VAScalarField(string.Empty, new MCScalar(), vaF.vaCoordSys);

			MCSymTab? 
				symTab;

			// 4. Hauptberechnung (mit Fehlerabfang)
			MCOptions.MCNumericDecision
				numericDiff_applyNumericIn_eval = mainOptions.numericDiff_applyNumericIn_eval;

			try
			{
				// The divergence expression is built from the vector's coordinate-system
				// components, not from its Cartesian ones.
				string
					div = vaF.vaCoordSys.getDiv(vaF.v_uvw);

				if (mcExpressionSimplify != null)
				{
					symTab = mcExpressionSimplify.simplify(div);
					if (symTab?.isScalar() != true)
						throw new Exception
						(	"Fehler beim symbolischen Berechnungsergebnis der Divergenz: kein Skalar!"
						);

					// The string returned by the plausibility check, not the raw simplified
					// string, becomes the result's string value.
					vaDivF.mcScalar.str_value =
						new MCExpressionPlausibility
						(	mcExpressionSimplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).
							checkPlausibility(symTab.simplified_Str
						);

					// That checked string is then evaluated, and the evaluator's scalar is passed
					// to getNumericValueFrom; this result is not tested for being a real scalar.
					symTab = mcExpressionEval.eval(vaDivF.mcScalar.str_value);

					vaDivF.mcScalar.getNumericValueFrom(symTab.mcScalar);

					return vaDivF;
				}

				// wir arbeiten auch in vaDiv.div nicht mit MCOptions.MCOptions.MCCalculationType.EVAL_EXPRESSION_SIMPLIFY
				
				mainOptions.numericDiff_applyNumericIn_eval = MCOptions.MCNumericDecision.NUMERIC_IN_EVAL;
				symTab = mcExpressionEval.eval(div);
				if (symTab?.isRealScalar() != true)
					throw new Exception
					(	"Fehler beim numerischen Berechnungsergebnis der Divergenz: kein reeller Skalar!"
					);

				// Only d_value is set here, so the result's string value stays as the empty scalar
				// was built.
				vaDivF.mcScalar.d_value = symTab.mcScalar.d_value;

				return vaDivF;
			}
			finally
			{
				mainOptions.numericDiff_applyNumericIn_eval = numericDiff_applyNumericIn_eval;
			}
		}

		//
		// Funktion bestimmt die Rotation des übergebenen VA-Elements.
		// Numerisch oder symbolisch wird evtl. übergebenen wird evtl. "mcExpressionEval" bzw. "mcExpressionSimplify" unterschieden.
		//
		public static VAVectorField rot
		(	VAVectorField vaF,
			MCExpressionSimplify mcExpressionSimplify, MCExpressionEval mcExpressionEval
		)
		{
			// 1. Plausibilität und Vorbereitung
			if (vaF?.vaCoordSys == null)
				throw new Exception
				(	"Es soll die Rotation eines undefinierten Vektorfelds oder eines Vektorfelds "+
					"in einem undefinierten Koordinatensystem berechnet werden!"
				);

			if (mcExpressionEval == null)
				throw new Exception
				(	"Undefinierter Aufruf der Rotationsberechnung! Es ist unklar, wie die Rotation berechnet werden " +
					"soll - symbolisch oder nicht symbolisch."
				);

			// 2. Alle Variablen initialisieren
			MCOptions
				mainOptions = MCOptions.getMainOptionElement();

			VAVectorField
				vaRotF = new VAVectorField(string.Empty, vaF.vaCoordSys);

			MCSymTab? 
				symTab;

			// 4. Hauptberechnung (mit Fehlerabfang)
			MCOptions.MCNumericDecision
				numericDiff_applyNumericIn_eval = mainOptions.numericDiff_applyNumericIn_eval;

			try
			{
				string[]
					rot = vaF.vaCoordSys.getRot(vaF.v_uvw);

				if (mcExpressionSimplify != null)
				{
					for (int i = 0; i < 3; i++)
					{
						symTab = mcExpressionSimplify.simplify(rot[i]);
						if (symTab?.isScalar() != true)
							throw new Exception
							(	"Fehler beim symbolischen Berechnungsergebnis der Rotation in der " + (i + 1) + ". Komponente (" +
								vaF.vaCoordSys.u[i] + "): kein Skalar!"
							);

						// Components are named "rot_" plus the coordinate name.
						vaRotF.v_uvw.m[i, 0] = new MCScalar("rot_" + vaF.vaCoordSys.u[i], symTab.simplified_Str);
					}

					new MCExpressionPlausibility
					(	mcExpressionSimplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL
					).checkPlausibility(vaRotF.v_uvw);

					// The same order as in grad applies: plausibility check, evaluation of v_uvw,
					// transfer, then evaluation of v_kart.
					MCMatSymbolic.evalMat(mcExpressionEval, vaRotF.v_uvw);
					
					vaRotF.transfer_vUVW_To_vKart(mcExpressionSimplify);
					MCMatSymbolic.evalMat(mcExpressionEval, vaRotF.v_kart);

					return vaRotF;
				}

				// wir arbeiten auch in vaDiv.rot nicht mit MCOptions.MCOptions.MCCalculationType.EVAL_EXPRESSION_SIMPLIFY
				
				mainOptions.numericDiff_applyNumericIn_eval = MCOptions.MCNumericDecision.NUMERIC_IN_EVAL;
				for (int i = 0; i < 3; i++)
				{
					symTab = mcExpressionEval.eval(rot[i]);
					// A component that is complex or missing stops the whole calculation; the
					// components written before it are discarded with the result.
					if (symTab?.isRealScalar() != true)
						throw new Exception
						(	"Fehler beim numerischen Berechnungsergebnis der Rotation in der " + (i + 1) + ". Komponente (" +
							vaF.vaCoordSys.u[i] + "): kein reeller Skalar!"
						);

					vaRotF.v_uvw.m[i, 0] =
						new MCScalar
						(	"rot_" + vaF.vaCoordSys.u[i],
							symTab.mcScalar.d_value, MCScalar.MCScalarType.INTERMEDIATE
						);
				}

				// A simplifier wrapping the evaluator is created for the Cartesian transfer, as in
				// grad.
				vaRotF.transfer_vUVW_To_vKart(new MCExpressionSimplify(mcExpressionEval));
				MCMatSymbolic.evalMat(mcExpressionEval, vaRotF.v_kart);

				return vaRotF;
			}
			finally
			{
				mainOptions.numericDiff_applyNumericIn_eval = numericDiff_applyNumericIn_eval;
			}
		}

		//
		// Funktion ermittelt den Operator namens "Laplace" angewandt auf ein Skalarfeld; 
		// numerisch oder symbolisch wird evtl. übergebenen "mcExpressionEval" bzw. "mcExpressionSimplify" unterschieden.
		//
		public static VAScalarField laplace
		(	VAScalarField vaOm,
			MCExpressionSimplify mcExpressionSimplify, MCExpressionEval mcExpressionEval
		)
		{
			// 1. Plausibilität und Vorbereitung
			if (vaOm?.vaCoordSys == null)
				throw new Exception
				(	"Es soll der Laplace-Operator auf ein undefiniertes Skalarfeld oder auf ein Skalarfeld "+
					"in einem undefinierten Koordinatensystem angewendet werden!"
				);

			if (mcExpressionEval == null)
				throw new Exception
				(	"Undefinierter Aufruf der Laplaceberechnung! Es ist unklar, wie der Laplace-Operator berechnet werden " +
					"soll - symbolisch oder nicht symbolisch."
				);

			// 2. Alle Variablen initialisieren
			MCOptions
				mainOptions = MCOptions.getMainOptionElement();

			// Like div, this overload returns a scalar field whose value is filled in by one of
			// the two paths.
			VAScalarField
				vaLapOm = new VAScalarField(string.Empty, new MCScalar(), vaOm.vaCoordSys);

			MCSymTab? 
				symTab;

			// 4. Hauptberechnung (mit Fehlerabfang)
			MCOptions.MCNumericDecision
				numericDiff_applyNumericIn_eval = mainOptions.numericDiff_applyNumericIn_eval;

			try
			{
				// The Laplacian is requested as a single expression built from the scalar's
				// high-precision string.
				string
					laplace = vaOm.vaCoordSys.getLaplace(vaOm.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH));

				if (mcExpressionSimplify != null)
				{
					symTab = mcExpressionSimplify.simplify(laplace);
					if (symTab?.isScalar() != true)
						throw new Exception
						(	"Fehler beim symbolischen Berechnungsergebnis des Laplace-Operators: kein Skalar!"
						);
						
					// The plausibility-checked string is stored and then evaluated, so the result
					// holds both the string and the value taken from the evaluator.
					vaLapOm.mcScalar.str_value =
						new MCExpressionPlausibility
						(	mcExpressionSimplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).
							checkPlausibility(symTab.simplified_Str
						);

					symTab = mcExpressionEval.eval(vaLapOm.mcScalar.str_value);
					vaLapOm.mcScalar.getNumericValueFrom(symTab.mcScalar);

					return vaLapOm;
				}

				// wir arbeiten auch in vaLaplace_VAScalarField nicht mit MCOptions.MCOptions.MCCalculationType.EVAL_EXPRESSION_SIMPLIFY
				
				mainOptions.numericDiff_applyNumericIn_eval = MCOptions.MCNumericDecision.NUMERIC_IN_EVAL;
				// Only a real scalar is accepted on the numeric path; the value is copied into
				// d_value.
				symTab = mcExpressionEval.eval(laplace);
				if (symTab?.isRealScalar() != true)
					throw new Exception
					(	"Fehler beim numerischen Berechnungsergebnis des Laplace-Operators: kein reeller Skalar!"
					);

				vaLapOm.mcScalar.d_value = symTab.mcScalar.d_value;

				return vaLapOm;
			}
			finally
			{
				mainOptions.numericDiff_applyNumericIn_eval = numericDiff_applyNumericIn_eval;
			}
		}

		//
		// Funktion ermittelt den Operator namens "Laplace" angewandt auf ein Vektorfeld; 
		// numerisch oder symbolisch wird evtl. übergebenen "mcExpressionEval" bzw. "mcExpressionSimplify" unterschieden.
		//
		public static VAVectorField laplace
		(	VAVectorField vaF,
			MCExpressionSimplify mcExpressionSimplify, MCExpressionEval mcExpressionEval
		)
		{
			// 1. Plausibilität und Vorbereitung
			if (vaF?.vaCoordSys == null)
				throw new Exception
				(	"Es soll der Laplace-Operator auf ein undefiniertes Vektorfeld oder auf ein Vektorfeld "+
					"in einem undefinierten Koordinatensystem angewendet werden!"
				);

			if (mcExpressionEval == null)
				throw new Exception
				(	"Undefinierter Aufruf der Laplaceberechnung! Es ist unklar, wie der Laplace-Operator berechnet werden "+
					"soll - symbolisch oder nicht symbolisch."
				);

			// 2. Alle Variablen initialisieren
			MCOptions
				mainOptions = MCOptions.getMainOptionElement();

			VAVectorField
				vaLapF = new VAVectorField(string.Empty, vaF.vaCoordSys);

			MCSymTab? 
				symTab;

			// 4. Hauptberechnung (mit Fehlerabfang)
			MCOptions.MCNumericDecision
				numericDiff_applyNumericIn_eval = mainOptions.numericDiff_applyNumericIn_eval;

			try
			{
				// The vector overload calls the getLaplace variant that takes the uvw column and
				// returns three expressions.
				string[]
					laplace = vaF.vaCoordSys.getLaplace(vaF.v_uvw);

				if (mcExpressionSimplify != null)
				{
					for (int i = 0; i < 3; i++)
					{
						symTab = mcExpressionSimplify.simplify(laplace[i]);
						if (symTab?.isScalar() != true)
							throw new Exception
							(	"Fehler beim symbolischen Berechnungsergebnis des Laplace-Operators in der " + (i + 1) + ". Komponente (" +
								vaF.vaCoordSys.u[i] + "): kein Skalar!"
							);

						// Components are named "Laplace_" plus the coordinate name.
						vaLapF.v_uvw.m[i, 0] = new MCScalar("Laplace_" + vaF.vaCoordSys.u[i], symTab.simplified_Str);
					}

					new MCExpressionPlausibility
					(	mcExpressionSimplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL
					).checkPlausibility(vaLapF.v_uvw);

					MCMatSymbolic.evalMat(mcExpressionEval, vaLapF.v_uvw);
					
					vaLapF.transfer_vUVW_To_vKart(mcExpressionSimplify);
					MCMatSymbolic.evalMat(mcExpressionEval, vaLapF.v_kart);

					return vaLapF;
				}

				// wir arbeiten auch in vaDiv.laplace_VAVector nicht mit MCOptions.MCOptions.MCCalculationType.EVAL_EXPRESSION_SIMPLIFY
				
				mainOptions.numericDiff_applyNumericIn_eval = MCOptions.MCNumericDecision.NUMERIC_IN_EVAL;
				for (int i = 0; i < 3; i++)
				{
					symTab = mcExpressionEval.eval(laplace[i]);
					if (symTab?.isRealScalar() != true)
						throw new Exception
						(	"Fehler beim numerischen Berechnungsergebnis des Laplace-Operators in der " + (i + 1) + ". Komponente (" +
							vaF.vaCoordSys.u[i] + "): kein reeller Skalar!"
						);

					vaLapF.v_uvw.m[i, 0] =
						new MCScalar
						(	"Laplace_" + vaF.vaCoordSys.u[i],
							symTab.mcScalar.d_value, MCScalar.MCScalarType.INTERMEDIATE
						);
				}

				// The Cartesian transfer again uses a simplifier built around the evaluator,
				// because no simplifier was passed on this path.
				vaLapF.transfer_vUVW_To_vKart(new MCExpressionSimplify(mcExpressionEval));
				MCMatSymbolic.evalMat(mcExpressionEval, vaLapF.v_kart);

				return vaLapF;
			}
			finally
			{
				// Restoring here keeps the shared option unchanged for callers after either path
				// returns or throws.
				mainOptions.numericDiff_applyNumericIn_eval = numericDiff_applyNumericIn_eval;
			}
		}

	}
}
