// Stands in for the leaderboard service that RenterixBacktory calls: an ASP.NET Core app answering
// its three calls from a few made-up players held in memory:
//   POST /auth/login (form username, password)        -> access_token, refresh_token
//                                                        (a name it does not know joins with no score)
//   GET  /game/leaderboards/{id}                       -> rank of the logged-in player
//   GET  /game/leaderboards/top/{id}?count=N           -> usersProfile (userBriefProfile, scores)
// The leaderboard calls need the bearer token that the login handed out. Start it with
//   dotnet run --project stubs/Leaderboard -- --urls http://127.0.0.1:5080
// and point the game at it with LEADERBOARD_URL=http://127.0.0.1:5080; or in-process with Start(url).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Leaderboard
{
    public static class LeaderboardApp
    {
        class Player
        {
            public string userId, userName, firstName, lastName;
            public int[] scores;
        }

        // One board, whatever its id; the first score is the one ranked.
        static readonly List<Player> players = new List<Player>
        {
            new Player { userId = "u1", userName = "user3", firstName = "Sara", lastName = "Iron Wolves", scores = new[] { 2450, 310, 21 } },
            new Player { userId = "u2", userName = "user7", firstName = "Reza", lastName = "Steel Rain", scores = new[] { 1830, 204, 17 } },
            new Player { userId = "u3", userName = "user12", firstName = "Nima", lastName = "", scores = new[] { 2975, 402, 25 } },
            new Player { userId = "u4", userName = "user5", firstName = "Mina", lastName = "Iron Wolves", scores = new[] { 960, 88, 9 } },
        };

        static readonly ConcurrentDictionary<string, Player> tokens = new ConcurrentDictionary<string, Player>();

        static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            WebApplication app = builder.Build();
            app.MapPost("/auth/login", Login);
            app.MapGet("/game/leaderboards/{id}", (HttpRequest request) =>
            {
                Player me = Caller(request);
                if (me == null) return Results.Unauthorized();
                return Results.Json(new { rank = Ranked().IndexOf(me) + 1 });
            });
            app.MapGet("/game/leaderboards/top/{id}", (HttpRequest request, int count) =>
            {
                if (Caller(request) == null) return Results.Unauthorized();
                return Results.Json(new
                {
                    usersProfile = Ranked().Take(count).Select(p => new
                    {
                        userBriefProfile = new { p.firstName, p.lastName, p.userName, p.userId },
                        p.scores,
                    }),
                });
            });
            return app;
        }

        static async Task<IResult> Login(HttpRequest request)
        {
            IFormCollection form = await request.ReadFormAsync();
            Player player;
            lock (players)
            {
                player = players.FirstOrDefault(p => p.userName == form["username"]);
                if (player == null)
                {
                    player = new Player { userId = "u" + (players.Count + 1), userName = form["username"], firstName = form["username"], lastName = "", scores = new[] { 0, 0, 0 } };
                    players.Add(player);
                }
            }
            string accessToken = Guid.NewGuid().ToString("N");
            tokens[accessToken] = player;
            return Results.Json(new { access_token = accessToken, refresh_token = Guid.NewGuid().ToString("N") });
        }

        /// <summary>The player whose access token the request carries, or null.</summary>
        static Player Caller(HttpRequest request)
        {
            string auth = request.Headers.Authorization;
            Player player;
            if (auth == null || !auth.StartsWith("Bearer ") || !tokens.TryGetValue(auth.Substring(7), out player)) return null;
            return player;
        }

        static List<Player> Ranked()
        {
            lock (players)
            {
                return players.OrderByDescending(p => p.scores[0]).ToList();
            }
        }

        /// <summary>
        /// Starts the service on the address (for example http://127.0.0.1:5080); disposing the
        /// result stops it.
        /// </summary>
        public static IDisposable Start(string url)
        {
            WebApplication app = Build(new[] { "--urls", url });
            app.StartAsync().GetAwaiter().GetResult();
            return new Running(app);
        }

        class Running : IDisposable
        {
            readonly WebApplication app;

            public Running(WebApplication app)
            {
                this.app = app;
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
