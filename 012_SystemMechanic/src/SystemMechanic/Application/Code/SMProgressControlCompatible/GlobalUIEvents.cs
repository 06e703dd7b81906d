using System;

namespace SystemMechanic
{
    /// <summary>
    /// Events of the whole user interface: the menu's pulse animation starts and stops on AnimationEvent.
    /// </summary>
    public static class GlobalUIEvents
    {
        public static event AnimationHandler AnimationEvent;
    }

    public class AnimationEventArgs : EventArgs
    {
        public bool Start { get; set; }
    }
}
