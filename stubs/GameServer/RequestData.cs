// Part of the game-server stand-in: reads a request's query string and body
// (urlencoded form, multipart/form-data with files, or raw JSON).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace GameServer
{
	class RequestData
	{
		public class FilePart
		{
			public string FileName;
			public byte[] Data;
		}

		readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public readonly Dictionary<string, FilePart> Files = new Dictionary<string, FilePart>();
		public string Body = "";

		/// <summary>A query or form field (the query wins), or null.</summary>
		public string Get(string name)
		{
			return fields.TryGetValue(name, out string v) ? v : null;
		}

		public static RequestData Read(HttpListenerRequest req)
		{
			RequestData data = new RequestData();
			byte[] body;
			using (MemoryStream ms = new MemoryStream())
			{
				if (req.HasEntityBody) req.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}
			string type = req.ContentType ?? "";
			if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
			{
				data.ReadMultipart(body, type);
			}
			else
			{
				data.Body = Encoding.UTF8.GetString(body);
				if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
				{
					data.Add(HttpUtility.ParseQueryString(data.Body));
				}
			}
			// the query string wins over the form
			data.Add(HttpUtility.ParseQueryString(req.Url.Query));
			return data;
		}

		void Add(NameValueCollection values)
		{
			foreach (string key in values.AllKeys)
			{
				if (key != null) fields[key] = values[key];
			}
		}

		void ReadMultipart(byte[] body, string contentType)
		{
			Match m = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
			if (!m.Success) return;
			byte[] delimiter = Encoding.ASCII.GetBytes("--" + m.Groups[1].Value);
			int pos = IndexOf(body, delimiter, 0);
			while (pos >= 0)
			{
				int start = pos + delimiter.Length;
				// "--" after the delimiter closes the body
				if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
				start += 2; // CRLF
				int next = IndexOf(body, delimiter, start);
				if (next < 0) break;
				int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
				if (headerEnd < 0 || headerEnd > next) break;
				string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
				int dataStart = headerEnd + 4;
				int dataLength = Math.Max(0, next - 2 - dataStart); // CRLF before the delimiter
				byte[] part = new byte[dataLength];
				Array.Copy(body, dataStart, part, 0, dataLength);

				Match name = Regex.Match(headers, "[;\\s]name=\"?([^\";\\r\\n]+)\"?", RegexOptions.IgnoreCase);
				Match file = Regex.Match(headers, "[;\\s]filename=\"?([^\";\\r\\n]*)\"?", RegexOptions.IgnoreCase);
				if (name.Success)
				{
					if (file.Success)
					{
						Files[name.Groups[1].Value] = new FilePart { FileName = file.Groups[1].Value, Data = part };
					}
					else
					{
						fields[name.Groups[1].Value] = Encoding.UTF8.GetString(part);
					}
				}
				pos = next;
			}
		}

		static int IndexOf(byte[] data, byte[] pattern, int from)
		{
			for (int i = from; i <= data.Length - pattern.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j]) j++;
				if (j == pattern.Length) return i;
			}
			return -1;
		}
	}
}
