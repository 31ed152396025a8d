/*
 * Persistent player status, saved by reflection over its [Save] fields. Item and currency counts
 * exist twice: as private [Save] ints that get written out, and as public ReactiveProperty fields
 * the game observes. InitProperties, called after loading, copies the ints into the properties and
 * subscribes so later changes flow back into them. It also builds TotalCarrots.
 */
using System.Linq;
using UniRx;

namespace Klondike
{
  public class Status : AutoHashSerialize
  {
    [Save] public bool firstLogin = true;
    [Save] public int clearCount = 0;
    [Save] public bool showedFukidashi = false;
    [Save] public int loginDays = 0;
    [Save] public int loginWeeks = 0;
    /// <summary>
    /// These backing ints follow their reactive properties only after InitProperties has run.
    /// </summary>
    [Save] private int carrots = 0;
    [Save] private int purchasedCarrots = 0;
    [Save] public int highCarrots = 0;
    [Save] public int IncreateCarrots = 0;
    [Save] private int diamond = 0;
    [Save] private int numberOfSearchItem = 0;
    [Save] private int numberOfAceToPileItem = 0;
    [Save] private int numberOfOneCardToPileItem = 0;
    [Save] public System.DateTime loginToday;
    [Save] public bool showedStamp_1;
    [Save] public bool showedStamp_2;
    [Save] public bool showedStamp_3;
    [Save] public bool showedStamp_4;
    [Save] public bool showedStamp_5;
    [Save] public bool showedStamp_6;
    [Save] public bool showedStamp_7;
    [Save] public bool isUsedItem;
    [Save] public bool hasDownloadedBundle;
    [Save] public int assetBundleVersion;

    /// <summary>
    /// MaxValue means there has been no clear yet, so the first finished game is always a record.
    /// </summary>
    [Save] public float bestClearTime = float.MaxValue;
    /// <summary>
    /// Neither value is saved; both describe only the latest clear.
    /// </summary>
    public bool isNewRecord = false;
    public float currentClearTime = float.MaxValue;

    [Save] public int UnlockedNormalTypeSkinAmount = 1;
    public ReactiveProperty<int> NumberOfSearchItem    = new ReactiveProperty<int>(0);    
    public ReactiveProperty<int> NumberOfAceToPileItem = new ReactiveProperty<int>(0);    
    public ReactiveProperty<int> NumberOfOneCardToPileItem = new ReactiveProperty<int>(0);    
    public ReactiveProperty<int> Carrots               = new ReactiveProperty<int>(0);
    public ReactiveProperty<int> PurchasedCarrots      = new ReactiveProperty<int>(0);
    public ReactiveProperty<int> Diamonds              = new ReactiveProperty<int>(0);
    [Save] public System.DateTime rouletteTime = new System.DateTime(0);
    [Save] public System.DateTime carrotBonusDay = new System.DateTime(0); 
    [Save] public int retryCount = 1;
    [Save] public int showedStamp = -1;
    [Save] public string userId = string.Empty;

    /// <summary>
    /// Only a strictly faster time counts. Example: with a best of 95.0, a current time of 90.0
    /// returns true and stores 90.0, while an equal 95.0 returns false.
    /// </summary>
    public bool TryUpdateBestClearTime(float currentTime)
    {
      currentClearTime = currentTime;
      
      isNewRecord = currentClearTime < bestClearTime;
      
      if(isNewRecord)
      {
        bestClearTime = currentClearTime;
      }

      return isNewRecord;
    }


    /// <summary>
    /// This is null until InitProperties runs.
    /// </summary>
    public ReadOnlyReactiveProperty<int> TotalCarrots;

    public string UserId
    {
      get
      {
        return userId;
      }
      set
      {
        userId = value;
      }
    }

    /// <summary>
    /// Emits the sum of the latest value from each source once every source has emitted; for
    /// example, Carrots at 4 and PurchasedCarrots at 6 give 10.
    /// </summary>
    public static IObservable<int> CombineLatestTotalValue(IObservable<int>[] sources)
    {
      return sources.CombineLatest().Select(xs => 
      {
        var sum = 0;
        foreach(var x in xs)
        {
          sum += x;
        }
        return sum;
      });
    }

    public void InitProperties()
    {
      NumberOfSearchItem.Value   = numberOfSearchItem; 
      NumberOfAceToPileItem.Value= numberOfAceToPileItem; 
      NumberOfOneCardToPileItem.Value= numberOfOneCardToPileItem; 
      Carrots.Value              = carrots;
      PurchasedCarrots.Value     = purchasedCarrots;
      Diamonds.Value             = diamond;

      // Call this only once: each extra call adds another set of subscriptions and replaces
      // TotalCarrots.
      NumberOfSearchItem        .Subscribe(v => numberOfSearchItem = v);
      NumberOfAceToPileItem     .Subscribe(v => numberOfAceToPileItem = v);
      NumberOfOneCardToPileItem .Subscribe(v => numberOfOneCardToPileItem = v);
      Carrots                   .Subscribe(v => carrots = v);
      PurchasedCarrots          .Subscribe(v => purchasedCarrots = v);
      Diamonds                  .Subscribe(v => diamond = v);
      
      TotalCarrots = CombineLatestTotalValue(new []{ Carrots, PurchasedCarrots }).ToReadOnlyReactiveProperty();
    }
  }
}
