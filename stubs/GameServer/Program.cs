// Stand-in for the game's server: the console program. It listens on 127.0.0.1 only, at the port named by
// --port N or the GAME_SERVER_PORT environment variable (default 5080), and answers the game's client until stopped.
using System;
using System.Net;
using ProtoBuf.Meta;

namespace GameServer
{
    public static class Program
    {
        public const int DefaultPort = 5080;

        public static int Main(string[] args)
        {
            var port = DefaultPort;
            var setting = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            var flag = Array.IndexOf(args, "--port");
            if (flag >= 0 && flag + 1 < args.Length) setting = args[flag + 1];
            if (setting != null && (!int.TryParse(setting, out port) || port <= 0 || port > 65535))
            {
                Console.Error.WriteLine($"Not a port: {setting}");
                return 2;
            }

            // The game's generated serializer, loaded by name as the game's AppManager does.
            // Inventory counts are kept masked with a random fraction, as the game's host provides.
            TorneVik.Common.CommonServiceFactory.Register<TorneVik.Common.IRandom>(new ServerRandom());
            var model = Activator.CreateInstance("MeldeVex.Client.Serializers", "MeldeVex.Client.Serializers").Unwrap() as TypeModel;
            var baseUrl = $"http://127.0.0.1:{port}";
            var accounts = new Accounts();
            var routes = new Routes(accounts, baseUrl);
            var wire = new Wire(model, routes, accounts);

            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            Console.WriteLine($"Game server stand-in listening on {baseUrl}");

            while (listener.IsListening)
            {
                var context = listener.GetContext();
                try
                {
                    wire.Answer(context);
                }
                catch (Exception e)
                {
                    // The client gave up on the exchange (a timeout) or sent something unreadable.
                    Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {context.Request.HttpMethod} {context.Request.RawUrl} failed: {e.Message}");
                    try { context.Response.Abort(); } catch (Exception) { }
                }
            }
            return 0;
        }

        private sealed class ServerRandom : TorneVik.Common.IRandom
        {
            public Random Random { get; } = new Random();
        }
    }
}
