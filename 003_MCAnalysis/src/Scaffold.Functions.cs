// SCAFFOLD: placeholders for classes not written yet; each is replaced by its real file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

namespace MCAnalysis
{
  public static partial class MCIntegration {
    public static MCIntegrationReturnCode doNumericIntegration(MCExpressionEval e, MCIntegrationParameters p, out double[][,] data, out MCMat result) { throw new NotImplementedException(); }
  }
  public static partial class MCDerivative {
    public enum MCDerivativeReturnCode { UNDEF, NO_ERROR, EXCEPTION, ABORTBYUSER }
    public static MCDerivativeReturnCode doNumericDerivativeCalculation(MCExpressionEval e, MCNumericDerivativeParameters p, out MCMat result) { throw new NotImplementedException(); }
    public static MCDerivativeReturnCode doNumericDerivativeCalculation(MCExpressionEval e, MCNumericDerivativeParameters p, out MCScalar result) { throw new NotImplementedException(); }
  }
  public class MCNumericDerivativeParameters {
    public class MCElement { public MCElement() {} public MCScalar diffVarScalar; public MCFct diffVarAbFct; public double h; }
    public MCNumericDerivativeParameters() {}
    public MCElement[] m; public int n; public MCFct mcFct; public MCMat mcMat;
    public MCNumericDerivativeParameters getCopy() => throw new NotImplementedException();
    public string getVarName(int i) => throw new NotImplementedException();
    public bool hasEqualVarNames() => throw new NotImplementedException();
    public bool isAbstractFct(int i) => throw new NotImplementedException();
  }
  public static class MCZeroDetection {
    public enum MCDetectionMethod { INTERVALL = 0, REGULA_FALSI = 1, SECANT = 2, NEWTON = 3, BAIRSTOW = 4, BAIRSTOW_ALL = 5 }
    public enum MCZeroDetectionError { UNDEF, ALLOK, EXCEPTION, ThreadCancel, ERROR_INTERVALL }
    public static MCZeroDetectionError getZeroIntersections(MCNumericZeroParameters p) => throw new NotImplementedException();
  }
  public class MCNumericZeroParameters {
    public MCNumericZeroParameters() {}
    public MCZeroDetection.MCDetectionMethod mcMethod; public int maxSteps; public double percentDelta, zeroFxTolerance;
    public MCFct mcFct, mcAbFct; public MCScalar t; public MCExpressionEval mcExpressionEval;
    public double[] x1; public MCScalar[] solution, fx0; public MCScalar[][] data;
    public MCNumericZeroParameters getCopy() => throw new NotImplementedException();
    public void getNumericOptionParametersFrom(MCNumericZeroParameters p) { throw new NotImplementedException(); }
    public void getZeroDetectionParametersFromOptions(MCOptions o) { throw new NotImplementedException(); }
  }
  public static partial class MCPolynom {
    public static MCPolynomOperationError polynomDivision(MCExpressionPlausibility e, MCPbzParameters p) => throw new NotImplementedException();
  }
  public class MCPbzParameters {
    public MCPbzParameters() {}
    public string Px, Qx, tx, resultStr; public MCFct mcAbFct;
    public MCPbzParameters getCopy() => throw new NotImplementedException();
  }
  public class MCPlot2DContainer { }
}
