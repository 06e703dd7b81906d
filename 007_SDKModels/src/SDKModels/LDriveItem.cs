/*
 * Describes one logical drive, built from a dynamic record that supplies sizes, volume name, drive
 * flags and sector size. The formatted size strings are computed once in the constructor. An NTFS
 * check against the live system drive list feeds IsSSDOrNotNTFS.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using talnenia.Controller;

namespace talnenia.SDKModels
{
    public class LDriveItem : NotificationObject
    {
        public long TotalSpace { get; }
        public long FreeSpace { get; }
        public String VolumeName { get; }
        public String TotalSpaceFmt { get; }
        public String DriveTypeFmt { get; set; }
        public String FreeSpaceFmt { get; }
        public String Drive { get; }
        public bool IsSystem { get; }
        public bool IsSSD { get; }
        public bool IsNTFS { get; }
        public bool IsSSDOrNotNTFS { get; }
        public bool Removable { get; }
        public bool Fixed { get; }
        public int SectorSize { get; }
        private bool mIsSelected;
        private int currentProgress;

        /// <summary>
        /// Setting IsSelected raises no change notification, unlike CurrentProgress.
        /// </summary>
        public bool IsSelected
        {
            get { return mIsSelected; }
            set { mIsSelected = value; }
        }
        
        public int CurrentProgress
        {
            get { return currentProgress; }
            set
            {
                currentProgress = value;
                base.RaisePropertyChanged(() => CurrentProgress);                
            }
        }
        public LDriveItem(dynamic drive)
        {
            this.TotalSpace = drive.total_space;
            this.VolumeName = drive.volume_name;
            this.TotalSpaceFmt = TotalSpace.FormatBytes();
            this.FreeSpace = drive.free_space;
            this.FreeSpaceFmt = FreeSpace.FormatBytes();
            this.Drive = drive.drive;
            this.SectorSize = drive.sector_size;
            this.IsSystem = drive.system_drive;
            this.IsSSD = (bool)drive.is_ssd;
            this.Removable = (bool)drive.removable;
            this.Fixed = (bool)drive.@fixed;
            try
            {
                this.IsNTFS = false;
                // Matches by case-insensitive name prefix, so a record drive "C:" matches the
                // system name "C:\". More than one match makes SingleOrDefault throw, and the
                // catch then leaves IsNTFS false.
                var ssd = DriveInfo.GetDrives().SingleOrDefault(di => di.Name.ToLower().StartsWith(this.Drive.ToLower()));
                if ((ssd != null) && (ssd.DriveFormat.Equals("NTFS")))
                {
                    this.IsNTFS = true;
                }
            }
            catch { }
            // True for any SSD and for any drive not confirmed as NTFS, including drives whose
            // format could not be read.
            this.IsSSDOrNotNTFS = IsSSD || !IsNTFS;
        }
    }
}
