using UnityEngine;

using I2.Loc;

public enum eAISequence
{
    Wait,
    Hit,
    WaitAndHit,
    MoveAndHit,
    MoveAndThrow,
    MoveAndDive,
    Throw,
    Dive
}
/// <summary>
/// Type of the team
/// </summary>
public enum eTeam
{
    None,
    Players,
    AIs,
    Ball
}
public enum eBusyAction
{
    Dive,
    Throw,
    Jump,
    Hit,
    SpecialHit
}
/// <summary>
/// Types of hit
/// </summary>
public enum eHitType
{
    Shot,
    Pass,
    Alt,
    SpecialShot,
    QuickPass
}
public enum eBallHitsNet
{
    No,
    Maybe,
    Sure
}
public enum ePlayerMood
{
    None,
    Win,
    Lost
}
public enum eWaitingForAnimation
{
    Normal,
    Reception,
    PassUp,
    PassDown,
    Shot
}
public enum eShotType
{
    Regular,
    Jump,
    Serve
}
public enum eServeType
{
    Regular,
    Drop,
    SoftJump,
    HardJump
}
public enum eAnimationTransition
{
    Normal,
    Automatic
}
public enum eSuperBlastElement
{
    Chicken,
    Bomb,
    IcyFloor,
    Exhaustion,
    Max2Touches,
    total
}
public enum eSuperBlastElementType
{
    Ball,
    Court,
    Player,
    Rule
}
public enum eAchievementMove
{
    SuperSmash,
    Block
}
public enum eVictoryType
{
    DifferenceOfTwo,
    FixedTop
}
/// <summary>
/// Section of the field
/// </summary>
public enum eActiveZone
{
    None,
    Left,
    Right,
    MaybeNet,
    SureNet
}
/// <summary>
/// Distance
/// </summary>
public enum eSmashRange
{
    Short,
    Mid,
    Far
}
public enum eAIStep
{
    Wait,
    Move,
    Dash,
    Hit,
    Throw,
    Rush
}
public enum eAIProfile
{
    Initial,
    Gamescom
}
public enum eAudioFade
{
    None,
    Sound,
    Music,
    All
}

public enum eAITier
{
    VeryEasy,
    Easy,
    Medium,
    Hard,
    VeryHard,
    UltraHard
}

public enum eCheat
{
    GoToTraining,
    ScenePhotoMode,
    GoDebug
}

public enum eCrowdQuantity
{
    None,
    VerySmall,
    Small,
    Normal,
    Big,
    VeryBig,
    Full
}

public enum eGameMode
{
    None,
    QuickMatch,
    Tournament,
    StoryMode
}

public enum eGameState
{
    Menu,
    Loading,
    Playing
}

public enum eGameplayProfile
{
    Normal
}

public enum eFENVERIXComponent
{
    State,
    Behavior,
    Event,
    Transition
}

public enum eMatchMessageType
{
    Out,
    FourHits,
    SamePlayer,
    ImportantPoint,
    SetWon,
    MatchWon,
    OverTheNetInvasion
}

public enum eReferenceType
{
    Direct,
    Name,
    Container,
    Parents,
    Type,
    Tag
}

public enum eStateTransition
{
    Regular,
    OneShot
}

/// <summary>
/// Aim zones of a court: the center, then the eight 45-degree sectors clockwise from the stick's up
/// </summary>
public enum eZoneOctant
{
    Center,
    Top,
    TopRight,
    Right,
    BottomRight,
    Bottom,
    BottomLeft,
    Left,
    TopLeft,
    OutOfBounds
}

/// <summary>
/// Super blast elements that change the rules (same numbers as eSuperBlastElement)
/// </summary>
public enum eSuperBlast
{
    Icy = eSuperBlastElement.IcyFloor
}

/// <summary>
/// Super blast elements that change the players (same numbers as eSuperBlastElement)
/// </summary>
public enum eSuperBlastEffect
{
    ExhaustionBalance = eSuperBlastElement.Exhaustion
}
