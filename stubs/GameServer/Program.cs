// Runs the game server stand-in until killed:
//   dotnet run --project stubs/GameServer -- --port 8010 [--replies <folder>]
using System;
using System.Runtime.InteropServices;
using System.Threading;

int port = 8010;
string repliesFolder = null;
for (int i = 0; i + 1 < args.Length; i++)
{
    if (args[i] == "--port")
        port = int.Parse(args[++i]);
    else if (args[i] == "--replies")
        repliesFolder = args[++i];
}

using (GameServer server = new GameServer(port, repliesFolder))
using (ManualResetEventSlim stop = new ManualResetEventSlim())
{
    server.Log = Console.Error;
    server.Start();
    Console.WriteLine("Game server stand-in listening on " + server.Url);
    Console.Out.Flush();

    // Ctrl+C and SIGTERM end it; stdin is never read, so a closed stdin does not.
    Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
    using (PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
        stop.Wait();
}
