/*
 * Checks ConformUPnP against the router file. Our port should be forwarded to this machine for
 * both protocols, stale forwards removed and others kept. With doConformUPnP off, the file must be
 * left unchanged.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using slCommunicator;
using slCommunicator.Properties;
using Xunit;

namespace slCommunicator.Tests
{
    public class UPnPForwardingTests
    {
        const string Router = "upnp-router.txt";

        [Fact]
        public void ForwardsOurPortOnceForEachProtocolAndRemovesStaleOnes()
        {
            // With port 0 the system chooses a free port, so the test avoids clashes; AssignedPort
            // holds the chosen one.
            Settings.Default.listenPort = 0;
            Listener.Start();
            int port = Listener.AssignedPort;
            // The last IPv4 address of the host, or loopback if it has none, is the expected
            // private address.
            IPAddress local = Dns.GetHostAddresses(Dns.GetHostName()).LastOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.Loopback;
            // Both protocols share this tail: address, the same private and public port, lifetime
            // 1000, and the description.
            string ours = string.Format("{0} {1} {1} 1000 {2}", local, port, "slCommunicator voice");
            string other = "Tcp 192.0.2.9 8080 8080 1000 web server";
            // Stale: our private port behind another public port, and our public port to another address and port.
            File.WriteAllLines(Router, new[] { other, string.Format("Udp 198.51.100.7 {0} 9000 1000 old", port), string.Format("Udp 198.51.100.7 8080 {0} 1000 camera", port), "Tcp " + ours });

            UPnPForwarding.ConformUPnP(false);

            // Expected: the web forward untouched, the existing Tcp forward, then the Udp one;
            // both stale Udp lines are gone.
            Assert.Equal(new[] { other, "Tcp " + ours, "Udp " + ours }, File.ReadAllLines(Router));
        }

        [Fact]
        public void TurnedOffLeavesTheRouterAlone()
        {
            string[] forwards = { "Tcp 198.51.100.7 47010 47010 1000 old" };
            File.WriteAllLines(Router, forwards);
            Settings.Default.doConformUPnP = false;
            try
            {
                UPnPForwarding.ConformUPnP(false);
            }
            finally
            {
                // Restored in finally, because Settings.Default is shared with the other tests.
                Settings.Default.doConformUPnP = true;
            }

            Assert.Equal(forwards, File.ReadAllLines(Router));
        }
    }
}
