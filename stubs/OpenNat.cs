// Stand-in for the Open.NAT library and the UPnP router it talks to, which these machines lack.
// The one router keeps its forwards in upnp-router.txt in the working directory, one a line, so a
// later run finds what an earlier one forwarded. Its public address is the documentation address
// 203.0.113.1. Nothing is sent on the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Open.Nat
{
    public enum PortMapper { Upnp }

    public enum Protocol { Tcp, Udp }

    public class Mapping
    {
        public Mapping(Protocol protocol, IPAddress privateIP, int privatePort, int publicPort, int lifetime, string description)
        {
            Protocol = protocol;
            PrivateIP = privateIP;
            PrivatePort = privatePort;
            PublicPort = publicPort;
            Lifetime = lifetime;
            Description = description;
        }

        public Protocol Protocol { get; }
        public IPAddress PrivateIP { get; }
        public int PrivatePort { get; }
        public int PublicPort { get; }
        public int Lifetime { get; }
        public string Description { get; }
    }

    public class NatDiscoverer
    {
        public Task<IEnumerable<NatDevice>> DiscoverDevicesAsync(PortMapper portMapper, CancellationTokenSource cancellation)
        {
            return Task.FromResult<IEnumerable<NatDevice>>(new[] { new NatDevice() });
        }
    }

    public class NatDevice
    {
        const string File = "upnp-router.txt";

        public Task<IEnumerable<Mapping>> GetAllMappingsAsync()
        {
            return Task.FromResult<IEnumerable<Mapping>>(Read());
        }

        public Task<IPAddress> GetExternalIPAsync()
        {
            return Task.FromResult(IPAddress.Parse("203.0.113.1"));
        }

        public Task DeletePortMapAsync(Mapping mapping)
        {
            Write(Others(mapping));
            return Task.FromResult(0);
        }

        public Task CreatePortMapAsync(Mapping mapping)
        {
            // As on a real router, a public port and protocol forwarded to another address is refused.
            if (Read().Any(m => m.PublicPort == mapping.PublicPort && m.Protocol == mapping.Protocol && !m.PrivateIP.Equals(mapping.PrivateIP)))
                throw new InvalidOperationException("ConflictInMappingEntry");
            Write(Others(mapping).Concat(new[] { mapping }));
            return Task.FromResult(0);
        }

        /// <summary>
        /// The forwards that a forward of mapping's public port and protocol would not replace.
        /// </summary>
        static IEnumerable<Mapping> Others(Mapping mapping)
        {
            return Read().Where(m => m.PublicPort != mapping.PublicPort || m.Protocol != mapping.Protocol);
        }

        static Mapping[] Read()
        {
            if (!System.IO.File.Exists(File)) return new Mapping[0];
            return System.IO.File.ReadAllLines(File).Select(line => line.Split(new[] { ' ' }, 6)).Select(f => new Mapping(
                (Protocol)Enum.Parse(typeof(Protocol), f[0]), IPAddress.Parse(f[1]), int.Parse(f[2]), int.Parse(f[3]), int.Parse(f[4]), f[5])).ToArray();
        }

        static void Write(IEnumerable<Mapping> mappings)
        {
            System.IO.File.WriteAllLines(File, mappings.Select(m => string.Join(" ", m.Protocol, m.PrivateIP, m.PrivatePort, m.PublicPort, m.Lifetime, m.Description)).ToArray());
        }
    }
}
