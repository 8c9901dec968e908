using System.IO.Ports;
using System.Net.Sockets;

namespace GarriVan.Communications
{
    /// <summary>
    /// Supported serial port communication methods
    /// </summary>
    public enum CommunicationMethods
    {
        /// <summary>
        /// TCPIP is a network link rather than a serial port, unlike RS232 and RS485.
        /// </summary>
        RS232, RS485, TCPIP
    }
}
