namespace MCAnalysis {
    /// <summary>
    /// The versions this code writes and the newest file format it reads.
    /// </summary>
    public static class MCUpwardPortables {
        public static MCVersionNumber mcVersionNumber_currentFileFormat = new MCVersionNumber(1, 0, 0, 0);
        public static MCVersionNumber mcVersionNumber_currentCode = new MCVersionNumber(1, 0, 0, 0);
        public static MCVersionNumber mvctVersionNumber_currentDragAndDropFormat = new MCVersionNumber(1, 0, 0, 0);
    }
}
