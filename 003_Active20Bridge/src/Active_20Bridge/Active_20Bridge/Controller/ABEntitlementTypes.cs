/*
 * Numeric codes for the bridge: GetEntitlementState casts feature values to EntitlementState, and
 * failed key activations store EntitlementErrorCode values or other codes.
 */
namespace MELBETIX.ABController
{
    public enum EntitlementState
    {
        Unlicensed = 0,
        Free = 1,
        Basic = 2,
        Elite = 3
    }
    public enum EntitlementErrorCode
    {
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
        GenericError = 1000
    }
}
