// Stand-in for the AdMob plug-in: no ad network here; it prints the banner it would show.
using System;

public enum AdMobAndroidAd { Banner }

public enum AdMobAdPlacement { BottomCenter }

public static class AdMobAndroid
{
	static string unidade;

	public static void init(string publisherId) { unidade = publisherId; }

	public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement)
	{
		Console.WriteLine("AdMob: " + type + " em " + placement + " (" + unidade + ")");
	}
}
