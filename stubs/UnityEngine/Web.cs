// Stand-in for Unity's WWW (a plain HTTP GET, done at once) and JsonUtility's field filling. Setting:
// the environment variable GAME_SERVER (e.g. http://127.0.0.1:5055) replaces the scheme and host of
// every URL, so the hosts that the game names reach the local server stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string url;
		public string text = string.Empty;
		public string error;

		public WWW(string url)
		{
			this.url = url;
			try
			{
				var u = new Uri(url);
				var server = Environment.GetEnvironmentVariable("GAME_SERVER");
				if (!string.IsNullOrEmpty(server)) u = new Uri(server.TrimEnd('/') + u.PathAndQuery);
				var resp = client.GetAsync(u).GetAwaiter().GetResult();
				if (resp.IsSuccessStatusCode) text = resp.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				else error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception ex) { error = ex.Message; }
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
		public void Dispose() { }
	}

	static class MiniJson
	{
		public static JsonElement Parse(string json) { return JsonDocument.Parse(json).RootElement.Clone(); }

		public static object Fill(Type t, JsonElement e)
		{
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString();
			if (t == typeof(int)) return e.ValueKind == JsonValueKind.Number ? e.GetInt32() : 0;
			if (t == typeof(float)) return e.ValueKind == JsonValueKind.Number ? e.GetSingle() : 0f;
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True;
			if (t.IsArray)
			{
				if (e.ValueKind != JsonValueKind.Array) return Array.CreateInstance(t.GetElementType(), 0);
				var list = new List<object>();
				foreach (var x in e.EnumerateArray()) list.Add(Fill(t.GetElementType(), x));
				var a = Array.CreateInstance(t.GetElementType(), list.Count);
				for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
				return a;
			}
			// Any other type, such as long, double or List<T>, comes out as a default value or an
			// empty new instance, and only public fields are filled; Unity's JsonUtility fills
			// those types and [SerializeField] private fields too.
			var o = Activator.CreateInstance(t);
			if (e.ValueKind != JsonValueKind.Object) return o;
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				JsonElement v;
				if (e.TryGetProperty(f.Name, out v)) f.SetValue(o, Fill(f.FieldType, v));
			}
			return o;
		}
	}
}
