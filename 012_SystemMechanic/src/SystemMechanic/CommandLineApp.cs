/*
 * Runs a one-shot analyze or repair from the command line. It opens a console window, picks an
 * output path, and routes progress to the console. The result's text is written to that file.
 * Everything happens inside the constructor. Repair first runs an analysis and feeds that result
 * into the repair.
 */
using AppStartup;
using talnenia.Resources;
using talnenia.SDKModels;
using ModuleProtection;
using StringProtection;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;

namespace SystemMechanic
{
    public class CommandLineApp
    {
        private HomePageTool HomePageToolModel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CommandLineApp(StartupEventArgs e)
        {
            Loader.Initialize();
            HomePageToolModel = null;

            // The console is needed because output is written with Console.WriteLine.
            Interop.NativeMethods.AllocConsole();

            // The default output file sits in the app data folder. It is replaced by a non-blank,
            // trimmed second argument.
            String outputFileName = Path.Combine(talnenia.Common.AppProperties.Instance.AppDataFolder, StringTable.Get(522));
            Console.WriteLine(StringTable.Get(552));
            if (e.Args.Length >= 2 && e.Args[1].Trim().Length > 0)
            {
                outputFileName = e.Args[1].Trim();
            }

            HomePageToolModel = new HomePageTool(StringTable.Get(602));
            // Each progress event prints the completed value through a format string.
            HomePageToolModel.OnActionProgress += (sender, progress) => ProgressCallback(HomePageToolModel, progress);

            // If the first argument matches neither switch, nothing runs after the console and
            // model setup.
            if (e.Args[0].Equals(StartupArguments.Analyze, StringComparison.CurrentCultureIgnoreCase))
            {
                Analyze(outputFileName);
            }
            else if (e.Args[0].Equals(StartupArguments.Repair, StringComparison.CurrentCultureIgnoreCase))
            {
                Repair(outputFileName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Analyze(String outputFileName)
        {
            // Errors are printed to the console rather than thrown, so the caller's exit still
            // happens. No file is written when the result is null or the path is empty.
            try
            {
                HomePageToolResult analyzeResult = PerformAnalyze();
                if (!String.IsNullOrEmpty(outputFileName) && analyzeResult != null)
                {
                    File.WriteAllText(outputFileName, analyzeResult.ToString());
                    Console.WriteLine(StringTable.Get(614) + outputFileName);
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Repair(String outputFileName)
        {
            try
            {
                // Repair always uses a fresh analysis. A null analysis makes PerformRepair return
                // null, so no file is written.
                HomePageToolResult repairResult = PerformRepair(PerformAnalyze());
                if (!String.IsNullOrEmpty(outputFileName) && repairResult != null)
                {
                    File.WriteAllText(outputFileName, repairResult.ToString());
                    Console.WriteLine(StringTable.Get(614) + outputFileName);
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private HomePageToolResult PerformAnalyze()
        {
            // Returns null when no model exists, and the callers treat null as nothing to write.
            if (HomePageToolModel == null)
                return null;

            HomePageToolResult analyzeResult = (HomePageToolResult)HomePageToolModel.Analyze(false);
            return analyzeResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private HomePageToolResult PerformRepair(HomePageToolResult analyzeResult)
        {
            if (HomePageToolModel == null || analyzeResult == null)
                return null;

            // Passes true and an empty string along with the analysis; the result is cast to
            // HomePageToolResult.
            HomePageToolResult repairResult = (HomePageToolResult)HomePageToolModel.Repair(analyzeResult, true, "");
            return repairResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProgressCallback(ToolModelBase tool, ProgressEventArgs e)
        {
            Console.Write(StringTable.Get(672), e.Completed);
        }
    }
}
