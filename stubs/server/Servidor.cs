// Stand-in for the game's PHP server, on 127.0.0.1 only. GET serves the files of www/ as they are;
// POST server.php keeps the posted player and answers it with its id; POST amigos.php answers the
// game's friends (www/amigos_<game>.txt) plus that player, ordered by points, with positions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public static class Servidor
{
	static readonly string www = Path.Combine(AppContext.BaseDirectory, "www");
	static readonly Dictionary<string, JsonObject> jogadores = new Dictionary<string, JsonObject>();

	public static HttpListener Inicia(int porta)
	{
		var ouvinte = new HttpListener();
		ouvinte.Prefixes.Add("http://127.0.0.1:" + porta + "/");
		ouvinte.Start();
		Task.Run(async () =>
		{
			while (ouvinte.IsListening)
			{
				HttpListenerContext contexto;
				try { contexto = await ouvinte.GetContextAsync(); }
				catch (Exception) { return; }
				try { Atende(contexto); }
				catch (Exception e) { Console.Error.WriteLine(e); contexto.Response.Abort(); }
			}
		});
		return ouvinte;
	}

	static void Atende(HttpListenerContext contexto)
	{
		string nome = contexto.Request.Url.AbsolutePath.TrimStart('/');
		Console.WriteLine(contexto.Request.HttpMethod + " /" + nome);
		byte[] resposta = null;
		if (contexto.Request.HttpMethod != "POST")
		{
			string arquivo = Path.Combine(www, nome);
			if (File.Exists(arquivo)) resposta = File.ReadAllBytes(arquivo);
		}
		else
		{
			var campos = new StreamReader(contexto.Request.InputStream).ReadToEnd().Split('&')
				.Select(c => c.Split('=')).ToDictionary(c => WebUtility.UrlDecode(c[0]), c => WebUtility.UrlDecode(c[1]));
			string json = nome == "server.php" ? Jogador(campos["data"]) : nome == "amigos.php" ? Amigos(campos["id"], campos["game"]) : null;
			if (json != null) resposta = Encoding.UTF8.GetBytes(json);
		}
		contexto.Response.StatusCode = resposta == null ? 404 : 200;
		if (resposta != null) contexto.Response.OutputStream.Write(resposta);
		contexto.Response.Close();
	}

	static string Jogador(string data)
	{
		var jogador = JsonNode.Parse(data).AsObject();
		string idFacebook = (string)jogador["idFacebook"];
		jogador["id"] = jogadores.ContainsKey(idFacebook) ? (int)jogadores[idFacebook]["id"] : jogadores.Count + 1;
		jogadores[idFacebook] = jogador;
		return jogador.ToJsonString();
	}

	static string Amigos(string idFacebook, string jogo)
	{
		string arquivo = Path.Combine(www, "amigos_" + jogo + ".txt");
		if (!File.Exists(arquivo)) return null;
		var ranking = JsonNode.Parse(File.ReadAllText(arquivo)).AsArray().Select(a => a.AsObject()).ToList();
		if (jogadores.TryGetValue(idFacebook, out var jogador))
			ranking.Add(new JsonObject { ["nome"] = (string)jogador["nome"], ["pontos"] = (int)jogador["pontos"], ["idFace"] = idFacebook });
		var ordem = new JsonArray();
		foreach (var amigo in ranking.OrderByDescending(a => (int)a["pontos"]))
			ordem.Add(new JsonObject { ["nome"] = (string)amigo["nome"], ["pontos"] = (int)amigo["pontos"], ["posicao"] = ordem.Count + 1, ["idFace"] = (string)amigo["idFace"] });
		return ordem.ToJsonString();
	}

	static void Main(string[] args)
	{
		int porta = args.Length > 0 ? int.Parse(args[0]) : 8089;
		Inicia(porta);
		Console.WriteLine("Servidor substituto em http://127.0.0.1:" + porta + "/ (www: " + www + ")");
		Thread.Sleep(Timeout.Infinite);
	}
}
