/*
 * Kinds of waves; Enemy is the only one.
 */
namespace Belderix.AI.FPS
{
    public enum WavesType
    {
        Enemy,
    }
}
