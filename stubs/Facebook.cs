// Stand-in for the Facebook SDK: no sign-in service here. Init calls back at once, Login signs in
// one fixed stand-in user, and API answers that user as JSON text.
namespace Facebook
{
	public enum HttpMethod { GET }
}

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Error;
	public string Text;
}

public static class FB
{
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get { return IsLoggedIn ? "100000000000001" : ""; } }
	public static string AccessToken { get { return IsLoggedIn ? "token-do-substituto" : ""; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) { onInitComplete(); }

	public static void Login(string scope, FacebookDelegate callback)
	{
		IsLoggedIn = true;
		callback(new FBResult { Text = Usuario() });
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback) { callback(new FBResult { Text = Usuario() }); }

	public static void Logout() { IsLoggedIn = false; }

	public static void AppRequest(string message, string[] to, string filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		callback(new FBResult { Text = "{}" });
	}

	static string Usuario() { return "{\"id\":\"" + UserId + "\",\"name\":\"Jogador Substituto\"}"; }
}
