// Stands in for Google Play Games (GooglePlayGames): nobody is ever signed in.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public bool IsAuthenticated() { return false; }

        /// <summary>Asks for a sign-in; the answer here is always no.</summary>
        public void Authenticate(Action<bool> callback) { callback(false); }

        /// <summary>The signed-in account's e-mail: none, as nobody is signed in.</summary>
        public string GetUserEmail() { return ""; }

        public void SignOut() { }
    }
}
