// Stand-in for the vendor's antivirus engine (vsecapi): its quarantine. No quarantine API appears in the project's code, so
// this one is the stand-in's own: list, delete, restore. Quarantined files are kept in a folder the engine owns
// (RootFolder: Quarantine/ in the engine folder) as <id>.dat with <id>.json describing them.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace vsecapi
{
    public class CVSEQuarantineItem
    {
        public string Id { get; set; }

        public string OriginalPath { get; set; }

        public string DetectionName { get; set; }

        public DateTime QuarantineDate { get; set; }

        public long Size { get; set; }
    }

    public class CVSEQuarantine
    {
        public CVSEQuarantine()
        {
            VSEEngine.EnsureInstalled();
        }

        internal static string RootFolder
        {
            get { return Path.Combine(VSEEngine.Folder, "Quarantine"); }
        }

        public CVSEQuarantineItem[] GetItems()
        {
            if (!Directory.Exists(RootFolder))
            {
                return new CVSEQuarantineItem[0];
            }
            return Directory.GetFiles(RootFolder, "*.json")
                .Select(f => JsonConvert.DeserializeObject<CVSEQuarantineItem>(File.ReadAllText(f)))
                .OrderBy(i => i.QuarantineDate)
                .ToArray();
        }

        /// <summary>
        /// Deletes a quarantined file for good
        /// </summary>
        public bool Delete(string Id)
        {
            var item = Find(Id);
            if (item == null)
            {
                return false;
            }
            File.Delete(DataFile(Id));
            File.Delete(InfoFile(Id));
            return true;
        }

        /// <summary>
        /// Puts a quarantined file back where it was found; false when it is unknown or a file is there now
        /// </summary>
        public bool Restore(string Id)
        {
            var item = Find(Id);
            if (item == null || File.Exists(item.OriginalPath))
            {
                return false;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(item.OriginalPath));
            File.Move(DataFile(Id), item.OriginalPath);
            File.Delete(InfoFile(Id));
            return true;
        }

        internal static CVSEQuarantineItem Add(string file, CVSEDetection detection)
        {
            Directory.CreateDirectory(RootFolder);
            var item = new CVSEQuarantineItem
            {
                Id = Guid.NewGuid().ToString("N"),
                OriginalPath = Path.GetFullPath(file),
                DetectionName = detection.Name,
                QuarantineDate = DateTime.Now,
                Size = new FileInfo(file).Length,
            };
            File.Move(file, DataFile(item.Id));
            File.WriteAllText(InfoFile(item.Id), JsonConvert.SerializeObject(item));
            return item;
        }

        private CVSEQuarantineItem Find(string id)
        {
            return GetItems().FirstOrDefault(i => i.Id == id);
        }

        private static string DataFile(string id)
        {
            return Path.Combine(RootFolder, id + ".dat");
        }

        private static string InfoFile(string id)
        {
            return Path.Combine(RootFolder, id + ".json");
        }
    }
}
