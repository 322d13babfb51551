/*
 * Checks process and port lookups. The test runner's own process name is found and a made-up name
 * is not, and HaveRunningInstance is expected to report false. Port 0 lets the system choose a
 * free port, which counts as in use only while the listener runs.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class ProcessHelperTests
    {
        [Fact]
        public void FindsProcessesAndPortsInUse()
        {
            Assert.True(ProcessHelper.FindByProcessName(Process.GetCurrentProcess().ProcessName));
            Assert.False(ProcessHelper.FindByProcessName("no-such-process-name"));
            Assert.False(ProcessHelper.HaveRunningInstance());

            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Assert.True(ProcessHelper.PortInUse(port));
            listener.Stop();
            Assert.False(ProcessHelper.PortInUse(port));
        }
    }
}
