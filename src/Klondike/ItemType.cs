namespace Klondike
{
    /// <summary>
    /// Which saved count an ItemAmountController shows: Dango is the carrots, Diamond the diamonds.
    /// </summary>
    public enum ItemType
    {
        Dango,
        Diamond
    }
}
