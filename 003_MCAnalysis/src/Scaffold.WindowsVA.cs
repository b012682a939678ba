// SCAFFOLD: placeholders for classes not written yet; each is replaced by its real file.
using System.Collections.Generic;
using System.Windows;

namespace MCAnalysis
{
  public class MCWindowVAOpSpaceCurve : Window { public MCWindowVAOpSpaceCurve(List<MCScalar> s, List<MCMat> m, List<MCFct> f, List<VAElement> va, string name) {} }
  public class MCWindowVAOpBasicSurfaceIntegral : Window { public MCWindowVAOpBasicSurfaceIntegral(List<MCScalar> s, List<MCMat> m, List<MCFct> f, List<VAElement> va) {} }
  public class MCWindowVAOpBasicVolumeIntegral : Window { public MCWindowVAOpBasicVolumeIntegral(List<MCScalar> s, List<MCMat> m, List<MCFct> f, List<VAElement> va) {} }
}
