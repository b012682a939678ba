// SCAFFOLD: placeholders for classes not written yet; each is replaced by its real file.
using System.Collections.Generic;
using System.Windows;

namespace MCAnalysis
{
  public class MCWindowDefSymbolRename : Window { public enum MCListTypeIndex { UNDEF, SCALAR, MATRIX, FCT, VAELEMENT } public MCWindowDefSymbolRename(MCAnaModel m, string n, MCListTypeIndex t) {} }
  public class MCWindowDefSymbolCopy : Window { public enum MCListTypeIndex { UNDEF, SCALAR, MATRIX, FCT, VAELEMENT } public MCWindowDefSymbolCopy(MCAnaModel m, string n, MCListTypeIndex t) {} }
}
