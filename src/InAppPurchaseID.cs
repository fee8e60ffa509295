/// <summary>
/// Holds the five store product identifiers for coin packs, which the coin shop uses to look up
/// prices.
/// </summary>
public class InAppPurchaseID
{
    public const string Coin1 = "com.talrezo.planetblastcoin1";
    public const string Coin2 = "com.talrezo.planetblastcoin2";
    public const string Coin3 = "com.talrezo.planetblastcoin3";
    public const string Coin4 = "com.talrezo.planetblastcoin4";
    public const string Coin5 = "com.talrezo.planetblastcoin5";
}
