// SCAFFOLD: placeholders for classes not written yet; each is replaced by its real file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

namespace MCAnalysis
{
  public static partial class MCPolynom {
    public enum MCPolynomOperationError { UNDEF, NO_ERROR, EXCEPTION, TASK_CANCELED_BY_USER, HAS_NOT_GANZZAHL_POWERS, HAS_NEGATIVE_POWER_ELEMENT, HAS_COMPLEX_POWERS,
                                          HAS_COMPLEX_COEFFICIENTS, NO_POLYNOM_IN_NUMERATOR, NO_POLYNOM_IN_DENOMINATOR, ERROR_IN_ZERODETECTION }
    public class MCZeroDetectionParameters { public MCZeroDetectionParameters() {} public void getParamsForEvsCalculation(MCOptions o) { throw new NotImplementedException(); } }
  }
  public class MCSolvingAxbIterativeParameters {
    public MCSolvingAxbIterativeParameters() {} public MCSolvingAxbIterativeParameters(MCSolvingAxbIterativeParameters cp) {}
    public int maxSteps; public double deltaPercentage, sorOmega;
    public void copyTo(MCSolvingAxbIterativeParameters p) { throw new NotImplementedException(); }
    public void getIterativeParametersFromOptions(MCOptions o) { throw new NotImplementedException(); }
  }

}
