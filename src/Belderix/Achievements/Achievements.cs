/*
 * Kinds of achievement; MainMenuManager keeps a PlayerPrefs total for each.
 */
namespace Belderix.Achievements
{
    public enum Type
    {
        EnemyKill,
    }
}
