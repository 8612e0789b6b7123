// Stand-in for UniWeb's HTTP.Request: sends a real HTTP request with a shared HttpClient on a background task;
// WaitForResponse waits for its answer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace HTTP
{
	public class Response
	{
		public int status;
		public byte[] Bytes;

		public string Text
		{
			get { return Bytes == null ? null : Encoding.UTF8.GetString(Bytes); }
		}
	}

	public class Request
	{
		public static bool LogAllRequests = false;
		public static bool VerboseLogging = false;
		public static bool wwwGlobalFallback = false;

		private static readonly HttpClient client = new HttpClient();

		private readonly string method;
		private readonly string uri;
		private readonly byte[] bytes;
		private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		private bool sent;
		private Task task;

		public volatile bool isDone;
		// Requests sent and not yet answered; a host paces its frames to real time meanwhile.
		public static int inFlight;
		public Response response;
		public Exception exception;

		public Request(string method, string uri, byte[] bytes)
		{
			this.method = method;
			this.uri = uri;
			this.bytes = bytes;
		}

		public void AddHeader(string name, string value)
		{
			headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public void Send()
		{
			if (sent)
				return;
			sent = true;
			System.Threading.Interlocked.Increment(ref inFlight);
			if (LogAllRequests)
				UnityEngine.Debug.Log("HTTP request: " + InfoString(VerboseLogging));
			task = Task.Run(new Action(Run));
		}

		private void Run()
		{
			try
			{
				HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri);
				if (bytes != null)
					message.Content = new ByteArrayContent(bytes);
				foreach (KeyValuePair<string, string> header in headers)
				{
					if (message.Headers.TryAddWithoutValidation(header.Key, header.Value))
						continue;
					if (message.Content == null)
						message.Content = new ByteArrayContent(new byte[0]);
					message.Content.Headers.Remove(header.Key);
					message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
				using (HttpResponseMessage answer = client.Send(message))
				{
					MemoryStream body = new MemoryStream();
					using (Stream stream = answer.Content.ReadAsStream())
					{
						stream.CopyTo(body);
					}
					Response result = new Response();
					result.status = (int)answer.StatusCode;
					result.Bytes = body.ToArray();
					response = result;
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			isDone = true;
			System.Threading.Interlocked.Decrement(ref inFlight);
			if (LogAllRequests)
				UnityEngine.Debug.Log("HTTP answer: " + InfoString(VerboseLogging));
		}

		/// The host runs frames faster than real time, so the answer is awaited within the frame: a
		/// request takes no game time, and a timeout in game time does not race the network.
		public IEnumerator WaitForResponse()
		{
			Send();
			task.Wait();
			yield break;
		}

		public string ResponseText()
		{
			return response == null ? null : response.Text;
		}

		public byte[] ResponseBytes()
		{
			return response == null ? null : response.Bytes;
		}

		public string InfoString(bool verbose)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(method).Append(' ').Append(uri);
			if (verbose)
			{
				foreach (KeyValuePair<string, string> header in headers)
					sb.Append('\n').Append(header.Key).Append(": ").Append(header.Value);
				if (bytes != null)
					sb.Append("\n\n").Append(Encoding.UTF8.GetString(bytes));
			}
			if (!isDone)
				sb.Append("\n(").Append(sent ? "waiting for answer" : "not sent").Append(')');
			else if (exception != null)
				sb.Append("\nFailed: ").Append(exception.Message);
			else
			{
				sb.Append("\nStatus: ").Append(response.status);
				if (verbose)
					sb.Append("\n\n").Append(response.Text);
				else
					sb.Append(", ").Append(response.Bytes.Length).Append(" bytes");
			}
			return sb.ToString();
		}
	}
}
