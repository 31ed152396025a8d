/*
 * Saves and restores an object's state as a key/value hash using reflection. ToHash collects each
 * [Save] member under its own name, adds the Value of each [SaveAsString] field, and then merges
 * the ToOptionalHash entries from the subclass. LoadHash converts the stored values back to each
 * member's type and then passes the whole hash to LoadOptionalHash. Both directions take their
 * member list from AutoHashSerializeHelper, so renaming a saved member changes its key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using UnityEngine;

using UniRx;

namespace Klondike
{
  public class AutoHashSerialize : IHashSerializable
  {
    public IDictionary ToHash()
    {
      var hashtable = this.CreateHashSavableMembers();
      var optional = ToOptionalHash();
      if(optional != null)
      {
        // Entries from the subclass are merged in after the reflected members.
        hashtable.UpdateWith(optional);
      }
      return hashtable;
    }

    protected virtual Hashtable ToOptionalHash()
    {
      return null;
    }

    /// <summary>
    /// ToHash()したときに属性[Save]がつけられたフィールドを自動で取得してHashとして取得する
    /// </summary>
    Hashtable CreateHashSavableMembers()
    {
      var result = new Hashtable();
      foreach(var info in AutoHashSerializeHelper.GetSerializeInfo<SaveAttribute>(this))
      {
        var member = info.memberInfo;
        if (member is PropertyInfo) {
          PropertyInfo property = (PropertyInfo)member;
          // Hashtable.Add throws on a duplicate key, so a member marked with both [Save] and
          // [SaveAsString] cannot be saved.
          result.Add(info.key, property.GetValue(this, null)); 
        } else if (member is FieldInfo) {
          FieldInfo field = (FieldInfo)member;
          result.Add(info.key,field.GetValue(this));
        }
      }
      foreach(var info in AutoHashSerializeHelper.GetSerializeInfo<SaveAsStringAttribute>(this))
      {
        var field = (FieldInfo)info.memberInfo;
        // A [SaveAsString] member must be a field that holds a non-null ReactiveProperty<string>;
        // the casts fail for anything else, and only the inner string is stored.
        var reactiveProperty = (ReactiveProperty<string>)field.GetValue(this);
        result.Add(info.key, reactiveProperty.Value);
      }

      return result;
    }
    /// <summary>
    /// Hashの内容でフィールドを上書きする
    /// </summary>
    public void LoadHash(IDictionary data)
    {
      // Reflected members are loaded first, so LoadOptionalHash sees them already set, and
      // anything it assigns overrides them.
      LoadSavableMembers(data);
      LoadOptionalHash(data);
    }

    protected virtual void LoadOptionalHash(IDictionary data)
    {
    }

    /// <summary>
    /// Hashの内容でフィールドを上書きする
    /// </summary>
    void LoadSavableMembers(IDictionary data)
    {
      foreach(var info in AutoHashSerializeHelper.GetSerializeInfo<SaveAttribute>(this))
      {
        var member = info.memberInfo;
        if (member is PropertyInfo) {
          PropertyInfo property = (PropertyInfo)member;
          var value = TypeUtility.ConvertTo(data[info.key] , property.PropertyType);
          property.SetValue(this, value, null);

        } else if (member is FieldInfo) {
          FieldInfo field = (FieldInfo)member;
          var value = TypeUtility.ConvertTo(data[info.key] , field.FieldType);
          field.SetValue(this, value);
        }
      }

      foreach(var info in AutoHashSerializeHelper.GetSerializeInfo<SaveAsStringAttribute>(this))
      {
        var field = (FieldInfo)info.memberInfo;
        var value = (string)TypeUtility.ConvertTo(data[info.key] , typeof(string));
        // The loaded value goes into a new ReactiveProperty<string> that replaces the field, so
        // subscriptions on the previous instance never see it.
        field.SetValue(this, new ReactiveProperty<string>(value));
      }
    }
  }

  public class AHSerializeInfo
  {
    public string key;
    public MemberInfo memberInfo;
  }

  public static class AutoHashSerializeHelper
  {
    public static IEnumerable<AHSerializeInfo> GetSerializeInfo<T>(object target) where T : Attribute
    {
      var members = TypeUtility.FindMembersByAttribute<T>(target);
      foreach(var m in members)
      {
        yield return new AHSerializeInfo() { key = m.Name, memberInfo = m };
      }
    }

  }
}
