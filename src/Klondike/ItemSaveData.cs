/*
 * Single shared record of a date, a user id and two item counts, with no logic.
 */
using SA.Common.Pattern;

namespace Klondike {
  public class ItemSaveData : NonMonoSingleton<ItemSaveData> {
    public string date;
    public string user_id;
    public int item1;
    public int item2;
  }
}
