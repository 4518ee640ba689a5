/*
 * True unless Unity reports the device as NotReachable by any network.
 */
using UnityEngine;

public static class WebConnection
{
	public static bool HasInternetConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
