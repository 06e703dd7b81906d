/*
 * Turns the raw result of a drive-scrubbing tool into typed properties: USB drive entries,
 * availability flags, wipe and boot outcomes, and a formatted boot image size. Deserialize runs
 * the base deserialization first, then reads fields from the dynamic RawData. It builds the drive
 * list through USBDriveItemList, which makes one USBDriveItem for each array element.
 */
using talnenia.Controller;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Drive Scrubber Tool result.
    /// </summary>
    public class DriveScrubberToolResult : ToolResultModelBase
    {
        /// <summary>
        /// Replaced with a new list on every Deserialize call, and empty when usbdrives is not a
        /// JSON array.
        /// </summary>
        public USBDriveItemList USBDrivesList;
        public bool USBAvailable
        {
            get; set;
        }
        public bool LinuxFilesystemAvailable
        {
            get; set;
        }
        public bool LinuxBootImageAvailable
        {
            get; set;
        }
        public bool DriveWipedSuccess
        {
            get; set;
        }
        public bool BootDriveSuccess
        {
            get; set;
        }
        public string BootImageSize
        {
            get; set;
        }

        public DriveScrubberToolResult(object RawResult, ToolResultModelBase parent = null)
        : base(RawResult, parent)
        {
        }

        public override void Deserialize()
        {
            base.Deserialize();
            USBDrivesList = new USBDriveItemList(RawData.usbdrives);
            // Each flag is assigned only when its field is a JSON scalar, so a missing or
            // non-scalar field leaves the flag at its previous value, false on a fresh instance.
            if (RawData.usb_available is JValue)
            {
                USBAvailable = RawData.usb_available;
            }
            if (RawData.linux_filesystem_available is JValue)
            {
                LinuxFilesystemAvailable = RawData.linux_filesystem_available;
            }
            if (RawData.linux_boot_image_available is JValue)
            {
                LinuxBootImageAvailable = RawData.linux_boot_image_available;
            }
            if (RawData.drive_wiped_success is JValue)
            {
                DriveWipedSuccess = RawData.drive_wiped_success;
            }
            if (RawData.boot_drive_success is JValue)
            {
                BootDriveSuccess = RawData.boot_drive_success;
            }
            if (RawData.linux_boot_image_size is JValue)
            {
                // The byte count is cast to long before formatting, so the size must be an
                // integral JSON value.
                BootImageSize = Utils.FormatBytes((long)RawData.linux_boot_image_size);
            }
        }
    }

    /// <summary>
    /// Drive Scrubber Tool usb drive item.
    /// </summary>
    public class USBDriveItem
    {
        public string Drive
        {
            get;
        }

        public bool IsDriveReady
        {
            get;
        }

        public USBDriveItem(dynamic item)
        {
            Drive = item.usbdrive;
            // Trim is called unconditionally, so usbdrive is expected to be present as a string.
            Drive = Drive.Trim();
            IsDriveReady = item.usbdrive_ready;
        }
    }

    /// <summary>
    /// Drive Scrubber Tool usb drive item list..
    /// </summary>
    public class USBDriveItemList : List<USBDriveItem>
    {
        public USBDriveItemList(dynamic items)
        {
            // Any input that is not a JArray, including null, yields an empty list rather than an
            // error.
            if (items is JArray)
            {
                foreach (dynamic item in items)
                {
                    this.Add(new USBDriveItem(item));
                }
            }
        }
    }
}
