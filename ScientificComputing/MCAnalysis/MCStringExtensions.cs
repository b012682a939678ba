namespace MCAnalysis {
    /// <summary>
    /// string.Contains(char), which .NET Framework 4.8 lacks.
    /// </summary>
    public static class MCStringExtensions {
        public static bool Contains(this string s, char c) {
            return s != null && s.IndexOf(c) >= 0;
        }
    }
}
