using System;
using System.Collections.Generic;
using System.Linq;

namespace MCAnalysis {
    /// <summary>
    /// Symbolic sums Sum(f,k)[k0,n]. Up to the number of steps the options allow, the sum is
    /// written out (f with k = k0, k0+1, ... simplified and added). Otherwise term by term: a
    /// term without k is multiplied by the number of steps, c*pow(k,p) gets the number sum of
    /// pow(k,p), and the factors with k that hold no other symbol are summed numerically.
    /// </summary>
    public static class MCSigma {

        public enum MCSigmaError {
            NOERROR = 0, NO_SYMBOLIC_SOLUTION, TOO_MANY_STEPS
        }

        public static MCSigmaError sigmaSumSymbolic(MCExpression mcExpr, MCSigmaParameters p) {
            MCExpressionSimplify simp = new MCExpressionSimplify(mcExpr);
            string f = MCExpression.prepareForProcessing(p.mcFct.fctStr), k = p.k.name;
            if (emptyOrWrittenOut(simp, p, f, false, out double count)) {
                return MCSigmaError.NOERROR;
            }
            double k0 = p.k0.d_value, n = p.n.d_value;
            bool inf = double.IsPositiveInfinity(n);
            if (!inf && count > p.maxStepsIfLimited) {
                return MCSigmaError.TOO_MANY_STEPS;
            }
            MCExpressionDerivative der = new MCExpressionDerivative(mcExpr);
            List<MCSymTerm> parts = new List<MCSymTerm>();
            foreach (MCSymTerm term in der.parseTerm(f, new[] { k }).expand().terms()) {
                List<MCSymTerm> c = term.factors().Where(x => !der.dependsOn(x, k)).ToList(), dep = term.factors().Where(x => der.dependsOn(x, k)).ToList();
                if (dep.Count == 0 && !inf) {
                    c.Add(MCSymTerm.Num(count));
                } else if (dep.Count == 1 && !inf && dep[0].powBase.kind == MCSymTerm.Kind.SYM && dep[0].powBase.name == k
                        && dep[0].powExp.kind == MCSymTerm.Kind.NUM && MCScalar.isGanzZahl(dep[0].powExp.num) && dep[0].powExp.num >= 0) {
                    double s = 0.0;
                    for (double i = 0; i < count; i++) {
                        s += Math.Pow(k0 + i, dep[0].powExp.num);
                    }
                    c.Add(MCSymTerm.Num(s));
                } else if (onlyIn(MCSymTerm.makeMul(dep), k)) {
                    c.Add(numeric(simp, "Sum", MCSymTerm.makeMul(dep), k, k0, inf ? k0 + p.maxStepsIfInfinity - 1 : n));
                } else {
                    return MCSigmaError.NO_SYMBOLIC_SOLUTION;
                }
                parts.Add(MCSymTerm.makeMul(c));
            }
            p.result = simp.simplify(MCSymTerm.makeAdd(parts).text(), p.level);
            return MCSigmaError.NOERROR;
        }

        /// <summary>
        /// The ways sums and products share before the term by term one: the number of steps
        /// (count); an empty range gives 0 or 1, a range the options let be written out is
        /// written out. True if p.result is set so.
        /// </summary>
        internal static bool emptyOrWrittenOut(MCExpressionSimplify simp, MCSumProductParameters p, string f, bool product, out double count) {
            double k0 = p.k0.d_value, n = p.n.d_value;
            bool inf = double.IsPositiveInfinity(n);
            count = n < k0 ? 0.0 : inf ? n : Math.Floor(n - k0) + 1.0;
            if (count == 0.0) {
                p.result = simp.simplify(product ? "1" : "0", p.level);
                return true;
            }
            if (inf ? p.expandIfInfinity : p.expandIfLimited && count <= p.expandNrOfStepsThreshold) {
                p.result = writtenOut(simp, f, p.k.name, k0, inf ? p.expandNrOfStepsIfInfinity : (int)count, product, p.level);
                return true;
            }
            return false;
        }

        /// <summary>
        /// f for k = k0, k0+1, ... (steps values) simplified, then added or multiplied: for each
        /// step k stands in the table as a constant, so it is written as its number (also in
        /// user functions).
        /// </summary>
        internal static MCSymTab writtenOut(MCExpressionSimplify simp, string f, string k, double k0, int steps, bool product, int level) {
            MCSymTab entry = simp.symLook(k);
            MCScalar org = entry.mcScalar;
            List<MCSymTab> r = new List<MCSymTab>();
            try {
                for (int i = 0; i < steps; i++) {
                    entry.mcScalar = new MCScalar(k, k0 + i, MCScalar.MCScalarType.CONSTANT);
                    r.Add(simp.simplify(f, level));
                }
            } finally {
                entry.mcScalar = org;
            }
            if (r.All(x => x.isScalar())) {
                return simp.simplify(string.Join(product ? "*" : "+", r.Select(x => "(" + x.simplified_Str + ")")), level);
            }
            if (!r.All(x => x.isMatrix())) {
                throw new Exception("Die Glieder von " + (product ? "Produkt" : "Summe") + " [" + MCExpression.limitedOnEPSL(f) + "] sind teils Skalare, teils Matrizen!");
            }
            MCMat acc = r[0].mcMat;
            foreach (MCSymTab x in r.Skip(1)) {
                MCMat res = new MCMat();
                MCMat.MCMatError rc = product ? MCMat.matProduct(acc, x.mcMat, res, simp, level) : MCMat.add(acc, x.mcMat, res, simp, level);
                if (rc != MCMat.MCMatError.NOERROR) {
                    throw new Exception("Fehler bei " + (product ? "Produkt" : "Summe") + " von Matrizen!\r\nrc = " + rc.ToString());
                }
                acc = res;
            }
            return new MCSymTab(f) { id = MCSymTab.MCExprId.MCMatrix, mcMat = acc };
        }

        /// <summary>
        /// True if t holds no other symbol than k and the built-in constants.
        /// </summary>
        internal static bool onlyIn(MCSymTerm t, string k) {
            HashSet<string> s = new HashSet<string>();
            t.collectSymbols(s);
            return s.All(x => x == k || MCExpression.isReservedName(x));
        }

        /// <summary>
        /// Sum or Product of t over k from k0 to n, computed by the evaluator.
        /// </summary>
        internal static MCSymTerm numeric(MCExpression mcExpr, string fct, MCSymTerm t, string k, double k0, double n) {
            MCSymTab st = new MCExpressionEval(mcExpr).eval(fct + "(" + t.text() + "," + k + ")[" + MCSymTerm.numText(k0) + "," + MCSymTerm.numText(n) + "]", 0);
            return st.mcScalar.isReal() ? MCSymTerm.Num(st.mcScalar.d_value) : MCSymTerm.parse(st.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false));
        }
    }

    /// <summary>
    /// Parameters of a symbolic sum or product: bounds k0, n (values and texts), index k, the
    /// summand or factor mcFct, and from the options how far it is written out or computed
    /// numerically.
    /// </summary>
    public abstract class MCSumProductParameters {

        public MCScalar k0, n, k;
        public int level;
        public MCFct mcFct;
        public MCSymTab result;
        public int maxStepsIfInfinity, maxStepsIfLimited, expandNrOfStepsIfInfinity, expandNrOfStepsThreshold;
        public bool expandIfInfinity, expandIfLimited;

        protected MCSumProductParameters() {
            k0 = new MCScalar(0.0);
            n = new MCScalar(0.0);
        }

        /// <summary>
        /// The source text of a bound, kept beside its value.
        /// </summary>
        public static string assignStrValue(string str) {
            return MCExpression.prepareForProcessing(str);
        }
    }

    public class MCSigmaParameters : MCSumProductParameters {

        public enum MCSigmaMethod {
            symbolisch = 0
        }

        public MCSigmaMethod method;

        public MCSigmaParameters() {
            method = MCSigmaMethod.symbolisch;
            getOptionParametersFrom(MCOptions.getMainOptionElement());
        }

        public void getOptionParametersFrom(MCOptions o) {
            maxStepsIfInfinity = o.sumNumericMaxStepsIfInfinity;
            maxStepsIfLimited = o.sumNumericMaxStepsIfLimited;
            expandIfInfinity = o.sumExpandIfInfinity;
            expandNrOfStepsIfInfinity = o.sumExpandNrOfStepsIfInfinity;
            expandIfLimited = o.sumExpandIfLimited;
            expandNrOfStepsThreshold = o.sumExpandNrOfStepsThreshold;
        }
    }
}
