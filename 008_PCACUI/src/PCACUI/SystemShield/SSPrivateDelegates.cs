using SM.SystemShield.ViewModels;

namespace SM.SystemShield
{
    /// <summary>
    /// Delegate that triggers an internal event after an AV download and detection has finished
    /// </summary>
    /// <param name="ssModel">SystemShield model</param>
    public delegate void OnAVDetectionEvent(SSModel ssModel);
}
