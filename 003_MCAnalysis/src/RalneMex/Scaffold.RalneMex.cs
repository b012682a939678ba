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
    public class MVCalcParams { public MVCalcParams(MVModel m, MVGraphics g) {} public MVCoordSys cs; public List<MCScalar> mcScalarList; }
    public const int Const_MaxSteps = 5000;
    // base record of every plot: subclasses call base.writeToFile / base.readFromFile first, then write their own tagged block (as 002 MVFctDefinition does)
    public virtual void writeToFile(BinaryWriter bw) { throw new NotImplementedException(); }
    public virtual bool readFromFile(BinaryReader br) => throw new NotImplementedException();
    public void copyTo(MVSinglePlot cp) { throw new NotImplementedException(); }
    // creates an empty plot of the type (used by MVModel when reading; every plot type, the differential equations included)
    public static MVSinglePlot createSinglePlot(MVSinglePlotType t) => throw new NotImplementedException();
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


  public static class ImportMVs2_TransferBridge {
    public enum ImportMVs2Error { NO_ERROR }
    public static ImportMVs2Error transfer(MVModel dst, MVs2.MVModel src, bool replaceElementsAtImport, int[] transferedObjects, out string rcStr) { throw new NotImplementedException(); }
  }
  public static class ImportMCAna_TransferBridge {
    public enum ImportMCAnaError { NO_ERROR }
    public static ImportMCAnaError transfer(MVGraphics g, MVModel dst, MCAnaModel src, out string rcStr) { throw new NotImplementedException(); }
  }

}
