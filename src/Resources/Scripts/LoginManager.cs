using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Net.Sockets;
using System.Text.RegularExpressions;

/// <summary>
/// Needs a MenuController on the same GameObject: Start casts GetComponent("MenuController") and
/// reads it without a null check, and several methods send Unity messages (SendMessage) that only
/// reach components on this same object.
/// </summary>
public class LoginManager : MonoBehaviour
{
  /// <summary>
  /// Full-screen rect rebuilt at the start of every form; its x is also added to the x of the
  /// school and class list windows.
  /// </summary>
  private Rect menuRect;
  /// <summary>
  /// Rect of the inner group that holds the login box; each form recomputes it every pass, so it is
  /// only valid during the current pass.
  /// </summary>
  private Rect menuCenterRect;
  /// <summary>
  /// centerButton, leftButton, rightButton and whyButtonRect are laid out by SetRects; the draw
  /// methods also reassign leftButton and rightButton while drawing, and only the next SetRects
  /// call restores them.
  /// </summary>
  private Rect centerButton;
  private Rect leftButton;
  private Rect rightButton;
  private Rect whyButtonRect;
  /// <summary>
  /// Taken from the MC argument of each form, or looked up lazily in WebFormLogin; ParentAutoLogin
  /// and DoStudentScroll pass it on to the DB coroutines.
  /// </summary>
  private MenuController menuController;
  /// <summary>
  /// Set by SetRects to the unscaled screen size; both stay 0 until SetRects has run once.
  /// </summary>
  private float menuWidth, menuHeight;
  private GUIStyle nineSliceStyle;
  public Texture2D loginBackground, bubbleTexture;
  /// <summary>
  /// Set when the school download or an old-backend login reports no usable response; while true,
  /// ObranorMenu shows the red connection notice and TryToConnect keeps retrying the download.
  /// </summary>
  public bool failedToDownload = false;
  public Texture2D shop2Logo, shop3Logo;
  public Texture2D searchIcon, obranorLogo, skolonLogo;
  public Texture2D obranorWorldLogo;
  public bool useMultiLogin;
  public Texture2D freeMonthText;

  /// <summary>
  /// Credentials mirrored from the keyboard each pass; SwitchLoginState and every login request
  /// clear them.
  /// </summary>
  private string mailField = string.Empty, passField = string.Empty;
  /// <summary>
  /// Become true only when an entry is picked in a list, or when a saved selection is restored
  /// after a download; the class field and the PIN field stay inactive until the matching flag is
  /// set.
  /// </summary>
  private bool schoolHasBeenSelected, classHasBeenSelected;
  /// <summary>
  /// The one on-screen keyboard shared by every field; non-null means a field is being edited, and
  /// each form then draws its info panel in place of that field.
  /// </summary>
  private TouchScreenKeyboard keyboard;
  /// <summary>
  /// Which of the username and password fields the open keyboard is currently writing to.
  /// </summary>
  private bool mailFieldActive, passFieldActive;
  /// <summary>
  /// schoolName and className as they were at the end of the previous pass; ObranorMenu compares
  /// them with the current text to tell that the user has typed since then.
  /// </summary>
  private string cashedSchoolInput = string.Empty, cashedClassInput = string.Empty;
  /// <summary>
  /// Shows a red error bubble next to the form's first field; FailedLogin sets it, and a new field
  /// tap, a login request or a state switch clears it.
  /// </summary>
  private bool recentLoginError;

  private float lastTapTime;

  /// <summary>
  /// Text shown in the school and class fields; while a list is open it mirrors the keyboard text,
  /// and after a pick it holds the picked entry's name.
  /// </summary>
  string schoolName = string.Empty, className = string.Empty;
  private Rect schoolSelection, classSelection, pinFieldRect, mailFieldRect, passFieldRect, infoRect;
  /// <summary>
  /// The picked school and class; typing in the matching field nulls them until a list entry is
  /// tapped again.
  /// </summary>
  private School selectedSchool;
  private Group selectedClass;
  private bool schoolSelectionLocked;

  /// <summary>
  /// Each list has a visibility flag and a ScrollInput that keeps the scroll position and a drag
  /// flag (m_scrollStarted), so a drag is not taken as a tap.
  /// </summary>
  private bool showSchoolScroll;
  private ScrollInput schoolScroll = new ScrollInput();
  private bool showClassScroll;
  private ScrollInput classScroll = new ScrollInput();

  /// <summary>
  /// Full downloaded lists; the matching lists below are prefix-filtered copies that the list
  /// windows draw.
  /// </summary>
  private List<School> schools = new List<School>();
  private List<Group> classes = new List<Group>();
  private List<School> matchingSchoolsList = new List<School>();
  private List<Group> matchingClassList = new List<Group>();

  private TextManager textManager;

  // Login states
  private LoginState loginState = LoginState.None;
  /// <summary>
  /// Written only by SwitchLoginState.
  /// </summary>
  private LoginState previousLoginState = LoginState.None;

  // Parent login
  private bool parentLoggedIn;
  /// <summary>
  /// Students of a logged-in parent, filled by GotParentGroups and shown by DoStudentScroll.
  /// </summary>
  private ScrollInput studentScroll = new ScrollInput();
  private List<Student> students = new List<Student>();

  // Skolon character amounts
  int skolonMailLength = 50;
  /// <summary>
  /// Caps of 50 and 30 characters for the typed username and password in the parent and
  /// international forms; a field at exactly its cap also gets the selected style.
  /// </summary>
  int skolonPassLength = 30;

  // IOS in-app
  private Rect skolonButton, obranorButton;
  /// <summary>
  /// Outer box of the school and parent forms; SetRects sets it and the other rects are placed
  /// relative to it.
  /// </summary>
  private Rect loginBoxRect;

  // OBRANOR GAME LOGO
  private Rect gameLogoRect;
  /// <summary>
  /// Logo chosen in Start and used only by SetRects to size gameLogoRect.
  /// </summary>
  private Texture2D gameLogo;

  // Login center lineyOffset
  private int centerMenuOffset = 320;

  // Animate login box
  private float startupAnimationOffset = 1024;

  // Could not connect to obranor login page
  private bool couldNotConnectToObranorLoginPage = false;
  /// <summary>
  /// Seconds left before LoginMenuUI retries the connection check automatically; the check sets it
  /// to 5 after a failure.
  /// </summary>
  private float couldNotConnectToObranorLoginPageCount = 0;
  /// <summary>
  /// Current height of the connecting or retry panel; it grows towards 400 while the retry panel is
  /// shown and also drives the fade-in of its text.
  /// </summary>
  private float couldNotConnectToObranorMessageHeight = 0;

  #region Backend callbacks
  /// <summary>
  /// The result is cast to Dictionary&lt;string, string&gt;; any other object becomes null, and the
  /// lookup in WebFormLogin then throws, which its catch logs.
  /// </summary>
  public virtual void LoginSuccessCallbackStudent(object obj)
  {
    WebFormLogin(obj as Dictionary<string, string>, LoggedInUserType.Student, false);
  }

  /// <summary>
  /// Same web-form path as the student callback, but the logged-in user type is Child.
  /// </summary>
  public virtual void LoginSuccessCallbackParent(object obj)
  {
    WebFormLogin(obj as Dictionary<string, string>, LoggedInUserType.Child, false);
  }

  /// <summary>
  /// Logs in as a Student like the first callback; the true flag only changes the analytics event
  /// name.
  /// </summary>
  public virtual void LoginSuccessCallbackSkolon(object obj)
  {
    WebFormLogin(obj as Dictionary<string, string>, LoggedInUserType.Student, true);
  }

  /// <summary>
  /// The failure payload is not read; the check either relaunches the web login or shows the retry
  /// panel.
  /// </summary>
  public virtual void LoginFailedCallback(object obj)
  {
    // Do a ping to see if it's connectivity problems
    CheckConnectionAndLaunchWebLoginRoutine();
  }

  // Routine that will check if there is any connectivity
  public virtual void CheckConnectionAndLaunchWebLoginRoutine()
  {
    // Started on this component, so the check stops if the component is disabled or destroyed.
    StartCoroutine(CheckConnectionAndLaunchWebLogin());
  }

  /// <summary>
  /// Pings the login page with a GET and treats only an HTTP 200 as connected. On success it sends
  /// DoWebLogin with the game and player details to the other components on this GameObject and
  /// clears the retry state; on any other outcome it raises the retry panel with a five-second
  /// countdown that LoginMenuUI runs down.
  /// </summary>
  private IEnumerator CheckConnectionAndLaunchWebLogin()
  {
    // Starts at -1, and every branch below overwrites it.
    int pingResults = -1;

    UnityEngine.Networking.UnityWebRequest webRequest = UnityEngine.Networking.UnityWebRequest.Get("https://login.example");
    // Starts the request without waiting; completion is polled through isDone in the loop below.
    webRequest.Send();
    float time = 0;
    float timeout = 10f;
    // Yields once per frame for at most 10 seconds of Time.deltaTime, so a slow server gives up
    // after roughly 10 seconds.
    while (!webRequest.isDone && time < timeout)
    {
      yield return null;
      time += Time.deltaTime;
    }

    // A timeout and a transport error both map to 404, while a server reply keeps its own code; a
    // 500 reply therefore fails the 200 test below just as a timeout does.
    if (!webRequest.isDone)
      pingResults = 404;
    else if (webRequest.isError)
      pingResults = 404;
    else
      pingResults = (int)webRequest.responseCode;

    if (pingResults == 200)
    {
      Debug.Log("We have a connection");
      // Without a StaticController instance a successful ping does nothing, and the retry flag
      // keeps its old value.
      if (StaticController.instance != null)
      {
        // It's possible that we are in login mode (if not all are but many of the calls require that we are in login mode)
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict["metaName"] = StaticController.instance.GetGameMetaName();
        dict["userID"] = StaticController.instance.GetPlayerID().ToString();
        dict["api"] = StaticController.instance.api.ToString();
        dict["language"] = StaticController.instance.schoolServiceLanguage;
        dict["serverRegion"] = StaticController.instance.serverRegion.ToString();

        // SendMessage reaches only components on this GameObject; Unity logs an error if none of
        // them has a DoWebLogin method.
        SendMessage("DoWebLogin", dict);

        couldNotConnectToObranorLoginPage = false;
        couldNotConnectToObranorLoginPageCount = 0;
      }
    }
    else
    {
      Debug.LogWarning("Could not connect to Obranor server!");
      couldNotConnectToObranorLoginPage = true;
      // Five seconds until LoginMenuUI tries again on its own.
      couldNotConnectToObranorLoginPageCount = 5;
    }
  }

  /// <summary>
  /// After a 0.5 second pause, moves startupAnimationOffset from its current value (1024 at
  /// startup) to 0 over 0.5 seconds using Mathfx.Berp; InternationalLoginMenu adds this offset to
  /// its box's y, so the box slides up into place. Halfway through, time / target is 0.5.
  /// </summary>
  public virtual IEnumerator AnimateLoginBox()
  {
    yield return new WaitForSeconds(0.5f);
    float start = startupAnimationOffset;
    float end = 0;
    float time = 0;
    float target = 0.5f;
    while (time < target)
    {
      time += Time.deltaTime;
      startupAnimationOffset = Mathfx.Berp(start, end, time / target);
      // One step per frame, taken at the end of the frame.
      yield return new WaitForEndOfFrame();
    }

    // The loop stops once time passes the target, so the last eased value may not be exactly 0;
    // this snaps the offset to the rest position.
    startupAnimationOffset = end;
  }
  #endregion

  /// <summary>
  /// Reads the access token, user ID and first name, rebuilds them under the keys
  /// MenuController.SuccessfulLogin expects, sets the user type and logs an analytics event. A
  /// missing key throws KeyNotFoundException and a non-numeric ID makes int.Parse throw; either is
  /// caught and logged, and then no login happens.
  /// </summary>
  public virtual void WebFormLogin(Dictionary<string, string> dict, LoggedInUserType type, bool isSkolon)
  {
    try
    {
      string token = dict["user[accessToken]"];
      // Parsing comes before SetLoggedInUserType, so a bad ID leaves the user type unchanged.
      int userID = int.Parse(dict["user[userID]"]);
      string name = dict["user[firstName]"];
      Dictionary<string, string> userParameters = new Dictionary<string, string>();
      userParameters["userID"] = userID.ToString();
      userParameters["accessToken"] = token.ToString();
      userParameters["firstName"] = name.ToString();
      StaticController.instance.SetLoggedInUserType(type);
      // Looked up lazily because this callback can arrive before any form has stored its MC
      // argument.
      if (menuController == null)
      {
        menuController = GetComponent("MenuController") as MenuController;
      }

      menuController.SuccessfulLogin(userParameters);
      // The event name tells the two web forms apart; the user ID is sent as the event value.
      if (isSkolon)
        StaticController.instance.LogGAEvent("skolonWebFormSignIn", "", userID.ToString());
      else
        StaticController.instance.LogGAEvent("webFormSignIn", "", userID.ToString());
    }
    catch (Exception e)
    {
      Debug.LogError("Could not parse the jsonStr: " + e.ToString());
    }
  }

  /// <summary>
  /// Picks the starting form from the backend flag, chooses the logo and starts the slide-in
  /// animation. The MenuController must already exist here, because its menuTitleTexture is read
  /// without a null check.
  /// </summary>
  public virtual void Start()
  {
    if (StaticController.instance)
      textManager = StaticController.instance.textManager;

    // The new backend starts on the international form, anything else on the school form; both go
    // through SwitchLoginState, so the fields start empty.
    if (StaticController.instance && StaticController.instance.usingNewBackend)
      SwitchLoginState(LoginState.International);
    else
      SwitchLoginState(LoginState.Obranor);

    gameLogo =	(Texture2D)(GetComponent("MenuController") as MenuController).menuTitleTexture;
    // Only the Shop game replaces the menu title texture, with shopVersion "2" or "3" choosing the
    // logo; any other version keeps the menu title.
    if (StaticController.instance && StaticController.instance.obranorGame == ObranorGame.Shop)
    {
      if (StaticController.instance.shopVersion == "2")
        gameLogo = shop2Logo;
      else if (StaticController.instance.shopVersion == "3")
        gameLogo = shop3Logo;
    }
    // Started by name, so it can also be stopped by name.
    StartCoroutine("AnimateLoginBox");
  }

  /// <summary>
  /// Unity calls this on pause and resume; the flag is forwarded to every component on this
  /// GameObject that has an ApplicationPause method.
  /// </summary>
  public virtual void OnApplicationPause(bool isPaused)
  {
    SendMessage("ApplicationPause", isPaused);
  }

  /// <summary>
  /// Advances all three scroll inputs every frame, including ones whose lists are hidden.
  /// </summary>
  public virtual void Update()
  {
    schoolScroll.DoUpdate(true);
    classScroll.DoUpdate(true);
    studentScroll.DoUpdate(true);
  }

  /// <summary>
  /// Plain List.Contains; no School in the list is null, so a null selectedSchool returns false,
  /// which is what makes ObranorMenu show the wrong-school bubble after text has been typed without
  /// picking an entry.
  /// </summary>
  public virtual bool SchoolExistsInList(School school)
  {
    return schools.Contains(school);
  }

  /// <summary>
  /// The parent state lays out the rects and hands the whole pass to ParentLoginMenu. Any other
  /// state draws a white full-screen background, a centred panel (a retry panel that grows and
  /// counts down, or a plain connecting panel) and the version label.
  /// </summary>
  public virtual void LoginMenuUI(float width, float height, float yOffset, MenuController MC)
  {
    if (loginState == LoginState.Parent)
    {
      SetRects();
      ParentLoginMenu(width, height, yOffset, MC);
      return;
    }

    // Draw background
    Rect backgroundRect = new Rect(0, 0, 
      StaticController.Unscale(StaticController.ScreenWidth()), 
      StaticController.Unscale(StaticController.ScreenHeight()));
    // Covers the whole unscaled screen so nothing behind the login UI shows through.
    GUI.Label(backgroundRect, string.Empty, GUI.skin.GetStyle("whiteBox"));

    int windowWidth = 540;
    // Centred on the panel's current height, so the panel grows from its middle; with an unscaled
    // height of 768 and a panel height of 200, y is 384 - 100 = 284.
    Rect windowRect = new Rect(
      (StaticController.Unscale(StaticController.ScreenWidth()) / 2) - (windowWidth / 2),
      (StaticController.Unscale(StaticController.ScreenHeight()) / 2) - (couldNotConnectToObranorMessageHeight / 2),
      windowWidth,
      couldNotConnectToObranorMessageHeight);

    // The text area is 128 units shorter than the panel, leaving room for the retry button; it has
    // a negative height while the panel is under 128 tall.
    Rect textRect = new Rect(30, 20, windowWidth - 60, couldNotConnectToObranorMessageHeight - 128);

    if (couldNotConnectToObranorLoginPage)
    {
      // Eases the height towards 400 on every GUI event; at 60 fps the step factor is 0.05, so the
      // first step from 0 reaches 20.
      couldNotConnectToObranorMessageHeight = Mathf.Lerp(couldNotConnectToObranorMessageHeight, 400, Time.deltaTime * 3);

      // Count down to next try
      if (Event.current.type == EventType.Repaint)
      {
        // Counts down only on Repaint, which comes once per frame, so the timer is not shortened
        // by the Layout and input events.
        couldNotConnectToObranorLoginPageCount -= Time.deltaTime;
        if (couldNotConnectToObranorLoginPageCount <= 0)
        {
          // Parks the timer at float.MaxValue so that only one check runs; the coroutine sets it
          // to 5 again on failure or to 0 on success.
          couldNotConnectToObranorLoginPageCount = float.MaxValue;
          CheckConnectionAndLaunchWebLoginRoutine();
        }
      }

      GUI.BeginGroup(windowRect);
      GUI.Label(new Rect(0, 0, windowWidth, couldNotConnectToObranorMessageHeight), string.Empty, GUI.skin.GetStyle("updatedBlueBoxSlice"));

      float startingGUIAlpha = GUI.color.a;
      // The text fades in with the panel's growth: at a height of 200 its alpha is 0.5, and at 400
      // it is fully opaque.
      float useAlphaAmount = Mathf.Lerp(0, 1, couldNotConnectToObranorMessageHeight / 400);
      Color c = GUI.color;
      GUI.color = c = new Color(c.r, c.g, c.b, useAlphaAmount);
      GUI.Label(textRect, textManager.GetText("RetriveSchoolsOrGroupsPopupErrorText"), GUI.skin.GetStyle("smallWhiteTextLabel"));
      Color c2 = GUI.color;
      // Puts back the alpha saved above so the controls drawn after the text are not faded.
      GUI.color = c2 = new Color(c2.r, c2.g, c2.b, startingGUIAlpha);

      // Placed from the current height, so the button moves down as the panel grows.
      Rect retryButton = new Rect(windowWidth / 2 - 64, couldNotConnectToObranorMessageHeight - 124, 128, 72);
      if (StaticController.iPhoneCheck)
        retryButton = StaticController.RescaleButton(retryButton, AnchorPoint.CenterCenter);

      if (GUI.Button(retryButton, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
      {
        if (AudioController.instance)
          StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
        // Collapses the panel so that it grows again while the new check runs.
        couldNotConnectToObranorMessageHeight = 0;
        CheckConnectionAndLaunchWebLoginRoutine();
      }
      // The icon rect is derived from the button rect after the button has been drawn.
      retryButton = StaticController.ScaleStandardWideButton(retryButton);
      GUI.DrawTexture(retryButton, SymbolAssets.SymbolRepeat());
      GUI.EndGroup();
    }
    else
    {
      // The height is not animated in this branch, so the panel keeps the last height it reached;
      // before any failed check that height is 0.
      GUI.BeginGroup(windowRect);
      GUI.Label(new Rect(0, 0, windowWidth, couldNotConnectToObranorMessageHeight), string.Empty, GUI.skin.GetStyle("updatedBlueBoxSlice"));
      GUI.Label(textRect, textManager.GetText("CONNECTING_TO_WEBLOGIN"), GUI.skin.GetStyle("smallWhiteTextLabel"));
      GUI.EndGroup();
    }

    // Version number
    string versionMessage = "v. " + StaticController.instance.appVersionNumber;
    // The staging environment is named in the label so it cannot be mistaken for production.
    if (StaticController.instance.api == APIType.Staging)
      versionMessage += ", Environment: STAGING";
    Rect versionNumberLabel = new Rect((StaticController.Unscale(StaticController.ScreenWidth()) / 2) - 256,
      StaticController.Unscale(StaticController.ScreenHeight()) - 40, 512, 40);
    GUI.Label(versionNumberLabel
        , versionMessage
        , GUI.skin.GetStyle("versionNumberTextBlack")
      );
    // The same text is drawn twice, the white copy one unit up and to the left of the black one,
    // which gives it a drop shadow.
    versionNumberLabel.x -= 1;
    versionNumberLabel.y -= 1;
    GUI.Label(versionNumberLabel
        , versionMessage
        , GUI.skin.GetStyle("versionNumberTextWhite")
      );
  }

  /// <summary>
  /// Confirms a submitted form to the user with a 520 by 480 message box.
  /// </summary>
  public virtual void SchoolServiceFormCompleted()
  {
    Debug.Log("SchoolServiceFormCompleted");
    StaticController.instance.DisplayCustomMessageBox(textManager.GetText("TRY_OBRANOR_SUBMIT_CALLBACK_INFO"),
      textManager.GetText("TRY_OBRANOR_SUBMIT_CALLBACK_HEADER"), "smallWhiteTextLabel", 520, 480, null);
  }

  public virtual void SchoolServiceFormClosed()
  {
    Debug.Log("SchoolServiceFormClosed");
  }

  public virtual void SchoolServiceFormCancelled()
  {
    Debug.Log("SchoolServiceFormCancelled");
  }

  /// <summary>
  /// Clears the typed credentials and the error flag and records the previous state; it does not
  /// close the keyboard or touch the school and class selections.
  /// </summary>
  public virtual void SwitchLoginState(LoginState newState)
  {
    mailField = string.Empty;
    passField = string.Empty;
    previousLoginState = loginState;
    loginState = newState;
    recentLoginError = false;
  }

  /// <summary>
  /// Panel with a logo, an explanation text and an X button that returns to the school form;
  /// FailedLogin switches to it when a "badLicense" error comes back with the flag set.
  /// </summary>
  public virtual void ConnectObranorMenu(float width, float height, float yOffset)
  {
    // Draw Background
    menuRect = new Rect(
        StaticController.Unscale(StaticController.ScreenWidth()) / 2 - menuWidth / 2,
        StaticController.Unscale(StaticController.ScreenHeight()) / 2 - menuHeight / 2,
        menuWidth,
        menuHeight);

    GUI.BeginGroup(menuRect);
    // The texture coordinates span width/48 by height/48, so the background is asked to repeat
    // once per 48 units; a width of 1024 gives about 21.3 repeats.
    GUI.DrawTextureWithTexCoords(new Rect(0, 0, menuWidth, menuHeight),
        loginBackground,
        new Rect(0, 0, width / 48, height / 48));

    // Menu center UI
    int y = (int)(StaticController.Unscale(StaticController.ScreenHeight()) / 2 - centerMenuOffset);
    // With an unscaled height of 768 and a centerMenuOffset of 320, y is 64.
    menuCenterRect = new Rect(0, y, menuWidth, menuHeight);
    GUI.BeginGroup(menuCenterRect);

    // These rects are relative to loginBoxRect and sit inside the centre group, so they move with
    // it.
    Rect loginBoxProgressRect = new Rect(loginBoxRect.x + 24, loginBoxRect.y + 12, loginBoxRect.width - 48, 128);
    Rect skolonLogoRect = new Rect(loginBoxRect.x + 24, loginBoxRect.y + 48, loginBoxRect.width - 48, loginBoxRect.height);
    Rect cancelButton = new Rect(loginBoxRect.x + loginBoxRect.width - 48, loginBoxRect.y - 16, 64, 64);
    GUI.Label(loginBoxRect, string.Empty, GUI.skin.GetStyle("missionBoxSlice"));

    // A 173 by 74 logo centred on the top strip of the box.
    GUI.DrawTexture(new Rect(loginBoxProgressRect.center.x - 86.5f, loginBoxProgressRect.center.y - 37, 173, 74), skolonLogo, ScaleMode.StretchToFill);
    GUI.Label(skolonLogoRect, textManager.GetTextSchoolService("LOGIN_EXPLAIN_SKOLON"), GUI.skin.GetStyle("loginInfoText"));
    // Goes through SwitchLoginState, so the fields are cleared when returning.
    if (GUI.Button(cancelButton, "X", GUI.skin.GetStyle("updatedRedButtonRound")))
      SwitchLoginState(LoginState.Obranor);

    GUI.EndGroup();
    GUI.EndGroup();
  }

  /// <summary>
  /// Draws the school, class and PIN form. Each section has two forms: with the keyboard closed it
  /// draws the field and handles mouse-up taps, and with the keyboard open it draws the info panel
  /// for the field being edited. After the sections, the keyboard is closed if it is done,
  /// cancelled, hidden or a tap landed outside the active field; then the school and class lists
  /// are drawn as GUI windows, and the current inputs are cached for the next pass. SetRects is not
  /// called here, so the caller must lay out the rects first.
  /// </summary>
  public virtual void ObranorMenu(float width, float height, float yOffset, MenuController MC)
  {
    menuController = MC;
    Color startingColor = GUI.color;
    // Set when a mouse-up lands outside the field being edited; the keyboard check after the
    // sections closes the keyboard in the same pass.
    bool scrollFieldMouseCollision = false;
    Rect loginCategoryRect = new Rect(32, 0, menuWidth - 64, 64);

    // Draw Background
    menuRect = new Rect(
        StaticController.Unscale(StaticController.ScreenWidth()) / 2 - menuWidth / 2,
        StaticController.Unscale(StaticController.ScreenHeight()) / 2 - menuHeight / 2,
        menuWidth,
        menuHeight);

    GUI.BeginGroup(menuRect);
    GUI.DrawTextureWithTexCoords(new Rect(0, 0, menuWidth, menuHeight),
        loginBackground,
        new Rect(0, 0, width / 48, height / 48));

    // Shown while the school download or an old-backend login has failed to get a usable response.
    if (failedToDownload)
    {
      GUI.Label(new Rect(menuWidth / 2 - 200, 64, 400, 96), textManager.GetTextSchoolService("LOGIN_CHECK_INTERNET"),GUI.skin.GetStyle("helpBubbleRedNineSlice"));
    }

    GUI.BeginGroup(loginCategoryRect, GUI.skin.GetStyle("missionBoxSlice"));
    // The banner shows "school" or "school, class" only once the matching flag and object are both
    // set, and stays empty otherwise.
    if (schoolHasBeenSelected && selectedSchool != null)
    {
      string currentSchoolName = selectedSchool.name;
      if (classHasBeenSelected && selectedClass != null)
        currentSchoolName += ", " + selectedClass.name;

      GUI.Label(new Rect(0, 0, loginCategoryRect.width, loginCategoryRect.height),
        currentSchoolName, GUI.skin.GetStyle("smallBlackTextLabel"));
    }
    GUI.EndGroup();

    // Menu center UI
    int y = (int)(StaticController.Unscale(StaticController.ScreenHeight()) / 2 - centerMenuOffset);
    // While a field is being edited the group moves up: menuHeight equals the unscaled screen
    // height, so y becomes 0 where it would be 64 on a 768-tall screen.
    if (keyboard != null || showSchoolScroll || showClassScroll)
      y = (int)(StaticController.Unscale(StaticController.ScreenHeight()) / 2 - menuHeight / 2);

    menuCenterRect = new Rect(0, y, menuWidth, menuHeight);
    GUI.BeginGroup(menuCenterRect);
    // The alternative web-view login is offered only while nothing is being edited; the tap is
    // sent as a message to the other components on this GameObject.
    if (keyboard == null)
    {
      // The "or" divider sits 20 units below the login box and the web-view button 56 units below
      // it.
      Rect buttonScreenRect = new Rect(menuCenterRect.width / 2 - 130, loginBoxRect.yMax + 56, 260, 96);
      Rect textRect = new Rect(menuCenterRect.width / 2 - 256, loginBoxRect.yMax + 20, 512, 16);
      GUI.Label(textRect, "---------- Eller ----------", GUI.skin.GetStyle("smallBlackTextLabel"));

      if (GUI.Button(buttonScreenRect, string.Empty, GUI.skin.GetStyle("loginBoxBlueSoftSlice")))
      {
        SendMessage("SkolonWebViewLogin");
      }
      GUI.DrawTexture(new Rect(buttonScreenRect.center.x - 86.5f, buttonScreenRect.center.y - 37, 173, 74), skolonLogo, ScaleMode.StretchToFill);
    }

    // Same size and height as the title tab, but placed at the right edge of the box.
    Rect switchButtonRect = new Rect(loginBoxRect.xMax - 164 - 16 + 4, loginBoxRect.y - 55, 152, 64);
    if (GUI.Button(switchButtonRect, string.Empty, GUI.skin.GetStyle("loginTypeToggleGreen")))
        loginState = LoginState.Parent;
      // Drawn on every pass, whether or not the button was pressed, so the caption sits on top of
      // the button.
      GUI.Label(switchButtonRect, "Hemanvändare", GUI.skin.GetStyle("miniBlackTextLabel"));

    if (keyboard == null)
      GUI.Label(loginBoxRect, string.Empty, GUI.skin.GetStyle("loginBoxBlueSoftSlice"));

    Rect loginBoxTitleRect = new Rect(loginBoxRect.x + 22, loginBoxRect.y - 55, 152, 64);
    GUI.Label(loginBoxTitleRect, string.Empty, GUI.skin.GetStyle("loginTypeToggleBlueActive"));
    GUI.Label(loginBoxTitleRect, "Skolanvändare", GUI.skin.GetStyle("miniBlackTextLabel"));

    // School and class selection
    /////////////////////////////
    GUI.SetNextControlName("Schools");

    if (keyboard == null)
    {
      // The caption is sized to its own text and placed 16 units above the field.
      Vector2 textSize = GUI.skin.GetStyle("miniBlackTextLabel").CalcSize(new GUIContent("Skola och kommun:"));
      GUI.Label(new Rect(schoolSelection.xMin, schoolSelection.yMin - 16, textSize.x, 16)
            , "Skola och kommun:"
            , GUI.skin.GetStyle("miniBlackTextLabel"));

      // A tap on the school field downloads the schools if none are loaded yet, and the user then
      // has to tap again once they arrive. Otherwise it opens the list and the keyboard with the
      // current name, drops the school-selected flag and fills the list with every match for the
      // current text.
      if (Event.current.button == 0 && Event.current.type == EventType.MouseUp)
        if (schoolSelection.Contains(Event.current.mousePosition))
        {
          if (!StaticController.WindowOverlap())
            if (schools.Count == 0)
              StartCoroutine(StaticController.DB.DownloadSchools(this));
            else
            {
              showSchoolScroll = true;
              showClassScroll = false;
              passFieldActive = false;
              schoolHasBeenSelected = false;
              keyboard = TouchScreenKeyboard.Open(schoolName, TouchScreenKeyboardType.Default, false, false);
              matchingSchoolsList = GetListOfMatchingSchools(schools);
            }
        }
        else if (!schoolSelection.Contains(Event.current.mousePosition) && showSchoolScroll && keyboard != null)
          scrollFieldMouseCollision = true;

      // Right after the keyboard opens in this pass, the field picks up its text at once.
      if (keyboard != null && showSchoolScroll) schoolName = keyboard.text;
      string text = schoolName;
      // Empty text shows the choose-school prompt instead.
      if (text == string.Empty) text = textManager.GetTextSchoolService("LOGIN_CHOOSE_SCHOOL");
      GUI.Label(schoolSelection, text, GUI.skin.GetStyle(schoolHasBeenSelected ? "loginSearchTextFieldSelected" : "loginSearchTextField"));

      // A name that is not a picked entry (typed text leaves selectedSchool null) produces the
      // wrong-school bubble once the list is closed.
      if (schoolName != string.Empty && !showSchoolScroll && !SchoolExistsInList(selectedSchool))
      {
        // The bubble sits to the left of the field with a 12-unit gap and is twice the field's
        // height.
        Rect errorRect = schoolSelection;
        errorRect.x -= errorRect.width + 12;
        errorRect.yMax += errorRect.height;
        GUI.Label(errorRect, textManager.GetTextSchoolService("LOGIN_WRONG_SCHOOL"), GUI.skin.GetStyle("helpBubbleRedNineSlice"));
      }

      // A square as tall as the field, placed at the field's right end for the search icon.
      Rect searchIconRect = new Rect(schoolSelection.xMax - schoolSelection.height, schoolSelection.yMin, schoolSelection.height, schoolSelection.height);
      searchIconRect = StaticController.ScaleRect(searchIconRect, -8);
      GUI.DrawTexture(searchIconRect, searchIcon, ScaleMode.ScaleToFit);
    }
    else if (keyboard != null && showSchoolScroll)
    {
      // While the school list is open, the field is replaced by an info panel placed under the
      // banner.
      schoolName = keyboard.text;

      // Moves infoRect itself; SetRects sets y back to 72 on its next run.
      infoRect.y = loginCategoryRect.yMax + 8;
      GUI.Label(infoRect, string.Empty, GUI.skin.GetStyle("loginBoxBlueSoftSlice"));
      GUI.Label(new Rect(infoRect.xMin + 12, infoRect.yMin + 12, infoRect.width - 24, infoRect.height * 0.5f),
          textManager.GetTextSchoolService("LOGIN_CHOOSE_SCHOOL_EXTENDED"), GUI.skin.GetStyle("smallBlackTextLabel"));
      GUI.DrawTexture(new Rect(infoRect.center.x - 32, infoRect.center.y + 16, 64, 64), searchIcon, ScaleMode.ScaleToFit);
    }

    GUI.SetNextControlName("Classes");

    if (keyboard == null)
    {
      Vector2 textSize = GUI.skin.GetStyle("miniBlackTextLabel").CalcSize(new GUIContent("Klass:"));
      GUI.Label(new Rect(classSelection.xMin, classSelection.yMin - 16, textSize.x, 16)
            , "Klass:"
            , GUI.skin.GetStyle("miniBlackTextLabel"));

      // The class field opens only once a school has been picked and its list is closed.
      if (Event.current.button == 0 && Event.current.type == EventType.MouseUp)
        if (selectedSchool != null)
          if (classSelection.Contains(Event.current.mousePosition) && !showSchoolScroll && schoolHasBeenSelected)
          {
            if (!StaticController.WindowOverlap())
            {
              showClassScroll = true;
              showSchoolScroll = false;
              passFieldActive = false;
              classHasBeenSelected = false;
              keyboard = TouchScreenKeyboard.Open(className, TouchScreenKeyboardType.Default, false, false);
              matchingClassList = GetListOfMatchingClasses(classes);
            }
          }
          else if (!classSelection.Contains(Event.current.mousePosition) && showClassScroll && keyboard != null)
            scrollFieldMouseCollision = true;

      if (keyboard != null && showClassScroll) className = keyboard.text;
      string text = className;
      // The choose-class prompt appears only once a school with a name is chosen; otherwise an
      // empty className shows nothing.
      if (text == string.Empty && selectedSchool != null && selectedSchool.name != string.Empty)
        text = textManager.GetTextSchoolService("LOGIN_CHOOSE_CLASS");
      // Three styles: selected once a class is picked, normal once a school is picked, and
      // inactive before that.
      GUI.Label(classSelection, text, GUI.skin.GetStyle(classHasBeenSelected ? "loginSearchTextFieldSelected" : (schoolHasBeenSelected ? "loginSearchTextField" : "loginSearchTextFieldInactive")));
    }
    else if (keyboard != null && showClassScroll)
    {
      className = keyboard.text;
      infoRect.y = loginCategoryRect.yMax + 8;
      GUI.Label(infoRect, string.Empty, GUI.skin.GetStyle("loginBoxBlueSoftSlice"));
      GUI.Label(new Rect(infoRect.xMin + 12, infoRect.yMin + 12, infoRect.width - 24, infoRect.height * 0.5f),
          textManager.GetTextSchoolService("LOGIN_CHOOSE_CLASS_EXTENDED"), GUI.skin.GetStyle("smallBlackTextLabel"));
      GUI.DrawTexture(new Rect(infoRect.center.x - 32, infoRect.center.y + 16, 64, 64), searchIcon, ScaleMode.ScaleToFit);
    }

    // Password
    ///////////

    if (keyboard == null)
    {
      Vector2 textSize = GUI.skin.GetStyle("miniBlackTextLabel").CalcSize(new GUIContent("Lösenord:"));
      GUI.Label(new Rect(pinFieldRect.xMin, pinFieldRect.yMin - 16, textSize.x, 16)
            , "Lösenord:"
            , GUI.skin.GetStyle("miniBlackTextLabel"));

      // The PIN field opens only after both a school and a class are picked and no list is open;
      // the keyboard is a secure number pad, and hideInput = false keeps the platform text field
      // visible above it.
      if (Event.current.button == 0 && Event.current.type == EventType.MouseUp)
        if (pinFieldRect.Contains(Event.current.mousePosition) && !showSchoolScroll && !showClassScroll && schoolHasBeenSelected && classHasBeenSelected)
        {
          keyboard = TouchScreenKeyboard.Open(passField, TouchScreenKeyboardType.NumberPad, false, false, true);
          TouchScreenKeyboard.hideInput = false;
          passFieldActive = true;
          recentLoginError = false;
          showSchoolScroll = false;
          showClassScroll = false;
        }
        else if (!pinFieldRect.Contains(Event.current.mousePosition) && passFieldActive)
        {
          scrollFieldMouseCollision = true;
          passFieldActive = false;
        }

      if (keyboard != null && passFieldActive)
      {
        // The PIN is capped at four characters and the cap is written back to the keyboard, so
        // typing "12345" leaves "1234" in both.
        if (keyboard.text.Length > 4) keyboard.text = keyboard.text.Substring(0, 4);
        // The PIN is not updated while a list is open.
        if (!showSchoolScroll && !showClassScroll) passField = keyboard.text.Substring(0, Mathf.Min(keyboard.text.Length, 4));
      }

      // Shows one star per digit, cut from "****": two digits show "**". With both selections
      // named and an empty PIN it shows the prompt instead; with no selection and an empty PIN,
      // Substring(0, 0) shows nothing.
      string text = "****";
      if (passField == string.Empty && selectedSchool != null && selectedSchool.name != string.Empty && selectedClass != null && selectedClass.name != string.Empty)
        text = textManager.GetTextSchoolService("LOGIN_INPUT_PASSWORD");
      else
        text = text.Substring(0, Mathf.Min(passField.Length, 4));
      // The selected style marks a complete four-digit PIN.
      GUI.Label(pinFieldRect, text, GUI.skin.GetStyle(passField.Length == 4 ? "loginSearchTextFieldSelected" : (classHasBeenSelected ? "loginSearchTextField" : "loginSearchTextFieldInactive")));

      if (recentLoginError)
      {
        Rect errorRect = pinFieldRect;
        errorRect.x -= errorRect.width + 12;
        errorRect.yMax += errorRect.height;
        GUI.Label(errorRect, textManager.GetTextSchoolService("LOGIN_WRONG_PIN_OR_CLASS"), GUI.skin.GetStyle("helpBubbleRedNineSlice"));
      }
    }
    else if (keyboard != null && passFieldActive)
    {
      // The same four-character cap as above, applied while the PIN field is being edited.
      if (keyboard.text.Length > 4) keyboard.text = keyboard.text.Substring(0, 4);
      if (!showSchoolScroll && !showClassScroll) passField = keyboard.text.Substring(0, Mathf.Min(keyboard.text.Length, 4));
      infoRect.y = loginCategoryRect.yMax + 8;
      GUI.Label(infoRect, string.Empty, GUI.skin.GetStyle("loginBoxBlueSoftSlice"));
      GUI.Label(new Rect(infoRect.xMin + 12, infoRect.yMin + 12, infoRect.width - 24, infoRect.height * 0.5f),
          textManager.GetTextSchoolService("LOGIN_INPUT_PASSWORD"), GUI.skin.GetStyle("smallBlackTextLabel"));
    }

    // Login button
    ///////////////
    if (keyboard == null)
    {
      // A PIN longer than 3 means exactly 4, given the cap, so the button is enabled only with a
      // school, a class and a full PIN.
      if (selectedSchool != null && selectedClass != null && passField.Length > 3)
      {
        if (GUI.Button(rightButton, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
          if (!StaticController.WindowOverlap())
          {
            // Sends the class ID and PIN, then clears the PIN at once and stores the selections in
            // StaticController so that OnSchoolsLoaded and OnClassesLoaded can restore them later;
            // the user type is set to Student before any reply arrives.
            StartCoroutine(StaticController.DB.Login(MC, selectedClass.id.ToString(), passField, this));
            passField = string.Empty;
            recentLoginError = false;
            StaticController.instance.savedSelectedSchool = selectedSchool;
            StaticController.instance.savedSelectedClass = selectedClass;
            StaticController.instance.SetLoggedInUserType(LoggedInUserType.Student);
          }
        // rightButton now holds the scaled icon rect and keeps it until SetRects runs again.
        rightButton = StaticController.ScaleStandardWideButton(rightButton);
        GUI.DrawTexture(rightButton, SymbolAssets.SymbolThumbUp());
      }
      else
      {
        // The disabled state is a gray label drawn at 75 percent alpha with the same icon, and it
        // does not react to taps.
        Color oldColor = GUI.color;
        GUI.color = new Color(1, 1, 1, 0.75f);
        GUI.Label(rightButton, string.Empty, GUI.skin.GetStyle("updatedGrayButtonSharpSlice"));
        rightButton = StaticController.ScaleStandardWideButton(rightButton);
        GUI.DrawTexture(rightButton, SymbolAssets.SymbolThumbUp());
        GUI.color = oldColor;
      }
    }

    // Any of the four conditions closes the keyboard; the field has already copied its final text
    // earlier in this pass.
    if (keyboard != null)
      if (keyboard.done || keyboard.wasCanceled || scrollFieldMouseCollision || !TouchScreenKeyboard.visible)
      {
        keyboard.active = false;
        keyboard = null;
      }

    // School scroll
    ////////////////
    if (showSchoolScroll)
    {
      int fullScrollHeight = 256;
      // 60 units per school with a minimum of three rows, capped at 256; 2 schools give 180 and 10
      // give 256. The height counts all schools, not just the matches.
      int currentScrollHeight = Mathf.Min(fullScrollHeight, 60 * Mathf.Max(3, schools.Count));
      // Positioned under the banner and aligned with the school field; the x also adds menuRect.x.
      Rect schoolScrollRect = new Rect(menuRect.x + schoolSelection.x, loginCategoryRect.yMax + 32, schoolSelection.width, currentScrollHeight);
      Rect schoolScrollBoxRect = StaticController.ScaleRect(schoolScrollRect, 24);
      GUI.Label(schoolScrollBoxRect, string.Empty, GUI.skin.GetStyle("loginBoxBlueSoftSlice"));

      schoolScroll.SetRect(schoolScrollRect);
      // Typing since the last pass scrolls the list to the top and drops the picked school and
      // class, so an old selection cannot stay attached to edited text.
      if (schoolName != cashedSchoolInput)
      {
        schoolScroll.m_position.y = 0;
        selectedSchool = null;
        selectedClass = null;
        className = string.Empty;
      }

      // The filter runs only when the text has changed, not on every pass.
      if (schoolName != cashedSchoolInput)
        matchingSchoolsList = GetListOfMatchingSchools(schools);

      // The window's rect is recorded in StaticController.windows under the SchoolScroll index.
      schoolScrollRect = GUI.Window((int)Windowtypes.SchoolScroll, schoolScrollRect, DoSchoolScroll, string.Empty, GUI.skin.GetStyle("loginSelectionArea"));
      StaticController.windows[(int)Windowtypes.SchoolScroll].SetRectNoScale(schoolScrollRect);
    }

    // Class scroll
    ///////////////
    if (showClassScroll)
    {
      // 52 units per class with the same three-row minimum and 256 cap; 4 classes give 208.
      int currentScrollHeight = Mathf.Min(256, 52 * Mathf.Max(3, classes.Count));
      Rect classScrollRect = new Rect(menuRect.x + classSelection.x, loginCategoryRect.yMax + 32, classSelection.width, currentScrollHeight);
      Rect classScrollBoxRect = StaticController.ScaleRect(classScrollRect, 24);
      GUI.Label(classScrollBoxRect, string.Empty, GUI.skin.GetStyle("loginBoxBlueSoftSlice"));

      classScroll.SetRect(classScrollRect);
      // Typing in the class field drops the picked class and scrolls the list to the top.
      if (className != cashedClassInput)
      {
        classScroll.m_position.y = 0;
        selectedClass = null;
      }

      if (className != cashedClassInput)
        matchingClassList = GetListOfMatchingClasses(classes);

      classScrollRect = GUI.Window((int)Windowtypes.ClassScroll, classScrollRect, DoClassScroll, string.Empty, GUI.skin.GetStyle("loginSelectionArea"));
      StaticController.windows[(int)Windowtypes.ClassScroll].SetRectNoScale(classScrollRect);

    }
    GUI.EndGroup();
    GUI.EndGroup();

    // Puts back the color saved at the start, in case a branch above changed it.
    GUI.color = startingColor;

    // Top-left exit button; a tap shows a quit question when no window overlaps. The door icon is
    // drawn inset and 4 units higher.
    Rect exitButton = new Rect(0, 0, 64, 64);
    if (StaticController.iPhoneCheck)
      exitButton = StaticController.RescaleButton(exitButton, AnchorPoint.TopLeft);
    if (GUI.Button(exitButton, string.Empty, GUI.skin.GetStyle("updatedRedButtonSlice")))
      if (!StaticController.WindowOverlap())
        StartCoroutine(ConfirmExit());
    exitButton = StaticController.ScaleRect(exitButton, -8);
    exitButton.y -= 4;
    GUI.DrawTexture(exitButton, SymbolAssets.SymbolDoor());

    // Cached last, after the list code has compared the inputs, so the next pass can detect new
    // typing.
    cashedSchoolInput = schoolName;
    cashedClassInput = className;
  }

  #region Parent Login
  /// <summary>
  /// Draws the parent form. A logged-in parent sees a student list and a log-out button; otherwise
  /// a username and password form that shares the keyboard, mailField and passField with the other
  /// forms. LoginMenuUI calls SetRects right before this on every pass.
  /// </summary>
  public virtual void ParentLoginMenu(float width, float height, float yOffset, MenuController MC)
  {
    menuController = MC;
    Color startingColor = GUI.color;
    bool scrollFieldMouseCollision = false;
    Rect loginCategoryRect = new Rect(32, 0, menuWidth - 64, 64);

    // Draw Background
    menuRect = new Rect(
        StaticController.Unscale(StaticController.ScreenWidth()) / 2 - menuWidth / 2,
        StaticController.Unscale(StaticController.ScreenHeight()) / 2 - menuHeight / 2,
        menuWidth,
        menuHeight);

    GUI.BeginGroup(menuRect);
    GUI.DrawTextureWithTexCoords(new Rect(0, 0, menuWidth, menuHeight),
        loginBackground,
        new Rect(0, 0, width / 48, height / 48));

    GUI.BeginGroup(loginCategoryRect, GUI.skin.GetStyle("missionBoxSlice"));
    GUI.Label(new Rect(0, 0, loginCategoryRect.width, loginCategoryRect.height), "Förälder", GUI.skin.GetStyle("smallBlackTextLabel"));
    GUI.EndGroup();

    // Menu center UI
    int y = (int)(StaticController.Unscale(StaticController.ScreenHeight()) / 2 - centerMenuOffset);
    // While editing, the centre group moves to just under the 64-unit banner.
    if (keyboard != null)
      y = (int)loginCategoryRect.yMax;

    menuCenterRect = new Rect(0, y, menuWidth, menuHeight);
    GUI.BeginGroup(menuCenterRect);
    // Set by ParentAutoLogin or SuccessfulParentLogin.
    if (parentLoggedIn)
    {
      int currentScrollHeight = 256;
      // A fixed 256-unit list placed 120 units below the centre group's top.
      Rect studentScrollRect = new Rect(menuRect.x + classSelection.x, menuCenterRect.y + 120, classSelection.width, currentScrollHeight);
      GUI.Label(loginBoxRect, string.Empty, GUI.skin.GetStyle("loginBoxGreenSoftSlice"));

      studentScroll.SetRect(studentScrollRect);

      // A list window only when students have arrived; otherwise a "No users" label fills the same
      // area.
      if (students.Count > 0)
      {
        studentScrollRect = GUI.Window((int)Windowtypes.StudentScroll, studentScrollRect, DoStudentScroll, string.Empty, GUI.skin.GetStyle("loginScrollBackgroundGreen"));
        StaticController.windows[(int)Windowtypes.StudentScroll].SetRectNoScale(studentScrollRect);
      }
      else
      {
        GUI.Label(studentScrollRect, "No users", GUI.skin.GetStyle("loginScrollBackgroundGreen"));
      }

      if (GUI.Button(leftButton, string.Empty, GUI.skin.GetStyle("updatedRedButtonSharpSlice")))
        if (!StaticController.WindowOverlap())
        {
          parentLoggedIn = false;
          // Overwrites the stored parent entry with ID 0, token "0" and an empty name.
          PlayerPrefsHandle.SaveParent(0, "0", string.Empty);
        }
      // SetRects runs before every parent pass, so this 4-unit shift applies once per pass rather
      // than piling up.
      leftButton.y -= 4;
      GUI.Label(leftButton, "Logga ut", GUI.skin.GetStyle("smallBlackTextLabel"));
    }
    else
    {
      if (keyboard == null)
      {
        Rect switchServerButton = new Rect(loginBoxRect.x + 22, loginBoxRect.y - 55, 152, 64);
        // Returns to the school form by direct assignment, so the typed fields are kept.
        if (GUI.Button(switchServerButton, string.Empty, GUI.skin.GetStyle("loginTypeToggleBlue")))
          loginState = LoginState.Obranor;
        GUI.Label(switchServerButton, "Skolanvändare", GUI.skin.GetStyle("miniBlackTextLabel"));

        GUI.Label(loginBoxRect, string.Empty, GUI.skin.GetStyle("loginBoxGreenSoftSlice"));

        Rect switchButtonRect = new Rect(loginBoxRect.xMax - 164 - 16 + 4, loginBoxRect.y - 55, 152, 64);
        // The current form's tab is drawn as a label in the active style, not as a button.
        GUI.Label(switchButtonRect, string.Empty, GUI.skin.GetStyle("loginTypeToggleGreenActive"));
        GUI.Label(switchButtonRect, "Hemanvändare", GUI.skin.GetStyle("miniBlackTextLabel"));

        Vector2 textSize = GUI.skin.GetStyle("miniBlackTextLabel").CalcSize(new GUIContent("Användarnamn:"));
        GUI.Label(new Rect(mailFieldRect.xMin, mailFieldRect.yMin - 16, textSize.x, 16)
              , "Användarnamn:"
              , GUI.skin.GetStyle("miniBlackTextLabel"));

        // A tap on the username field opens a plain keyboard with the current text; a tap
        // elsewhere while the field is active requests a close.
        if (Event.current.button == 0 && Event.current.type == EventType.MouseUp)
        {
          if (mailFieldRect.Contains(Event.current.mousePosition))
          {
            keyboard = TouchScreenKeyboard.Open(mailField, TouchScreenKeyboardType.Default, false, false, false);
            TouchScreenKeyboard.hideInput = false;
            mailFieldActive = true;
            recentLoginError = false;
          }
          else if (!mailFieldRect.Contains(Event.current.mousePosition) && mailFieldActive)
          {
            scrollFieldMouseCollision = true;
            mailFieldActive = false;
          }
        }

        string text = mailField;
        if (text == string.Empty) text = textManager.GetTextSchoolService("LOGIN_INPUT_MAIL");
        // The selected style appears when the username reaches the 50-character cap, the text
        // style when it has any text, and the search style when it is empty.
        string fieldStyle = mailField.Length == skolonMailLength ? "loginSearchTextFieldSelected" : (mailField.Length != 0 ? "loginTextField" : "loginSearchTextField");
        GUI.Label(mailFieldRect, text, GUI.skin.GetStyle(fieldStyle));

        textSize = GUI.skin.GetStyle("miniBlackTextLabel").CalcSize(new GUIContent("Lösenord:"));
        GUI.Label(new Rect(passFieldRect.xMin, passFieldRect.yMin - 16, textSize.x, 16)
              , "Lösenord:"
              , GUI.skin.GetStyle("miniBlackTextLabel"));

        if (Event.current.button == 0 && Event.current.type == EventType.MouseUp)
        {
          if (passFieldRect.Contains(Event.current.mousePosition) && !showSchoolScroll && !showClassScroll)
          {
            // The password keyboard is secure; the list flags are checked here too, since they are
            // shared with the school form.
            keyboard = TouchScreenKeyboard.Open(passField, TouchScreenKeyboardType.Default, false, false, true);
            TouchScreenKeyboard.hideInput = false;
            passFieldActive = true;
            recentLoginError = false;
          }
          else if (!passFieldRect.Contains(Event.current.mousePosition) && passFieldActive)
          {
            scrollFieldMouseCollision = true;
            passFieldActive = false;
          }
        }

        // Builds one '*' per character, so "abc" is shown as "***".
        char[] maskedChars = new char[passField.Length];
        for (int i = 0; i < passField.Length; i++)
          maskedChars[i] = '*';
        string maskedPassword;
        maskedPassword = new string(maskedChars);

        text = maskedPassword;
        if (text == string.Empty) text = textManager.GetTextSchoolService("LOGIN_INPUT_PASSWORD");
        // The selected style appears at the 30-character password cap.
        fieldStyle = passField.Length == skolonPassLength ? "loginSearchTextFieldSelected" : (passField.Length != 0 ? "loginTextField" : "loginSearchTextField");
        GUI.Label(passFieldRect, text, GUI.skin.GetStyle(fieldStyle));

        if (recentLoginError)
        {
          Rect errorRect = mailFieldRect;
          errorRect.x -= errorRect.width + 12;
          errorRect.yMax += errorRect.height;

          GUI.Label(errorRect, textManager.GetTextSchoolService("LOGINMENU_ERROR_NOUSER"), GUI.skin.GetStyle("helpBubbleRedNineSlice"));
        }
      }
      else
      {
        // While editing, the active field mirrors the keyboard, with the cap also written back to
        // the keyboard.
        if (mailFieldActive)
        {
          if (keyboard.text.Length > skolonMailLength) keyboard.text = keyboard.text.Substring(0, skolonMailLength);
          mailField = keyboard.text.Substring(0, Mathf.Min(keyboard.text.Length, skolonMailLength));
        }
        else if (passFieldActive)
        {
          if (keyboard.text.Length > skolonPassLength) keyboard.text = keyboard.text.Substring(0, skolonPassLength);
          passField = keyboard.text.Substring(0, Mathf.Min(keyboard.text.Length, skolonPassLength));
        }

        infoRect.y = loginCategoryRect.yMax + 8;
        GUI.Label(infoRect, string.Empty, GUI.skin.GetStyle("loginBoxBlueSoftSlice"));
        if (mailFieldActive)
          GUI.Label(new Rect(infoRect.xMin + 12, infoRect.yMin + 12, infoRect.width - 24, infoRect.height * 0.75f),
              textManager.GetTextSchoolService("LOGIN_INPUT_MAIL_EXTENDED"), GUI.skin.GetStyle("smallBlackTextLabel"));
        else if (passFieldActive)
          GUI.Label(new Rect(infoRect.xMin + 12, infoRect.yMin + 12, infoRect.width - 24, infoRect.height * 0.75f),
              textManager.GetTextSchoolService("LOGIN_INPUT_PASSWORD_EXTENDED"), GUI.skin.GetStyle("smallBlackTextLabel"));
      }

      // Both fields need at least two characters before the login button is enabled.
      if (mailField.Length > 1 && passField.Length > 1)
      {
        if (GUI.Button(rightButton, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
          if (!StaticController.WindowOverlap())
          {
            // The fields are cleared as soon as the request starts; the reply comes back to this
            // component through the passed reference.
            StartCoroutine(StaticController.DB.LoginParent(MC, mailField, passField, this));
            mailField = string.Empty;
            passField = string.Empty;
            recentLoginError = false;
          }
        rightButton = StaticController.ScaleStandardWideButton(rightButton);
        GUI.DrawTexture(rightButton, SymbolAssets.SymbolThumbUp());
      }
      else
      {
        Color oldColor = GUI.color;
        GUI.color = new Color(1, 1, 1, 0.75f);
        GUI.Label(rightButton, string.Empty, GUI.skin.GetStyle("updatedGrayButtonSharpSlice"));
        rightButton = StaticController.ScaleStandardWideButton(rightButton);
        GUI.DrawTexture(rightButton, SymbolAssets.SymbolThumbUp());
        GUI.color = oldColor;
      }

      // Only the logged-out form uses the keyboard, so the close check lives in this branch.
      if (keyboard != null)
        if (keyboard.done || keyboard.wasCanceled || scrollFieldMouseCollision || !TouchScreenKeyboard.visible)
        {
          keyboard.active = false;
          keyboard = null;
        }
    }
    GUI.EndGroup();
    GUI.EndGroup();

    GUI.color = startingColor;

    Rect exitButton = new Rect(0, 0, 64, 64);
    if (StaticController.iPhoneCheck)
      exitButton = StaticController.RescaleButton(exitButton, AnchorPoint.TopLeft);
    if (GUI.Button(exitButton, string.Empty, GUI.skin.GetStyle("updatedRedButtonSlice")))
      if (!StaticController.WindowOverlap())
        StartCoroutine(ConfirmExit());
    exitButton = StaticController.ScaleRect(exitButton, -8);
    exitButton.y -= 4;
    GUI.DrawTexture(exitButton, SymbolAssets.SymbolDoor());

    cashedSchoolInput = schoolName;
    cashedClassInput = className;
  }

  /// <summary>
  /// Restores a stored parent session: reads the ID, token and name under the PrefKeyGeneral key
  /// names, aborts if the ID does not parse, otherwise marks the parent as logged in and downloads
  /// the student groups. A key missing from the dictionary throws from the indexer, and a value
  /// that is not a string becomes null and fails the parse.
  /// </summary>
  public virtual void ParentAutoLogin(Dictionary<string, object> parentJSON)
  {
    string userIDString = parentJSON[PrefKeyGeneral.ParentID.ToString()] as string;
    string tokenString = parentJSON[PrefKeyGeneral.ParentAccessToken.ToString()] as string;
    string usernameString = parentJSON[PrefKeyGeneral.ParentUserName.ToString()] as string;

    int userID = 0;
    if (!int.TryParse(userIDString, out userID))
    {
      Debug.Log("Could not parse userID, login aborted.");
      return;
    }

    parentLoggedIn = true;
    students.Clear();

    // Uses the menuController field, which is set by the last form drawn or by WebFormLogin.
    StartCoroutine(StaticController.DB.RetrieveParentGroups(menuController, userID, tokenString, this));
    StaticController.instance.SetLoggedInUserType(LoggedInUserType.Child);
  }

  /// <summary>
  /// Handles a reply to the parent form: logs out any current session first, reads the user fields,
  /// and only for a parent account marks the parent as logged in, downloads the groups and saves
  /// the session. A non-parent account is only logged. The logout happens even when the login is
  /// then aborted.
  /// </summary>
  public virtual void SuccessfulParentLogin(Dictionary<string, object> response)
  {
    // We are probably logged in as a teacher, we need to log out for this method to work
    StaticController.instance.LogOut();

    Dictionary<string, object> innerObj = response["user"] as Dictionary<string, object>;
    string userIDString = innerObj["userID"] as string;
    string tokenString = innerObj["accessToken"] as string;
    string firstNameString = innerObj["firstName"] as string;

    int userID = 0;
    if (!int.TryParse(userIDString, out userID))
    {
      Debug.Log("Could not parse userID, login aborted.");
      return;
    }

    // Casts straight to bool, so a missing or non-boolean isParent value throws.
    if (((bool)innerObj["isParent"]))
    {
      parentLoggedIn = true;
      students.Clear();

      StartCoroutine(StaticController.DB.RetrieveParentGroups(menuController, userID, tokenString, this));
      StaticController.instance.SetLoggedInUserType(LoggedInUserType.Child);
      PlayerPrefsHandle.SaveParent(userID, tokenString, firstNameString);
    }
    else
      Debug.Log("Trying to login as teacher with parent login UI, login aborted.");
  }

  /// <summary>
  /// Rebuilds the student list from every group in the reply. Each student's "id" is parsed as
  /// groupID, saved through SaveParentGroup and stored together with the student's firstName,
  /// lastName and pc values; a student whose ID does not parse is skipped, while a missing name
  /// field throws from ToString.
  /// </summary>
  public virtual void GotParentGroups(Dictionary<string, object> response)
  {
    Dictionary<string, object> groups = response["groups"] as Dictionary<string, object>;

    students.Clear();

    foreach (KeyValuePair<string, object> keyValue in groups)
    {
      Dictionary<string, object> innerGroup = keyValue.Value as Dictionary<string, object>;

      List<object> studentList = innerGroup["students"] as List<object>;

      for (int i = 0; i < studentList.Count; i++)
      {
        Dictionary<string, object> studentObj = studentList[i] as Dictionary<string, object>;
        int groupID;
        if (!int.TryParse(studentObj["id"].ToString(), out groupID))
        {
          Debug.Log("Could not parse groupID, student ignored.");
          continue;
        }

        PlayerPrefsHandle.SaveParentGroup(groupID);

        Student student = new Student(groupID, studentObj["firstName"].ToString(), studentObj["lastName"].ToString(), studentObj["pc"].ToString());
        students.Add(student);
      }
    }
  }

  public virtual void FailedToGetParentGroups(Dictionary<string, object> response)
  {
  }
  #endregion
  #region International Login
  /// <summary>
  /// Draws the international username and password form, sliding it in through
  /// startupAnimationOffset. It places its box from the width and height arguments instead of
  /// SetRects, and recomputes the field rects on every pass while the keyboard is closed. A log-in
  /// button, an "OR" divider and a register link sit below the fields.
  /// </summary>
  public virtual void InternationalLoginMenu(float width, float height, float yOffset, MenuController MC)
  {
    menuController = MC;
    Color startingColor = GUI.color;
    bool scrollFieldMouseCollision = false;
    Rect loginCategoryRect = new Rect(32, 0, menuWidth - 64, 64);

    // Draw Background
    menuRect = new Rect(
        StaticController.Unscale(StaticController.ScreenWidth()) / 2 - menuWidth / 2,
        StaticController.Unscale(StaticController.ScreenHeight()) / 2 - menuHeight / 2,
        menuWidth,
        menuHeight);

    GUI.BeginGroup(menuRect);
    GUI.DrawTextureWithTexCoords(new Rect(0, 0, menuWidth, menuHeight),
        loginBackground,
        new Rect(0, 0, width / 48, height / 48));

    // Menu center UI
    menuCenterRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 2 - width / 2, StaticController.Unscale(StaticController.ScreenHeight()) / 2 - height / 2, width, height);
    // The same rect shifted down by the animation offset: 1024 units below at startup and in place
    // once the offset reaches 0.
    Rect menuCenterAnimationRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 2 - width / 2, StaticController.Unscale(StaticController.ScreenHeight()) / 2 - height / 2 + startupAnimationOffset, width, height);

    if (keyboard == null)
    {
      // Recomputed only while the keyboard is closed, so while editing the rects keep the
      // positions from the last closed pass.
      mailFieldRect = new Rect(menuCenterAnimationRect.xMin + 24, menuCenterAnimationRect.yMin + 112, menuCenterAnimationRect.width - 48, 56);
      passFieldRect = new Rect(menuCenterAnimationRect.xMin + 24, menuCenterAnimationRect.yMin + 196, menuCenterAnimationRect.width - 48, 56);

      // Full login box
      GUI.Label(new Rect(menuCenterAnimationRect.xMin, menuCenterAnimationRect.yMin + 64, menuCenterAnimationRect.width, menuCenterAnimationRect.height - 64),
        string.Empty, GUI.skin.GetStyle("iLoginBoxWhite"));

      // Login box top
      GUI.Label(new Rect(menuCenterAnimationRect.xMin, menuCenterAnimationRect.yMin, menuCenterAnimationRect.width, 64),
        string.Empty, GUI.skin.GetStyle("iLoginBoxBlue"));

      // A 163 by 64 logo centred in the 64-unit blue top band.
      GUI.DrawTexture(new Rect(menuCenterAnimationRect.center.x - 82, menuCenterAnimationRect.yMin, 163, 64), obranorWorldLogo, ScaleMode.ScaleToFit);

      Vector2 textSize = GUI.skin.GetStyle("miniBlackTextLabel").CalcSize(new GUIContent("Username or Email"));
      GUI.Label(new Rect(mailFieldRect.xMin, mailFieldRect.yMin - 16, textSize.x, 16)
            , "Username or Email"
            , GUI.skin.GetStyle("miniBlackTextLabel"));

      if (Event.current.button == 0 && Event.current.type == EventType.MouseUp)
      {
        if (mailFieldRect.Contains(Event.current.mousePosition))
        {
          keyboard = TouchScreenKeyboard.Open(mailField, TouchScreenKeyboardType.Default, false, false, false);
          TouchScreenKeyboard.hideInput = false;
          mailFieldActive = true;
          recentLoginError = false;
        }
        else if (!mailFieldRect.Contains(Event.current.mousePosition) && mailFieldActive)
        {
          scrollFieldMouseCollision = true;
          mailFieldActive = false;
        }
      }

      string text = mailField;
      if (text == string.Empty) text = textManager.GetTextSchoolService("LOGIN_INPUT_MAIL");
      // An empty field uses the empty style; any text, including text at the cap, uses the normal
      // style.
      GUI.Label(mailFieldRect, text, GUI.skin.GetStyle(mailField.Length == skolonMailLength ? "iLoginTextfield" : (mailField.Length != 0 ? "iLoginTextfield" : "iLoginTextfieldEmpty")));

      textSize = GUI.skin.GetStyle("miniBlackTextLabel").CalcSize(new GUIContent("Password"));
      GUI.Label(new Rect(passFieldRect.xMin, passFieldRect.yMin - 16, textSize.x, 16)
            , "Password"
            , GUI.skin.GetStyle("miniBlackTextLabel"));

      if (Event.current.button == 0 && Event.current.type == EventType.MouseUp)
      {
        // Also blocked while the parental gate is active. The keyboard opens empty, so reopening
        // it clears the stored password on the next pass, when passField copies the empty keyboard
        // text.
        if (passFieldRect.Contains(Event.current.mousePosition) && !showSchoolScroll && !showClassScroll && !StaticController.instance.ParentalGateActive())
        {
          keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, true);
          TouchScreenKeyboard.hideInput = false;
          passFieldActive = true;
          recentLoginError = false;
        }
        else if (!passFieldRect.Contains(Event.current.mousePosition) && passFieldActive)
        {
          scrollFieldMouseCollision = true;
          passFieldActive = false;
        }
      }

      char[] maskedChars = new char[passField.Length];
      for (int i = 0; i < passField.Length; i++)
        maskedChars[i] = '*';
      string maskedPassword;
      maskedPassword = new string(maskedChars);

      text = maskedPassword;
      if (text == string.Empty) text = textManager.GetTextSchoolService("LOGIN_INPUT_PASSWORD");
      GUI.Label(passFieldRect, text, GUI.skin.GetStyle(passField.Length == skolonPassLength ? "iLoginTextfield" : (passField.Length != 0 ? "iLoginTextfield" : "iLoginTextfieldEmpty")));

      // The bubble says there is no connection when the device reports no reachability, and names
      // the no-user error otherwise.
      if (recentLoginError)
      {
        Rect errorRect = mailFieldRect;
        errorRect.x -= errorRect.width + 12;
        errorRect.yMax += errorRect.height;

        string showErrorMessage = string.Empty;
        if (Application.internetReachability == NetworkReachability.NotReachable)
          showErrorMessage = textManager.GetTextSchoolService("LOGINMENU_ERROR_NOCONNECTION");
        else
          showErrorMessage = textManager.GetTextSchoolService("LOGINMENU_ERROR_NOUSER");

        GUI.Label(errorRect, showErrorMessage, GUI.skin.GetStyle("helpBubbleRedNineSlice"));
      }
    }
    else
    {
      if (mailFieldActive)
      {
        if (keyboard.text.Length > skolonMailLength) keyboard.text = keyboard.text.Substring(0, skolonMailLength);
        mailField = keyboard.text.Substring(0, Mathf.Min(keyboard.text.Length, skolonMailLength));
      }
      else if (passFieldActive)
      {
        if (keyboard.text.Length > skolonPassLength) keyboard.text = keyboard.text.Substring(0, skolonPassLength);
        passField = keyboard.text.Substring(0, Mathf.Min(keyboard.text.Length, skolonPassLength));
      }

      infoRect.y = loginCategoryRect.yMax + 8;
      GUI.Label(infoRect, string.Empty, GUI.skin.GetStyle("loginBoxBlueSoftSlice"));
      if (mailFieldActive)
        GUI.Label(new Rect(infoRect.xMin + 12, infoRect.yMin + 12, infoRect.width - 24, infoRect.height * 0.75f),
            textManager.GetTextSchoolService("LOGIN_INPUT_MAIL_EXTENDED"), GUI.skin.GetStyle("smallBlackTextLabel"));
      else if (passFieldActive)
        GUI.Label(new Rect(infoRect.xMin + 12, infoRect.yMin + 12, infoRect.width - 24, infoRect.height * 0.75f),
            textManager.GetTextSchoolService("LOGIN_INPUT_PASSWORD_EXTENDED"), GUI.skin.GetStyle("smallBlackTextLabel"));
    }

    // The button always reacts, but a login starts only when both fields are non-empty and no
    // window overlaps; the user type is set to Student before any reply arrives.
    Rect doneButtonRect = new Rect(menuCenterAnimationRect.xMin + 24, menuCenterAnimationRect.yMin + 312, menuCenterAnimationRect.width - 48, 56);
    if (GUI.Button(doneButtonRect, "Log in", GUI.skin.GetStyle("iLoginDoneButton")))
    {
      if (mailField != string.Empty && passField != string.Empty)
      {
        if (!StaticController.WindowOverlap())
        {
          StartCoroutine(StaticController.DB.LoginInternational(MC, mailField, passField, this, false));
          mailField = string.Empty;
          passField = string.Empty;
          recentLoginError = false;
          StaticController.instance.SetLoggedInUserType(LoggedInUserType.Student);
        }
      }
    }

    // OR Area
    Rect leftLineRect = new Rect(menuCenterAnimationRect.xMin + 64, menuCenterAnimationRect.yMin + 392, menuCenterAnimationRect.width / 2 - 84, 16);
    // With a width of 540 the left line runs from 64 to 250, "OR" fills 250 to 286 and the right
    // line starts at 290, 20 units past the centre.
    GUI.Label(leftLineRect, string.Empty, GUI.skin.GetStyle("iLoginLine"));

    Rect orText = new Rect(leftLineRect.xMax, leftLineRect.yMin, 36, leftLineRect.height);
    GUI.Label(orText, "OR", GUI.skin.GetStyle("iLoginGrayTextLabel"));

    Vector2 boxCenter = menuCenterAnimationRect.center;
    Rect rightLineRect = new Rect(boxCenter.x + 20, menuCenterAnimationRect.yMin + 392, menuCenterAnimationRect.width / 2 - 84, 16);
    GUI.Label(rightLineRect, string.Empty, GUI.skin.GetStyle("iLoginLine"));

    // Register text
    Rect registerBoxRect = new Rect(menuCenterAnimationRect.xMin + 24, menuCenterAnimationRect.yMin + 412, menuCenterAnimationRect.width - 48, 48);
    // An invisible button covers the register text so the whole line is tappable; the keyboard is
    // closed before the registration gate starts.
    if (GUI.Button(registerBoxRect, string.Empty, GUI.skin.GetStyle("empty")))
    {
      if (keyboard != null)
      {
        keyboard.active = false;
        keyboard = null;		// must be set null in order for stuff to work correctly
      }
      StartCoroutine(StaticController.instance.RegisterObranorWorldGate());
    }

    // The text is drawn after the button so that it sits on top of it.
    GUI.Label(registerBoxRect, textManager.GetTextSchoolService("REGISTER_OBRANOR_WORLD"), GUI.skin.GetStyle("iLoginGreenTextLabel"));

    if (keyboard != null)
      if (keyboard.done || keyboard.wasCanceled || scrollFieldMouseCollision || !TouchScreenKeyboard.visible)
      {
        keyboard.active = false;
        keyboard = null;
      }
    // Only the menuRect group was opened in this form, so one EndGroup closes it.
    GUI.EndGroup();

    GUI.color = startingColor;

    Rect exitButton = new Rect(0, 0, 64, 64);
    if (StaticController.iPhoneCheck)
      exitButton = StaticController.RescaleButton(exitButton, AnchorPoint.TopLeft);
    if (GUI.Button(exitButton, string.Empty, GUI.skin.GetStyle("updatedRedButtonSlice")))
      if (!StaticController.WindowOverlap())
        StartCoroutine(ConfirmExit());
    exitButton = StaticController.ScaleRect(exitButton, -8);
    exitButton.y -= 4;
    GUI.DrawTexture(exitButton, SymbolAssets.SymbolDoor());

    // Kept in step with the other forms, although this form does not use the school or class
    // fields.
    cashedSchoolInput = schoolName;
    cashedClassInput = className;
  }
  #endregion
  /// <summary>
  /// Waits for the question dialog to finish, then quits only when it returns 1; any other answer
  /// leaves the app running.
  /// </summary>
  public virtual IEnumerator ConfirmExit()
  {
    yield return StartCoroutine(StaticController.instance.DisplayQuestion(
      textManager.GetText("MENU_EXIT"), (int)Windowtypes.DialogueMenu));
    if (StaticController.instance.returnMsg == 1)
      Application.Quit();
  }

  // Returns the list of schools matching the entered input
  public virtual List<School> GetListOfMatchingSchools(List<School> list)
  {
    // Case-insensitive prefix match against the keyboard's text, not schoolName. With no keyboard
    // or empty input every school matches; input "ab" matches a name starting "Ab…", while a name
    // "Ab" does not match input "abc", because its two-character prefix is compared with the whole
    // input.
    List<School> matchingSchoolsList = new List<School>();
    string schoolInput = string.Empty;
    if (keyboard != null) schoolInput = keyboard.text.ToLower();

    for (int i = 0; i < list.Count; i++)
    {
      string schoolStringNow = list[i].name.Substring(0, Mathf.Min(list[i].name.Length, schoolInput.Length)).ToLower();
      if (schoolStringNow == schoolInput || schoolInput == string.Empty) matchingSchoolsList.Add(list[i]);
    }

    return matchingSchoolsList;
  }

  /// <summary>
  /// Window callback for the school list. Rows are 56 units high with a 4-unit gap, and more than
  /// five matches add one empty row of content height: 6 matches give 60 × 7 = 420, 3 give 180. The
  /// content is 60 units narrower than the view, which leaves room beside the rows.
  /// </summary>
  public virtual void DoSchoolScroll(int windowID)
  {
    StaticController.windows[windowID].SetActive();
    Rect scrollPosition = new Rect(0, 3, StaticController.windows[windowID].m_rect.width, StaticController.windows[windowID].m_rect.height - 6);
    Vector2 elementSize = new Vector2(scrollPosition.width, 56);

    int visibleElements = matchingSchoolsList.Count;
    int scrollHeightExtraSpace = (visibleElements > 5) ? 1 : 0;
    int scrollHeight = (int)((elementSize.y + 4) * (visibleElements + scrollHeightExtraSpace));

    schoolScroll.m_position = GUI.BeginScrollView(scrollPosition, schoolScroll.m_position, new Rect(0, 0, elementSize.x - 60, scrollHeight), false, false);

    for (int i = 0; i < matchingSchoolsList.Count; i++)
    {
      // Names and districts longer than 17 characters are cut to 17 and end in "...".
      string shownSchoolName = matchingSchoolsList[i].name.Substring(0, Mathf.Min(matchingSchoolsList[i].name.Length, 17));
      if (matchingSchoolsList[i].name.Length > 17) shownSchoolName += "...";
      string schoolDistrict = matchingSchoolsList[i].district.Substring(0, Mathf.Min(matchingSchoolsList[i].district.Length, 17));
      if (matchingSchoolsList[i].district.Length > 17) schoolDistrict += "...";

      Rect elementRect = new Rect(0, (elementSize.y + 4) * i + 2, elementSize.x, elementSize.y);
      if (GUI.Button(elementRect, string.Empty, GUI.skin.GetStyle("loginScrollElement")))
      {
        // A tap that ends a drag is ignored, so scrolling does not pick a school.
        if (!schoolScroll.m_scrollStarted)
        {
          // Picking a school resets everything below it (class, saved class and PIN), starts the
          // class download for its ID, closes the keyboard and puts the school's name in the
          // field.
          showSchoolScroll = false;
          selectedClass = null;
          className = string.Empty;
          classHasBeenSelected = false;
          StaticController.instance.savedSelectedClass = null;
          passField = string.Empty;
          StartCoroutine(StaticController.DB.DownloadClasses(this, matchingSchoolsList[i].id));
          schoolHasBeenSelected = true;
          GUI.FocusControl("FocusAway");
          if (keyboard != null)
          {
            keyboard.text = string.Empty;
            keyboard.active = false;
            keyboard = null;
          }
          selectedSchool = matchingSchoolsList[i];
          schoolName = selectedSchool.name;
        }
      }
      // Splits the row in two: y moves down 2.8 units while keeping the height, then yMax shrinks
      // the height to 28, so the name fills 2.8 to 30.8 and the district, moved down 28, fills
      // 30.8 to 58.8.
      elementRect.y += elementSize.y * 0.05f;
      elementRect.yMax -= elementSize.y / 2;

      GUI.Label(elementRect, shownSchoolName, GUI.skin.GetStyle("loginButtonTextSchool"));
      elementRect.y += elementSize.y * 0.5f;
      GUI.Label(elementRect, schoolDistrict, GUI.skin.GetStyle("loginButtonTextDistrict"));
    }

    GUI.EndScrollView();
  }

  // Returns the list of classes matching the entered input
  public virtual List<Group> GetListOfMatchingClasses(List<Group> list)
  {
    // The same case-insensitive prefix filter as the school version, run on class names.
    List<Group> matchingClassList = new List<Group>();
    string classInput = string.Empty;
    if (keyboard != null) classInput = keyboard.text.ToLower();

    for (int i = 0; i < list.Count; i++)
    {
      string classStringNow = list[i].name.Substring(0, Mathf.Min(list[i].name.Length, classInput.Length)).ToLower();
      if (classStringNow == classInput || classInput == string.Empty) matchingClassList.Add(list[i]);
    }

    return matchingClassList;
  }

  /// <summary>
  /// Window callback for the class list: rows are 48 units plus a 4-unit gap with no extra row, so
  /// 5 classes give 260. Picking a class closes the list and keyboard, clears the PIN and sets the
  /// class; the saved selection is written only when the login button is pressed.
  /// </summary>
  public virtual void DoClassScroll(int windowID)
  {
    StaticController.windows[windowID].SetActive();
    Rect scrollPosition = new Rect(0, 3, StaticController.windows[windowID].m_rect.width, StaticController.windows[windowID].m_rect.height - 6);
    Vector2 elementSize = new Vector2(scrollPosition.width, 48);

    int scrollHeight = (int)((elementSize.y + 4) * (matchingClassList.Count));

    classScroll.m_position = GUI.BeginScrollView(scrollPosition, classScroll.m_position, new Rect(0, 0, elementSize.x - 60, scrollHeight), false, false);

    for (int i = 0; i < matchingClassList.Count; i++)
    {
      string groupName = matchingClassList[i].name.Substring(0, Mathf.Min(matchingClassList[i].name.Length, 17));
      if (matchingClassList[i].name.Length > 17) groupName += "...";
      Rect elementRect = new Rect(0, (elementSize.y + 4) * i + 2, elementSize.x, elementSize.y);
      if (GUI.Button(elementRect, groupName, GUI.skin.GetStyle("loginScrollElement")))
      {
        if (!classScroll.m_scrollStarted)
        {
          showClassScroll = false;
          classHasBeenSelected = true;
          passField = string.Empty;
          GUI.FocusControl("FocusAway");
          if (keyboard != null)
          {
            keyboard.text = string.Empty;
            keyboard.active = false;
            keyboard = null;
          }
          selectedClass = matchingClassList[i];
          className = selectedClass.name;
        }
      }
    }

    GUI.EndScrollView();
  }

  /// <summary>
  /// Window callback for the parent's students, with green scrollbars. A tap that is not a drag
  /// passes the student's groupID and pin to the same StaticController.DB.Login that the class and
  /// PIN form uses.
  /// </summary>
  public virtual void DoStudentScroll(int windowID)
  {
    StaticController.windows[windowID].SetActive();
    Rect scrollPosition = new Rect(0, 3, StaticController.windows[windowID].m_rect.width, StaticController.windows[windowID].m_rect.height - 6);
    Vector2 elementSize = new Vector2(scrollPosition.width, 48);

    int scrollHeight = (int)((elementSize.y + 4) * (students.Count));

    studentScroll.m_position = GUI.BeginScrollView(scrollPosition, studentScroll.m_position, 
      new Rect(0, 0, elementSize.x - 60, scrollHeight), false, false,
      GUI.skin.GetStyle("verticalScrollBarGreen"), GUI.skin.GetStyle("verticalScrollBarGreen"));
    for (int i = 0; i < students.Count; i++)
    {
      Rect elementRect = new Rect(0, (elementSize.y + 4) * i + 2, elementSize.x, elementSize.y);
      if (GUI.Button(elementRect, students[i].firstName, GUI.skin.GetStyle("loginScrollElementGreen")))
      {
        if (!studentScroll.m_scrollStarted)
        {
          StartCoroutine(StaticController.DB.Login(menuController, students[i].groupID.ToString(), students[i].pin, this));
        }
      }
    }

    GUI.EndScrollView();
  }

  /// <summary>
  /// Raises the connection notice and schedules another download attempt through TryToConnect.
  /// </summary>
  public virtual void OnFailedToDownloadSchools()
  {
    Debug.Log("Failed to download schools");
    failedToDownload = true;

    StopCoroutine("TryToConnect");
    StartCoroutine(TryToConnect());
  }

  /// <summary>
  /// Waits 10 seconds and retries only if no success has cleared the flag in the meantime.
  /// </summary>
  public virtual IEnumerator TryToConnect()
  {
    yield return new WaitForSeconds(10);
    if (failedToDownload)
      StartCoroutine(StaticController.DB.DownloadSchools(this));
  }

  /// <summary>
  /// Rebuilds the school list, skipping entries whose ID does not parse; the (string) cast throws
  /// if an ID is not a string. If a saved school with an ID above 0 is found in the new list it is
  /// selected again and its classes are downloaded. Any reply clears the download-failure flag.
  /// </summary>
  public virtual void OnSchoolsLoaded(Dictionary<string, object> response)
  {
    schools.Clear();
    List<object> schoolList = response["schools"] as List<object>;
    for (int i = 0; i < schoolList.Count; i++)
    {
      Dictionary<string, object> schoolObj = schoolList[i] as Dictionary<string, object>;

      int id = -1;

      string idString = (string)schoolObj["id"];
      if (int.TryParse(idString, out id))
        schools.Add(new School(id, schoolObj["name"] as string, schoolObj["district"] as string));
    }

    if (StaticController.instance.savedSelectedSchool != null)
      if (StaticController.instance.savedSelectedSchool.id > 0)
      {
        bool schoolHasBeenLoaded = false;
        for (int i = 0; i < schools.Count; i++)
          if (schools[i].id == StaticController.instance.savedSelectedSchool.id)
          {
            schoolHasBeenLoaded = true;
            selectedSchool = schools[i];
            break;
          }

        if (schoolHasBeenLoaded)
        {
          schoolName = selectedSchool.name;
          schoolHasBeenSelected = true;
          // Keeps the cached input equal to the restored name, so the next pass does not read it
          // as typing.
          cashedSchoolInput = schoolName;
          Debug.Log("School loaded as " + selectedSchool.name);
          StartCoroutine(StaticController.DB.DownloadClasses(this, selectedSchool.id));
        }
      }
    failedToDownload = false;
  }

  /// <summary>
  /// Rebuilds the class list the same way, then restores the saved class whenever one is stored,
  /// without checking that it appears in the downloaded list. DoSchoolScroll nulls the saved class
  /// when a school is picked, so a newly picked school starts with no class.
  /// </summary>
  public virtual void OnClassesLoaded(Dictionary<string, object> response)
  {
    classes.Clear();
    List<object> classList = response["groups"] as List<object>;
    for (int i = 0; i < classList.Count; i++)
    {
      Dictionary<string, object> classObj = classList[i] as Dictionary<string, object>;

      int id = -1;

      string idString = (string)classObj["id"];
      if (int.TryParse(idString, out id))
        classes.Add(new Group(id, classObj["name"] as string));
    }

    if (StaticController.instance.savedSelectedClass != null)
    {
      selectedClass = StaticController.instance.savedSelectedClass;
      className = selectedClass.name;
      classHasBeenSelected = true;
      cashedClassInput = className;
    }
    failedToDownload = false;
  }

  /// <summary>
  /// On the new backend every failure shows the error bubble. On the old one a null reply is only
  /// logged; an "errorType" of "credentials" shows the bubble, "badLicense" switches to the
  /// explanation panel only when the flag is set, any other type changes nothing, and a reply
  /// without "errorType" raises the connection notice.
  /// </summary>
  public virtual void FailedLogin(Dictionary<string, object> response, bool skolon)
  {
    if (StaticController.instance.usingNewBackend)
    {
      recentLoginError = true;
    }
    else
    {
      if (response != null)
      {
        if (response.ContainsKey("errorType"))
        {
          string errorName = (response["errorType"] as string);
          if (errorName == "credentials")
          {
            recentLoginError = true;
            failedToDownload = false;
          }
          else if (errorName == "badLicense")
          {
            failedToDownload = false;
            if (skolon)
              loginState = LoginState.ConnectObranor;
          }
        }
        else
          failedToDownload = true;
      }
      else
      {
        Debug.LogWarning("No backend response / Or bad format");
      }
    }
  }

  /// <summary>
  /// Applies StaticController's GUI matrix and custom skin, then lays out every rect from the
  /// unscaled screen width and a fixed layout height of 704. The skin is set first so that the draw
  /// methods' GUI.skin.GetStyle lookups find the custom styles.
  /// </summary>
  public virtual void SetRects()
  {
    if (typeof(StaticController) != null)
      if (StaticController.instance != null)
      {
        GUI.matrix = StaticController.instance.GetGUIMatrix();
        GUI.skin = StaticController.instance.customSkin;
      }

    float width = 530;
    float height = 280;

    width = StaticController.Unscale(StaticController.ScreenWidth());
    height = StaticController.Unscale(StaticController.ScreenHeight());
    // The menu covers the whole unscaled screen, while the height used for the layout below is
    // fixed at 704.
    menuWidth = width;
    menuHeight = height;
    height = 704;

    schoolScroll.GUIUpdate();
    classScroll.GUIUpdate();

    int rectWidth = 312;
    int rectHeight = 64;
    int rectYAdded = -32;

    // The box is 352 wide and centred 20 units left of the 312-unit fields' centre offset; it
    // starts at y 80 and is 424 tall, so yMax is 504 and the buttons sit at 408. On a 1024-wide
    // screen the box starts at x 336.
    loginBoxRect = new Rect((width / 2) - rectWidth / 2 - 20, 80, rectWidth + 40, height - 300 + 20);
    centerButton = new Rect(width / 2 - 64, 264 + rectYAdded, 128, 72);
    leftButton = new Rect(width / 2 - rectWidth / 2, loginBoxRect.yMax - 96, 128, 72);
    rightButton = new Rect(width / 2 - 64, loginBoxRect.yMax - 96, 128, 72);
    // The three stacked fields start 64, 148 and 232 units below the box top, 20 units in from its
    // left edge; the username and password fields reuse the first two slots.
    schoolSelection = new Rect(loginBoxRect.xMin + 20, loginBoxRect.yMin + 96 + rectYAdded, rectWidth, rectHeight);
    classSelection = new Rect(loginBoxRect.xMin + 20, loginBoxRect.yMin + 96 + 84 + rectYAdded, rectWidth, rectHeight);
    pinFieldRect = new Rect(loginBoxRect.xMin + 20, loginBoxRect.yMin + 96 + 168 + rectYAdded, rectWidth, rectHeight);
    mailFieldRect = new Rect(loginBoxRect.xMin + 20, loginBoxRect.yMin + 96 + rectYAdded, rectWidth, rectHeight);
    passFieldRect = new Rect(loginBoxRect.xMin + 20, loginBoxRect.yMin + 96 + 84 + rectYAdded, rectWidth, rectHeight);
    whyButtonRect = new Rect(width / 2 - 256, height - 64, 512, 32);
    // The info panel sits 268 units left of the box, 256 by 192.
    infoRect = new Rect(loginBoxRect.xMin - 268, 72, 256, 192);
    skolonButton = new Rect(width / 2 - 130, 32 + rectYAdded, 260, 100);
    obranorButton = new Rect(width / 2 - 130, 182 + rectYAdded, 260, 100);
    gameLogoRect = new Rect(width / 2 - 180, -200 + rectYAdded, 360, 200);

    if (gameLogo != null)
    {
      // Integer division: a 512 by 256 logo gives ratio 2 and a 400-wide rect, and a 300 by 200
      // logo gives ratio 1 and a 200-wide rect.
      int nAspectRatio = gameLogo.width / gameLogo.height;
      int logoWidth = nAspectRatio * 200;
      gameLogoRect = new Rect(width / 2 - logoWidth / 2, -200 + rectYAdded, logoWidth, 200);
    }

    // On iPhone every laid-out rect goes through RescaleButton with its anchor; only whyButtonRect
    // is anchored at the bottom centre.
    if (StaticController.iPhoneCheck)
    {
      centerButton = StaticController.RescaleButton(centerButton, AnchorPoint.CenterCenter);
      leftButton = StaticController.RescaleButton(leftButton, AnchorPoint.CenterCenter);
      rightButton = StaticController.RescaleButton(rightButton, AnchorPoint.CenterCenter);
      schoolSelection = StaticController.RescaleButton(schoolSelection, AnchorPoint.CenterCenter);
      classSelection = StaticController.RescaleButton(classSelection, AnchorPoint.CenterCenter);
      pinFieldRect = StaticController.RescaleButton(pinFieldRect, AnchorPoint.CenterCenter);
      mailFieldRect = StaticController.RescaleButton(mailFieldRect, AnchorPoint.CenterCenter);
      passFieldRect = StaticController.RescaleButton(passFieldRect, AnchorPoint.CenterCenter);
      whyButtonRect = StaticController.RescaleButton(whyButtonRect, AnchorPoint.BottomCenter);
      skolonButton = StaticController.RescaleButton(skolonButton, AnchorPoint.CenterCenter);
      obranorButton = StaticController.RescaleButton(obranorButton, AnchorPoint.CenterCenter);
      gameLogoRect = StaticController.RescaleButton(gameLogoRect, AnchorPoint.CenterCenter);
      loginBoxRect = StaticController.RescaleButton(loginBoxRect, AnchorPoint.CenterCenter);
    }
  }
}
