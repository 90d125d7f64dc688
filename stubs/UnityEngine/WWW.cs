// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: WWW and WWWForm over real HTTP (HttpClient).
// The request starts when the WWW is made; a coroutine that yields it resumes once it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public WWWForm() { }

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		// Loopback addresses (the server stand-in) are reached directly, whatever proxy the environment names.
		static readonly HttpClient loopbackClient = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task task;
		volatile string body, err;

		public WWW(string url) : this(url, null) { }

		// GET, or POST with the form's fields as application/x-www-form-urlencoded.
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Run(url, form);
		}

		async Task Run(string address, WWWForm form)
		{
			try
			{
				using (HttpRequestMessage req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, address))
				{
					if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
					HttpClient c = req.RequestUri.IsAbsoluteUri && req.RequestUri.IsLoopback ? loopbackClient : client;
					using (HttpResponseMessage resp = await c.SendAsync(req, cancel.Token).ConfigureAwait(false))
					{
						string text = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
						if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
						body = text;
					}
				}
			}
			catch (Exception e)
			{
				err = e is OperationCanceledException ? "Request aborted" : e.Message;
				body = "";
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		// Empty until the request is done.
		public string text { get { return isDone ? body ?? "" : ""; } }
		// Null unless the request failed or the status was not 2xx.
		public string error { get { return isDone ? err : null; } }

		public void Dispose() { if (!isDone) cancel.Cancel(); }
	}
}
