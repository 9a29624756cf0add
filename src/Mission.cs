using UnityEngine;
using System.Collections.Generic;
using System;


[System.Serializable]
/// <summary>
/// A model (MVC) of a Mission. Should match server side API thing. 
/// </summary>
public class Mission {
	public string id;
	public string segmentTitle;
	public string segmentTag;
	public string segmentGameName;
	public int segmentGameLevel;
	public DateTime createdTime;
	public Quest associatedQuest;
	public bool completed;
	public string segmentDisplayName;
	
	public bool prepared; /// Has this mission been "prepared by the client" (read: is the user a member of the appropriate quest/mission group).
	
	public Mission(string id, string segmentTag, DateTime createdTime) {
		segmentTitle = string.Empty;
		this.id = id;
		this.segmentTag = segmentTag;
		this.createdTime = createdTime;
		segmentDisplayName = string.Empty;
		associatedQuest = null; // Don't associate quests automagically because there could be more than one of them.
		ParseSegment();
	}
	
	public Mission(string id, string segmentTag, DateTime createdTime, string segmentDisplayName) {
		segmentTitle = string.Empty;
		this.id = id;
		this.segmentTag = segmentTag;
		this.createdTime = createdTime;
		this.segmentDisplayName = segmentDisplayName;
		associatedQuest = null; // Don't associate quests automagically because there could be more than one of them.
		ParseSegment();
	}
	
	public Mission(Dictionary<string,object> dict) {
		// Under the new backend missionSegmentID wins over id. With neither key present, id stays
		// null.
		if(StaticController.instance.usingNewBackend && dict.ContainsKey(APIStrings.missionSegmentID.ToString())) {
			id = dict[APIStrings.missionSegmentID.ToString()].ToString() as string;	
		}
		else if(dict.ContainsKey(APIStrings.id.ToString())) {
			id = dict[APIStrings.id.ToString()].ToString() as string;
		}

		if(StaticController.instance.usingNewBackend) {
			// The indexer is used without a ContainsKey check, so a missing key throws here.
			segmentTag = dict[APIStrings.segmentName.ToString()] as string;
		}
		else {
			segmentTag = dict[APIStrings.segmentTag.ToString()] as string;
		}
		
		if(dict.ContainsKey(APIStrings.segmentName.ToString())) {
			segmentTitle = dict[APIStrings.segmentName.ToString()] as string;
		}
		else {
			segmentTitle = string.Empty;
		}
		
		if(dict.ContainsKey(APIStrings.segmentDisplayName.ToString())) {
			segmentDisplayName = dict[APIStrings.segmentDisplayName.ToString()] as string;
		}
		else {
			segmentDisplayName = string.Empty;
		}
		
		createdTime = new DateTime();
		// Without a value, createdTime keeps the default DateTime. DateTime.Parse uses the current
		// culture and throws on text it cannot read.
		if(dict.ContainsKey(APIStrings.createdTime.ToString()) && dict[APIStrings.createdTime.ToString()] != null) {
			string strDate = dict[APIStrings.createdTime.ToString()] as string;
			createdTime = DateTime.Parse(strDate);
		}
		associatedQuest = null; // Don't associate quests automagically because there could be more than one of them.
		// This must come last, because ParseSegment reads segmentTag and segmentTitle.
		// ParseSegment is virtual, so an override runs before any derived constructor body.
		ParseSegment();
	}
	
	/// <summary>
	/// The last two characters are the level and the rest is the game name, so "abc07" gives "abc"
	/// and 7. A source shorter than two characters throws. If the last two characters are not
	/// digits, segmentGameLevel ends up 0 and a log line is written.
	/// </summary>
	public virtual void ParseSegment() {
		string tmp = null;
		if(!StaticController.instance.usingNewBackend) {
			segmentGameName = segmentTag.Remove(segmentTag.Length - 2);
			tmp = segmentTag.Substring(segmentTag.Length - 2);
		}
		else {
			// The new backend prefers segmentTitle. The first two constructors leave it empty, so
			// segmentTag is used there.
			string source = string.IsNullOrEmpty(segmentTitle) ? segmentTag : segmentTitle;
			segmentGameName = source.Remove(source.Length - 2); 
			tmp = source.Substring(source.Length - 2);
		}
		if(!int.TryParse(tmp, out segmentGameLevel)) {
			Debug.Log("could not parse game level (" + segmentTitle + ")");
		}
	}
}
