/*
 * Decides which host string and address family a socket should use for a server. The managed
 * GetIPv6 returns the host joined to "ipv4" by "&&", and GetIpType splits that reply and maps its
 * second part to an AddressFamily.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using UnityEngine;

public class CompatibilityIP
{
	[DllImport("__Internal")]
	private static extern string getIPv6(string host, string port);

	private static string GetIPv6(string host, string port)
	{
		return host + "&&ipv4";
	}


	public static void GetIpType(string serverIp, string serverPort, out string newServerIp, out AddressFamily newServerAddressFamily)
	{
		// These defaults stay in force when the reply is empty, has no "&&", names another type,
		// or throws and is logged.
		newServerIp = serverIp;
		newServerAddressFamily = AddressFamily.InterNetwork;

		try
		{
			string serverInfo = CompatibilityIP.GetIPv6(serverIp, serverPort);
			if (!string.IsNullOrEmpty(serverInfo))
			{
				// "&" has no special meaning in a regex, so this splits on the literal pair: for
				// example, "h&&ipv4" gives ["h", "ipv4"].
				string[] serverInfos = Regex.Split(serverInfo, "&&");
				if (serverInfos.Length >= 2)
				{
					string connectType = serverInfos[1];
					if (connectType == "ipv6")
					{
						// ipv6
						newServerIp = serverInfos[0];
						newServerAddressFamily = AddressFamily.InterNetworkV6;
					}
					else if (connectType == "ipv4")
					{
						// ipv4
						newServerIp = serverInfos[0];
						newServerAddressFamily = AddressFamily.InterNetwork;
					}
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
		}
	}
}
