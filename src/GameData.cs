using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// The Model (MVC) of the data sent to the center.
/// </summary>
[Serializable]
public class GameData {
	public DateTime timestamp;
	public Dictionary<string,object> data;
	public int order;					//Used for Hamster Farm to determine order of doors for a mission
	public string deviceToken;
	
	public List<object> mergedGameDataToRemove;
	
	public GameData(DateTime timestamp, Dictionary<string,object> data, int order, string deviceToken) {
		this.timestamp = timestamp;
		this.data = data;
		this.order = order;
		this.deviceToken = deviceToken;
	}
	
	/// <summary>
	/// Leaves timestamp at DateTime.MinValue.
	/// </summary>
	public GameData(Dictionary<string,object> data, int order, string deviceToken) {
		this.data = data;
		this.order = order;
		this.deviceToken = deviceToken;
	}
	
	public GameData(Dictionary<string,object> data, int order, string deviceToken, List<object> mergedGameDataToRemove) {
		this.data = data;
		this.order = order;
		this.deviceToken = deviceToken;
		this.mergedGameDataToRemove = mergedGameDataToRemove;
	}
	
	/// <summary>
	/// Construct from the state of a game.
	/// </summary>
	public GameData(Dictionary<string,object> dict) {
		// Stays DateTime.MinValue if the key is missing, and a failed TryParse also resets it to
		// MinValue.
		timestamp = new DateTime();
		if(dict.ContainsKey(APIStrings.timestamp.ToString())) {
			string strDate = dict[APIStrings.timestamp.ToString()] as string;
			DateTime.TryParse(strDate, out timestamp);
		}
		
		int tmp = -1;
		// Order may arrive as a string or a number. A non-string gives TryParse null, so it falls
		// back to Convert. Missing order, data or deviceToken keys make indexing throw.
		if(int.TryParse(dict[APIStrings.order.ToString()] as string, out tmp)) {
			order = tmp;
		}
		else {
		order = Convert.ToInt32(dict [APIStrings.order.ToString ()]);
		}
		// A value of another type becomes null instead of throwing.
		data = dict [APIStrings.data.ToString ()] as Dictionary<string,object>;
		deviceToken = dict [APIStrings.deviceToken.ToString ()] as string;
		
	}
	
	/// <summary>
	/// Convert this into a format for sending over the API.
	/// </summary>
	public virtual Dictionary<string,object> ToDict() {
		Dictionary<string,object> dict = new Dictionary<string, object>();
		dict.Add(APIStrings.timestamp.ToString(), timestamp.ToString(StaticController.standardDateFormat));
		dict.Add(APIStrings.data.ToString(), data);
		dict.Add(APIStrings.order.ToString(), order);
		dict.Add(APIStrings.deviceToken.ToString(), deviceToken);
		// May be null, and the dictionary constructor never reads this key back.
		dict.Add(APIStrings.mergedGameDataToRemove.ToString (), mergedGameDataToRemove);
		return dict;
	}
}
