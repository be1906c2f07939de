// Stand-in for the Chartboost ads SDK (plain: caches nothing).
namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public class Chartboost
	{
		public static void cacheInterstitial(CBLocation location) { }
	}
}
