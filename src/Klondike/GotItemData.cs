/*
 * Plain data holder for two item counts, with no behavior.
 */
namespace Klondike {
	public class GotItemData {
		public int item1;
		public int item2;
	}
}
