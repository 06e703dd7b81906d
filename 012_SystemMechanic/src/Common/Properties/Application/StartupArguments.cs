/*
 * Holds the recognized command-line switch texts as static strings, each fetched from StringTable
 * by a numeric key in the static constructor after Loader.Initialize has run. The fields are
 * filled the first time any member of the class is touched, and the startup code compares incoming
 * arguments against them case-insensitively.
 */
using ModuleProtection;
using StringProtection;
using System;
using System.Runtime.CompilerServices;

namespace AppStartup
{
    internal static class StartupArguments
    {
        /// <summary>
        /// Each field is assigned once in the static constructor and never reassigned within this
        /// class.
        /// </summary>
        public static String Analyze;
        public static String Repair;
        public static String ActiveCare;
        public static String ActiveCarePreLaunch;
        public static String DebugLog;
        public static String MacAddress;
        public static String AmPm;
        public static String FalseAlarms;
        public static String TestUI;
        public static String HiddenTest;
        public static String Start;
        public static String Tray;
        public static String InternalId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static StartupArguments()
        {
            Loader.Initialize();

            // Starup arguments
            Analyze = StringTable.Get( 256 );
            Repair	= StringTable.Get( 276 );
            ActiveCare = StringTable.Get( 294 );
            ActiveCarePreLaunch = StringTable.Get( 320 );
            DebugLog = StringTable.Get( 348 );
            MacAddress = StringTable.Get( 370 );
            AmPm = StringTable.Get( 396 );
            FalseAlarms = StringTable.Get( 414 );
            TestUI = StringTable.Get( 432 );
            HiddenTest = StringTable.Get( 450 );
            Start = StringTable.Get( 468 );
            Tray = StringTable.Get( 486 );
            InternalId = StringTable.Get( 504 );
        }
    }
}
