/// <summary>
/// Declares serializable enumerations that name the states and options the program switches
/// between; each member takes an implicit value from zero upward in declaration order, so
/// States.Intro is 0 and States.Loading is 8.
/// </summary>
[System.Serializable] public enum States { Intro, Title, Tutorial, World1, World2, World3, TimeTrial, PostIntro, Loading }
/// <summary>
/// A member's value depends on its position, so inserting or reordering members shifts every later
/// value; here Respawn is 11.
/// </summary>
[System.Serializable] public enum PlayStates { Start, Play, Options, Fallout, LevelEnd, End, Loading, TimeOut, Restart, WrongWay, GameOver, Respawn, TrialOver, Rewards, Intro }
[System.Serializable] public enum TitleStates { Start, Challenge, World1Stages, World2Stages, World3Stages, TimeTrial, Options, Extras, Help, Instructions, Quit, Leaderboards, Upgrades, Customization }
[System.Serializable] public enum TutorialStates { Start, Play, Controls, TiltMeter, Balance, Checkpoint1, Vertical, Checkpoint2, End, Options, Loading }
[System.Serializable] public enum MazeControls { TiltSingle, Tilt, Dual, SmartTilt }
[System.Serializable] public enum CustomizationStates { Unlock, Select }
[System.Serializable] public enum UpgradeStates { Select, Ultra, TimeTrial, Ball, NoAds, Maps, Success, Fail, OfferWall, TimeTrialFail, UltraFail, PurchaseBalls }
[System.Serializable] public enum ShopStates { Select, One, Two, Three, Five, Eight, Success, Fail }
/// <summary>
/// Values also run upward from zero in declaration order here, so IPHONE is 3.
/// </summary>
[System.Serializable] public enum ActiveSetting { SAMSUNG, ANDROID, AMAZON, IPHONE }
