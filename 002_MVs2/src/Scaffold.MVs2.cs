// SCAFFOLD: placeholders for classes not written yet; each is replaced by its real file.
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using MCAnalysis;
using MVc2;

namespace MVs2
{
  public class MVModel {
    public MVModel() {}
    public List<MCScalar> mcScalarList; public MVComment mvComment;
    public bool readFromFile(BinaryReader r, int[] objectCounter) => throw new NotImplementedException();
  }
  public class MVComment { public string commentsText; public bool openCommentDialogAtLoad; }
  public class MVVersionNumber {
    public MVVersionNumber() {}
    public bool readFromFile(BinaryReader r) => throw new NotImplementedException();
    public bool isThisApplication() => throw new NotImplementedException();
    public int getMainVersionNr() => throw new NotImplementedException();
    public string getVersionString() => throw new NotImplementedException();
    public static int VersionCompare(MVVersionNumber a, MVVersionNumber b) => throw new NotImplementedException();
  }
  public static class MVUpwardPortables { public static MVVersionNumber mvVersionNumber_currentFileFormat, mvVersionNumber_currentCode; }
  public class MVSinglePlot : IEquatable<MVSinglePlot> {
    public enum MVSinglePlotType { FUNCTION }
    public enum MVSinglePlotError { NO_ERROR, LOG_SCALE_BUT_NEGATIVE_DATA, TOO_MANY_STEPS_ERROR, CANCELLED_ERROR, GENERAL_ERROR }
    public class MVCalcParams { public MVCoordSys cs; public List<MCScalar> mcScalarList; }
    public const int Const_MaxSteps = 2000;
    public MVSinglePlot() {} public MVSinglePlot(string name) {}
    public string name; public bool visible; public MVPen mvPen; public MVLegendData mvLegend;
    public double[,] dataPt; public bool hasDrawableData;
    public bool Equals(MVSinglePlot o) => throw new NotImplementedException();
    public virtual MVSinglePlot getCopy() => throw new NotImplementedException();
    public void copyTo(MVSinglePlot cp) { throw new NotImplementedException(); }
    public virtual void writeToFile(BinaryWriter w) { throw new NotImplementedException(); }
    public virtual bool readFromFile(BinaryReader r) => throw new NotImplementedException();
    public virtual MVSinglePlotType getSinglePlotType() => throw new NotImplementedException();
    public virtual bool isVariableInPlot(string k) => throw new NotImplementedException();
    public virtual int exchangeSymbolFromTo(string oldSymbol, string newSymbol) => throw new NotImplementedException();
    public virtual MVSinglePlotError prepareSinglePlot(MVCalcParams p, out string rc_str) { throw new NotImplementedException(); }
    public bool isFunction() => throw new NotImplementedException(); public bool isDataset() => throw new NotImplementedException();
  }
  public class MVPen {
    public enum MVCurveStyle { MVLINEAR, MVSTAIRS, MVCROSSES, MVCIRCLES, MVBARS_VERTICAL }
    public string color; public DashStyle dashStyle; public MVCurveStyle curveStyle; public float width;
    public void copyTo(MVPen p) { throw new NotImplementedException(); }
  }
  public class MVLegendData { public MVLegendData() {} public bool active; public string text; public int position; public void copyTo(MVLegendData l) { throw new NotImplementedException(); } }
  public class MVDatasetDefinition : MVSinglePlot {
    public MVDatasetDefinition() {}
    public string path, separator; public int total_columns, x_column, y_column;
    public void copyTo(MVDatasetDefinition d) { throw new NotImplementedException(); }
  }
  public static class MVExpression {
    public static IFormatProvider cultureProvider;
    public static bool getDoubleFromString(string s, out double d) { throw new NotImplementedException(); }
    public static string getValueString(double d, string fmt = null) => throw new NotImplementedException();
    public static string getPreparedNameString(string s) => throw new NotImplementedException();
    public static string getPreparedPlotNameString(string s) => throw new NotImplementedException();
    public static string prepareForProcessing(string s) => throw new NotImplementedException();
    public static bool isValidName(string s, ref string err) => throw new NotImplementedException();
    public static bool isValidPlotName(string s, ref string err) => throw new NotImplementedException();
  }
  public static class MVVarious { public static void showStdExceptionMessage(Exception exc, string msgFirst = "", string msgPast = "") { throw new NotImplementedException(); } }
  public static class ImportMVs21_TransferBridge {
    public enum ImportMVs21Error { NO_ERROR }
    public static ImportMVs21Error transfer(MVModel dst, MVs2_Version1.MVModel src, bool withStdRalneMexOptions, int[] objectCounter, out string rcStr) { throw new NotImplementedException(); }
  }
}
namespace MVs2_Version1
{
  public class MVModel { public MVModel() {} public bool readFromFile(BinaryReader r) => throw new NotImplementedException(); }
}
