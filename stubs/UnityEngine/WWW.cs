// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP POST (form-urlencoded) run in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public WWWForm() { }

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}
	}

	// The WWW_HOST_MAP setting ("host=newhost:port", several split by ',' or ';') sends a named host to another.
	public sealed class WWW
	{
		/// <summary>
		/// A request gives up after 30 seconds and reports the failure in error, while Unity's WWW
		/// has no such timeout.
		/// </summary>
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		volatile bool m_isDone;
		string m_text = "";
		string m_error;

		public WWW(string url, WWWForm form)
		{
			string target = MapHost(url);
			List<KeyValuePair<string, string>> fields = form != null ? new List<KeyValuePair<string, string>>(form.fields) : new List<KeyValuePair<string, string>>();
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage response = await s_client.PostAsync(target, new FormUrlEncodedContent(fields)))
					{
						string body = await response.Content.ReadAsStringAsync();
						if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
						m_text = body ?? "";
					}
				}
				catch (Exception e)
				{
					m_error = e.GetBaseException().Message;
					m_text = "";
				}
				m_isDone = true;
			});
		}

		public bool isDone { get { return m_isDone; } }

		public string text { get { return m_isDone ? m_text : ""; } }

		public string error { get { return m_isDone ? m_error : null; } }

		internal static string MapHost(string url)
		{
			string map = Environment.GetEnvironmentVariable("WWW_HOST_MAP");
			Uri uri;
			if (string.IsNullOrEmpty(map) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) return url;
			foreach (string entry in map.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = entry.IndexOf('=');
				if (eq <= 0) continue;
				string from = entry.Substring(0, eq).Trim();
				string to = entry.Substring(eq + 1).Trim();
				if (string.Equals(uri.Host, from, StringComparison.OrdinalIgnoreCase) || string.Equals(uri.Authority, from, StringComparison.OrdinalIgnoreCase))
					return uri.Scheme + "://" + to + uri.PathAndQuery;
			}
			return url;
		}
	}
}
