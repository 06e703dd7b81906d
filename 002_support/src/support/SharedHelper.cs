/*
 * Finds a shared component folder, loads missing assemblies from it, and detects whether another
 * instance is already running. The static constructor sets ActiveCorePath once. It reads a value
 * from the 32-bit registry view, or falls back to an expanded common-files path.
 * AppResolveEventHandler reads that path to map a requested assembly's simple name to a DLL in the
 * folder. IsAppRunning keeps the mutex it creates in a static field.
 */
using Microsoft.Win32;
using System;
using System.Threading;
using System.Reflection;


namespace Cyvavo.Shared
{
    public static class SharedHelper
    {
        /// <summary>
        /// Keeps the named mutex created when no other instance holds it, so it stays referenced
        /// for the life of the process.
        /// </summary>
        static Mutex m_mutex1;
        public static string ActiveCorePath;

        static SharedHelper()
        {
            ActiveCorePath = "";
            string ACRegPath_Global = @"SOFTWARE\Cyvavo";
            try
            {
                // Opening the Registry32 view makes a 64-bit and a 32-bit process read the same
                // key.
                using (RegistryKey regHKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey acRegKey = regHKLM.OpenSubKey(ACRegPath_Global))
                    {
                        if (acRegKey != null)
                        {
                            ActiveCorePath = (string)acRegKey?.GetValue("ActiveBridgePath");
                        }
                    }
                }
            }
            catch
            {
            }

            // A null value or one shorter than four characters is treated as unusable; for example
            // "C:\" (three characters) falls back to the default.
            if (String.IsNullOrEmpty(ActiveCorePath) || ActiveCorePath.Length < 4)
            {
                // A 64-bit process expands the (x86) variable, so both bitnesses resolve to the
                // same 32-bit common files folder.
                if (Environment.Is64BitProcess == true)
                {
                    ActiveCorePath = Environment.ExpandEnvironmentVariables(@"%COMMONPROGRAMFILES(X86)%\Phoenix360\ActiveCore");
                }
                else
                {
                    ActiveCorePath = Environment.ExpandEnvironmentVariables(@"%COMMONPROGRAMFILES%\Phoenix360\ActiveCore");
                }
            }
        }


        public static bool IsAppRunning(string appGuid)
        {
            try
            {
                // OpenExisting throws when no mutex of that name exists. The catch then creates
                // and owns the mutex and returns false, which marks this process as the first
                // instance.
                Mutex.OpenExisting(appGuid);
            }
            catch
            {
                m_mutex1 = new Mutex(true, appGuid);
                return false;
            }
            return true;
        }

        public static Assembly AppResolveEventHandler(object sender, ResolveEventArgs args)
        {
            var path = ActiveCorePath;
            // The simple name is the text before the first comma, so a request with no comma is
            // declined at once.
            if (args.Name.IndexOf(",") < 0)
            {
                return null;
            }

            // Find the referenced assembly
            var asms = Assembly.GetExecutingAssembly().GetReferencedAssemblies();
            foreach (AssemblyName asm in asms)
            {
                if (asm.FullName.Substring(0, asm.FullName.IndexOf(",")) == args.Name.Substring(0, args.Name.IndexOf(",")))
                {
                    // Found it. Build its path inside the ActiveCore folder.
                    if (!path.EndsWith(@"\"))
                    {
                        path += @"\";
                    }
                    path = path + args.Name.Substring(0, args.Name.IndexOf(",")) + @".dll";
                    break;
                }

            }

            // Load the assembly from the resulting path.
            return System.IO.File.Exists(path) ? Assembly.LoadFrom(path) : null;
        }
    }

}
