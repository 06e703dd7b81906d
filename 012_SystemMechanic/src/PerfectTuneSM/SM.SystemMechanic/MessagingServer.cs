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
            NamedPipeServerStream pipeServer = CreatePipeServer();
            while (pipeServer != null)
            {
                string message = string.Empty;
                NamedPipeServerStream nextPipeServer = null;
                try
                {
                    pipeServer.WaitForConnection();
                    // the next client connects to a new instance while this one is read
                    nextPipeServer = CreatePipeServer();
                    message = ReadMessage(pipeServer);
                }
                catch (Exception e)
                {
                    Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
                }
                finally
                {
                    pipeServer.Dispose();
                }

                pipeServer = nextPipeServer ?? CreatePipeServer();
                if (!_closed && message.Length > 0)
                {
                    try
                    {
                        handler(message);
                    }
                    catch (Exception e)
                    {
                        Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
                    }
                }
            }
        }

        /// <summary>
        /// A new instance of the pipe waiting for a client; null once the server is closed, or when the pipe can't be
        /// served.
        /// </summary>
        private NamedPipeServerStream CreatePipeServer()
        {
            lock (_sync)
            {
                _pipeServer = null;
                if (!_closed)
                {
                    try
                    {
                        _pipeServer = new NamedPipeServerStream(CommonConstants.MessagingNamedPipe, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                    }
                    catch (Exception e)
                    {
                        Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
                    }
                }
                return _pipeServer;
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
