/*
 * Keeps the app's saved objects in static fields and moves each to and from PlayerPrefs under its
 * own key through PrefsSerialize. It also changes item counts on Status. When
 * FixedNumber.isConnectServer is off this happens locally; when it is on, the server is asked and
 * the totals it returns are taken.
 */
using System.Collections.Generic;
using UniRx;
using System.Collections;
using UnityEngine;

namespace Klondike
{
  public class SaveManager : CachedSingletonMonoBehaviour<SaveManager>
  {
    public static Status status;
    public static Config config;
    public static Design design;

    public static PlayerData playerData;

    public bool IsConnecting{get; set;}

    public void Load()
    {
      status = new Status();
      PrefsSerialize.Load("savedata_status", status);
      // This must follow the load so the reactive item counters start from the loaded values.
      status.InitProperties();

      config = new Config();
      PrefsSerialize.Load("savedata_config", config);

      design = new Design();
      PrefsSerialize.Load("savedata_design", design);

      playerData = new PlayerData(); 
      PrefsSerialize.Load("savedata_playerData", playerData);

    }


    /// <summary>
    /// PlayerData is left out here and is written only by SavePlayerData.
    /// </summary>
    public void Save()
    {
      PrefsSerialize.Save("savedata_status", status);
      PrefsSerialize.Save("savedata_config", config);
      PrefsSerialize.Save("savedata_design", design);


    }

    public void SavePlayerData()
    {
      PrefsSerialize.Save("savedata_playerData", playerData);

    }

    public void AddItems(int item)
    {
      if (! FixedNumber.isConnectServer)
      {
        status.Carrots.Value += item;
      }else
      {
        StartCoroutine(AddItemsOnServer(APINames.GotItem, 0, item));
      }
    }
    public void AddPurchasedItems(int item)
    {
      if (! FixedNumber.isConnectServer)
      {
        status.PurchasedCarrots.Value += item;
      }else
      {
        StartCoroutine(AddItemsOnServer(APINames.GotItem, item,0));
      }
    }

    /// <summary>
    /// Purchased items are spent first. Example: with 3 purchased and 10 free, consuming 5 leaves 0
    /// purchased and 8 free.
    /// </summary>
    public void ConsumeItem(int number)
    {
      if(status.PurchasedCarrots.Value >= number)
      {
        status.PurchasedCarrots.Value -= number;
      }
      else
      {
        status.Carrots.Value -= number - status.PurchasedCarrots.Value;
        status.PurchasedCarrots.Value = 0;
      }
    }

    public void ConsumeDiamonds(int number)
    {
      // If there are too few diamonds the count stays unchanged, and the caller gets no signal.
      if(status.Diamonds.Value < number)
        return;
      status.Diamonds.Value -= number;
    }

    IEnumerator AddItemsOnServer(string apiName, int item1, int item2)
    {
      // item1 carries the purchased amount and item2 the free amount; the reply overwrites both
      // local counts and then saves.
      var url = APIBase.MakeURL(apiName,new []{
        "item1",item1.ToString(),
        "item2",item2.ToString()
      });
      var netObj= CachedSingletonMonoBehaviour<NetworkController>.SharedInstance.Connect(url,  (json) =>
      {      
        IsConnecting = false;
        var itemResult = CachedSingletonMonoBehaviour<CommonUtility>.SharedInstance.ConvertData<GotItemData>(json);
        Debug.Log(JsonUtility.ToJson(itemResult));
        status.PurchasedCarrots.Value = itemResult.item1;
        status.Carrots.Value = itemResult.item2;
        Save();
      }, null);
      IsConnecting = true;
      // IsConnecting stays true until the reply callback clears it, and the coroutine checks once
      // per frame until the request is done.
      while (! netObj.isDone)
      {
        yield return null;
      }
    }
  }
}
