/// <summary>
/// What a reward can grant; None is the default.
/// </summary>
public enum RewardType
{
    None,
    Key,
}
