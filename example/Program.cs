// The start: builds the scene that the scripts look up, plays Unity's part (frames and touches)
// and prints what the screen shows. Each line typed is a touch: an object's name sends it OnClick,
// and Idioma=<entry> picks an entry of the language popup.
using System;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Exemplo
{
	/// <summary>
	/// The object joins the scene list when it is constructed. One made inactive is skipped by
	/// GameObject.Find, FindObjectsOfType and every frame, and so are its children, until it is
	/// activated.
	/// </summary>
	static GameObject Cria(string nome, GameObject pai = null, bool ativo = true)
	{
		var go = new GameObject(nome);
		if (pai != null) go.transform.parent = pai.transform;
		go.SetActive(ativo);
		return go;
	}

	/// <summary>
	/// Returns the grid, a child of a new panel object. The panel holds UIDraggablePanel and the
	/// grid holds UIGrid, so the two form one branch, such as Menu/Grid.
	/// </summary>
	static GameObject Lista(string painel, string grade)
	{
		var go = Cria(grade, Cria(painel));
		go.transform.parent.gameObject.AddComponent<UIDraggablePanel>();
		go.AddComponent<UIGrid>();
		return go;
	}

	public static void MontaCena()
	{
		// Clearing objects, started behaviours and coroutines lets the scene be built again in one
		// process, as the tests do, with each Start called afresh.
		Cena.Limpa();
		Cria("Telas").AddComponent<Animation>();
		Cria("Window Root", null, false);
		Cria("TelaRanking", null, false);
		var perfil = Cria("PerfilJogo", null, false);

		var main = Cria("Main");
		var m = main.AddComponent<Main>();
		main.AddComponent<ECPNManager>();

		m.listGridRoot = Lista("Menu", "Grid");
		// The item template stays inactive, so it is neither found nor printed. Copia, which
		// Instantiate uses, keeps the inactive flag and the tag on each copy.
		m.listItemPrefab = Cria("ItemJogo", null, false);
		m.listItemPrefab.tag = "botaoJogo";
		m.listItemPrefab.AddComponent<ControladorCliques>();
		m.listItemPrefab.AddComponent<BoxCollider>();
		var icone = Cria("plcHolderIcone", m.listItemPrefab);
		Cria("icone", icone).AddComponent<UITexture>();
		Cria("Label", icone).AddComponent<UILabel>();
		Cria("plcHolderCapaJogo", m.listItemPrefab).AddComponent<UITexture>();
		Cria("locked", m.listItemPrefab).AddComponent<UISprite>();

		Cria("codigoDesconto").AddComponent<UILabel>().gameObject.AddComponent<UIInput>();
		foreach (var nome in new[] { "tipoDesconto", "TextoJogo", "txtAcessos", "txtDuracao", "txtData", "tituloRanking" })
			Cria(nome).AddComponent<UILabel>();
		foreach (var nome in new[] { "ImagemJogo", "thumbnailVideo", "iconeJogoRanking", "capaRanking" })
			Cria(nome).AddComponent<UITexture>();
		Cria("Scroll Bar").AddComponent<UIScrollBar>();

		m.listGridRootRanking = Lista("Ranking", "GridRanking");
		// The loading label lives inside the ranking grid, alongside the rows.
		Cria("loadingRanking", m.listGridRootRanking).AddComponent<UILabel>().text = "Carregando";
		m.listItemPrefabRanking = Cria("LinhaRanking", null, false);
		foreach (var nome in new[] { "pontos", "pos", "nome" }) Cria(nome, m.listItemPrefabRanking).AddComponent<UILabel>();
		Cria("foto", m.listItemPrefabRanking).AddComponent<UITexture>();

		foreach (var botao in new[] { "botaoComecarJogo", "botaoVoltar", "botaoVideo", "botaoCamisa", "botaoRanking", "botaoTrofeu", "botaoVoltarRanking" })
		{
			var go = Cria(botao);
			go.tag = botao;
			go.AddComponent<ControladorCliques>();
		}

		var localizacao = Cria("Localization").AddComponent<Localization>();
		// An asset missing from Resources loads as null, and Localization accepts a
		// currentLanguage only when a non-null asset has that name.
		localizacao.languages = new[] { "Portugues", "English" }.Select(n => (TextAsset)Resources.Load(n, typeof(TextAsset))).ToArray();
		localizacao.currentLanguage = "Portugues";
		var idioma = Cria("Idioma");
		idioma.AddComponent<UIPopupList>();
		idioma.AddComponent<LanguageSelection>();

		Cria("botaoPerfil").AddComponent<UIButtonActivate>().target = perfil;
	}

	public static void Toque(string linha)
	{
		// Setting value runs the popup's onChange callbacks at once; for example, Idioma=English
		// passes English.
		if (linha.StartsWith("Idioma="))
		{
			GameObject.Find("Idioma").GetComponent<UIPopupList>().value = linha.Substring("Idioma=".Length);
			return;
		}
		// Only an active object with exactly that name is found, so typing the hidden template
		// ItemJogo prints the message.
		var alvo = GameObject.Find(linha);
		if (alvo == null) Console.WriteLine("Nada na tela se chama " + linha);
		else alvo.SendMessage("OnClick");
	}

	public static void Roda(double segundos)
	{
		// Frames run on wall-clock time with about 20 ms between them. A coroutine waiting on a
		// download or on WaitForSeconds moves on only inside such a frame.
		var fim = DateTime.Now.AddSeconds(segundos);
		while (DateTime.Now < fim)
		{
			Cena.Quadro();
			Thread.Sleep(20);
		}
	}

	/// <summary>
	/// Builds the path from the root down. For example, a label under plcHolderIcone of an item in
	/// Grid gives Menu/Grid/&lt;item name&gt;/plcHolderIcone/Label.
	/// </summary>
	static string Caminho(Transform t) { return t.parent == null ? t.name : Caminho(t.parent) + "/" + t.name; }

	public static string Tela()
	{
		var tela = new StringBuilder("----\n");
		// Only labels and textures of active objects are listed, and only textures that have a
		// mainTexture.
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel))) tela.AppendLine(Caminho(label.transform) + ": " + label.text);
		var texturas = UnityEngine.Object.FindObjectsOfType(typeof(UITexture)).Cast<UITexture>().Where(t => t.mainTexture != null);
		tela.AppendLine("texturas: " + string.Join(", ", texturas.Select(t => Caminho(t.transform))));
		var animacao = GameObject.Find("Telas").animation;
		if (animacao.clipeTocando != null) tela.AppendLine("Telas: " + animacao.clipeTocando + " " + animacao[animacao.clipeTocando].speed);
		tela.AppendLine("PerfilJogo: " + (GameObject.Find("PerfilJogo") != null ? "visível" : "oculto"));
		tela.AppendLine("idioma: " + Localization.instance.currentLanguage);
		return tela.ToString();
	}

	static void Main()
	{
		MontaCena();
		Roda(3);
		Console.Write(Tela());
		string linha;
		// Blank lines are skipped, and the end of input (ReadLine gives null) stops the program.
		// Each touch is followed by three seconds of frames before the screen is printed.
		while ((linha = Console.ReadLine()) != null)
		{
			if (linha.Trim().Length == 0) continue;
			Toque(linha.Trim());
			Roda(3);
			Console.Write(Tela());
		}
	}
}
