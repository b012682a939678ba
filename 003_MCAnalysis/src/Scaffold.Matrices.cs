// SCAFFOLD: placeholders for classes not written yet; each is replaced by its real file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

namespace MCAnalysis
{
  public class MCSolvingAxbIterativeParameters {
    public MCSolvingAxbIterativeParameters() {} public MCSolvingAxbIterativeParameters(MCSolvingAxbIterativeParameters cp) {}
    public int maxSteps; public double deltaPercentage, sorOmega;
    public void copyTo(MCSolvingAxbIterativeParameters p) { throw new NotImplementedException(); }
    public void getIterativeParametersFromOptions(MCOptions o) { throw new NotImplementedException(); }
  }

}
