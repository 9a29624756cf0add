/*
 * Holds one promoted app's details and exposes them through read-only accessors. It also draws the
 * app's icon as a clickable tile and converts the entry to a dictionary while saving its icon
 * image.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NewsAppPiece
{
	int id;
	Texture2D iconImage;
	string nameText;
	string gameTitle;
	string infoText;
	string itunesId;
	string googleId;
	
	public NewsAppPiece(int id, string nameText, string gameTitle, string infoText, Texture2D iconImage, string itunesId, string googleId)
	{
		this.id = id;
		this.nameText = nameText;
		this.gameTitle = gameTitle;
		this.infoText = infoText;
		this.iconImage = iconImage;
		this.itunesId = itunesId;
		this.googleId = googleId;
	}
	
	public virtual int ID()
	{
		return id;
	}
	
	public virtual string Name()
	{
		return nameText;
	}
	
	public virtual string GameTitle()
	{
		return gameTitle;
	}
	
	public virtual string Info()
	{
		return infoText;
	}
	
	public virtual Texture2D Icon()
	{
		return iconImage;
	}

	public virtual string ItunesID()
	{
		return itunesId;
	}
	
	public virtual string GoogleID()
	{
		return googleId;
	}
	
	/// <summary>
	/// An invisible button sits under the icon so the whole icon is clickable, and the title label
	/// below extends 64 pixels past each side. Returns true on the GUI pass where the tile is
	/// clicked.
	/// </summary>
	public virtual bool IconUI(Rect rect)
	{
		bool ret = false;
		if(GUI.Button(rect, string.Empty, GUI.skin.GetStyle("empty")))
		{
			ret = true;
		}
		GUI.DrawTexture(rect, Icon() as Texture, ScaleMode.ScaleToFit);
		
		GUI.Label(new Rect(rect.x - 64, rect.max.y, rect.width + 128, 24), gameTitle, GUI.skin.GetStyle("miniBlackTextLabel"));
		return ret;
	}
	
	public virtual Dictionary<string, object> ToDict()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// The id is stored as a string, not an int.
		data.Add("appId", id.ToString());
		data.Add("nameText", nameText);
		data.Add("gameTitle", gameTitle);
		data.Add("infoText", infoText);
		// The icon name and the saved image share the key "appIcon_" plus the id, so id 7 gives
		// "appIcon_7" in both.
		data.Add("iconImageName", "appIcon_"+id.ToString());
		data.Add("itunesId", itunesId);
		data.Add("googleId", googleId);
		
		StaticController.SaveImageToDrive(iconImage, "appIcon_"+id.ToString());
		return data;
	}
}
