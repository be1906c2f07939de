// Stand-in for the Unity engine's WWW and WWWForm: a real, blocking HTTP request (plain, for building and running without Unity).
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	/// The request runs to its end in the constructor, so game time stays deterministic; `yield return www` resumes next frame.
	public class WWW : YieldInstruction
	{
		/// Replaces scheme, host and port of every URL when set (else env STAGES_SERVER does).
		public static string serverOverride;

		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			try
			{
				var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
				if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
				using (HttpResponseMessage response = client.Send(request))
				{
					bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				while (e.InnerException != null) e = e.InnerException;
				error = e.Message;
			}
		}

		static string Redirect(string url)
		{
			string server = !string.IsNullOrEmpty(serverOverride) ? serverOverride : Environment.GetEnvironmentVariable("STAGES_SERVER");
			if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return url;
			return server.TrimEnd('/') + uri.PathAndQuery;
		}
	}
}
