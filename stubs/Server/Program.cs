// Stand-in for the map-data server and the weather feed, as a console: Server MAPS WEATHER PORT.
using System;
using System.Threading;

if (args.Length < 3)
{
    Console.WriteLine("usage: Server MAPS WEATHER PORT");
    return 2;
}
using var server = new Server.StandInServer(args[0], args[1], int.Parse(args[2]));
Console.WriteLine("listening on 127.0.0.1:" + server.Port + "; start the app with http_proxy=http://127.0.0.1:" + server.Port);
Thread.Sleep(Timeout.Infinite);
return 0;
