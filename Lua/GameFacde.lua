-- Entry script: the tables the C# start calls, the page list and the home page's first focus.
-- The start table; what it does not hold is looked up on the C# GameFacde (GameFacde.Instance).
GameFacde = setmetatable({}, { __index = GameFacde })
CtrlManager = {}
MainsCtrl = {}

local uiHelper = LuaUIHelper.New()

-- Pages that have views, with their layers: the highest open page takes the remote's keys.
local pages = {
    { "Mains", 1 }, { "BookPicks", 2 }, { "HistroyRead", 2 }, { "InteractivePlay", 2 },
    { "BookRead", 3 }, { "AnimBookRead", 3 }, { "Shop", 4 }, { "GeneralTip", 5 },
}

-- GameFacde.Start calls this right after making the pay root: the account manager starts here.
function GameFacde.Init()
    ValvobexAccountManager.Instance:Init()
end

function CtrlManager.Init()
    for _, page in ipairs(pages) do
        uiHelper:AddUICtrl(page[1], page[2])
    end
    uiHelper:CreateUI("Mains", false)
end

function CtrlManager.Remove(name)
    uiHelper:RemoveUI(name)
end

-- Focus starts on the first book of the strip; the C# side follows focus from there.
function MainsCtrl.OnCreate(go)
    local grid = go.transform:FindChild("Center/BookSelect/moveRoot/booksGridRoot/booksGrid")
    EventSystem.current:SetSelectedGameObject(grid:GetChild(0):GetChild(0).gameObject)
    MainsCtrl_LuaCommunication.Instance:Init()
end
