/*
 * Queues socket messages and named events and dispatches them to registered delegates when
 * UpdateMessage is called. Socket observers are keyed by message id and type, with all delegates
 * for a key combined into one multicast delegate in UserData; event listeners are kept by name the
 * same way. PostEvent only queues, so nothing reaches a listener before the next UpdateMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UserData
{
	public DeelMessage messageDelegate;
    public int msgId;
}

public class EventListenerData
{
	public EventCallbeck callback;
}

public class EventData
{
	public string Name;
	public object Data;
}

public class MessageCenter
{
	public List<SocketMessage> MsgList;
    private List<EventData> PostEvetnList;

	private Hashtable ObserverList;
    private Hashtable EventList;

	/// <summary>
	/// Created lazily on first GetInstance; the private constructor keeps it the only instance.
	/// </summary>
	static MessageCenter instance;
	
	private MessageCenter()
	{
		MsgList = new List<SocketMessage>();
		ObserverList = new Hashtable();
		PostEvetnList = new List<EventData>();
        EventList = new Hashtable();
	}

	public static MessageCenter GetInstance()
	{
		if(instance == null)
		{
			instance = new MessageCenter();
		}

		return instance;
	}
	/// <summary>
	/// 注册游戏服务器消息监听器
	/// </summary>
	/// <param name="msgId"></param>
	/// <param name="messageDelegate"></param>
	public void addGameObsever(int msgId, DeelMessage messageDelegate)
	{
		addObsever (msgId, Constants.GameMsg, messageDelegate);
	}

	public void removeGameObserver(int msgId, DeelMessage messageDelegate)
	{
		removeObserver (msgId, Constants.GameMsg, messageDelegate);
	}

	/// <summary>
	/// 注册引擎通信消息监听器
	/// </summary>
	/// <param name="msgId"></param>
	/// <param name="messageDelegate"></param>
	public void addEngineObsever(int msgId, DeelMessage messageDelegate)
	{
		addObsever (msgId, Constants.EnergeMsg, messageDelegate);
	}

	public void removeEngineObsever(int msgId, DeelMessage messageDelegate)
	{
		removeObserver (msgId, Constants.EnergeMsg, messageDelegate);
	}
	
	public void addObsever(int msgId,int msgType, DeelMessage messageDelegate)
	{
		 // Keys join id and type: msgId 1001 with type 2 gives "1001_2". Adding the same delegate
		 // twice makes it run twice.
		 string key=msgId+"_"+msgType;

		 if(ObserverList.ContainsKey(key))
		 {
		    UserData ud=(UserData) ObserverList[key];
		    ud.messageDelegate+=messageDelegate;		   
		 }
		 else
		 {
		    UserData ud=new UserData();					 
			ud.msgId = msgId;

		    ud.messageDelegate = messageDelegate;

		    ObserverList.Add(key,ud);
		  }
	}
	
	public void removeObserver(int msgId,int msgType,DeelMessage messageDelegate)
	{
		 string key=msgId+"_"+msgType;
		 if(ObserverList.ContainsKey(key))
		 {
			 UserData ud=(UserData) ObserverList[key];
		    ud.messageDelegate-=messageDelegate;
		   
		    // Once the last delegate is removed the entry is dropped, so dispatch finds nothing
		    // for that key.
		    if(ud.messageDelegate==null)
			 {
			   ObserverList.Remove(key);
			 }
		 }
	}

    public void AddEventListener(string eventName, EventCallbeck callback)
    {
        if (EventList.ContainsKey(eventName))
        {
            EventListenerData ud = (EventListenerData)EventList[eventName];

            ud.callback += callback;
        }
        else
        {
            EventListenerData lod = new EventListenerData();

            lod.callback = callback;

            EventList.Add(eventName, lod);
        }
    }

    public void RemoveEventListener(string eventName, EventCallbeck callback)
    {
        if (EventList.ContainsKey(eventName))
        {
            EventListenerData lod = (EventListenerData)EventList[eventName];

            lod.callback -= callback;

            if (lod.callback == null)
            {
                EventList.Remove(eventName);
            }
        }
    }

    /// <summary>
    /// Only queues; listeners run in UpdateMessage, and events with no listener are dropped then.
    /// </summary>
    public void PostEvent(string eventName, object data = null)
    {
        EventData ed = new EventData();

        ed.Data = data;
        ed.Name = eventName;

        PostEvetnList.Add(ed);
    }

	public void UpdateMessage()
	{
	 // Handlers run while MsgList is locked, so any other code locking MsgList waits for the whole
	 // dispatch.
	 lock (MsgList) {
		try {
            
            foreach (SocketMessage msg in MsgList)
            {

                Debug.Log("消息号：" + msg.msgId);

                string key=msg.msgId+"_"+msg.type;
                if(ObserverList.ContainsKey(key))
                {
                    UserData ud=(UserData) ObserverList[key];
                    ud.messageDelegate(msg);
                }
            }
		} finally {
				// Cleared in finally, so if a handler throws, the rest of the batch is dropped,
				// not retried.
				MsgList.Clear();
			}
	}

	try {
				// Count is read each pass, so events posted by a callback during this loop are
				// delivered in the same call before the clear.
				for (int i=0; i<PostEvetnList.Count; i++) {
					EventData ed = PostEvetnList[i];

					if(EventList.ContainsKey(ed.Name))
					{
						EventListenerData lod=(EventListenerData)EventList[ed.Name];

						lod.callback(ed.Data);
					}
				}
		} finally {
			PostEvetnList.Clear();
			}
	}

}
