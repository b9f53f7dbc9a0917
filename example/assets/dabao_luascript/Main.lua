-- Run when the Lua state starts (LuaClient): keeps the managers that C# hands to Lua.
Mgr = {}
function SetHttpManagerInstance(m) Mgr.http = m end
function SetShareManagerInstance(m) Mgr.share = m end
function SetChatVoiceManagerInstance(m) Mgr.voice = m end
function Main() print("Lua: started") end
