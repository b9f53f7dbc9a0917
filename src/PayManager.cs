/*
 * Runs a purchase in two steps. AddOrder posts an order to the game server, and on success passes
 * the price, description and order number, along with a JSON payload, to a method on the current
 * Android activity. transactionSuccess posts a receipt back to the server. Every request and
 * response body is a 4-byte length followed by that many bytes of UTF-8 JSON, built and read with
 * ByteBuffer. Lock events are posted before each request and after its response. The single
 * instance survives scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using LitJson;

public class PayManager : MonoBehaviour
{
    /// <summary>
    /// This channel id is sent both in the order request and in the payment JSON.
    /// </summary>
    public static string channelId = "10151";

    //当前订单号
    public static string currentOrderNum;

    //当前商品Id
    public static string currentShangpinId;

    private static PayManager sInstance;

    public static PayManager Instance
    {
        get
        {
            return sInstance;
        }
    }
    /// <summary>
    /// DontDestroyOnLoad keeps this object, and so Instance, alive across scene changes.
    /// </summary>
    void Awake()
    {
        GameObject.DontDestroyOnLoad(this.gameObject);
        sInstance = this;
    }

    public void AddOrder(string shangpinId, string desc)
    {
        // The lock shown here is hidden in SendAddOrder once the request ends, whether it
        // succeeded or failed.
        MessageCenter.GetInstance().PostEvent("ShowLockEvent", null);
        JsonData jsonData = new JsonData();
        jsonData["playerId"] = LoginObject.playerId;
        jsonData["channelId"] = channelId;
        jsonData["shangPinId"] = shangpinId;
        jsonData["orderDbStr"] = string.Empty;
        jsonData["msgId"] = "3";

        string jsonStr = jsonData.ToJson();
        byte[] jsonBytes = Encoding.UTF8.GetBytes(jsonStr);

        // Frames the body as length plus data: for example, 50 bytes of JSON give a 54-byte body
        // whose first four bytes hold 50.
        ByteBuffer buffer = ByteBuffer.Allocate(4 + jsonBytes.Length);
        buffer.WriteInt(jsonBytes.Length);
        buffer.WriteBytes(jsonBytes);
        byte[] content = buffer.ToArray();
        StartCoroutine(SendAddOrder(content, shangpinId, desc));
    }

    IEnumerator SendAddOrder(byte[] content, string shangpinId, string desc)
    {
        WWW www = new WWW(LoginObject.addOrderUrl, content);
        yield return www;
        MessageCenter.GetInstance().PostEvent("HideLockEvent", null);
        if (www.error != null)
        {
            print(www.error);
            ShareManager.instance.ShowTips("平台下单超时");
            yield break;
        }
        // The response uses the same framing: the length is read first, then exactly that many
        // bytes.
        ByteBuffer rsp = ByteBuffer.Allocate(www.bytes);
        int len = rsp.ReadInt();
        byte[] resultData = new byte[len];
        rsp.ReadBytes(resultData, 0, len);
        string result = Encoding.UTF8.GetString(resultData);
        JsonData jsonData = JsonMapper.ToObject(result);
        // bool.Parse accepts "true" or "false" in any letter case and throws on anything else.
        bool isSuccess = bool.Parse(jsonData["isSuccess"].ToString());
        Debug.Log(isSuccess);
        if (isSuccess)
        {
            string orderNum = jsonData["orderNum"].ToString();

            // The current product and order number change only when the server accepts the order.
            currentShangpinId = shangpinId;
            currentOrderNum = orderNum;

            string orderRmb = jsonData["orderRmb"].ToString();
            string returnStr = jsonData["returnStr"].ToString();

            print("金币："+ orderRmb+ "  描述：" + desc+ "  订单号" + orderNum);
            // The server's orderRmb is passed on as the money amount.
            RenvaLioPayRequest(orderRmb, desc,orderNum);

        }
        else
        {
            int msg = int.Parse(jsonData["msg"].ToString());

        }
    }

    [DllImport("__Internal")]
    private static extern void RenvaLioPay(string money, string desc, string jsonStr);
    /// <param name="money">充值金额 只能大于0</param>
    /// <param name="desc">金额描述</param>
    /// <param name="order_id">订单Id</param>
    public void RenvaLioPayRequest(string money, string desc, string order_id)
    {
        // Builds the JSON given to the activity; account_id and server_id are fixed at "1", and
        // role_id is the logged-in player id.
        JsonData jsonData = new JsonData();
        jsonData["appid"] = "YOUR_APP_ID";
        jsonData["channel_id"] = channelId;//渠道ID
        jsonData["account_id"] = "1";//玩家账户名ID
        jsonData["role_id"] = LoginObject.playerId;//角色ID
        jsonData["server_id"] = "1"; //服务器编号
        jsonData["order_id"] = order_id;//订单ID

        string jsonStr = jsonData.ToJson();
        RenvaLioPayRequestCallBack(money, desc, jsonStr);
    }
    public void RenvaLioPayRequestCallBack(string money, string desc, string jsonstr)
    {
        // Gets Unity's current activity through UnityPlayer.currentActivity and calls its
        // WxPayRequest method with the three strings; the using blocks release the Java
        // references.
        using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject playerActivityContext = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                print("开始下单1");
                playerActivityContext.Call("WxPayRequest", money, desc, jsonstr);
            }
        }
    }

    public void transactionSuccess(string receipt)
    {
        // Without a logged-in player the receipt isn't sent; an exception report goes out instead.
        if (string.IsNullOrEmpty(LoginObject.playerId))
        {
            BuglyObject.instance.SendReportException("苹果充值回调还没登录", "充值回调", "没有playerId");
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["playerId"] = LoginObject.playerId;
        jsonData["receipt"] = receipt;

        // A missing nickname is sent as an empty name, so the "name" field is always present.
        if (LoginObject.nickname != null)
        {
            jsonData["name"] = LoginObject.nickname;
        }
        else
        {
            jsonData["name"] = string.Empty;
        }

        string jsonStr = jsonData.ToJson();
        byte[] jsonBytes = Encoding.UTF8.GetBytes(jsonStr);

        ByteBuffer buffer = ByteBuffer.Allocate(4 + jsonBytes.Length);
        buffer.WriteInt(jsonBytes.Length);
        buffer.WriteBytes(jsonBytes);
        byte[] content = buffer.ToArray();
        StartCoroutine(SendTransactionSuccess(content));
    }

    static IEnumerator SendTransactionSuccess(byte[] content)
    {
        // Unlike AddOrder, this path shows the lock inside the coroutine; it is hidden as soon as
        // the response arrives.
        MessageCenter.GetInstance().PostEvent("ShowLockEvent", null);
        WWW www = new WWW(LoginObject.transactionSuccessUrl, content);
        yield return www;
        MessageCenter.GetInstance().PostEvent("HideLockEvent", null);
        if (www.error != null)
        {
            ShareManager.instance.ShowTips("订单回调超时");
            yield break;
        }
        ByteBuffer rsp = ByteBuffer.Allocate(www.bytes);
        int len = rsp.ReadInt();
        byte[] resultData = new byte[len];
        rsp.ReadBytes(resultData, 0, len);
        string result = Encoding.UTF8.GetString(resultData);
        JsonData jsonData = JsonMapper.ToObject(result);
        // A true or false result is only logged here.
        bool isSuccess = bool.Parse(jsonData["isSuccess"].ToString());
        Debug.Log(isSuccess);
        if (isSuccess)
        {
            Debug.Log("交易成功");
        }
        else
        {
            Debug.Log("交易失败");
        }
    }

    /// <summary>
    /// This pair posts the same lock events that the requests use, for callers outside this class.
    /// </summary>
    public void showPayLock()
    {
        MessageCenter.GetInstance().PostEvent("ShowLockEvent", null);
    }

    public void hidePayLock()
    {
        MessageCenter.GetInstance().PostEvent("HideLockEvent", null);
    }
}
