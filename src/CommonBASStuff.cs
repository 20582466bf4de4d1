/*
 * Declares the result and error-code enums for account, password, profile and team requests. Each
 * FinishStatus enum has Null at 0, so an unset value reads as Null, and puts its in-progress
 * member at 1. Each ErrorCode enum that lists several failures gives each one its own bit, so
 * several failures can be held in one value.
 */
using UnityEngine;

[System.Serializable]
public enum RegisterAccountFinishStatus
{
    Null = 0,
    Registering = 1,
    OK = 2,
    LoginInUse = 3,
    EMailInUse = 4,
    LoginAndEmailInUse = 5,
    YouHaveToWait = 6,
    Error = 7
}

[System.Serializable]
public enum RegisterAccountSteamFinishStatus
{
    Null = 0,
    Registering = 1,
    OK = 2,
    LoginInUse = 3,
    LoginInUseFree = 4,
    SteamIDInUse = 5,
    LoginAndSteamIDInUse = 6,
    WrongPassword = 7,
    Error = 8
}

[System.Serializable]
public enum RegisterAccountErrorCode
    {
        Ok = 0,
        /// <summary>
        /// Each member is a distinct power of two, so failures combine with |. For example,
        /// PasswordsDontMatch | PasswordTooShort is 1 | 4 = 5, and (code &amp; PasswordTooShort) !=
        /// 0 tests a single failure. With no Flags attribute, ToString on 5 prints "5" rather than
        /// member names.
        /// </summary>
        PasswordsDontMatch = (1 << 0),
        LoginTooShort = (1 << 1),
        PasswordTooShort = (1 << 2),
        EMailTooShort = (1 << 3),
        OtherError = (1 << 4),
        EMailWrong = (1 << 5),
        LoginWrong = (1 << 6),
        PasswordWrong = (1 << 7)
    }
    
[System.Serializable]
public enum PasswordChangeFinishStatus
    {
        Null = 0,
        Changing = 1,
        OK = 2,
        OldPasswordWrong = 3,
        ResetCodeWrong = 4,
        Error = 5
    }

[System.Serializable]
public enum PasswordChangeErrorCode
    {
        /// <summary>
        /// OK is an alias of None, so both equal 0, and the runtime does not guarantee which of the
        /// two names ToString gives for 0.
        /// </summary>
        None = 0, OK = None,
        NewPasswordsDontMatch = (1 << 0),
        NewPasswordTooShort = (1 << 1),
        NewPasswordWrong = (1 << 2),
        OldPasswordTooShort = (1 << 3),
        OldPasswordWrong = (1 << 4),
        ResetCodeWrongLength = (1 << 5),
        OtherError = (1 << 6)
    }
    
[System.Serializable]
public enum PasswordResetGenerateCodeFinishStatus
    {
        Null = 0,
        Generating = 1,
        OK = 2,
        EMailNotExists = 3,
        Error = 4
    }
    
[System.Serializable]
public enum PasswordResetErrorCode
    {
        None = 0,
        /// <summary>
        /// Bits restart at 1 here, so EMailTooShort is 1, while in RegisterAccountErrorCode it is
        /// 8; numbers from the two enums are not interchangeable.
        /// </summary>
        EMailTooShort = (1 << 0),
        EMailWrong = (1 << 1),
        OtherError = (1 << 2)
    }

[System.Serializable]
public enum UpdateUserPanelInfoFinishStatus
    {
        Null = 0,
        Updating = 1,
        OK = 2,
        Error = 3
    }
    
[System.Serializable]
public enum UpdateUserPanelInfoErrorCode
    {
        None = 0,
        NicksDontMatch = 1
    }

[System.Serializable]
public enum UpdateUserPanelLeaveTheTeamFinishStatus
    {
        Null = 0,
        Updating = 1,
        OK = 2,
        Error = 3
    }

[System.Serializable]
public enum UpdateTeamInfoFinishStatus
    {
        Null = 0,
        Updating = 1,
        OK = 2,
        Error = 3
    }
    
[System.Serializable]
public enum RemovePlayerFinishStatus
    {
        Null = 0,
        Removing = 1,
        OK = 2,
        Error = 3
    }

[System.Serializable]
public enum TeamUpgradeFinishStatus
    {
        Null = 0,
        Upgrading = 1,
        OK = 2,
        AlreadyUpgraded = 3,
        Error = 4
    }

[System.Serializable]
public enum TeamInvitationsFinishStatus
{
    Null = 0,
    Updating = 1,
    OK = 2,
    TooManyTeams = 3,
    Error = 4
}

[System.Serializable]
public enum TeamPlayerRank
{
    /// <summary>
    /// Player is 0, so an unset TeamPlayerRank defaults to Player, just as an unset
    /// TeamPlayerStatus defaults to Active.
    /// </summary>
    Player = 0,
    Owner = 1
}

[System.Serializable]
public enum TeamPlayerStatus
{
    Active = 0,
    Invitation = 1
}
