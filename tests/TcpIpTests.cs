/*
 * Checks FLibTCPIP's IPv4 arithmetic: dotted text to a number, and broadcast and subnet addresses
 * from an address and a mask.
 */
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class TcpIpTests
    {
        [Fact]
        public void Ipv4AddressesAreComputed()
        {
            var tcpip = new FLibTCPIP(TestProvider.Create());
            Assert.Equal(167772161d, tcpip.Dot2LongIPAddress("10.0.0.1"));
            Assert.Equal(4294967295d, tcpip.Dot2LongIPAddress("255.255.255.255"));
            Assert.Equal(0d, tcpip.Dot2LongIPAddress(""));
            Assert.Equal(0d, tcpip.Dot2LongIPAddress("10.x.0.1"));

            Assert.Equal("192.168.1.255", tcpip.GetBroadcastAddress("192.168.1.77", "255.255.255.0"));
            Assert.Equal("10.15.255.255", tcpip.GetBroadcastAddress("10.8.1.2", "255.248.0.0"));
            // An invalid address gives an empty string.
            Assert.Equal(string.Empty, tcpip.GetBroadcastAddress("999.1.1.1", "255.255.255.0"));

            Assert.Equal("192.168.1.0", tcpip.GetIPSubnet("192.168.1.77", "255.255.255.0"));
            Assert.Equal("10.8.0.0", tcpip.GetIPSubnet("10.15.1.2", "255.248.0.0"));
            Assert.Equal(string.Empty, tcpip.GetIPSubnet("not an address", "255.0.0.0"));
        }
    }
}
