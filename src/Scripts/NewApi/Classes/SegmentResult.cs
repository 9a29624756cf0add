/*
 * Holds one segment result and converts it to and from a string-keyed dictionary. Keys come from
 * APIStrings names, and the transaction key comes from
 * StaticController.instance.TransactionGuidFormat().
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SegmentResult  {

	public string transactionGUID;

	public string segmentTag;

	public int numberOfLevels;

	public int numberOfTries;

	public string missionId;

	public SegmentResult ( string transactionGUID, string segmentTag, int numberOfLevels, int numberOfTries, string missionId)
	{
		this.transactionGUID = transactionGUID;
		this.segmentTag = segmentTag;
		this.numberOfLevels = numberOfLevels;
		this.numberOfTries = numberOfTries;
		this.missionId = missionId;
	}
	public SegmentResult ( string transactionGUID, string segmentTag, int numberOfLevels, int numberOfTries)
	{
		this.transactionGUID = transactionGUID;
		this.segmentTag = segmentTag;
		this.numberOfLevels = numberOfLevels;
		this.numberOfTries = numberOfTries;
		// Without a mission, the mission id is the name of APIStrings.noMission.
		missionId = APIStrings.noMission.ToString ();
	}
	public SegmentResult ( Dictionary<string, object> dict)
	{
		// The indexer throws if any expected key is absent.
		transactionGUID = dict [StaticController.instance.TransactionGuidFormat ()] as string;
		segmentTag = dict [APIStrings.segmentTag.ToString ()] as string;
		int nol = 0;
		// Counts are read as strings; a value that is not a string or does not parse leaves the
		// count at 0.
		if ( int.TryParse( ( dict [APIStrings.numberOfLevels.ToString ()] as string ) , out nol ) )
			numberOfLevels = nol;
		int not = 0;
		if ( int.TryParse( (dict [APIStrings.numberOfTries.ToString ()] as string), out not ) )
			numberOfTries = not;
		missionId = dict [APIStrings.missionId.ToString ()] as string;
	}
	public virtual Dictionary<string,object> ToDict ( )
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add (StaticController.instance.TransactionGuidFormat(),transactionGUID);

		dict.Add (APIStrings.segmentTag.ToString (),segmentTag);

		// Counts are added as int values.
		dict.Add ( APIStrings.numberOfLevels.ToString (),numberOfLevels);

		dict.Add ( APIStrings.numberOfTries.ToString (),numberOfTries);

		dict.Add ( APIStrings.missionId.ToString (),missionId);
		return dict;
	}

}
