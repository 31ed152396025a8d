/*
 * Stores values in PlayerPrefs with both key and value passed through a character-wise XOR. An
 * object is written as the JSON of its ToHash result, stamped with app_version. Load accepts it
 * only when that stamp matches the running Constants.app_version, and then feeds the hash to
 * LoadHash.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

using UnityEngine;

namespace Klondike
{
  public class PrefsSerialize
  {
    /// <summary>
    /// Every character of a key or value is XORed with this single character, so applying XOREncDec
    /// twice restores the input.
    /// </summary>
    static char xorKey;

    public static bool showLog = false;

    public static bool Delete(string key)
    {
      // This local hides the field and holds the encoded key; Has expects a key that is already
      // encoded.
      var xorKey = XOREncDec(key);
      if(!Has(xorKey))
          return false;

      PlayerPrefs.DeleteKey(xorKey);
      return true;
    }
    public static bool Has(string key)
    {
      return PlayerPrefs.HasKey(key);
    }


    public static void Save(string key, int val)
    {
      string xorKey = XOREncDec(key);
      string xorVal = XOREncDec(val.ToString());
      PlayerPrefs.SetString(xorKey, xorVal);
    }

    /// <summary>
    /// Unlike the other savers, this writes the key and value as given, without XOR, so LoadString
    /// cannot read them back.
    /// </summary>
    public static void SaveString(string key, string value){
      PlayerPrefs.SetString(key,value);
    }

    /// <summary>
    /// Returns ifnot whenever the decoded text is not an integer.
    /// </summary>
    public static int LoadInt(string key, int ifnot)
    {
      string xorStr = LoadString(key,null);
      int result = ifnot;
      if(!int.TryParse(xorStr, out result))
        result = ifnot;
      return result;
    }

    public static bool Save(string key, string val)
    {
      string xorKey = XOREncDec(key);
      string xorVal = XOREncDec(val);
      PlayerPrefs.SetString(xorKey, xorVal);
      return true;
    }
    public static string LoadString(string key, string defo = null)
    {
      string xoredResult = XOREncDec(PlayerPrefs.GetString(XOREncDec(key), null));
      return xoredResult;
      
    }

    public static bool Save(string key, IHashSerializable source)
    {
      IDictionary hashtable = source.ToHash();
      hashtable.Add("app_version", Constants.app_version);
      return Save(key, Json.Serialize(hashtable));
    }

    public static bool IsLoadable(string key)
    {
      IDictionary hashtable = LoadData(key, "<check> ");
      // Data that is missing, has no app_version, or carries a different version counts as not
      // loadable.
      if(hashtable == null || !hashtable.Contains("app_version") ||
         hashtable.GetString("app_version", null) != Constants.app_version)
      {
        return false;
      }
      return true;
    }

    static IDictionary LoadData(string key, string prefix)
    {
      string str = LoadString(key);
      if (string.IsNullOrEmpty(str))
      {
        return null;
      }

      if (showLog)
      {
        Debug.Log(prefix + " key=" + key + "\n" + str);
      }

      return (IDictionary)Json.Deserialize(str);
    }

    /// <summary>
    /// When the data is refused, the target is left unchanged and false is returned, so callers
    /// keep its defaults. The entry is deleted only after a successful load, and only when asked.
    /// </summary>
    public static bool Load(string key, IHashSerializable to, bool deleteAfterLoaded = false)
    {
      if (!IsLoadable(key))
      {
        return false;
      }
      IDictionary hashtable = LoadData(key, "<load>");
      to.LoadHash(hashtable);

      if(deleteAfterLoaded)
      {
        Delete(key);
      }
      return true;
    }

    public static string XOREncDec(string textToEncrypt)
    {
     
      StringBuilder inSb = new StringBuilder(textToEncrypt);
      StringBuilder outSb = new StringBuilder(textToEncrypt.Length);
      char c;
      for (int i = 0; i < textToEncrypt.Length; i++)
      {
        c = inSb[i];
        c = (char)(c ^ xorKey);
        outSb.Append(c);
      }

      return outSb.ToString();
    }

    void SaveEncryptedData()
    {
      var sw = new StreamWriter(Application.persistentDataPath);
    }

  }
}
