/*
 * Exception for entitlement failures; the int constructor takes the EntitlementErrorCode name as
 * its message and keeps the number in HResult.
 */
using System;

namespace talnenia.EntitlementDefinitions.Entitlements
{
    public class EntitlementException : Exception
    {
        public EntitlementException(int hresult)
            : base(((EntitlementErrorCode)hresult).ToString())
        {
            HResult = hresult;
        }

        public EntitlementException(string message, System.Exception inner): base(message, inner)
        {}
    }
}
