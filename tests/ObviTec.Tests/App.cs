using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace ObviTec.Tests
{
	/// <summary>
	/// The app started on the stand-in phone by the host, in its own process as on a phone, driven
	/// by typed lines; each line returns the screen the host prints after it.
	/// </summary>
	sealed class App : IDisposable
	{
		readonly Process _process;

		public App(string storageRoot, params string[] phoneOptions)
		{
			StorageRoot = storageRoot;
			var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll"), storageRoot }.Concat(phoneOptions))
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			_process = Process.Start(start);
			_process.ErrorDataReceived += (s, e) => { };
			_process.BeginErrorReadLine();
			Screen = ReadScreen();
		}

		public string StorageRoot { get; }
		public string Screen { get; private set; }
		public string Logcat => File.ReadAllText(Path.Combine(StorageRoot, "logcat.txt"));

		public string AddBookmark(string name, string url)
		{
			Do("tap AddButton");
			Do("type NameEntry " + name);
			Do("type UrlEntry " + url);
			return Do("tap SaveButton");
		}

		public string Do(string line)
		{
			_process.StandardInput.WriteLine(line);
			return Screen = ReadScreen();
		}

		/// <summary>
		/// Up to the host's prompt, or to its end.
		/// </summary>
		string ReadScreen()
		{
			var read = Task.Run(() =>
			{
				var screen = new StringBuilder();
				int c;
				while ((c = _process.StandardOutput.Read()) >= 0)
				{
					screen.Append((char)c);
					var text = screen.ToString();
					if (text == "> " || text.EndsWith("\n> ") || text.EndsWith(".> "))
					{
						return text.Substring(0, text.Length - 2);
					}
				}
				return screen.ToString();
			});
			if (!read.Wait(TimeSpan.FromSeconds(120)))
			{
				throw new TimeoutException("The host printed no screen.");
			}
			return read.Result;
		}

		public void Dispose()
		{
			if (!_process.HasExited)
			{
				_process.Kill();
			}
			_process.Dispose();
		}
	}

	/// <summary>
	/// A web server on loopback that answers every request with 404: a server, but not a CyvaTro
	/// Mobile one.
	/// </summary>
	sealed class NotFoundServer : IDisposable
	{
		readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

		public NotFoundServer()
		{
			_listener.Start();
			Url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)_listener.LocalEndpoint).Port);
			Task.Run(async () =>
			{
				while (true)
				{
					using (var client = await _listener.AcceptTcpClientAsync())
					using (var stream = client.GetStream())
					{
						await stream.ReadAsync(new byte[8192], 0, 8192);
						var answer = Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
						await stream.WriteAsync(answer, 0, answer.Length);
					}
				}
			});
		}

		public string Url { get; }

		public void Dispose() => _listener.Stop();
	}
}
