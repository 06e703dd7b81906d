/*
 * Holds one file's fragmentation figures, copied once from a dynamic item in the constructor and
 * read-only afterward.
 */
namespace talnenia.SDKModels
{
    public class FragmentedFile
    {
        public string File { get; private set; }

        public string FileType { get; private set; }

        public int Fragments { get; private set; }

        public int Pct { get; private set; }

        public long Size { get; private set; }

        /// <summary>
        /// Members bind at run time, so a value that can't convert to its property's type throws
        /// here.
        /// </summary>
        public FragmentedFile(dynamic item)
        {
            // The name comes from the item's file_name member, not a member named file.
            File = item.file_name;
            FileType = item.type;
            Pct = item.pct;
            Fragments = item.fragments;
            Size = item.size;
        }
    }
}
