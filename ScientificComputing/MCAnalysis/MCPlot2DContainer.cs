namespace MCAnalysis {
    /// <summary>
    /// The container of 2D plots. MCWindowVADefVectorField names it in a using static directive
    /// and uses none of its members, so it has none.
    /// </summary>
    public static class MCPlot2DContainer {
    }
}
