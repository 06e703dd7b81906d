/*
 * Turns dynamic Json.NET data about page files and memory slots into typed objects with private
 * setters. Each list constructor accepts a value and, only when it is a JArray, builds one item
 * per element, whose constructor copies named fields; any other input gives an empty list.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Management;

namespace talnenia.SDKModels
{
    public class PageFileItem
    {
        public long Size { get; private set; }
        public long Free { get; private set; }
        public string Path { get; private set; }

        /// <summary>
        /// Fields are read by name through dynamic binding, so a value of the wrong kind fails at
        /// run time.
        /// </summary>
        public PageFileItem(dynamic file)
        {
            this.Size = file.size;
            this.Free = file.free;
            this.Path = file.path;
        }
    }

    public class MemSlotItem
    {
        public string FormFactor { get; private set; }
        public string DeviceLocator { get; private set; }
        public string Manufacturer { get; private set; }
        public int Speed { get; private set; }
        public string Type { get; private set; }
        public int Size { get; private set; }

        /// <summary>
        /// Speed and Size are int, unlike the long page-file sizes, so the values must fit an int.
        /// </summary>
        public MemSlotItem(dynamic slot)
        {
            this.FormFactor = slot.form_factor;
            this.DeviceLocator = slot.device_locator;
            this.Manufacturer = slot.manufacturer;
            this.Speed = slot.speed;
            this.Type = slot.type;
            this.Size = slot.size;
        }
    }

    public class PageFileList : List<PageFileItem>
    {
        public PageFileList(dynamic @files)
        {
            // Null or non-array input leaves the list empty instead of throwing.
            if(@files is JArray)
            {
                foreach (var item in @files)
                {
                    this.Add(new PageFileItem(item));
                }
            }
        }
    }

    public class MemSlotList : List<MemSlotItem>
    {
        public MemSlotList(dynamic @slots)
        {
            // Same rule as the page-file list.
            if (@slots is JArray)
            {
                foreach (var item in @slots)
                {
                    this.Add(new MemSlotItem(item));
                }
            }
        }
    }
}
