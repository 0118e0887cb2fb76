// Stand-in for the game's servers, started from the command line: GameServer [--http 8980] [--tcp 0] [zone names...]
// Without zone names the zones are read from zones.txt next to the program. Runs until Enter, end of input or Ctrl+C.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

int nHttp = 8980, nTcp = 0;
List<string> ltZones = new List<string>();
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--http")
        nHttp = int.Parse(args[++i]);
    else if (args[i] == "--tcp")
        nTcp = int.Parse(args[++i]);
    else
        ltZones.Add(args[i]);
}
if (ltZones.Count == 0)
    ltZones = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "zones.txt")).Select(s => s.Trim()).Where(s => s != "").ToList();
GameServer aServer = new GameServer(nHttp, nTcp, ltZones);
aServer.Start();
Console.WriteLine("GameServer http://127.0.0.1:" + aServer.HttpPort + "/ tcp 127.0.0.1:" + aServer.TcpPort + " zones: " + string.Join(", ", ltZones));
Console.ReadLine();
aServer.Stop();
