// Stand-in for the Unity engine: WWW and WWWForm, posting for real to the server the setting GAME_SERVER_URL names (nothing else is reached).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		internal FormUrlEncodedContent content() => new FormUrlEncodedContent(fields);
		public byte[] data => content().ReadAsByteArrayAsync().Result;
	}

	// the request runs to its end inside the constructor, so isDone is true at the first poll (plain and deterministic)
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string url { get; }
		public string error { get; private set; }
		public string text { get; private set; } = "";
		public byte[] bytes { get; private set; } = new byte[0];
		public bool isDone => true;
		public float progress => 1;
		public float uploadProgress => 1;
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(server)) { error = "GAME_SERVER_URL is not set: no request is made"; return; }
			try
			{
				// keep the path and query of the game's URL; scheme, host and port come from the setting
				var u = new Uri(url);
				var target = new Uri(new Uri(server), u.PathAndQuery);
				HttpResponseMessage r = form != null ? http.PostAsync(target, form.content()).Result : http.GetAsync(target).Result;
				bytes = r.Content.ReadAsByteArrayAsync().Result;
				text = Encoding.UTF8.GetString(bytes);
				foreach (var h in r.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { error = (e.InnerException ?? e).Message; }
		}
		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
		public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);
		public void Dispose() { }
	}
}
