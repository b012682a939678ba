// SCAFFOLD: placeholders for classes not written yet; each is replaced by its real file.
using System.Collections.Generic;
using System.Windows;

namespace MCAnalysis
{
  public class MCWindowOpSolveEquation : Window { public MCWindowOpSolveEquation(List<MCScalar> s, List<MCMat> m, List<MCFct> f) {} }
  public class MCWindowOpFctPbz : Window { public MCWindowOpFctPbz(List<MCScalar> s, List<MCMat> m, List<MCFct> f) {} }
}
