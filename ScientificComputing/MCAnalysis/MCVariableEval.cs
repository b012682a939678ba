using System;
using System.Numerics;

namespace MCAnalysis {
    /// <summary>
    /// The evaluator of the numeric function operations (derivative, integral, zeros): it shares
    /// the symbol table of the caller's evaluator and lets a variable run through values without
    /// touching the user's scalar of that name.
    /// </summary>
    internal sealed class MCVariableEval : MCExpressionEval {

        public MCVariableEval(MCExpression e) : base(e) {
        }

        public T with<T>(string var, Func<MCScalar, T> action) {
            return withVariable(var, action);
        }

        /// <summary>
        /// The value of the text with the variable v set to x; it must be a scalar.
        /// </summary>
        public Complex valueAt(string str, MCScalar v, double x) {
            return evalComplexAt(str, v, x, 0);
        }

        /// <summary>
        /// The value of the text with the variable v set to x (a matrix or a scalar).
        /// </summary>
        public MCSymTab resultAt(string str, MCScalar v, double x) {
            v.setValue(x);
            return eval(str);
        }
    }
}
