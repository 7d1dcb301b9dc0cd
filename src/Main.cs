/*
 * Drives a game-catalogue screen and a Facebook friends ranking. On Start it picks a storage
 * folder and loads six JSON documents from it, seeding any missing file from Resources. If the
 * cached catalogue is more than three hours old, it downloads fresh games, discounts and videos
 * lists before loading images; otherwise it loads images straight away. Each game's four textures
 * go into the static imagensJOGOS grid, which Update polls until every slot is filled, and then
 * the list UI is built once. The Facebook path runs init, login, a picture query, a user POST and
 * a friends POST, stores the friends in amigosJSON, and hands off to ControladorCliques.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.IO;
using Facebook;
using System;

public class Main : MonoBehaviour {

	public string ApiQuery = string.Empty;
	private string status = "Ready";
	private string lastResponse = string.Empty;
	private bool pegouChave = false;

	private ECPNManager ecpnManager;
	private bool temInternet = false;
	/// <summary>
	/// Counts the arrival of the games and videos downloads: the first arrival sets it, and the
	/// second one calls ChamaImagens.
	/// </summary>
	private bool atualizado = false;

	WWW www;
	Texture2D bolaVerde;
	Texture2D bolaVermelha;
	string JSONPadrao;
	public ArrayList imagensTeste;
	public int totalJogos = 0;
	public int contJogos = 0;
	/// <summary>
	/// Update sets imagensCarregadas when every texture slot is filled; montado then keeps the list
	/// from being built a second time.
	/// </summary>
	public bool imagensCarregadas = false;
	public bool montado = false;

	public ControladorCliques gControladorCliquesTemp = null;
	public UnityEngine.GameObject listGridRoot = null;
	public UnityEngine.GameObject listItemPrefab = null;

	public UnityEngine.GameObject listGridRootRanking = null;
	public UnityEngine.GameObject listItemPrefabRanking = null;

	/// <summary>
	/// Set in Start to instrucao's idJogo minus one. An idJogo of 0 gives -1, so Montando opens no
	/// ranking.
	/// </summary>
	public static int jogoAtual  = 0;
	public static int contadorLista = 0;
	public static string nomejogoAtual = string.Empty;

	private JSONNode arrayJSON = new JSONNode ();

	private int alturaInicial = 140;
	private int offSetYaltura = 40;

	/// <summary>
	/// One row per position in jogosJSON["jogos"], so the grid holds ten games. The columns are
	/// cover, menu, icon and video thumbnail, in that order.
	/// </summary>
	public static Texture2D[ , ] imagensJOGOS = new Texture2D[10, 4];

	public static JSONNode amigosJSON = new JSONNode ();
	public JSONNode jogosJSON = new JSONNode ();
	public JSONNode usuarioJSON = new JSONNode ();
	public JSONNode videosJSON = new JSONNode ();
	public static JSONNode descontosJSON = new JSONNode ();
	public JSONNode instrucaoJSON = new JSONNode ();

	public string FriendSelectorTitle = string.Empty;
	public string FriendSelectorMessage = "Derp";
	public string FriendSelectorFilters = "[\"all\",\"app_users\",\"app_non_users\"]";
	public string FriendSelectorData = "{}";
	public string FriendSelectorExcludeIds = string.Empty;
	public string FriendSelectorMax = string.Empty;

	private bool isInit;

	/// <summary>
	/// Before init this calls FB.Init, and OnInitComplete carries on from there. After init it
	/// syncs with the server only when the user is logged in and a stored idFacebook exists;
	/// otherwise it starts a login.
	/// </summary>
	public void CallFBInit()
	{
		if (isInit) {
			if (FB.IsLoggedIn) {
				if (usuarioJSON ["idFacebook"].Value.Length > 0) {
					StartCoroutine (sincronizaFacebookServidor ());
				} else {
					CallFBLogin ();
				}
			} else {
				CallFBLogin ();
			}
		} else {
				FB.Init (OnInitComplete, OnHideUnity);
			}
	}
	private void OnInitComplete()
	{
		Debug.Log("IPMAN FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		isInit = true;
		if (FB.IsLoggedIn) {
			StartCoroutine (sincronizaFacebookServidor ());
		} else {
			CallFBLogin ();
		}
	}

	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

	private void CallFBLogin()
	{
		FB.Login("email" , LoginCallback);
	}

	/// <summary>
	/// Errors and cancellations are shown as ranking messages. On success ApiQuery is set to the
	/// picture query, which is how Callback knows the reply belongs to this flow.
	/// </summary>
	void LoginCallback(FBResult result) {
		
		if (result.Error != null) {
			gControladorCliquesTemp.ExibeRanking ("Ocorreu um erro com o Facebook");
		} else if (!FB.IsLoggedIn) {
			gControladorCliquesTemp.ExibeRanking ("Login cancelado");
		} else {
			ApiQuery = "me/picture?redirect=false";
			CallFBAPI ();
		}
	}

	private void CallFBAPI()
	{
		FB.API (ApiQuery, Facebook.HttpMethod.GET, Callback);
	}

	private void CallFBLogout()
	{
		FB.Logout();
	}

	/// <summary>
	/// If FriendSelectorMax fails to parse, the error text goes into status and maxRecipients stays
	/// null. An empty exclude list is passed as null rather than as an empty array.
	/// </summary>
	private void CallAppRequestAsFriendSelector()
	{
		// If the user did not fill in optional fields for maxRecipients
		// or filters we must pass null.
		int? maxRecipients = null;
		if (FriendSelectorMax != string.Empty)
		{
			try
			{
				maxRecipients = Int32.Parse(FriendSelectorMax);
			}
			catch(Exception e)
			{
				status = e.Message;
			}
		}
		string[] excludeIds = (FriendSelectorExcludeIds == string.Empty) ? null : FriendSelectorExcludeIds.Split(',');
		//** passing in custom filters is optional
		string filters =FriendSelectorFilters;
		FB.AppRequest( FriendSelectorMessage, null, filters, excludeIds, maxRecipients,FriendSelectorData, FriendSelectorTitle, Callback);
	}

	//types in {"all","app_users" or "app_non_users"}

	void Callback(FBResult result)
	{
		// Shared by the API and AppRequest calls. It acts only when ApiQuery holds "/picture", and
		// it ignores errors. It stores the Facebook user id and access token in usuarioJSON,
		// writes them to usuario.txt, then starts the server sync.
		if (result.Error != null) {
		} else if (ApiQuery.Contains ("/picture")) {
			Debug.Log ("IPMAN=" + result.Text);
			JSONNode jsonResult = JSON.Parse (result.Text);
			Debug.Log ("IPMAN JSS=" + jsonResult.ToString ());
			if (result.Error != null) {
				return;
			}

			usuarioJSON ["idFacebook"].Value = FB.UserId;
			usuarioJSON ["token"].Value = FB.AccessToken;
			SalvaJSON (usuarioJSON, "usuario");
			Debug.Log ("IPMAN= FOI");
			sincronizaFacebook ();
		}
	}

	public void sincronizaFacebook()
	{
		StartCoroutine (sincronizaFacebookServidor ());
	}

	/// <summary>
	/// Needs both a finished init and a login, and falls back to CallFBInit when either is missing.
	/// It sends two POSTs in sequence: server.php returns the user record, and that record's id and
	/// idFacebook then key the amigos.php request.
	/// </summary>
	public IEnumerator sincronizaFacebookServidor()
	{
		if (isInit) {
			if (FB.IsLoggedIn) {
				int errorCode = 0;
				WWWForm formUsuario = new WWWForm ();
				Debug.Log ("IPMAN 4");
				string d_mortesgeral = string.Empty;
				string comp = string.Empty;
				for (int a = 0; a < 15; a++) {
					d_mortesgeral += comp + "0";
					comp = ",";
				}
				Debug.Log ("IPMAN 5");
				JSONNode novoUser = new JSONNode ();
				// The user JSON is built as text, with id and pontos sent as 0 and nome and email
				// taken from the stored usuarioJSON.
				string json = "{";
				json += "\"id\":" + 0 + ",";
				json += "\"nome\":\"" + usuarioJSON ["nome"].Value + "\",";
				json += "\"email\":\"" + usuarioJSON ["email"].Value + "\",";
				json += "\"idFacebook\":\"" + FB.UserId + "\",";
				json += "\"pontos\":" + 0 + "";
				json += "}";
				Debug.Log ("IPMAN 6");
				formUsuario.AddField ("game", "bolaazul");
				formUsuario.AddField ("data", json);
				Debug.Log ("IPMAN VAI ATUALIZAR2");

				WWW w = new WWW (ECPNManager.phpFilesLocation + "/server.php", formUsuario);
				yield return w;	
				// When the first request fails, it waits two seconds and shows "Sem internet"; the
				// friends request is not sent.
				if (w.error != null) {
					Debug.Log ("IPMAN 7");
					errorCode = -1;
					yield return new WaitForSeconds (2);
					gControladorCliquesTemp.ExibeRanking ("Sem internet");
				} else {
					Debug.Log ("Retorno servidor=" + w.text);
					JSONNode usuarioRecebidoJSON = JSON.Parse (w.text);
					Debug.Log ("IPMAN sincronizaFacebookServidor=" + usuarioRecebidoJSON ["idFacebook"].Value + " - " + usuarioRecebidoJSON ["id"].AsInt);
					WWWForm formAmigos = new WWWForm ();
					formAmigos.AddField ("id", usuarioRecebidoJSON ["idFacebook"].Value);
					formAmigos.AddField ("idUser", usuarioRecebidoJSON ["id"].AsInt);
					formAmigos.AddField ("game", nomejogoAtual);
				
					// The token is added inside a try, so an exception while reading
					// FB.AccessToken leaves the field out and still sends the request.
					try {
						formAmigos.AddField ("token", FB.AccessToken);
					} catch {
					}
		
					formAmigos.AddField ("app", "porta");
					WWW ww = new WWW (ECPNManager.phpFilesLocation + "/amigos.php", formAmigos);
					yield return ww;	
					// When the friends request fails, the cached amigos_<game> file is used
					// instead. If that cache is empty, the loading label shows a connection
					// message.
					if (ww.error != null) {
						errorCode = -1;
						yield return new WaitForSeconds (2);
						amigosJSON = CarregaJSONs ("amigos_" + nomejogoAtual);
						Debug.Log ("IPMAN =" + amigosJSON.ToString ());
						if (amigosJSON.Count <= 0) {
							UnityEngine.GameObject.Find ("loadingRanking").GetComponent<UILabel> ().text = "Verifique sua conexão.";
						} else {
							gControladorCliquesTemp.montaRanking ();
						}
					} else {
						Debug.Log ("Retorno servidor amigos=" + ww.text + " - " + (string)amigosJSON);
						JSONNode amigosJSONTEMP = JSON.Parse (ww.text);
						Debug.Log ("Retorno servidor amigos 2 =" + amigosJSONTEMP.Count);
				
						// A parsed reply with one entry or none is treated as a Facebook failure
						// and is not cached.
						if (amigosJSONTEMP.Count <= 1) {
							Debug.Log ("*************É NULO");
							gControladorCliquesTemp.ExibeRanking ("Ocorreu um erro com o Facebook. Tente novamente mais tarde.");
						} else {
							// The reply is written and then read back, so amigosJSON matches the
							// saved file.
							SalvaJSON (amigosJSONTEMP, "amigos_" + nomejogoAtual);
							amigosJSON = CarregaJSONs ("amigos_" + nomejogoAtual);
							try {
								if (amigosJSONTEMP.Count <= 0) {
									UnityEngine.GameObject.Find ("loadingRanking").GetComponent<UILabel> ().text = "Você não tem amigos no ranking.";
								} else {
									gControladorCliquesTemp.montaRanking ();
								}
							} catch {
								UnityEngine.GameObject.Find ("loadingRanking").GetComponent<UILabel> ().text = "Tente mais tarde.";
							}
					
						}
					}
				}
			} else {
				CallFBInit ();
			}
		} else {
			CallFBInit ();
		}
	}
		
	// Use this for initialization
	void Start () {
		// Static fields keep their values across scene loads, so the grid is cleared here.
		// Otherwise textures from an earlier load would count toward Update's completeness check.
		for (int a = 0; a < 10; a++) {
			Main.imagensJOGOS [a, 0] = null;
			Main.imagensJOGOS [a, 1] = null;
			Main.imagensJOGOS [a, 2] = null;
			Main.imagensJOGOS [a, 3] = null;
		}
		Screen.orientation = ScreenOrientation.Portrait;
		Debug.Log ("IPMAN GO= " + this);
		AdMobAndroid.init ("YOUR_ADMOB_AD_UNIT_ID");
		AdMobAndroid.createBanner (AdMobAndroidAd.Banner, AdMobAdPlacement.BottomCenter);
		ecpnManager = FindObjectOfType (typeof(ECPNManager)) as ECPNManager;

		// Must run before the next line, because it sets pathPadrao and fills instrucaoJSON. For
		// example, an idJogo of 3 gives jogoAtual 2.
		ConfiguraJSONs ();
		jogoAtual = int.Parse (instrucaoJSON ["idJogo"].Value) - 1;


		gControladorCliquesTemp = (ControladorCliques)FindObjectOfType (typeof(ControladorCliques));
		ecpnManager.RequestDeviceToken ();

	}

	/// <summary>
	/// On the first call for a name, the Resources text asset is copied to
	/// pathPadrao/&lt;tipo&gt;.txt. Later calls read that file, so saved updates win over the
	/// bundled copy. A missing resource returns an empty node and creates no file. Relies on
	/// pathPadrao having been set already.
	/// </summary>
	private JSONNode CarregaJSONs(string tipo)
	{
		if (!File.Exists (pathPadrao + "/" + tipo + ".txt")) {
			
			TextAsset yourFile = (TextAsset)Resources.Load(tipo, typeof(TextAsset));
			if (yourFile == null) {
				return new JSONNode ();
			}

			if (!Directory.Exists(pathPadrao)) {
				Directory.CreateDirectory(pathPadrao);
			}
			File.WriteAllText (pathPadrao + "/" + tipo + ".txt",yourFile.text);
		}

		return JSON.Parse(File.ReadAllText(pathPadrao + "/" + tipo + ".txt"));

	}

	private void AtualizaJSON(JSONNode js,string tipo)
	{
		StartCoroutine (ConectaServidor (js,tipo));
	}

	/// <summary>
	/// Fetches &lt;tipo&gt;.txt from the server folder. Any failed download, including the
	/// discounts one, waits two seconds and then loads images from whatever lists are already on
	/// disk.
	/// </summary>
	IEnumerator ConectaServidor(JSONNode js,string tipo)
	{
		
		Debug.Log (ECPNManager.phpFilesLocation + "/" + tipo + ".txt");

		int errorCode = 0;
		WWW w = new WWW (ECPNManager.phpFilesLocation + "/" + tipo + ".txt");
		yield return w;	
		if (w.error != null) {
			errorCode = -1;
			print ("faild to connect to internet, trying after 2 seconds.");
			temInternet = false;
			yield return new WaitForSeconds (2);

			ChamaImagens ();
		} else {
			// The catalogue is stamped as day/month/year and 24-hour hour:minute so ConfiguraJSONs
			// can parse it.
			if (tipo == "jogos") {
				Debug.Log ("BAIXANDO json=" + w.text);
				jogosJSON = JSON.Parse (w.text);
				jogosJSON ["dataAtualizacao"].Value = DateTime.Now.Day + "/" + DateTime.Now.Month + "/" + DateTime.Now.Year;
				jogosJSON ["horaAtualizacao"].Value = DateTime.Now.Hour + ":" + DateTime.Now.Minute;
				File.WriteAllText (pathPadrao + "/" + tipo + ".txt",jogosJSON.ToString());
				if (atualizado) ChamaImagens (); else atualizado = true;
			} else if (tipo == "descontos") {
				descontosJSON = JSON.Parse (w.text);
				File.WriteAllText (pathPadrao + "/" + tipo + ".txt",descontosJSON.ToString());
			} else {
				videosJSON = JSON.Parse (w.text);
				File.WriteAllText (pathPadrao + "/" + tipo + ".txt",videosJSON.ToString());
				// All three downloads start together, and images are requested only once both the
				// games and the videos lists arrive, because the image names come from both.
				if (atualizado) ChamaImagens (); else atualizado = true;
			}
		}
	}

	/// <summary>
	/// Write errors are caught and only logged, so a failed save leaves the old file in place
	/// without stopping the caller.
	/// </summary>
	private void SalvaJSON(JSONNode js,string tipo)
	{
		Debug.Log ("ao salvar="+tipo);
		try
		{
			File.WriteAllText (pathPadrao + "/" + tipo + ".txt",js.ToString());
		}catch{
			Debug.Log ("ao salvar deu merda");
		}
	}
	public string pathPadrao = string.Empty;


	private void ConfiguraJSONs()
	{
		string[] separador = {"com.obtelix"};
		// Keeps the part of persistentDataPath before "com.obtelix" and appends "/PortaGames";
		// when that text is absent, the whole path is kept.
		pathPadrao = Application.persistentDataPath.Split(separador, StringSplitOptions.None)[0] + "/PortaGames";
		Debug.Log ("Criando Jsons em: " +pathPadrao);
		jogosJSON = CarregaJSONs ("jogos");
		usuarioJSON = CarregaJSONs ("usuario");
		instrucaoJSON = CarregaJSONs ("instrucao");
		amigosJSON = CarregaJSONs ("amigos");
		descontosJSON = CarregaJSONs ("descontos");
		videosJSON = CarregaJSONs ("videos");
		Debug.Log ("Criados com sucesso");

		Debug.Log ("Checando atualizacoes caso necessario:");

		// The stamp is read as day/month/year and hour:minute. A missing or malformed stamp makes
		// int.Parse throw here, and the rest of Start does not run.
		string[] partesData = jogosJSON ["dataAtualizacao"].Value.Split('/');

		string[] partesHora = jogosJSON ["horaAtualizacao"].Value.Split(':');

		// For example, dataAtualizacao "5/3/…" with horaAtualizacao "14:7" becomes day 5, month 3,
		// at 14:07, with seconds set to zero.
		DateTime data =  new DateTime(int.Parse(partesData [2]),int.Parse(partesData [1]),int.Parse(partesData [0]),int.Parse(partesHora [0]), int.Parse(partesHora [1]),0);
		DateTime atual = DateTime.Now;

		TimeSpan span = atual.Subtract(data);
		Debug.Log ("Diferença de dias: " + span.Days + " - json: " + data.ToShortDateString()+ " - atual: " + atual.ToShortDateString());
		Debug.Log ("Diferença de horas: " + span.TotalHours);
		// A cache that is 3.5 hours old starts all three downloads, and images wait for them. A
		// cache that is 2 hours old loads images at once.
		if(span.TotalHours > 3)
		{
			Debug.Log ("*******************************PRECISA ATUALIZAR:");
			AtualizaJSON(jogosJSON,"jogos");
			AtualizaJSON(descontosJSON,"descontos");
			AtualizaJSON(videosJSON,"videos");
		}else{
			ChamaImagens();
		}

	}

	/// <summary>
	/// Fills only empty slots, so calling it more than once skips textures already loaded. The
	/// cover, menu and icon names come from each game entry. Slot 3 uses the matching videos
	/// entry's urlYouTube with "_video" appended, so the videos list needs an entry at every game
	/// index. A slot stays null while its download runs and is filled by that coroutine.
	/// </summary>
	private void ChamaImagens()
	{
		for(int a=0;a<jogosJSON["jogos"].Count;a++)
		{
			if(Main.imagensJOGOS[a,0] == null)
			{
				Main.imagensJOGOS[a,0] = CarregaImagem(jogosJSON["jogos"][a]["capa"],a,0);
			}
			if(Main.imagensJOGOS[a,1] == null)
			{
				Main.imagensJOGOS[a,1] = CarregaImagem(jogosJSON["jogos"][a]["menu"],a,1);
			}

			if(Main.imagensJOGOS[a,2] == null)
			{
				Main.imagensJOGOS[a,2] = CarregaImagem(jogosJSON["jogos"][a]["icone"],a,2);
			}

			if(Main.imagensJOGOS[a,3] == null)
			{
				Debug.Log ("Nao tem o video="+videosJSON["videos"][a]["urlYouTube"].Value+"_video");
				Main.imagensJOGOS[a,3] = CarregaImagem(videosJSON["videos"][a]["urlYouTube"].Value+"_video",a,3);
			}
		}
	}

	private void ConfiguraMenuInicial()
	{
	}

	private bool ImagemDentroDaPasta(string imagem)
	{
		// The folder path ends with a separator, so a sibling folder sharing a prefix does not
		// pass the check. An empty pathPadrao is treated as the root.
		string basePath = Path.GetFullPath(pathPadrao.Length == 0 ? "/" : pathPadrao).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		// Example: with pathPadrao "/d/PortaGames", the name "../x" resolves to "/d/x.png". That
		// does not start with "/d/PortaGames/", so false is returned.
		string full = Path.GetFullPath(basePath + imagem + ".png");
		return full.StartsWith(basePath, StringComparison.Ordinal);
	}

	/// <summary>
	/// Looks in three places in order: the PNG in pathPadrao, then a Resources texture (cached to
	/// disk as PNG), then a download coroutine. In the download case it returns null for now.
	/// </summary>
	private Texture2D CarregaImagem(string imagem, int index, int i)
	{
		if (imagem == null || !ImagemDentroDaPasta(imagem))
		{
			Debug.Log ("Nome de imagem invalido = " + imagem);
			return null;
		}

		// A zero-sized texture that LoadImage resizes to fit the file it decodes.
		Texture2D tx = new Texture2D(0, 0, TextureFormat.ARGB32, false);

		//caso o png nao exista
		if(!File.Exists(pathPadrao + "/" + imagem + ".png"))
		{
			try
			{
				tx  = Resources.Load(imagem) as Texture2D;
			}catch{
				Debug.Log ("NAO TA EM RESOURCES CarregaImagem = " + imagem + " - " + tx);
				tx = null;
			}

			if (tx == null) {
				Debug.Log ("Nao tem o a IMAGEM =" + imagem);
				StartCoroutine (DownloadImagem (imagem, index, i));
				return null;
			} else {
				// Writing the resource copy to disk means later calls take the file branch.
				File.WriteAllBytes (pathPadrao + "/" + imagem + ".png", tx.EncodeToPNG ());
				
			}
		}
		else{
			//caso o png ja exista, carrega aqui
			if(!tx.LoadImage(File.ReadAllBytes(pathPadrao + "/" + imagem + ".png")))
			{
				// A file that fails to decode gives null, which leaves its slot empty.
				tx = null;
			}
		}

		Debug.Log ("***********************CarregaImagem = " + imagem + " - " + tx);

		return tx;
	}

	/// <summary>
	/// "_video" names are fetched from the videos entry's thumbnail URL, and other names from the
	/// server folder. On failure it waits two seconds and calls CarregaImagem again. If the file is
	/// still missing, that call starts another download, so retries repeat every two seconds until
	/// one succeeds.
	/// </summary>
	IEnumerator DownloadImagem(string imagem,int index,int i)
	{
		Debug.Log (ECPNManager.phpFilesLocation + "/" + imagem);

		int errorCode = 0;
		WWW ww;

		if (imagem.Contains ("_video")) {
			ww = new WWW (videosJSON ["videos"] [index] ["thumbnail"].Value);
		} else {
			Debug.Log ("IPMAN IMAGEM =" + ECPNManager.phpFilesLocation + "/" + imagem + ".png");

			ww = new WWW (ECPNManager.phpFilesLocation + "/" + imagem + ".png");
		}
		yield return ww;	
		if (ww.error != null) {
			errorCode = -1;
			print ("faild to connect to internet, trying after 2 seconds.");
			temInternet = false;
			yield return new WaitForSeconds (2);

			imagensJOGOS [index, i] = CarregaImagem (imagem, index,i);
		} else {
			print ("Baixou imagem.");
			temInternet = true;
			// The path is checked again before the downloaded bytes are written. The bytes are
			// saved as <name>.png and then decoded through CarregaImagem.
			if (!ImagemDentroDaPasta (imagem)) {
				yield break;
			}
			File.WriteAllBytes (pathPadrao + "/" + imagem + ".png", ww.bytes);

			imagensJOGOS [index, i] = CarregaImagem (imagem, index,i);

		}
	}

	private void MontaTela()
	{
		StartCoroutine (Montando());

	}
		
	/// <summary>
	/// Adds one list item per game, then "Em Breve" placeholders. It waits one frame after each
	/// item so NGUI has sized the widgets before the grid is repositioned and the collider is
	/// sized.
	/// </summary>
	IEnumerator Montando()
	{
		Debug.Log ("************************Carregou Tudo " + (10 - jogosJSON ["jogos"].Count));
		for(int a = 0;a<jogosJSON["jogos"].Count;a++)
		{
			Debug.Log ("vai montar");
			UnityEngine.GameObject item = NGUITools.AddChild(listGridRoot, listItemPrefab);
			item.name = "InventoryItem_" + a + "_" + (string)jogosJSON["jogos"][a]["urlscheme"];
			item.SetActive(true);
			item.GetComponentInChildren<UITexture>().alpha = 0;
			item.transform.FindChild("plcHolderIcone/icone").GetComponent<UITexture>().mainTexture = imagensJOGOS[a,2];
			item.transform.FindChild("plcHolderIcone/icone").GetComponent<UITexture>().alpha = 1;
			item.transform.FindChild("plcHolderIcone/Label").GetComponent<UILabel>().text = jogosJSON["jogos"][a]["nome"];
			item.transform.FindChild("plcHolderCapaJogo").GetComponent<UITexture>().mainTexture = imagensJOGOS[a,1];
			item.GetComponentInChildren<UITexture>().alpha = 1;
			yield return new WaitForEndOfFrame();

			listGridRoot.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
			listGridRoot.GetComponent<UIGrid>().Reposition();
			// The collider is the texture's width plus 60 by its height, so clicks also land in
			// the gap between items.
			item.GetComponent<BoxCollider>().size = new Vector3(item.GetComponentInChildren<UITexture>().width + 60,item.GetComponentInChildren<UITexture>().height,0);
			contadorLista++;
		}
		//locked

		int totalBloqueados = 4;

		// With six games or fewer there are four placeholders. With more, the list is padded up to
		// ten: for example, 8 games give 2 placeholders.
		if(jogosJSON["jogos"].Count > 6)
		{
			totalBloqueados = 10 -jogosJSON["jogos"].Count;
		}


		for(int a = 0;a < totalBloqueados ;a++)
		{
			Debug.Log ("vai montar lockeds");
			UnityEngine.GameObject item = NGUITools.AddChild(listGridRoot, listItemPrefab);
			item.name = "InventoryItem_locked_"+a;
			item.SetActive(true);
			int largura = item.transform.FindChild("locked").GetComponent<UISprite>().width + 60;
			int altura =  item.transform.FindChild("locked").GetComponent<UISprite>().height;
			
			item.transform.FindChild("plcHolderIcone/icone").GetComponent<UITexture>().alpha = 0;
			item.transform.FindChild("plcHolderIcone/Label").GetComponent<UILabel>().text = "Em Breve";
			item.transform.FindChild("plcHolderCapaJogo").GetComponent<UITexture>().alpha = 0;
			yield return new WaitForEndOfFrame();
			
			listGridRoot.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
			listGridRoot.GetComponent<UIGrid>().Reposition();
			item.GetComponent<BoxCollider>().size = new Vector3(largura,altura,0);
			contadorLista++;

		}

		// For a game chosen through instrucao, the ranking opens with nomejogoAtual set, which the
		// friends request uses. The instruction fields are then zeroed and saved, so the next
		// launch does not open it again.
		if(jogoAtual >= 0)
		{
			nomejogoAtual = jogosJSON["jogos"][jogoAtual]["urlscheme"];
			gControladorCliquesTemp.AbrirRanking();

			instrucaoJSON ["idJogo"].AsInt = 0;
			instrucaoJSON ["idAcao"].AsInt = 0;
			instrucaoJSON ["minuto"].AsInt = 0;
			SalvaJSON (instrucaoJSON, "instrucao");
		}
	}

	/// <summary>
	/// Polls every frame until montado is set. When the count of non-null slots reaches four times
	/// the number of games, the flag is set, and the list is built on the next frame. For example,
	/// 3 games need 12 textures. With no games the count is 0 = 0, so only placeholders are built.
	/// </summary>
	void Update () {
		if (montado == true) {
			
		} else {
			if (imagensCarregadas == true) {
				imagensCarregadas = false;

				Debug.Log ("***************************ergwergybwerbywbywbywyws5by**************************");
				montado = true;
				MontaTela ();
			} else {
				int tot = 0;
				for (int a = 0; a < jogosJSON ["jogos"].Count; a++) {
				
					if (Main.imagensJOGOS [a, 0] != null) {
						tot++;
					}
					if (Main.imagensJOGOS [a, 1] != null) {
						tot++;
					}
					if (Main.imagensJOGOS [a, 2] != null) {
						tot++;
					}
					if (Main.imagensJOGOS [a, 3] != null) {
						tot++;
					}
				} 
				if (tot == jogosJSON ["jogos"].Count * 4) {
					imagensCarregadas = true;
				}
			}
		}
	}
}
