/*
 * Starts and manages a single shared ToolManager COM object from the SDK interop layer, and turns
 * tool IDs into tool and result model objects. The ToolManager property creates the object lazily
 * under a lock. It launches the tool service executable and signals a named event around creation,
 * then fills Tools from the manager's JSON metadata. A reference count decides when
 * ReleaseInstance frees the COM object, and a ProcessExit hook releases one reference at shutdown.
 * GetResultModel, GetToolModel and ConvertToToolResult map a ToolEnum to the matching model class,
 * and any unmapped ID falls back to a base class.
 */
using SMCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Runtime.CompilerServices;

using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace talnenia.SDKModels
{
    public static class SDKModel
    {
        /// <summary>
        /// Name of the system-wide event that the ToolManager getter holds signaled while it
        /// creates the COM object.
        /// </summary>
        internal static string _ToolManagerEventName = "{0136EAD0-95CE-480C-B756-783ED8C7FC81}";

        /// <summary>
        /// Shared COM object, guarded by syncRoot. It is null until the ToolManager getter creates
        /// it and again after ReleaseInstance drops the count to zero.
        /// </summary>
        internal static SDK.Interop.ToolManager instance = null;

        private static readonly object syncRoot = new Object();
        /// <summary>
        /// Counts holders of instance. It only goes up while instance is non-null, and at zero the
        /// COM object is released.
        /// </summary>
        private static int refCount = 0;
        private static Process SKDProcess;

        /// <summary>
        /// Filled by InitToolList each time a new instance is created. Entries are added to the
        /// existing list, which is never cleared here.
        /// </summary>
        public static ToolList Tools = new ToolList();

        /// <summary>
        /// Result model type for each tool ID, used by GetResultModel. An ID with no entry falls
        /// back to ToolResultModelBase.
        /// </summary>
        internal static readonly Dictionary<SDK.Interop.ToolEnum, Type> ToolResultMap =
            new Dictionary<SDK.Interop.ToolEnum, Type>
        {
            {SDK.Interop.ToolEnum.HomePage,            typeof(HomePageToolResult)},
            {SDK.Interop.ToolEnum.PCCleaner,           typeof(PCCleanerToolResult)},
            {SDK.Interop.ToolEnum.WindowsCleaner,      typeof(WindowsCleanerToolResult)},
            {SDK.Interop.ToolEnum.JunkCleaner,         typeof(JunkCleanerToolResult)},
            {SDK.Interop.ToolEnum.InternetCleaner,     typeof(InternetCleanerToolResult)},
            {SDK.Interop.ToolEnum.SoftwareInventory,   typeof(SoftwareInventoryToolResult)},
            {SDK.Interop.ToolEnum.StorageInfo,         typeof(StorageInfoToolResult)},
            {SDK.Interop.ToolEnum.MemInfo,             typeof(MemInfoToolResult)},
            {SDK.Interop.ToolEnum.OSInfo,              typeof(OSInfoToolResult)},
            {SDK.Interop.ToolEnum.DiskDefrag,          typeof(DiskDefragToolResult)},
            {SDK.Interop.ToolEnum.MemoryDefrag,        typeof(MemoryDefragToolResult)},
            {SDK.Interop.ToolEnum.NetBooster,          typeof(NetBoosterToolResult)},
            {SDK.Interop.ToolEnum.StartupOptimizer,    typeof(StartupOptimizerToolResult)},
            {SDK.Interop.ToolEnum.SecurityOptimizer,   typeof(SecurityOptimizerToolResult)},
            {SDK.Interop.ToolEnum.SecurityInfo,        typeof(SecurityInfoToolResult)},
            {SDK.Interop.ToolEnum.Incinerator,         typeof(IncineratorResult)},
            {SDK.Interop.ToolEnum.PrivacyShield,       typeof(PrivacyShieldToolResult)},
            {SDK.Interop.ToolEnum.RegistryCleaner,     typeof(RegistryCleanerToolResult)},
            {SDK.Interop.ToolEnum.SystemRestore,       typeof(SystemRestoreToolResult)},
            {SDK.Interop.ToolEnum.ConnectionRepair,    typeof(ConnectionRepairToolResult)},
            {SDK.Interop.ToolEnum.AcceleWrite,         typeof(AcceleWriteToolResult)},
            {SDK.Interop.ToolEnum.DriveScrubber,       typeof(DriveScrubberToolResult)},
            {SDK.Interop.ToolEnum.SearchRecover,       typeof(SearchRecoverToolResult)},
            {SDK.Interop.ToolEnum.DuplicateFiles,      typeof(DuplicateFilesToolResult)},
            {SDK.Interop.ToolEnum.StoredPasswords,     typeof(StoredPasswordsToolResult)},
        };

        /// <summary>
        /// Launches the tool service with its configured arguments. If the executable is missing it
        /// shows a message box and returns without starting anything.
        /// </summary>
        public static void StartSDKProcess()
        {
            String sToolManagerFilePath = SMConstants.TalneniaToolServiceExe;
            if (!File.Exists(sToolManagerFilePath))
            {
                String sMessage = String.Concat("Missing file: ", SMConstants.TalneniaToolServiceExe);
                String sCaption = Resources.Resources.Resources.Missing_File_Info_Header;

                MessageBox.Show(sMessage
                    , sCaption
                    , MessageBoxButton.OK);
                return;
            }

            SKDProcess = Process.Start(sToolManagerFilePath, SMConstants.TalneniaToolServiceArgs);
            // Blocks until the started process is idle and waiting for input, so that COM creation
            // runs against a process that has finished starting. This wait is skipped if the
            // process has already exited.
            if (SKDProcess.HasExited == false)
            {
                SKDProcess.WaitForInputIdle();
            }
        }

        /// <summary>
        /// Hooks process exit so that one reference is released at shutdown. The COM object is
        /// freed only if that brings refCount to zero.
        /// </summary>
        static SDKModel()
        {
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(ToolmanagerCleanup);
        }

        private static void ToolmanagerCleanup(object sender, EventArgs e)
        {
            ReleaseInstance();
        }

        /// <summary>
        /// Lazy, locked creation of the shared manager. Later calls return the cached instance
        /// without adding a reference.
        /// </summary>
        internal static SDK.Interop.ToolManager ToolManager
        {
            get
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        // When the executable is missing the service is not started here. If the
                        // COM creation below then fails, the catch path calls StartSDKProcess,
                        // which shows the missing-file message box and returns, and the creation
                        // is tried a second time.
                        if (File.Exists(SMConstants.TalneniaToolServiceExe))
                            StartSDKProcess();
                        // The event is created already signaled, set again, and kept signaled for
                        // the whole creation and list setup. It is then reset and closed.
                        EventWaitHandle handle = new EventWaitHandle(
                            true, EventResetMode.ManualReset, _ToolManagerEventName);
                        handle.Set();
                        try
                        {
                            instance = new SDK.Interop.ToolManagerClass();
                        }
                        catch
                        {
                            // A second attempt after any exception from the first one. An
                            // exception here leaves the getter with instance still null.
                            StartSDKProcess();
                            instance = new SDK.Interop.ToolManagerClass();
                        }

                        if (instance != null)
                        {
                            // Runs only with a live instance, because it reads instance.MetaData.
                            InitToolList();
                        }
                        // The first reference belongs to the creator. Each ReleaseInstance call
                        // removes one, so a single release after creation frees the object.
                        AddRefInstance();
                        handle.Reset();
                        handle.Close();
                    }
                }

                return instance;
            }            
        }

        internal static void AddRefInstance()
        {
            if (instance != null)
            {
                Interlocked.Increment(ref refCount);
            }
        }

        public static void ReleaseInstance()
        {
            lock (syncRoot)
            {
                // Extra calls once the count is already zero do nothing.
                if (refCount > 0)
                {
                    Interlocked.Decrement(ref refCount);
                    if (refCount == 0)
                    {
                        if (Marshal.IsComObject(instance))
                            Marshal.FinalReleaseComObject(ToolManager);
                        instance = null;
                    }
                }
            }
        }

        /// <summary>
        /// Reading ToolManager creates the manager on first use, so calling this before any other
        /// access starts the service.
        /// </summary>
        public static void SetLocale(String locale)
        {
            if (ToolManager != null)
            {
                ToolManager.Locale = locale;
            }
        }



        public static void SetProfile(byte[] profiles)
        {
            if (ToolManager != null)
            {
                ToolManager.Profiles = profiles;
            }
        }

        /// <summary>
        /// Builds the typed result model for a raw SDK result, returning null for null input. It
        /// first tries a constructor taking (rawResult, null), and on any exception it falls back
        /// to a constructor taking only (rawResult). For example, ToolEnum.MemInfo gives a
        /// MemInfoToolResult, while an ID missing from ToolResultMap gives a plain
        /// ToolResultModelBase.
        /// </summary>
        public static Object GetResultModel(SDK.Interop.ToolEnum ToolID, Object rawResult)
        {
            if (rawResult == null)
            {
                return null;
            }
            Object model = null;
            Type type = null;
            if (ToolResultMap.TryGetValue(ToolID, out type))
            {
                try
                {
                    model = Activator.CreateInstance(type, new Object[] { rawResult, null });
                }
                catch
                {
                    model = Activator.CreateInstance(type, new Object[] { rawResult });
                }
            }
            else
            {
                return new ToolResultModelBase(rawResult, null);
            }
            return model;
        }

        /// <summary>
        /// IDs without a case, such as PCCleaner or MemInfo, get a generic ToolModelBase that
        /// carries the ID and profile name.
        /// </summary>
        public static ToolModelBase GetToolModel(SDK.Interop.ToolEnum ToolID, String profileName)
        {
            switch (ToolID)
            {
                case SDK.Interop.ToolEnum.HomePage:          return new HomePageTool(profileName);
                case SDK.Interop.ToolEnum.JunkCleaner:       return new JunkCleanerTool(profileName);
                case SDK.Interop.ToolEnum.InternetCleaner:   return new InternetCleanerTool(profileName);
                case SDK.Interop.ToolEnum.WindowsCleaner:    return new WindowsCleanerTool(profileName);
                case SDK.Interop.ToolEnum.RegistryCleaner:   return new RegistryCleanerTool(profileName);
                case SDK.Interop.ToolEnum.StartupOptimizer:  return new StartupOptimizerTool(profileName);
                case SDK.Interop.ToolEnum.SecurityOptimizer: return new SecurityOptimizerTool(profileName);
                case SDK.Interop.ToolEnum.SoftwareInventory: return new SoftwareInventoryTool(profileName);
                case SDK.Interop.ToolEnum.DiskDefrag:        return new DiskDefragTool(profileName);
                case SDK.Interop.ToolEnum.StorageInfo:       return new StorageInfoTool(profileName);
                case SDK.Interop.ToolEnum.MemoryDefrag:      return new MemoryDefragTool(profileName);
                case SDK.Interop.ToolEnum.NetBooster:        return new NetBoosterTool(profileName);
                case SDK.Interop.ToolEnum.PrivacyShield:     return new PrivacyShieldTool(profileName);
                case SDK.Interop.ToolEnum.DriveScrubber:     return new DriveScrubberTool(profileName);
                case SDK.Interop.ToolEnum.SearchRecover:     return new SearchRecoverTool(profileName);
                case SDK.Interop.ToolEnum.SecurityInfo:      return new SecurityInfoTool(profileName);
                default:                                     return new ToolModelBase(ToolID, profileName);
            }
        }

        public static ToolResultModelBase ConvertToToolResult(SDK.Interop.ToolEnum ToolID, String rawData)
        {
            // A throwaway ToolModelBase with only ToolID set does the conversion.
            return new ToolModelBase { ToolID = ToolID }.ConvertToToolResult(rawData);
        }

        /// <summary>
        /// Expects the metadata JSON to have a "tools" array whose items carry a numeric "tool_id",
        /// which is cast to ToolEnum.
        /// </summary>
        private static void InitToolList()
        {
            dynamic jobj = JObject.Parse(instance.MetaData);
            foreach (dynamic tool in jobj.tools)
            {
                // A malformed entry is skipped silently, so Tools may hold fewer items than the
                // metadata lists.
                try
                {
                    ToolModelBase tm = new ToolModelBase((SDK.Interop.ToolEnum)tool.tool_id);
                    Tools.Add(tm);
                }
                catch
                { }
            }
        }
    }
}
