namespace Belderix.AI
{
    public enum BodyPart
    {
        Head,
        Body,
        Arms,
        Legs,
    }
}
