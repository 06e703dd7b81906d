using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// The MSHTML event object (COM interface of the IE engine that the toaster's WebBrowser hosts), declared here
    /// since its interop assembly is not served. Only the type is used: the toaster's hover handlers take it.
    /// </summary>
    [ComImport, Guid("3050F32D-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLEventObj
    {
    }
}
