// SCAFFOLD: placeholders for classes not written yet; each is replaced by its real file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace MCAnalysis
{
  public class MCExpressionIntegration : MCExpression { public MCExpressionIntegration() {} public MCExpressionIntegration(MCExpression e) {} }
  public class MCExpressionPlausibility : MCExpression {
    public enum MCPlbPurpose { NOT_SPECIAL, INTEGRATION }
    public enum MCPlausibilityTermType { FRACTION }
    public class MCPlausibilityTerm { public bool negative; public MCPlausibilityTermType getTermType() => throw new NotImplementedException(); }
    public class MCPlausibilityTermFraction : MCPlausibilityTerm { public string num, den; }
    public MCExpressionPlausibility(MCExpression e, MCPlbPurpose p = MCPlbPurpose.NOT_SPECIAL) {}
    public string checkPlausibility(string s) => throw new NotImplementedException();
    public MCMat checkPlausibility(MCMat m) => throw new NotImplementedException();
    public MCPlausibilityTerm getTermTypeData(string s) => throw new NotImplementedException();
    public MCPlausibilityTerm unifyProductOrFractionTerm(MCPlausibilityTerm t) => throw new NotImplementedException();
  }
  public class MCExpressionDerivative : MCExpression {
    public class MCDerResult { public string str; public MCMat mcMat; public bool isString() => throw new NotImplementedException(); public bool isMatrix() => throw new NotImplementedException(); }
    public MCExpressionDerivative(MCExpression e) {}
    public MCDerResult derive(string f, string var, bool b1, bool b2) => throw new NotImplementedException();
    public MCDerResult derive(MCMat f, string var, bool b1, bool b2) => throw new NotImplementedException();
    public MCDerResult deriveTwice(string f, string v1, string v2, bool b1, bool b2) => throw new NotImplementedException();
    public MCDerResult deriveTwice(MCMat f, string v1, string v2, bool b1, bool b2) => throw new NotImplementedException();
    public MCDerResult deriveN(string f, string v, int n, bool b1, bool b2) => throw new NotImplementedException();
    public MCDerResult deriveN(MCMat f, string v, int n, bool b1, bool b2) => throw new NotImplementedException();
  }
  public class MCExpressionSimplifyWOAnalysis : MCExpressionSimplify { public MCExpressionSimplifyWOAnalysis(MCExpression e) : base(e) {} }
  public static partial class MCIntegration {
    public static MCIntegrationReturnCode doSymbolicIntegration(MCExpressionIntegration e, MCIntegrationParameters p, out MCIntegrationResult r) { throw new NotImplementedException(); }
  }
  public static class MCSigma { public enum MCSigmaError { NOERROR } public static MCSigmaError sigmaSumSymbolic(MCExpression e, MCSigmaParameters p) => throw new NotImplementedException(); }
  public class MCSigmaParameters { public enum MCSigmaMethod { symbolisch } public MCScalar k0, n, k; public int level; public MCFct mcFct; public MCSigmaMethod method; public MCSymTab result;
    public void getOptionParametersFrom(MCOptions o) { throw new NotImplementedException(); } public static string assignStrValue(string s) => throw new NotImplementedException(); }
  public static class MCProduct { public enum MCProductError { NOERROR } public static MCProductError productSymbolic(MCExpression e, MCProductParameters p) => throw new NotImplementedException(); }
  public class MCProductParameters { public enum MCProductMethod { symbolisch } public MCScalar k0, n, k; public int level; public MCFct mcFct; public MCProductMethod method; public MCSymTab result;
    public void getOptionParametersFrom(MCOptions o) { throw new NotImplementedException(); } public static string assignStrValue(string s) => throw new NotImplementedException(); }

  public class MCExpressionStringLogic { }
  public class MCExpressionMatrixLogic { }
}
