// SCAFFOLD: placeholders for classes not written yet; each is replaced by its real file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MCAnalysis;
using MVc2;

namespace RalneMex
{
  public class MVAddDglFct : MVSinglePlot {
    public enum MVAddFctType { UNDEF = 0, USERS_SYMBOLIC_FCT, PRIM_NUM_ADDFCT, COMPUTED_HOM_SOL, COMPUTED_NONHOM_SOL, COMPUTED_FULL_SOL }
    public MVAddDglFct() {} public MVAddDglFct(string name, MVFctDefinition fct) {} public MVAddDglFct(MCAddDglFct mcAddFct) {}
    public MVAddFctType mvAddFctType; public MCFct mcFct; public List<MCScalar> mcScalarList;
    public bool isSymbolicUserFct() => throw new NotImplementedException(); public bool isNumericUserFct() => throw new NotImplementedException(); public bool isFullSolution() => throw new NotImplementedException(); public bool isDrawable() => throw new NotImplementedException();
    public string getAddFctTypeInfoString() => throw new NotImplementedException();
    public bool isAsLocalConstantInUse(string name, RalneMexGew host) => throw new NotImplementedException();
    public void copyTo(MVAddDglFct cp) { throw new NotImplementedException(); }
  }

  public class RalneMexGew : MVSinglePlot {
    public RalneMexGew() {} public RalneMexGew(RalneMexGew host, MVAddDglFct addFct) {}
    public List<RalneMexMethod> mvMethodList; public List<MVAddDglFct> mvAddFctList; public RalneMexMethod.MVMethodType mvMethodType;
    public int nrOfDirFieldX, nrOfDirFieldY; public int nth_order;
    public string variable; public double xmin, xmax, h, x0;
    public int steps => throw new NotImplementedException();
    public bool isSymbolic() => throw new NotImplementedException();
    public int getAddFctArrayOffset() => throw new NotImplementedException();
    public string getDiff_N_name(int i) => throw new NotImplementedException();
  }
  public class RalneMex1Gew : RalneMexGew {
    public RalneMex1Gew() {} public RalneMex1Gew(RalneMex1Gew cp, RalneMexMethod.MVMethodType t) {}
    public MCFct mcDglFct, mcYFct; public double y0;
    public void copyTo(RalneMex1Gew cp) { throw new NotImplementedException(); }
  }
  public class RalneMex2Gew : RalneMexGew {
    public RalneMex2Gew(RalneMex2Gew cp, RalneMexMethod.MVMethodType t) {}
    public string buildDglStrForOverview() => throw new NotImplementedException();
  }
  public class RalneMexNGew : RalneMexGew {
    public RalneMexNGew() {} public RalneMexNGew(RalneMexNGew cp, RalneMexMethod.MVMethodType t) {}
    public MCFct mcDglFct_F, mcYFct; public MCScalar[] y0;
    public void copyTo(RalneMexNGew cp) { throw new NotImplementedException(); }
  }
  public class RalneMexSysGew : RalneMexGew {
    public class RalneMexSysFct {
      public enum RalneMexSysGewCoordSys { NONE, LEFT }
      public RalneMexSysFct(string name) {} public RalneMexSysFct(RalneMexSysFct cp) {}
      public string name; public int nth_order; public MCScalar[] y0; public MVPen mvPen; public MVLegendData mvLegend; public RalneMexSysGewCoordSys visibleInCoordSys;
      public void resizeOrder(int n) { throw new NotImplementedException(); }
      public string getDiff_N_name(int i) => throw new NotImplementedException();
      public RalneMexSysFct getCopy() => throw new NotImplementedException(); public void copyTo(RalneMexSysFct cp) { throw new NotImplementedException(); }
    }
    public RalneMexSysGew() {} public RalneMexSysGew(RalneMexSysGew cp, RalneMexMethod.MVMethodType t) {}
    public MCMat A, rt; public MCFct[] mcYFctSys; public List<RalneMexSysFct> ralneMexSysFctList;
    public void copyTo(RalneMexSysGew cp) { throw new NotImplementedException(); }
  }

  public class RalneMexMethod {
    public enum MVMethodType { DIRECTION_FIELD = 1, EULER, EULER_IMPROVED, HEUN, RUNGE_KUTTA, MIDPOINT, MILNE_SIMPSON, ADAMS_BASHFORTH, SYMBOLIC, NUMERIC_ADDFCT, SYMBOLIC_FULL_SOLUTION }
    public RalneMexMethod(MVMethodType t, string colorName, float width, DashStyle ds, string legendText, Int16 id) {}
    public MVMethodType mvMethodType; public string typeName; public MVPen mvPen; public MVLegendData mvLegend;
    public RalneMexMethod getCopy() => throw new NotImplementedException();
    public bool isDirectionField() => throw new NotImplementedException(); public bool isEuler() => throw new NotImplementedException(); public bool isEulerImproved() => throw new NotImplementedException(); public bool isHeun() => throw new NotImplementedException();
    public bool isRungeKutta() => throw new NotImplementedException(); public bool isMidPoint() => throw new NotImplementedException(); public bool isMilneSipson() => throw new NotImplementedException(); public bool isAdamsBashforth() => throw new NotImplementedException();
    public bool isSymbolic() => throw new NotImplementedException(); public bool isNumericAddFct() => throw new NotImplementedException(); public bool isSymbolicFullSolution() => throw new NotImplementedException();
    public static string getMethodInfoString(MVMethodType t) => throw new NotImplementedException();
  }
  public class MCDglGew {
    public enum MCSolutionError { UNDEF = -1, NO_ERROR = 0, CANCELLED_BY_USER, EXCEPTION, OK = NO_ERROR /* NO_ERROR: MVFormPlotOverview. OK: MVFormDglAddFcts */ }
    public MCSolutionError computeSolutions(out List<MCAddDglFct> addFcts, out string rcStr) { throw new NotImplementedException(); }
  }
  public class MCDglNGew : MCDglGew { public MCDglNGew(RalneMexGew dgl, List<MCScalar> scalars) {} }
  public class MCDglSysGew : MCDglGew { public MCDglSysGew(RalneMexSysGew dgl, List<MCScalar> scalars) {} }
  public class MVFormDgl2Gew : Form { public MVFormDgl2Gew(object sender, MVModel model, List<MVSinglePlot> plots, string plotName = null) {} }
}
