// Stand-in for the game's server, run from the command line: [replies folder] [port].
using System;

GameServer server = GameServer.Start(args.Length > 0 ? args[0] : "stubs/Server/replies", args.Length > 1 ? int.Parse(args[1]) : 4567);
Console.WriteLine("Stand-in server on port " + server.port);
server.WaitForShutdown();
