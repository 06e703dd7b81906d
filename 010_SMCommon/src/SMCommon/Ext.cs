/*
 * Adds an In extension for value types, e.g. 3.In(1, 3) returns true.
 */
using System;
using System.Linq;

namespace talnenia.Controller
{
    public static class Ext
    {
        public static bool In<T>(this T val, params T[] values) where T : struct
        {
            return values.Contains(val);
        }
    }
}
