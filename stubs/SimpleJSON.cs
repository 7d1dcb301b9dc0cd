// Stand-in for SimpleJSON (no registry serves it): a small working replacement of what the
// scripts call. Parsing hands on to System.Text.Json; values are written back as JSON strings.
// A missing key gives an empty node; setting its Value adds it to its parent.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			using (var documento = JsonDocument.Parse(aJSON)) return JSONNode.De(documento.RootElement);
		}
	}

	public class JSONNode
	{
		Dictionary<string, JSONNode> objeto;
		List<JSONNode> lista;
		string valor;
		JSONNode pai;
		string chave;

		internal static JSONNode De(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return new JSONNode { objeto = e.EnumerateObject().ToDictionary(p => p.Name, p => De(p.Value)) };
				case JsonValueKind.Array: return new JSONNode { lista = e.EnumerateArray().Select(De).ToList() };
				case JsonValueKind.String: return new JSONNode { valor = e.GetString() };
				default: return new JSONNode { valor = e.GetRawText() };
			}
		}

		public JSONNode this[string aKey]
		{
			get { return objeto != null && objeto.ContainsKey(aKey) ? objeto[aKey] : new JSONNode { pai = this, chave = aKey }; }
		}

		public JSONNode this[int aIndex]
		{
			get { return lista != null && aIndex >= 0 && aIndex < lista.Count ? lista[aIndex] : new JSONNode(); }
		}

		public string Value
		{
			get { return valor ?? ""; }
			set { valor = value; Prende(); }
		}

		void Prende()
		{
			if (pai == null) return;
			if (pai.objeto == null)
			{
				pai.objeto = new Dictionary<string, JSONNode>();
				pai.Prende();
			}
			pai.objeto[chave] = this;
			pai = null;
		}

		public int AsInt
		{
			get { int.TryParse(Value, out int n); return n; }
			set { Value = value.ToString(); }
		}

		public int Count { get { return objeto?.Count ?? lista?.Count ?? 0; } }

		public override string ToString()
		{
			if (objeto != null) return "{" + string.Join(",", objeto.Select(p => JsonSerializer.Serialize(p.Key) + ":" + p.Value.ToString())) + "}";
			if (lista != null) return "[" + string.Join(",", lista.Select(n => n.ToString())) + "]";
			return valor == null ? "{}" : JsonSerializer.Serialize(valor);
		}

		public static implicit operator string(JSONNode d) { return d?.valor; }
		public static implicit operator JSONNode(string s) { return new JSONNode { valor = s }; }
	}
}
