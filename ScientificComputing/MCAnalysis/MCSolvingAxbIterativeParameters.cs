namespace MCAnalysis {
    /// <summary>
    /// The parameters of the iterative methods for A·x = b (Jacobi, Gauss-Seidel, SOR): the
    /// largest number of steps, the accuracy in percent between two steps and ω of SOR.
    /// </summary>
    public class MCSolvingAxbIterativeParameters {
        public int maxSteps;
        public double deltaPercentage, sorOmega;

        /// <summary>
        /// The default values of the options.
        /// </summary>
        public MCSolvingAxbIterativeParameters() {
            getIterativeParametersFromOptions(new MCOptions());
        }

        public MCSolvingAxbIterativeParameters(MCSolvingAxbIterativeParameters cp) {
            cp.copyTo(this);
        }

        public void copyTo(MCSolvingAxbIterativeParameters p) {
            p.maxSteps = maxSteps;
            p.deltaPercentage = deltaPercentage;
            p.sorOmega = sorOmega;
        }

        public void getIterativeParametersFromOptions(MCOptions o) {
            maxSteps = o.iterativeSteps;
            deltaPercentage = o.iterativeDeltaPercentage;
            sorOmega = o.iterativeRelaxationFactor;
        }
    }
}
