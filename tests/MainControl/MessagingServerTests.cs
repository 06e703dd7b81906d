using System;
using System.Collections.Generic;
using System.Threading;
using SM.SystemMechanic;
using SMCommon;
using talnenia.Common;
using Xunit;

namespace SystemMechanic.Tests.MainControl
{
    /// <summary>
    /// The program's message pipe with its clients: SSTray and the defs program send through CommonUtil.
    /// </summary>
    [Collection("SMCommon")]
    public class MessagingServerTests
    {
        [Fact]
        public void MessagesOfTheTrayAndTheDefsProgramReachTheHandlerUntilTheServerCloses()
        {
            string pipeName = CommonConstants.MessagingNamedPipe;
            CommonConstants.MessagingNamedPipe = "SMTestPipe" + Guid.NewGuid().ToString("N");
            try
            {
                var received = new List<string>();
                var server = new MessagingServer();
                var serverThread = new Thread(() => server.StartServer(message => { lock (received) { received.Add(message); Monitor.PulseAll(received); } }));
                serverThread.Start();

                CommonUtil.ResponseToPipeRequest(SMConstants.AVDisplaySSScan);
                CommonUtil.ResponseToPipeRequest(SMConstants.AVDefsMessage);
                lock (received)
                {
                    while (received.Count < 2 && Monitor.Wait(received, 10000))
                    {
                    }
                }
                server.CloseServer();

                Assert.True(serverThread.Join(10000));
                Assert.Equal(new[] { SMConstants.AVDisplaySSScan, SMConstants.AVDefsMessage }, received);
            }
            finally
            {
                CommonConstants.MessagingNamedPipe = pipeName;
            }
        }
    }
}
