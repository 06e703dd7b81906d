using vsecapi;

namespace SM.SystemShield
{
    public partial class ActiveProtection
    {
        #region Engine events
        private void HookEvents(CVSEActiveProtection protection)
        {
            protection.OnDetect += Protection_OnDetect;
            protection.OnSettingsChange += Protection_OnSettingsChange;
        }

        private void UnhookEvents(CVSEActiveProtection protection)
        {
            protection.OnDetect -= Protection_OnDetect;
            protection.OnSettingsChange -= Protection_OnSettingsChange;
        }
        #endregion
    }
}
