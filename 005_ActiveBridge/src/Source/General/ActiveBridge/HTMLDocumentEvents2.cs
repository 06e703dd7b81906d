using System;
using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// The MSHTML document's event interface (connection point of the toaster's WebBrowser document), declared here
    /// since its interop assembly is not served: only the two events the toaster's hover handlers take.
    /// </summary>
    [ComImport, Guid("3050F613-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLDocumentEvents2
    {
        [DispId(-2147418104)]
        void onmouseover(IHTMLEventObj pEvtObj);

        [DispId(-2147418103)]
        void onmouseout(IHTMLEventObj pEvtObj);
    }

    /// <summary>
    /// Receives the document's mouse over and out events and hands each to its handler.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class HTMLDocumentEvents2Sink : HTMLDocumentEvents2
    {
        public Action<IHTMLEventObj> MouseOver;
        public Action<IHTMLEventObj> MouseOut;

        public void onmouseover(IHTMLEventObj pEvtObj)
        {
            MouseOver(pEvtObj);
        }

        public void onmouseout(IHTMLEventObj pEvtObj)
        {
            MouseOut(pEvtObj);
        }
    }
}
