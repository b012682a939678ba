// SCAFFOLD: placeholders for classes not written yet; each is replaced by its real file.
using System.Collections.Generic;
using System.Windows;

namespace MCAnalysis
{
  public class MCWindowOpSolveEquation : Window { public MCWindowOpSolveEquation(List<MCScalar> s, List<MCMat> m, List<MCFct> f) {} }
  public class MCWindowOpFctPbz : Window { public MCWindowOpFctPbz(List<MCScalar> s, List<MCMat> m, List<MCFct> f) {} }
  public class MCWindowVAOpSpaceCurve : Window { public MCWindowVAOpSpaceCurve(List<MCScalar> s, List<MCMat> m, List<MCFct> f, List<VAElement> va, string name) {} }
  public class MCWindowVAOpBasicSurfaceIntegral : Window { public MCWindowVAOpBasicSurfaceIntegral(List<MCScalar> s, List<MCMat> m, List<MCFct> f, List<VAElement> va) {} }
  public class MCWindowVAOpBasicVolumeIntegral : Window { public MCWindowVAOpBasicVolumeIntegral(List<MCScalar> s, List<MCMat> m, List<MCFct> f, List<VAElement> va) {} }
  public class MCWindowDefSymbolRename : Window { public enum MCListTypeIndex { UNDEF, SCALAR, MATRIX, FCT, VAELEMENT } public MCWindowDefSymbolRename(MCAnaModel m, string n, MCListTypeIndex t) {} }
  public class MCWindowDefSymbolCopy : Window { public enum MCListTypeIndex { UNDEF, SCALAR, MATRIX, FCT, VAELEMENT } public MCWindowDefSymbolCopy(MCAnaModel m, string n, MCListTypeIndex t) {} }
}
