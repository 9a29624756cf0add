/*
 * Holds one news item (texts, up to three images, posting date and optional app-store IDs) and
 * draws it with immediate-mode GUI in three layouts: a small list banner, a big featured banner
 * and a full selected view. The two banner methods report a click only when the caller says no
 * scroll has started, so drags in a scroll view don't count as taps. Passing a featured image to
 * the constructor is what marks the item as featured. ToDict packs the fields into a dictionary
 * for the server and also saves the images to disk under id-based names that match the names it
 * puts in the dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class NewsPiece{
	/// <summary>
	/// Stays -1 until a constructor sets it; the id also keys the saved image names in ToDict.
	/// </summary>
	int id = -1;
	Texture2D bannerImage;
	Texture2D selectedImage;
	Texture2D featuredImage;
	string headerText;
	string breadText;
	
	bool userRead;
	
	DateTime datePosted;
	
	bool featured = false;
	
	bool isApp = false;
	string itunesId;
	string googleId;
	
	//Scrolling
	Vector2 scrollPosition = Vector2.zero;
	
	public NewsPiece(int id, string headerText, string breadText){
		this.id = id;
		this.headerText = headerText;
		this.breadText = breadText;
		this.bannerImage = null;
	}
	public NewsPiece(int id, string headerText, string breadText, Texture2D bannerImage, Texture2D selectedImage, Texture2D featuredImage, DateTime datePosted){
		this.id = id;
		this.headerText = headerText;
		this.breadText = breadText;
		this.bannerImage = bannerImage;
		this.selectedImage = selectedImage;
		this.datePosted = datePosted;
		// featured only becomes true here, so items from the short constructor or with a null
		// featured image get no big banner image and no featured entry in ToDict.
		if(featuredImage != null){
			this.featuredImage = featuredImage;
			featured = true;
		}
	}
	
	public virtual int ID(){
		return id;
	}
	public virtual bool GetFeatured(){
		return featured;
	}
	public virtual string HeaderText(){
		return headerText;
	}
	public virtual string BreadText(){
		return breadText;
	}
	public virtual Texture2D BannerImage(){
		return bannerImage;
	}
	public virtual DateTime DatePosted(){
		return datePosted;
	}
	
	/*
	 * If this is an app-banner, mark it with iTunes- and Google Play-ID's.
	 */
	public virtual void SetIsApp(string itunesId, string googleId){
		// Nothing here clears isApp once set.
		isApp = true;
		this.itunesId = itunesId;
		this.googleId = googleId;
	}
	public virtual bool IsApp(){
		return isApp;
	}
	public virtual string ItunesID(){
		return itunesId;
	}
	public virtual string GoogleID(){
		return googleId;
	}
	
	/*
	 * GUI for the small within the scrollable news menu.
	 */
	public virtual bool SmallBannerGUI(float startX, float startY, Vector2 controlSize, int index, bool scrollStarted){
		bool hasClicked = false;
		
		Rect controlArea = new Rect(startX, startY, controlSize.x, controlSize.y);
		
		float bannerWidth = 164;
		float bannerHeight = 180;
		float imageStartX = 0;
		
		// Rects inside the group are relative to controlArea, so inner areas start at 0,0.
		GUI.BeginGroup(controlArea);
		
		Rect innerArea = new Rect(0, 0, controlArea.width, controlArea.height);
		
		// The full-size button with the invisible style is drawn first so the box, text and image
		// drawn after it sit on top; its press is ignored while scrollStarted is true.
		if (GUI.Button(innerArea, string.Empty, GUI.skin.GetStyle("empty")) && !scrollStarted){
			Debug.Log("Klickade på nyhet ");
			hasClicked = true;
		}
		GUI.Label(innerArea, string.Empty, GUI.skin.GetStyle("newsBlueBoxSlice"));
		
		// The header takes the left half of the box; imageStartX, which is 0, serves as the
		// vertical offset.
		Rect headerArea = new Rect(24, imageStartX + 16, controlArea.width * 0.5f, bannerHeight);
		GUI.Label(headerArea, HeaderText(), GUI.skin.GetStyle("newsContentTextLabel"));
		
		if (bannerImage != null){
			// The banner is right-aligned: in a 600-wide control it spans x 436 to 600 and is 180
			// high.
			Rect bannerArea = new Rect(controlArea.width - bannerWidth, imageStartX, bannerWidth, bannerHeight);
			GUI.DrawTexture(bannerArea, bannerImage, ScaleMode.ScaleToFit);
			GUI.Label(bannerArea, string.Empty, GUI.skin.GetStyle("newsImageShadow"));
		}
		
		GUI.EndGroup();
		
		return hasClicked;
	}
	
	/*
	 * GUI for the big banner on the opening window.
	 */
	public virtual bool BigBannerGUI(Vector2 controlSize, bool scrollStarted){
		bool hasClicked = false;
		
		Rect controlArea = new Rect(0, 0, controlSize.x, controlSize.y);
		
		GUI.BeginGroup(controlArea);
		
		Rect innerArea = new Rect(0, 0, controlArea.width, controlArea.height);
		if (GUI.Button(innerArea, string.Empty, GUI.skin.GetStyle("empty")) && !scrollStarted){
			hasClicked = true;
		}
		// The backdrop is drawn before the image, so the margins ScaleToFit leaves show it.
		GUI.Label(innerArea, string.Empty, GUI.skin.GetStyle("emptyBlack"));
		
		if (featuredImage != null){
			GUI.DrawTexture(innerArea, featuredImage, ScaleMode.ScaleToFit);
		}
		
		GUI.EndGroup();
		
		return hasClicked;
	}
	
	/*
	 * GUI for when a window is selected.
	 */
	public virtual void SelectedGUI(Rect rect){
		GUI.BeginGroup(rect);
		float sideMargin = 64;
		float topMargin = 96;
		
		string datePostedString = string.Format("{0:yyyy:MM:dd}", datePosted);
		Rect dateArea = new Rect(sideMargin/2, 32, 256, 32);
		GUI.Label(dateArea, datePostedString, GUI.skin.GetStyle("smallBlackTextLabel"));
		
		//Whitebox
		GUI.Label(new Rect(sideMargin/2, 64, rect.width-sideMargin, rect.height-128), string.Empty, GUI.skin.GetStyle("newsWhiteBoxSlice"));
		float selectedImgWidth = 362;
		//Selected image
		if (selectedImage != null){
			// The selected image is fixed at 362 by 511 against the right margin, while header and
			// body text take the left half.
			Rect imageArea = new Rect(rect.width-sideMargin-selectedImgWidth, 96, selectedImgWidth, 511);
			GUI.DrawTexture(imageArea, selectedImage, ScaleMode.ScaleToFit);
			GUI.Label(imageArea, string.Empty, GUI.skin.GetStyle("newsSelectedImageShadow"));
		}
		
		Rect headerArea = new Rect(sideMargin, 96, rect.width*0.5f, 32);
		GUI.Label(headerArea, HeaderText(), GUI.skin.GetStyle("newsSelectedHeaderText"));
		
		// The measured header height places the body text: with a 40-high header, textY is 96 + 40
		// + 24 = 160, and the text fills the rest of the group.
		Vector2 headerSize = GUI.skin.GetStyle("newsSelectedHeaderText").CalcSize(new GUIContent(HeaderText()));
		
		float textY = topMargin + headerSize.y + 24;
		
		Rect textArea = new Rect(sideMargin, textY, rect.width*0.5f, rect.height-textY);
		
		GUI.Label(textArea, BreadText(), GUI.skin.GetStyle("newsContentTextLabel"));
		
		GUI.EndGroup();
	}
	
	
	/*
	 * Methods for communicating with the Server.
	 */
	public virtual Dictionary<string, object> ToDict(){
		// Image names sent here match the names passed to SaveImageToDrive below, each suffixed
		// with the id; the date pattern puts asterisks between the time fields.
		Dictionary<string, object> data = new Dictionary<string, object>{
			{"newsId", id.ToString()}, {"headerText", headerText},
			{"breadText", breadText},
			{"headerImageName", "newsBannerImage_" + id.ToString()}, {"selectedImageName", "newsSelectedImage_" + id.ToString()},
			{"datePosted", string.Format("{0:yyyy:MM:dd HH*mm*ss}", datePosted)}
		};
		
		// The featured image is saved, and its name sent, only for featured items.
		if (featured){
			data.Add("featuredImageName", "newsFeaturedImage_" + id.ToString());
			StaticController.SaveImageToDrive(featuredImage, "newsFeaturedImage_" + id.ToString());
		}
		
		if (isApp){
			// is_app is always sent, true or false, while the store IDs go out only for apps.
			data.Add("is_app", true);
			data.Add("apple_id", itunesId);
			data.Add("play_id", googleId);
		}
		else {
			data.Add("is_app", false);
		}
		
		// Banner and selected images are saved for every item, whatever its featured or app
		// status.
		StaticController.SaveImageToDrive(bannerImage, "newsBannerImage_" + id.ToString());
		StaticController.SaveImageToDrive(selectedImage, "newsSelectedImage_" + id.ToString());
		
		return data;
	}
}
