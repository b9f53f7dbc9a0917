/*
 * Collects the string names of events passed through the message system. They cover connection
 * state, waiting-screen locks, data refreshes for roles, pets, teams, mail and other panels, guide
 * steps, and SDK callbacks. Code that posts an event and code that listens for it refer to these
 * constants, so one value serves both sides. GameManager, for example, posts GetFocusEvent and
 * LostFocusEvent when the application gains or loses focus.
 */
using UnityEngine;

/// <summary>
/// Holds only const fields; each use is compiled in as the literal string, so changing a value
/// needs every assembly that uses it rebuilt.
/// </summary>
public class EventNameDefine
{
    /// <summary>
    /// 连接成功
    /// </summary>
    public const string ConnectSuccessEvent = "Socket_ConnectSuccess";
    /// <summary>
    /// 连接断开
    /// </summary>
    public const string DisConnectEvent = "Socket_DisConnect";
    /// <summary>
    /// 连接失败
    /// </summary>
    public const string ConnectFailEvent = "Socket_ConnectFail";
    /// <summary>
    /// 自动重连后需要做的事件
    /// </summary>
    public const string ReconnectEvent = "Reconnect";
    /// <summary>
    /// 显示网络等待
    /// </summary>
    public const string ShowLockEvent = "ShowLockEvent";
    /// <summary>
    /// 隐藏网络等待
    /// </summary>
    public const string HideLockEvent = "HideLockEvent";
    /// <summary>
    /// 隐藏加载界面
    /// </summary>
    public const string LoadingFinshedEvent = "LoadingFinshedEvent";
    /// <summary>
    /// 系统公告跑马灯
    /// </summary>
    public const string NoticeInGameEvent = "noticeInGameEvent";


    /// <summary>
    /// Separate show and hide pairs for login and common waits, distinct from ShowLockEvent and
    /// HideLockEvent above.
    /// </summary>
    public const string HideLoginLockEvent = "HideLoginLockEvent";
    public const string ShowLoginLockEvent = "ShowLoginLockEvent";
    public const string ShowCommonLockEvent = "ShowCommonLockEvent";
    public const string HideCommonLockEvent = "HideCommonLockEvent";


    /// <summary>
    /// 分享成功后的回调
    /// </summary>
    public const string ShareSuccessCallBack = "ShareSuccessCallBack";


    /// <summary>
    /// Refresh notices named after the data they report; each value here matches its name exactly.
    /// </summary>
    public const string UpdateRole = "UpdateRole";
    public const string UpdateOccupation = "UpdateOccupation";
    public const string UpdateRoleLv = "UpdateRoleLv";
    public const string UpdatePack = "UpdatePack";
    public const string UpdateWorldChatInfo = "UpdateWorldChatInfo";
    public const string UpdateSystemChatInfo = "UpdateSystemChatInfo";

    public const string UpdateUnionChatInfo = "UpdateUnionChatInfo";
    /// <summary>
    /// UpdateMail here and UpdateMailData further down are different strings, so a listener on one
    /// does not receive the other.
    /// </summary>
    public const string UpdateMail = "UpdateMail";

    public const string AddPetData = "AddPetData";

    /// <summary>
    /// Adding and reducing are separate events, so a display tracking the count has to handle both.
    /// </summary>
    public const string ExpItemNumAdd = "ExpItemNumAdd";
    public const string ExpItemNumReduce = "ExpItemNumReduce";

    public const string UpdateRolePoint = "UpdateRolePoint";
    public const string UpdatePackPoint = "UpdatePackPoint";
    public const string UpdateCompetitivePoint = "UpdateCompetitivePoint";
    public const string UpdateSsPoint = "UpdateSsPoint";

    public const string TeamChange = "TeamChange";
    public const string UpTeam = "UpTeam";
    public const string UpdatePet = "UpdatePet";
    public const string UpdateTeam = "UpdateTeam";
    public const string ChangePetModel = "ChangePetModel";
    public const string PetUpLevel = "PetUpLevel";
    /// <summary>
    /// Name and value differ here: the value ends in Star, so only code using the constant or that
    /// exact value matches.
    /// </summary>
    public const string PetUpStart = "PetUpStar";


    //活动界面
    public const string ActivityTipsEvent = "activityTipsEvent";
    public const string ActivityUIChange = "ActivityUIChange";
    public const string ActivityUpdate = "ActivityUpdate";

    ////任务系统
    public const string TaskActiveNumUpdate = "TaskActiveNumUpdate";
    public const string TaskDataUpdate = "TaskDataUpdate";
    public const string TaskEveryReset = "TaskEveryReset";
    public const string TaskRedPoint = "TaskRedPoint";

    public const string checkDailyRedPoint = "checkDailyRedPoint";
    public const string checkAchivementRedPoint = "checkAchivementRedPoint";

    public const string FastEquip = "FastEquip";
    public const string skipUIEvent = "skipUIEvent";


    public const string UpdateBlackMasket = "UpdateBlackMasket";

    ////探图远征事件消息定义
    public const string UpdateMapInfo = "UpdateMapInfo";
    public const string refreshChapterEvent = "refreshChapterEvent";
    public const string refreshSearchRewardEvent = "refreshSearchRewardEvent";
    public const string refreshFightInfoEvent = "refreshFightInfoEvent";

    ////boss,pvp图标显示
    public const string bossTipsEvent = "bossTipsEvent";
    public const string pvpTipsEvent = "pvpTipsEvent";


    ////新手引导事件消息定义
    public const string triggerGuideEvent = "triggerGuideEvent";
    public const string finishGuideEvent = "finishGuideEvent";
    public const string closePanelGuideEvent = "closePanelGuideEvent";

    ////召唤事件
    public const string UpdateSummonData = "UpdateSummonData";
    public const string UpdateMailData = "UpdateMailData";  //通知邮件更新

    public const string UpdateFriend = "UpdateFriend";

    ////彩虹征服，诸神训练事件优化
    public const string UpdateCompetitiveData = "UpdateCompetitiveData";

    public const string UpdatePurchaseNum = "UpdatePurchaseNum";
    public const string UpdatePurchaseGrid = "UpdatePurchaseGrid";
    public const string UpdateQuangHuaPanel = "UpdateQuangHuaPanel";
    //签到事件
    public const string UpdateSignData = "UpdateSignData";
    public const string UpdateWeekData = "UpdateWeekData";


    ////更新熔炼界面装备
    public const string UpdateSmeltEquips = "UpdateSmeltEquips";
    //攻队
    public const string UpdateTotalAtk = "UpdateTotalAtk";

    //尖塔
    public const string TowerAnswerError = "TowerAnswerError";
    public const string TowerTaskComplete = "TowerTaskComplete";

    //关注
    public const string UpdateRoleStat = "UpdateRoleStat";
    public const string ChooseWatchPet = "ChooseWatchPet";

    public const string UpdateLandData = "UpdateLandData";

    //看宠
    public const string ChoosePetChange = "ChoosePetChange";

    //邮箱
    public const string ChooseMailChange = "ChooseMailChange";

    public const string UpdateRoleAttribute = "UpdateRoleAttribute";

    /// <summary>
    /// Both lines spell Updata in name and value alike, so a listener has to use that spelling.
    /// </summary>
    public const string UpdataFlyintChess = "UpdataFlyintChess";

    public const string UpdataZFSelectItem = "UpdataZFSelectItem";

    public const string RefreshRolePoint = "RefreshRolePoint";

    public const string RefreshRole = "RefreshRole";

    public const string RolePanelHide = "RolePanelHide";

    public const string RefreshPackSelect = "RefreshPackSelect";


    public const string CompetitiveChallenge = "CompetitiveChallenge";

    public const string FriendAgreeOne = "FriendAgreeOne";

    public const string FriendNoAgreeOne = "FriendNoAgreeOne";

    public const string BlackMarketHide = "BlackMarketHide";

    //SDK相关回调
    public const string loginPlatformSuccess = "loginPlatformSuccess"; //platform登陆成功
    public const string orderSuccess = "orderSuccess";                 //订单获取成功
    public const string ReceiveAllId = "ReceiveAllId";
    public const string CheckFailOrder = "CheckFailOrder";

    /// <summary>
    /// Posted by GameManager.OnApplicationFocus with a null payload.
    /// </summary>
    public const string GetFocusEvent = "GetFocusEvent";
    public const string LostFocusEvent = "LostFocusEvent";
    public const string LocationInfoBack = "LocationInfoBack";
}
