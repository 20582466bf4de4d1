// Stand-in for the Unity engine: WWW and WWWForm, real HTTP through HttpClient on a background task; file:// reads the disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly string m_Url;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		volatile float m_Progress;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Texture2D m_Texture;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		// With postData a POST, otherwise a GET; headers go with the request.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			Task.Run(() => Fetch(postData, headers));
		}

		public override bool keepWaiting => !m_Done;
		public bool isDone => m_Done;
		public float progress => m_Done ? 1f : m_Progress;
		public string url => m_Url;
		public string error => m_Done ? m_Error : null;
		public byte[] bytes => m_Done ? m_Bytes : new byte[0];
		public string text => m_Done ? Encoding.UTF8.GetString(m_Bytes) : string.Empty;

		// The downloaded image as a new texture (made once).
		public Texture2D texture
		{
			get
			{
				// The texture is built once after the download ends and is then reused. Unity's
				// WWW makes a new Texture2D on each read of texture.
				if (m_Texture == null || !m_Done)
				{
					m_Texture = new Texture2D(2, 2);
					m_Texture.LoadImage(bytes);
				}
				return m_Texture;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		public void Dispose() { m_Cancel.Cancel(); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

		async Task Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					m_Bytes = File.ReadAllBytes(new Uri(m_Url).LocalPath);
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, m_Url);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token);
				long? length = response.Content.Headers.ContentLength;
				using Stream stream = await response.Content.ReadAsStreamAsync(m_Cancel.Token);
				MemoryStream body = new MemoryStream();
				byte[] buffer = new byte[16384];
				int n;
				while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token)) > 0)
				{
					body.Write(buffer, 0, n);
					if (length > 0) m_Progress = Math.Min(0.99f, (float)body.Length / length.Value);
				}
				m_Bytes = body.ToArray();
				if (!response.IsSuccessStatusCode)
					m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception ex)
			{
				m_Error = ex.Message;
			}
			finally
			{
				m_Done = true;
			}
		}
	}

	// Fields and binary parts sent as multipart/form-data.
	public class WWWForm
	{
		readonly List<(string name, byte[] data, string fileName, string mimeType)> parts = new List<(string, byte[], string, string)>();
		readonly string boundary = "wwwform" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { parts.Add((fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null, null)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			parts.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		/// <summary>
		/// This is always multipart, even when the form holds only fields. Unity's WWWForm sends a
		/// form with no binary data as application/x-www-form-urlencoded.
		/// </summary>
		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "multipart/form-data; boundary=" + boundary } };

		public byte[] data
		{
			get
			{
				MemoryStream body = new MemoryStream();
				foreach (var p in parts)
				{
					string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + p.name + "\"";
					head += p.fileName != null
						? "; filename=\"" + p.fileName + "\"\r\nContent-Type: " + p.mimeType + "\r\n\r\n"
						: "\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n";
					Write(body, head);
					body.Write(p.data, 0, p.data.Length);
					Write(body, "\r\n");
				}
				Write(body, "--" + boundary + "--\r\n");
				return body.ToArray();
			}
		}

		static void Write(MemoryStream s, string text)
		{
			byte[] b = Encoding.UTF8.GetBytes(text);
			s.Write(b, 0, b.Length);
		}
	}
}
