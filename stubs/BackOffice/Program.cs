// Stands in for the game's server: `dotnet run --project stubs/BackOffice -- --port N` serves http://127.0.0.1:N/ until Ctrl+C or the end of stdin.
using System;
using System.Threading;

namespace BackOffice
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8080; // the game settings' default server
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--port" && !int.TryParse(args[i + 1], out port))
				{
					Console.Error.WriteLine("usage: BackOffice [--port N]");
					return 2;
				}

			ManualResetEventSlim stop = new ManualResetEventSlim();
			Console.CancelKeyPress += delegate (object sender, ConsoleCancelEventArgs e) { e.Cancel = true; stop.Set(); };
			Thread stdin = new Thread(delegate ()
			{
				while (Console.In.ReadLine() != null) { }
				stop.Set();
			});
			stdin.IsBackground = true;

			using (BackOfficeServer server = new BackOfficeServer(port))
			{
				server.Log = Console.WriteLine;
				Console.WriteLine("BackOffice listening on " + server.Url + " (data: " + server.DataFolder + ")");
				stdin.Start();
				stop.Wait();
				Console.WriteLine("BackOffice stopped");
			}
			return 0;
		}
	}
}
