/// <summary>
/// Static read-only API name strings, each the snake_case form of its field name.
/// </summary>
public class APINames
{
		public APINames ()
		{
		}

		public static readonly string GetInitialData = "get_initial_data";
		public static readonly string GotItem = "got_item";
		public static readonly string PurchasedItem = "purchased_item";
		public static readonly string UsedItem = "used_item";
}
