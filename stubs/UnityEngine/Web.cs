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
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		internal FormUrlEncodedContent content() => new FormUrlEncodedContent(fields);
	}

	// the request runs to its end inside the constructor, so isDone is true at the first poll (plain and deterministic)
	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string error { get; private set; }
		public string text { get; private set; } = "";
		public bool isDone => true;

		public WWW(string url, WWWForm form)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(server)) { error = "GAME_SERVER_URL is not set: no request is made"; return; }
			try
			{
				// keep the path and query of the game's URL; scheme, host and port come from the setting
				var u = new Uri(url);
				var target = new Uri(new Uri(server), u.PathAndQuery);
				HttpResponseMessage r = http.PostAsync(target, form.content()).Result;
				text = Encoding.UTF8.GetString(r.Content.ReadAsByteArrayAsync().Result);
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { error = (e.InnerException ?? e).Message; }
		}
	}
}
