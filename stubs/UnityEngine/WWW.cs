// Stand-in for the Unity engine: WWW makes a real HTTP request when it is created and is done at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly List<(string field, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int value)
		{
			AddField(fieldName, value.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			files.Add((fieldName, contents, fileName, mimeType));
		}

		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			MultipartFormDataContent m = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> f in fields) m.Add(new StringContent(f.Value), f.Key);
			foreach (var f in files)
			{
				ByteArrayContent b = new ByteArrayContent(f.data);
				b.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime ?? "application/octet-stream");
				m.Add(b, f.field, f.file);
			}
			return m;
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public string url { get; private set; }
		public string text { get; private set; } = "";
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// The request runs to its end inside the constructor, so isDone is true at once here,
		/// while Unity's WWW loads in the background and isDone stays false until it finishes.
		/// </summary>
		public bool isDone { get { return true; } }

		public WWW(string url) : this(url, (HttpContent)null, null) { }

		public WWW(string url, WWWForm form) : this(url, form?.Content(), null) { }

		public WWW(string url, byte[] postData) : this(url, new ByteArrayContent(postData), null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, new ByteArrayContent(postData), headers) { }

		WWW(string url, HttpContent content, Dictionary<string, string> headers)
		{
			this.url = url;
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				error = "Cannot resolve destination host";
				return;
			}
			HttpRequestMessage request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = content };
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
						content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(h.Value);
					else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			try
			{
				using (HttpResponseMessage response = client.Send(request))
				{
					bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					text = System.Text.Encoding.UTF8.GetString(bytes);
					responseHeaders["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var h in response.Headers.Concat(response.Content.Headers))
						responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
			{
				error = e.Message;
			}
		}

		public void Dispose() { }
	}
}
