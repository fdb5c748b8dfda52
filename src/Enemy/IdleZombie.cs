namespace Enemy
{
    /// <summary>
    /// A zombie standing about until it sees the player.
    /// </summary>
    public class IdleZombie : EnemyBase
    {
    }
}
