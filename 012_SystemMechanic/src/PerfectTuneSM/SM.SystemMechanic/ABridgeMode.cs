using MELBETIX.ABController;

namespace SM.SystemMechanic
{
    /// <summary>
    /// The ActiveBridge screen the program asks for (About, or Activation with the free trial or the paid product
    /// chosen) and the manual update check, run through the ActiveBridge controller.
    /// </summary>
    public static class ABridgeMode
    {
        private static ABController _abController;

        public static bool ShowAboutScreen { get; set; }

        public static bool ShowActivationScreen { get; set; }

        public static bool IsFree { get; set; }

        /// <summary>
        /// Opens ActiveBridge on the screen the flags choose.
        /// </summary>
        public static void RunMode()
        {
            if (ShowAboutScreen)
            {
                Bridge.ShowAboutUI();
            }
            else if (ShowActivationScreen)
            {
                if (IsFree)
                    Bridge.ActivateFree();
                else
                    Bridge.ActivatePaid();
            }
        }

        public static void CheckForUpdate()
        {
            Bridge.CheckForUpdate();
        }

        private static ABController Bridge
        {
            get
            {
                if (_abController == null)
                    _abController = new ABController();
                return _abController;
            }
        }
    }
}
