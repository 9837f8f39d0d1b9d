/// <summary>
/// Shop element kinds: continue, life, freezer and VIP.
/// </summary>
public enum ShopElementType
{
    Continue,
    Life,
    Freezer,
    Vip
}
