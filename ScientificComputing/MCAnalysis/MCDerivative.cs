using System;
using System.Numerics;

namespace MCAnalysis {
    /// <summary>
    /// The numeric derivative of the derivative window: the first derivative after one variable,
    /// the second after the same variable twice, or the mixed one after two variables, at the
    /// values the parameters hold for the variables and with their step widths h (and k). The
    /// step widths are the base values of the options (numericDiff_h_value), scaled as for
    /// Diff() and Diff2() in typed input.
    /// </summary>
    public static partial class MCDerivative {

        public enum MCDerivativeReturnCode {
            UNDEF, NO_ERROR, EXCEPTION, ABORTBYUSER
        }

        /// <summary>
        /// The derivative of every element text of p.mcMat; an element without text is a number
        /// and gives 0. Errors are thrown with a message.
        /// </summary>
        public static MCDerivativeReturnCode doNumericDerivativeCalculation(MCExpressionEval e, MCNumericDerivativeParameters p, out MCMat result) {
            MCMat a = p.mcMat;
            result = new MCMat(string.Empty, a.rows, a.columns, a.is3dVector);
            for (int i = 0; i < a.rows; i++) {
                for (int j = 0; j < a.columns; j++) {
                    string str = a.m[i, j]?.str_value;
                    result.m[i, j] = string.IsNullOrEmpty(str) ? new MCScalar(0.0) : derive(e, p, MCExpression.prepareForProcessing(str));
                }
            }
            return MCDerivativeReturnCode.NO_ERROR;
        }

        public static MCDerivativeReturnCode doNumericDerivativeCalculation(MCExpressionEval e, MCNumericDerivativeParameters p, out MCScalar result) {
            result = derive(e, p, MCExpression.prepareForProcessing(p.mcFct.fctStr));
            return MCDerivativeReturnCode.NO_ERROR;
        }

        private static MCScalar derive(MCExpressionEval e, MCNumericDerivativeParameters p, string str) {
            if (p.n < 1 || p.n > 2) {
                throw new Exception("Für die numerische Ableitung muss eine Variable oder müssen zwei Variablen ausgewählt sein!");
            }
            MCVariableEval ve = new MCVariableEval(e);
            MCNumericDerivativeParameters.MCElement e1 = p.m[0];
            double x0 = e1.diffVarScalar.d_value;
            if (p.n == 1 || p.hasEqualVarNames()) {
                return ve.with(p.getVarName(0), v => new MCScalar(numericDerivative(x => ve.valueAt(str, v, x), x0, p.n, optionsWithStep(e1.h))));
            }
            MCNumericDerivativeParameters.MCElement e2 = p.m[1];
            double y0 = e2.diffVarScalar.d_value;
            double h = stepWidth(x0, 2, optionsWithStep(e1.h)), k = stepWidth(y0, 2, optionsWithStep(e2.h));
            return ve.with(p.getVarName(0), v1 => ve.with(p.getVarName(1), v2 => {
                Func<double, double, Complex> g = (x, y) => {
                    v1.setValue(x);
                    return ve.valueAt(str, v2, y);
                };
                return new MCScalar(mixedDerivative(g, x0, y0, h, k));
            }));
        }

        private static MCOptions optionsWithStep(double h) {
            return new MCOptions { numericDiff_h_value = h };
        }
    }

    /// <summary>
    /// The variables of a numeric derivative (one, or two for the second derivative) with the
    /// value each takes and its step width, and the function or matrix to derive. A variable may
    /// be an abstract function that stands as a scalar of its name for the time of the
    /// calculation.
    /// </summary>
    public class MCNumericDerivativeParameters {

        public class MCElement {
            public MCScalar diffVarScalar;
            public MCFct diffVarAbFct;
            public double h;

            public MCElement() {
                diffVarScalar = null;
                diffVarAbFct = null;
                h = MCOptions.getMainOptionElement().numericDiff_h_value;
            }
        }

        public const int Const_MaxNrOfVariables = 2;

        public MCElement[] m;
        public int n;
        public MCFct mcFct;
        public MCMat mcMat;

        public MCNumericDerivativeParameters() {
            m = new MCElement[Const_MaxNrOfVariables];
            n = 0;
            mcFct = null;
            mcMat = null;
        }

        /// <summary>
        /// A copy whose elements can be changed without changing these (the scalars are copied,
        /// an abstract function is shared).
        /// </summary>
        public MCNumericDerivativeParameters getCopy() {
            MCNumericDerivativeParameters cp = new MCNumericDerivativeParameters();
            cp.n = n;
            cp.mcFct = mcFct?.getCopy();
            cp.mcMat = mcMat?.getCopy();
            for (int i = 0; i < m.Length; i++) {
                if (m[i] != null) {
                    cp.m[i] = new MCElement { diffVarScalar = m[i].diffVarScalar?.getCopy(), diffVarAbFct = m[i].diffVarAbFct, h = m[i].h };
                }
            }
            return cp;
        }

        public string getVarName(int i) {
            return m[i].diffVarAbFct != null ? m[i].diffVarAbFct.name : m[i].diffVarScalar.name;
        }

        /// <summary>
        /// True for the second derivative after one variable.
        /// </summary>
        public bool hasEqualVarNames() {
            return n > 1 && string.CompareOrdinal(getVarName(0), getVarName(1)) == 0;
        }

        public bool isAbstractFct(int i) {
            return m[i]?.diffVarAbFct != null;
        }
    }
}
