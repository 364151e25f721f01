/*
 * Bundles a call's success flag with its TcpClient and any exception.
 */
using System;
using System.Net.Sockets;

namespace slCommunicator
{
    public struct CallResult
    {
        public bool bSuccess;
        public TcpClient client;
        public Exception error;
    }
}
