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
  public class MVModel {
    public MVModel() {}
    public List<MCScalar> mcScalarList; public List<MVSinglePlot> mvSinglePlotList; public List<MVGraphics> mvGraphicsList; public MVGraphics mvGraphics;
    public MVs2.MVComment mvComment; public MCOptions mcOptions; public MVOptions mvOptions;
    public void initMVGraphics() { throw new NotImplementedException(); }
    public void Clear() { throw new NotImplementedException(); }
    public void adjustGraphicsPlotNames() { throw new NotImplementedException(); }
    public void adjustPlotsGraphicsNames() { throw new NotImplementedException(); }
    public void AddAndMerge(MVModel readIn, int[] objectCounter, bool replace) { throw new NotImplementedException(); }
    public void AddMergeAndCheckForDragAndDrop(MVModel readIn, int[] objectCounter, bool replace) { throw new NotImplementedException(); }
    public bool hasAddFct() => throw new NotImplementedException(); public bool hasConstants() => throw new NotImplementedException(); public bool hasGraphics() => throw new NotImplementedException(); public bool hasSinglePlots() => throw new NotImplementedException();
    public bool hasDragAndDropData() => throw new NotImplementedException();
    public bool checkForUsedVariable(string name, ref string plots) => throw new NotImplementedException();
    public bool isUnusedConstant(MCScalar s) => throw new NotImplementedException();
    public bool readFromFile(BinaryReader r, int[] objectCounter) => throw new NotImplementedException();
    public void writeToFile(BinaryWriter w) { throw new NotImplementedException(); }
    public void writeToTempFileForDragAndDrop(BinaryWriter w) { throw new NotImplementedException(); }
    public static string getReadInfoStringAboutDroppedObjects(int[] objectCounter) => throw new NotImplementedException();
  }

  public class MVOptions {
    public MVOptions() {}
    public static MVOptions getMainOptionElement() => throw new NotImplementedException();
    public static void setMainOptionElement(MVOptions o) { throw new NotImplementedException(); }
    public RalneMexMethod.MVMethodType ralneMex1MethodType, ralneMexNMethodType, ralneMexSysMethodType;
    public int ralneMex1NrOfDirFieldX, ralneMex1NrOfDirFieldY;
    public bool replaceElementsAtLoad, replaceElementsAtImport;
  }

  public static class MVUpwardPortables { public static MVVersionNumber mvVersionNumber_currentFileFormat, mvVersionNumber_currentCode, mvctVersionNumber_currentDragAndDropFormat; }

  public class MVSinglePlot : IEquatable<MVSinglePlot> {
    public enum MVSinglePlotType { FUNCTION, PARAMFCT, DATASET, DGL1GEW, DGL2GEW, DGLNGEW, DGLSYSGEW, DGLADDFCT }
    public enum MVSinglePlotError { UNDEF = -1, NO_ERROR = 0, CANCELLED_BY_USER, EXCEPTION }
    public class MVCalcParams { public MVCalcParams(MVModel m, MVGraphics g) {} public MVCoordSys cs; }
    public MVSinglePlot() {} public MVSinglePlot(string name) {}
    public string name; public bool visible; public MVPen mvPen; public MVLegendData mvLegend; public List<string> mvGraphicNamesList;
    public double[,] dataPt; public bool hasDrawableData;
    public bool Equals(MVSinglePlot o) => throw new NotImplementedException();
    public virtual MVSinglePlot getCopy() => throw new NotImplementedException();
    public virtual MVSinglePlotType getSinglePlotType() => throw new NotImplementedException();
    public string getPlotTypeInfoString() => throw new NotImplementedException();
    public virtual string getPlotYNameString() => throw new NotImplementedException();
    public bool isFunction() => throw new NotImplementedException(); public bool isParameterFct() => throw new NotImplementedException(); public bool isDataset() => throw new NotImplementedException();
    public bool isDgl1Gew() => throw new NotImplementedException(); public bool isDgl2Gew() => throw new NotImplementedException(); public bool isDglNGew() => throw new NotImplementedException(); public bool isDglSysGew() => throw new NotImplementedException();
    public bool isDglGew() => throw new NotImplementedException(); public bool isDglAddFct() => throw new NotImplementedException();
    public virtual int exchangeSymbolFromTo(string oldSymbol, string newSymbol) => throw new NotImplementedException();
    public virtual MVSinglePlotError prepareSinglePlot(MVCalcParams p, out string rcStr) { throw new NotImplementedException(); }
  }

  public class MVFctDefinition : MVSinglePlot {
    public MVFctDefinition() {} public MVFctDefinition(string name, RalneMexGew host, MVAddDglFct addFct) {}
    public MCFct mcFct; public string variable; public double xmin, xmax; public int steps;
    public void copyTo(MVFctDefinition cp) { throw new NotImplementedException(); }
  }
  public class MVParameterFct : MVSinglePlot {
    public enum MVtStyle { LINEAR, LOGARITHM }
    public MVParameterFct() {}
    public string variable_t; public MCFct mcFctXt, mcFctYt; public double tmin, tmax; public int steps; public MVtStyle tStyle;
    public void copyTo(MVParameterFct cp) { throw new NotImplementedException(); }
  }
  public class MVDatasetDefinition : MVSinglePlot {
    public MVDatasetDefinition() {}
    public string path, separator; public int total_columns, x_column, y_column;
    public void copyTo(MVDatasetDefinition cp) { throw new NotImplementedException(); }
  }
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

  public class MVPen {
    public enum MVCurveStyle { MVLINEAR, MVSTAIRS, MVCROSSES, MVCIRCLES, MVBARS_VERTICAL }
    public MVPen() {}
    public string color; public DashStyle dashStyle; public MVCurveStyle curveStyle; public float width;
    public void copyTo(MVPen p) { throw new NotImplementedException(); } public MVPen getCopy() => throw new NotImplementedException(); public bool isDifferentFrom(MVPen p) => throw new NotImplementedException();
  }
  public class MVLegendData {
    public MVLegendData() {}
    public bool active; public string text; public int position;
    public void copyTo(MVLegendData l) { throw new NotImplementedException(); } public MVLegendData getCopy() => throw new NotImplementedException(); public bool isDifferentFrom(MVLegendData l) => throw new NotImplementedException();
  }

  public static class MVExpression {
    public enum RCDouble {
      OK,
      // OK: AddConst, Appearance, DglNGewInitialConditions, DglSystemGew, ParameterFunction, DglGewVerfahren. OKAY: Dgl1Gew. FCT_TRUE: DglNGew.
      // RC_OK: AppearancePlot, Dataset. INoError: Legend. Ok: LegendPlot. ok: Cosys. rcOK: Function (all MVForm*.cs in 001)
      OKAY = OK, FCT_TRUE = OK, RC_OK = OK, INoError = OK, Ok = OK, ok = OK, rcOK = OK,
    }
    public static Regex rxUserSymbol;
    public static RCDouble getDoubleFromStringWithErrorCode(string s, out double d, MCExpressionEval e) { throw new NotImplementedException(); }
    public static string getValueString(double d, string fmt = null) => throw new NotImplementedException();
    public static string getValueString(MCScalar s, string fmt = null) => throw new NotImplementedException();
    public static string getValueStringForTextFile(double d, string fmt) => throw new NotImplementedException();
    public static string getPreparedNameString(string s) => throw new NotImplementedException();
    public static string getPreparedPlotNameString(string s) => throw new NotImplementedException();
    public static string getPreparedGraphicsNameString(string s) => throw new NotImplementedException();
    public static bool isValidName(string s, ref string err, string label = null) => throw new NotImplementedException();
    public static bool isValidPlotName(string s, ref string err) => throw new NotImplementedException();
    public static bool isValidGraphicsName(string s, ref string err) => throw new NotImplementedException();
    public static string prepareForProcessing(string s) => throw new NotImplementedException();
    public static string limitedOnEPSL(string s, int maxLength) => throw new NotImplementedException();
  }

  public class MVTextBoxGreek : UserControl {
    public enum MVGreekLetterOrder { smallFirst }
    public MVTextBoxGreek() {}
    public TextBox textBox;
    public bool AcceptsReturn { get; set; } public bool AcceptsTab { get; set; } public bool IsReadOnly { get; set; }
    public int MaxLength { get; set; } public ScrollBars ScrollBars { get; set; } public bool WordWrap { get; set; }
    public MVGreekLetterOrder mvGreekLetterOrder { get; set; }
    public void setStyleToFormulaBox() { throw new NotImplementedException(); }
  }

  public class MVFormGraphics {
    public class MVCalculationObjPassed_Base {
      public enum MVCalcPurpose { UNDEF, DRAW_PICTUREBOX, DRAW_EMFFILE, DRAW_EMFCLIPBOARD, UPDATE_TABLE, EXPORT_TABLE }
      public MVCalculationObjPassed_Base(MVCalcPurpose purpose) {}
      public MVCalcPurpose purpose; public MVSinglePlot.MVSinglePlotError rc; public string excStr, fileName;
      public List<MVSinglePlot> mvPlotList; public MVSinglePlot.MVCalcParams mvCalcParams;
    }
    public MVFormGraphics(MVGraphics g, PictureBox pBox) {}
    public void drawingSetup(int menuHeight) { throw new NotImplementedException(); }
    public void drawCoordinateSystem(Graphics g) { throw new NotImplementedException(); }
    public void drawSinglePlot(Graphics g, MVSinglePlot p) { throw new NotImplementedException(); }
    public void drawSinglePlot_DirectionField(Graphics g, RalneMex1Gew p) { throw new NotImplementedException(); }
    public void drawSinglePlot_DglSystem(Graphics g, RalneMexSysGew p) { throw new NotImplementedException(); }
    public void drawAddFctPlots(Graphics g, RalneMexGew p) { throw new NotImplementedException(); }
    public void drawLegend(Graphics g, List<MVSinglePlot> plots) { throw new NotImplementedException(); }
  }

  public class MCDglGew {
    public enum MCSolutionError { UNDEF = -1, NO_ERROR = 0, CANCELLED_BY_USER, EXCEPTION, OK = NO_ERROR /* NO_ERROR: MVFormPlotOverview. OK: MVFormDglAddFcts */ }
    public MCSolutionError computeSolutions(out List<MCAddDglFct> addFcts, out string rcStr) { throw new NotImplementedException(); }
  }
  public class MCDglNGew : MCDglGew { public MCDglNGew(RalneMexGew dgl, List<MCScalar> scalars) {} }
  public class MCDglSysGew : MCDglGew { public MCDglSysGew(RalneMexSysGew dgl, List<MCScalar> scalars) {} }

  public static class ImportMVs2_TransferBridge {
    public enum ImportMVs2Error { NO_ERROR }
    public static ImportMVs2Error transfer(MVModel dst, MVs2.MVModel src, bool replaceElementsAtImport, int[] transferedObjects, out string rcStr) { throw new NotImplementedException(); }
  }
  public static class ImportMCAna_TransferBridge {
    public enum ImportMCAnaError { NO_ERROR }
    public static ImportMCAnaError transfer(MVGraphics g, MVModel dst, MCAnaModel src, out string rcStr) { throw new NotImplementedException(); }
  }

  public class MVFormDgl2Gew : Form { public MVFormDgl2Gew(object sender, MVModel model, List<MVSinglePlot> plots, string plotName = null) {} }
}
