using System;
using System.Collections.Generic;

namespace MCAnalysis {
    // SCAFFOLD: the matrix algorithms (issue 5) replace these bodies.
    public partial class MCMat {
        public bool goesForLeftInverse() => throw new NotImplementedException();
        public bool goesForRightInverse() => throw new NotImplementedException();
        public void getSharedDataFrom(MCMat src) => throw new NotImplementedException();
        public static bool isIterativeSolver(MCMatSolveAlg alg) => throw new NotImplementedException();
        public static bool isSymbolicSolver(MCMatSolveAlg alg) => throw new NotImplementedException();
        public static MCMatError isLinearIndependent(List<MCMat> vectors, MCMat v, double tol) => throw new NotImplementedException();
        public static MCMatError inverse(MCMat a, MCMat res, MCMatSolveAlg alg, double tol, MCExpression e, int level = 0) => throw new NotImplementedException();
        public static MCMatError pseudoInverse(MCMat a, MCMat res, MCMatSolveAlg alg, double tol, MCExpression e, int level = 0) => throw new NotImplementedException();
        public static MCMatError leftInverse(MCMat a, MCMat res, MCMatSolveAlg alg, double tol, MCExpression e, int level = 0) => throw new NotImplementedException();
        public static MCMatError rightInverse(MCMat a, MCMat b, MCMat res, MCMatSolveAlg alg, double tol, MCExpression e, int level = 0) => throw new NotImplementedException();
        public static MCMatError determinant(MCMat a, ref MCScalar res, MCMatDetAlg alg, double tol, MCExpression e, int level = 0) => throw new NotImplementedException();
        public static MCMatError rankOfMat(MCMat a, double tol, out int rank) => throw new NotImplementedException();
        public static MCMatError solve(MCMat a, MCMat x, MCMat b, MCMatSolveAlg alg, double tol, MCExpression e, int maxSteps, double deltaPercentage, double sorOmega) => throw new NotImplementedException();
        public static MCMatError solve_GJP_WithSingularity(MCMat a, MCMat x, MCMat b, double tol, MCScalar det, int level, out List<int> permutations, MCExpression e) => throw new NotImplementedException();
        public static MCMatError LU_Factorization(MCMat p, MCMat a, MCMat l, MCMat r, MCScalar detP, MCScalar detA, MCScalar detL, MCScalar detR, double tol) => throw new NotImplementedException();
        public static MCMatError calc_Eigenvalues_QRMethod(MCMat a, MCMat h1, MCMat h2, MCMat evs, double tol, int steps, double deltaPercentage) => throw new NotImplementedException();
        public static MCMatError calc_Eigenvalues_PolynomMethod(MCMat a, MCMat evs, MCPolynom.MCZeroDetectionParameters p) => throw new NotImplementedException();
        public static MCMatError calc_Eigenvectors_setGJP(MCMat a, MCScalar ev, MCMat evec, double tol) => throw new NotImplementedException();
        public static MCMatError calc_Eigenvectors_PseudoInverse(MCMat a, MCScalar ev, MCMat evec, double tol) => throw new NotImplementedException();
    }
}
