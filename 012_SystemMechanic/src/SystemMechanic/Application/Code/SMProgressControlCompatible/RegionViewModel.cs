/*
 * Declares a delegate for handlers that receive a sender and AnimationEventArgs.
 */
using SMCommon;
using System.Timers;

namespace SystemMechanic
{
    public delegate void AnimationHandler(object sender, AnimationEventArgs e);
}
