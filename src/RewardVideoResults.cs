/// <summary>
/// Ways a rewarded video can end: completed, skipped or failed.
/// </summary>
public enum RewardVideoResults
{
    Completed,
    Skipped,
    Failed,
}
