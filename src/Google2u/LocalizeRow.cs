/*
 * Holds one row of a two-column English and Japanese table and returns each value by position or
 * by column ID. Any unknown position or ID gives an empty string.
 */
using System;

namespace Google2u
{
	[System.Serializable]
	public class LocalizeRow
		: IGoogle2uRow
	{
		public string _en; // en
		public string _ja; // ja
		
		/// <summary>
		/// The key argument is not stored, and a null English or Japanese value throws here when it
		/// is trimmed.
		/// </summary>
		public LocalizeRow(
			string __Key
			, string __en
			, string __ja
			)
		{
			_en = __en.Trim();
			_ja = __ja.Trim();
		}

		/// <summary>
		/// Implements IGoogle2uRow.Length
		/// </summary>
		public int Length { get { return 2; } }
		/// <summary>
		/// Implements IGoogle2uRow indexer
		/// </summary>
		public string this[int i]
		{
			get
			{
				return GetStringDataByIndex(i);
			}
		}
		public string GetStringDataByIndex( int index )
		{
			string ret = string.Empty;
			// Index 0 maps to English and index 1 to Japanese, matching the Length of 2.
			switch( index )
			{
				case 0: ret = _en.ToString(); break;
				case 1: ret = _ja.ToString(); break;
			}
			return ret;
		}
		public string GetStringData( string colID )
		{
			string ret = string.Empty;
			switch( colID )
			{
				case "en": ret = _en.ToString(); break;
				case "ja": ret = _ja.ToString(); break;
			}
			return ret;
		}

		public override string ToString()
		{
			string ret = string.Empty;
			// The result has a trailing space, as in "{en : Hi} {ja : X} ".
			ret += "{en : " + _en.ToString() + "} ";
			ret += "{ja : " + _ja.ToString() + "} ";
			return ret;
		}
	}
}
