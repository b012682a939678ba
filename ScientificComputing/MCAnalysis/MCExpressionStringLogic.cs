namespace MCAnalysis {
    /// <summary>
    /// Named by a using static in the function definition window; it has no members.
    /// </summary>
    public class MCExpressionStringLogic {
    }
}
