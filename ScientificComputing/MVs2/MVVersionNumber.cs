namespace MVs2
{
    /// <summary>
    /// The version record of MVs2 files: RalneMex's version number (same record, same comparison),
    /// but MVs2's own application ids are 9000 to 9199.
    /// </summary>
    public class MVVersionNumber : RalneMex.MVVersionNumber
    {
        public MVVersionNumber() { }

        public MVVersionNumber(int mainVer, int subVer, int build, int revision) : base(mainVer, subVer, build, revision) { }

        public new bool isThisApplication() { return isMVs2Application(); }
    }

    /// <summary>
    /// The MVs2 versions RalneMex reads: files up to the current file format (main version 1 is
    /// the older format of MVs2_Version1).
    /// </summary>
    public static class MVUpwardPortables
    {
        public static MVVersionNumber mvVersionNumber_currentFileFormat = new MVVersionNumber(2, 0, 0, 0);
        public static MVVersionNumber mvVersionNumber_currentCode = new MVVersionNumber(2, 0, 0, 0);
    }
}
