// Stand-in for the push-notification plug-in: no push service here. It holds the game server's
// address: the setting PORTAGAMES_SERVIDOR, by default the server stand-in on this machine.
using System;
using UnityEngine;

public class ECPNManager : MonoBehaviour
{
	public static string phpFilesLocation = Environment.GetEnvironmentVariable("PORTAGAMES_SERVIDOR") ?? "http://127.0.0.1:8089";

	public void RequestDeviceToken() { Console.WriteLine("Push: registro do aparelho pedido (sem serviço de push aqui)"); }

	/// <summary>No app can be launched here, so the store page opens instead.</summary>
	public static void ChamaApp(string bundleId, string urlAndroid)
	{
		Console.WriteLine("ChamaApp: " + bundleId);
		Application.OpenURL(urlAndroid);
	}
}
