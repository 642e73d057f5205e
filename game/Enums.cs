/*
 * Declares the serializable enumerations used across the game, each member an int constant
 * numbered from zero in declared order. Weapon compares against gameType.Online to decide whether
 * its actions go through Photon RPCs.
 */
using UnityEngine;

/// <summary>
/// Every enum here relies on implicit numbering from zero. Unity stores serialized enum fields as
/// their integer value, so inserting or reordering members changes the meaning of saved data and
/// Inspector settings.
/// </summary>
[System.Serializable]
public enum ArrayType { Float, Int32, Bool, String, Vector2, Vector3, Quaternion, Color }
[System.Serializable]
public enum aiIndex {UpSelect, PlayerAttacks, SpecialSelect, ActionSelect, AvoidTrap, AvoidShield, ObjectiveSelect, HighestAttacks, ReloadTime, DismountSelect, DismountAttacks, ShieldAttacks, ChargeAttacks, SkillAttacks, Recoveries, EndPanic}

[System.Serializable]
public enum armsIndex {Name, Damage, Speed, Caliber, Blast}

[System.Serializable]
public enum audioChannelIndex {Primary, Secondary, Environment}
[System.Serializable]
public enum audioGoatIndex {Damage0, Damage1, Damage2, Damage3, Spawn, Score, ShieldDown, Hit, LevelUp, HitAttack, Attack, AttackRelease, ShieldUp, ChargeUp}
[System.Serializable]
public enum authIndex {Checking, Pass, LoginReset, Banned, SoftReset, HardReset}

[System.Serializable]
public enum bannerIndex {Bonus, Rate}
[System.Serializable]
public enum barIndex {Move, Right, Left}

[System.Serializable]
public enum btnState {Off, On, Disabled}
[System.Serializable]
public enum buttonIndex {Top, Bottom, Right, Left, Start, Select, Home, L1, L2, R1, R2, LeftAnalogX, LeftAnalogY, RightAnalogX, RightAnalogY, DPadX, DPadY, DPadUp, DPadDown, DPadLeft, DPadRight, SecondAnalogUp, SecondAnalogDown, SecondAnalogLeft, SecondAnalogRight}
[System.Serializable]
public enum buttonStateIndex {Ready, Press, Release}

[System.Serializable]
public enum cameraModeIndex {Idle, Follow, Control}

[System.Serializable]
public enum charCarouselIndex {Accessory, Colour, Profile}
[System.Serializable]
public enum charIndex {Name, Clan, Class, Tint, Weapon, Special, Shield, Accessory, Inventory, Purchases, Score, HighScore, Points, Level, Achievements, Goals, PlayCount, AI, Rec}

[System.Serializable]
public enum compMenuIndex {Connecting, Retry, Connected}
[System.Serializable]
public enum controllerIndex {XBox, PS4, KB0, KB1, Mouse, Steam}
[System.Serializable]
public enum craneIndex {Down, DownStop, Up, UpStop}
[System.Serializable]
public enum ctrlsIndex {Ctrl_Body, Ctrl_Head, Ctrl_Back}

[System.Serializable]
public enum dict {en, zh, zhhk, ja, ru, fr, it, nl, es, de, ko}
[System.Serializable]
public enum difficultyIndex {Beginner, Advanced, God}
[System.Serializable]
public enum dirCtrlIndex {Pivot, Arrow}

[System.Serializable]
public enum gameMode {King, Treasure, Capture, Team, Survival}
[System.Serializable]
public enum gameNumbersIndex {GoalCount, CountDown}
[System.Serializable]
public enum gameType {Local, Online, PracticeShoot, PracticeShield, None}

[System.Serializable]
public enum imgTutorialIndex {Attack, Shoot, Dismount, Shield, Action, Skill}

[System.Serializable]
public enum keyboardIndex {KB0, KB1}

[System.Serializable]
public enum mainCamBtnIndex {Replay, Next, Main, Resume, Restart, Exit, Sound, Music, Pause, Inventory1, Inventory2, ShareYes, ShareNo, ShareScreen, Leaderboard, Video, Bonus, Rate, Tutorial}
[System.Serializable]
public enum menuIndex {Main, Play, Mode, Stages, Custom, Settings, Credits, Comp, Local, OnlineCharacter, Online, OnlineStage, Practice, CompCharacter, CompPlay, PracticeCharacter, Difficulty, Tutorial}
[System.Serializable]
public enum meshStartIndex {None, All, Single}
[System.Serializable]
public enum musicIndex {Lantern, Ice, Stone, Candy, City, Windmill, Totem, Clock, Volcano, Main, Finish}

[System.Serializable]
public enum onlineMenuIndex {Connecting, Retry, Connected}

[System.Serializable]
public enum progressIndex {Top10x, Recovery5x, FindBalloon, LanternRide5x, UseWeaponPickUp, DismountAttack3x, FindRaStaff, DestroyPinyata, ChargeDoubleKill, MaxAmmo, FindCandy, JumpAllJellies, RideAllCranes, FlawlessVictory, FindPhone, FindAxe, DestroyChests3x, SuperKillSpree, FindFan, SkillTripleHit, FastToTop6Sec, ShieldCounter5x, FindSteamBall, ShieldAttack5x, BeginnerWin, AdvancedWin, GodWin}

[System.Serializable]
public enum recIndex {AllMoves, UpMoves, PlayerDetects, PlayerHits, SpecialDetects, SpecialHits, TrapDetects, TrapHits, ShieldDetects, ShieldHits, KingDetects, KingHits, ShootDetects, HighHits, GoalTime, Dismount, DismountDetects, DismountAttacks, ShieldAttacks, ChargeAttacks, SkillAttacks, Recoveries}

[System.Serializable]
public enum skillIndex {Name, Skill, Effect, Create, EffectValue, EffectTime, ShowTime, ExpandTime, Triggers, Scale, Restriction, Charge, EffectAnim, SelfAnim, Delay, Center}
[System.Serializable]
public enum soundIndex{Finish, Button, GreatJob, Score, Accept, Sell, Buy, Press, GoatSelect, GoatDeselect, Teleport, Denied, GoatPunks, Notice, Carousel, BombsAway, Won, ChatSend, ChatRecieve}
[System.Serializable]
public enum stageIndex {Ice, Lantern, Stone, Candy, City, Totem, Windmill, Clock, Volcano}
[System.Serializable]
public enum startMenuIndex {Language, Auth}
[System.Serializable]
public enum statsIndex {Clan, Charge, Speed, Shield, Skill}
[System.Serializable]
public enum storeIndex {Weapon, Style}

[System.Serializable]
public enum targetCtrlsIndex {Rotate, Pan, Look, Point }
[System.Serializable]
public enum tutorialIndex {Top, Bottom, Died}

[System.Serializable]
public enum userIndex {ID, Name, Email, ServiceID, Version, DateModified}
