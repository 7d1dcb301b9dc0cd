using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ControladorCliques : MonoBehaviour {

	// Tela Game
	public static GameObject telaPai;
	public static GameObject telaGame;
	public static GameObject telaPerfil;
	public static GameObject telaRanking;
	public Main gMainTemp;
	public static bool animacaoTela=false;


	void Start () {
		telaPai=GameObject.Find("Telas");
		telaGame=GameObject.Find("Window Root");
		telaPerfil=GameObject.Find("PerfilJogo");
		telaRanking=GameObject.Find("TelaRanking");
		gMainTemp=(Main) FindObjectOfType(typeof(Main));
	}
	
	void Update () {
	}

	void OnClick(){

		Debug.Log("tag="+tag+" - "+name);

		if(name.Contains("locked")){
			#if !UNITY_EDITOR && UNITY_ANDROID
			AndroidNativeFunctions.Vibrate(75);
			#endif
			return;
			}

		string[] splitJogo = name.Split( '_' );


		switch (tag){
			
		case "botaoComecarJogo":
			
			Debug.Log("IPMAN ="+ gMainTemp.jogosJSON["jogos"][Main.jogoAtual]["bundleidentifier"].Value);
		Debug.Log("IPMAN ="+ gMainTemp.jogosJSON["jogos"][Main.jogoAtual]["urlAndroid"].Value);
		
		
		#if UNITY_IOS

		CallIOSFunctions.instance().getChamaAppStore(gMainTemp.jogosJSON["jogos"][Main.jogoAtual]["urlApple"].Value,gMainTemp.jogosJSON["jogos"][Main.jogoAtual]["bundleidentifier"].Value);

		#else
		
		ECPNManager.ChamaApp(gMainTemp.jogosJSON["jogos"][Main.jogoAtual]["bundleidentifier"].Value,gMainTemp.jogosJSON["jogos"][Main.jogoAtual]["urlAndroid"].Value);

		#endif



		
		break;
		
		case "botaoJogo":
			
			Main.jogoAtual=Int32.Parse(splitJogo[1]);
			Main.nomejogoAtual=splitJogo[2];
			AbrirDetalhes();
			break;
			
		case "botaoVoltar":
			
			VoltarMenuInicial();
			break;
			
		case "botaoVideo":

		#if !UNITY_EDITOR && UNITY_ANDROID
			AndroidNativeFunctions.Vibrate(75);
		#endif	
			Debug.Log("botaoVideo="+Main.jogoAtual+" - "+gMainTemp.jogosJSON["jogos"][Main.jogoAtual]["urlYouTube"].Value);
			Application.OpenURL("http://www.youtube.com/watch?v="+gMainTemp.videosJSON["videos"][Main.jogoAtual]["urlYouTube"].Value);
			break;
		
		case "botaoCamisa":
		
			#if !UNITY_EDITOR && UNITY_ANDROID
			AndroidNativeFunctions.Vibrate(75);
			#endif		
			Application.OpenURL("http://loja.example/");
			break;

		case "botaoRanking":
			#if !UNITY_EDITOR && UNITY_ANDROID
			AndroidNativeFunctions.Vibrate(75);
			#endif				
			Debug.Log("botaoRanking");			
			AbrirRanking();			
			break;

		case "botaoTrofeu":
			#if !UNITY_EDITOR && UNITY_ANDROID
			AndroidNativeFunctions.Vibrate(75);
			#endif				
			Debug.Log("botaoTrofeu");			
			
			break;
			
		case "botaoVoltarRanking":
			#if !UNITY_EDITOR && UNITY_ANDROID
			AndroidNativeFunctions.Vibrate(75);
			#endif				
			Debug.Log("botaoVoltarRanking");
			VoltarMenuInicialDoRanking();
			break;
			
		
		}

	}
	
	
	
		
	public void ExibeRanking(string m){
		GameObject.Find("loadingRanking").GetComponent<UILabel>().text=m;
	
	}

	
	public void montaRanking(){
			
		GameObject.Find("loadingRanking").GetComponent<UILabel>().text=string.Empty;


		try{
			
		Debug.Log("AMIGOS CONTADOR="+Main.amigosJSON.ToString());
		
		if(Main.amigosJSON.Count>0){
			
			for(int i=0;i<Main.amigosJSON.Count;i++){
				Debug.Log(i);
				
				GameObject newChild = NGUITools.AddChild(gMainTemp.listGridRootRanking, gMainTemp.listItemPrefabRanking);
				
				newChild.name = "InventoryItemaaaaaa_"+i.ToString();

				
				newChild.SetActive(true);				
				
				newChild.transform.FindChild("pontos").GetComponent<UILabel>().text=Main.amigosJSON[i]["pontos"];
				newChild.transform.FindChild("pos").GetComponent<UILabel>().text=Main.amigosJSON[i]["posicao"];
				newChild.transform.FindChild("nome").GetComponent<UILabel>().text=Main.amigosJSON[i]["nome"];
				
				StartCoroutine(pegaFotoFacebook(Main.amigosJSON[i]["idFace"],newChild));

			}		
		}
			
		gMainTemp.listGridRootRanking.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
		gMainTemp.listGridRootRanking.GetComponent<UIGrid>().Reposition();
		}catch{
			ExibeRanking("Tente mais tarde.");
		}
		
	}
	
		/// <summary>
	/// ANIMACAO DO RANKING
	/// </summary>
	
	public void AbrirRanking(){

	if(animacaoTela)
	  return;

		GameObject.Find("iconeJogoRanking").GetComponent<UITexture>().mainTexture=Main.imagensJOGOS[Main.jogoAtual,2];
		GameObject.Find("capaRanking").GetComponent<UITexture>().mainTexture=Main.imagensJOGOS[Main.jogoAtual,0];
		GameObject.Find("tituloRanking").GetComponent<UILabel>().text=gMainTemp.jogosJSON["jogos"][Main.jogoAtual]["nome"].Value;
		gMainTemp.sincronizaFacebook();
		
		GameObject.Find("Scroll Bar").GetComponent<UIScrollBar>().alpha=1f;
		
		animacaoTela=true;
		telaPai.animation["toRanking"].time=0;
		telaPai.animation["toRanking"].speed=1.5f;
		telaPai.animation.Play("toRanking");
		StartCoroutine(Espera());
		
		GameObject.Find("Scroll Bar").GetComponent<UIScrollBar>().alpha=1f;

	}
	
		IEnumerator pegaFotoFacebook(string id,GameObject linha) {
		
		WWW ws = new WWW ("http://graph.facebook.com/"+id+"/picture?type=large");
		
		yield return ws;
		if(linha == null)
			yield break;
		linha.transform.FindChild("foto").GetComponent<UITexture>().mainTexture=ws.texture;
		
	}
	
	
		private void AbrirDetalhes(){
	if(animacaoTela)
	  return;
		
		string descprogressaoweb = "0-15%";
		
		
		
		
		Debug.Log("IPMAN Desconto="+ gMainTemp.usuarioJSON["jogos"][Main.nomejogoAtual.Replace("gorilaobolaazul", "bolaazul")]["codigodesconto"].Value);
		
		if(gMainTemp.usuarioJSON["jogos"][Main.nomejogoAtual.Replace("gorilaobolaazul", "bolaazul")]["codigodesconto"].Value==string.Empty){
		GameObject.Find("codigoDesconto").GetComponent<UILabel>().text="TENTEDENOVO";
			GameObject.Find("tipoDesconto").GetComponent<UILabel>().text = descprogressaoweb;
		}
		else
			GameObject.Find("codigoDesconto").GetComponent<UIInput>().text=gMainTemp.usuarioJSON["jogos"][Main.nomejogoAtual.Replace("gorilaobolaazul", "bolaazul")]["codigodesconto"].Value;

		
		Debug.Log("TextoJogo="+Main.jogoAtual+" - "+Main.nomejogoAtual);
		Debug.Log("TextoJogo="+gMainTemp.jogosJSON.ToString());

		GameObject.Find("TextoJogo").GetComponent<UILabel>().text=gMainTemp.jogosJSON["jogos"][Main.jogoAtual]["sobre"].Value;
		GameObject.Find("ImagemJogo").GetComponent<UITexture>().mainTexture=Main.imagensJOGOS[Main.jogoAtual,0];
		GameObject.Find("txtAcessos").GetComponent<UILabel>().text=gMainTemp.videosJSON["videos"][Main.jogoAtual]["visualizacao"].Value;		
		GameObject.Find("txtDuracao").GetComponent<UILabel>().text=gMainTemp.videosJSON["videos"][Main.jogoAtual]["duracao"].Value;	
		GameObject.Find("txtData").GetComponent<UILabel>().text=gMainTemp.videosJSON["videos"][Main.jogoAtual]["data"].Value;		
		GameObject.Find("thumbnailVideo").GetComponent<UITexture>().mainTexture=Main.imagensJOGOS[Main.jogoAtual,3];		
		
		GameObject.Find("tipoDesconto").GetComponent<UILabel>().text=descprogressaoweb;
		GameObject.Find("Scroll Bar").GetComponent<UIScrollBar>().alpha=1f;
		
		animacaoTela=true;
		telaPai.animation["toGame"].time=0;
		telaPai.animation["toGame"].speed=1.5f;
		telaPai.animation.Play("toGame");
		StartCoroutine(Espera());
		
		
		GameObject.Find("Scroll Bar").GetComponent<UIScrollBar>().alpha=1f;

	}
	
	
	private void VoltarMenuInicialDoRanking(){
		
	if(animacaoTela)
	  return;
		
		foreach (Transform t in gMainTemp.listGridRootRanking.transform) {
			Debug.Log("********************Aaaaaaaaaaaaaaaa ="+t.name);
			if(!t.name.Contains("loading"))
				Destroy(t.gameObject);
			
		}
		
		GameObject.Find("loadingRanking").GetComponent<UILabel>().text="Carregando";
		GameObject.Find("Scroll Bar").GetComponent<UIScrollBar>().alpha=0;
		animacaoTela=true;
		telaPai.animation["toRanking"].time=telaPai.animation["toRanking"].length;
		telaPai.animation["toRanking"].speed=-1.5f;
		telaPai.animation.Play("toRanking");
		StartCoroutine(Espera());
	}
	
	
	private void VoltarMenuInicial(){
		
	if(animacaoTela)
	  return;
		GameObject.Find("Scroll Bar").GetComponent<UIScrollBar>().alpha=0;
		animacaoTela=true;
		telaPai.animation["toGame"].time=telaPai.animation["toGame"].length;
		telaPai.animation["toGame"].speed=-1.5f;
		telaPai.animation.Play("toGame");
		StartCoroutine(Espera());
	}

	IEnumerator Espera(){
		yield return new WaitForSeconds(0.5f);
		animacaoTela=false;
	}
}
