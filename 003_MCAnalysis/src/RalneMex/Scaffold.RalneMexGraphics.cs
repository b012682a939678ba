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
}
