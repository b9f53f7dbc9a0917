/*
 * Static store for values shared across the login flow: player and user identity, server URLs,
 * game host and port, room and battle ids, feature switches and version strings. Every member is
 * static, so any code reads the last value written, and nothing is checked on set. Unset strings
 * read as null, except signCode, appVersion and resVersion, which have fallbacks.
 */
using UnityEngine;

/// <summary>
/// 用户整套登陆流程中会用到的属性
/// </summary>
public class LoginObject
{
	private static string _signCode;

	public static string playerId { get; set; }

	public static string platUrl { get; set; }
	
	public static string lobbyBeforeUrl { get; set; }

	public static string lobbyAfterUrl { get; set; }

	public static string chatUrl { get; set; }

	public static string logUrl { get; set; }

	public static string wanguangUrl { get; set; }

	public static string localUrl { get; set; }

	public static string gameIp { get; set; }

	/// <summary>
	/// Unset ints such as gamePort, roomId and battleId read as 0, and unset flags read as false.
	/// </summary>
	public static int gamePort { get; set; }

	public static int roomId { get; set; }

	public static int battleId { get; set; }

	/// <summary>
	/// 用户的userId
	/// </summary>
	public static string userId { get; set; }

	/// <summary>
	/// code用以login用
	/// </summary>
	public static string signCode
	{
		get {
			// A null code, whether unset or set explicitly, reads back as an empty string, so
			// callers can concatenate it without a null check.
			if (_signCode == null)
			{
				return string.Empty;
			}

			return _signCode;
		}

		set {
			_signCode = value;
		}
	}

	public static string channelId { get; set; }

	public static string nickname { get; set; }

	public static int sex { get; set; }

	public static string headimgurl { get; set; }
    //是否选择sdk
    public static bool isSdk { get; set; }
    //是否显示房卡开关
    public static bool isShowRoomCard { get; set; }
    //是否苹果兑换
    public static bool isApple { get; set; }
    //真实用户是否sdk
    public static bool realIsSdk { get; set; }
    //上次更新后下载的文件位置（同时也是跳转的文件位置）
    public static string newUrl { get; set; }
    //是否显示微信分享游戏
    public static bool isShowWXFenXiang { get; set; }

    static string _appVersion;
    public static string appVersion
    {
        get
        {
            // The first read of an unset version stores "1", and assigning null later makes the
            // next read return "1" again.
            if (_appVersion == null)
				_appVersion = "1";
            return _appVersion;
        }
        set
        {
            _appVersion = value;
        }
    }

    static string _resVersion;
	public static string resVersion
	{
		get
		{
			// Same fallback as appVersion, kept in its own field so the resource version can be
			// set without touching the app version.
			if (_resVersion == null)
				_resVersion = "1";
			return _resVersion;
		}
		set
		{
            _resVersion = value;
		}
	}

    /// <summary>
    /// 苹果支付生成订单
    /// </summary>
    /// <value>The add order URL.</value>
    public static string addOrderUrl { get; set; }

    /// <summary>
    /// 苹果支付成功改变订单
    /// </summary>
    /// <value>The transaction success URL.</value>
    public static string transactionSuccessUrl { get; set; }
    /// <summary>
    /// 注册number，无相关代码，服务器代码需要调用
    /// </summary>
    /// <value>The start count URL.</value>
    public static string startCountUrl { get; set; }

    /// <summary>
    /// 是否走微信充值，当是ios4.0的时候需要用微信充值
    /// </summary>
    /// <value><c>true</c> if is wx chong zhi; otherwise, <c>false</c>.</value>
    public static bool isWxChongZhi { get; set; }
}
