public static class GlobalsVariables
{
    // The text the purchase popup shows next; empty shows its default.
    public static string PurchaseString;
}
