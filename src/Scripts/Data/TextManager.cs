/*
 * Holds two string tables, a general one and a school-service one, each built from a TextAsset
 * whose lines alternate key then value, and returns strings by key. LoadLanguage must succeed
 * before either getter is called, because the tables stay null until then. Both tables are rebuilt
 * together on each successful load.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
[Serializable]
public class TextManager : MonoBehaviour
{
	private Hashtable textTable;
	private Hashtable textTableSchoolService;
	public TextAsset langEnglish;
	public TextAsset langSwedish;
	public TextAsset langEnglishSchoolService;
	public TextAsset langSwedishSchoolService;
	public TextAsset currentLanguage;
	public TextAsset currentLanguageSchoolService;
	public virtual bool LoadLanguage(TextAsset textAsset, TextAsset textAssetSchoolService)
	{
		// Both assets are required; if either is null, nothing changes and the previously loaded
		// tables stay in use.
		if (textAsset != null && textAssetSchoolService != null)
		{
			currentLanguage = textAsset;
			currentLanguageSchoolService = textAssetSchoolService;
			textTable = PopulateHashTable(textTable, textAsset);
			textTableSchoolService = PopulateHashTable(textTableSchoolService, textAssetSchoolService);
			return true;
		}
		Debug.Log("Language file not found.");
		return false;
	}
	private Hashtable PopulateHashTable(Hashtable table, TextAsset textAsset)
	{
		if (table == null)
		{
			table = new Hashtable();
		}
		table.Clear();
		StringReader reader = new StringReader(textAsset.text);
		string key = null;
		string value = null;
		while (true)
		{
			// Lines are read in pairs, key first and then value, so a final key line with no value
			// line after it ends the loop and is dropped.
			key = reader.ReadLine();
			value = reader.ReadLine();
			string val = value;
			if (value != null)
			{
				// Regex.Unescape turns escape sequences written in the file, such as \n, into real
				// characters.
				val = Regex.Unescape(value);
			}
			if (key == null || val == null)
			{
				break;
			}
			// On a duplicate key the first value is kept and later ones are ignored.
			if (!table.ContainsKey(key))
			{
				table.Add(key, val);
			}
		}
		reader.Close();
		return table;
	}
	public virtual string GetText(string key)
	{
		// A missing key returns the "keyMissing!" marker instead of throwing.
		if (!textTable.ContainsKey(key))
		{
			Debug.Log("Key " + key + "doesn't exist!");
			return "keyMissing!";
		}
		return textTable[key].ToString();
	}
	public virtual string GetTextSchoolService(string key)
	{
		if (!textTableSchoolService.ContainsKey(key))
		{
			Debug.Log("Key " + key + "doesn't exist!");
			return "keyMissing!";
		}
		return textTableSchoolService[key].ToString();
	}
}
