// Stands in for Google Play Games (GooglePlayGames): nobody is ever signed in.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public bool IsAuthenticated() { return false; }

        public void SignOut() { }
    }
}
