-- The login screen run by LoginManager: WeChat login (phone -> SDKManager -> platform), a lobby
-- request, then the game scene.
LoginSDKPanel = {}
local LOBBY_ENTER = 1001

function LoginSDKPanel.InitComponent()
    local panel = LoginManager.instance:LoadPanel("prefab_loginsdkpanel", "LoginSDKPanel")
    LoginManager.instance:AddClick(panel.transform:Find("wxLogin").gameObject, LoginSDKPanel.OnClickLogin)
    MessageCenter.GetInstance():AddEventListener("loginPlatformSuccess", LoginSDKPanel.OnPlatformLogin)
end

function LoginSDKPanel.OnEnable() end
function LoginSDKPanel.Start() print("Lua: login panel ready") end

function LoginSDKPanel.OnDisable()
    MessageCenter.GetInstance():RemoveEventListener("loginPlatformSuccess", LoginSDKPanel.OnPlatformLogin)
end

function LoginSDKPanel.OnClickLogin(go)
    print("Lua: WeChat login")
    Mgr.share:WXLogin()
end

function LoginSDKPanel.OnPlatformLogin()
    print("Lua: platform login done, entering the lobby")
    Mgr.http:SendHttpLobbyMessage(LOBBY_ENTER, "enter lobby", LoginSDKPanel.OnLobby)
end

function LoginSDKPanel.OnLobby(msg)
    print("Lua: lobby answered '" .. msg.buffer .. "', loading the game")
    LoginManager.instance:LoadGameScence("Game")
end
