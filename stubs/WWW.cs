// Stand-in for the game engine's (Unity's) WWW and WWWForm: a real HTTP request through
// System.Net.Http, done when the object is constructed.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW
	{
		private static readonly HttpClient mClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public bool isDone { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }

		/// <summary>
		/// The request runs to its end inside this constructor, so isDone is already true on
		/// return, whereas Unity's WWW returns at once and loads in the background.
		/// </summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) { request.Content = new ByteArrayContent(postData); }
			foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
			{
				if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
				{
					request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			Send(request);
		}

		/// <summary> The request ended and its response was released when constructed: nothing is left to free. </summary>
		public void Dispose() { }

		private void Send(HttpRequestMessage request)
		{
			text = string.Empty;
			try
			{
				using (HttpResponseMessage response = mClient.Send(request))
				{
					text = response.Content.ReadAsStringAsync().Result;
					if (!response.IsSuccessStatusCode) { error = (int)response.StatusCode + " " + response.ReasonPhrase; }
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			isDone = true;
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		public byte[] data { get { return new FormUrlEncodedContent(mFields).ReadAsByteArrayAsync().Result; } }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
