namespace Belderix.AI
{
    public interface AnimtorInterface
    {
    }
}
