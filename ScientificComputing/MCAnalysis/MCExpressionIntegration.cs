using System;
using System.Collections.Generic;
using System.Linq;

namespace MCAnalysis {
    /// <summary>
    /// Symbolic integration by rules: constant factors, sums term by term (products of sums
    /// multiplied out), powers and polynomials, the elementary functions, each also of a linear
    /// argument (a*x+b, divided by the slope a), and powers c^(a*x+b). A term no rule reaches is
    /// left as Int(term,x).
    /// </summary>
    public class MCExpressionIntegration : MCExpression {

        /// <summary>
        /// Antiderivatives F(_u) of the functions of one argument.
        /// </summary>
        private static readonly Dictionary<string, MCSymTerm> antiderivatives = new Dictionary<string, string> {
            { "sin", "-cos(_u)" }, { "cos", "sin(_u)" }, { "tan", "-ln(abs(cos(_u)))" }, { "cot", "ln(abs(sin(_u)))" },
            { "sinh", "cosh(_u)" }, { "cosh", "sinh(_u)" }, { "tanh", "ln(cosh(_u))" }, { "coth", "ln(abs(sinh(_u)))" },
            { "exp", "exp(_u)" }, { "ln", "_u*ln(_u)-_u" }, { "log", "(_u*ln(_u)-_u)/ln(10)" }, { "ld", "(_u*ln(_u)-_u)/ln(2)" },
            { "asin", "_u*asin(_u)+sqrt(1-sqr(_u))" }, { "acos", "_u*acos(_u)-sqrt(1-sqr(_u))" },
            { "atan", "_u*atan(_u)-ln(1+sqr(_u))/2" }, { "acot", "_u*acot(_u)+ln(1+sqr(_u))/2" },
            { "asinh", "_u*asinh(_u)-sqrt(sqr(_u)+1)" }, { "acosh", "_u*acosh(_u)-sqrt(sqr(_u)-1)" }, { "atanh", "_u*atanh(_u)+ln(1-sqr(_u))/2" },
            { "abs", "_u*abs(_u)/2" }, { "sign", "abs(_u)" }, { "Heaviside", "_u*Heaviside(_u)" }, { "Dirac", "Heaviside(_u)" }
        }.ToDictionary(x => x.Key, x => MCSymTerm.parse(x.Value));

        public MCExpressionIntegration() : base() {
        }

        public MCExpressionIntegration(MCExpression mcExpr) : base(mcExpr) {
        }

        /// <summary>
        /// The antiderivative of the terms of f a rule reaches; the other terms go to unsolved.
        /// </summary>
        internal MCSymTerm integrate(MCSymTerm f, string v, List<MCSymTerm> unsolved) {
            MCExpressionDerivative der = new MCExpressionDerivative(this);
            List<MCSymTerm> solved = new List<MCSymTerm>();
            foreach (MCSymTerm term in f.terms()) {
                MCTask.throwIfCancellationRequested();
                List<MCSymTerm> c = new List<MCSymTerm>(), dep = new List<MCSymTerm>();
                foreach (MCSymTerm factor in term.factors()) {
                    (der.dependsOn(factor, v) ? dep : c).Add(factor);
                }
                MCSymTerm F = dep.Count == 0 ? MCSymTerm.Sym(v) : dep.Count == 1 ? integrateFactor(dep[0], v, der) : null;
                if (F == null) {
                    unsolved.Add(term);
                } else {
                    c.Add(F);
                    solved.Add(MCSymTerm.makeMul(c));
                }
            }
            return MCSymTerm.makeAdd(solved);
        }

        private static MCSymTerm div(MCSymTerm a, MCSymTerm b) {
            return MCSymTerm.makeMul(a, MCSymTerm.makePow(b, MCSymTerm.MinusOne));
        }

        /// <summary>
        /// du/dv if u is linear in v (a slope that is not 0 and does not depend on v), else null.
        /// </summary>
        private static MCSymTerm slope(MCSymTerm u, string v, MCExpressionDerivative der) {
            try {
                MCSymTerm s = der.d(u, v, 0);
                return s.isNum(0.0) || der.dependsOn(s, v) ? null : s;
            } catch (Exception exc) {
                if (MCTask.isOperationCanceledException(exc)) {
                    throw;
                }
                return null;
            }
        }

        private static MCSymTerm integrateFactor(MCSymTerm f, string v, MCExpressionDerivative der) {
            if (f.kind == MCSymTerm.Kind.CALL) {
                MCSymTerm s;
                if (f.args.Count != 1 || f.bounds != null || !antiderivatives.TryGetValue(f.name, out MCSymTerm F) || (s = slope(f.args[0], v, der)) == null) {
                    return null;
                }
                return div(F.subst("_u", f.args[0]), s);
            }
            MCSymTerm b = f.powBase, e = f.powExp;
            if (!der.dependsOn(e, v)) {
                MCSymTerm s = slope(b, v, der);
                if (s == null) {
                    return null;
                }
                if (e.isNum(-1.0)) {
                    return div(MCSymTerm.makeCall("ln", MCSymTerm.makeCall("abs", b)), s);
                }
                MCSymTerm e1 = MCSymTerm.makeAdd(e, MCSymTerm.One);
                return div(MCSymTerm.makePow(b, e1), MCSymTerm.makeMul(e1, s));
            }
            if (!der.dependsOn(b, v)) {
                MCSymTerm s = slope(e, v, der);
                return s == null ? null : div(f, MCSymTerm.makeMul(s, MCSymTerm.makeCall("ln", b)));
            }
            return null;
        }
    }

    public static partial class MCIntegration {

        /// <summary>
        /// Integrates p.mcFct after p.variable. r.integralResultStr is the antiderivative; for a
        /// definite integral (p.isBestimmt) r.bestimmtesIntegralResultStr is F(b)-F(a) with the
        /// bound texts put in, and r.resultValue its value. Terms without a solution stay as
        /// Int(term,x) (with the bounds [a,b] in the definite text, so that its value is still
        /// computed numerically): PARTIALLY_OR_COMPLETELY_NO_SOLUTION. A definite value that is
        /// complex gives SOLUTION_NO_REAL_SCALAR, one that cannot be computed VALUE_NOT_VALID.
        /// </summary>
        public static MCIntegrationReturnCode doSymbolicIntegration(MCExpressionIntegration mcExpr, MCIntegrationParameters p, out MCIntegrationResult r) {
            r = new MCIntegrationResult();
            string v = p.variable.name;
            MCSymTerm x = MCSymTerm.Sym(v);
            MCSymTerm f = new MCExpressionDerivative(mcExpr).parseTerm(p.mcFct.fctStr, new[] { v }).expand();
            List<MCSymTerm> unsolved = new List<MCSymTerm>();
            MCSymTerm F = mcExpr.integrate(f, v, unsolved);
            MCIntegrationReturnCode rc = unsolved.Count > 0 ? MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION : MCIntegrationReturnCode.NO_ERROR;
            r.integralResultStr = MCSymTerm.makeAdd(unsolved.Select(g => MCSymTerm.makeCall("Int", g, x)).Prepend(F)).text();
            MCExpressionEval eval = new MCExpressionEval(mcExpr);
            if (!p.isBestimmt) {
                r.resultValue = valueOf(eval, r.integralResultStr) ?? new MCScalar();
                r.resultValue.str_value = r.integralResultStr;
                return rc;
            }
            List<MCSymTerm> ab = new List<MCSymTerm> { boundTerm(p.a), boundTerm(p.b) };
            MCSymTerm def = MCSymTerm.makeAdd(unsolved.Select(g => MCSymTerm.makeCall("Int", new List<MCSymTerm> { g, x }, ab))
                .Prepend(MCSymTerm.makeMul(MCSymTerm.MinusOne, F.subst(v, ab[0]))).Prepend(F.subst(v, ab[1])));
            r.bestimmtesIntegralResultStr = def.text();
            MCScalar val = valueOf(eval, r.bestimmtesIntegralResultStr);
            if (val == null || val.isNaN() || val.isInfinity()) {
                if (rc == MCIntegrationReturnCode.NO_ERROR) {
                    rc = MCIntegrationReturnCode.VALUE_NOT_VALID;
                }
            } else {
                r.resultValue = val;
                if (val.isComplex() && rc == MCIntegrationReturnCode.NO_ERROR) {
                    rc = MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR;
                }
            }
            r.resultValue.str_value = r.bestimmtesIntegralResultStr;
            return rc;
        }

        private static MCSymTerm boundTerm(MCScalar s) {
            return string.IsNullOrEmpty(s.str_value) || s.isInfinity() ? MCSymTerm.Num(s.d_value) : MCSymTerm.parse(MCExpression.prepareForProcessing(s.str_value));
        }

        /// <summary>
        /// The value of a text, null if it cannot be computed.
        /// </summary>
        private static MCScalar valueOf(MCExpressionEval eval, string str) {
            try {
                MCSymTab st = eval.eval(MCExpression.prepareForProcessing(str), 0);
                return st.isScalar() ? st.mcScalar.getCopy() : null;
            } catch (Exception exc) {
                if (MCTask.isOperationCanceledException(exc)) {
                    throw;
                }
                return null;
            }
        }
    }
}
