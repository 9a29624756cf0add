using System.Collections.Generic;

[System.Serializable]
/// <summary>
/// Class for updating currencies.
/// Can generate request and read response
/// </summary>
public class CurrencyUpdate {

	public string transactionGUID;
	public string currencyTag;
	public int modification;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="transactionGUID">Transaction unique identifer</param>
	/// <param name="currencyTag">Currency tag</param>
	/// <param name="modification">Amount to modfy by</param>
	public CurrencyUpdate(string transactionGUID, string currencyTag, int modification) {
		this.transactionGUID = transactionGUID;
		this.currencyTag = currencyTag;
		this.modification = modification;
	}
	
	/// <summary>
	/// Constructor specialized for reading responses
	/// </summary>
	/// <param name="dict">Dictionary containing all the fields in the response</param>
	public CurrencyUpdate(Dictionary<string, object> dict) {
		// Uses the same keys as ToDict. A missing key throws KeyNotFoundException, and a value
		// that is not a string becomes null.
		transactionGUID = dict[StaticController.instance.TransactionGuidFormat()] as string;
		currencyTag = dict[APIStrings.currencyTag.ToString()] as string;
		
		int parsed = 0; // try parsing
		// Only a string value parses. If parsing fails or the value is not a string, modification
		// stays 0.
		if(int.TryParse (dict[APIStrings.modification.ToString ()] as string, out parsed))
			this.modification = parsed;
	}
	
	/// <summary>
	/// Gets a dictionary containing all the data of this object, for generating a request
	/// </summary>
	/// <returns>Dictionary object with the data</returns>
	public virtual Dictionary<string, object> ToDict() {
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add(StaticController.instance.TransactionGuidFormat(), transactionGUID);
		dict.Add (APIStrings.currencyTag.ToString (), currencyTag);
		// modification goes in as a boxed int, while the reading constructor expects a string.
		dict.Add (APIStrings.modification.ToString (), modification);
		return dict;
	}
}
