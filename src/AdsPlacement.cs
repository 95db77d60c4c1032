public interface AdsPlacement
{
}
