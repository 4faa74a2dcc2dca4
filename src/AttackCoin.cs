/// <summary>
/// Coins earned by weapon hits and combos.
/// </summary>
public class AttackCoin
{
    public const int combo_coin_init = 5;
    public const int combo_coin_increase = 5;

    /// <summary>
    /// A head is worth more than a body; other parts give nothing.
    /// </summary>
    public static int getCoinsByTag(string tag)
    {
        if (tag == "head")
            return 10;
        if (tag == "body")
            return 5;
        return 0;
    }
}
