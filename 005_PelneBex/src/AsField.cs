namespace PelneBex
{
    /// <summary>
    /// One field of a document handed to the index: its name, its text and whether it is stored.
    /// </summary>
    public class AsField
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool FieldStore { get; set; }
    }
}
