namespace IPropertyGrid.PropertyChain
{
    /// <summary>
    /// One level of a chain: the iProperty it sets and the prompt shown for it.
    /// </summary>
    public sealed class ChainColumn
    {
        public ChainColumn(int index, string propertyName, string prompt)
        {
            Index = index;
            PropertyName = propertyName;
            Prompt = prompt;
        }

        public int Index { get; }
        public string PropertyName { get; }
        public string Prompt { get; }
    }
}
