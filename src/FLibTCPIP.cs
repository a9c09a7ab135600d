using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace FuncLib
{
	/// <summary>
	/// FLibTCPIP.
	/// </summary>
	public sealed class FLibTCPIP
	{
		/// <summary>
		/// The provider is used here only for logging.
		/// </summary>
		private readonly FLibProvider m_flibProvider;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="funcLibProvider">FLibProvider.</param>
		public FLibTCPIP(FLibProvider funcLibProvider)
		{
			m_flibProvider = funcLibProvider;
		}

		/// <summary>
		/// Dot2LongIPAddress.
		/// </summary>
		/// <param name="IPAddress">string.</param>
		/// <returns>double.</returns>
		public double Dot2LongIPAddress(string IPAddress)
		{
			// The handle is taken before the try so that the catch can log against this method.
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

			try
			{
				// Null, empty or whitespace input returns 0 without logging.
				if (!(FLibValidation.IsString(IPAddress)))
				{
					return 0;
				}

				double lngDot = 0;
				string[] octet;

				octet = IPAddress.Split(new char[] {'.'});

				// Calculate the values ...
				for (int i = octet.Length - 1; 0 <= i; i += -1)
				{
					lngDot += ((int.Parse(octet[i])) % 256 * (Math.Pow(256d, (3 - i))));
				}

				m_flibProvider.Logging.LogInfo(methodHandle, new string[] {IPAddress}, lngDot.ToString());

				return lngDot;
			}
			catch (Exception ex)
			{
				m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
				// Any parse failure returns 0, the same value as empty input.
				return 0;
			}
		}

		/// <summary>
		/// GetBroadcastAddress.
		/// </summary>
		/// <param name="IPAddress">string.</param>
		/// <param name="IPSubnetMask">string.</param>
		/// <returns>string.</returns>
		public string GetBroadcastAddress(string IPAddress, string IPSubnetMask)
		{
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

			try
			{
				System.Net.IPAddress TempIP = null;

				// An invalid address is thrown into the catch, so it is logged as an error and an
				// empty string is returned.
				if (!System.Net.IPAddress.TryParse(IPAddress, out TempIP))
				{
					throw new Exception(IPAddress + " is invalid!");
				}

				// An IPv6 address does not split into four dotted blocks, so indexing throws and
				// an empty string is returned.
				string[] bIPBlocks = TempIP.ToString().Split(new char[] {'.'});
				string[] sipBlocks = IPSubnetMask.Split(new char[] {'.'});
				string bResult = string.Empty;

				for (int i = 0; i <= 3; i++)
				{
					byte bipBlock = Convert.ToByte(bIPBlocks[i], 10);
					// Mask parts must be decimal 0..255, or Convert.ToByte throws.
					byte bsipBlock = Convert.ToByte(sipBlocks[i], 10);
					bsipBlock = (byte)~bsipBlock;
					bResult += (bipBlock | bsipBlock).ToString();

					if (i <= 2)
					{
						bResult += ".";
					}
				}

				m_flibProvider.Logging.LogInfo(methodHandle, new object[] {IPAddress, IPSubnetMask}, bResult);

				return bResult;
			}
			catch (Exception ex)
			{
				m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
				return string.Empty;
			}
		}

		/// <summary>
		/// GetIPSubnet.
		/// </summary>
		/// <param name="IPAddress">string.</param>
		/// <param name="IPSubnetMask">string.</param>
		/// <returns>string.</returns>
		public string GetIPSubnet(string IPAddress, string IPSubnetMask)
		{
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

			try
			{
				System.Net.IPAddress TempIP = null;

				if (!System.Net.IPAddress.TryParse(IPAddress, out TempIP))
				{
					// Unlike GetBroadcastAddress, an invalid address returns empty here without
					// logging.
					return string.Empty;
				}

				string[] ipBlocks = TempIP.ToString().Split(new char[] {'.'});
				string[] ipsubnet = IPSubnetMask.Split(new char[] {'.'});
				string result = Convert.ToString(Convert.ToInt32(ipBlocks[0]) & Convert.ToInt32(ipsubnet[0])) + "." + Convert.ToString(Convert.ToInt32(ipBlocks[1]) & Convert.ToInt32(ipsubnet[1])) + "." + Convert.ToString(Convert.ToInt32(ipBlocks[2]) & Convert.ToInt32(ipsubnet[2])) + "." + Convert.ToString(Convert.ToInt32(ipBlocks[3]) & Convert.ToInt32(ipsubnet[3]));

				m_flibProvider.Logging.LogInfo(methodHandle, new string[] {IPAddress, IPSubnetMask}, result);

				return result;
			}
			catch (Exception ex)
			{
				m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
				return string.Empty;
			}
		}

		// The Magic Packet is a broadcast frame containing anywhere within its payload 6 bytes
		// of all 255 (FF FF FF FF FF FF in hexadecimal), followed by sixteen repetitions of the
		// target computer's 48-bit (6 bytes) MAC address, for a total of 102 bytes.
		public bool SendWoLMagicPackage(string MACAddress, IPAddress ipAddress, int Port, int Retries)
		{
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

			try
			{
				// If you forget to provide a retry amount, then we just won't send a proper NIC WoL Team magic packet...
				// So we provide a default here...
				if (Retries < 1)
				{
					// At least one packet is always sent, and the adjusted count is what gets
					// logged.
					Retries = 1;
				}

				// Create UDP client...
				using Socket udpClient = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

				// Wait nicely...
				udpClient.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 1000);

				// The magic packet is meant for a broadcast address, which needs this option.
				udpClient.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);

				IPEndPoint ep = new IPEndPoint(ipAddress, Port);
				// For UDP, Connect only fixes the default destination that Send uses.
				udpClient.Connect(ep);

				// Build and send packet...
				int j = 0;
				// 6 sync bytes + 16 * 6 MAC bytes = 102.
				byte[] packet = new byte[102];

				// Now we need to fill this with 6 bytes which are all 255.
				// Writing [i++] is NOT the same as writing [++i].
				for (int i = 0; i < 6; i++)
				{
					// Shift into the next byte to prepare for another 255...
					packet[j++] = 0xff;
				}

				// While we have room to stuff data in there...
				for (int i = 0; i < 16; i++)
				{
					// We want to pick out two chars according to how the MAC address might look...
					int u = 0;

					for (int j2 = 0; j2 < 6; j2++)
					{
						// 'ECB0C9378C90' becomes: ec b0 c9 37 8c 90.
						// Pack single bytes across after parsing two chars.
						packet[j++] = byte.Parse(MACAddress.Substring(u, 2), System.Globalization.NumberStyles.HexNumber);

						// Shift to the next char...
						u += 2;
					}
				}

				// Only the byte count of the last send is kept for the log.
				int SentBytes = 0;

				// Do safer sending...
				for (int i = 1; i <= Retries; i++)
				{
					// Broadcast magic packet...
					SentBytes = udpClient.Send(packet);
				}
				
				m_flibProvider.Logging.LogInfo(methodHandle, new string[] {MACAddress, ipAddress.ToString(), Port.ToString(), Retries.ToString()}, SentBytes);

				return true;
			}
			catch (Exception ex)
			{
				m_flibProvider.Logging.LogEvent(methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
				return false;
			}
		}
	}
}
