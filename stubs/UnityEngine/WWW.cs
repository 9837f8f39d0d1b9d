// Stand-in for UnityEngine.WWW: fetches an http:// or file:// URL for real with System.Net, on a worker thread.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// A coroutine that yields it waits until isDone; error stays null when the download succeeds.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly object sync = new object();
		private WebRequest request;
		private byte[] data;
		private string failure;
		private long received;
		private long expected = -1;
		private bool done;
		private bool disposed;

		public WWW(string url)
		{
			try
			{
				request = WebRequest.Create(url);
			}
			catch(Exception e)
			{
				Finish(new byte[0], e.Message);
				return;
			}
			ThreadPool.QueueUserWorkItem(Fetch);
		}

		/// <summary>
		/// A disposed WWW holds its coroutine for good, as the engine stops one that waits on it.
		/// </summary>
		public override bool keepWaiting
		{
			get { lock(sync) { return disposed || !done; } }
		}

		public bool isDone
		{
			get { lock(sync) { return done; } }
		}

		/// <summary>
		/// The part received, 0 to 1; 0 until done when the size is not known.
		/// </summary>
		public float progress
		{
			get
			{
				lock(sync)
				{
					return done ? 1f : expected > 0 ? (float)received / expected : 0f;
				}
			}
		}

		public string error
		{
			get { lock(sync) { return failure; } }
		}

		public byte[] bytes
		{
			get { lock(sync) { return data ?? new byte[0]; } }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>
		/// Aborts a running download and drops the data.
		/// </summary>
		public void Dispose()
		{
			lock(sync)
			{
				disposed = true;
				data = null;
			}
			if(request != null)
			{
				request.Abort();
			}
		}

		private void Fetch(object state)
		{
			try
			{
				using(WebResponse response = request.GetResponse())
				using(Stream stream = response.GetResponseStream())
				{
					lock(sync)
					{
						expected = response.ContentLength;
					}
					var all = new MemoryStream();
					var chunk = new byte[65536];
					int n;
					while((n = stream.Read(chunk, 0, chunk.Length)) > 0)
					{
						all.Write(chunk, 0, n);
						lock(sync)
						{
							received += n;
						}
					}
					Finish(all.ToArray(), null);
				}
			}
			catch(WebException e)
			{
				var http = e.Response as HttpWebResponse;
				Finish(new byte[0], http != null ? (int)http.StatusCode + " " + http.StatusDescription : e.Message);
			}
			catch(Exception e)
			{
				Finish(new byte[0], e.Message);
			}
		}

		private void Finish(byte[] result, string message)
		{
			lock(sync)
			{
				if(!disposed)
				{
					data = result;
					failure = message;
					done = true;
				}
			}
		}
	}
}
