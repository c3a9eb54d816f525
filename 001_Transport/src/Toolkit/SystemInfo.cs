using System;
using System.Net.NetworkInformation;

namespace Toolkit
{
	/// <summary>
	/// Identity of this machine: its network adapter address and its host fingerprint.
	/// </summary>
	public static class SystemInfo
	{
		/// <summary>
		/// The 6-byte MAC of the first adapter that is up and is not the loopback.
		/// </summary>
		public static byte[] GetMacAddressBytes()
		{
			foreach (NetworkInterface face in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (face.OperationalStatus != OperationalStatus.Up || face.NetworkInterfaceType == NetworkInterfaceType.Loopback)
				{
					continue;
				}

				byte[] mac = face.GetPhysicalAddress().GetAddressBytes();
				if (mac.Length == 6)
				{
					return mac;
				}
			}

			throw new InvalidOperationException("No network adapter is up");
		}

		/// <summary>
		/// The 8-byte host fingerprint (adapter address and system volume serial).
		/// </summary>
		public static byte[] GetKeyBytes()
		{
			return new Transport.LicenseChecker().GetHostFingerprintBytes();
		}
	}
}
