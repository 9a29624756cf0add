/*
 * Loads a news feed and a list of other apps, shows them in a scrolling Unity IMGUI page, and
 * sends store and rating links through an age-check gate. At Start, two coroutines each download
 * JSON with a 10-second timeout and build NewsPiece and NewsAppPiece objects, fetching their
 * images one at a time. Each sequence then writes its list back to PlayerPrefs through
 * PlayerPrefsHandle. Public *Local methods rebuild the same lists from that saved JSON and from
 * images on the drive. NewsMainUI must be called from an OnGUI pass. It switches between the
 * scroll list, one selected article and the gate using selectedNewsPiece and parentalGateMode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class NewsManager : MonoBehaviour
{
    public Texture2D defaultNewsButtonImage;
    /// <summary>
    /// Fallback icons for locally loaded apps, picked by list position, and the source of this
    /// game's own icon in the rating banner.
    /// </summary>
    public Texture2D[] imageToSave = new Texture2D[3];
    public Texture2D[] appIcons = new Texture2D[5];
    public TextAsset jsonNewsFile;
    public TextAsset jsonAppFile;
    public string languageString;

    /// <summary>
    /// Stays null when no object tagged StaticController exists at Start, and the gate, rating and
    /// scroll UI all read text through it.
    /// </summary>
    private TextManager textManager;
    
    private Rect newsScrollRect;

    private MenuController menuController;
    /// <summary>
    /// Shared scroll state: NewsScrollArea feeds m_position into GUI.BeginScrollView, and
    /// ValidateClick compares it against scrollClickStart.
    /// </summary>
    private ScrollInput newsScroll = new ScrollInput();
    private List<NewsPiece> newsList = new List<NewsPiece>();
    private List<NewsAppPiece> appList = new List<NewsAppPiece>();
    private int selectedNewsPiece = -1; //-1 means no news piece selected
    /// <summary>
    /// -1 means the gate is closed, 0 means it was opened for rating this game, and 1 means it was
    /// opened for another app's store page.
    /// </summary>
    private int parentalGateMode = -1;
    /// <summary>
    /// Store ids handed to StaticController.OpenStore when the gate passes, and cleared whenever
    /// the gate closes.
    /// </summary>
    private string selectedAppItunesId = string.Empty;
    private string selectedAppGoogleId = string.Empty;

    private Vector2 appScrollPosition = Vector2.zero;

    /// <summary>
    /// Up to four digits read from the on-screen keyboard, holding the birth year typed into the
    /// gate.
    /// </summary>
    private string passField = string.Empty;
    private TouchScreenKeyboard keyboard;
    private bool passFieldActive;
    /// <summary>
    /// Set by a tap outside the gate's input box; NewsMainUI then closes the keyboard at the end of
    /// the GUI pass.
    /// </summary>
    private bool doCloseKeyboard;
    private string defaultNewsButtonText = "News";

    public Texture2D newsBackground;
    public Texture2D topBackground;
    public Texture2D topBanner;
    public Texture2D topFlag;
    public Texture2D newsTexture;
    public Texture2D newsMask;
    public Texture2D selectedNewsBackground;
    public Texture2D newsObranorLogo;
    public Texture2D headlineShadow;
    public Texture2D blackBackArrow;
    public Texture2D blackImage;
    private Texture2D imageToDisplay;
    /// <summary>
    /// Built in Start from newsTexture cut by newsMask, and used as the fallback for any header,
    /// selected or featured image that fails to load.
    /// </summary>
    private Texture2D maskedNewsTexture;

    private bool newsSuccessfullyDownloaded = false;
    private bool appsSuccessfullyDownloaded = false;
    private bool importComplete = false;

    /// <summary>
    /// Both counts stay -1 until the online parsers set them, and NewsScrollArea keeps the fixed
    /// totalScrollHeight until both are known.
    /// </summary>
    private int appPiecesDownloaded = -1;
    private int newsPiecesDownloaded = -1;
    /// <summary>
    /// Scroll content height used while the online counts are still unknown.
    /// </summary>
    private int totalScrollHeight = 2000;
    /// <summary>
    /// Height of the top banner: 88 normally, and 120 when StaticController.iPhoneCheck is set in
    /// NewsMainUI.
    /// </summary>
    private int headerHeight = 88;
    /// <summary>
    /// Scroll offset captured on mouse-down in Update, so that ValidateClick can tell a tap from a
    /// drag.
    /// </summary>
    private float scrollClickStart;

    public Texture2D ratingBannerRepeating;

    /// <summary>
    /// True only while the gate is open for the rating link, so a passing year marks the game as
    /// rated instead of tracking a store visit.
    /// </summary>
    private bool preparingToRate = false;
    private bool showRatingBanner = false;
    private float ratingStarTilt = 0;
    /// <summary>
    /// Set by OpenNewsPage to run a short automatic scroll toward the rating banner;
    /// focusingRatingCounter counts its seconds.
    /// </summary>
    private bool focusingRatingBanner = false;
    private float focusingRatingCounter = 0;

    /// <summary>
    /// Limits headline tracking in NewsScrollArea to one event for the lifetime of this component.
    /// </summary>
    private bool trackedHeadline = false;

    public void Awake()
    {
        // Looks the component up by type name on this same GameObject. A MenuController must sit
        // beside this script, because the promo button and home button call it without a null
        // check.
        menuController = gameObject.GetComponent("MenuController") as MenuController;
    }

    public void Start()
    {
        if (GameObject.FindWithTag("StaticController") != null)
            textManager = StaticController.instance.textManager;

        // The masked fallback texture is made before the download coroutines start, because the
        // image parsers substitute it for failed downloads.
        maskedNewsTexture = StaticController.CreateUsingMaskAlpha(newsTexture, newsMask);

        // Without the StaticController singleton nothing is downloaded, so both lists stay empty
        // unless the *Local methods are called.
        if (StaticController.instance)
        {
            StartCoroutine(CreateNewsSequence());
            StartCoroutine(CreateAppsSequence());
        }
    }

    /// <summary>
    /// Waits one frame end, runs the whole news download and parse, then saves newsList. The save
    /// happens whether or not the download succeeded, so a failed fetch saves whatever newsList
    /// already held.
    /// </summary>
    private IEnumerator CreateNewsSequence()
    {
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(RetrieveNewsFromServer());
        if (newsSuccessfullyDownloaded)
            Debug.Log("News loaded online");
        SaveNewsAsLocalJson();

    }

    /// <summary>
    /// The same sequence for apps: wait, download and parse, then save appList to PlayerPrefs even
    /// if the download failed.
    /// </summary>
    private IEnumerator CreateAppsSequence()
    {
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(RetrieveAppsFromServer());
        if (appsSuccessfullyDownloaded)
            Debug.Log("Apps loaded online");
        SaveAppsAsLocalJson();
    }

    /// <summary>
    /// Linear search that matches on NewsPiece.ID() only. Other fields are ignored, so two pieces
    /// with equal ids count as the same piece.
    /// </summary>
    public bool NewsPieceAlreadyExists(NewsPiece piece)
    {
        bool alreadyExists = false;
        for (int index = 0; index < newsList.Count; index++)
        {
            if (newsList[index].ID() == piece.ID())
            {
                alreadyExists = true;
                break;
            }
        }

        return alreadyExists;
    }

    /// <summary>
    /// Linear search by NewsAppPiece.ID(). Both app parsers use it so that an id already in appList
    /// is not added a second time.
    /// </summary>
    public bool AppAlreadyExists(NewsAppPiece piece)
    {
        bool alreadyExists = false;
        for (int index = 0; index < appList.Count; index++)
        {
            if (appList[index].ID() == piece.ID())
            {
                alreadyExists = true;
                break;
            }
        }

        return alreadyExists;
    }

    /// <summary>
    /// Runs the scroll input every frame. It also restarts the icon wobble for every app once the
    /// wobble arrays exist, which only happens after CreateAppsFromJsonOnline.
    /// </summary>
    public void Update()
    {
        newsScroll.DoUpdate(true);
        if (iconWobbles != null && iconWobbleRoutine != null)
        {
            wobbleCooldown -= Time.deltaTime;
            // wobbleCooldown starts at 3, so the first wobble comes about 3 seconds after the
            // arrays exist and later ones come every 5 seconds. A routine still running for an
            // icon is stopped before its replacement starts.
            if (wobbleCooldown <= 0)
            {
                for (int i = 0; i < iconWobbles.Length; i++)
                {
                    if (iconWobbleRoutine[i] != null)
                        StopCoroutine(iconWobbleRoutine[i]);
                    iconWobbleRoutine[i] = StartCoroutine(WobbleIconRect(i));
                }
                wobbleCooldown = 5.0f;
            }
        }

        if (Input.GetMouseButtonDown(0))
            scrollClickStart = newsScroll.m_position.y;
    }

    /// <summary>
    /// Reads the "promo_&lt;language&gt;" array from the same news JSON and uses only its first
    /// entry for the menu's news button. If the key is missing, the button is left as it is.
    /// </summary>
    public IEnumerator UpdateNewsButtonFromJsonOnline(string json)
    {
        Dictionary<string, object> newsDict = StaticController.DeserializeJSON(json) as Dictionary<string, object>;

        if (newsDict != null && newsDict.ContainsKey("promo_" + languageString))
        {
            List<object> promo = newsDict["promo_" + languageString] as List<object>;
            if (promo.Count > 0)
            {
                Dictionary<string, object> newsPromo = promo[0] as Dictionary<string, object>;
                string breadText = string.Empty;
                string newsButtonUrl = string.Empty;
                
                if (newsPromo.ContainsKey("breadText"))
                    breadText = newsPromo["breadText"] as string;
                if (newsPromo.ContainsKey("newsImageUrl"))
                    newsButtonUrl = newsPromo["newsImageUrl"] as string;


                // A RefTexture carries the downloaded image out of the coroutine, since C#
                // iterator methods cannot take ref or out parameters.
                RefTexture newsImage = new RefTexture();
                if (newsButtonUrl != string.Empty)
                    yield return StartCoroutine(GetImageFromURL(newsButtonUrl, false, newsImage));

                menuController.UpdateNewsButton(newsImage.GetImage(), breadText);
                // The image is saved under the fixed name "newsPromoImage", the same name
                // UpdateNewsButtonLocally loads later.
                StaticController.SaveImageToDrive(newsImage.GetImage(), "newsPromoImage");
            }
            else
            {
                Debug.Log("Update with no promo");
                // An empty promo array clears the button image and text.
                menuController.UpdateNewsButton(null, String.Empty);
            }
        }
    }

    /// <summary>
    /// Offline counterpart of the promo update: it uses the saved promo image, or
    /// defaultNewsButtonImage if none was saved, and always passes empty text.
    /// </summary>
    public void UpdateNewsButtonLocally()
    {
        Texture2D promoImage = StaticController.LoadImageFromDrive("newsPromoImage");
        if (promoImage != null)
        {
            menuController.UpdateNewsButton(promoImage, String.Empty);
        }
        else
        {
            menuController.UpdateNewsButton(defaultNewsButtonImage, String.Empty);
        }
    }

    /// <summary>
    /// Parses the "news_&lt;language&gt;" array into NewsPiece objects. Each piece's header,
    /// selected and featured images are downloaded in turn before the next piece starts. When all
    /// are built, the list is sorted newest first, featured pieces are moved to the front, and the
    /// result replaces newsList.
    /// </summary>
    public IEnumerator CreateNewsPiecesFromJsonOnline(string json)
    {
        List<NewsPiece> tempNewsList = new List<NewsPiece>();
        string itunesId = string.Empty, googleId = string.Empty;
        Dictionary<string, object> newsDict = StaticController.DeserializeJSON(json) as Dictionary<string, object>;
        if (newsDict != null && newsDict.ContainsKey("news_" + languageString))
        {
            List<object> newsPieces = newsDict["news_" + languageString] as List<object>;
            // Stores the raw entry count so NewsScrollArea can size the scroll content, even if
            // later entries fail to build.
            newsPiecesDownloaded = newsPieces.Count;
            for (int index = 0; index < newsPieces.Count; index++)
            {
                bool featured = false;
                string featuredImageURL = string.Empty;
                RefTexture featuredImage = new RefTexture();

                Dictionary<string, object> newsPost = newsPieces[index] as Dictionary<string, object>;

                string idString = "0";
                string headerText = string.Empty;
                string breadText = string.Empty;
                // Fallback when a post has no datePosted, written in the same custom format that
                // ParseExact expects below.
                string dateString = "2016:07:29 15*17*43";
                string headerImageUrl = string.Empty;
                string selectedImageUrl = string.Empty;
                bool isApp = false;

                if (newsPost.ContainsKey("newsId"))
                    idString = newsPost["newsId"] as string;
                if (newsPost.ContainsKey("headerText"))
                    headerText = newsPost["headerText"] as string;
                if (newsPost.ContainsKey("breadText"))
                    breadText = newsPost["breadText"] as string;
                if (newsPost.ContainsKey("datePosted"))
                    dateString = newsPost["datePosted"] as string;
                if (newsPost.ContainsKey("newsImageUrl"))
                    headerImageUrl = newsPost["newsImageUrl"] as string;
                if (newsPost.ContainsKey("selectedImageUrl"))
                    selectedImageUrl = newsPost["selectedImageUrl"] as string;
                // Convert.ToBoolean takes a JSON bool directly. A string is accepted only if it
                // reads as true or false.
                if (newsPost.ContainsKey("is_app"))
                    isApp = Convert.ToBoolean(newsPost["is_app"]);

                // The ids are reset for each app post, so a post without apple_id or play_id gets
                // empty strings rather than the previous post's ids.
                if (isApp)
                {
                    itunesId = string.Empty;
                    googleId = string.Empty;
                    if (newsPost.ContainsKey("apple_id"))
                        itunesId = newsPost["apple_id"] as string;
                    if (newsPost.ContainsKey("play_id"))
                        googleId = newsPost["play_id"] as string;
                }

                // A post counts as featured just because the featuredNews key exists, whatever its
                // value.
                if (newsPost.ContainsKey("featuredNews"))
                {
                    featured = true;
                    featuredImageURL = string.Empty;
                    if (newsPost.ContainsKey("featuredImageUrl"))
                        featuredImageURL = newsPost["featuredImageUrl"] as string;
                }

                int id = -1;
                id = int.Parse(idString);
                if (id == -1)
                    Debug.Log("Could not parse news-id string");

                // Colons separate the date parts and asterisks separate the time parts, so a
                // stored value must match this pattern exactly or ParseExact throws.
                string formatString = "yyyy:MM:dd HH*mm*ss";
                DateTime date = DateTime.ParseExact(dateString, formatString, null);

                RefTexture headerImage = new RefTexture();
                // Header images are the only ones downloaded with applyMask true, so they get
                // newsMask's alpha as well.
                if (headerImageUrl != string.Empty)
                    yield return StartCoroutine(GetImageFromURL(headerImageUrl, true, headerImage));

                if (headerImage.GetImage() == null)
                    headerImage.SetImage(maskedNewsTexture);

                RefTexture selectedImage = new RefTexture();
                if (selectedImageUrl != string.Empty)
                    yield return StartCoroutine(GetImageFromURL(selectedImageUrl, false, selectedImage));

                if (selectedImage.GetImage() == null)
                    selectedImage.SetImage(maskedNewsTexture);

                // Non-featured pieces keep an empty RefTexture, so their featured image passes
                // whatever GetImage() returns for an image that was never set.
                if (featured)
                {
                    if (featuredImageURL != string.Empty)
                        yield return StartCoroutine(GetImageFromURL(featuredImageURL, false, featuredImage));

                    if (featuredImage.GetImage() == null)
                        featuredImage.SetImage(maskedNewsTexture);
                }
                NewsPiece newPiece = new NewsPiece(id, headerText, breadText, headerImage.GetImage(), selectedImage.GetImage(), featuredImage.GetImage(), date);

                if (isApp)
                    newPiece.SetIsApp(itunesId, googleId);

                tempNewsList.Add(newPiece);
            }
            // OrderByDescending is a stable sort, so posts with equal dates keep their JSON order.
            tempNewsList = tempNewsList.OrderByDescending(f => f.DatePosted()).ToList();

            ReorganizeNewsAndPutInNewsList(tempNewsList);
            newsSuccessfullyDownloaded = true;
        }
    }

    /// <summary>
    /// Rebuilds newsList from JSON saved earlier, loading images by name from the drive instead of
    /// by URL. It downloads nothing and leaves newsPiecesDownloaded unchanged.
    /// </summary>
    public void CreateNewsPiecesFromJsonLocal(string json)
    {
        List<NewsPiece> tempNewsList = new List<NewsPiece>();
        Dictionary<string, object> newsDict = StaticController.DeserializeJSON(json) as Dictionary<string, object>;
        string featuredImageName = null;
        if (newsDict != null && newsDict.ContainsKey("news_" + languageString))
        {
            List<object> newsPieces = newsDict["news_" + languageString] as List<object>;
            for (int i = 0; i < newsPieces.Count; i++)
            {
                bool featured = false;
                Texture2D featuredImage = null;

                Dictionary<string, object> newsPost = newsPieces[i] as Dictionary<string, object>;

                string idString = "0";
                string headerText = string.Empty;
                string breadText = string.Empty;
                string dateString = "2016:07:29 15*17*43"; //Placeholder date string
                string headerImageName = string.Empty;
                string selectedImageName = string.Empty;
                bool isApp = false;
            
                if (newsPost.ContainsKey("newsId"))
                    idString = newsPost["newsId"] as string;
                if(newsPost.ContainsKey("headerText"))
                    headerText = newsPost["headerText"] as string;
                if(newsPost.ContainsKey("breadText"))
                    breadText = newsPost["breadText"] as string;
                if (newsPost.ContainsKey("datePosted"))
                    dateString = newsPost["datePosted"] as string;
                if(newsPost.ContainsKey("headerImageName"))
                    headerImageName = newsPost["headerImageName"] as string;
                if (newsPost.ContainsKey("selectedImageName"))
                    selectedImageName = newsPost["selectedImageName"] as string;
                if (newsPost.ContainsKey("featuredImageName"))
                {
                    featured = true;
                    featuredImageName = newsPost["featuredImageName"] as string;
                }
				// Convert.ToBoolean on the string "1" throws a FormatException, so the catch block
				// turns "1" into true and leaves any other string as false.
				if (newsPost.ContainsKey("is_app"))
				{
					try
					{
						isApp = Convert.ToBoolean(newsPost["is_app"]);
					}
					catch (Exception err)
					{
						Debug.Log(err);
						if ((newsPost["is_app"] as string) == "1")
						{
							isApp = true;
						}
					}
				}

                string itunesId = string.Empty;
                string googleId = string.Empty;
				// Accepts either id pair, apple_id/play_id or itunesId/googleId, but only when
				// both keys of a pair are present. Otherwise both ids stay empty.
				if (isApp)
                {
                    if (newsPost.ContainsKey("apple_id") && newsPost.ContainsKey("play_id"))
                    {
                        itunesId = newsPost["apple_id"] as string;
                        googleId = newsPost["play_id"] as string;
                    }
                    else if (newsPost.ContainsKey("itunesId") && newsPost.ContainsKey("googleId"))
                    {
	                    itunesId = newsPost["itunesId"] as string;
	                    googleId = newsPost["googleId"] as string;
                    }
                }

                int id = -1;
                id = int.Parse(idString);
                if (id == -1)
                    Debug.Log("Could not parse news-id string");

                string formatString = "yyyy:MM:dd HH*mm*ss";
                DateTime date = DateTime.ParseExact(dateString, formatString, null);

                // Only the header image falls back to maskedNewsTexture here. The selected and
                // featured images keep whatever LoadImageFromDrive returns.
                Texture2D headerImage = StaticController.LoadImageFromDrive(headerImageName);
                if (headerImage == null)
                    headerImage = maskedNewsTexture;

                Texture2D selectedImage = StaticController.LoadImageFromDrive(selectedImageName);

                if (featured)
                    featuredImage = StaticController.LoadImageFromDrive(featuredImageName);

                NewsPiece newPiece = new NewsPiece(id, headerText, breadText, headerImage, selectedImage, featuredImage, date);

                if (isApp)
                    newPiece.SetIsApp(itunesId, googleId);

                tempNewsList.Add(newPiece);
            }
            tempNewsList = tempNewsList.OrderByDescending(f => f.DatePosted()).ToList(); //Sort pieces in newest to oldest

            ReorganizeNewsAndPutInNewsList(tempNewsList);
        }
    }

    /// <summary>
    /// Rebuilds newsList in two passes. The first adds featured pieces and the second adds the
    /// rest, each keeping the order of list. For example, a date-sorted list A, B(featured), C
    /// becomes B, A, C, so the newest featured piece takes the big banner slot at index 0.
    /// </summary>
    public void ReorganizeNewsAndPutInNewsList(List<NewsPiece> list)
    {
        newsList = new List<NewsPiece>();

        for (int i = 0; i < list.Count; i++)
        {
            NewsPiece newsPiece = list[i];
            if (newsPiece.GetFeatured())
                newsList.Add(newsPiece);
        }
        for (int i = 0; i < list.Count; i++)
        {
            NewsPiece newsPiece = list[i];
            // The Contains check keeps the same object from being added twice when list holds it
            // more than once.
            if (!newsPiece.GetFeatured() && !newsList.Contains(newsPiece))
                newsList.Add(newsPiece);
        }
    }

	/// <summary>
	/// Decides whether an app may be shown. It returns false when googleId is "0", which is the
	/// online parser's default for a missing googleId. It also returns false when googleId equals
	/// this game's own Google Play link from StaticController.GetStoreLink, so the running game is
	/// not listed among the other apps.
	/// </summary>
	public bool CheckAvailability(string itunesId, string googleId)
	{
		string storeLink = StaticController.instance.GetStoreLink((GameID)StaticController.instance.GetGameID(),
			StaticController.instance.language, StaticController.instance.schoolServiceLanguage, StaticController.instance.liteVersion,
			AppStoreType.GooglePlay);

		bool valid = (googleId != "0");
		if(valid){
			valid = googleId != storeLink;
		}

		return valid;
	}

    /// <summary>
    /// Parses "apps_&lt;language&gt;" into NewsAppPiece objects, downloading each icon in turn.
    /// Apps that fail CheckAvailability or have an id already in the list are skipped. Unlike the
    /// news parser, it adds to the existing appList instead of replacing it.
    /// </summary>
    public IEnumerator CreateAppsFromJsonOnline(string json)
    {
        Dictionary<string, object> appDict = StaticController.DeserializeJSON(json) as Dictionary<string, object>;
        if (appDict != null && appDict.ContainsKey("apps_" + languageString))
        {
            List<object> apps = appDict["apps_" + languageString] as List<object>;
            appPiecesDownloaded = apps.Count;
            for (int index = 0; index < apps.Count; index++)
            {
                Dictionary<string, object> app = apps[index] as Dictionary<string, object>;

                string idString = "0";
                string nameText = string.Empty;
                string gameTitle = string.Empty;
                string infoText = string.Empty;
                // The id defaults are "0" rather than empty, so an entry without googleId is
                // rejected by CheckAvailability.
                string itunesId = "0";
                string googleId = "0";
                string appImageUrl = string.Empty;

                if (app.ContainsKey("appId"))
                    idString = app["appId"] as string;
                if (app.ContainsKey("nameText"))
                    nameText = app["nameText"] as string;
                if (app.ContainsKey("gameTitle"))
                    gameTitle = app["gameTitle"] as string;
                if (app.ContainsKey("infoText"))
                    infoText = app["infoText"] as string;
                if (app.ContainsKey("itunesId"))
                    itunesId = app["itunesId"] as string;
                if (app.ContainsKey("googleId"))
                    googleId = app["googleId"] as string;
                if (app.ContainsKey("appImageUrl"))
                    appImageUrl = app["appImageUrl"] as string;

				if (CheckAvailability(itunesId, googleId))
				{
					int id = -1;
					id = int.Parse(idString);
					if (id == -1)
						Debug.Log("Could not parse news-id string");

					RefTexture appImage = new RefTexture();
					if (appImageUrl != string.Empty)
						yield return StartCoroutine(GetImageFromURL(appImageUrl, false, appImage));

					if (appImage.GetImage() == null)
						appImage.SetImage(maskedNewsTexture);

					NewsAppPiece appPiece = new NewsAppPiece(id, nameText, gameTitle, infoText, appImage.GetImage(), itunesId, googleId);
					if (!AppAlreadyExists(appPiece))
						appList.Add(appPiece);
					else
						Debug.Log("This app already exists - dont add to list (From online)");
				}
            }
            // Highest id first. For example, ids 3, 7, 5 are shown in the order 7, 5, 3.
            appList = appList.OrderByDescending(f => f.ID()).ToList(); //Sort pieces in highest to lowest IDs

	        // One wobble value and one routine slot for each shown app. Update wobbles icons only
	        // after these arrays are allocated, and AppArea reads iconWobbles by the same index as
	        // appList.
	        iconWobbles = new float[appList.Count];
	        iconWobbleRoutine = new Coroutine[appList.Count];

            appsSuccessfullyDownloaded = true;
        }
    }

    /// <summary>
    /// Offline counterpart of CreateAppsFromJsonOnline. Icons come from the drive or from the
    /// appIcons array, and this method neither sorts appList nor allocates the wobble arrays.
    /// </summary>
    public void CreateAppsFromJsonLocal(string json)
    {
        Dictionary<string, object> appDict = StaticController.DeserializeJSON(json) as Dictionary<string, object>;
        if (appDict != null && appDict.ContainsKey("apps_" + languageString))
        {
            List<object> apps = appDict["apps_" + languageString] as List<object>;
            for (int index = 0; index < apps.Count; index++)
            {
                Dictionary<string, object> app = apps[index] as Dictionary<string, object>;

                string idString = "0";
                string nameText = string.Empty;
                string gameTitle = string.Empty;
                string infoText = string.Empty;
				// Empty defaults here mean a missing googleId passes CheckAvailability unless the
				// empty string equals the store link.
				string itunesId = string.Empty;
				string googleId = string.Empty;
                string iconImageName = string.Empty;

                if (app.ContainsKey("appId"))
                    idString = app["appId"] as string;
                if (app.ContainsKey("nameText"))
                    nameText = app["nameText"] as string;
                if (app.ContainsKey("gameTitle"))
                    gameTitle = app["gameTitle"] as string;
                if (app.ContainsKey("infoText"))
                    infoText = app["infoText"] as string;
                if (app.ContainsKey("itunesId"))
                    itunesId = app["itunesId"] as string;
                if (app.ContainsKey("googleId"))
                    googleId = app["googleId"] as string;
                if (app.ContainsKey("iconImageName"))
                    iconImageName = app["iconImageName"] as string;

				if (CheckAvailability(itunesId, googleId))
				{
					Texture2D appIcon = StaticController.LoadImageFromDrive(iconImageName);
					if (appIcon == null)
						appIcon = appIcons[Mathf.Min(index, appIcons.Length - 1)];

					int id = -1;
					id = int.Parse(idString);
					if (id == -1)
						Debug.Log("Could not parse app-id string");

					NewsAppPiece appPiece = new NewsAppPiece(id, nameText, gameTitle, infoText, appIcon, itunesId, googleId);
					if (!AppAlreadyExists(appPiece))
						appList.Add(appPiece);
				}
            }
        }
    }

    /// <summary>
    /// Writes newsList, in its current order, as {"news_&lt;language&gt;": [ToDict() of each
    /// piece]} into PlayerPrefs, the same wrapper key that CreateNewsPiecesFromJsonLocal looks up.
    /// </summary>
    public void SaveNewsAsLocalJson()
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        List<object> posts = new List<object>();
        for (int i = 0; i < newsList.Count; i++)
        {
            posts.Add(newsList[i].ToDict());
        }
        json.Add("news_" + languageString, posts);

        string jsonString = StaticController.SerializeJSON(json);
        PlayerPrefsHandle.SaveNewsPosts(jsonString);
    }

    /// <summary>
    /// Writes appList under "apps_&lt;language&gt;" in its current order, the same key that
    /// CreateAppsFromJsonLocal reads.
    /// </summary>
    public void SaveAppsAsLocalJson()
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        List<object> apps = new List<object>();
        for (int i = 0; i < appList.Count; i++)
        {
            apps.Add(appList[i].ToDict());
        }
        json.Add("apps_" + languageString, apps);

        string jsonString = StaticController.SerializeJSON(json);
        PlayerPrefsHandle.SaveAppPosts(jsonString);
    }

    /// <summary>
    /// Walks newsList and calls RemoveAt at an index whose ID matches id. It changes only the
    /// in-memory list; nothing is saved here.
    /// </summary>
    public void DeleteNewsPostByID(int id)
    {
        for (int i = 0; i < newsList.Count; i++)
        {
            if (newsList[i].ID() == id)
            {
                newsList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Downloads one image with a 10-second limit measured in frame time. On success it stores the
    /// texture, masked by newsMask when applyMask is set. On timeout or a WWW error it leaves
    /// referenceImage untouched, so callers must check GetImage() for null.
    /// </summary>
    public IEnumerator GetImageFromURL(string url, bool applyMask, RefTexture referenceImage)
    {
        WWW www = new WWW(url);
        float timeout = 0;
        // The timeout adds up Time.deltaTime, so it advances with game frames and scaled time
        // rather than wall-clock time.
        while (!www.isDone && timeout < 10.0f)
        {
            timeout += Time.deltaTime;
            yield return null;
        }

        if (www.isDone)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                if (applyMask)
                    referenceImage.SetImage(StaticController.CreateUsingMaskAlpha(www.texture, newsMask));
                else
                    referenceImage.SetImage(www.texture);
            }
            else
            {
                Debug.Log(www.error);
            }
        }

        www.Dispose();
    }

    /// <summary>
    /// Fetches the news JSON with the same 10-second frame-time limit. On success it first builds
    /// the news pieces and then updates the menu's promo button from the same text. On timeout or
    /// error it does neither, and the download flag stays false.
    /// </summary>
    public IEnumerator RetrieveNewsFromServer()
    {
        WWW www = null;
        float timeout = 0;
        www = new WWW(@"https://news.example/wp-json/news-feed/v2/news");

        while (!www.isDone && timeout < 10.0f)
        {
            timeout += Time.deltaTime;
            yield return null;
        }

        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return StartCoroutine(CreateNewsPiecesFromJsonOnline(www.text));
            yield return StartCoroutine(UpdateNewsButtonFromJsonOnline(www.text));
        }
    }

    /// <summary>
    /// Fetches the apps JSON and parses it only if the request finished within the limit and
    /// without an error.
    /// </summary>
    public IEnumerator RetrieveAppsFromServer()
    {
        WWW www = null;
        float timeout = 0;
        www = new WWW(@"https://news.example/wp-json/news-feed/v2/apps");

        while (!www.isDone && timeout < 10.0f)
        {
            timeout += Time.deltaTime;
            yield return null;
        }

        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
			yield return StartCoroutine(CreateAppsFromJsonOnline(www.text));
        }

    }

    /// <summary>
    /// Shows the rating banner only while PlayerPrefsHandle reports the game as not rated. If the
    /// caller asks for focus, it also starts the roughly 0.9-second auto-scroll that NewsScrollArea
    /// runs toward the banner.
    /// </summary>
    public void OpenNewsPage(bool focusRatingBanner)
    {
        showRatingBanner = false;
        if (!PlayerPrefsHandle.LoadHaveRated())
            showRatingBanner = true;

        if (focusRatingBanner && showRatingBanner)
        {
            focusingRatingBanner = true;
            focusingRatingCounter = 0;
        }

        if (StaticController.instance.useTracking)
            TrackingNewsOpened();
    }

    /// <summary>
    /// Draws the whole news page for one GUI pass. The scroll list is drawn only when no article is
    /// selected and the gate is closed. The top banner is always drawn, and the gate is drawn over
    /// it. Keyboard cleanup comes last so the gate's tap handling in this pass can request it.
    /// </summary>
    public void NewsMainUI(float width, float height)
    {
        newsScroll.GUIUpdate();

        if (StaticController.iPhoneCheck)
            headerHeight = 120;
        else
            headerHeight = 88;

        GUI.DrawTexture(new Rect(0, 0, width, height), blackImage, ScaleMode.StretchToFill);
        GUI.DrawTexture(new Rect(StaticController.Unscale(StaticController.ScreenWidth()) * 0.5f - 512, 0, 1024, height), selectedNewsBackground, ScaleMode.StretchToFill);

        // A selected article takes priority. If selectedNewsPiece is set, the list is not drawn
        // even while the gate is open.
        if (selectedNewsPiece > -1)
        {
            SelectedNewsUI(width, height);
        }
        else if (parentalGateMode <= -1)
        {
            Rect rect = new Rect((width / 2) - (width / 2), headerHeight, width, height - headerHeight); //Scrollview
            newsScroll.SetRect(rect);
            // The list runs inside a GUI.Window whose function is NewsScrollArea, and the rect it
            // returns is given to the shared window table.
            rect = GUI.Window((int)Windowtypes.NewsScroll, rect, NewsScrollArea, string.Empty, GUI.skin.GetStyle("Empty"));
            StaticController.windows[14].SetRect(rect);

        }

        TopBanner(width, height);

        if (parentalGateMode > -1)
            ParentalGateUI(width, height);

        // The keyboard is released when it was finished or cancelled, when it is hidden, or when a
        // tap outside the gate box asked to close it. This resets passFieldActive so the next tap
        // in the box opens a new one.
        if (keyboard != null)
        {
            if (keyboard.done || keyboard.wasCanceled || doCloseKeyboard || !TouchScreenKeyboard.visible)
            {
                passFieldActive = false;
                doCloseKeyboard = false;
                keyboard.active = false;
                keyboard = null;
            }
        }
    }

    /// <summary>
    /// Age gate in front of store links. The user types a four-digit birth year. The confirm button
    /// appears only at four digits, and the store opens only for years from 1900 up to the current
    /// year minus 18.
    /// </summary>
    private void ParentalGateUI(float width, float height)
    {
        Rect groupRect = new Rect(0, 0, width, height);
        GUI.BeginGroup(groupRect);

        GUI.Label(new Rect(256, 128, groupRect.width - 512, groupRect.height - 256), string.Empty, GUI.skin.GetStyle("newsWhiteBoxSlice"));

        int topHeight = 160;

        // The header width is always measured from the store text, even when the rate text is
        // drawn, so the rate header is centred on the store text's width.
        float inputTextPlateSize = GUI.skin.GetStyle("newsSelectedHeaderText").CalcSize(new GUIContent(textManager.GetTextSchoolService("NEWS_PARENTAL_GATE_HEADER_STORE"))).x;
        Rect headerRect = new Rect(width * 0.5f - inputTextPlateSize * 0.5f, 16 + topHeight, inputTextPlateSize, 32);
        GUI.Label(headerRect, textManager.GetTextSchoolService(parentalGateMode == 1 ? "NEWS_PARENTAL_GATE_HEADER_STORE" : "NEWS_PARENTAL_GATE_HEADER_STORE_RATE"), GUI.skin.GetStyle("newsSelectedHeaderText"));

        Rect gateInfoRect = new Rect(width * 0.5f - 256, 64 + topHeight, 512, 64);
        GUI.Label(gateInfoRect, textManager.GetTextSchoolService("NEWS_PARENTAL_GATE_INFO"), GUI.skin.GetStyle("smallBlackTextLabel"));

        Rect inputTextBoxRect = new Rect((width * 0.5f) - (128 * 0.5f), 168 + topHeight, 128, 64);
        Rect inputTextInfoRect = new Rect(inputTextBoxRect.xMin - 128, inputTextBoxRect.yMin, 128, 64);
        GUI.Label(inputTextInfoRect, textManager.GetTextSchoolService("NEWS_PARENTAL_GATE_YEAR"), GUI.skin.GetStyle("smallBlackTextLabel"));
        // Taps are handled on mouse-up. A tap inside the box opens a number pad seeded with the
        // current passField, and a tap elsewhere while it is active only marks the keyboard for
        // closing.
        if (Event.current.button == 0 && Event.current.type == EventType.MouseUp)
        {
            if (inputTextBoxRect.Contains(Event.current.mousePosition))
            {
                keyboard = TouchScreenKeyboard.Open(passField, TouchScreenKeyboardType.NumberPad, false, false, false);
                TouchScreenKeyboard.hideInput = false;
                passFieldActive = true;
            }
            else if (!inputTextBoxRect.Contains(Event.current.mousePosition) && passFieldActive)
            {
                doCloseKeyboard = true;
                passFieldActive = false;
            }
        }

        // Keeps at most the first four characters of the keyboard text. For example, "19855"
        // becomes "1985".
        if (keyboard != null)
            passField = keyboard.text.Substring(0, Mathf.Min(keyboard.text.Length, 4));

        // The input box switches to its active style exactly when four characters are present, the
        // same condition that shows the confirm button.
        GUIStyle inputTextStyle = GUI.skin.GetStyle(passField.Length == 4 ? "parentalGateInputFieldActive" : "parentalGateInputField");
        string inputInfoText = keyboard == null ? textManager.GetTextSchoolService("NEWS_PARENTAL_GATE_INPUT_DEFAULT") : passField;
        GUI.Label(inputTextBoxRect, passField.Length > 0 ? passField : inputInfoText, inputTextStyle);

        Rect linkRect = new Rect(width * 0.5f - 64, 250 + topHeight, 128, 72);
        if (StaticController.iPhoneCheck)
            linkRect = StaticController.RescaleButton(linkRect, AnchorPoint.CenterCenter);

        if (passField.Length == 4)
        {
            if (GUI.Button(linkRect, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
            {
                int passInt = -1;
                passInt = int.Parse(passField);

                DateTime currentTime = DateTime.Now;
                // The year is taken as the first four characters of the formatted local time, so
                // currentYear holds the four-digit year.
                string time = currentTime.ToString("yyyy-MM-dd hh:mm:ss");

                time = time.Substring(0, 4);
                
                int currentYear = 0;
                int.TryParse(time, out currentYear);

                Debug.Log("Current year: " + time + " - Accepted year: " + (currentYear - 18));
                
				// With current year Y, the accepted birth years are 1900 through Y−18. Anyone born
				// later is treated as under 18, and any year before 1900 is also rejected.
				if (passInt >= 1900 && passInt <= (currentYear - 18))
                {
                    StaticController.OpenStore(selectedAppItunesId, selectedAppGoogleId);
                    // A rating pass marks the game as rated and hides the banner. A store pass
                    // tracks the Google id of the chosen app instead.
                    if (preparingToRate)
                    {
                        PlayerPrefsHandle.SaveHaveRated(true);
                        showRatingBanner = false;
                        if (StaticController.instance.useTracking)
                            TrackingRating();
                    }
                    else if (StaticController.instance.useTracking)
                        TrackingStoreOpened(selectedAppGoogleId);
                }
                else
                    Debug.Log("Du e för ung/gammal!");

                // The gate closes and its state is cleared after every confirm, whether or not the
                // year was accepted.
                parentalGateMode = -1;
                selectedAppItunesId = string.Empty;
                selectedAppGoogleId = string.Empty;
                passField = string.Empty;
                preparingToRate = false;
            }

            linkRect = StaticController.ScaleStandardWideButton(linkRect);
            GUI.DrawTexture(linkRect, SymbolAssets.SymbolThumbUp());
        }

        Rect disclaimerRect = new Rect(width * 0.5f - (groupRect.width - 512 - 16) * 0.5f, 348 + topHeight, groupRect.width - 512 - 16, 64);
        GUI.Label(disclaimerRect, textManager.GetTextSchoolService(parentalGateMode == 1 ? "NEWS_PARENTAL_GATE_DISCLAIMER" : "NEWS_PARENTAL_GATE_DISCLAIMER_RATE"), GUI.skin.GetStyle("smallBlackTextLabel"));

        GUI.EndGroup();
    }

    /// <summary>
    /// Draws the article at selectedNewsPiece below a 64-unit strip. selectedNewsPiece must be a
    /// valid index into newsList, because it is used without a bounds check.
    /// </summary>
    private void SelectedNewsUI(float width, float height)
    {
        NewsPiece selectedNews = newsList[selectedNewsPiece];

        Rect imagePosition = new Rect(0, 64, width, height - 64);
        GUI.DrawTexture(imagePosition, selectedNewsBackground, ScaleMode.StretchToFill);

        selectedNews.SelectedGUI(imagePosition);
    }



    /// <summary>
    /// Opens the gate in rating mode (0) with this game's own iTunes and Google Play links as the
    /// store targets.
    /// </summary>
    private void PrepareRatingLinks()
    {
        preparingToRate = true;
        parentalGateMode = 0;
        selectedAppItunesId = StaticController.instance.GetStoreLink((GameID)StaticController.instance.GetGameID(),
            StaticController.instance.language, StaticController.instance.schoolServiceLanguage, StaticController.instance.liteVersion,
            AppStoreType.Itunes);
        selectedAppGoogleId = StaticController.instance.GetStoreLink((GameID)StaticController.instance.GetGameID(),
            StaticController.instance.language, StaticController.instance.schoolServiceLanguage, StaticController.instance.liteVersion,
            AppStoreType.GooglePlay);

    }

    private float wobbleCooldown = 3.0f;
    private float[] iconWobbles;
    private Coroutine[] iconWobbleRoutine;

    /// <summary>
    /// One wobble cycle for one icon. It waits 0.1 s per index, so icons ripple from left to right,
    /// then rises from 0 to 6 over 0.2 s and falls back to 0 over 0.2 s. Finally it clears its
    /// routine slot so Update knows it has ended.
    /// </summary>
    private IEnumerator WobbleIconRect(int index)
    {
        yield return new WaitForSeconds(0.1f * index);

        float Start = 0;
        float End = 6;
        float time = 0;
        float target = 0.2f;
        while (time < target)
        {
            time += Time.deltaTime;
            iconWobbles[index] = Mathf.Lerp(Start, End, time / target);
            yield return null;
        }
        time = 0;
        Start = End;
        End = 0;
        while (time < target)
        {
            time += Time.deltaTime;
            iconWobbles[index] = Mathf.Lerp(Start, End, time / target);
            yield return null;
        }
        // Setting the value to exactly 0 removes any overshoot from the last Lerp step, so the
        // icon returns to its plain rect.
        iconWobbles[index] = End;
        iconWobbleRoutine[index] = null;
    }

    /// <summary>
    /// Draws the app icons in rows of five inside appRect. Each cell is 128 units wide with a
    /// 36-unit gap, so the icon in column 2 starts at x = 64 + 2 × 164 = 392, and row r starts at y
    /// = 96 + r × 164. A tap opens the gate in store mode for that app.
    /// </summary>
    private void AppArea(Rect appRect, int rows)
    {
        GUI.BeginGroup(appRect);
        Rect groupRect = new Rect(0, 0, appRect.width, appRect.height);
        GUI.Label(groupRect, string.Empty, GUI.skin.GetStyle("newsYellowBoxSlice"));
        Vector2 iconSize = new Vector2(128, 128);
        int tempIndex = 0;
        float space = 36;

        for (int rowIndex = 0; rowIndex < rows; rowIndex++)
        {
            for (int iconIndex = 0; iconIndex < 5; iconIndex++)
            {
                Rect buttonRect = new Rect(64 + iconIndex * (iconSize.x + space), 96 + rowIndex * 164, iconSize.x, iconSize.y);
                // The wobble amount is passed to StaticController.ScaleRect as an integer, and the
                // guard gives 0 before the wobble arrays exist or when an index is past their end.
                buttonRect = StaticController.ScaleRect(buttonRect, (iconWobbles != null && tempIndex < iconWobbles.Length) ? (int)iconWobbles[tempIndex] : 0);
                if (appList[tempIndex].IconUI(buttonRect))
                    if (ValidateClick())
                    {
                        parentalGateMode = 1;
                        selectedAppItunesId = appList[tempIndex].ItunesID();
                        selectedAppGoogleId = appList[tempIndex].GoogleID();
                    }

                tempIndex++;
                // Stops once every app has a cell, so the last row can be partly filled. For
                // example, 7 apps give rows of 5 and 2.
                if (tempIndex > appList.Count - 1)
                    break;
            }
        }
        GUI.EndGroup();
    }

    /// <summary>
    /// Draws the rating banner: a tiled strip, an end piece, the prompt text, this game's icon and
    /// a swinging star. Any tap on the banner that is not a drag opens the gate in rating mode.
    /// </summary>
    private void RatingArea(Rect ratingRect, Vector2 scrollPosition)
    {
        GUI.BeginGroup(ratingRect);
        // The texture coordinate width is ratingRect.width / 128, so the 768 × 128 banner repeats
        // the texture 6 times across and once down, given a repeating wrap mode.
        GUI.DrawTextureWithTexCoords(new Rect(0, 0, ratingRect.width - 256, ratingRect.height), ratingBannerRepeating, new Rect(0, 0, ratingRect.width / 128, ratingRect.height / 128));
        GUI.Label(new Rect(ratingRect.width - 256, 0, 128, ratingRect.height), string.Empty, GUI.skin.GetStyle("newsRatingBanner"));
        GUI.Label(new Rect(32, 0, ratingRect.width - 256 - 64, ratingRect.height), textManager.GetTextSchoolService("NEWS_RATE_OUR_APP"), GUI.skin.GetStyle("empty"));

        int gameIndex = StaticController.instance.GetStoreIcon((GameID)StaticController.instance.GetGameID(),
            StaticController.instance.language, StaticController.instance.liteVersion);
        GUI.DrawTexture(new Rect(ratingRect.width - 256 - 16, 16, 92, 92), appIcons[gameIndex]);

        if (GUI.Button(new Rect(0, 0, ratingRect.width, ratingRect.height), string.Empty, GUI.skin.GetStyle("empty")))
        {
            if (ValidateClick())
                PrepareRatingLinks();
        }

        GUI.EndGroup();

        int starBasePosX = (int)(ratingRect.xMin + ratingRect.width - 140 - 46);
        int starBasePosY = (int)(18 + ratingRect.y);

        // PingPong over Time.time × 2 runs a full swing from 0 to 1 and back every second, and
        // Hermite eases the tilt between −25 and +25 degrees.
        float swingLerp = Mathf.PingPong(Time.time * 2, 1);
        ratingStarTilt = Mathfx.Hermite(-25, 25, swingLerp);
        int x = (int)StaticController.Rescale(ratingRect.xMin + ratingRect.width - 140);
        int headerOffset = (int)(StaticController.Rescale(headerHeight) - headerHeight);
        int y = (int)(StaticController.Rescale(ratingRect.y + 64) + headerOffset);
        float scrollPosY = StaticController.Rescale(scrollPosition.y);
        float offsetFromScroll = scrollPosY - scrollPosition.y;
        // The pivot is built from StaticController.Rescale'd coordinates and corrected for header
        // and scroll offsets. The second RotateAroundPivot with the negated angle undoes the tilt,
        // so GUI drawn afterwards is not rotated.
        GUIUtility.RotateAroundPivot(ratingStarTilt, new Vector2(x, y - offsetFromScroll));
        GUI.Label(new Rect(starBasePosX, starBasePosY, 92, 92), string.Empty, GUI.skin.GetStyle("newsRatingStar"));
        GUIUtility.RotateAroundPivot(-ratingStarTilt, new Vector2(x, y - offsetFromScroll));
    }

    /// <summary>
    /// Draws the top bar with a context button. While an article or the gate is open, the button is
    /// Back and clears that state. Otherwise it is Home, which clears the same state and tells
    /// MenuController to leave the news page.
    /// </summary>
    private void TopBanner(float width, float height)
    {
        GUI.DrawTexture(new Rect(0, 0, width, headerHeight), topBanner);

        GUI.DrawTexture(new Rect(width - 256 - 16, 12, 256, 64), newsObranorLogo);

        GUI.Label(new Rect(12, 12, 64, 64), string.Empty, GUI.skin.GetStyle("homeButtonBG"));

        if (selectedNewsPiece > -1 || parentalGateMode > -1)
        {
            Rect backButtonRect = new Rect(12, 12, 64, 64);
            if (StaticController.iPhoneCheck)
                backButtonRect = StaticController.RescaleButton(backButtonRect, AnchorPoint.TopLeft);
            if (GUI.Button(backButtonRect, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")))
            {
                selectedNewsPiece = -1;
                parentalGateMode = -1;
                selectedAppItunesId = string.Empty;
                selectedAppGoogleId = string.Empty;
                passField = string.Empty;
            }
            // The symbol is drawn inset by ScaleRect −8 and raised 4 units over the button it
            // belongs to.
            backButtonRect = StaticController.ScaleRect(backButtonRect, -8);
            backButtonRect.y -= 4;
            GUI.DrawTexture(backButtonRect, SymbolAssets.SymbolBack());
        }
        else
        {
            Rect homeButtonRect = new Rect(12, 12, 64, 64);
            if (StaticController.iPhoneCheck)
                homeButtonRect = StaticController.RescaleButton(homeButtonRect, AnchorPoint.TopLeft);
            if (GUI.Button(homeButtonRect, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")))
            {
                selectedNewsPiece = -1;
                parentalGateMode = -1;
                passField = string.Empty;
                selectedAppItunesId = string.Empty;
                selectedAppGoogleId = string.Empty;
                menuController.ReturnFromNews();
            }

            homeButtonRect = StaticController.ScaleRect(homeButtonRect, -8);
            homeButtonRect.y -= 4;
            GUI.DrawTexture(homeButtonRect, SymbolAssets.SymbolHome());
        }
    }

    /// <summary>
    /// A tap counts only if the scroll position moved less than 16 units since mouse-down. For
    /// example, pressing at y 100 and releasing at 110 is a tap, while releasing at 130 is a drag
    /// and is ignored.
    /// </summary>
    private bool ValidateClick()
    {
        return Mathf.Abs(scrollClickStart - newsScroll.m_position.y) < 16.0f;
    }

    /// <summary>
    /// Window function for the scroll list. It holds the big banner for newsList[0], the app grid,
    /// an optional rating banner, and the remaining news in rows of two below them.
    /// </summary>
    private void NewsScrollArea(int windowID)
    {
        StaticController.windows[windowID].SetActive();

        int newsHeaderDif = headerHeight;

        float scrollWidth = StaticController.Unscale(StaticController.ScreenWidth());
        float scrollHeight = StaticController.Unscale(StaticController.ScreenHeight()) - newsHeaderDif;
        newsScrollRect = new Rect(0, 0, scrollWidth, scrollHeight);
        GUI.BeginGroup(newsScrollRect);

        Vector2 newsBoxSlice = new Vector2(scrollWidth, 256);

        int newsListCount = newsList.Count;
        // Five icons per row, rounded up. Seven apps give 2 rows, so appSliceSize = 2 × 172 + 128
        // = 472.
        int iconRows = (int)Mathf.Ceil(appList.Count * 1.0f / 5.0f);
        float appSliceSize = iconRows * 172 + 128;

        // Once both online counts are known, the content height is computed from them. For
        // example, 8 apps and 6 news give 2 × 144 + 128 + 512 + 260 × 4 = 1968.
        if (appPiecesDownloaded != -1 && newsPiecesDownloaded != -1)
            totalScrollHeight = (int)(Mathf.Ceil(appPiecesDownloaded / 4) * 144 + 128 + newsBoxSlice.y * 2 + (newsBoxSlice.y + 4) * ((newsPiecesDownloaded + 2) * 0.5f));


        int scrollHeight2 = totalScrollHeight;

        Rect scrollViewRect = new Rect((scrollWidth * 0.5f) - (newsBoxSlice.x * 0.5f), 0, newsBoxSlice.x, scrollHeight);

        // Drives the auto-scroll started by OpenNewsPage. For about 0.9 s the scroll y is set from
        // Mathfx.Berp between 0 and 300, which overrides user scrolling during that time.
        if (focusingRatingBanner)
        {
            focusingRatingCounter += Time.deltaTime;
            if (focusingRatingCounter >= 0.9f)
                focusingRatingBanner = false;
            newsScroll.m_position.y = Mathfx.Berp(0, 300, focusingRatingCounter);
        }

        newsScroll.m_position = GUI.BeginScrollView(scrollViewRect, newsScroll.m_position, new Rect(0, 0, newsBoxSlice.x, scrollHeight2), GUI.skin.GetStyle("newsScrollHorizontal"), GUI.skin.GetStyle("newsScrollEmpty"));

        float bigBannerGUISize = 900;

        if (newsList.Count > 0)
        {
            // The big banner responds only when its piece has body text. An app piece opens the
            // gate in store mode, and any other piece opens as an article.
            if (newsList[0].BigBannerGUI(new Vector2(newsBoxSlice.x, 424), newsScroll.m_scrollStarted) && newsList[0].BreadText() != string.Empty)
                if (ValidateClick())
                {
                    if (newsList[0].IsApp())
                    {
                        parentalGateMode = 1;
                        selectedAppItunesId = newsList[0].ItunesID();
                        selectedAppGoogleId = newsList[0].GoogleID();
                        Debug.Log("App selected");
                    }
                    else
                    {
                        selectedNewsPiece = 0;
                        Debug.Log("News selected");
                    }

                    if (StaticController.instance.useTracking && !trackedHeadline)
                    {
                        TrackingNewsOpened();
                        trackedHeadline = true;
                    }
                }

            GUI.DrawTexture(new Rect(0, 360, newsBoxSlice.x, 64), headlineShadow, ScaleMode.StretchToFill);
        }

        float appBoxStartX = (scrollWidth - bigBannerGUISize) * 0.5f;
        float appBoxStartY = 456;
        Rect appScrollViewRect = new Rect(appBoxStartX, appBoxStartY, bigBannerGUISize, appSliceSize);


        AppArea(appScrollViewRect, iconRows);

        float offsetX = (StaticController.Unscale(StaticController.ScreenWidth()) * 0.5f) - 512;
        float offsetY = appBoxStartY + appSliceSize + 32;
        float ratingWidth = 768;
        float ratingHeight = 128;
        Rect ratingRect = new Rect(offsetX, offsetY, ratingWidth, ratingHeight);
        if (showRatingBanner)
            RatingArea(ratingRect, newsScroll.m_position);

        Vector2 otherAppsTextSize = GUI.skin.GetStyle("smallBlackTextLabel").CalcSize(new GUIContent(textManager.GetTextSchoolService("NEWS_OTHER_APPS")));

        float appTextOffset = 64;
        Rect appAreaTextBoxRect = new Rect(appBoxStartX - 16 + appTextOffset, appBoxStartY + 12, Mathf.Min(appScrollViewRect.width * 0.9f, otherAppsTextSize.x), 64);
        GUI.color = new Color32(231, 94, 44, 255);
        GUI.Label(appAreaTextBoxRect, textManager.GetTextSchoolService("NEWS_OTHER_APPS"), GUI.skin.GetStyle("smallWhiteTextLabelAlignedLeft"));
        GUI.color = Color.white;

        // Pieces from index 1 on go two to a row, in pairs 1–2, 3–4 and so on. Row n starts at
        // appBoxStartY + (n−1) × 256 + appSliceSize + 16 + n × 16. With a 472 slice, row 1 starts
        // at 456 + 488 + 16 = 960.
        int newsRows = 1;
        float space = 16;
        for (int index = 1; index < newsListCount; index += 2)
        {
            float bannerWidth = bigBannerGUISize * 0.48f;

            int bannerStartY = (int)(appBoxStartY + (newsRows - 1) * newsBoxSlice.y + (appSliceSize + space) + (newsRows * space));

            float[] posXes = new float[2];
            // The left x centres two banners and shifts them 16 units left, and the right x
            // mirrors it from the right edge.
            posXes[0] = ((scrollWidth - (bannerWidth * 2)) * 0.5f) - 16;
            posXes[1] = scrollWidth - bannerWidth - posXes[0];

            for (int i = 0; i < 2; i++)
            {
                int curIndex = index + i;

                if (curIndex < newsListCount && newsList[curIndex].SmallBannerGUI(posXes[i], bannerStartY, new Vector2(bannerWidth, newsBoxSlice.y), curIndex, newsScroll.m_scrollStarted) && newsList[curIndex].BreadText() != string.Empty)
                    if (ValidateClick())
                    {
                        if (newsList[curIndex].IsApp())
                        {
                            parentalGateMode = 1;
                            selectedAppItunesId = newsList[curIndex].ItunesID();
                            selectedAppGoogleId = newsList[curIndex].GoogleID();
                        }
                        else
                            selectedNewsPiece = curIndex;
                    }

            }

            newsRows++;


        }
        GUI.EndScrollView();
        GUI.EndGroup();
    }

    /// <summary>
    /// Each tracking method sends one named event through StaticController.TrackRichEvent. Only the
    /// store visit attaches a parameter, the store id.
    /// </summary>
    public void TrackingHeadlineClicked()
    {
        Dictionary<string, string> eventDict = new Dictionary<string, string>();
        StaticController.instance.TrackRichEvent("af_headline_clicked", eventDict);
    }

    public void TrackingNewsOpened()
    {
        Dictionary<string, string> eventDict = new Dictionary<string, string>();
        StaticController.instance.TrackRichEvent("af_news_opened", eventDict);
    }

    public void TrackingStoreOpened(string storeId)
    {
        Dictionary<string, string> eventDict = new Dictionary<string, string>();
        eventDict.Add("af_store_id", storeId.ToString());
        StaticController.instance.TrackRichEvent("af_store_visited", eventDict);
    }

    public void TrackingRating()
    {
        Dictionary<string, string> eventDict = new Dictionary<string, string>();
        StaticController.instance.TrackRichEvent("af_rating_clicked", eventDict);
    }
}
