/*
 * Exposes the licensing controller to COM clients. IABInterface lists the callable methods with
 * fixed DispIds, and IABEvents is the source interface that COM clients sink. ABCOMServer
 * implements IABInterface by forwarding each call to one ABController created in its constructor,
 * and it re-raises the controller's events as its own, on the controller's background listener
 * threads. Because each server instance builds its own ABController, each instance also starts its
 * own pair of listener threads.
 */
using System;
using System.EnterpriseServices;
using System.Runtime.InteropServices;

namespace MELBETIX.ABController
{
    /// <summary>
    /// Parameterless notifications: listeners receive no data and must query state and error codes
    /// themselves after being called.
    /// </summary>
    public delegate void ActivationEventHandler();
    public delegate void UpdateStartEventHandler();

    /// <summary>
    /// The interface exposed to COM
    /// </summary>
    [ComVisible(true), Guid("B8183DB8-D0B8-48F6-A612-2742B7885791")]
    public interface IABInterface
    {
        /// <summary>
        /// These DispIds and the interface GUID are the contract with late-bound clients; changing
        /// them breaks existing callers.
        /// </summary>
        [DispId(0x10000005)]
        int GetEntitlementState();
        [DispId(0x10000006)]
        int GetActivationErrorCode();
        [DispId(0x10000007)]
        void OpenBrowser(string productGuid, string pageGuid);
        [DispId(0x10000009)]
        void ShowAboutUI();
        [DispId(0x10000010)]
        void ActivateFree();
        [DispId(0x10000011)]
        void ActivatePaid();
        [DispId(0x10000012)]
        void ShowAboutUIEx(string AppID = "");
        [DispId(0x10000013)]
        int GetEntitlementStateEx(string AppID = "");
        [DispId(0x10000014)]
        int GetActivationErrorCodeEx(string AppID = "");
        [DispId(0x10000015)]
        void ActivateFreeEx(string AppID = "");
        [DispId(0x10000016)]
        void ActivatePaidEx(string AppID = "");
    }

    /// <summary>
    /// The interface exposed to COM client
    /// The server will call this interface to let clients take appropriate action e.g. rebuild UI
    /// when entitlement changes
    /// </summary>
    [ComVisible(true), Guid("BDFDAC10-9E11-48D2-A037-8FCE118B6196")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IABEvents
    {
        /// <summary>
        /// COM sinks are matched to this method by name, so the OnEntlitementChanged event on
        /// ABCOMServer must keep this exact spelling.
        /// </summary>
        [DispId(0x001)]
        void OnEntlitementChanged();
    }
    /// <summary>
    /// COM Activation Interface Class
    /// </summary>
    [ComVisible(true), Guid("1898CAC2-D9D7-4318-9187-AA9CC2721A4C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IABEvents))]
    public class ABCOMServer : ServicedComponent, IABInterface
    {
        /// <summary>
        /// Assigned once in the constructor. The null checks below fall back to -1 for error codes
        /// and 0 (Unlicensed) for state.
        /// </summary>
        ABController AB;

        /// <summary>
        /// ComVisible(false) keeps these delegate types out of the COM type library.
        /// </summary>
        [ComVisible(false)]
        public delegate void OnEntlitementChangedDel();
        [ComVisible(false)]
        public delegate void OnUpdateStartedDel();

        public event OnEntlitementChangedDel OnEntlitementChanged;
        public event OnUpdateStartedDel OnUpdateStarted;
        /// <summary>
        /// Creating the controller starts its listener threads, and the handlers are attached right
        /// after so that later notifications reach this object's events.
        /// </summary>
        public ABCOMServer()
        {
            AB = new ABController();
            AB.OnEntlitementChanged += new ActivationEventHandler(AB_OnEntlitementChanged);
            AB.OnUpdateStart += new UpdateStartEventHandler(AB_OnUpdateStarted);
        }

        /// <summary>
        /// Runs on the controller's listener thread and raises this object's event, which reaches
        /// COM sinks through IABEvents.
        /// </summary>
        void AB_OnEntlitementChanged()
        {
            if (OnEntlitementChanged != null)
                OnEntlitementChanged();
        }

        void AB_OnUpdateStarted()
        {
            if (OnUpdateStarted != null)
                OnUpdateStarted();
        }

        public void ActivateFree()
        {
            if (AB != null)
                AB.ActivateFree();
        }

        public void ActivateFreeEx(string AppID = "")
        {
            if (AB != null)
                AB.ActivateFreeEx(AppID);
        }

        public void ActivatePaidEx(string AppID = "")
        {
            if (AB != null)
                AB.ActivatePaidEx(AppID);
        }

        public void ActivatePaid()
        {
            if (AB != null)
                AB.ActivatePaid();
        }

        /// <summary>
        /// The -1 fallback matches the value ABManager returns when no error code is stored.
        /// </summary>
        public int GetActivationErrorCode()
        {
            if (AB != null)
                return AB.GetActivationErrorCode();
            else
                return -1;
        }

        public int GetEntitlementState()
        {
            if (AB != null)
                return AB.GetEntitlementState();
            else
                return 0;
        }

        public int GetActivationErrorCodeEx(string AppID = "")
        {
            if (AB != null)
                return AB.GetActivationErrorCodeEx(AppID);
            else
                return -1;
        }

        public int GetEntitlementStateEx(string AppID = "")
        {
            if (AB != null)
                return AB.GetEntitlementStateEx(AppID);
            else
                return 0;
        }

        public void OpenBrowser(string productGuid, string pageGuid)
        {
            if (AB != null)
                AB.OpenBrowser(productGuid, pageGuid);
        }

        public void ShowAboutUI()
        {
            if (AB != null)
                AB.ShowAboutUI();
        }

        public void ShowAboutUIEx(string AppID = "")
        {
            if (AB != null)
                AB.ShowAboutUIEx(AppID);
        }
    }
}
