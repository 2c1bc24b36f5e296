/// <summary>
/// Three states of a collection skin; LOCKED, the first, is the default.
/// </summary>
public enum CollectionSkinStatus
{
    LOCKED,
    UNLOCKED,
    UNLOCKABLE
}
