-- Run by UIManager.Start in the game scene: opens the game table.
UIMgr = {}
function UIMgr.Show(name)
    print("Lua: UIMgr shows " .. name)
    UIManager.instance:showPanel(name)
end
UIMgr.Show("GamePanel")
