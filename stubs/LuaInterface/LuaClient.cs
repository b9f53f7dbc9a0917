// Stand-in for ToLua's LuaClient: the MonoBehaviour that owns the main LuaState. Awake runs Init,
// which makes the state, binds every wrap (LuaBinder.Bind) and calls OnLoadFinished.
using LuaInterface;
using UnityEngine;

public class LuaClient : MonoBehaviour
{
    public static LuaClient Instance { get; protected set; }
    protected LuaState luaState;

    protected void Awake()
    {
        Init();
    }

    public virtual void Init()
    {
        if (luaState != null) return;
        Instance = this;
        luaState = new LuaState();
        LuaBinder.Bind(luaState);
        OnLoadFinished();
    }

    protected virtual void OnLoadFinished() { }

    public static LuaState GetMainState()
    {
        return Instance != null ? Instance.luaState : null;
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(Instance, this)) Instance = null;
        if (luaState != null) luaState.Dispose();
        luaState = null;
    }
}
