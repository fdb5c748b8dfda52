namespace Helpers
{
    public enum AchievementID
    {
        unlock1, unlock2, unlock3, unlock4, unlock5
    }

    public static class GameServicesManager
    {
        public static void GetAchievement(AchievementID id)
        {
            GameServices.UnlockAchievement(id.ToString());
        }
    }
}
