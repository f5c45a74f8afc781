// Stands in for the game server: an ASP.NET Core app with one SignalR hub at /game, answering from
// in-memory players and the made-up tables in tables.json. Start it with
//   dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5000
// (the game's hub address is then http://127.0.0.1:5000/game), or in-process with Start(url).
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public static class GameServerApp
    {
        public const string HubPath = "/game";

        static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            // Open hub connections do not hold up a stop for long.
            builder.WebHost.UseShutdownTimeout(TimeSpan.FromSeconds(1));
            builder.Services.AddSingleton(Tables.Load(Path.Combine(AppContext.BaseDirectory, "tables.json")));
            builder.Services.AddSingleton<GameWorld>();
            builder.Services.AddSignalR(o => o.MaximumReceiveMessageSize = 1 << 20)
                .AddJsonProtocol(o => SignalRConnectionController.SetJsonOptions(o.PayloadSerializerOptions));
            WebApplication app = builder.Build();
            app.MapHub<GameHub>(HubPath);
            return app;
        }

        /// <summary>
        /// Starts the server on the address (for example http://127.0.0.1:5000); disposing the
        /// result stops it.
        /// </summary>
        public static Running Start(string url)
        {
            WebApplication app = Build(new[] { "--urls", url });
            app.StartAsync().GetAwaiter().GetResult();
            return new Running(app);
        }

        public class Running : IDisposable
        {
            readonly WebApplication app;

            public Running(WebApplication app)
            {
                this.app = app;
            }

            /// <summary>
            /// The server's players and battles, for a test to set up or read.
            /// </summary>
            public GameWorld World
            {
                get { return app.Services.GetRequiredService<GameWorld>(); }
            }

            public void Dispose()
            {
                app.StopAsync().GetAwaiter().GetResult();
                app.DisposeAsync().AsTask().GetAwaiter().GetResult();
            }
        }

        public static void Main(string[] args)
        {
            Build(args).Run();
        }
    }
}
