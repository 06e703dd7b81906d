/*
 * Response listing items under one version string, each item with a file name, version, category,
 * ID and folders. Add builds a TUDItem from its arguments and appends it to the list. TUDItem
 * copies the folder array it is given, so later changes to the caller's array do not reach the
 * item.
 */
using System;
using System.Collections.Generic;

namespace talnenia.EntitlementDefinitions.TUDs
{
    public class TUDItem
    {
		/// <summary>
		/// Starts as an empty array so the getter never returns null; passing null to the setter
		/// throws at value.Length.
		/// </summary>
		private string[] folders = new string[0];

		public TUDItem(string filename, int version, int category, int id, string[] folders)
        {
            FileName = filename;
            Version = version;
            Category = category;
            ID = id;
            Folders = folders;
        }

		public string FileName { get; set; }
        public int Version { get; set; }
        public int Category { get; set; }
        public int ID { get; set; }
		public string[] Folders
		{
			get { return folders; }
			set
			{
				//  Do it this way to make sure a new string[] is created.
				//  'value' could be passed in pointing to an existing object.
				Array.Resize<string>(ref folders, value.Length);

				// Resize moves to an array of the new length, then Copy overwrites every slot;
				// when the length is unchanged, Resize keeps the existing array and Copy refills
				// it in place, so the caller's array is never stored.
				Array.Copy(value, folders, value.Length);
			}
		}
	}

    public class TUDResponse
    {
		private List<TUDItem> items = new List<TUDItem>();

		public TUDResponse(string version)
        {
            Version = version;
        }
			
		public string Version { get; set; }
		public List<TUDItem> TUDItems
		{
			get { return items; }
			// Unlike Folders, this setter stores the caller's list itself, so the caller and the
			// response share one list.
			set { items = value; }
		}

		public void Add(string filename, int version, int category, int id, string[] folders)
        {
            items.Add(new TUDItem(filename, version, category, id, folders));
        }
    }
}
