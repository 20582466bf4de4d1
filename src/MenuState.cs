/*
 * Lists each screen the menu can show, from general screens to the account screens prefixed BAS_.
 * Values are implicit and numbered from Off = 0 in declaration order, so Off is the default.
 * Adding or reordering members changes the number of every later screen. Because Unity stores
 * serialized enum fields by their number, such a change would remap screens already saved in
 * scenes or prefabs.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public enum MenuState
{
    Off,
    Main,
    ServerList,
    CreateRoom,
    EnterPassword,
    Connecting,
    Error,
    PlayerName,
    LinkConnecting,
    SaveReplayConfirmation,
    ReplayLoading,
    GameLoading,
    UpdateInfo,
    News,
    FullscreenOptions,
    About,
    AboutRanks,
    TopRanks,
    OpenReplayDialog,
    SaveReplayDialog,
    ExitConfirmation,
    Options,
    ShirtNumberOptions,
    ProOptions,
    HideShotEffectsOptions,
    LevelLoading,
    Credits,
    HallOfFame,
    GameSelection,
    BAS_AccRegMain,
    BAS_AccRegSteamMain,
    BAS_AccRegFinish,
    BAS_AccLoginMain,
    BAS_AccLoginFinish,
    BAS_AccUserPanel,
    BAS_AccUserPanelFinish,
    BAS_AccUserPanelLeaveTheTeamConfirmation,
    BAS_AccUserPanelLeaveTheTeamFinish,
    BAS_AccUserPanelTeamManage,
    BAS_AccUserPanelTeamManageUpdateTeamFinish,
    BAS_AccUserPanelTeamManageCreate,
    BAS_AccUserPanelTeamManageCreateFinish,
    BAS_AccUserPanelTeamManageRemovePlayerConfirmation,
    BAS_AccUserPanelTeamManageRemovePlayerFinish,
    BAS_AccUserPanelTeamManageDeleteTeamConfirmation,
    BAS_AccUserPanelTeamManageDeleteTeamFinish,
    BAS_AccUserPanelTeamManageUpgradeTeamConfirmation,
    BAS_AccUserPanelTeamManageUpgradeTeamFinish,
    BAS_AccUserPanelTeamManageInvitePlayer,
    BAS_AccUserPanelTeamManageInvitePlayerFinish,
    BAS_AccTeamInvitations,
    BAS_AccTeamInvitationsFinish,
    BAS_AccPasswordReset,
    BAS_AccPasswordResetSendCodeFinish,
    BAS_AccPasswordResetChangePassword,
    BAS_AccPasswordResetChangeFinish,
    BAS_AccPasswordChange,
    BAS_AccPasswordChangeFinish,
    BAS_AccChangeNick,
    BAS_AccChangeNickFinish,
}
