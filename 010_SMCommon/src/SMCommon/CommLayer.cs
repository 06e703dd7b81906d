/*
 * Sends an HTTP request and returns the response body as a string, or an empty string on any
 * failure. PostRequest runs SendRequest on its own thread and blocks until it ends. SendRequest
 * builds the request from fixed settings and the saved proxy choice, writes any body with
 * WriteToURL, and calls RetrieveFromURL only if that write worked. Errors are logged, not thrown.
 */
using System;
using System.Threading;
using System.IO;
using System.Net;

namespace talnenia.Controller
{
    public class CommLayer
    {
        #region public methods

        public static string PostRequest(string url, string data, string contentType)
        {
            string result = "";

            try
            {
                // The lambda stores the result, and Join blocks until SendRequest has finished, so
                // the caller still waits synchronously. SendRequest catches its own errors, so the
                // catch below only sees failures to create or start the thread.
                Thread t = new Thread(() => result = SendRequest(url, data, contentType));
                t.Start();
                t.Join();
            }
            catch (Exception ex)
            {
                Controller.Log(Common.CommonUtil.GetCurrentMethodName() + SMCommon.StringTable.Get(14192) + url, ex, LogCategory.Exception, LogPriority.Low, true);
            }

            return result;
        }

        #endregion

        #region private methods
        private static string SendRequest(string url, string data, string contentType)
        {
            string result = "";
            HttpWebRequest request = null;

            try
            {
                // ServicePointManager settings are process-wide, so the TLS versions and the
                // disabled Expect: 100-continue apply to every later web request in the process,
                // not just this one.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                ServicePointManager.Expect100Continue = false;

                request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = contentType;
                // 180000 ms is a three-minute timeout. The connection is not kept alive, and at
                // most one redirect is followed.
                request.Timeout = 180000;
                request.KeepAlive = false;
                request.ProtocolVersion = HttpVersion.Version11;
                request.AllowAutoRedirect = true;
                request.MaximumAutomaticRedirections = 1;

                // the proxy the Options save (else the system's)
                if (Common.Settings.UserData.UseSpecificProxyIsChecked)
                {
                    // Convert.ToInt32 throws on a port that isn't a whole number; the catch below
                    // then logs it and the method returns an empty string.
                    request.Proxy = new WebProxy(Common.Settings.UserData.ProxyServerTxt, Convert.ToInt32(Common.Settings.UserData.ProxyPortTxt));
                    if (Common.Settings.UserData.ProxyRequiresAuthenticationChecked)
                    {
                        request.Proxy.Credentials = new NetworkCredential(Common.Settings.UserData.ProxyUserNameTxt, Common.Settings.UserData.ProxyPasswordTxt);
                    }
                }
                else if (Common.Settings.UserData.DontUseProxyIsChecked)
                {
                    // A null proxy sends the request directly, bypassing any system proxy.
                    request.Proxy = null;
                }

                bool writeToUrl = false;

                // With data, the method comes from the string table and the body is written; a
                // failed write leaves writeToUrl false, so no response is read. With no data, the
                // method keeps its default and a zero length is sent.
                if (!String.IsNullOrEmpty(data))
                {
                    request.Method = SMCommon.StringTable.Get(14244);
                    writeToUrl = WriteToURL(request, data);
                }
                else
                {
                    writeToUrl = true;
                    request.ContentLength = 0;
                }

                if (writeToUrl)
                {
                    result = RetrieveFromURL(request);
                }
            }
            catch (Exception exc)
            {
                Controller.Log(Common.CommonUtil.GetCurrentMethodName() + SMCommon.StringTable.Get(14256) + exc.ToString(), LogCategory.Exception, LogPriority.Low);
                Controller.Log(Common.CommonUtil.GetCurrentMethodName() + SMCommon.StringTable.Get(14256) + (request != null ? request.RequestUri.AbsoluteUri : url), LogCategory.Exception, LogPriority.Low);
            }
            finally
            {
                if (request != null)
                {
                    request.Abort();
                }
            }
            return result;
        }

        private static bool WriteToURL(WebRequest request, string data)
        {
            Stream stream = null;
            try
            {

                byte[] bytes = null;

                // ASCII encoding turns each non-ASCII character into '?'. ContentLength must be
                // set before GetRequestStream opens the body.
                bytes = System.Text.Encoding.ASCII.GetBytes(data);
                request.ContentLength = bytes.Length;
                stream = request.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception ex)
            {
                // A failed write runs ExecuteNetSocketFix before logging, then returns false so
                // SendRequest skips reading a response.
                ExecuteNetSocketFix();

                Controller.Log(Common.CommonUtil.GetCurrentMethodName() + SMCommon.StringTable.Get(14256) + ex.ToString(), LogCategory.Exception, LogPriority.Low);
                Controller.Log(Common.CommonUtil.GetCurrentMethodName() + SMCommon.StringTable.Get(14256) + request.RequestUri.AbsoluteUri, LogCategory.Exception, LogPriority.Low);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return false;
        }

        private static string RetrieveFromURL(WebRequest request)
        {
            WebResponse response = null;
            StreamReader reader = null;

            String responseStr = "";

            try
            {
                // GetResponse throws on error status codes as well as network failures, and either
                // way responseStr stays empty. In finally, the reader is closed before the
                // response.
                response = request.GetResponse();
                reader = new StreamReader(response.GetResponseStream());

                responseStr = reader.ReadToEnd();
            }
            catch (Exception exc)
            {
                Controller.Log(Common.CommonUtil.GetCurrentMethodName() + SMCommon.StringTable.Get(14256) + exc.ToString(), LogCategory.Exception, LogPriority.Low);
                Controller.Log(Common.CommonUtil.GetCurrentMethodName() + SMCommon.StringTable.Get(14256) + request.RequestUri.AbsoluteUri, LogCategory.Exception, LogPriority.Low);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }

                if (response != null)
                {
                    response.Close();
                }
            }

            return responseStr;
        }

        private static void ExecuteNetSocketFix()
        {
            Common.CommonUtil.ExecuteProcess(ControllerConstants.NetshExe, ControllerConstants.Socket_Reset, true, 5);

            Common.CommonUtil.ExecuteProcess(ControllerConstants.NetshExe, ControllerConstants.Socket_IPReset, true, 5);
        }
        #endregion
    }
}
