// Stand-in for Unity's UnityEngine.WWW: fetches the URL over HTTP for real. Checking isDone waits (a few seconds at most)
// for the download, so a simulated frame sees it finished whatever the wall-clock speed of the frames.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		readonly Task<byte[]> m_Task;

		public WWW(string url)
		{
			m_Task = Task.Run(() => s_Http.GetByteArrayAsync(url, m_Cancel.Token));
		}

		// Aborts a download still running.
		public void Dispose() => m_Cancel.Cancel();

		public bool isDone
		{
			get
			{
				try
				{
					m_Task.Wait(TimeSpan.FromSeconds(5));
				}
				catch (AggregateException)
				{
				}
				return m_Task.IsCompleted;
			}
		}

		public byte[] bytes => isDone && m_Task.IsCompletedSuccessfully ? m_Task.Result : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public string error => isDone && !m_Task.IsCompletedSuccessfully ? m_Task.Exception?.InnerException?.Message ?? "cancelled" : null;
		public Texture2D texture => isDone ? new Texture2D(2, 2) : null;
	}
}
