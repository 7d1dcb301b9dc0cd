using System;
using System.IO;
using System.Linq;
using System.Net;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the app as the example does, in a new data folder, touches what a user would
/// and reads the screen. The scene is static, so the tests of this one class run one at a time.
/// </summary>
public class Jogos : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own unique folder.
	/// </summary>
	readonly string pasta = Directory.CreateTempSubdirectory().FullName;
	readonly StringWriter saida = new StringWriter();
	/// <summary>
	/// The real console is kept so Dispose can restore it after the output has been captured.
	/// </summary>
	readonly TextWriter console = Console.Out;
	HttpListener servidor;

	public Jogos()
	{
		// persistentDataPath is a plain static field in the stub, so the app writes under this
		// folder, in PortaGames, which is where Dados and Grava look.
		Application.persistentDataPath = pasta;
		FB.Logout();
		Console.SetOut(saida);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		servidor?.Close();
		Directory.Delete(pasta, true);
	}

	/// <summary>
	/// The port comes from phpFilesLocation: 8089 by default, or the one in PORTAGAMES_SERVIDOR.
	/// </summary>
	void LigaServidor() { servidor = Servidor.Inicia(new Uri(ECPNManager.phpFilesLocation).Port); }

	string Dados(string arquivo) { return File.ReadAllText(pasta + "/PortaGames/" + arquivo); }

	/// <summary>
	/// The folder is created first, so a file can be seeded before Inicia on a fresh data folder.
	/// </summary>
	void Grava(string arquivo, string texto)
	{
		Directory.CreateDirectory(pasta + "/PortaGames");
		File.WriteAllText(pasta + "/PortaGames/" + arquivo, texto);
	}

	/// <summary>
	/// Takes the file name with its extension, such as jogos.txt, because it reads the file
	/// straight from the Resources folder beside the program.
	/// </summary>
	static string Recurso(string arquivo) { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", arquivo)); }

	/// <summary>
	/// Calling this twice rebuilds the scene through Cena.Limpa, and the half second over the
	/// example's three gives Start methods and downloads time to finish.
	/// </summary>
	static void Inicia()
	{
		Exemplo.MontaCena();
		Exemplo.Roda(3.5);
	}

	/// <summary>
	/// With segundos 0, Roda runs no frame at all, so only what OnClick does synchronously is
	/// checked.
	/// </summary>
	static void Toca(string linha, double segundos = 3)
	{
		Exemplo.Toque(linha);
		Exemplo.Roda(segundos);
	}

	/// <summary>
	/// Splits at the first '/' only. For example, InventoryItem_0_corridaazul/plcHolderIcone/Label
	/// gives Find of the item, then FindChild("plcHolderIcone/Label"). An inactive or missing root
	/// gives null and a NullReferenceException.
	/// </summary>
	static T No<T>(string caminho) where T : class
	{
		var partes = caminho.Split('/', 2);
		var go = GameObject.Find(partes[0]).transform;
		return (partes.Length > 1 ? go.FindChild(partes[1]) : go).GetComponent<T>();
	}

	static string Texto(string caminho) { return No<UILabel>(caminho).text; }

	static Texture Textura(string caminho) { return No<UITexture>(caminho).mainTexture; }

	static Animation Telas { get { return GameObject.Find("Telas").animation; } }

	/// <summary>
	/// Each row except the loading label is read as "pos nome pontos" from its child labels, such
	/// as "1 Ana 320".
	/// </summary>
	static string[] Ranking()
	{
		return GameObject.Find("GridRanking").transform.Cast<Transform>().Where(t => t.name != "loadingRanking")
			.Select(t => string.Join(" ", new[] { "pos", "nome", "pontos" }.Select(n => t.FindChild(n).GetComponent<UILabel>().text))).ToArray();
	}

	[Fact]
	public void PrimeiroInicioSemServidorCopiaOsDadosEMontaALista()
	{
		Inicia();
		// With no server answering, usuario.txt is copied from Resources into the data folder
		// unchanged.
		Assert.Equal(Recurso("usuario.txt"), Dados("usuario.txt"));
		Assert.True(new Texture2D(0, 0).LoadImage(File.ReadAllBytes(pasta + "/PortaGames/vid003_video.png")));
		Assert.Equal("Torre Alta", Texto("InventoryItem_2_torrealta/plcHolderIcone/Label"));
		Assert.NotNull(Textura("InventoryItem_0_corridaazul/plcHolderIcone/icone"));
		Assert.Equal("Em Breve", Texto("InventoryItem_locked_3/plcHolderIcone/Label"));
		Assert.Null(GameObject.Find("InventoryItem_locked_4"));
		Assert.Contains("AdMob: Banner", saida.ToString());
		Assert.Contains("Push: registro", saida.ToString());
	}

	[Fact]
	public void ImagemQueNaoEstaEmLugarNenhumDeixaALista()
	{
		var jogos = JSON.Parse(Recurso("jogos.txt"));
		// Setting Value on an existing key replaces it, so these three games get a cover or menu
		// image name that the checks below expect to find nowhere.
		jogos["jogos"][0]["capa"].Value = "semcapa";
		jogos["jogos"][1]["menu"].Value = "../fora";
		jogos["jogos"][2]["capa"].Value = "barcovermelho_capa";
		Grava("jogos.txt", jogos.ToString());
		Inicia();
		Assert.Null(Main.imagensJOGOS[0, 0]);
		Assert.Null(Main.imagensJOGOS[1, 1]);
		Assert.Null(Main.imagensJOGOS[2, 0]);
		Assert.NotNull(Main.imagensJOGOS[0, 1]);
		// No file fora.png appears one level above PortaGames.
		Assert.False(File.Exists(pasta + "/fora.png"));
		Assert.Null(GameObject.Find("InventoryItem_locked_0"));
		LigaServidor();
		Exemplo.Roda(3);
		// Once the server answers, three more seconds of frames fill the cover of game 2 that was
		// missing at start.
		Assert.NotNull(Main.imagensJOGOS[2, 0]);
	}

	[Fact]
	public void SegundoInicioLeAPastaDeDados()
	{
		Inicia();
		// The stored catalogue is edited between two starts, and the label shows the edit, so the
		// second start reads the data folder.
		Grava("jogos.txt", Dados("jogos.txt").Replace("Corrida Azul", "Corrida Nova"));
		Inicia();
		Assert.Equal("Corrida Nova", Texto("InventoryItem_0_corridaazul/plcHolderIcone/Label"));
	}

	[Fact]
	public void CatalogoVelhoEAtualizadoComAsImagensQueFaltam()
	{
		LigaServidor();
		Inicia();
		var jogos = JSON.Parse(Dados("jogos.txt"));
		// The stored date is day/month/year without leading zeros.
		Assert.Equal(DateTime.Now.Day + "/" + DateTime.Now.Month + "/" + DateTime.Now.Year, jogos["dataAtualizacao"].Value);
		Assert.Equal(4, jogos["jogos"].Count);
		Assert.Contains("corridaazul", Dados("descontos.txt"));
		Assert.Contains("vid004", Dados("videos.txt"));
		Assert.True(File.Exists(pasta + "/PortaGames/barcovermelho_capa.png"));
		Assert.True(File.Exists(pasta + "/PortaGames/vid004_video.png"));
		Assert.NotNull(Textura("InventoryItem_3_barcovermelho/plcHolderCapaJogo"));
	}

	[Fact]
	public void CatalogoDeMenosDeTresHorasNaoEBaixado()
	{
		var jogos = JSON.Parse(Recurso("jogos.txt"));
		// The stamp is set two hours back, with horaAtualizacao written as hour:minute without
		// padding.
		var carimbo = DateTime.Now.AddHours(-2);
		jogos["dataAtualizacao"].Value = carimbo.Day + "/" + carimbo.Month + "/" + carimbo.Year;
		jogos["horaAtualizacao"].Value = carimbo.Hour + ":" + carimbo.Minute;
		Grava("jogos.txt", jogos.ToString());
		LigaServidor();
		Inicia();
		Assert.NotNull(GameObject.Find("InventoryItem_2_torrealta"));
		Assert.Null(GameObject.Find("InventoryItem_3_barcovermelho"));
		// The stored catalogue stays byte for byte as written, and the fourth game never appears.
		Assert.Equal(jogos.ToString(), Dados("jogos.txt"));
	}

	[Fact]
	public void ItemAbreOsDetalhesComODescontoDoUsuarioOuOPadrao()
	{
		Inicia();
		Toca("InventoryItem_0_corridaazul");
		Assert.Equal("AZUL10", Texto("codigoDesconto"));
		Assert.Equal("Corra pela pista azul e desvie dos cones.", Texto("TextoJogo"));
		// Three labels are joined with spaces so a single assert checks accesses, duration and
		// date.
		Assert.Equal("1520 1:35 12/03/2026", Texto("txtAcessos") + " " + Texto("txtDuracao") + " " + Texto("txtData"));
		Assert.NotNull(Textura("ImagemJogo"));
		Assert.NotNull(Textura("thumbnailVideo"));
		Assert.Equal("toGame", Telas.clipeTocando);
		Toca("InventoryItem_1_puloverde");
		Assert.Equal("TENTEDENOVO", Texto("codigoDesconto"));
		// The second game shows a different code and discount type from the first.
		Assert.Equal("0-15%", Texto("tipoDesconto"));
		Assert.Equal("874", Texto("txtAcessos"));
	}

	[Fact]
	public void VoltarIgnoraToquesDuranteAAnimacao()
	{
		Inicia();
		// Toque alone runs no frame, so the back touch follows the item touch immediately. The
		// first back touch leaves the forward speed at 1.5, and only the second reverses it.
		Exemplo.Toque("InventoryItem_0_corridaazul");
		Toca("botaoVoltar", 0.6);
		Assert.Equal(1.5f, Telas["toGame"].speed);
		Toca("botaoVoltar", 0.6);
		Assert.Equal(-1.5f, Telas["toGame"].speed);
		// The reversed clip starts from its end, with time equal to length.
		Assert.Equal(Telas["toGame"].length, Telas["toGame"].time);
	}

	[Fact]
	public void ComecarJogoChamaOAppDoJogo()
	{
		Inicia();
		Toca("InventoryItem_1_puloverde");
		Toca("botaoComecarJogo", 0);
		Assert.Contains("ChamaApp: com.exemplo.puloverde", saida.ToString());
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.exemplo.puloverde", saida.ToString());
	}

	[Fact]
	public void VideoAbreOVideoDoJogo()
	{
		Inicia();
		Toca("InventoryItem_2_torrealta");
		Toca("botaoVideo", 0);
		Assert.Contains("OpenURL: http://www.youtube.com/watch?v=vid003", saida.ToString());
	}

	[Fact]
	public void CamisaAbreALoja()
	{
		Inicia();
		Toca("botaoCamisa", 0);
		Assert.Contains("OpenURL: http://loja.example/", saida.ToString());
	}

	[Fact]
	public void RankingMostraOsAmigosEGuardaACopia()
	{
		LigaServidor();
		Inicia();
		Toca("InventoryItem_0_corridaazul");
		Toca("botaoRanking");
		Assert.Equal("Corrida Azul", Texto("tituloRanking"));
		Assert.NotNull(Textura("iconeJogoRanking"));
		Assert.NotNull(Textura("capaRanking"));
		// Rows come in descending points with their positions, and "Jogador 0" is the entry the
		// server adds for the posted player.
		Assert.Equal(new[] { "1 Ana 320", "2 Bruno 150", "3 Jogador 0" }, Ranking());
		Assert.Contains("Bruno", Dados("amigos_corridaazul.txt"));
		Assert.Equal(FB.UserId, JSON.Parse(Dados("usuario.txt"))["idFacebook"].Value);
		Assert.Equal("toRanking", Telas.clipeTocando);
	}

	[Fact]
	public void RankingComErros()
	{
		LigaServidor();
		Inicia();
		Toca("InventoryItem_1_puloverde");
		Toca("botaoRanking");
		Assert.Equal("Ocorreu um erro com o Facebook. Tente novamente mais tarde.", Texto("loadingRanking"));
		// After the Facebook error, no friends file is stored for that game.
		Assert.False(File.Exists(pasta + "/PortaGames/amigos_puloverde.txt"));
		Toca("InventoryItem_2_torrealta");
		Toca("botaoRanking");
		Assert.Equal("Verifique sua conexão.", Texto("loadingRanking"));
		// A stored friends file for the game is shown when the request itself fails.
		Grava("amigos_torrealta.txt", "[{\"nome\":\"Caio\",\"pontos\":\"40\",\"posicao\":\"1\",\"idFace\":\"9\"}]");
		Toca("botaoRanking");
		Assert.Equal(new[] { "1 Caio 40" }, Ranking());
		Toca("InventoryItem_3_barcovermelho");
		Toca("botaoRanking");
		Assert.Equal("Verifique sua conexão.", Texto("loadingRanking"));
		// Once the server is closed, the message changes from the connection text to "Sem
		// internet".
		servidor.Close();
		Toca("botaoRanking");
		Assert.Equal("Sem internet", Texto("loadingRanking"));
	}

	[Fact]
	public void VoltarDoRankingTiraAsLinhas()
	{
		LigaServidor();
		Inicia();
		Toca("InventoryItem_0_corridaazul");
		Toca("botaoRanking");
		Toca("botaoVoltarRanking", 0.6);
		// Going back removes every row and puts "Carregando" back on the loading label.
		Assert.Empty(Ranking());
		Assert.Equal("Carregando", Texto("loadingRanking"));
		Assert.Equal(-1.5f, Telas["toRanking"].speed);
	}

	[Fact]
	public void InstrucaoPendenteAbreORankingDoJogo()
	{
		// A pending instruction in the data folder opens the ranking of game 1 at start, and the
		// file is then rewritten with all three fields set to 0.
		Grava("instrucao.txt", "{\"idJogo\":\"1\",\"idAcao\":\"2\",\"minuto\":\"5\"}");
		LigaServidor();
		Inicia();
		Assert.Equal("Corrida Azul", Texto("tituloRanking"));
		Assert.Equal(3, Ranking().Length);
		var instrucao = JSON.Parse(Dados("instrucao.txt"));
		Assert.Equal("0 0 0", instrucao["idJogo"].Value + " " + instrucao["idAcao"].Value + " " + instrucao["minuto"].Value);
	}

	[Fact]
	public void BloqueadoETrofeuNaoFazemNada()
	{
		Inicia();
		// Tela is compared as a whole, so any visible change from the locked item or the trophy
		// fails the test.
		string antes = Exemplo.Tela();
		Toca("InventoryItem_locked_0", 0.6);
		Toca("botaoTrofeu", 0.6);
		Assert.Equal(antes, Exemplo.Tela());
		Assert.Null(Telas.clipeTocando);
	}

	[Fact]
	public void IdiomaListaOsIdiomasEEscolheUm()
	{
		Exemplo.MontaCena();
		// A tenth of a second runs enough frames for the Start methods, which fill the popup with
		// both language names.
		Exemplo.Roda(0.1);
		Assert.Equal(new[] { "Portugues", "English" }, GameObject.Find("Idioma").GetComponent<UIPopupList>().items);
		Toca("Idioma=English", 0);
		Assert.Equal("English", Localization.instance.currentLanguage);
	}

	[Fact]
	public void PerfilMostraOPerfil()
	{
		Exemplo.MontaCena();
		Exemplo.Roda(0.1);
		// With no frames run, OnClick alone activates PerfilJogo, so Find then sees it.
		Toca("botaoPerfil", 0);
		Assert.NotNull(GameObject.Find("PerfilJogo"));
	}
}
