/*
 * [Save] marks fields or properties for AutoHashSerialize; [SaveAsString] marks
 * ReactiveProperty<string> fields, which are stored by their Value.
 */
using System;

namespace Klondike
{
  /// <summary>
  /// Save属性がつけられたフィールド、プロパティを保存対象にする
  /// </summary>
  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
  public class SaveAttribute:Attribute
  {

  }

  public class SaveAsStringAttribute:Attribute
  {

  }
}
