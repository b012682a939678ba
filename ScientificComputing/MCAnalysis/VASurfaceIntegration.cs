/*
 * Computes surface integrals of scalar and vector fields over a surface S, either symbolically or
 * by numeric quadrature over its two parameters. Each public method validates its inputs and
 * computes S's characteristics if needed; these are the surface elements dSLen and dSVec. It then
 * temporarily replaces the Cartesian coordinate scalars in the passed expression engine by the
 * component expressions in S.a.r_kart, using prepareReplacementOf_xyz_toFct followed by
 * changeAndCheckScalarsToFunctions. It builds the integrand (field times dSLen, or times, dotted
 * or crossed with dSVec) and integrates it, inner over mcIntPara[0] and outer over mcIntPara[1]. A
 * finally block reverses the substitution and restores the main numeric options, whether the call
 * returns or throws.
 */
using MCAnalysis.dataModels;
using System;
using static MCAnalysis.VASurfaces.VASurface;

namespace MCAnalysis
{
    /// <summary>
    /// Holds no state of its own; the integration methods change the passed MCExpressionSimplify
    /// and the main MCOptions element during a call and undo both in their finally blocks.
    /// </summary>
    public static class VASurfaceIntegration
    {
        /// <summary>
        /// Only the first three members have explicit values (-3, -2, -1). NO_ERROR is then 0 and
        /// the rest count up implicitly, e.g. DATA_NULL_ERROR = 2 and
        /// ERROR_IN_NR_OF_NUMERIC_INTEGRATION = 9, so inserting a member shifts every later value.
        /// The methods below test results against NO_ERROR.
        /// </summary>
        public enum VASurfaceIntError
        {
            CANCELLED_BY_USER = -3,
            EXCEPTION = -2,
            UNDEF = -1,
            NO_ERROR,
            ERROR_UNDEFINED_METHOD,
            DATA_NULL_ERROR,
            COORDSYS_SELECTION_ERROR,
            SURFACE_INTEGRATION_COORDSYSDEF_ERROR,
            COORDSYS_PARAMETER_NOSCALAR_ERROR,
            MISSING_MCEXPRESSION_ERROR,
            ERROR_IN_CALCULATION_OF_DS,
            UNDEFINED_INTEGRATION_METHOD_ERROR,
            ERROR_IN_NR_OF_NUMERIC_INTEGRATION,
        }


        /// <summary>
        /// Values are implicit, from UNDEF = 0 to F_X_DSVEC = 6, so the member order fixes the
        /// numbers.
        /// </summary>
        public enum VAIntegral_Type
        {
            UNDEF, OM_DS, OM_DSVEC, DS, F_DS, F_DSVEC, F_X_DSVEC
        };




        /// <summary>
        /// Confirms that the three basic Cartesian coordinate names are scalars in the expression's
        /// symbol table and prepares, for each one, a function whose body is the matching component
        /// of S.a.r_kart. It returns COORDSYS_PARAMETER_NOSCALAR_ERROR if a name is missing or not
        /// a scalar, and SURFACE_INTEGRATION_COORDSYSDEF_ERROR if a component depends on its own
        /// coordinate without being exactly that name. The substitution itself happens later in
        /// changeAndCheckScalarsToFunctions, which is why callers can return on failure before
        /// their try block.
        /// </summary>
        static VASurfaceIntError prepareReplacementOf_xyz_toFct(MCExpression mcExpression, out MCScalar[] uScalar, out MCFct[] uFct, VASurface S)
        {
            // Both arrays are allocated up front, so after an early return the entries past the
            // failing index are still null.
            uScalar = new MCScalar[3];
            uFct = new MCFct[3];
            for (int i = 0; i < 3; i++)
            {
                MCSymTab st = mcExpression.symLook(MCVarious.vaCoordSys_BasicKartesian.u[i]);
                if (st == null || !st.isScalar())
                {
                    return VASurfaceIntError.COORDSYS_PARAMETER_NOSCALAR_ERROR;
                }
                uScalar[i] = st.mcScalar;
                uFct[i] = null;
                // Component i of the surface's Cartesian position vector, as high-precision text,
                // is the candidate body for the replacement function.
                string f = S.a.r_kart.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH);
                // A body that does not refer to the coordinate can replace it. A body equal to the
                // coordinate's own name means the coordinate stays as it is, and uFct[i] remains
                // null so no substitution or later revert happens for it.
                if (mcExpression.isReallyIndependentOf(f, MCVarious.vaCoordSys_BasicKartesian.u[i]))
                {
                    uFct[i] = new MCFct(MCVarious.vaCoordSys_BasicKartesian.u[i], f);
                }
                else
                if (string.Compare(f, MCVarious.vaCoordSys_BasicKartesian.u[i]) != 0)
                {
                    // Reached when the body refers to its own coordinate but is more than that
                    // name, so the coordinate would be defined through itself.
                    return VASurfaceIntError.SURFACE_INTEGRATION_COORDSYSDEF_ERROR;
                }
            }
            return VASurfaceIntError.NO_ERROR;
        }

        /// <summary>
        /// Performs the substitution: each coordinate scalar that has a prepared function is
        /// replaced by it in the expression. All replacements are made before any check, so a loop
        /// running through several of the three definitions is also detected. Throws if any
        /// definition recurses endlessly. Callers call this inside try, so their finally still
        /// reverts the replacements.
        /// </summary>
        static void changeAndCheckScalarsToFunctions(MCExpression mcExpression, MCScalar[] uScalar, MCFct[] uFct)
        {
            for (int i = 0; i < 3; i++)
            {
                if (uFct[i] != null)
                {
                    mcExpression.changeScalarToFct(uScalar[i], uFct[i]);
                }
            }
            for (int i = 0; i < 3; i++)
            {
                // A coordinate without a function is checked as a plain scalar, otherwise its
                // function is checked. The null-conditional plus "== true" turns a null scalar
                // into "no loop" instead of an exception.
                if ((uFct[i] == null && (uScalar[i]?.checkForEndlessLoop(mcExpression, uScalar[i].name) == true)) ||
                    (uFct[i] != null && uFct[i].checkForEndlessLoop(mcExpression, uFct[i].name) == true))
                {
                    // The German message names the coordinate and asks the user to make the
                    // definitions x(u,v,w), y(u,v,w) and z(u,v,w) in the coordinate system
                    // independent of one another.
                    throw new Exception("Für [" + uScalar[i].name + "] wurde in den Definitionslisten eine (rekursive) Endlos-Schleife entdeckt!\r\nÄndern Sie in dem benutzten Koordinatensystem die Definitionen für x(u,v,w), y(u,v,w) und z(u,v,w) so, dass sie voneinander unabhängig sind!");
                }
            }
        }




        /// <summary>
        /// Integrates scalar field Om times the scalar element dSLen over the two parameters and
        /// returns one scalar. If both parameters have a numeric method, the value comes from
        /// evaluating nested Int(...) text and rcIntegration stays null. Otherwise the two
        /// parameters are integrated symbolically one after the other, and rcIntegration holds one
        /// combined code. The symbolic path overwrites the mcFct field of both mcIntPara entries.
        /// </summary>
        public static VASurfaceIntError calc_Int_OmdSLen(VAScalarField Om, VASurface S, MCIntegrationParameters[] mcIntPara, out MCScalar resultScalar, MCExpressionSimplify mcExpressionSimplify, out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
        {
            VASurfaceIntError vaSurfIntError = VASurfaceIntError.NO_ERROR;
            resultScalar = null;
            rcIntegration = null;

            // Only entries 0 and 1 of mcIntPara are read; any further entries are ignored.
            if (Om?.vaCoordSys == null
              || Om?.mcScalar == null
              || S?.a?.r_kart == null
              || mcIntPara == null
              || mcIntPara[0] == null || mcIntPara[1] == null)
            {
                return VASurfaceIntError.DATA_NULL_ERROR;
            }
            // Om may be given in Cartesian coordinates, or otherwise must use the same
            // coordinate-system type as the surface's parametrisation.
            if (Om.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN && Om.vaCoordSys.getVACoordSysType() != S.a.vaCoordSys.getVACoordSysType())
            {
                return VASurfaceIntError.COORDSYS_SELECTION_ERROR;
            }
            if (mcExpressionSimplify == null)
            {
                return VASurfaceIntError.MISSING_MCEXPRESSION_ERROR;
            }
            // XOR rejects exactly one numeric parameter. For example, [0] numeric and [1] symbolic
            // gives true ^ false = true, which returns ERROR_IN_NR_OF_NUMERIC_INTEGRATION. Two
            // numeric or two symbolic parameters pass.
            if (mcIntPara[0].hasNumericMethod() ^ mcIntPara[1].hasNumericMethod())
            {
                return VASurfaceIntError.ERROR_IN_NR_OF_NUMERIC_INTEGRATION;
            }

            MCScalar[] uScalar;
            MCFct[] uFct;
            MCSymTab st;
            // The main option element is shared, so numeric settings written into it below are
            // seen by everything that reads it until finally writes the saved ones back.
            MCOptions lOption = MCOptions.getMainOptionElement();
            MCIntegrationParameters mcIntegrationParameters_num = null;

            // S.vaCh is filled only when absent; the code below then reads dSLen and dSVec from
            // it.
            if (S.vaCh == null)
            {
                if (S.calc_Characteristics(new MCExpressionEval(mcExpressionSimplify)) != VASurfaceIntError.NO_ERROR)
                {
                    return VASurfaceIntError.ERROR_IN_CALCULATION_OF_DS;
                }
            }

            // Runs before try. A failure here has not substituted anything yet, so returning
            // directly needs no cleanup.
            vaSurfIntError = prepareReplacementOf_xyz_toFct(mcExpressionSimplify, out uScalar, out uFct, S);
            if (vaSurfIntError != VASurfaceIntError.NO_ERROR)
            {
                return vaSurfIntError;
            }
            try
            {
                // Saves the current numeric settings into mcIntegrationParameters_num, then writes
                // mcIntPara[0]'s settings into the options. Only [0]'s settings are applied, so
                // both nested integrals evaluate under them. In the symbolic path
                // mcIntegrationParameters_num stays null, and finally skips the restore.
                if (mcIntPara[0].hasNumericMethod() && mcIntPara[1].hasNumericMethod())
                {
                    mcIntegrationParameters_num = new MCIntegrationParameters();
                    mcIntegrationParameters_num.getNumericsFromOptions(lOption);
                    mcIntPara[0].fillOptionsWithNumerics(lOption);
                }
                // Substitution comes before the integrand is built and simplified, so
                // simplification and integration run while the coordinates stand for the surface's
                // component functions.
                changeAndCheckScalarsToFunctions(mcExpressionSimplify, uScalar, uFct);

                string str_Integral;

                // The integrand as text: Om's value times dSLen, combined by a symbolic
                // multiplication and then simplified.
                MCExpression.doOperation(out str_Integral, MCExpression.MCExprSymbolicOp.MCOP_MUL, Om.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH), S.vaCh.dSLen.getStringValue(MCOptions.MCPrecision.HIGH));
                string mcExprIntegral = mcExpressionSimplify.simplify(str_Integral, 0).simplified_Str;

                // Wraps the integrand twice, with the inner integral over parameter 0. For
                // example, with variables u in [0,1] and v in [0,2], integrand f becomes
                // Int(Int(f,u)[0,1],v)[0,2].
                if (mcIntPara[0].hasNumericMethod() && mcIntPara[1].hasNumericMethod())
                {
                    for (int iPara = 0; iPara < 2; iPara++)
                    {
                        mcExprIntegral = "Int(" + mcExprIntegral + "," + mcIntPara[iPara].variable.name + ")" + "[" + mcIntPara[iPara].a.getStringValue(MCOptions.MCPrecision.HIGH) + "," + mcIntPara[iPara].b.getStringValue(MCOptions.MCPrecision.HIGH) + "]";
                    }
                    // The nested expression is evaluated in one call. A result that is not a real
                    // scalar throws, and finally still restores the options and coordinates.
                    st = new MCExpressionEval(mcExpressionSimplify).eval(mcExprIntegral);
                    if (!st.isRealScalar())
                    {
                        throw new Exception("Integration ergab keinen reellen Skalar!");
                    }
                    resultScalar = st.mcScalar.getCopy();
                    // Returning from inside try still runs the finally block.
                    return vaSurfIntError;
                }


                // One code slot, because the scalar integral is a single chain of two
                // integrations.
                rcIntegration = new MCIntegration.MCIntegrationReturnCode[1];
                for (int iPara = 0; iPara < 2; iPara++)
                {
                    // Step 0 integrates the integrand over mcIntPara[0]. Step 1 integrates the
                    // simplified text of step 0's result over mcIntPara[1]. Each step's integrand
                    // is stored in that parameter's mcFct, replacing what the caller had there.
                    if (iPara == 0)
                    {
                        mcIntPara[iPara].mcFct = new MCFct("IntegrationFct", mcExprIntegral);
                    }
                    else
                    {
                        mcIntPara[iPara].mcFct = new MCFct("IntegrationFct", mcExpressionSimplify.simplify(resultScalar.getStringValue(MCOptions.MCPrecision.HIGH), 0).simplified_Str);
                    }
                    MCIntegration.MCIntegrationReturnCode lrcIntegration;
                    MCIntegrationResult mcIntegrationResult;
                    lrcIntegration = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionSimplify), mcIntPara[iPara], out mcIntegrationResult);
                    // The slot takes the new code while it still holds NO_ERROR, and afterwards
                    // only for a hard error (neither NO_ERROR nor
                    // PARTIALLY_OR_COMPLETELY_NO_SOLUTION). Example: step 0 gives PARTIALLY and
                    // step 1 gives NO_ERROR, so the slot keeps PARTIALLY. If step 1 gives a hard
                    // error instead, that hard error replaces it.
                    if (rcIntegration[0] == MCIntegration.MCIntegrationReturnCode.NO_ERROR || (lrcIntegration != MCIntegration.MCIntegrationReturnCode.NO_ERROR && lrcIntegration != MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION))
                    {
                        rcIntegration[0] = lrcIntegration;
                    }
                    // resultScalar carries step 0's result into step 1 and holds the final value
                    // after step 1.
                    resultScalar = mcIntegrationResult.resultValue;
                    // str_value is set to bestimmtesIntegralResultStr when isBestimmt is set, else
                    // to integralResultStr. This text is what step 1 integrates and what the
                    // caller receives.
                    resultScalar.str_value = mcIntPara[iPara].isBestimmt ? mcIntegrationResult.bestimmtesIntegralResultStr : mcIntegrationResult.integralResultStr;
                }
            }
            finally
            {
                // Writes the saved numeric settings back; it does nothing in the symbolic path,
                // where nothing was saved.
                mcIntegrationParameters_num?.fillOptionsWithNumerics(lOption);

                // Reverts each function made by prepareReplacementOf_xyz_toFct back to its
                // coordinate scalar, leaving plain coordinates in the shared expression for later
                // use. This also runs when an exception is propagating.
                for (int i = 0; i < 3; i++)
                {
                    if (uFct[i] != null)
                    {
                        mcExpressionSimplify.changeBackFctToScalar(uFct[i], uScalar[i]);
                    }
                }
            }
            // Reached only from the symbolic path, with vaSurfIntError still NO_ERROR. Integration
            // problems are reported through rcIntegration, not through this return value.
            return vaSurfIntError;
        }


        /// <summary>
        /// Multiplies Om into each Cartesian component of dSVec and integrates every component over
        /// the two parameters, giving a 3×1 matrix. The numeric path evaluates one nested Int
        /// expression per component. The symbolic path keeps one return code per component.
        /// </summary>
        public static VASurfaceIntError calc_Int_OmdSVec(VAScalarField Om, VASurface S, MCIntegrationParameters[] mcIntPara, out MCMat resultMat, MCExpressionSimplify mcExpressionSimplify, out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
        {
            VASurfaceIntError vaSurfIntError = VASurfaceIntError.NO_ERROR;
            resultMat = null;
            rcIntegration = null;

            if (Om?.vaCoordSys == null
              || Om?.mcScalar == null
              || S?.a?.r_kart == null
              || mcIntPara == null
              || mcIntPara[0] == null || mcIntPara[1] == null)
            {
                return VASurfaceIntError.DATA_NULL_ERROR;
            }
            if (Om.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN && Om.vaCoordSys.getVACoordSysType() != S.a.vaCoordSys.getVACoordSysType())
            {
                return VASurfaceIntError.COORDSYS_SELECTION_ERROR;
            }
            if (mcExpressionSimplify == null)
            {
                return VASurfaceIntError.MISSING_MCEXPRESSION_ERROR;
            }

            MCScalar[] uScalar;
            MCFct[] uFct;
            MCSymTab st;
            MCOptions lOption = MCOptions.getMainOptionElement();
            MCIntegrationParameters mcIntegrationParameters_num = null;

            if (S.vaCh == null)
            {
                if (S.calc_Characteristics(new MCExpressionEval(mcExpressionSimplify)) != VASurfaceIntError.NO_ERROR)
                {
                    return VASurfaceIntError.ERROR_IN_CALCULATION_OF_DS;
                }
            }

            vaSurfIntError = prepareReplacementOf_xyz_toFct(mcExpressionSimplify, out uScalar, out uFct, S);
            if (vaSurfIntError != VASurfaceIntError.NO_ERROR)
            {
                return vaSurfIntError;
            }
            try
            {
                if (mcIntPara[0].hasNumericMethod() && mcIntPara[1].hasNumericMethod())
                {
                    mcIntegrationParameters_num = new MCIntegrationParameters();
                    mcIntegrationParameters_num.getNumericsFromOptions(lOption);
                    mcIntPara[0].fillOptionsWithNumerics(lOption);
                }
                changeAndCheckScalarsToFunctions(mcExpressionSimplify, uScalar, uFct);

                MCMat mat_Integral = new MCMat("OmdSVec_Vector");
                // mat_Integral receives Om times each Cartesian component of dSVec.
                MCMat.scalarProduct3D(S.vaCh.dSVec.v_kart, Om.mcScalar, mat_Integral, mcExpressionSimplify, 0);

                // Allocated before either path; each of its three entries is replaced below.
                resultMat = new MCMat("IntOmdS_result", 3, 1, true);
                if (mcIntPara[0].hasNumericMethod() && mcIntPara[1].hasNumericMethod())
                {
                    // Each component gets its own nested Int expression. The exception message
                    // names the component 1-based, e.g. [2] for i = 1.
                    for (int i = 0; i < 3; i++)
                    {
                        string mcExprIntegral = mat_Integral.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH);
                        for (int iPara = 0; iPara < 2; iPara++)
                        {
                            mcExprIntegral = "Int(" + mcExprIntegral + "," + mcIntPara[iPara].variable.name + ")" + "[" + mcIntPara[iPara].a.getStringValue(MCOptions.MCPrecision.HIGH) + "," + mcIntPara[iPara].b.getStringValue(MCOptions.MCPrecision.HIGH) + "]";
                        }
                        st = new MCExpressionEval(mcExpressionSimplify).eval(mcExprIntegral);
                        if (!st.isRealScalar())
                        {
                            throw new Exception("Integration ergab in der Komponente [" + (i + 1).ToString() + "] keinen reellen Skalar!");
                        }
                        resultMat.m[i, 0] = st.mcScalar.getCopy();
                    }
                    return vaSurfIntError;
                }


                // One code per component. Each component's two steps are combined into its slot by
                // the same rule as in calc_Int_OmdSLen.
                rcIntegration = new MCIntegration.MCIntegrationReturnCode[3];
                for (int i = 0; i < 3; i++)
                {
                    for (int iPara = 0; iPara < 2; iPara++)
                    {
                        if (iPara == 0)
                        {
                            mcIntPara[iPara].mcFct = new MCFct("IntegrationFct", mat_Integral.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH));
                        }
                        else
                        {
                            // Step 1 for component i integrates the simplified text of that
                            // component's step 0 result.
                            mcIntPara[iPara].mcFct = new MCFct("IntegrationFct", mcExpressionSimplify.simplify(resultMat.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH), 0).simplified_Str);
                        }
                        MCIntegration.MCIntegrationReturnCode lrcIntegration;
                        MCIntegrationResult mcIntegrationResult;
                        lrcIntegration = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionSimplify), mcIntPara[iPara], out mcIntegrationResult);
                        if (rcIntegration[i] == MCIntegration.MCIntegrationReturnCode.NO_ERROR || (lrcIntegration != MCIntegration.MCIntegrationReturnCode.NO_ERROR && lrcIntegration != MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION))
                        {
                            rcIntegration[i] = lrcIntegration;
                        }
                        resultMat.m[i, 0] = mcIntegrationResult.resultValue;
                        resultMat.m[i, 0].str_value = mcIntPara[iPara].isBestimmt ? mcIntegrationResult.bestimmtesIntegralResultStr : mcIntegrationResult.integralResultStr;
                    }
                }
            }
            finally
            {
                mcIntegrationParameters_num?.fillOptionsWithNumerics(lOption);

                for (int i = 0; i < 3; i++)
                {
                    if (uFct[i] != null)
                    {
                        mcExpressionSimplify.changeBackFctToScalar(uFct[i], uScalar[i]);
                    }
                }
            }
            // Reached only from the symbolic path; per-component problems are in rcIntegration and
            // the return value is NO_ERROR.
            return vaSurfIntError;
        }

        /// <summary>
        /// Integrates the constant 1 against dSLen by passing a scalar field of value 1.0 to
        /// calc_Int_OmdSLen. That field uses the basic Cartesian system, so the coordinate check
        /// there passes for any surface. All results and codes come from that method.
        /// </summary>
        public static VASurfaceIntError calc_Int_dSLen(VASurface S, MCIntegrationParameters[] mcIntPara, out MCScalar resultScalar, MCExpressionSimplify mcExpressionSimplify, out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
        {
            return calc_Int_OmdSLen(new VAScalarField("Om1_Field", new MCScalar(1.0), MCVarious.vaCoordSys_BasicKartesian), S, mcIntPara, out resultScalar, mcExpressionSimplify, out rcIntegration);
        }





        /// <summary>
        /// Multiplies each Cartesian component of F by the scalar element dSLen and integrates each
        /// component over the two parameters, giving a 3×1 matrix. It follows the same sequence of
        /// checks, option handling, substitution and cleanup as calc_Int_OmdSVec.
        /// </summary>
        public static VASurfaceIntError calc_Int_FdSLen(VAVectorField F, VASurface S, MCIntegrationParameters[] mcIntPara, out MCMat resultMat, MCExpressionSimplify mcExpressionSimplify, out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
        {
            VASurfaceIntError vaSurfIntError = VASurfaceIntError.NO_ERROR;
            resultMat = null;
            rcIntegration = null;

            // Unlike the scalar-field methods, F must also have its uvw components set.
            if (F?.vaCoordSys == null
              || !F.isUvwSet()
              || S?.a?.r_kart == null
              || mcIntPara == null
              || mcIntPara[0] == null || mcIntPara[1] == null)
            {
                return VASurfaceIntError.DATA_NULL_ERROR;
            }
            if (F.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN && F.vaCoordSys.getVACoordSysType() != S.a.vaCoordSys.getVACoordSysType())
            {
                return VASurfaceIntError.COORDSYS_SELECTION_ERROR;
            }
            if (mcExpressionSimplify == null)
            {
                return VASurfaceIntError.MISSING_MCEXPRESSION_ERROR;
            }

            MCScalar[] uScalar;
            MCFct[] uFct;
            MCSymTab st;
            MCOptions lOption = MCOptions.getMainOptionElement();
            MCIntegrationParameters mcIntegrationParameters_num = null;

            if (S.vaCh == null)
            {
                if (S.calc_Characteristics(new MCExpressionEval(mcExpressionSimplify)) != VASurfaceIntError.NO_ERROR)
                {
                    return VASurfaceIntError.ERROR_IN_CALCULATION_OF_DS;
                }
            }

            vaSurfIntError = prepareReplacementOf_xyz_toFct(mcExpressionSimplify, out uScalar, out uFct, S);
            if (vaSurfIntError != VASurfaceIntError.NO_ERROR)
            {
                return vaSurfIntError;
            }
            try
            {
                if (mcIntPara[0].hasNumericMethod() && mcIntPara[1].hasNumericMethod())
                {
                    mcIntegrationParameters_num = new MCIntegrationParameters();
                    mcIntegrationParameters_num.getNumericsFromOptions(lOption);
                    mcIntPara[0].fillOptionsWithNumerics(lOption);
                }
                changeAndCheckScalarsToFunctions(mcExpressionSimplify, uScalar, uFct);

                MCMat mat_Integral = new MCMat("FdSLen_Vector");
                // mat_Integral receives each Cartesian component of F times dSLen.
                MCMat.scalarProduct3D(F.v_kart, S.vaCh.dSLen, mat_Integral, mcExpressionSimplify, 0);

                resultMat = new MCMat("IntFdSLen_result", 3, 1, true);
                if (mcIntPara[0].hasNumericMethod() && mcIntPara[1].hasNumericMethod())
                {
                    for (int i = 0; i < 3; i++)
                    {
                        string mcExprIntegral = mat_Integral.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH);
                        for (int iPara = 0; iPara < 2; iPara++)
                        {
                            mcExprIntegral = "Int(" + mcExprIntegral + "," + mcIntPara[iPara].variable.name + ")" + "[" + mcIntPara[iPara].a.getStringValue(MCOptions.MCPrecision.HIGH) + "," + mcIntPara[iPara].b.getStringValue(MCOptions.MCPrecision.HIGH) + "]";
                        }
                        st = new MCExpressionEval(mcExpressionSimplify).eval(mcExprIntegral);
                        if (!st.isRealScalar())
                        {
                            throw new Exception("Integration ergab in der Komponente [" + (i + 1).ToString() + "] keinen reellen Skalar!");
                        }
                        resultMat.m[i, 0] = st.mcScalar.getCopy();
                    }
                    return vaSurfIntError;
                }


                rcIntegration = new MCIntegration.MCIntegrationReturnCode[3];
                for (int i = 0; i < 3; i++)
                {
                    for (int iPara = 0; iPara < 2; iPara++)
                    {
                        if (iPara == 0)
                        {
                            mcIntPara[iPara].mcFct = new MCFct("IntegrationFct", mat_Integral.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH));
                        }
                        else
                        {
                            mcIntPara[iPara].mcFct = new MCFct("IntegrationFct", mcExpressionSimplify.simplify(resultMat.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH), 0).simplified_Str);
                        }
                        MCIntegration.MCIntegrationReturnCode lrcIntegration;
                        MCIntegrationResult mcIntegrationResult;
                        lrcIntegration = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionSimplify), mcIntPara[iPara], out mcIntegrationResult);
                        if (rcIntegration[i] == MCIntegration.MCIntegrationReturnCode.NO_ERROR || (lrcIntegration != MCIntegration.MCIntegrationReturnCode.NO_ERROR && lrcIntegration != MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION))
                        {
                            rcIntegration[i] = lrcIntegration;
                        }
                        resultMat.m[i, 0] = mcIntegrationResult.resultValue;
                        resultMat.m[i, 0].str_value = mcIntPara[iPara].isBestimmt ? mcIntegrationResult.bestimmtesIntegralResultStr : mcIntegrationResult.integralResultStr;
                    }
                }
            }
            finally
            {
                mcIntegrationParameters_num?.fillOptionsWithNumerics(lOption);

                for (int i = 0; i < 3; i++)
                {
                    if (uFct[i] != null)
                    {
                        mcExpressionSimplify.changeBackFctToScalar(uFct[i], uScalar[i]);
                    }
                }
            }
            return vaSurfIntError;
        }

        /// <summary>
        /// Integrates the dot product of F with dSVec over the two parameters and returns one
        /// scalar. It has the same structure and return-code handling as calc_Int_OmdSLen.
        /// </summary>
        public static VASurfaceIntError calc_Int_FdSVec(VAVectorField F, VASurface S, MCIntegrationParameters[] mcIntPara, out MCScalar resultScalar, MCExpressionSimplify mcExpressionSimplify, out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
        {
            VASurfaceIntError vaSurfIntError = VASurfaceIntError.NO_ERROR;
            resultScalar = null;
            rcIntegration = null;

            if (F?.vaCoordSys == null
              || !F.isUvwSet()
              || S?.a?.r_kart == null
              || mcIntPara == null
              || mcIntPara[0] == null || mcIntPara[1] == null)
            {
                return VASurfaceIntError.DATA_NULL_ERROR;
            }
            if (F.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN && F.vaCoordSys.getVACoordSysType() != S.a.vaCoordSys.getVACoordSysType())
            {
                return VASurfaceIntError.COORDSYS_SELECTION_ERROR;
            }
            if (mcExpressionSimplify == null)
            {
                return VASurfaceIntError.MISSING_MCEXPRESSION_ERROR;
            }

            MCScalar[] uScalar;
            MCFct[] uFct;
            MCSymTab st;
            MCOptions lOption = MCOptions.getMainOptionElement();
            MCIntegrationParameters mcIntegrationParameters_num = null;

            if (S.vaCh == null)
            {
                if (S.calc_Characteristics(new MCExpressionEval(mcExpressionSimplify)) != VASurfaceIntError.NO_ERROR)
                {
                    return VASurfaceIntError.ERROR_IN_CALCULATION_OF_DS;
                }
            }

            vaSurfIntError = prepareReplacementOf_xyz_toFct(mcExpressionSimplify, out uScalar, out uFct, S);
            if (vaSurfIntError != VASurfaceIntError.NO_ERROR)
            {
                return vaSurfIntError;
            }
            try
            {
                if (mcIntPara[0].hasNumericMethod() && mcIntPara[1].hasNumericMethod())
                {
                    mcIntegrationParameters_num = new MCIntegrationParameters();
                    mcIntegrationParameters_num.getNumericsFromOptions(lOption);
                    mcIntPara[0].fillOptionsWithNumerics(lOption);
                }
                changeAndCheckScalarsToFunctions(mcExpressionSimplify, uScalar, uFct);

                MCScalar scal_Integral = new MCScalar();
                // A Cartesian F is dotted using Cartesian components. Otherwise F's system has the
                // surface's type, as checked above, and the dot product is taken from the uvw
                // components of both.
                if (F.vaCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN)
                {
                    MCMat.dotProduct3D(F.v_kart, S.vaCh.dSVec.v_kart, ref scal_Integral, mcExpressionSimplify, 0);
                }
                else
                {
                    MCMat.dotProduct3D(F.v_uvw, S.vaCh.dSVec.v_uvw, ref scal_Integral, mcExpressionSimplify, 0);
                }
                string mcExprIntegral = scal_Integral.getStringValue(MCOptions.MCPrecision.HIGH);

                if (mcIntPara[0].hasNumericMethod() && mcIntPara[1].hasNumericMethod())
                {
                    for (int iPara = 0; iPara < 2; iPara++)
                    {
                        mcExprIntegral = "Int(" + mcExprIntegral + "," + mcIntPara[iPara].variable.name + ")" + "[" + mcIntPara[iPara].a.getStringValue(MCOptions.MCPrecision.HIGH) + "," + mcIntPara[iPara].b.getStringValue(MCOptions.MCPrecision.HIGH) + "]";
                    }
                    st = new MCExpressionEval(mcExpressionSimplify).eval(mcExprIntegral);
                    if (!st.isRealScalar())
                    {
                        throw new Exception("Integration ergab keinen reellen Skalar!");
                    }
                    resultScalar = st.mcScalar.getCopy();
                    return vaSurfIntError;
                }


                // One code slot, combined across the two steps as in calc_Int_OmdSLen.
                rcIntegration = new MCIntegration.MCIntegrationReturnCode[1];
                for (int iPara = 0; iPara < 2; iPara++)
                {
                    if (iPara == 0)
                    {
                        mcIntPara[iPara].mcFct = new MCFct("IntegrationFct", mcExprIntegral);
                    }
                    else
                    {
                        mcIntPara[iPara].mcFct = new MCFct("IntegrationFct", mcExpressionSimplify.simplify(resultScalar.getStringValue(MCOptions.MCPrecision.HIGH), 0).simplified_Str);
                    }
                    MCIntegration.MCIntegrationReturnCode lrcIntegration;
                    MCIntegrationResult mcIntegrationResult;
                    lrcIntegration = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionSimplify), mcIntPara[iPara], out mcIntegrationResult);
                    if (rcIntegration[0] == MCIntegration.MCIntegrationReturnCode.NO_ERROR || (lrcIntegration != MCIntegration.MCIntegrationReturnCode.NO_ERROR && lrcIntegration != MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION))
                    {
                        rcIntegration[0] = lrcIntegration;
                    }
                    resultScalar = mcIntegrationResult.resultValue;
                    resultScalar.str_value = mcIntPara[iPara].isBestimmt ? mcIntegrationResult.bestimmtesIntegralResultStr : mcIntegrationResult.integralResultStr;
                }
            }
            finally
            {
                mcIntegrationParameters_num?.fillOptionsWithNumerics(lOption);

                for (int i = 0; i < 3; i++)
                {
                    if (uFct[i] != null)
                    {
                        mcExpressionSimplify.changeBackFctToScalar(uFct[i], uScalar[i]);
                    }
                }
            }
            // Reached only from the symbolic path, with vaSurfIntError still NO_ERROR.
            return vaSurfIntError;
        }


        /// <summary>
        /// Integrates the cross product of F with dSVec component by component over the two
        /// parameters, returning Cartesian components in a 3×1 matrix. Checks, option handling,
        /// substitution and cleanup match the other methods.
        /// </summary>
        public static VASurfaceIntError calc_Int_FxdSVec(VAVectorField F, VASurface S, MCIntegrationParameters[] mcIntPara, out MCMat resultMat, MCExpressionSimplify mcExpressionSimplify, out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
        {
            VASurfaceIntError vaSurfIntError = VASurfaceIntError.NO_ERROR;
            resultMat = null;
            rcIntegration = null;

            if (F?.vaCoordSys == null
              || !F.isUvwSet()
              || S?.a?.r_kart == null
              || mcIntPara == null
              || mcIntPara[0] == null || mcIntPara[1] == null)
            {
                return VASurfaceIntError.DATA_NULL_ERROR;
            }
            if (F.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN && F.vaCoordSys.getVACoordSysType() != S.a.vaCoordSys.getVACoordSysType())
            {
                return VASurfaceIntError.COORDSYS_SELECTION_ERROR;
            }
            if (mcExpressionSimplify == null)
            {
                return VASurfaceIntError.MISSING_MCEXPRESSION_ERROR;
            }

            MCScalar[] uScalar;
            MCFct[] uFct;
            MCSymTab st;
            MCOptions lOption = MCOptions.getMainOptionElement();
            MCIntegrationParameters mcIntegrationParameters_num = null;

            if (S.vaCh == null)
            {
                if (S.calc_Characteristics(new MCExpressionEval(mcExpressionSimplify)) != VASurfaceIntError.NO_ERROR)
                {
                    return VASurfaceIntError.ERROR_IN_CALCULATION_OF_DS;
                }
            }

            vaSurfIntError = prepareReplacementOf_xyz_toFct(mcExpressionSimplify, out uScalar, out uFct, S);
            if (vaSurfIntError != VASurfaceIntError.NO_ERROR)
            {
                return vaSurfIntError;
            }
            try
            {
                if (mcIntPara[0].hasNumericMethod() && mcIntPara[1].hasNumericMethod())
                {
                    mcIntegrationParameters_num = new MCIntegrationParameters();
                    mcIntegrationParameters_num.getNumericsFromOptions(lOption);
                    mcIntPara[0].fillOptionsWithNumerics(lOption);
                }
                changeAndCheckScalarsToFunctions(mcExpressionSimplify, uScalar, uFct);
                MCMat mat_Integral = new MCMat("FxdSVec_Vector");
                // A Cartesian F is crossed with dSVec using Cartesian components.
                if (F.vaCoordSys.getVACoordSysType() == VACoordSys.VACoordSys_Type.KARTESIAN)
                {
                    MCMat.crossProduct3D(F.v_kart, S.vaCh.dSVec.v_kart, mat_Integral, mcExpressionSimplify, 0);
                }
                else
                {
                    // For a non-Cartesian F, the uvw route is taken if either uvw vector has fewer
                    // than two non-zero entries, counted under lOption. That route crosses the uvw
                    // components and converts the result to Cartesian through a temporary field
                    // vector in F's coordinate system. Example: F's uvw components (f,0,0) have
                    // one non-zero, so the uvw route is used. With two or more non-zeros in both,
                    // the Cartesian components are crossed.
                    if (F.v_uvw.nrOfNotZeroes(lOption) < 2 || S.vaCh.dSVec.v_uvw.nrOfNotZeroes(lOption) < 2)
                    {
                        VAFieldVector temp_vec = new VAFieldVector("tmpFieldVector", F.vaCoordSys);
                        MCMat.crossProduct3D(F.v_uvw, S.vaCh.dSVec.v_uvw, temp_vec.v_uvw, mcExpressionSimplify, 0);
                        temp_vec.transfer_vUVW_To_vKart(mcExpressionSimplify);
                        // mat_Integral now refers to the temporary vector's Cartesian matrix,
                        // replacing the empty one created above, so both branches leave Cartesian
                        // components in it.
                        mat_Integral = temp_vec.v_kart;
                    }
                    else
                    {
                        MCMat.crossProduct3D(F.v_kart, S.vaCh.dSVec.v_kart, mat_Integral, mcExpressionSimplify, 0);
                    }
                }
                resultMat = new MCMat("IntFxdSVec_result", 3, 1, true);
                // The numeric path evaluates one nested Int expression per Cartesian component, as
                // in calc_Int_OmdSVec.
                if (mcIntPara[0].hasNumericMethod() && mcIntPara[1].hasNumericMethod())
                {
                    for (int i = 0; i < 3; i++)
                    {
                        string mcExprIntegral = mat_Integral.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH);
                        for (int iPara = 0; iPara < 2; iPara++)
                        {
                            mcExprIntegral = "Int(" + mcExprIntegral + "," + mcIntPara[iPara].variable.name + ")" + "[" + mcIntPara[iPara].a.getStringValue(MCOptions.MCPrecision.HIGH) + "," + mcIntPara[iPara].b.getStringValue(MCOptions.MCPrecision.HIGH) + "]";
                        }
                        st = new MCExpressionEval(mcExpressionSimplify).eval(mcExprIntegral);
                        if (!st.isRealScalar())
                        {
                            throw new Exception("Integration ergab in der Komponente [" + (i + 1).ToString() + "] keinen reellen Skalar!");
                        }
                        resultMat.m[i, 0] = st.mcScalar.getCopy();
                    }
                    return vaSurfIntError;
                }


                // One code per component; each component runs step 0 and then step 1 on its own
                // result.
                rcIntegration = new MCIntegration.MCIntegrationReturnCode[3];
                for (int i = 0; i < 3; i++)
                {
                    for (int iPara = 0; iPara < 2; iPara++)
                    {
                        if (iPara == 0)
                        {
                            mcIntPara[iPara].mcFct = new MCFct("IntegrationFct", mat_Integral.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH));
                        }
                        else
                        {
                            mcIntPara[iPara].mcFct = new MCFct("IntegrationFct", mcExpressionSimplify.simplify(resultMat.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH), 0).simplified_Str);
                        }
                        MCIntegration.MCIntegrationReturnCode lrcIntegration;
                        MCIntegrationResult mcIntegrationResult;
                        lrcIntegration = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionSimplify), mcIntPara[iPara], out mcIntegrationResult);
                        if (rcIntegration[i] == MCIntegration.MCIntegrationReturnCode.NO_ERROR || (lrcIntegration != MCIntegration.MCIntegrationReturnCode.NO_ERROR && lrcIntegration != MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION))
                        {
                            rcIntegration[i] = lrcIntegration;
                        }
                        resultMat.m[i, 0] = mcIntegrationResult.resultValue;
                        resultMat.m[i, 0].str_value = mcIntPara[iPara].isBestimmt ? mcIntegrationResult.bestimmtesIntegralResultStr : mcIntegrationResult.integralResultStr;
                    }
                }
            }
            finally
            {
                mcIntegrationParameters_num?.fillOptionsWithNumerics(lOption);

                for (int i = 0; i < 3; i++)
                {
                    if (uFct[i] != null)
                    {
                        mcExpressionSimplify.changeBackFctToScalar(uFct[i], uScalar[i]);
                    }
                }
            }
            // Reached only from the symbolic path; per-component outcomes are in rcIntegration and
            // the return value is NO_ERROR.
            return vaSurfIntError;
        }


    }
}
