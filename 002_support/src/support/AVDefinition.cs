namespace talnenia.SSDefs
{
    /// <summary>
    /// One def.&lt;version&gt; section of the definitions list: the file, its size and SHA-256, and the next version.
    /// </summary>
    public class AVDefinition
    {
        public string Name { get; set; }
        public string NextId { get; set; }
        public string SHA256 { get; set; }
        public long Size { get; set; }
    }
}
