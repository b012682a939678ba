/*
 * Builds a user-defined coordinate system from coordinate names and three formula texts for x, y
 * and z in those coordinates. From these it derives the scale factors and unit vectors
 * symbolically, then classifies the system's orthogonality numerically. The constructor stores the
 * formulas, and calcAndAssignValues must run after that, because it reads u, xyz_von_uvw and
 * basicCoordScalars. calcAndAssignValues fills h_uvw and e_uvw, and checkOrthogonality evaluates
 * those unit vectors. Its result goes into the orthogonal field, which isOrthogonal reports.
 */
using System;
using System.Collections.Generic;

namespace MCAnalysis
{
    /// <summary>
    /// Ein vom Benutzer definiertes Koordinatensystem: die Koordinaten (u, v, w und evtl. weitere
    /// Parameter) und x(u,v,w), y(u,v,w), z(u,v,w). Skalenfaktoren und Einheitsvektoren bestimmt
    /// calcAndAssignValues symbolisch: h_i = |dr/du_i|, e_i = (dr/du_i) / h_i.
    /// </summary>
    public class VACoordSys_UserDefined : VACoordSys
    {
        /// <summary>
        /// Stays UNDEF until calcAndAssignValues has run, and only that method sets it.
        /// </summary>
        internal VACoordSys_Orthogonal orthogonal = VACoordSys_Orthogonal.UNDEF;

        /// <summary>
        /// Sets only the name, so coordinates and formulas must be assigned before
        /// calcAndAssignValues can work.
        /// </summary>
        public VACoordSys_UserDefined(string name) : base()
        {
            this.name = name;
        }

        public VACoordSys_UserDefined(string name, string[] u, MCFct[] xyz) : base()
        {
            this.name = name;
            setCoordinates(u);
            xyz_von_uvw = new MCFct[3];
            // Each formula is rebuilt from its text under the name x, y or z, by index, so xyz
            // needs at least three entries.
            for (int i = 0; i < 3; i++) xyz_von_uvw[i] = new MCFct("xyz"[i].ToString(), xyz[i].fctStr);
        }

        public override VACoordSys_Type getVACoordSysType() { return VACoordSys_Type.USER_DEFINED; }

        public override VACoordSys_Orthogonal isOrthogonal() { return orthogonal; }

        public void calcAndAssignValues()
        {
            // One simplifier, built from the basic coordinate scalars, serves every derivative and
            // simplification below and also seeds the evaluator for the orthogonality check.
            MCExpressionSimplify mcSimplify = new MCExpressionSimplify(new List<MCScalar>(Array.ConvertAll(basicCoordScalars, s => s.getCopy())), null, null);
            h_uvw = new MCFct[3];
            e_uvw = new VAFieldVector[3];
            for (int i = 0; i < 3; i++)
            {
                string[] d = new string[3];
                // Starts as the text "0" and collects (dx/du_i)² + (dy/du_i)² + (dz/du_i)²
                // symbolically.
                string sum = "0";
                for (int k = 0; k < 3; k++)
                {
                    // d[k] is the k-th Cartesian component of dr/du_i and is kept for the division
                    // that forms e_i.
                    d[k] = derivative(mcSimplify, xyz_von_uvw[k].fctStr, u[i]);
                    MCExpression.doOperation(out string sq, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, d[k], null);
                    MCExpression.doOperation(out sum, MCExpression.MCExprSymbolicOp.MCOP_PLUS, sum, sq);
                }
                // For example, with x = r·cos φ and y = r·sin φ, differentiating by φ gives the
                // squares r²sin²φ and r²cos²φ, and the simplifier may reduce sqrt of their sum to
                // r.
                string h = MCMat.elementText(simplified(mcSimplify, "sqrt(" + sum + ")"));
                h_uvw[i] = new MCFct("h_" + u[i], h);
                string[] e = new string[3];
                for (int k = 0; k < 3; k++)
                {
                    // Dividing every component by the same h_i gives the unit vector along
                    // dr/du_i.
                    MCExpression.doOperation(out string q, MCExpression.MCExprSymbolicOp.MCOP_DIV, d[k], h);
                    e[k] = MCMat.elementText(simplified(mcSimplify, q));
                }
                e_uvw[i] = unitVector(i, e);
            }
            // Runs last because it evaluates the e_uvw just built.
            orthogonal = checkOrthogonality(new MCExpressionEval(mcSimplify));
        }

        /// <summary>
        /// Prüft numerisch an zwei Stellen, ob e_u, e_v, e_w paarweise senkrecht stehen, und die
        /// Orientierung von (e_u x e_v) · e_w.
        /// </summary>
        private VACoordSys_Orthogonal checkOrthogonality(MCExpressionEval mcEval)
        {
            // Fixed sample values assigned to u, v, w in that order at each point.
            double[][] points = { new[] { 0.7, 1.1, 1.3 }, new[] { 1.3, 0.6, 0.9 } };
            double orientation = 0.0;
            foreach (double[] p in points)
            {
                // Writes the numbers into the evaluator's symbol table, so the unit-vector texts
                // evaluate at this point.
                for (int i = 0; i < 3; i++) mcEval.symLook(u[i]).mcScalar.setValue(p[i]);
                double[,] e = new double[3, 3];
                for (int i = 0; i < 3; i++)
                    for (int k = 0; k < 3; k++)
                        e[i, k] = mcEval.eval(MCMat.elementText(e_uvw[i].v_kart.m[k, 0])).mcScalar.d_value;
                for (int i = 0; i < 3; i++)
                {
                    int j = (i + 1) % 3;
                    // With j = (i+1)%3 the pairs (0,1), (1,2) and (2,0) cover all three pairs, and
                    // one dot product above 1e-9 at either point ends the check as NONORTHOGONAL.
                    if (Math.Abs(e[i, 0] * e[j, 0] + e[i, 1] * e[j, 1] + e[i, 2] * e[j, 2]) > 1e-9)
                        return VACoordSys_Orthogonal.NONORTHOGONAL;
                }
                // Triple product (e_u × e_v)·e_w, overwritten at each point, so only the second
                // point's sign decides.
                orientation = (e[0, 1] * e[1, 2] - e[0, 2] * e[1, 1]) * e[2, 0]
                            + (e[0, 2] * e[1, 0] - e[0, 0] * e[1, 2]) * e[2, 1]
                            + (e[0, 0] * e[1, 1] - e[0, 1] * e[1, 0]) * e[2, 2];
            }
            // A triple product of exactly 0 counts as LEFT_HANDED.
            return orientation > 0.0 ? VACoordSys_Orthogonal.RIGHT_HANDED : VACoordSys_Orthogonal.LEFT_HANDED;
        }
    }
}
