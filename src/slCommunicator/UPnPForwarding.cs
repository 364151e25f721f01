using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Open.Nat;

namespace slCommunicator
{
    /// <summary>
    /// Finds UPnP routers and keeps this machine's listening port forwarded on each, for both TCP
    /// and UDP.
    /// </summary>
    public static class UPnPForwarding
    {
        static NatDiscoverer discoverer;
        static IEnumerable<NatDevice> devices;

        private async static Task ForwardUPnP()
        {
            // When the setting is off, nothing is discovered, removed or added.
            if(!Properties.Settings.Default.doConformUPnP)
            {
                Console.WriteLine(localization.upnp_conformationSkiped);
                return;
            }
            //General information
            int intPort = Listener.AssignedPort; if (intPort == 0) throw new Exception();
            //
            IPAddress ipAdress_Local = IPAddress.Loopback;          //Detect local address
            // The last IPv4 address wins; with none, loopback stays and the forwards point at it.
            foreach (var item in Dns.GetHostAddresses(Dns.GetHostName()))
                if (item.AddressFamily == AddressFamily.InterNetwork)
                    ipAdress_Local = item;
            //
            Console.WriteLine(localization.upnp_BeginDiscovery);
            discoverer = new NatDiscoverer();
            // Discovery is cancelled after the configured time, so only routers answering within
            // it are handled.
            devices = await discoverer.DiscoverDevicesAsync(PortMapper.Upnp, new CancellationTokenSource(Properties.Settings.Default.UPnPDiscoveryTime));
            Console.WriteLine(localization.upnp_EndDiscovery + " " + devices.ToArray().Length);
            //Now print them as well as devices
            foreach (var dev in devices)
            {
                //Print table
                Console.WriteLine(localization.upnp_tableTitle);
                Console.WriteLine(localization.upnp_tableSubtitle);
                //Read maps
                var maps = await dev.GetAllMappingsAsync();
                IPAddress ipAdress_OnPort = await dev.GetExternalIPAsync();
                //Print results
                Console.WriteLine(localization.upnp_publicIps, ipAdress_OnPort);
                // Each flag is cleared when a forward of that protocol already targets this
                // address with public and private port equal to ours.
                bool addTCP = true,             //True if no matching forwarding exists
                     addUDP = true;             //True if no matching forwarding exists
                foreach (var map in maps)
                {
                    //If match - don't remove
                    if (map.PrivateIP.ToString() == ipAdress_Local.ToString() && map.PublicPort == intPort && map.PrivatePort == intPort)
                    {
                        Console.Write("OK");
                        // Any non-UDP mapping counts as TCP here.
                        if (map.Protocol == Protocol.Udp) addUDP = false; else addTCP = false;
                    }
                    //
                    else if (map.PrivatePort == intPort                                                                                         //Our port
                        || (map.PublicPort == intPort || map.PrivateIP.ToString() == ipAdress_Local.ToString() && map.Description.ToLower() == NameOfMap.ToLower()))
                    {
                        // A mapping on our private or public port that points elsewhere or uses
                        // other ports is deleted, so a stale forward from another address cannot
                        // hold the port.
                        Console.Write("REM");
                        await dev.DeletePortMapAsync(map);
                    }
                    //Don't delete
                    else Console.Write("-");
                    //
                    WriteMap(map);
                }
                //Create new maps
                List<Mapping> list = new List<Mapping>();
                // Lifetime 1000 and the localized name mark these forwards as ours for later runs.
                if (addTCP) list.Add(new Mapping(Protocol.Tcp, ipAdress_Local, intPort, intPort, 1000, NameOfMap));
                if (addUDP) list.Add(new Mapping(Protocol.Udp, ipAdress_Local, intPort, intPort, 1000, NameOfMap));
                //Add new maps
                foreach (var map in list)
                {
                    Console.Write("+++");
                    WriteMap(map);
                    await dev.CreatePortMapAsync(map);
                }
            }
            Console.WriteLine(localization.upnp_EndConformation);
        }

        /// <summary>
        /// Local method to write map to consle.
        /// </summary>
        private static void WriteMap(Mapping map)
        {
            Console.WriteLine("\t{0}\t{1}\t{2}\t{3}", map.PrivateIP, map.PrivatePort, map.PublicPort, map.Description);
        }

        /// <summary>
        /// Compared case-insensitively against existing mapping descriptions.
        /// </summary>
        static string NameOfMap = localization.upnp_serviceName;
        //Exporting methods
        /// <summary>
        /// External method to conform UPnP.
        /// </summary>
        public static void ConformUPnP(bool bAsync)
        {
            var task = ForwardUPnP();
            // With bAsync true the task is discarded, so its exceptions are never observed here.
            if (!bAsync) task.Wait();
        }
    }
}
