// Stand-in for ToLua's LuaClient: the MonoBehaviour that owns the main LuaState. Awake runs Init,
// which makes the state, binds every wrap (LuaBinder.Bind) and calls OnLoadFinished (Main.lua).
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

    // As ToLua's LuaClient: the game's entry script Main.lua (when there is one) runs, then its Main().
    protected virtual void OnLoadFinished()
    {
        if (LuaFileUtils.Instance.ReadFile("Main.lua") == null) return;
        luaState.DoFile("Main.lua");
        LuaFunction main = luaState.GetFunction("Main", false);
        if (main != null) main.Call();
    }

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
