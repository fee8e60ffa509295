/// <summary>
/// Five mutable static amounts, named to match the Coin1 to Coin5 product IDs.
/// </summary>
public class InAppPurchaseNumber
{
    public static int Coin1 = 3000;
    public static int Coin2 = 20000;
    public static int Coin3 = 50000;
    public static int Coin4 = 150000;
    public static int Coin5 = 500000;
}
