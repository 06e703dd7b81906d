// Stand-in for the vendor's governor (GvrMgr) energy booster as SSTray drives it: boost on and off, with the action
// events the tray listens to. It keeps the boost state only (one governor for the machine) and changes nothing.
using System;

namespace talnenia.SDKModels
{
    public class EnergyBoosterAgent
    {
        private static bool boosted;

        public event Action ActionStarted;

        public event Action ActionFinished;

        public event Action ActionUpdate;

        public bool IsBoosted
        {
            get { return boosted; }
        }

        /// <summary>
        /// The last analysis; null before Analyze
        /// </summary>
        public EnergyBoosterResult ToolResultModel { get; private set; }

        public void Analyze()
        {
            Run(() => ToolResultModel = new EnergyBoosterResult());
        }

        public void Enable()
        {
            Run(() => boosted = true);
        }

        public void Disable()
        {
            Run(() => boosted = false);
        }

        private void Run(Action action)
        {
            ActionStarted?.Invoke();
            action();
            ToolResultModel?.UpdateItems();
            ActionUpdate?.Invoke();
            ActionFinished?.Invoke();
        }
    }

    public class EnergyBoosterResult
    {
        /// <summary>
        /// Reads the governor's state again: the result holds none that a caller reads (the tray reads the agent's IsBoosted)
        /// </summary>
        public void UpdateItems()
        {
        }
    }
}
