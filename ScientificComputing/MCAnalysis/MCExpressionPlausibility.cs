using System;
using System.Collections.Generic;
using System.Linq;

namespace MCAnalysis {
    /// <summary>
    /// Brings a symbolic text into the canonical form that is shown and stored: numbers and
    /// constants folded, equal factors joined to powers (x*x*x gives pow(x,3)), equal terms
    /// joined (a*b+a*b gives 2*a*b), one fraction per term. For INTEGRATION products of sums are
    /// also multiplied out, so that a polynomial is a sum of powers. Also splits a term into
    /// numerator and denominator.
    /// </summary>
    public class MCExpressionPlausibility : MCExpression {

        public enum MCPlbPurpose {
            NOT_SPECIAL = 0, INTEGRATION = 1
        }

        public enum MCPlausibilityTermType {
            FRACTION = 0, PRODUCT, SUM, SINGLE
        }

        /// <summary>
        /// A term as it is written: str, its type and its sign.
        /// </summary>
        public class MCPlausibilityTerm {
            public bool negative;
            public string str;
            private readonly MCPlausibilityTermType termType;

            public MCPlausibilityTerm(MCPlausibilityTermType t, string str, bool negative) {
                termType = t;
                this.str = str;
                this.negative = negative;
            }

            public MCPlausibilityTermType getTermType() {
                return termType;
            }
        }

        /// <summary>
        /// A term num/den (without its sign).
        /// </summary>
        public class MCPlausibilityTermFraction : MCPlausibilityTerm {
            public string num, den;

            public MCPlausibilityTermFraction(string str, bool negative, string num, string den) : base(MCPlausibilityTermType.FRACTION, str, negative) {
                this.num = num;
                this.den = den;
            }
        }

        private readonly MCPlbPurpose purpose;

        public MCExpressionPlausibility(MCExpression mcExpr, MCPlbPurpose purpose = MCPlbPurpose.NOT_SPECIAL) : base(mcExpr) {
            this.purpose = purpose;
        }

        /// <summary>
        /// The canonical text of str (same value).
        /// </summary>
        public string checkPlausibility(string str) {
            MCSymTerm t = MCSymTerm.parse(prepareForProcessing(str), this);
            return (purpose == MCPlbPurpose.INTEGRATION ? t.expand() : t).text();
        }

        /// <summary>
        /// Every symbolic element of the matrix gets its canonical text (in place).
        /// </summary>
        public MCMat checkPlausibility(MCMat mat) {
            foreach (MCScalar el in mat.m) {
                if (el != null && el.isSymbolic()) {
                    el.str_value = checkPlausibility(el.str_value);
                }
            }
            return mat;
        }

        /// <summary>
        /// The type of the term as it is written: a sum, or a fraction (factors after '/' in the
        /// denominator), a product or a single operand, with its leading signs.
        /// </summary>
        public MCPlausibilityTerm getTermTypeData(string str) {
            string s = prepareForProcessing(str);
            List<KeyValuePair<char, string>> ops = MCSymTerm.topLevelOperands(s);
            if (ops.Any(o => o.Key == '+' || o.Key == '-')) {
                return new MCPlausibilityTerm(MCPlausibilityTermType.SUM, s, false);
            }
            bool negative = false;
            List<string> num = new List<string>(), den = new List<string>();
            foreach (KeyValuePair<char, string> o in ops) {
                negative ^= isNegative(o.Value, out string operand);
                (o.Key == '/' ? den : num).Add(operand);
            }
            if (den.Count > 0) {
                return new MCPlausibilityTermFraction(s, negative, string.Join("*", num), den.Count > 1 ? "(" + string.Join("*", den) + ")" : den[0]);
            }
            return new MCPlausibilityTerm(num.Count > 1 ? MCPlausibilityTermType.PRODUCT : MCPlausibilityTermType.SINGLE, s, negative);
        }

        /// <summary>
        /// A product or fraction as one fraction: nested fractions and factors with a
        /// denominator are joined (a*(b/c) gives a*b/c). Other terms stay as they are.
        /// </summary>
        public MCPlausibilityTerm unifyProductOrFractionTerm(MCPlausibilityTerm term) {
            if (term.getTermType() == MCPlausibilityTermType.SUM) {
                return term;
            }
            if (MCSymTerm.parse(term.str, this).fraction(out string num, out string den, out bool negative)) {
                return new MCPlausibilityTermFraction(term.str, negative, num, den);
            }
            return term;
        }
    }
}
