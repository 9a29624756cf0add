/*
 * Declares the program's shared enumerations: named states, modes, categories and key names. Most
 * members take implicit values that count up from zero in declaration order, so inserting or
 * reordering members changes the number each name stands for. Several enums instead set explicit
 * values, leave gaps, or give two names the same value, which matters wherever a value is cast to
 * or from an int.
 */
using UnityEngine;

/// <summary>
/// Unity saves serialized enum fields by their underlying integer, not by name, so a stored value
/// changes meaning if members are inserted or reordered.
/// </summary>
[System.Serializable]
public enum DigCountMode
{
    Multi,
    Divi,
}

[System.Serializable]
public enum MarkType
{
    Exclamation,
    Coin,
}
/// <summary>
/// Values are set by hand and skip 1 and 3, so casting 1 or 3 to LoginState yields a value with no
/// name; default(LoginState) is None.
/// </summary>
[System.Serializable]
public enum LoginState
{
    None = 0,
    Obranor = 2,
    WhyLogin = 4,
    ConnectObranor = 5,
    International = 6,
    Parent = 7,
}

/// <summary>
/// Inactive is declared first but equals 18, and None, Intro and Init all share 0 with Interact. So
/// TutorialStage.None == TutorialStage.Interact is true, and ToString of 0 may return any of those
/// four names. The stages run 0 to 16 in order, then 18; 17 has no name.
/// </summary>
[System.Serializable]
public enum TutorialStage
{
    Inactive = 18,
    Interact = 0,
    Quest1 = 1,
    MoveTo = 2,
    ClickToHear = 3,
    TasksToComplete = 4,
    Reward = 5,
    Click = 6,
    Quest2 = 7,
    HighscoreMode = 8,
    StarLevel = 9,
    Shelf = 10,
    Shelf2 = 11,
    Puzzle = 12,
    Puzzle2 = 13,
    Hamster = 14,
    Hamster2 = 15,
    End = 16,
    None = 0,
    Intro = 0,
    Init = 0,
}


[System.Serializable]
public enum FarmEventType
{
    Feed,
    Poop,
    Music,
    Fire
}

[System.Serializable]
public enum GameEvent
{
    ChangeScene,
    Message,
    CutScene,
    MiniGame,
    Quest,
    /// <summary>
    /// None is last, so it is 5, and default(GameEvent) is ChangeScene.
    /// </summary>
    None
}

[System.Serializable]
public enum QuestState
{
    Locked,
    Available,
    Accepted,
    Completed,
    Rewarded
}

[System.Serializable]
public enum AnimalAction
{
    idling,
    walk,
    eating,
    chewing,
    sleeping,
    upset,
    special,
}

[System.Serializable]
public enum AnchorPoint
{
    TopLeft,
    TopRight,
    CenterCenter,
    BottomLeft,
    BottomCenter,
    BottomRight,
}

/// <summary>
/// ToString on a member returns its name exactly as written, including case, so renaming a member
/// changes that text.
/// </summary>
[System.Serializable]
public enum APIStrings
{
    id,
    missionId,
    missionSegmentID,
    noMission,
    segmentTag,
    segmentName,
    segmentDisplayName,
    createdTime,
    numberOfLevels,
    numberOfTries,
    segmentResults,
    gameData,
    mergedGameDataToRemove,
    currencies,
    currencyTag,
    modification,
    tag,
    zen,
    value,
    timestamp,
    order,
    data,
    deviceToken,
}

[System.Serializable]
public enum APIType
{
    Production,
    Staging,
}

[System.Serializable]
public enum AppStoreType
{
    Itunes,
    GooglePlay,
    WSA
}
[System.Serializable]
public enum AppVersionActionType
{
    None,
    UpdateRequested,
    UpdateRequired
}

[System.Serializable]
public enum BackendCallType
{
    None,
    Login,
    PostData,
    GetData
}

[System.Serializable]
public enum BackendEnvironment { test, dev, prod } 

[System.Serializable]
public enum BGColor
{
    Blue,
    Green,
    Orange,
    GreenStripe,
    BlackTrans,
    White,
    BlueStripe,
}


[System.Serializable]
public enum CameraMode
{
    Standard,
    FreeLook,
    Static,
    Stationary,
    Pan,
}

[System.Serializable]
public enum CinematicStage
{
    Start,
    Chapter1,
    Chapter1End,
    Chapter2Start,
    Chapter2,
    Chapter2End,
    Chapter2Final,
    Chapter3Start,
    Chapter3,
    Chapter3End,
    Chapter3Final,
}

[System.Serializable]
public enum ClockType
{
    AnalogueToAnalogue,
    DigitalToAnalogue,
    AnalogueToDigital,
    TextToAnalogue,
    TextToDigital,
    DigitalToDigital,
    FollowupToAnalogue,
    FollowupToDigital,
    Mixed,
    /// <summary>
    /// Mixed takes 8 by counting up from AnalogueToAnalogue at 0, so Random = 8 makes Random and
    /// Mixed the same value, and they cannot be told apart at runtime.
    /// </summary>
    Random = 8,
}

[System.Serializable]
public enum Coins
{
    One,
    Five,
    Ten,
    Twenty,
    Fifty,
    Hundred,
    Fivehundred,
    Thousand,
    /// <summary>
    /// Check takes 8 from its position, so ordering by value puts it between Thousand (7) and
    /// Tenthousand (9).
    /// </summary>
    Check,
    Tenthousand,
}

[System.Serializable]
public enum Customer
{
    Gunnart,
    Hake,
    Plagneta,
    Ostrich,
    Malte,
    Jossanna,
}

[System.Serializable]
public enum DeviceQuality
{
    LowEnd,
    HighEnd,
}

[System.Serializable]
public enum DigGameMode
{
    Normal,
    EvenOdd,
    Grid,
    Practice,
    Mission,
    /// <summary>
    /// Regular aliases Normal at 0; the other modes count 1 to 4.
    /// </summary>
    Regular = 0,
}

[System.Serializable]
public enum DigGUIState
{
    Menu,
    Shop,
    Game,
    Progression,
    Practice,
    Cinematic
}

/// <summary>
/// Tool items hold 0 to 6 and the other contents hold 100 to 102, so the two groups never overlap
/// even though they are declared out of order.
/// </summary>
[System.Serializable]
public enum DigLevelContent    
{
    Doodad = 100,
    Quest = 101,
    Treasure = 102,
    ShovelSmall = 0,
    ShovelBig = 1,
    Pickaxe = 2,
    Drill = 3,
    Bomb = 4,
    Key = 5,
    Chest = 6,
}

[System.Serializable]
public enum DigMaterial
{
    Grass,
    Dirt,
    Sand,
    Gravel,
    Rock,
    Iron,
    Diamond
}

[System.Serializable]
public enum FarmGameState
{
    Clock,
    ClockReward,
    Feed,
    FeedReward,
    Wait,
    Poo
}

/// <summary>
/// Numbering starts at 1, so default(GameID), which is 0, matches no member.
/// </summary>
[System.Serializable]
public enum GameID
{
    Shop1 = 1,
    Shop2 = 2,
    Shop3 = 3,
    Hamster = 4,
    Farm = 5,
}

[System.Serializable]
public enum GameType 
{
    /// <summary>
    /// Adventure = 1 makes Practice, Homework and Lesson 2, 3 and 4; 0 has no name.
    /// </summary>
    Adventure = 1,
    Practice,
    Homework,
    Lesson,
}

[System.Serializable]
public enum LineType
{
    Solid,
    Dotted,
    Broken,
    Connection,
}

[System.Serializable]
public enum LoggedInUserType
{
    None,
    Student,
    Child,
}

[System.Serializable]
public enum MenuType
{
    MainMenu,
    Settings,
    ForgotPass,
    Login,
    NewUser,
    Credits,
    ChangePass,
    AccountInfo,
    News,
    Options,
    Missions,
    /// <summary>
    /// None is last, so its value is 11 rather than 0, and default(MenuType) is MainMenu.
    /// </summary>
    None
}

[System.Serializable]
public enum MiniGameMode
{
    None,
    TenFriends,
    Values,
    Normal,
    HalfDouble,
    Subtraction,
    EvenOdd,
    Steps,
    PositionSystem,
    Split,
    Pattern,
    Sort,
    Neighbours
}

[System.Serializable]
public enum PopupTypes
{
    None,
    TutorialMessage,
    ProgChartSettings,
    ProgChartRewardSettings,
    MinigameResults,
    InGameMenu,
    Message,
    PracticeMode,
    MiniGameInstructions,
    MissionModeInfo,
    AppVersionInfo
}

/// <summary>
/// As with APIStrings, ToString yields each name as written, so renaming a member changes its text,
/// while reordering changes only its number. The same holds for the other PrefKey enums below.
/// </summary>
[System.Serializable]
public enum PrefKeyDig
{
    Dig,
    Items,
    HamsterSetupBody,
    HamsterSetupFace,
    HamsterSetupHead,
    TutorialStage,
    Progression,
    ProgressionCurrent
}

[System.Serializable]
public enum PrefKeyFarm
{
    PenAmounts,
    PenUpgrades,
    PlayerProgress,
    Tutorial,
    Oclock,
    Intro
}

[System.Serializable]
public enum PrefKeyGeneral
{
    PlayerID,
    GuestID,
    PlayerAvatar,
    AccessToken,
    UserFirstName,
    PlayerZen,
    _UploadQueue,
    V160DataMerge,
    GameDataUploadOrder,
    GameDataCurrent,
    GameDataRemovalList,
    HasViewedMissions,
    HasRegisteredForPush,
    AppVersionTimestamp,
    UserLoginName,
    UserLoginPass,
    ParentUserName,
    ParentID,
    ParentAccessToken,
    ParentSelectedGroupID,
    LoggedInUserType,
}

[System.Serializable]
public enum PrefKeyNews
{
    NewsPieces,
    Apps,
    LaunchCount,
    HaveRated,
    HaveAcknowledgedNewsBounce
}

[System.Serializable]
public enum PrefKeyShop
{
    _MiniGameCleared,
    _MiniGameScore,
    StoryProgress,
}

[System.Serializable]
public enum PuzzlePart
{
    Left,
    Middle,
    Right
}

/// <summary>
/// Each member holds an explicit count of 5, 10 or 15, readable by casting to int; 0 has no name,
/// so default(RewardLevel) matches no member.
/// </summary>
[System.Serializable]
public enum RewardLevel
{
    OneStar = 5,
    TwoStars = 10,
    ThreeStars = 15,
}

[System.Serializable]
public enum SaveStrings
{
    progression,
    questCleared,
    questScore,
    questString,
    questCurrent,
    rewards,
    purchased,
    equippedBody,
    equippedFace,
    equippedHead,
    penAmounts,
    penLevels,
    avatar,
    storyProgress,
    tutorialStage,
    empty
}

[System.Serializable]
public enum ServerRegion
{
    Sweden,
    USA,
    Kina
}

[System.Serializable]
public enum Windowtypes
{
    InGameMenu,
    CharacterMenu,
    DialogueMenu,
    ErrorWindow,
    MiniGameSettings,
    MiniGameResults,
    Popup,
    PracticeGameWindow,
    ProgChart,
    ProgChartSettings,
    ProgChartReward,

    TutorialWindow,
    TransitionChart,
    MissionChart,

    DigShopScroll,
    DigSchedule,
    SchoolScroll,
    ClassScroll,
    NewsScroll,
    ParentalGate,
    StudentScroll

}
[System.Serializable]
public enum TweenStyle
{
    BounceIn,
}

[System.Serializable]
public enum WDataErrorType
{
    /// <summary>
    /// None is 0, so default(WDataErrorType) is None.
    /// </summary>
    None,

    NotStarted,
    NoDataTimeout,
    Timeout,
    WebError,
    FunctionCall,
    Deserialization,
    InvalidToken
}

[System.Serializable]
public enum ObranorGame
{
    /// <summary>
    /// Shop is 0 and Hamster is 1 here, while GameID starts Shop1 at 1 and puts Hamster at 4, so
    /// casting a value between the two enums does not keep its name.
    /// </summary>
    Shop,
    Hamster,
    Farm
}
