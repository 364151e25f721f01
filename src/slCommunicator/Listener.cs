using System.Net;
using System.Net.Sockets;

namespace slCommunicator
{
    /// <summary>
    /// Holds this machine's listening port open; UPnPForwarding forwards the port it is bound to.
    /// </summary>
    public static class Listener
    {
        static TcpListener listener;

        /// <summary>
        /// 0 until started.
        /// </summary>
        public static int AssignedPort { get; private set; }

        public static void Start()
        {
            listener = new TcpListener(IPAddress.Any, Properties.Settings.Default.listenPort);
            listener.Start();
            AssignedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        }
    }
}
