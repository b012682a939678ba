/*
 * Computes volume integrals over a VAVolume: a scalar field times dV, dV alone, and a vector field
 * times dV, each done as a nested numeric evaluation or as three symbolic integration steps in a
 * row. Every public entry point validates its inputs, makes sure the volume's characteristics
 * (including dV) are computed, and then temporarily redefines the basic Cartesian coordinate
 * symbols in the shared expression object as functions taken from the volume's Cartesian position
 * vector. It may also replace the global numeric integration options. A finally block undoes both
 * changes, so they are reverted on normal return, early return inside the try, and exceptions
 * alike.
 */
using System;

using static MCAnalysis.MCExpressionIntegration;
using static MCAnalysis.MCMat;
using static MCAnalysis.MCVarious;
using static MCAnalysis.MCIntegration;
using static MCAnalysis.MCOptions;



namespace MCAnalysis
  {
  public static class VAVolumeIntegration
    {
    /// <summary>
    /// Kinds of volume integral: scalar field times dV, vector field times dV, another field kind
    /// times dV, and dV alone.
    /// </summary>
    public enum VAIntegral_Type
      {
      UNDEF, OM_DV, F_DV, A_DV, DV
      }


    /// <summary>
    /// Negative values report cancellation, exceptions or an undefined state, NO_ERROR is zero, and
    /// the positive codes name the check that failed.
    /// </summary>
    public enum VAVolumeIntError
      {
      CANCELLED_BY_USER = -3, EXCEPTION = -2, UNDEF = -1, NO_ERROR, 
      ERROR_UNDEFINED_METHOD,
      DATA_NULL_ERROR,
      COORDSYS_SELECTION_ERROR, VOLUME_INTEGRATION_COORDSYSDEF_ERROR,
      COORDSYS_PARAMETER_NOSCALAR_ERROR, MISSING_MCEXPRESSION_ERROR,
      ERROR_IN_CALCULATION_OF_DV, ERROR_IN_NR_OF_NUMERIC_INTEGRATION,
      };  //  Fehlercodes von VAVolumeInt..


    /// <summary>
    /// For each of the three basic Cartesian names, the symbol must already exist as a scalar. The
    /// matching row of the volume's Cartesian position vector becomes a function of that name if
    /// its text does not depend on the name itself. Otherwise the text must equal the name exactly,
    /// in which case the coordinate stays a plain scalar and uFct[i] remains null. Any other text
    /// refers to itself and is rejected as a coordinate definition error.
    /// </summary>
    static private VAVolumeIntError prepareReplacementOf_xyz_toFct(MCExpression mcExpression, out MCScalar[] uScalar,
                                              out MCFct[] uFct, VAVolume V)
      {
      MCSymTab mcSymTab;

      uScalar = new MCScalar[3];
      uFct = new MCFct[3];

      for (int i = 0; i < 3; i++)
        {
        mcSymTab = mcExpression.symLook(vaCoordSys_BasicKartesian.u[i]);
        // A symbol that is missing or not a scalar ends the preparation here; the arrays are
        // already allocated, so callers can still index them.
        if (mcSymTab?.isScalar() != true) return VAVolumeIntError.COORDSYS_PARAMETER_NOSCALAR_ERROR;
        uScalar[i] = mcSymTab.mcScalar;
        uFct[i] = null;
        string str = V.a.r_kart.m[i, 0].getStringValue();
        if (mcExpression.isReallyIndependentOf(str, vaCoordSys_BasicKartesian.u[i]))
          uFct[i] = new MCFct(vaCoordSys_BasicKartesian.u[i], str);
        else if (String.Compare(str, vaCoordSys_BasicKartesian.u[i]) != 0)
          return VAVolumeIntError.VOLUME_INTEGRATION_COORDSYSDEF_ERROR;
        }

      return VAVolumeIntError.NO_ERROR;
      }   //  end of prepareReplacementOf_xyz_toFct(


    /// <summary>
    /// Puts the prepared functions in place of the coordinate scalars and then checks every
    /// coordinate, replaced or not, for recursive definitions. Because the replacement happens
    /// before the exception can be thrown, callers run this inside their try so that the finally
    /// block reverts the swap.
    /// </summary>
    static private void changeAndCheckScalarsToFunctions(MCExpression mcExpression,   MCScalar[] uScalar,   MCFct[] uFct)
      {
      for (int i = 0; i < 3; i++) // Skalare auf Funktionen setzen
        if (uFct[i] != null)
          mcExpression.changeScalarToFct(uScalar[i], uFct[i]);

      for (int i = 0; i < 3; i++) // Abfrage auf Endlosschleifen
        {
        if ((uFct[i] == null ? uScalar[i]?.checkForEndlessLoop(mcExpression, uScalar[i].name)
                             : uFct[i].checkForEndlessLoop(mcExpression, uFct[i].name)) == true)
          throw new Exception("Für [" + uScalar[i].name + "] wurde in den Definitionslisten eine" +
                              " (rekursive) Endlos-Schleife entdeckt!\r\nÄndern Sie in dem benutzten Koordinatensystem die " +
                              "Definitionen für x(u,v,w), y(u,v,w) und z(u,v,w) so, dass sie voneinander unabhängig sind!");
        } //  for (int i = 0;

      }  //  end of changeAndCheckScalarsToFunctions(



    /// <summary>
    /// calc_Int_OmdV berechnet die Integral-Fkt.: int(Om*dV)
    /// </summary>
    public static VAVolumeIntError calc_Int_OmdV(VAScalarField Om, VAVolume V,
                                           MCIntegrationParameters[] mcIntPara, out MCScalar resultScalar,
                                           MCExpressionSimplify mcExpressionSimplify,
                                           out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
      {
      resultScalar = null;
      rcIntegration = null;

      // Every null check here runs before any state changes, so an early return leaves the
      // expression object and the options untouched.
      if (Om?.vaCoordSys == null || Om.mcScalar == null || V?.a?.r_kart == null
                                                        || mcIntPara == null || mcIntPara[0] == null
                                                        || mcIntPara[1] == null || mcIntPara[2] == null)
        return VAVolumeIntError.DATA_NULL_ERROR;

      // The field must be Cartesian or use the same coordinate system type as the volume's
      // position vector.
      if (Om.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN && Om.vaCoordSys.getVACoordSysType() != V.a.vaCoordSys.getVACoordSysType())
        return VAVolumeIntError.COORDSYS_SELECTION_ERROR;

      if (mcExpressionSimplify == null)
        return VAVolumeIntError.MISSING_MCEXPRESSION_ERROR;


      //  Jetzt wird geprüft, ob für alle 3 Integrationsvariablen entweder eine numerische oder
      //  symbolische Integration durchgeführt werden soll.
      //  Ist es gemischt, kehren wir mit einem Fehlercode zurück.
      bool hasNumeric = false;
      bool hasAnalytic = false;

      for (int i = 0; i < 3; i++)
        {
        if (mcIntPara[i].hasNumericMethod() == true)
          hasNumeric = true;
        else
          hasAnalytic = true;
        }

      // At least one of the two flags is set after three iterations, so they are equal only when
      // the methods are mixed: numeric, numeric, analytic sets both flags and is rejected.
      if (hasNumeric == hasAnalytic)
        return VAVolumeIntError.ERROR_IN_NR_OF_NUMERIC_INTEGRATION;


      MCOptions opt = MCOptions.getMainOptionElement();

      MCIntegrationParameters para = null;

      // dV is taken from the volume's characteristics, which are computed on demand and cached in
      // V.vaCh.
      if (V.vaCh == null)
        if (V.calc_Characteristics(new MCExpressionEval(mcExpressionSimplify)) != VAVolume.VAVolume_Error.NO_ERROR)
          return VAVolumeIntError.ERROR_IN_CALCULATION_OF_DV;

      VAVolumeIntError rz = VAVolumeIntError.NO_ERROR;  //  return code

      rz = prepareReplacementOf_xyz_toFct(mcExpressionSimplify, out MCScalar[] uScalar, out MCFct[] uFct, V);
      if (rz != VAVolumeIntError.NO_ERROR) return rz;

      try
        {
        // The current global numeric settings are saved in para before the settings of the first
        // parameter set are written into the options; para stays null for symbolic runs, so the
        // finally block restores options only when they were replaced.
        if (mcIntPara[0].hasNumericMethod() == true)
          {
          para = new MCIntegrationParameters();
          para.getNumericsFromOptions(opt);
          mcIntPara[0].fillOptionsWithNumerics(opt);
          }

        changeAndCheckScalarsToFunctions(mcExpressionSimplify, uScalar, uFct); // Skalare auf Funktionen setzen

        MCExpression.doOperation(out string str, MCExpression.MCExprSymbolicOp.MCOP_MUL,
                    Om.mcScalar.getStringValue(),
                    V.vaCh.dV.getStringValue());

        // The integrand is the simplified product of the field's expression and dV, computed after
        // the coordinate swap so that it uses the substituted coordinate functions.
        string funcStr = mcExpressionSimplify.simplify(str).simplified_Str;

        if (mcIntPara[0].hasNumericMethod() == true)
          {
          // Wraps the integrand three times, so mcIntPara[0] gives the innermost integral:
          // Int(Int(Int(f,v0)[a0,b0],v1)[a1,b1],v2)[a2,b2].
          for (int i = 0; i < 3; i++)
            funcStr = "Int(" + funcStr + "," + mcIntPara[i].variable.name + ")[" +
                              mcIntPara[i].a.getStringValue() + "," +
                              mcIntPara[i].b.getStringValue() + "]";

          MCSymTab calcVal = new MCExpressionEval(mcExpressionSimplify).eval(funcStr);

          if (!calcVal.isRealScalar())
            throw new Exception("Integration ergab keinen reellen Skalar!");

          resultScalar = calcVal.mcScalar.getCopy();
          // Returning here still runs the finally block, which restores the options and the
          // coordinate scalars.
          return rz;
          } // if (mcIntPara[0].hasNumericMethod()

        MCIntegration.MCIntegrationReturnCode tRCode;

        // A single slot holds the combined return code of all three symbolic steps.
        rcIntegration = new MCIntegrationReturnCode[1];

        for (int i = 0; i < 3; i++)
          {
          // The first step integrates the integrand; each later step integrates the simplified
          // text of the previous step's result with respect to the next variable.
          if (i == 0) mcIntPara[i].mcFct = new MCFct("IntegrationFct", funcStr);
          else mcIntPara[i].mcFct = new MCFct("IntegrationFct", mcExpressionSimplify.simplify(resultScalar.getStringValue()).simplified_Str);

          tRCode = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionSimplify),
                                                mcIntPara[i], out MCIntegrationResult mcIntegrationResult);

          // The stored code is replaced while it still equals NO_ERROR, or when the new code is an
          // error other than PARTIALLY_OR_COMPLETELY_NO_SOLUTION. Once an error has been stored, a
          // later partial-solution code does not overwrite it.
          if (rcIntegration[0] == MCIntegration.MCIntegrationReturnCode.NO_ERROR
              || (tRCode != MCIntegration.MCIntegrationReturnCode.NO_ERROR
                  && tRCode != MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION))
            rcIntegration[0] = tRCode;

          resultScalar = mcIntegrationResult.resultValue;
          // The result text is the definite form when this parameter set is marked definite, and
          // the indefinite form otherwise; the next step builds its integrand from this text.
          resultScalar.str_value = mcIntPara[i].isBestimmt ? mcIntegrationResult.bestimmtesIntegralResultStr
                                                           : mcIntegrationResult.integralResultStr;
          }  //  for (int i = 0;..

        }  //  try

      finally
        {
        para?.fillOptionsWithNumerics(opt);

        // Restoring only the coordinates that were replaced mirrors the swap in
        // changeAndCheckScalarsToFunctions.
        for (int i = 0; i < 3; i++)  // Funktionen zurück auf Skalare setzen
          if (uFct[i] != null)
            mcExpressionSimplify.changeBackFctToScalar(uFct[i], uScalar[i]);
        }

      return rz;
      }  //  end of calc_Int_OmdV()


    /// <summary>
    /// calc_Int_dV berechnet die Integral-Fkt.: int(dV)
    /// </summary>
    public static VAVolumeIntError calc_Int_dV(VAVolume V,
                                           MCIntegrationParameters[] mcIntPara, out MCScalar resultScalar,
                                           MCExpressionSimplify mcExpressionSimplify,
                                           out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
      {
      // Integrates the constant field 1.0 defined in the basic Cartesian system, so the integrand
      // reduces to dV and the coordinate system check always passes.
      return calc_Int_OmdV(new VAScalarField("Om1_Field", new MCScalar(1.0), (VACoordSys)vaCoordSys_BasicKartesian),
                          V, mcIntPara, out resultScalar, mcExpressionSimplify, out rcIntegration);
      }   //  end of calc_Int_dV()


    /// <summary>
    /// calc_Int_FdV berechnet die Integral-Fkt.: int(F*dV)
    /// </summary>
    public static VAVolumeIntError calc_Int_FdV(VAVectorField F, VAVolume V,
                                           MCIntegrationParameters[] mcIntPara, out MCMat resultMat,
                                           MCExpressionSimplify mcExpressionSimplify,
                                           out MCIntegration.MCIntegrationReturnCode[] rcIntegration)
      {
      VAVolumeIntError rCode = VAVolumeIntError.NO_ERROR;

      resultMat = null;
      rcIntegration = null;


      // Apart from the null checks, the vector field must have both its uvw and its Cartesian
      // components set.
      if (F?.vaCoordSys == null || !F.isUvwSet() || !F.isKartSet() || V?.a?.r_kart == null
                               || mcIntPara == null || mcIntPara[0] == null || mcIntPara[1] == null
                               || mcIntPara[2] == null)
        return VAVolumeIntError.DATA_NULL_ERROR;

      if (F.vaCoordSys.getVACoordSysType() != VACoordSys.VACoordSys_Type.KARTESIAN && F.vaCoordSys.getVACoordSysType() != V.a.vaCoordSys.getVACoordSysType())
        return VAVolumeIntError.COORDSYS_SELECTION_ERROR;


      if (mcExpressionSimplify == null)
        return VAVolumeIntError.MISSING_MCEXPRESSION_ERROR;


      //  Jetzt wird geprüft, ob für alle 3 Integrationsvariablen entweder eine numerische oder
      //  symbolische Integration durchgeführt werden soll.
      //  Ist es gemischt, kehren wir mit einem Fehlercode zurück.
      bool hasNumeric = false;
      bool hasAnalytic = false;

      for (int i = 0; i < 3; i++)
        {
        if (mcIntPara[i].hasNumericMethod() == true)
          hasNumeric = true;
        else
          hasAnalytic = true;
        }

      if (hasNumeric == hasAnalytic)
        return VAVolumeIntError.ERROR_IN_NR_OF_NUMERIC_INTEGRATION;


      // The option handling, characteristics and coordinate swap below follow the same order as in
      // calc_Int_OmdV, with each of the three components integrated separately.
      MCOptions opt = MCOptions.getMainOptionElement();

      MCIntegrationParameters para = null;

      if (V.vaCh == null)
        if (V.calc_Characteristics(new MCExpressionEval(mcExpressionSimplify)) != VAVolume.VAVolume_Error.NO_ERROR)
          return VAVolumeIntError.ERROR_IN_CALCULATION_OF_DV;


      if ((rCode = prepareReplacementOf_xyz_toFct(mcExpressionSimplify, out MCScalar[] uScalar,
                                     out MCFct[] uFct, V)) != VAVolumeIntError.NO_ERROR) return rCode;

      try
        {
        if (mcIntPara[0].hasNumericMethod() == true)
          {
          para = new MCIntegrationParameters();
          para.getNumericsFromOptions(opt);
          mcIntPara[0].fillOptionsWithNumerics(opt);
          } //  if (mcIntPara[0].hasNumericMethod()..

        changeAndCheckScalarsToFunctions(mcExpressionSimplify, uScalar, uFct);  // Skalare auf Funktionen setzen


        MCMat mat1 = new MCMat("FdV_Vector");

        // mat1 receives from scalarProduct3D the integrand components, which are read below as
        // rows 0 to 2 of column 0.
        scalarProduct3D(F.v_kart, V.vaCh.dV, mat1, mcExpressionSimplify);


        // The 3x1 result holds one integral per component.
        resultMat = new MCMat("IntFdV_result", 3, 1, true);


        if (mcIntPara[0].hasNumericMethod() == true)
          {
          // Each component is evaluated on its own; the first component that does not give a real
          // scalar throws, and results already stored stay in resultMat.
          for (int comp = 0; comp < 3; comp++)
            {
            string funcStr = mat1.m[comp, 0].getStringValue();
            for (int i = 0; i < 3; i++)
              funcStr = "Int(" + funcStr + "," + mcIntPara[i].variable.name + ")["
                                + mcIntPara[i].a.getStringValue() + ","
                                + mcIntPara[i].b.getStringValue() + "]";

            MCSymTab calcVal = new MCExpressionEval(mcExpressionSimplify).eval(funcStr);

            if (!calcVal.isRealScalar())
              throw new Exception("Integration ergab in der Komponente [" + (comp + 1).ToString()
                                + "] keinen reellen Skalar!");

            resultMat.m[comp, 0] = calcVal.mcScalar.getCopy();
            } //  for (int comp = 0; comp < 3..

          return rCode;
          } // if (mcIntPara[0].hasNumericMethod()


        MCIntegration.MCIntegrationReturnCode tRCode;

        // Three slots, one combined return code per component, each updated by the same rule as in
        // calc_Int_OmdV.
        rcIntegration = new MCIntegrationReturnCode[3];

        for (int comp = 0; comp < 3; comp++)
          {
          for (int i = 0; i < 3; i++)
            {
            // For each component the first step integrates that component of mat1, and each later
            // step integrates the previous result stored in the same row of resultMat.
            if (i == 0)
              mcIntPara[i].mcFct = new MCFct("IntegrationFct", mat1.m[comp, 0].getStringValue());
            else
              mcIntPara[i].mcFct = new MCFct("IntegrationFct",
                                        mcExpressionSimplify.simplify(resultMat.m[comp, 0].getStringValue()).simplified_Str);

            tRCode = MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(mcExpressionSimplify),
                                                  mcIntPara[i], out MCIntegrationResult mcIntegrationResult);

            if (rcIntegration[comp] == MCIntegration.MCIntegrationReturnCode.NO_ERROR
                || (tRCode != MCIntegration.MCIntegrationReturnCode.NO_ERROR
                    && tRCode != MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION))
              rcIntegration[comp] = tRCode;

            resultMat.m[comp, 0] = mcIntegrationResult.resultValue;
            resultMat.m[comp, 0].str_value = mcIntPara[i].isBestimmt ? mcIntegrationResult.bestimmtesIntegralResultStr
                                                                     : mcIntegrationResult.integralResultStr;
            }  //  for (int i = 0;..
          } // for (int comp = 0;..
        }  //  try

      finally
        {
        // Restores the saved global options first, then turns the coordinate functions back into
        // the original scalars.
        para?.fillOptionsWithNumerics(opt);

        for (int i = 0; i < 3; i++)  // Funktionen zurück auf Skalare setzen
          if (uFct[i] != null)
            mcExpressionSimplify.changeBackFctToScalar(uFct[i], uScalar[i]);
        }

      return rCode;
      }  //  end of calc_Int_FdV()


    }  //  public static class VAVolumeIntegration

  }  //  namespace
