using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Klondike
{
  /// <summary>
  /// Saved card and wallpaper designs. A card design is named after its wallpaper plus "_trump".
  /// A first launch has the first card and wallpaper unlocked and chosen.
  /// </summary>
  public class Design : AutoHashSerialize
  {
    [SaveAsString] public ReactiveProperty<string> currentCard = new ReactiveProperty<string>("bg_1_normal_trump");
    [SaveAsString] public ReactiveProperty<string> currentWallpaper = new ReactiveProperty<string>("bg_1_normal");

    /// <summary>The wallpapers, as Keystore.ClipNameByWallpapaer lists them.</summary>
    public readonly string[] bgList = Enumerable.Range(1, 14).Select(i => "bg_" + i + "_normal").ToArray();

    public List<string> unlockedCards = new List<string> { "bg_1_normal_trump" };
    public List<string> unlockedWallpapers = new List<string> { "bg_1_normal" };

    Subject<int> unlockWallpaperSubject = new Subject<int>();

    public List<string> GetLockedBgs()
    {
      return bgList.Except(unlockedWallpapers).ToList();
    }

    public List<string> GetLockedCards()
    {
      return bgList.Select(bg => bg + "_trump").Except(unlockedCards).ToList();
    }

    public int CountUnlockedWwallpapers()
    {
      return unlockedWallpapers.Count;
    }

    /// <summary>
    /// Emits the number of unlocked wallpapers after each new unlock.
    /// </summary>
    public IObservable<int> UnlockWallpaperAsObservable()
    {
      return unlockWallpaperSubject.AsObservable();
    }

    public void UnlockWallpaper(string wallpaper)
    {
      if (Unlock(unlockedWallpapers, wallpaper))
        unlockWallpaperSubject.OnNext(unlockedWallpapers.Count);
    }

    public void UnlockCard(string card)
    {
      Unlock(unlockedCards, card);
    }

    /// <summary>
    /// Product i of Purchaser.nonConsumableProductIds unlocks wallpaper i + 1 (the first one is
    /// free). Unknown ids are ignored.
    /// </summary>
    public void UnlockWallpaperByProductId(string productId)
    {
      var i = System.Array.IndexOf(Purchaser.nonConsumableProductIds, productId);
      if (i >= 0 && i + 1 < bgList.Length)
        UnlockWallpaper(bgList[i + 1]);
    }

    /// <summary>
    /// Unlocks are saved at once (under SaveManager's key), since a purchase is not followed by a save.
    /// </summary>
    bool Unlock(List<string> unlocked, string name)
    {
      if (unlocked.Contains(name)) return false;
      unlocked.Add(name);
      PrefsSerialize.Save("savedata_design", this);
      return true;
    }

    protected override Hashtable ToOptionalHash()
    {
      return new Hashtable(){
        {"UnlockedCards", unlockedCards},
        {"UnlockedWallpapers", unlockedWallpapers}
      };
    }

    protected override void LoadOptionalHash(IDictionary data)
    {
      if (data.Contains("UnlockedCards"))
        unlockedCards = data.GetEnumerable("UnlockedCards").Select(x => x.ToString()).ToList();
      if (data.Contains("UnlockedWallpapers"))
        unlockedWallpapers = data.GetEnumerable("UnlockedWallpapers").Select(x => x.ToString()).ToList();
    }
  }
}
