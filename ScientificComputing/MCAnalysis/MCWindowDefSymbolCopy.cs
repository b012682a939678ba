namespace MCAnalysis
{
    /// <summary>
    /// "Kopieren...": the rename window, placing a copy under the new name.
    /// </summary>
    public class MCWindowDefSymbolCopy : MCWindowDefSymbolRename
    {
        public MCWindowDefSymbolCopy(MCAnaModel mcAnaModel, string name, MCListTypeIndex mcListType) : base(mcAnaModel, name, mcListType, true)
        {
        }
    }
}
