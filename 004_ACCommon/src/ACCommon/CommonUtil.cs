/*
 * Provides static helpers for a Windows desktop program: OS and session queries, file and folder
 * handling, logging, process and service control, single-instance checks and browser lookups. Many
 * helpers catch their own exceptions, pass them to Log and return a default such as false, 0, an
 * empty string or Unknown. Log appends time-stamped lines to a file chosen through
 * AppProperties.Instance, and it holds a lock while it writes. Named mutexes built from
 * CommonConstants.ApplicationGuid mark a running instance: IsAppRunning creates and keeps one,
 * CloseCurrentMutex releases it, and OpenSMApp waits for it before sending text through
 * ResponseToPipeRequest. Installed-product lookups go through GetUninstallRegistryValue, and
 * GetDefaultWebBrowser picks one of two registry layouts based on IsWindows10.
 */
namespace talnenia.Common
{
    #region Namespaces

    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    using System.Text;
    using System.Windows.Forms;
    using System.Threading;
    using System.IO.Pipes;
    using System.Drawing;
    using System.ServiceProcess;

    #endregion Namespaces

    public static class CommonUtil
    {
        /// <summary>
        /// Serialises the file appends in Log between threads of this process. Other processes
        /// writing the same file are not covered by this lock.
        /// </summary>
        private static object m_LockObject = new object();
        /// <summary>
        /// Holds the mutex created by the parameterless IsAppRunning. The process owns it from
        /// creation, and the static reference keeps it alive until CloseCurrentMutex closes it.
        /// </summary>
        private static Mutex m_mutex = null;
        /// <summary>
        /// Holds the mutex created by IsAppRunning(string), including the one claimed through
        /// IsACAppRunning. It stays referenced for the rest of the process.
        /// </summary>
        private static Mutex m_mutex1 = null;

        /// <summary>
        /// Determines whether this instance is full screen mode.
        /// </summary>
        /// <returns></returns>
        public static bool OLDIsFullScreenMode()
        {
            // EnumWindows calls EnumTheWindows once for each top-level window. The result is
            // whatever m_fullScreen holds once the enumeration finishes.
            NativeMethods.EnumWindows(new NativeMethods.EnumWindowsProc(EnumTheWindows), IntPtr.Zero);
            return m_fullScreen;
        }

        /// <summary>
        /// Written only by EnumTheWindows while OLDIsFullScreenMode enumerates windows.
        /// </summary>
        private static bool m_fullScreen = false;
        /// <summary>
        /// Checks for process in full screen mode.
        /// </summary>
        /// <param name="hWnd">The h WND.</param>
        /// <param name="lParam">The l parameter.</param>
        /// <returns></returns>
        private static bool EnumTheWindows(IntPtr hWnd, IntPtr lParam)
        {
            NativeMethods.MonitorInfoEx mi = new NativeMethods.MonitorInfoEx();
            // GetMonitorInfo needs cbSize set to the struct size before the call, so that the API
            // knows how much of the struct it may fill.
            mi.cbSize = Marshal.SizeOf(mi);
            // Flag 1 asks for the primary monitor when the window does not intersect any monitor,
            // so hMonitor always refers to a real display.
            IntPtr hMonitor = NativeMethods.MonitorFromWindow(hWnd, 1);
            NativeMethods.GetMonitorInfoEx(hMonitor, ref mi);
            NativeMethods.Rect appRect;
            NativeMethods.GetWindowRect(hWnd, out appRect);

            int length = NativeMethods.GetWindowTextLength(hWnd);
            // The post-increment tests the original title length and then adds room for the
            // terminating null that GetWindowText writes. For a title of 7 characters the test is
            // 7 > 0 and length becomes 8. Windows with no title are skipped entirely.
            if (length++ > 0)
            {
                if (NativeMethods.IsWindowVisible(hWnd))
                {
                    var builder = new StringBuilder(length);
                    NativeMethods.GetWindowText(hWnd, builder, length);
                    if (builder.Length > 20)
                        builder.Remove(20, builder.Length - 20);

                    // Compares the window's outer size with the whole monitor rectangle, taskbar
                    // area included. A 1920x1080 window on a 1920x1080 monitor sets the flag; a
                    // window of 1920x1040 does not.
                    int appWidth = appRect.Right - appRect.Left;
                    int appHeight = appRect.Bottom - appRect.Top;
                    int screenWidth = mi.rcMonitor.Right - mi.rcMonitor.Left;
                    int screenHeight = mi.rcMonitor.Bottom - mi.rcMonitor.Top;

                    if (appWidth == screenWidth && appHeight == screenHeight)
                    {
                        m_fullScreen = true;
                    }
                }
            }
            // Returning true tells EnumWindows to continue, so every top-level window is visited.
            return true;
        }

        public static bool IsFullScreen()
        {
            // The desktop and shell windows cover the whole screen without being an application,
            // so they are excluded further down.
            IntPtr desktop = NativeMethods.GetDesktopWindow();
            IntPtr shell = NativeMethods.GetShellWindow();
            bool fullscreen = false;
            NativeMethods.Rect appBounds;
            Rectangle screenBounds;
            IntPtr foreWindow = NativeMethods.GetForegroundWindow();

            // GetForegroundWindow can return zero, for example while focus is being switched; the
            // result is then false.
            if (!foreWindow.Equals(IntPtr.Zero))
            {
                if (!foreWindow.Equals(desktop) && !foreWindow.Equals(shell))
                {
                    NativeMethods.GetWindowRect(foreWindow, out appBounds);
                    // Screen.FromHandle picks the monitor that holds the largest part of the
                    // window, so on a multi-monitor system the comparison uses that monitor's
                    // size.
                    screenBounds = Screen.FromHandle(foreWindow).Bounds;
                    // The window height and width must both equal the screen bounds exactly. For
                    // example, 2560x1440 on a 2560x1440 screen gives true, and a window one pixel
                    // smaller in either direction gives false.
                    if ((appBounds.Bottom - appBounds.Top) == screenBounds.Height && (appBounds.Right - appBounds.Left) == screenBounds.Width)
                    {
                        fullscreen = true;
                    }
                }
            }
            return fullscreen;
        }

        /// <summary>
        /// Gets the current method name.
        /// </summary>
        /// <returns>Assembly Qualified Name of the calling method</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMethodName()
        {
            // NoInlining keeps this method as its own stack frame. Frame 0 is therefore this
            // method, and frame 1 is the method that called it.
            StackTrace st = new StackTrace();
            StackFrame sf = st.GetFrame(1);
            MethodBase mb = sf.GetMethod();
            Type t = mb.DeclaringType;
            // Produces text such as "Namespace.Type.Method " with a trailing space. Callers use it
            // as the message prefix when logging.
            return t + "." + mb.Name + " ";
        }

        /// <summary>
        ///Converts Bytes to KB or MB or GB or TB based on the value. 
        /// </summary>
        /// <param name="filesize">is required.</param>
        /// <returns>returns the file size fromated to Bytes to KB or MB or GB or TB</returns>
        public static string FormatBytes(long? filesize)
        {
            if (filesize != null)
            {
                // Zero and negative sizes give an empty string, just as null does, so a zero-byte
                // file shows as blank instead of "0 bytes".
                if (filesize <= 0)
                {
                    return string.Empty;
                }
                StringBuilder buffer = new StringBuilder(12);
                // StrFormatByteSizeW picks the unit and writes up to Capacity characters into the
                // buffer. For example, 1536 becomes "1.50 KB".
                NativeMethods.StrFormatByteSizeW((long)filesize, buffer, buffer.Capacity);
                return buffer.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Determines if Internet connection is available.
        /// </summary>
        /// <returns>true if connected to Internet; otherwise false</returns>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

        public static bool IsInternetAvailable()
        {
            int connectionState;
            // The connection flags written to connectionState are discarded; only the Boolean
            // result is returned.
            return InternetGetConnectedState(out connectionState, 0);
        }

        /// <summary>
        /// Starts to execute a shutdown command with the parameters passed. 
        /// </summary>
        /// <param name="param">is required.</param>
        public static void StartShutDown(string param)
        {
            var startInfo = new ProcessStartInfo();
            startInfo.FileName = "shutdown";
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // The caller's text is passed to shutdown.exe unchanged, for example "/r /t 0". The
            // method does not wait for the process or check its result.
            startInfo.Arguments = param;
            Process.Start(startInfo);
        }

        /// <summary>
        /// Determines whether instance is running.
        /// </summary>
        /// <returns></returns>
        public static bool IsAppRunning()
        {
            // TryOpenExisting succeeds when any process, this one included, already created the
            // mutex. Otherwise the mutex is created with initial ownership and kept in m_mutex. A
            // false result therefore means no instance was found and this process now holds the
            // mutex.
            if (!Mutex.TryOpenExisting(CommonConstants.ApplicationGuid, out Mutex existingMutex))
            {
                m_mutex = new Mutex(true, CommonConstants.ApplicationGuid);
                return false;
            }
            return true;
        }

        public static bool IsAppRunning(string appGuid)
        {
            // Here the out variable m_mutex is a local that hides the field of the same name. The
            // field m_mutex is not touched; the new mutex goes to m_mutex1.
            if (!Mutex.TryOpenExisting(appGuid, out Mutex m_mutex))
            {
                m_mutex1 = new Mutex(true, appGuid);
                return false;
            }
            return true;
        }

        public static bool CloseCurrentMutex()
        {
            try
            {
                // Returns true when no mutex was ever created. It returns false only if closing
                // throws, and that exception is logged.
                if (m_mutex != null)
                {
                    m_mutex.Close();
                    m_mutex.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
            return false;
        }

        /// <summary>
        /// Returns the desktop idle time in minutes.
        /// </summary>
        /// <returns></returns>
        public static int GetIdleTimeInMinutes()
        {
            // Stays at zero when the native call or the conversion throws, so the method then
            // reports 0 idle minutes.
            TimeSpan timespan = new TimeSpan(0);
            try
            {
                NativeMethods.LASTINPUTINFO lastUserInput = new NativeMethods.LASTINPUTINFO();
                // GetLastInputInfo requires cbSize to be set before it fills the struct.
                lastUserInput.cbSize = (uint)Marshal.SizeOf(lastUserInput);
                NativeMethods.GetLastInputInfo(ref lastUserInput);
                // Both values count milliseconds since boot and wrap at 2^32. The unchecked uint
                // subtraction still gives the right gap after a wrap. For example, dwTime
                // 4294967000 and a wrapped TickCount of 296 give 592 ms.
                timespan = TimeSpan.FromMilliseconds(unchecked((uint)Environment.TickCount - lastUserInput.dwTime));
            }
            catch (Exception ex)
            {
                CommonUtil.Log("CommonUtil GetIdleTimeInMinutes", ex);
            }
            // The cast truncates: 1.99 minutes is reported as 1.
            return (int)timespan.TotalMinutes;
        }

        /// <summary>
        /// Returns the machine's CPU usage.
        /// </summary>
        /// <returns></returns>
        public static int GetCPUUsage()
        {
            int cpuUsage = 0;
            try
            {
                // The "_Total" instance averages the processor-time counter over all logical
                // processors.
                PerformanceCounter cpuPerf = new PerformanceCounter
                {
                    CategoryName = "Processor",
                    CounterName = "% Processor Time",
                    InstanceName = "_Total"
                };
                // A rate counter returns 0 on its first read because it needs two samples. The
                // one-second sleep sets the sampling interval, so this call blocks its caller for
                // about a second. A second reading of 37.6 becomes 38.
                cpuPerf.NextValue();
                Thread.Sleep(1000);
                cpuUsage = (int)Math.Round(cpuPerf.NextValue());
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
            return cpuUsage;
        }

        /// <summary>
        /// Detect if ScreenSaver Running
        /// </summary>
        /// <returns></returns>
        private const int SPI_GETSCREENSAVERRUNNING = 114;
        public static bool IsScreenSaverRunning()
        {
            bool isRunning = false;
            // SystemParametersInfo writes the screen-saver state into isRunning through the ref
            // argument.
            NativeMethods.SystemParametersInfo(SPI_GETSCREENSAVERRUNNING, 0, ref isRunning, 0);
            return isRunning;
        }

        /// <summary>
        /// Determines whether the first version is same as or higher than the second version.
        /// </summary>
        public static bool IsNewOrSameVersion(string newVersion, string oldVersion)
        {
            // A null or empty argument gives false.
            if (string.IsNullOrEmpty(newVersion) || string.IsNullOrEmpty(oldVersion))
            {
                return false;
            }
            // Version(string) throws on malformed or single-part text such as "5" or "1.x". This
            // method does not catch that, so the exception reaches the caller.
            var newVer = new Version(newVersion);
            var oldVer = new Version(oldVersion);
            // The comparison is numeric by component, so "10.0.2" against "10.0.10" gives false.
            // An undefined component counts as lower than 0, so "1.2" against "1.2.0" is also
            // false.
            return newVer.CompareTo(oldVer) >= 0;
        }

        /// <summary>
        /// Determines whether the OS is Windows 7. Note that it may not detect in virtual machines.
        /// </summary>
        public static bool IsWindows7()
        {
            try
            {
                OperatingSystem os = Environment.OSVersion;
                // Version 6.1 is the kernel version shared by Windows 7 and Windows Server 2008
                // R2.
                if ((os.Version.Major == 6) && (os.Version.Minor == 1))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
            return false;
        }

        /// <summary>
        /// Determines whether the OS is Windows 10.
        /// </summary>
        public static bool IsWindows10()
        {
            try
            {
                // If the key is missing, OpenSubKey returns null and the chained GetValue throws.
                // A missing ProductName value makes StartsWith throw. Both cases are logged and
                // give false.
                string pname = (string)Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion").GetValue("ProductName");
                return pname.StartsWith("Windows 10");
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
            return false;
        }

        /// <tb>
        /// you can query the following registry keys to determine if a reboot is pending:

        /// Valid values for UpdateExeVolatile:
        /// 1 - Restart
        /// 2 - Shutdown
        /// 3 - Reboot required.

        /// [HKLM\SOFTWARE\Microsoft\Updates\UpdateExeVolatile] There is a value called Flags below this key that can equal 0 or 1 (1=reboot pending). If the value does not exist, then this is a 0 for the Flags value.

        /// [HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update\RebootRequired] This is used by WSUS.
        /// </tb>
        public static bool IsWindowsUpdating()
        {
            try
            {
                // "0" is the value used when the Flags value or its key does not exist.
                string val = "0";
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Updates\UpdateExeVolatile"))
                {
                    if (key != null)
                    {
                        object regVal = key.GetValue("Flags");
                        if (regVal != null)
                        {
                            val = regVal.ToString();
                        }
                    }
                }

                bool isRebootRequired;
                using (RegistryKey keyAutoUpdate = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update\RebootRequired"))
                {
                    // Any Flags text other than "0", or the mere existence of the RebootRequired
                    // key, gives true. For example, Flags absent with the key present gives true,
                    // and Flags 1 gives true. Any exception gives false.
                    isRebootRequired = (val != "0") || (keyAutoUpdate != null);
                }
                return isRebootRequired;
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
                return false;
            }
        }

        /// <summary>
        /// Rounds the specified value to the nearest 10.
        /// </summary>
        public static Int32 RoundTo10s(object value)
        {
            try
            {
                // The value goes through its string form, so a null value throws and the method
                // returns 0. Math.Round uses banker's rounding: 44 becomes 40, 25 becomes 20 (2.5
                // rounds to 2) and 35 becomes 40 (3.5 rounds to 4). The parse follows the current
                // culture's number format.
                return (Int32)Math.Round((double.Parse(value.ToString()) / 10), 0) * 10;
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
            return 0;
        }

        /// <summary>
        ///  Deletes the specified file.
        /// </summary>
        /// <param name="fileName">Name of the file to delete.</param>
        /// <returns>Deletes the specified file.</returns>
        public static bool DeleteFile(string fileName)
        {
            try
            {
                // A missing file gives false without touching anything.
                if (File.Exists(fileName))
                {
                    FileAttributes attributes = File.GetAttributes(fileName);
                    // File.Delete refuses read-only files, so that attribute is cleared first
                    // while all other attributes are kept.
                    if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        attributes = attributes & ~(FileAttributes.ReadOnly);
                        File.SetAttributes(fileName, attributes);
                    }
                    File.Delete(fileName);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
            return false;
        }

        /// <summary>
        /// get installed product path
        /// </summary>
        /// <param name="ProductName"></param>
        /// <param name="ProductGUID"></param>
        /// <returns></returns>
        public static string GetInstalledProductPath(string ProductName, string ProductGUID = "")
        {
            try
            {
                // The key named by the product name is tried first. The GUID key is used only when
                // the first lookup yields an empty location.
                string installedLocation = GetUninstallRegistryValue(ProductName, "InstallLocation");
                if (string.IsNullOrEmpty(installedLocation))
                {
                    installedLocation = GetUninstallRegistryValue(ProductGUID, "InstallLocation");
                }
                return installedLocation;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Determines whether instance is installed.
        /// </summary>
        /// <returns></returns>
        public static bool IsProductInstalled(string ProductName, string ProductGUID = "")
        {
            try
            {
                string appRegPath = ProductName;
                // appRegPath records which key produced the location, so that the UninstallString
                // is read from that same key.
                string installedLocation = GetUninstallRegistryValue(appRegPath, "InstallLocation");
                if (string.IsNullOrEmpty(installedLocation))
                {
                    appRegPath = ProductGUID;
                    installedLocation = GetUninstallRegistryValue(appRegPath, "InstallLocation");
                }

                if (!string.IsNullOrEmpty(installedLocation))
                {
                    string productPath = GetUninstallRegistryValue(appRegPath, "UninstallString");
                    if (!string.IsNullOrEmpty(productPath))
                    {
                        int index = productPath.IndexOf(".exe");
                        if (index > 0 && File.Exists(productPath.Substring(0, index + 4)))
                        {
                            // Only files directly in the install folder count, not subfolders, and
                            // more than two are required.
                            if (Directory.GetFiles(installedLocation).Length > 2)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Deletes the specified folder.
        /// </summary>
        /// <param name="folderName">Name of the folder to delete.</param>
        public static void DeleteFolder(string folderName)
        {
            // Paths of four characters or fewer, such as "C:\" or "D:\x", are ignored. A null
            // argument throws here, outside any try.
            if (folderName.Length <= 4)
            {
                return;
            }
            var di = new DirectoryInfo(folderName);
            DeleteFolder(di);
        }

        /// <summary>
        /// Works depth-first: each subfolder is handled by its own recursive call, then this
        /// folder's files have read-only cleared, and then Delete(true) removes the folder.
        /// Read-only entries would otherwise make the recursive delete fail.
        /// </summary>
        private static void DeleteFolder(DirectoryInfo di)
        {
            try
            {
                di.Attributes = di.Attributes & ~FileAttributes.ReadOnly;
                foreach (var directory in di.EnumerateDirectories())
                {
                    DeleteFolder(directory);
                }

                foreach (var file in di.EnumerateFiles())
                {
                    file.Attributes = file.Attributes & ~FileAttributes.ReadOnly;
                }

                di.Delete(true);
            }
            catch (Exception ex)
            {
                // A failure is logged but not rethrown, so the caller gets no sign that the folder
                // may still exist.
                Log(GetCurrentMethodName() + ex.ToString());
            }
        }

        /// <summary>
        /// Copies from source folder to destination folder.
        /// </summary>
        /// <param name="sourceFolder">source folder.</param>
        /// <param name="destinationFolder">destination folder.</param>
        /// <param name="fileName">lookup file name.</param>
        /// <returns>true when copy is successful; Otherwise false.</returns>
        public static bool CopyFile(string sourceFolder, string destinationFolder, string fileName)
        {
            if (string.IsNullOrEmpty(sourceFolder) || string.IsNullOrEmpty(destinationFolder) || string.IsNullOrEmpty(fileName))
            {
                // Only the method name is logged, without the argument values.
                Log(GetCurrentMethodName());
                return false;
            }
            string source = Path.Combine(sourceFolder, fileName);
            string destination = Path.Combine(destinationFolder, fileName);
            try
            {
                // When the source file does not exist, nothing is copied and the method still
                // returns true.
                if (File.Exists(source))
                {
                    // File.Copy without overwrite throws if the destination exists. DeleteFile
                    // removes it first and clears read-only if needed.
                    DeleteFile(destination);
                    if (!Directory.Exists(destinationFolder))
                    {
                        Directory.CreateDirectory(destinationFolder);
                    }
                    File.Copy(source, destination);
                }
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends message to UAC server to update status.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void ResponseToPipeRequest(string message)
        {
            try
            {
                // "." targets a pipe on the local machine. The Impersonation level allows the pipe
                // server to act with this client's identity.
                var pipeClient = new NamedPipeClientStream(".", CommonConstants.MessagingNamedPipe, PipeDirection.InOut, PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Impersonation);
                // Waits up to 10 seconds for the server to accept. A timeout is logged and the
                // message is dropped.
                pipeClient.Connect(10000);
                var encoding = new UnicodeEncoding();
                // UnicodeEncoding.GetBytes writes UTF-16 little-endian without a byte-order mark,
                // so "Hi" becomes 4 bytes. The server has to decode it the same way.
                var line = encoding.GetBytes(message);
                var bytesLength = line.Length;
                pipeClient.Write(line, 0, bytesLength);
                pipeClient.Flush();
                pipeClient.Close();
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
        }

        /// <summary>
        /// Log the exceptions.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Log(string message, string logFolderName = "", string logFileName = "")
        {
            try
            {
                // The folder and file come from AppProperties.Instance unless the caller passes
                // non-empty overrides.
                string logDir = AppProperties.Instance.LogsFolder;
                if (!string.IsNullOrEmpty(logFolderName))
                {
                    logDir = logFolderName;
                }

                if (!Directory.Exists(logDir))
                {
                    Directory.CreateDirectory(logDir);
                }

                // The file path is used exactly as given and is not combined with logDir. An
                // override file name therefore needs to carry its own folder.
                string logFile = AppProperties.Instance.SmartUpdaterLogFile;
                if (!string.IsNullOrEmpty(logFileName))
                {
                    logFile = logFileName;
                }

                // Don't bother writing to the log file if writing to file system fails.
                // This could happen due to permissions issue or lack of disk space.
                try
                {
                    lock (m_LockObject)
                    {
                        // Each entry starts with the local time in the current culture's format,
                        // followed by ": ", and ends with a newline.
                        File.AppendAllText(logFile, DateTime.Now.ToString() + ": " + message + Environment.NewLine);
                    }
                }
                catch
                {
                    // If the append fails because the file is read-only, the attribute is cleared
                    // so that later calls can write. The message that failed is not retried.
                    if (File.Exists(logFile))
                    {
                        FileAttributes attributes = File.GetAttributes(logFile);
                        if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            attributes = attributes & ~(FileAttributes.ReadOnly);
                            File.SetAttributes(logFile, attributes);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static void Log(string message, Exception ex, string logFolder = "", string logFileName = "")
        {
            // ex.ToString() adds the exception type, message and stack trace. A null ex throws
            // here, before Log's own protection applies.
            Log(message + " : " + ex.ToString(), logFolder, logFileName);
        }

        /// <summary>
        /// Logs the specified message to error log file.
        /// </summary>
        /// <param name="message">The message.</param>
        public static int ExternalLog(string message, int category, int priority)
        {
            Log(message);
            return 0;
        }

        /// <summary>
        /// Logs the specified message to error log file.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="ex">The ex.</param>
        /// <param name="isSilent">if set to <c>true</c> [is silent].</param>
        public static int ExternalExceptionLog(string message, Exception ex, int category, int priority, bool isSilent = true)
        {
            Log(message);
            return 0;
        }

        /// <summary>
        /// Gets the Uninstall Registry Key Value.
        /// </summary>
        /// <param name="appRegPath">Regsitry name.</param>
        /// <param name="keyname">Registry Key</param>
        /// <returns>Uninstall Registry Key Value.</returns>
        public static string GetUninstallRegistryValue(string appRegPath, string keyname)
        {
            // Holds the returned value whatever keyname is requested.
            string minorVersion = string.Empty;
            string appRegKey = CommonConstants.UninstallRegPath + appRegPath;
            try
            {
                // The 32-bit registry view is opened explicitly, so on 64-bit Windows the lookup
                // reads the WOW6432Node side of HKLM.
                using (RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey key = localKey.OpenSubKey(appRegKey))
                    {
                        if (key != null)
                        {
                            // The "" default turns a missing value into an empty string. A value
                            // that is not a string, such as a DWORD, makes the cast throw; that is
                            // logged and an empty string is returned.
                            minorVersion = (string)key?.GetValue(keyname, "");
                            minorVersion = minorVersion.Replace("\"", string.Empty);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
            return minorVersion;
        }

        /// <summary>
        /// Determines whether [is email address valid] [the specified email address1].
        /// </summary>
        /// <returns></returns>
        public static int IsEmailAddressValid(string emailAddress1, string emailAddress2)
        {
            // Outcomes are: either address empty gives EmailValidationFailed; a mismatch gives
            // EmailMismatchErrorCode; matching addresses with a bad shape give
            // EmailValidationFailed; anything else gives 0.
            int emailInvalid = CommonConstants.EmailValidationFailed;
            try
            {
                if (string.IsNullOrEmpty(emailAddress1) || string.IsNullOrEmpty(emailAddress2))
                {
                    return emailInvalid;
                }
                emailInvalid = CommonConstants.EmailMismatchErrorCode;

                emailAddress1 = emailAddress1.Trim().ToLower();
                emailAddress2 = emailAddress2.Trim().ToLower();

                if (emailAddress1.Equals(emailAddress2))
                {
                    emailInvalid = CommonConstants.EmailValidationFailed;
                    int startIndex = 0;
                    var atIndex = emailAddress1.IndexOf('@');
                    startIndex = atIndex;
                    if (atIndex > 0 && emailAddress1.LastIndexOf('.') > startIndex)
                    {
                        emailInvalid = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
            return emailInvalid;
        }

        /// <summary>
        /// Gets the product version of an executable in the installed product folder.
        /// </summary>
        /// <param name="regGuidKey">Uninstall registry key of the product.</param>
        /// <param name="executableName">Name of the executable.</param>
        /// <returns>The product version, or an empty string.</returns>
        public static string GetExecutableVersion(string regGuidKey, string executableName)
        {
            string version = string.Empty;
            try
            {
                // If InstallLocation is missing, Path.Combine returns executableName alone.
                // File.Exists then checks it relative to the current directory.
                string executablePath = Path.Combine(GetUninstallRegistryValue(regGuidKey, "InstallLocation"), executableName);
                if (File.Exists(executablePath))
                {
                    // ProductVersion is null when the file has no version resource, and that null
                    // is returned as it is.
                    version = FileVersionInfo.GetVersionInfo(executablePath).ProductVersion;
                }
            }
            catch
            {
            }
            return version;
        }

        /// <summary>
        /// Gets the default web browser for FF/IE/Chrome/Opera/Safari
        /// </summary>
        /// <returns></returns>
        public static WebBrowsers GetDefaultWebBrowser()
        {
            // Every Windows version not reported as Windows 10 uses the older StartMenuInternet
            // layout.
            if (IsWindows10())
            {
                return GetDefaultWebBrowserWin10();
            }
            else
            {
                return GetDefaultWebBrowserWin7();
            }
        }

        private static WebBrowsers GetDefaultWebBrowserWin10()
        {
            try
            {
                string appRegPath = BrowsersConstants.DefaultWebBrowserRegPath;
                using (RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
                {
                    using (RegistryKey key = localKey.OpenSubKey(appRegPath))
                    {
                        if (key != null)
                        {
                            // The per-user ProgId of the http handler is lower-cased and checked
                            // by substring in a fixed order, with Chrome first. For example,
                            // "ChromeHTML" matches "chromehtml". If the key is missing or nothing
                            // matches, the method reaches the final return and reports IExplore.
                            // Only an exception gives Unknown.
                            string result = key?.GetValue(BrowsersConstants.DefaultWebBrowserRegValue, "")
                                .ToString().ToLower();

                            if (result.Contains(BrowsersConstants.DefaultWebBrowserChrome))
                            {
                                return WebBrowsers.Chrome;
                            }
                            else if (result.Contains(BrowsersConstants.DefaultWebBrowserFirefox))
                            {
                                return WebBrowsers.FireFox;
                            }
                            else if (result.Contains(BrowsersConstants.DefaultWebBrowserOpera))
                            {
                                return WebBrowsers.Opera;
                            }
                            else if (result.Contains(BrowsersConstants.DefaultWebBrowserSafari))
                            {
                                return WebBrowsers.Safari;
                            }
                            else if (result.Contains(BrowsersConstants.DefaultWebBrowserEdge))
                            {
                                return WebBrowsers.MicrosoftEdge;
                            }
                            else if (result.Contains(BrowsersConstants.DefaultWebBrowserIE))
                            {
                                return WebBrowsers.IExplore;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
                return WebBrowsers.Unknown;
            }
            return WebBrowsers.IExplore;
        }

        private static WebBrowsers GetDefaultWebBrowserWin7()
        {
            try
            {
                string appRegPath = BrowsersConstants.DefaultWebBrowserRegPathWin7;
                using (RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
                {
                    using (RegistryKey key = localKey.OpenSubKey(appRegPath))
                    {
                        if (key != null)
                        {
                            // The empty value name reads the key's default value, which holds the
                            // client name. For example, "Google Chrome" becomes "google chrome"
                            // and matches DefaultWebBrowserChromeWin7. As on the Windows 10 path,
                            // no match gives IExplore and only an exception gives Unknown.
                            string result = key?.GetValue("", "")
                                .ToString().ToLower();

                            if (result.Contains(BrowsersConstants.DefaultWebBrowserChromeWin7))
                            {
                                return WebBrowsers.Chrome;
                            }
                            else if (result.Contains(BrowsersConstants.DefaultWebBrowserFirefoxWin7))
                            {
                                return WebBrowsers.FireFox;
                            }
                            else if (result.Contains(BrowsersConstants.DefaultWebBrowserOpera))
                            {
                                return WebBrowsers.Opera;
                            }
                            else if (result.Contains(BrowsersConstants.DefaultWebBrowserSafari))
                            {
                                return WebBrowsers.Safari;
                            }
                            else if (result.Contains(BrowsersConstants.DefaultWebBrowserIEWin7))
                            {
                                return WebBrowsers.IExplore;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
                return WebBrowsers.Unknown;
            }
            return WebBrowsers.IExplore;
        }

        #region External process invoke

        /// <summary>
        /// Executes a process.
        /// </summary>
        public static int ExecuteProcess(string executable, string arguments, bool isWaitForExit, int waitMinutes = 5)
        {
            int processErrorCode = 0;
            try
            {
                // Output is not redirected and no console window is created. Process.Start either
                // returns the new process or throws, and the catch below turns a throw into -1.
                Process process = Process.Start(new ProcessStartInfo(executable)
                {
                    Arguments = arguments,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardError = false,
                    RedirectStandardOutput = false,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Verb = "runas"
                });

                if (isWaitForExit)
                {
                    // waitMinutes is converted to milliseconds, so the default of 5 gives 300000.
                    // Values above 35791 overflow int. If the wait times out, the code stays 0 and
                    // the child keeps running.
                    if (process.WaitForExit(waitMinutes * 60 * 1000))
                    {
                        processErrorCode = process.ExitCode;
                        // Only positive exit codes are logged. Negative codes are still returned
                        // to the caller.
                        if (processErrorCode > 0)
                        {
                            Log(executable + ", args: " + arguments + ", ErrorCode: " + processErrorCode);
                        }
                    }
                }
                else
                {
                    if (!process.HasExited)
                    {
                        try
                        {
                            // Blocks with no timeout until the started GUI program's message loop
                            // goes idle. Console programs and programs that have already exited
                            // throw InvalidOperationException, which is ignored.
                            process.WaitForInputIdle();
                        }
                        catch (InvalidOperationException)
                        {
                            // The process has no message loop (console process) or has exited.
                        }
                    }
                    processErrorCode = 0;
                }
            }
            catch (Exception ex)
            {
                Log(executable, ex);
                // -1 means the process could not be started, for example because the executable
                // was not found.
                processErrorCode = -1;
            }
            return processErrorCode;
        }

        #endregion

        #region Service

        /// <summary>
        /// Determines whether [is service running] [the specified service name].
        /// </summary>
        /// <param name="serviceName">The service name.</param>
        public static Boolean IsServiceRunning(String serviceName)
        {
            Boolean isServiceRunning = false;
            try
            {
                // The constructor does not check that the service exists. Reading Status throws
                // for an unknown name, and that case is logged and gives false.
                ServiceController sc = new ServiceController(serviceName);
                if (sc != null)
                {
                    isServiceRunning = sc.Status.Equals(ServiceControllerStatus.Running);
                }
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
            return isServiceRunning;
        }

        /// <summary>
        /// Disables and stops the specified Windows service.
        /// </summary>
        public static bool StopWindowsService(String serviceName)
        {
            try
            {
                ServiceController sc = new ServiceController(serviceName);
                if (sc != null)
                {
                    // If process is already in stopped state, no need to try and stop it again.
                    if (!sc.Status.Equals(ServiceControllerStatus.Stopped) && sc.CanStop)
                    {
                        NativeMethods.ChangeStartMode(sc, ServiceStartMode.Disabled);
                        sc.Stop();
                        sc.Refresh();
                        sc.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
                return false;
            }
            return true;
        }
        #endregion

        public static int ExecuteDelayed(String executable, int delayed)
        {
            int processErrorCode = 0;
            try
            {
                // Builds a cmd line that waits and then runs the target. For example, delay 5 with
                // C:\a b\x.exe gives /c timeout /t 5 /NOBREAK & CALL "C:\a b\x.exe". Quotes are
                // removed from the path so that it stays inside one quoted argument, and null
                // becomes empty.
                string arguments = "/c timeout /t " + delayed.ToString() + " /NOBREAK & CALL \"" + (executable ?? string.Empty).Replace("\"", string.Empty) + "\"";
                // isWaitForExit is false, so the returned code comes back as soon as cmd has
                // started, before the delay runs out.
                processErrorCode = ExecuteProcess("cmd.exe", arguments, false);
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
            return processErrorCode;
        }

        #region Process

        /// <summary>
        /// Kills the process.
        /// </summary>
        /// <param name="processName">Name of the process.</param>
        public static void KillProcess(String processName)
        {
            try
            {
                // Process names are given without ".exe". Each match is killed and then waited for
                // with no timeout. An exception on one process ends the loop, so any remaining
                // processes are left running.
                foreach (Process proc in Process.GetProcessesByName(processName))
                {
                    proc.Kill();
                    proc.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
        }
        #endregion

        #region Application

        /// <summary>
        /// Set at start when this is the first run of the application.
        /// </summary>
        public static bool IsFirstTimeUse { get; set; }

        /// <summary>
        /// The first run is the one before any user setting was saved.
        /// </summary>
        public static bool IsFirstRun()
        {
            // Returns true until the settings database file exists in the AppData folder; after
            // that it returns false.
            return !File.Exists(Path.Combine(AppProperties.Instance.AppDataFolder, talnenia.Controller.ControllerConstants.SettingsDatabaseName));
        }

        /// <summary>
        /// Determines whether an ActiveCare instance is running; claims the instance when none is.
        /// </summary>
        public static bool IsACAppRunning()
        {
            // The suffixed name keeps this check separate from the main ApplicationGuid mutex. A
            // false result leaves this process holding the new mutex in m_mutex1.
            return IsAppRunning(CommonConstants.ApplicationGuid + "-ActiveCare");
        }

        /// <summary>
        /// Product version of the running program.
        /// </summary>
        public static string GetCurrentProductVersion()
        {
            // GetEntryAssembly can be null, for example when an unmanaged host loads the code, so
            // the executing assembly is used instead. The result is the four-part assembly
            // version, such as 1.2.3.4.
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// Sends a message to the running System Mechanic, or starts it with the message as argument.
        /// </summary>
        public static void OpenSMApp(string message)
        {
            Mutex running;
            if (!Mutex.TryOpenExisting(CommonConstants.ApplicationGuid, out running))
            {
                // System Mechanic opens its message pipe with its main screen: start it and wait for it
                ExecuteProcess(Path.Combine(SMCommon.SMConstants.AppLocation, TalneniaFolderPaths.SystemMechanicExecutableName), "", false);
                // Checks once per second, at most 60 times, for the mutex to appear. This gives
                // the started program roughly a minute to start up.
                for (int wait = 0; wait < 60 && !Mutex.TryOpenExisting(CommonConstants.ApplicationGuid, out running); wait++)
                {
                    Thread.Sleep(1000);
                }
            }
            // Closes the handle opened by TryOpenExisting. running is null if the mutex never
            // appeared, but the message is still sent. ResponseToPipeRequest then waits up to 10
            // seconds for the pipe server on its own.
            running?.Close();
            ResponseToPipeRequest(message);
        }

        public static class DB
        {
            /// <summary>
            /// Windows machine id (HKLM\SOFTWARE\Microsoft\Cryptography MachineGuid), or the machine name.
            /// </summary>
            public static string MachineGUID
            {
                get
                {
                    try
                    {
                        // The 64-bit view is requested explicitly, so a 32-bit process reads the
                        // native key instead of the WOW6432Node copy.
                        using (RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                        using (RegistryKey key = localKey.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                        {
                            // "as string" gives null for a missing or non-string value, and the
                            // machine name is then returned instead. The registry is read again on
                            // every access to the property.
                            string guid = key?.GetValue("MachineGuid") as string;
                            if (!string.IsNullOrEmpty(guid))
                            {
                                return guid;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log(GetCurrentMethodName(), ex);
                    }
                    return Environment.MachineName;
                }
            }
        }

        #endregion

        #region Browsers Methods

        public static bool IsBrowserRunning(WebBrowsers browser)
        {
            string processName;
            // Maps each concrete browser to its process image name without ".exe". All, Default,
            // Unknown and the other non-browser values give false.
            switch (browser)
            {
                case WebBrowsers.Chrome: processName = "chrome"; break;
                case WebBrowsers.FireFox: processName = "firefox"; break;
                case WebBrowsers.Opera: processName = "opera"; break;
                case WebBrowsers.Safari: processName = "safari"; break;
                case WebBrowsers.MicrosoftEdge: processName = "msedge"; break;
                case WebBrowsers.IExplore: processName = "iexplore"; break;
                default: return false;
            }
            return Process.GetProcessesByName(processName).Length > 0;
        }

        public static void StartBrowserProcess(string url, WebBrowsers webBrowser = WebBrowsers.All)
        {
            try
            {
                WebBrowsers browser = webBrowser;
                // Generic values hand the URL to Process.Start(string), so the system's
                // association for the URL decides which program opens it.
                if (webBrowser == WebBrowsers.Unknown || webBrowser == WebBrowsers.ByePassBrowser || webBrowser == WebBrowsers.Default || webBrowser == WebBrowsers.All)
                {
                    Process.Start(url);
                    return;
                }

                // Runs the browser's executable path from App Paths with the URL as its argument.
                // If no path is found, ExecuteProcess logs the failure and returns -1, and that
                // result is not checked here.
                ExecuteProcess(GetBrowserLocation(browser), url, false);
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
        }

        public static string GetBrowserLocation(WebBrowsers browser)
        {
            string browserLocation = "";
            // Builds the App Paths key from the enum name. For example, Chrome becomes
            // "Chrome.exe", and FireFox becomes "FireFox.exe", which still matches because
            // registry key names are case-insensitive.
            string browserExe = browser.ToString() + ".exe";
            string registryPath = BrowsersConstants.WebBrowserLocationsRegPath + browserExe;

            try
            {
                using (RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                {
                    using (RegistryKey key = localKey.OpenSubKey(registryPath))
                    {
                        if (key != null)
                        {
                            // The default value of an App Paths key holds the executable's full
                            // path.
                            browserLocation = (string)key?.GetValue("", "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }
            return browserLocation;
        }

        public static bool IsByePassInstalled(WebBrowsers browser = WebBrowsers.All)
        {
            bool result = false;
            try
            {
                switch (browser)
                {
                    case WebBrowsers.All:
                    case WebBrowsers.Chrome:
                        // All is handled the same way as Chrome. A missing extension folder gives
                        // false. Otherwise the result is true when any file of non-zero length
                        // exists anywhere below that folder.
                        string cBpPluginLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CommonConstants.BP_CHROME_LOCATION);
                        if (!Directory.Exists(cBpPluginLocation))
                        {
                            return false;
                        }
                        IsDirectoryOccupied(cBpPluginLocation, out result);
                        break;
                    case WebBrowsers.FireFox:
                        string ffBpPluginLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CommonConstants.BP_FF_LOCATION);
                        // A missing profiles folder makes GetDirectories throw, which is logged
                        // and gives false.
                        string[] allFiles = Directory.GetDirectories(ffBpPluginLocation);
                        foreach (string file in allFiles)
                        {
                            if (file.IndexOf("default", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                // Each profile whose name contains "default", in any case,
                                // overwrites result, so the last such profile returned by
                                // GetDirectories decides. For example, if "a.default" has the
                                // plugin file and a later "b.default-release" does not, the result
                                // is false.
                                result = File.Exists(Path.Combine(file, "extensions", CommonConstants.BP_FF_PLUGIN_NAME));
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Log(GetCurrentMethodName(), ex);
            }

            return result;
        }

        /// <summary>
        /// Searches depth-first: subfolders are checked before this folder's own files. Every
        /// recursive call starts by resetting value to false, so the loop checks value before each
        /// call and stops as soon as a non-empty file has been found.
        /// </summary>
        private static void IsDirectoryOccupied(string directory, out bool value)
        {
            value = false;
            string[] dirs = Directory.GetDirectories(directory);
            foreach (string localDir in dirs)
            {
                if (value)
                {
                    break;
                }
                IsDirectoryOccupied(localDir, out value);
            }
            DirectoryInfo localDirInfo = new DirectoryInfo(directory);
            foreach (FileInfo file in localDirInfo.GetFiles())
            {
                if (value)
                {
                    break;
                }
                if (file.Length != 0)
                {
                    value = true;
                    return;
                }
            }
        }
        #endregion //Browsers methods

        // Common constants used in class.
        #region
        public static class BrowsersConstants
        {
            /// <summary>
            /// Per-user key whose ProgId value names the current http handler; read on the Windows
            /// 10 path.
            /// </summary>
            public static string DefaultWebBrowserRegPath = @"SOFTWARE\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice\";
            /// <summary>
            /// Its default value names the default browser client; read on the older path.
            /// </summary>
            public static string DefaultWebBrowserRegPathWin7 = @"Software\Clients\StartMenuInternet\";
            public static string DefaultWebBrowserRegValue = "ProgId";
            /// <summary>
            /// The match strings are compared against lower-cased registry text, so they only match
            /// while they stay lowercase.
            /// </summary>
            public static string DefaultWebBrowserFirefox = "firefoxurl";
            public static string DefaultWebBrowserFirefoxWin7 = "firefox.exe";
            public static string DefaultWebBrowserChrome = "chromehtml";
            public static string DefaultWebBrowserChromeWin7 = "google chrome";
            public static string DefaultWebBrowserOpera = "operastable";
            public static string DefaultWebBrowserSafari = "safari";
            public static string DefaultWebBrowserIE = "ie.http";
            public static string DefaultWebBrowserIEWin7 = "iexplore.exe";
            public static string DefaultWebBrowserEdge = "appxq0fevzme2pys62n3e0fbqa7peapykr8v";
            /// <summary>
            /// The trailing backslash allows GetBrowserLocation to append "&lt;Browser&gt;.exe"
            /// directly.
            /// </summary>
            public static string WebBrowserLocationsRegPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\";
            public static string ByePassChromeLandingPage = "chrome-extension://fogglclbbbcapemfbnfmhjhmcgjljoml/src/ui/index.html#/login?fullScreen&skipWelcome&source=notification";
        }
        #endregion
    }
}
