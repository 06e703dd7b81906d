/*
 * Declares a general event-handler delegate that takes a sender and plain EventArgs.
 */
using System;

namespace SM.Tools.Wizards.ViewModels
{
    public delegate void ChangedEventHandler(object sender, EventArgs e);
}
