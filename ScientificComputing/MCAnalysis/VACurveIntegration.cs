/*
 * Computes line integrals along a parametrised space curve: a scalar field times ds, a scalar
 * field times dr, plain arc length, F·dr, F×dr and F times ds. Each public method checks its
 * inputs and asks the curve for its derivative data with respect to the integration variable. It
 * then swaps the Cartesian coordinate scalars in the shared simplifier for functions of the curve
 * parameter and builds the integrand as a string. The integrand is either evaluated numerically as
 * an "Int(expr,t)[a,b]" expression or passed to symbolic integration, one component at a time. A
 * finally block restores the global numeric options and undoes the coordinate substitution, so the
 * simplifier and options are put back after success or an exception.
 */
using System;
using RenraRenHelpers;

namespace MCAnalysis
{
    /// <summary>
    /// Stateless: all state that changes during a call lives in the passed simplifier, the passed
    /// integration parameters and the main options object, and each method restores the latter two
    /// before returning.
    /// </summary>
    public static class VACurveIntegration
    {
        public enum VAIntegral_Type
        {
            UNDEF  = 0,
            OM_DS  = 1,
            OM_DR  = 2,
            DS     = 3,
            F_DR   = 4,
            F_X_DR = 5,
            F_DS   = 6
        }

        /// <summary>
        /// Negative values are general outcomes, zero is success and positive values are specific
        /// failures; the shown methods return only NO_ERROR and the codes for null data,
        /// non-Cartesian system, missing simplifier, failed derivative calculation, non-scalar
        /// coordinate and bad curve definition, while numeric failures surface as thrown exceptions
        /// instead.
        /// </summary>
        public enum VACurveIntError
        {
            CANCELLED_BY_USER = -3,
            EXCEPTION = -2,
            UNDEF = -1,
            NO_ERROR = 0,
            ERROR_UNDEFINED_METHOD = 1,
            DATA_NULL_ERROR = 2,
            COORDSYS_NOT_KARTESIAN_ERROR = 3,
            COORDSYS_PARAMETER_NOSCALAR_ERROR = 4,
            MISSING_MCEXPRESSION_ERROR = 5, 
            ERROR_IN_CALCULATION_OF_DRDT = 6,
            UNDEFINED_INTEGRATION_METHOD_ERROR = 7,
            CURVE_INTEGRATION_COORDSYSDEF_ERROR = 8
        }

        // zugrunde liegende Koordinaten der Kurve muessen x, y, z sein
        private static VACurveIntError prepareReplacementOf_xyz_toFct(MCExpression mcExpression, out MCScalar[] uScalar, out MCFct[] uFct, VASpaceCurve rt)
        {

            // For each of the three basic Cartesian coordinate names, the symbol-table entry must
            // be a scalar, and the curve's k-th Cartesian component is read as a high-precision
            // string. Example: component "cos(t)" for x, if reported independent of x, yields
            // uFct[0] as a function named x with body "cos(t)"; component exactly "x" leaves
            // uFct[0] null, so x is not substituted.
            uScalar = new MCScalar[3];
            uFct = new MCFct[3];

            MCSymTab symTabEntry;

            for (int k = 0; k < 3; k++)
            {
                symTabEntry = mcExpression.symLook(MCVarious.vaCoordSys_BasicKartesian.u[k]);
                // A missing entry and a non-scalar entry both fail here, because "?." yields null
                // and null != true. Callers return on any error before changing the simplifier, so
                // the partly filled arrays need no cleanup.
                if (symTabEntry?.isScalar() != true) return VACurveIntError.COORDSYS_PARAMETER_NOSCALAR_ERROR;
                uScalar[k] = symTabEntry.mcScalar;
                uFct[k] = null;
                
                var s = rt.a.r_kart.m[k, 0].getStringValue(MCOptions.MCPrecision.HIGH);
                if (mcExpression.isReallyIndependentOf(s, MCVarious.vaCoordSys_BasicKartesian.u[k]))
                {
                        uFct[k] = new MCFct(MCVarious.vaCoordSys_BasicKartesian.u[k],s);
                }
                else if (String.Compare(s, MCVarious.vaCoordSys_BasicKartesian.u[k]) != 0)
                {
                    // A component that depends on its own coordinate name is allowed only when it
                    // is literally that name; any other self-referencing definition, e.g. one
                    // mixing x into the x component, is rejected if the independence check reports
                    // it dependent.
                    return VACurveIntError.CURVE_INTEGRATION_COORDSYSDEF_ERROR;
                }
            }

            return VACurveIntError.NO_ERROR;
        }

        /// <summary>
        /// Integrates Om times ds/dt over the integration variable and returns a scalar.
        /// rcIntegration stays null on the numeric path and gets one entry on the symbolic path.
        /// </summary>
        public static VACurveIntError calc_Int_Omds(VAScalarField Om, VASpaceCurve rt, MCIntegrationParameters mcIntPara, out MCScalar resultScalar, MCExpressionSimplify mcExpressionSimplify, out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
        {
            VACurveIntError rc = VACurveIntError.NO_ERROR;

            resultScalar = null;
            rcIntegration = null;

            // The checks run in a fixed order, and the first failure decides the return code: null
            // data, then a non-Cartesian field, then a missing simplifier.
            if( Om?.vaCoordSys == null ||
                Om?.mcScalar == null ||
                rt?.a?.vaCoordSys == null) return VACurveIntError.DATA_NULL_ERROR;

            if (Om.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN) return VACurveIntError.COORDSYS_NOT_KARTESIAN_ERROR;

            if (mcExpressionSimplify == null) return VACurveIntError.MISSING_MCEXPRESSION_ERROR;
 
            MCSymTab st;
            // Shared options object: numeric settings are overwritten for the duration of the call
            // and written back in finally.
            MCOptions setOptions = MCOptions.getMainOptionElement();
            // Stays null on the symbolic path, so the "?." restore in finally is then skipped.
            MCIntegrationParameters mcIntParaNumSave = null;

            // Ableitungen der Raumkurve nach t bestimmen

            if(rt.calc_CharacteristicsTo_dsdt(new MCExpressionEval(mcExpressionSimplify), mcIntPara.variable.name, out VASpaceCurve.VACharacteristics ch) != VASpaceCurve.VACurveError.NO_ERROR) 
                return VACurveIntError.ERROR_IN_CALCULATION_OF_DRDT;

            // die kartesischen Komponenten der Raumkurve darf nur noch von t abhangen

            rc = prepareReplacementOf_xyz_toFct(mcExpressionSimplify, out MCScalar[] ms, out MCFct[] mfct, rt);
            // This return happens before the try, which is correct because nothing in the
            // simplifier has been substituted yet; ch now carries dsdt and the tangent T used
            // below.
            if (rc != VACurveIntError.NO_ERROR)  return rc;

            // Every step after the coordinate analysis runs inside the try, so any exception,
            // including the thrown non-real result, still reverts options and substitutions.
            try
            {
                // Falls eine num. Integration vorzunehmen ist, speichern wir die Werte aus den Optionen
                // und fuellen sie mit den aus der VA-Integrationsangabe vor.

                if (mcIntPara.hasNumericMethod())
                {
                    // Snapshot the current numeric option values first, then overwrite the options
                    // with the request's numerics; reversing these two calls would save the
                    // request's own values instead of the originals.
                    mcIntParaNumSave = new MCIntegrationParameters();
                    mcIntParaNumSave.getNumericsFromOptions(setOptions);
                    mcIntPara.fillOptionsWithNumerics(setOptions);
                }

                string val;

                // im Integranden darf kein Skalar mehr vorkommen:

                for (int k = 0; k < 3; k++) if (mfct[k] != null)
                    mcExpressionSimplify.changeScalarToFct(ms[k], mfct[k]);

                // Builds Om·(ds/dt) symbolically and simplifies it; the substitution above must
                // already be in place so that x, y, z in Om are read as the curve's functions of
                // t.
                MCExpression.doOperation(out val, MCExpression.MCExprSymbolicOp.MCOP_MUL, Om.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH), ch.dsdt.getStringValue(MCOptions.MCPrecision.HIGH));
                val = mcExpressionSimplify.simplify(val).simplified_Str;

                if (mcIntPara.hasNumericMethod())
                {
                    // numerische Integration wegen komplizierter Funktionen bzw. da die Funktion nicht aufintegriert werden kann

                    val = "Int(" + val + "," + mcIntPara.variable.name + ")[" + mcIntPara.a.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false) + "," + mcIntPara.b.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false) + "]";
                    // Example: integrand "2*t", variable t, bounds 0 and 1 give "Int(2*t,t)[0,1]",
                    // which the evaluator integrates numerically using the options set above.
                    st = new MCExpressionEval(mcExpressionSimplify).eval(val);
                    // A complex or non-scalar outcome aborts the call with an exception rather
                    // than an error code; finally still restores state.
                    if (!st.isRealScalar()) throw new System.Exception("Integration ergab keinen reellen Skalar!");
                    // The result is copied so it does not share the evaluator's symbol-table
                    // object.
                    resultScalar = st.mcScalar.getCopy();
                }
                else
                {
                    rcIntegration = new MCIntegration.MCIntegrationReturnCode[1];
                    // The integrand is passed through the caller's parameter object, so
                    // mcIntPara.mcFct is left set to this function after the call.
                    mcIntPara.mcFct = new MCFct("IntegrationFct", val);

                    // die Berechnung
                    
                    MCIntegrationResult mcIntResult;
                    rcIntegration[0] = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionSimplify), mcIntPara, out mcIntResult);
                    resultScalar = mcIntResult.resultValue;
                    // Definite integrals report the evaluated-bounds string and indefinite ones
                    // the antiderivative string, chosen by isBestimmt.
                    resultScalar.str_value = mcIntPara.isBestimmt ? mcIntResult.bestimmtesIntegralResultStr : mcIntResult.integralResultStr;
                }
            }
            finally
            {
                // Numeric options are restored first, then each substituted coordinate function is
                // turned back into its scalar; only indices with a non-null function were
                // substituted, so only those are reverted.
                mcIntParaNumSave?.fillOptionsWithNumerics(setOptions);

                // Koordinaten-Fcts zurueckverwandeln
                for (int k = 0; k < 3; k++) if (mfct[k] != null) mcExpressionSimplify.changeBackFctToScalar(mfct[k], ms[k]);
            }

            return rc;
        }

        /// <summary>
        /// Vector variant: integrates Om times the tangent T component by component into a 3×1
        /// result. On the symbolic path rcIntegration gets three entries, one per component.
        /// </summary>
        public static VACurveIntError calc_Int_Omdr(VAScalarField Om, VASpaceCurve rt, MCIntegrationParameters mcIntPara, out MCMat resultMat, MCExpressionSimplify mcExpressionSimplify, out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
        {
            VACurveIntError rc = VACurveIntError.NO_ERROR;

            resultMat = null; 
            rcIntegration = null;

            if (Om?.vaCoordSys == null ||
                Om?.mcScalar == null ||
                rt?.a?.vaCoordSys == null) return VACurveIntError.DATA_NULL_ERROR;

            if (Om.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN) return VACurveIntError.COORDSYS_NOT_KARTESIAN_ERROR;

            if (mcExpressionSimplify == null) return VACurveIntError.MISSING_MCEXPRESSION_ERROR;

            MCSymTab st;
            MCOptions setOptions = MCOptions.getMainOptionElement();
            MCIntegrationParameters mcIntParaNumSave = null;

            // Ableitungen der Raumkurve nach t bestimmen

            if (rt.calc_CharacteristicsTo_dsdt(new MCExpressionEval(mcExpressionSimplify), mcIntPara.variable.name, out VASpaceCurve.VACharacteristics ch) != VASpaceCurve.VACurveError.NO_ERROR)
                return VACurveIntError.ERROR_IN_CALCULATION_OF_DRDT;

            // die kartesischen Komponenten der Raumkurve darf nur noch von t abhangen

            rc = prepareReplacementOf_xyz_toFct(mcExpressionSimplify, out MCScalar[] ms, out MCFct[] mfct, rt);
            if (rc != VACurveIntError.NO_ERROR)  return rc;

            try
            {
                // Falls eine num. Integration vorzunehmen ist, speichern wir die Werte aus den Optionen
                // und fuellen sie mit den aus der VA-Integrationsangabe vor.

                if (mcIntPara.hasNumericMethod())
                {
                    mcIntParaNumSave = new MCIntegrationParameters();
                    mcIntParaNumSave.getNumericsFromOptions(setOptions);
                    mcIntPara.fillOptionsWithNumerics(setOptions);
                }

                // im Integranden darf kein Skalar mehr vorkommen:

                for (int k = 0; k < 3; k++) if (mfct[k] != null)
                        mcExpressionSimplify.changeScalarToFct(ms[k], mfct[k]);

                // prod receives Om multiplied into each Cartesian component of T; with
                // substitution active the components are expressions in t.
                MCMat prod = new MCMat("OmdS_Vector");

                MCMat.scalarProduct3D(ch.T.v_kart, Om.mcScalar, prod, mcExpressionSimplify);

                // Each row is filled independently below, so row k of the result is the integral
                // of row k of prod.
                resultMat = new MCMat("IntOmdr_result", 3, 1, true);

                if (mcIntPara.hasNumericMethod())
                {
                    // numerische Integration wegen komplizierter Funktionen bzw. da die Funktion nicht aufintegriert werden kann
                    
                    for (int k = 0; k < 3; k++)
                    {
                        var val = prod.m[k, 0].getStringValue(MCOptions.MCPrecision.HIGH);
                        val = "Int(" + val + "," + mcIntPara.variable.name + ")[" + mcIntPara.a.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false) + "," + mcIntPara.b.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false) + "]";
                        st = new MCExpressionEval(mcExpressionSimplify).eval(val);
                        // The message uses a 1-based component index, e.g. k = 2 reports component
                        // [3] (z).
                        if (!st.isRealScalar()) throw new System.Exception("Integration ergab in der Komponente [" + (k + 1).ToString() + "] keinen reellen Skalar!");
                        resultMat.m[k, 0] = st.mcScalar.getCopy();
                    }
                }
                else
                {
                    // wir beginnen mit der Integration des Ausdrucks
                    
                    rcIntegration = new MCIntegration.MCIntegrationReturnCode[3];

                    for (int k = 0; k < 3; k++)
                    {
                        // The same parameter object is reused per component, so after the loop
                        // mcFct holds the third component's function.
                        mcIntPara.mcFct = new MCFct("IntegrationFct", prod.m[k, 0].getStringValue(MCOptions.MCPrecision.HIGH));
                        // die Berechnung 
                        MCIntegrationResult mcIntResult;
                        rcIntegration[k] = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionSimplify), mcIntPara, out mcIntResult);
                        resultMat.m[k, 0] = mcIntResult.resultValue;
                        resultMat.m[k, 0].str_value = mcIntPara.isBestimmt ? mcIntResult.bestimmtesIntegralResultStr : mcIntResult.integralResultStr;
                    }
                }
            }
            finally
            {
                mcIntParaNumSave?.fillOptionsWithNumerics(setOptions);

                // Koordinaten-Fcts zurueckverwandeln
                for (int k = 0; k < 3; k++)
                    if (mfct[k] != null)
                        mcExpressionSimplify.changeBackFctToScalar(mfct[k], ms[k]);
            }

            return rc;
        }

        /// <summary>
        /// Arc length: a constant scalar field 1 in the Cartesian system makes the integrand ds/dt
        /// alone. Example: if ds/dt simplifies to 1 over bounds 0 and 2π, the result is 2π.
        /// </summary>
        public static VACurveIntError calc_Int_ds(VASpaceCurve rt, MCIntegrationParameters mcIntPara, out MCScalar resultScalar, MCExpressionSimplify mcExpressionSimplify, out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
        {
            return calc_Int_Omds(new VAScalarField("Om1_Field", new MCScalar(1.0), (VACoordSys)MCVarious.vaCoordSys_Kartesian), rt, mcIntPara, out resultScalar, mcExpressionSimplify, out rcIntegration);
        }

        /// <summary>
        /// Work-type integral: the dot product of F's components with the tangent T, integrated to
        /// a scalar. F must have its uvw components set, which the null check enforces.
        /// </summary>
        public static VACurveIntError calc_Int_Fdr(VAVectorField F, VASpaceCurve rt, MCIntegrationParameters mcIntPara, out MCScalar resultScalar, MCExpressionSimplify mcExpressionSimplify, out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
        {
            VACurveIntError rc = VACurveIntError.NO_ERROR;

            resultScalar = null;
            rcIntegration = null;

            if (F?.vaCoordSys == null ||
                F?.isUvwSet() != true ||
                rt?.a?.vaCoordSys == null) return VACurveIntError.DATA_NULL_ERROR;

            if (F.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN) return VACurveIntError.COORDSYS_NOT_KARTESIAN_ERROR;

            if (mcExpressionSimplify == null) return VACurveIntError.MISSING_MCEXPRESSION_ERROR;

            MCSymTab st;
            MCOptions setOptions = MCOptions.getMainOptionElement();
            MCIntegrationParameters mcIntParaNumSave = null;

            // Ableitungen der Raumkurve nach t bestimmen

            if (rt.calc_CharacteristicsTo_dsdt(new MCExpressionEval(mcExpressionSimplify), mcIntPara.variable.name, out VASpaceCurve.VACharacteristics ch) != VASpaceCurve.VACurveError.NO_ERROR)
                return VACurveIntError.ERROR_IN_CALCULATION_OF_DRDT;

            // die kartesischen Komponenten der Raumkurve darf nur noch von t abhangen

            rc = prepareReplacementOf_xyz_toFct(mcExpressionSimplify, out MCScalar[] ms, out MCFct[] mfct, rt);
            if (rc != VACurveIntError.NO_ERROR)  return rc;

            try
            {
                // Falls eine num. Integration vorzunehmen ist, speichern wir die Werte aus den Optionen
                // und fuellen sie mit den aus der VA-Integrationsangabe vor.

                if (mcIntPara.hasNumericMethod())
                {
                    mcIntParaNumSave = new MCIntegrationParameters();
                    mcIntParaNumSave.getNumericsFromOptions(setOptions);
                    mcIntPara.fillOptionsWithNumerics(setOptions);
                }

                // im Integranden darf kein Skalar mehr vorkommen:

                for (int k = 0; k < 3; k++) if (mfct[k] != null)
                        mcExpressionSimplify.changeScalarToFct(ms[k], mfct[k]);

                MCScalar prod = new MCScalar("Fdrdt", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);

                // prod is created as a real intermediate and filled through ref with the sum of
                // the three component products.
                MCMat.dotProduct3D(F.v_uvw, ch.T.v_kart, ref prod, mcExpressionSimplify);

                // The symbolic dot product becomes the integrand string for both paths below.
                string val = prod.getStringValue(MCOptions.MCPrecision.HIGH);

                if (mcIntPara.hasNumericMethod())
                {
                    // numerische Integration wegen komplizierter Funktionen bzw. da die Funktion nicht aufintegriert werden kann
                    
                    val = "Int(" + val + "," + mcIntPara.variable.name + ")[" + mcIntPara.a.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false) + "," + mcIntPara.b.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false) + "]";
                    st = new MCExpressionEval(mcExpressionSimplify).eval(val); 
                    if (!st.isRealScalar()) throw new System.Exception("Integration ergab keinen reellen Skalar!");
                    resultScalar = st.mcScalar.getCopy();
                }
                else
                {
                    // die Stammfunktion / das Ergebnis des Integrals 
                    
                    rcIntegration = new MCIntegration.MCIntegrationReturnCode[1];
                    // As in the other methods, the caller's mcIntPara.mcFct is overwritten with
                    // this integrand.
                    mcIntPara.mcFct = new MCFct("IntegrationFct", val);

                    // die Berechnung

                    MCIntegrationResult mcIntResult;
                    rcIntegration[0] = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionSimplify), mcIntPara, out mcIntResult);
                    resultScalar = mcIntResult.resultValue;
                    resultScalar.str_value = mcIntPara.isBestimmt ? mcIntResult.bestimmtesIntegralResultStr : mcIntResult.integralResultStr;
                }
            }
            finally
            {
                mcIntParaNumSave?.fillOptionsWithNumerics(setOptions);

                // Koordinaten-Fcts zurueckverwandeln
                for (int k = 0; k < 3; k++) if (mfct[k] != null) mcExpressionSimplify.changeBackFctToScalar(mfct[k], ms[k]);
            }

            return rc;
        }

        /// <summary>
        /// Integrates F × T component-wise into a 3×1 result; the operand order F then T fixes the
        /// sign, and swapping them would negate every component.
        /// </summary>
        public static VACurveIntError calc_Int_Fxdr(VAVectorField F, VASpaceCurve rt, MCIntegrationParameters mcIntPara, out MCMat resultMat, MCExpressionSimplify mcExpressionSimplify, out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
        {
            VACurveIntError rc = VACurveIntError.NO_ERROR;

            resultMat = null; 
            rcIntegration = null;

            if (F?.vaCoordSys == null ||
                F?.isUvwSet() != true ||
                rt?.a?.vaCoordSys == null) return VACurveIntError.DATA_NULL_ERROR;

            if (F.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN) return VACurveIntError.COORDSYS_NOT_KARTESIAN_ERROR;

            if (mcExpressionSimplify == null) return VACurveIntError.MISSING_MCEXPRESSION_ERROR;

            MCSymTab st;
            MCOptions setOptions = MCOptions.getMainOptionElement();
            MCIntegrationParameters mcIntParaNumSave = null;

            // Ableitungen der Raumkurve nach t bestimmen

            if (rt.calc_CharacteristicsTo_dsdt(new MCExpressionEval(mcExpressionSimplify), mcIntPara.variable.name, out VASpaceCurve.VACharacteristics ch) != VASpaceCurve.VACurveError.NO_ERROR)
                return VACurveIntError.ERROR_IN_CALCULATION_OF_DRDT;

            // die kartesischen Komponenten der Raumkurve darf nur noch von t abhangen

            rc = prepareReplacementOf_xyz_toFct(mcExpressionSimplify, out MCScalar[] ms, out MCFct[] mfct, rt);
            if (rc != VACurveIntError.NO_ERROR)  return rc;

            try
            {
                // Falls eine num. Integration vorzunehmen ist, speichern wir die Werte aus den Optionen
                // und fuellen sie mit den aus der VA-Integrationsangabe vor.

                if (mcIntPara.hasNumericMethod())
                {
                    mcIntParaNumSave = new MCIntegrationParameters();
                    mcIntParaNumSave.getNumericsFromOptions(setOptions);
                    mcIntPara.fillOptionsWithNumerics(setOptions);
                }

                // im Integranden darf kein Skalar mehr vorkommen:

                for (int k = 0; k < 3; k++) if (mfct[k] != null)
                        mcExpressionSimplify.changeScalarToFct(ms[k], mfct[k]);

                MCMat prod = new MCMat("Fxdrdt");
                
                // crossProduct3D fills prod with the three components of F × T as expressions in
                // t.
                MCMat.crossProduct3D(F.v_uvw, ch.T.v_kart, prod, mcExpressionSimplify);

                resultMat = new MCMat("IntFxdr_result", 3, 1, true);

                if (mcIntPara.hasNumericMethod())
                {
                    // numerische Integration wegen komplizierter Funktionen bzw. da die Funktion nicht aufintegriert werden kann
                    
                    for (int k = 0; k < 3; k++)
                    {
                        var val = prod.m[k, 0].getStringValue(MCOptions.MCPrecision.HIGH);
                        
                        val = "Int(" + val + "," + mcIntPara.variable.name + ")[" + mcIntPara.a.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false) + "," + mcIntPara.b.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false) + "]";                        
                        
                        st = new MCExpressionEval(mcExpressionSimplify).eval(val);
                        if (!st.isRealScalar()) throw new System.Exception("Integration ergab in der Komponente [" + (k + 1).ToString() + "] keinen reellen Skalar!");
                        // Each numeric component result is copied into its own row, so the rows do
                        // not share evaluator objects.
                        resultMat.m[k, 0] = st.mcScalar.getCopy();
                    }
                }
                else
                {
                    // wir beginnen mit der Integration des Ausdrucks
                    
                    rcIntegration = new MCIntegration.MCIntegrationReturnCode[3];

                    for (int k = 0; k < 3; k++)
                    {
                        mcIntPara.mcFct = new MCFct("IntegrationFct", prod.m[k, 0].getStringValue(MCOptions.MCPrecision.HIGH));
                        // die Berechnung
                        MCIntegrationResult mcIntResult;
                        // One return code per component; a failed component does not stop the
                        // loop, so callers must inspect all three entries.
                        rcIntegration[k] = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionSimplify), mcIntPara, out mcIntResult);
                        resultMat.m[k, 0] = mcIntResult.resultValue;
                        resultMat.m[k, 0].str_value = mcIntPara.isBestimmt ? mcIntResult.bestimmtesIntegralResultStr : mcIntResult.integralResultStr;
                    }
                }
            }
            finally
            {
                mcIntParaNumSave?.fillOptionsWithNumerics(setOptions);

                // Koordinaten-Fcts zurueckverwandeln
                for (int k = 0; k < 3; k++)
                    if (mfct[k] != null)
                        mcExpressionSimplify.changeBackFctToScalar(mfct[k], ms[k]);
            }

            return rc;
        }
        
        /// <summary>
        /// Integrates each component of F multiplied by ds/dt, giving a 3×1 vector rather than a
        /// scalar as in calc_Int_Fdr.
        /// </summary>
        public static VACurveIntError calc_Int_Fds(VAVectorField F, VASpaceCurve rt, MCIntegrationParameters mcIntPara, out MCMat resultMat, MCExpressionSimplify mcExpressionSimplify, out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
        {
            VACurveIntError rc = VACurveIntError.NO_ERROR;

            resultMat = null; 
            rcIntegration = null;

            if (F?.vaCoordSys == null ||
                F?.isUvwSet() != true ||
                rt?.a?.vaCoordSys == null) return VACurveIntError.DATA_NULL_ERROR;

            if (F.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN) return VACurveIntError.COORDSYS_NOT_KARTESIAN_ERROR;

            if (mcExpressionSimplify == null) return VACurveIntError.MISSING_MCEXPRESSION_ERROR;

            MCSymTab st;
            MCOptions setOptions = MCOptions.getMainOptionElement();
            MCIntegrationParameters mcIntParaNumSave = null;

            // Ableitungen der Raumkurve nach t bestimmen

            if (rt.calc_CharacteristicsTo_dsdt(new MCExpressionEval(mcExpressionSimplify), mcIntPara.variable.name, out VASpaceCurve.VACharacteristics ch) != VASpaceCurve.VACurveError.NO_ERROR)
                return VACurveIntError.ERROR_IN_CALCULATION_OF_DRDT;
   
            // die kartesischen Komponenten der Raumkurve darf nur noch von t abhangen

            rc = prepareReplacementOf_xyz_toFct(mcExpressionSimplify, out MCScalar[] ms, out MCFct[] mfct, rt);
            if (rc != VACurveIntError.NO_ERROR)  return rc;

            try
            {
                // Falls eine num. Integration vorzunehmen ist, speichern wir die Werte aus den Optionen
                // und fuellen sie mit den aus der VA-Integrationsangabe vor.

                if (mcIntPara.hasNumericMethod())
                {
                    mcIntParaNumSave = new MCIntegrationParameters();
                    mcIntParaNumSave.getNumericsFromOptions(setOptions);
                    mcIntPara.fillOptionsWithNumerics(setOptions);
                }

                // im Integranden darf kein Skalar mehr vorkommen:

                for (int k = 0; k < 3; k++) if (mfct[k] != null)
                        mcExpressionSimplify.changeScalarToFct(ms[k], mfct[k]);

                MCMat prod = new MCMat("Fdsdt");

                // Scales F's three components by the scalar ds/dt; unlike the F·dr and F×dr
                // variants, the tangent T is not used here.
                MCMat.scalarProduct3D(F.v_uvw, ch.dsdt, prod, mcExpressionSimplify);

                resultMat = new MCMat("IntFds_result", 3, 1, true);

                if (mcIntPara.hasNumericMethod())
                {
                    // numerische Integration wegen komplizierter Funktionen bzw. da die Funktion nicht aufintegriert werden kann
                    for (int k = 0; k < 3; k++)
                    {
                        var val = prod.m[k, 0].getStringValue(MCOptions.MCPrecision.HIGH);

                        val = "Int(" + val + "," + mcIntPara.variable.name + ")[" + mcIntPara.a.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false) + "," + mcIntPara.b.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false) + "]";
                        st = new MCExpressionEval(mcExpressionSimplify).eval(val); 
                        if (!st.isRealScalar()) throw new System.Exception("Integration ergab in der Komponente [" + (k + 1).ToString() + "] keinen reellen Skalar!");
                        // Row k of the result is the numeric integral of F_k·ds/dt over [a, b].
                        resultMat.m[k, 0] = st.mcScalar.getCopy();
                    }
                }
                else
                {
                    rcIntegration = new MCIntegration.MCIntegrationReturnCode[3];
                    for (int k = 0; k < 3; k++)
                    {
                        mcIntPara.mcFct = new MCFct("IntegrationFct", prod.m[k, 0].getStringValue(MCOptions.MCPrecision.HIGH));
                        // die Berechnung 
                        MCIntegrationResult mcIntResult;
                        rcIntegration[k] = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionSimplify), mcIntPara, out mcIntResult);
                        resultMat.m[k, 0] = mcIntResult.resultValue;
                        // The string value is chosen per component in the same way as in the
                        // scalar methods.
                        resultMat.m[k, 0].str_value = mcIntPara.isBestimmt ? mcIntResult.bestimmtesIntegralResultStr : mcIntResult.integralResultStr;
                    }
                }
            }
            finally
            {
                mcIntParaNumSave?.fillOptionsWithNumerics(setOptions);

                // Koordinaten-Fcts zurueckverwandeln
                for (int k = 0; k < 3; k++)
                    if (mfct[k] != null)
                        mcExpressionSimplify.changeBackFctToScalar(mfct[k], ms[k]);
            }

            return rc;
        }

    } // VACurveIntegration
} // MCAnalysis
