using System;
using System.Collections.Generic;

namespace MCAnalysis {
    /// <summary>
    /// Symbolic products Product(f,k)[k0,n]. Up to the number of steps the options allow, the
    /// product is written out (f with k = k0, k0+1, ... simplified and multiplied). Otherwise
    /// factor by factor: a factor without k gets the number of steps as exponent, pow(k,p)
    /// becomes the number product, and a factor that holds no other symbol than k is multiplied
    /// numerically.
    /// </summary>
    public static class MCProduct {

        public enum MCProductError {
            NOERROR = 0, NO_SYMBOLIC_SOLUTION, TOO_MANY_STEPS
        }

        public static MCProductError productSymbolic(MCExpression mcExpr, MCProductParameters p) {
            MCExpressionSimplify simp = new MCExpressionSimplify(mcExpr);
            string f = MCExpression.prepareForProcessing(p.mcFct.fctStr), k = p.k.name;
            if (MCSigma.emptyOrWrittenOut(simp, p, f, true, out double count)) {
                return MCProductError.NOERROR;
            }
            double k0 = p.k0.d_value, n = p.n.d_value;
            bool inf = double.IsPositiveInfinity(n);
            if (!inf && count > p.maxStepsIfLimited) {
                return MCProductError.TOO_MANY_STEPS;
            }
            MCExpressionDerivative der = new MCExpressionDerivative(mcExpr);
            List<MCSymTerm> parts = new List<MCSymTerm>();
            foreach (MCSymTerm g in der.parseTerm(f, new[] { k }).factors()) {
                if (!inf && !der.dependsOn(g, k)) {
                    parts.Add(MCSymTerm.makePow(g, MCSymTerm.Num(count)));
                } else if (!inf && g.powBase.kind == MCSymTerm.Kind.SYM && g.powBase.name == k && g.powExp.kind == MCSymTerm.Kind.NUM) {
                    double q = 1.0;
                    for (double i = 0; i < count; i++) {
                        q *= k0 + i;
                    }
                    parts.Add(MCSymTerm.Num(Math.Pow(q, g.powExp.num)));
                } else if (MCSigma.onlyIn(g, k)) {
                    parts.Add(MCSigma.numeric(simp, "Product", g, k, k0, inf ? k0 + p.maxStepsIfInfinity - 1 : n));
                } else {
                    return MCProductError.NO_SYMBOLIC_SOLUTION;
                }
            }
            p.result = simp.simplify(MCSymTerm.makeMul(parts).text(), p.level);
            return MCProductError.NOERROR;
        }
    }

    public class MCProductParameters : MCSumProductParameters {

        public enum MCProductMethod {
            symbolisch = 0
        }

        public MCProductMethod method;

        public MCProductParameters() {
            method = MCProductMethod.symbolisch;
            getOptionParametersFrom(MCOptions.getMainOptionElement());
        }

        public void getOptionParametersFrom(MCOptions o) {
            maxStepsIfInfinity = o.productNumericMaxStepsIfInfinity;
            maxStepsIfLimited = o.productNumericMaxStepsIfLimited;
            expandIfInfinity = o.productExpandIfInfinity;
            expandNrOfStepsIfInfinity = o.productExpandNrOfStepsIfInfinity;
            expandIfLimited = o.productExpandIfLimited;
            expandNrOfStepsThreshold = o.productExpandNrOfStepsThreshold;
        }
    }
}
