namespace Belderix.Statistics
{
    public enum Type
    {
        EnemyKill,
    }
}
