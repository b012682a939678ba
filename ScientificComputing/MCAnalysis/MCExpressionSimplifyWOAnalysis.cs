using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MCAnalysis {
    /// <summary>
    /// Simplification without analysis, for the results of derivatives and integrals: the calls
    /// Diff, Diff2, DiffN, Int, Sum and Product left in them (derivatives of abstract functions,
    /// integrals without a solution) are not computed again but kept as they stand, as symbolic
    /// operands; everything around them is simplified as usual.
    /// </summary>
    public class MCExpressionSimplifyWOAnalysis : MCExpressionSimplify {

        private static readonly Regex rxAnalysisCall = new Regex(@"(?<![A-Za-z0-9_\u0370-\u03FF])(?:Diff2|DiffN|Diff|Int|Sum|Product)\(", RegexOptions.Compiled);
        private int placeholderCount;

        public MCExpressionSimplifyWOAnalysis(MCExpression mcExpr) : base(mcExpr) {
        }

        /// <summary>
        /// Each such call (with its bounds) stands as a symbolic scalar in the table for the time
        /// of the simplification; its text is put back in the result.
        /// </summary>
        public override MCSymTab simplify(string str, int level = 0) {
            if (string.IsNullOrEmpty(str) || !rxAnalysisCall.IsMatch(str)) {
                return base.simplify(str, level);
            }
            List<MCSymTab> placeholders = new List<MCSymTab>();
            string s = str;
            try {
                for (Match m = rxAnalysisCall.Match(s); m.Success; m = rxAnalysisCall.Match(s, m.Index + 1)) {
                    int end = findClosingBracket(s, m.Index + m.Length - 1);
                    if (end < 0) {
                        break;
                    }
                    while (end + 1 < s.Length && s[end + 1] == '[' && findClosingBracket(s, end + 1) > 0) {
                        end = findClosingBracket(s, end + 1);
                    }
                    MCSymTab ph = new MCSymTab("_woa" + placeholderCount++) { id = MCSymTab.MCExprId.MCScalar };
                    ph.mcScalar = new MCScalar(ph.name, s.Substring(m.Index, end + 1 - m.Index));
                    placeholders.Add(ph);
                    mcSymTabList.Insert(0, ph);
                    s = s.Substring(0, m.Index) + ph.name + s.Substring(end + 1);
                }
                MCSymTab res = base.simplify(s, level);
                foreach (MCSymTab ph in placeholders) {
                    exchangeSymbols(ref res.simplified_Str, ph.name, ph.mcScalar.str_value);
                }
                if (res.name == s) {
                    res.name = str;
                }
                return res;
            } finally {
                foreach (MCSymTab ph in placeholders) {
                    mcSymTabList.Remove(ph);
                }
            }
        }
    }
}
