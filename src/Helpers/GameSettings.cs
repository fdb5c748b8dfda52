namespace Helpers
{
    public static class GameSettings
    {
        public static bool haveInternetConnection;
    }
}
