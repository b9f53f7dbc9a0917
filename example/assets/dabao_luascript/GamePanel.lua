-- The game table shown by UIManager: connects to the game server, sends a game message, shows
-- the reply in its label and quits.
GamePanel = {}
local server = require("GameServer")
local READY = 2001

function GamePanel.SetParam() return 1, 10 end
function GamePanel.InitComponent(go) GamePanel.label = go.transform:Find("reply"):GetComponent("UILabel") end
function GamePanel.Awake() end
function GamePanel.OnEnable() end
function GamePanel.OnDisable() end

function GamePanel.Start()
    MessageCenter.GetInstance():AddEventListener("Socket_ConnectSuccess", GamePanel.OnConnect)
    MessageCenter.GetInstance():addGameObsever(READY, GamePanel.OnReply)
    local sm = SocketManager.GetInstance()
    sm.CurrIP = server.ip
    sm.CurrPORT = server.port
    print("Lua: connecting to the game server " .. server.ip .. ":" .. server.port)
    sm:Connect()
end

function GamePanel.OnConnect()
    print("Lua: connected, sending a game message")
    SocketManager.GetInstance():SendGameMessage(READY, "ready to play", READY)
end

function GamePanel.OnReply(msg)
    GamePanel.label.text = msg.buffer
    print("Lua: game server answered '" .. msg.buffer .. "', quitting")
    SocketManager.GetInstance():Closed()
    UIManager.instance:ShowExit()
end
