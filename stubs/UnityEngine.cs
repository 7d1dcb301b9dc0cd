// Stand-in for the Unity engine: only what the scripts and the example call. Cena plays Unity's
// part: Quadro runs one frame (Start of each new active behaviour, Update of each active one, then
// the coroutines whose wait is over). WWW does real HTTP, Texture2D real PNG, and Resources reads
// the Resources folder copied beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Cena
	{
		internal static readonly List<GameObject> objetos = new List<GameObject>();
		static readonly HashSet<MonoBehaviour> iniciados = new HashSet<MonoBehaviour>();
		static readonly List<IEnumerator> rotinas = new List<IEnumerator>();

		public static void Limpa() { objetos.Clear(); iniciados.Clear(); rotinas.Clear(); }

		public static void Quadro()
		{
			var ativos = objetos.Where(g => g.activeInHierarchy).SelectMany(g => g.componentes).OfType<MonoBehaviour>().ToList();
			// Start runs at the first frame in which an active behaviour is seen. This stub never
			// calls Awake or OnEnable, unlike Unity, which calls Awake on AddComponent and
			// OnEnable on activation.
			foreach (var m in ativos) if (iniciados.Add(m)) Chama(m, "Start");
			foreach (var m in ativos) Chama(m, "Update");
			foreach (var r in rotinas.ToArray())
				if (Pronta(r.Current) && !Avanca(r)) rotinas.Remove(r);
		}

		internal static void Inicia(IEnumerator r) { if (Avanca(r)) rotinas.Add(r); }

		static bool Pronta(object espera)
		{
			if (espera is WaitForSeconds w) return DateTime.Now >= w.fim;
			return !(espera is WWW www) || www.isDone;
		}

		static bool Avanca(IEnumerator r)
		{
			try { return r.MoveNext(); }
			catch (Exception e) { Console.Error.WriteLine(e); return false; }
		}

		internal static void Chama(object alvo, string metodo)
		{
			try { alvo.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(alvo, null); }
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
		}
	}

	public class Object
	{
		string nome;
		public virtual string name { get { return nome; } set { nome = value; } }

		/// <summary>
		/// Removal is immediate and works only for GameObjects, because a Component fails the cast.
		/// Unity also destroys components and defers destruction to the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) { ((GameObject)obj).Remove(); }

		public static Object Instantiate(Object original) { return ((GameObject)original).Copia(null); }

		public static Object FindObjectOfType(Type tipo) { return FindObjectsOfType(tipo).FirstOrDefault(); }

		public static Object[] FindObjectsOfType(Type tipo)
		{
			return Cena.objetos.Where(g => g.activeInHierarchy).SelectMany(g => g.componentes).Where(tipo.IsInstanceOfType).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> componentes = new List<Component>();
		bool ativo = true;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Cena.objetos.Add(this);
		}

		public Transform transform { get { return (Transform)componentes[0]; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public bool activeSelf { get { return ativo; } }
		internal bool activeInHierarchy { get { return ativo && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) { ativo = value; }

		public T AddComponent<T>() where T : Component, new() { return (T)Adiciona(new T()); }

		Component Adiciona(Component c)
		{
			c.gameObject = this;
			componentes.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return componentes.OfType<T>().FirstOrDefault(); }

		public T GetComponentInChildren<T>() where T : class
		{
			if (!activeInHierarchy) return null;
			return GetComponent<T>() ?? transform.filhos.Select(f => f.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}

		/// <summary>
		/// Matches only an exact name, unlike Unity, which also accepts a path with '/'.
		/// </summary>
		public static GameObject Find(string name) { return Cena.objetos.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

		public void SendMessage(string methodName)
		{
			// A component without the method is skipped silently, unlike Unity's SendMessage,
			// which by default logs an error when no receiver has it.
			foreach (var c in componentes.ToArray()) Cena.Chama(c, methodName);
		}

		internal GameObject Copia(Transform pai)
		{
			var copia = new GameObject(name) { tag = tag, ativo = ativo };
			copia.transform.parent = pai;
			foreach (var c in componentes.Skip(1)) copia.Adiciona(c.Copia());
			foreach (var f in transform.filhos) f.gameObject.Copia(copia.transform);
			return copia;
		}

		internal void Remove()
		{
			transform.parent = null;
			Cena.objetos.Remove(this);
			foreach (Transform f in transform) f.gameObject.Remove();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Animation animation { get { return gameObject.animation; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }

		internal Component Copia() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine) { Cena.Inicia(routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> filhos = new List<Transform>();
		Transform pai;
		public Vector3 localPosition;

		public Transform parent
		{
			get { return pai; }
			set
			{
				if (pai != null) pai.filhos.Remove(this);
				pai = value;
				if (pai != null) pai.filhos.Add(this);
			}
		}

		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (var parte in name.Split('/')) t = t?.filhos.FirstOrDefault(f => f.name == parte);
			return t;
		}

		public IEnumerator GetEnumerator() { return filhos.ToArray().GetEnumerator(); }
	}

	public class AnimationState
	{
		public float time, speed = 1f, length = 1f;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> clipes = new Dictionary<string, AnimationState>();
		public string clipeTocando;

		public AnimationState this[string name]
		{
			get
			{
				// An unknown clip name creates a state here, unlike Unity, which gives null.
				if (!clipes.ContainsKey(name)) clipes[name] = new AnimationState();
				return clipes[name];
			}
		}

		/// <summary>
		/// Only records the name and returns true, and nothing advances time or applies speed.
		/// Unity animates the clip and returns false for a missing one.
		/// </summary>
		public bool Play(string animation) { clipeTocando = animation; return true; }
	}

	public class BoxCollider : Component { public Vector3 size; }

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public class WaitForSeconds
	{
		internal readonly DateTime fim;
		public WaitForSeconds(float seconds) { fim = DateTime.Now.AddSeconds(seconds); }
	}

	public class WaitForEndOfFrame { }

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> campos = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { campos.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient cliente = new HttpClient { Timeout = TimeSpan.FromSeconds(10), DefaultRequestHeaders = { ConnectionClose = true } };
		readonly Task pedido;
		string erro;
		byte[] dados = new byte[0];

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form) { pedido = Pede(url, form); }

		async Task Pede(string url, WWWForm form)
		{
			try
			{
				var resposta = form == null ? await cliente.GetAsync(url) : await cliente.PostAsync(url, new FormUrlEncodedContent(form.campos));
				if (resposta.IsSuccessStatusCode) dados = await resposta.Content.ReadAsByteArrayAsync();
				else erro = (int)resposta.StatusCode + " " + resposta.ReasonPhrase;
			}
			catch (Exception e) { erro = e.Message; }
		}

		public bool isDone { get { return pedido.IsCompleted; } }
		public string error { get { return erro; } }
		public byte[] bytes { get { return dados; } }
		public string text { get { return Encoding.UTF8.GetString(dados); } }

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(0, 0);
				return t.LoadImage(dados) ? t : null;
			}
		}
	}

	public enum TextureFormat { ARGB32 }

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		byte[] rgba;

		public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipmap = false)
		{
			this.width = width;
			this.height = height;
			rgba = new byte[width * height * 4];
		}

		public bool LoadImage(byte[] data)
		{
			try
			{
				var imagem = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				width = imagem.Width;
				height = imagem.Height;
				rgba = imagem.Data;
				return true;
			}
			catch (Exception) { return false; }
		}

		public byte[] EncodeToPNG()
		{
			var saida = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, saida);
			return saida.ToArray();
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			string arquivo = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(arquivo + ".txt")) return new TextAsset { name = path, text = File.ReadAllText(arquivo + ".txt") };
			var t = new Texture2D(0, 0) { name = path };
			return File.Exists(arquivo + ".png") && t.LoadImage(File.ReadAllBytes(arquivo + ".png")) ? t : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			var o = Load(path);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
	}

	public static class Application
	{
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "com.obtelix.portagames");
		/// <summary>
		/// Prints the URL instead of opening it, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public enum ScreenOrientation { Portrait }

	public static class Screen
	{
		public static ScreenOrientation orientation;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}
}
