/*
 * Error codes for entitlement operations, whose numbers EntitlementException turns back into
 * names. Codes 1 to 12 and 1000 form one group, 1001 to 1014 a second and 1100 to 1107 a
 * validation group. The explicit values must stay fixed, because a number with no matching member
 * has no name, and ToString then returns only the number.
 */
#pragma warning disable 648

namespace talnenia.EntitlementDefinitions.Entitlements
{
    public enum EntitlementErrorCode
    {
        /// <summary>
        /// Zero is the default of an unassigned EntitlementErrorCode, so an uninitialized code
        /// reads as None.
        /// </summary>
        None = 0,
        NoKeyForEmail = 1,
        NoKeyExistsForProduct = 2,
        InstallCountExceeded = 3,
        InvalidRequest = 4,
        InternetOff = 5,
        ExpiredKey = 6,
        ServiceDown = 7,
        KeyProductMismatch = 8,
        EmailNotFound = 9,
        ActivationKeyInvalid = 10,
        EmailValidationFailed = 11,
        RequestActivationKey = 12,
        GenericError = 1000,

        // codes of the newer licence server
        EmptyResponse = 1001,
        KeyAlreadyUsed = 1002,
        SubscriptionExpired = 1003,
        NoSubscriptionToRenew = 1004,
        EndProductKeyReached = 1005,
        SubscriptionAlreadyActivated = 1006,
        SubscriptionNotValidForCurrentStore = 1007,
        InvalidProductKey = 1008,
        InternalServerError = 1009,
        IncompleteArguments = 1010,
        InvalidActivationKey = 1011,
        EmailAddressMismatch = 1012,
        ActivationServiceDown = 1013,
        DRMClosed = 1014,
        ValidationErrorNone = 1100,
        ValidationErrorActivationKeyNotEntitled = 1101,
        ValidationErrorUnknownUserIdKey = 1102,
        ValidationErrorRefundedSerial = 1103,
        ValidationErrorInvalidSerial = 1104,
        ValidationErrorInValidEntitlements = 1105,
        ValidationErrorReachedResellMax = 1106,
        ValidationErrorUnknownSerial = 1107,
    }
}
