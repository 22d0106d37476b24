// Stand-in for the Unity engine's WWW (not this project's code): a web request that runs in the
// background while the game polls isDone each frame. Here it is a real HTTP POST through
// HttpClient.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task request;
		string failure;
		byte[] answer = new byte[0];

		/// <summary>Posts the data to the url at once, off the game's thread; the answer comes in later.</summary>
		public WWW(string url, byte[] postData)
		{
			request = Task.Run(() => Post(url, postData));
		}

		async Task Post(string url, byte[] postData)
		{
			try
			{
				HttpResponseMessage response = await client.PostAsync(url, new ByteArrayContent(postData)).ConfigureAwait(false);
				answer = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		/// <summary>
		/// The first poll waits for the answer (10 s at most), so a run of typed frames sees it in
		/// the frame after the request, however fast the frames run.
		/// </summary>
		public bool isDone { get { return request.Wait(TimeSpan.FromSeconds(10)); } }

		/// <summary>Null unless the request failed.</summary>
		public string error { get { return failure; } }

		public byte[] bytes { get { return answer; } }

		public string text { get { return Encoding.UTF8.GetString(answer); } }
	}
}
