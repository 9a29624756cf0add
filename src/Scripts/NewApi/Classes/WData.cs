/*
 * Carries one network request, either a WWW or a UnityWebRequest, with its parsed response
 * dictionary, success flag, error type and the user id it belongs to. The WWW-based constructors
 * create a WWW with an empty URL, while the UnityWebRequest ones leave mWWW null. Every
 * constructor starts with an empty response, false success and the NotStarted error type.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;

[System.Serializable]
public class WData {
	public WWW mWWW;
	public Dictionary<string, object> mResponse;
	public bool mIsSuccessful;
	public WDataErrorType mErrorType = WDataErrorType.NotStarted;
	public int mUserId;

	public UnityWebRequest webRequest;

	public WData (){
		mWWW = new WWW(string.Empty);
		mResponse = new Dictionary<string, object>();
		mIsSuccessful = false;
		mErrorType = WDataErrorType.NotStarted;
		mUserId = 0;
	}
	public WData (int userId){
		mWWW = new WWW(string.Empty);
		mResponse = new Dictionary<string, object>();
		mIsSuccessful = false;
		mErrorType = WDataErrorType.NotStarted;
		mUserId = userId;
	}

	public WData (UnityWebRequest webRequest){
		mWWW = null;
		this.webRequest = webRequest;
		mResponse = new Dictionary<string, object>();
		mIsSuccessful = false;
		mErrorType = WDataErrorType.NotStarted;
		mUserId = 0;
	}
	public WData (UnityWebRequest webRequest, int userId){
		mWWW = null;
		this.webRequest = webRequest;
		mResponse = new Dictionary<string, object>();
		mIsSuccessful = false;
		mErrorType = WDataErrorType.NotStarted;
		mUserId = userId;
	}
	public virtual bool CorrectUser ( ) 
	{
		bool retval = true;
		// A user id of 0 or below means no owner, so the check passes; otherwise it must equal the
		// current player id.
		if ( mUserId > 0 && StaticController.instance.GetPlayerID () != mUserId )
			retval = false;
		return retval;
	}
}
