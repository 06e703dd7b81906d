using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using talnenia.Common;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Logging;

namespace SM.SystemMechanic
{
    /// <summary>
    /// Server end of the program's message pipe (CommonConstants.MessagingNamedPipe). The SystemShield defs program
    /// and SSTray connect with CommonUtil.ResponseToPipeRequest, write one Unicode message and close the pipe; each
    /// message is handed to the handler given to StartServer.
    /// </summary>
    public class MessagingServer : IDisposable
    {
        private readonly object _sync = new object();
        private NamedPipeServerStream _pipeServer;
        private bool _closed;

        #region Server

        /// <summary>
        /// Serves the pipe on the calling thread, one client after the other, until CloseServer.
        /// </summary>
        public void StartServer(Action<string> handler)
        {
            while (true)
            {
                NamedPipeServerStream pipeServer;
                lock (_sync)
                {
                    if (_closed)
                    {
                        return;
                    }

                    try
                    {
                        pipeServer = _pipeServer = new NamedPipeServerStream(CommonConstants.MessagingNamedPipe, PipeDirection.InOut, 1);
                    }
                    catch (Exception e)
                    {
                        // another instance serves the pipe
                        Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
                        return;
                    }
                }

                try
                {
                    pipeServer.WaitForConnection();
                    string message = ReadMessage(pipeServer);
                    if (!_closed && message.Length > 0)
                    {
                        handler(message);
                    }
                }
                catch (Exception e)
                {
                    Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
                }
                finally
                {
                    lock (_sync)
                    {
                        _pipeServer = null;
                        pipeServer.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Stops serving: the server returns once its current message is handled.
        /// </summary>
        public void CloseServer()
        {
            lock (_sync)
            {
                if (_closed)
                {
                    return;
                }

                _closed = true;
                if (_pipeServer == null || _pipeServer.IsConnected)
                {
                    return;
                }
            }

            // the server waits for a client: connect to release it
            try
            {
                using (var pipeClient = new NamedPipeClientStream(".", CommonConstants.MessagingNamedPipe, PipeDirection.InOut))
                {
                    pipeClient.Connect(1000);
                }
            }
            catch (Exception)
            {
            }
        }

        private static string ReadMessage(Stream pipe)
        {
            using (var message = new MemoryStream())
            {
                pipe.CopyTo(message);
                return new UnicodeEncoding().GetString(message.ToArray());
            }
        }

        #endregion

        #region IDisposable members

        public void Dispose()
        {
            CloseServer();
        }

        #endregion
    }
}
