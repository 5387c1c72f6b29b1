/*
 * A UICtrl whose page behaviour lives in Lua: each lifecycle step runs the base class first, then
 * the Lua table named after the page plus Ctrl. For example, a page named BookPicks calls
 * BookPicksCtrl.OnOpen. When creation finishes, each active Button under the page is routed to
 * that table's OnClick, the same hook used when submit is pressed on the selected object. Name
 * must be set before these calls, since it picks the Lua table.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LuaUICtrl : UICtrl
{
    private string name;
    private int layer;

    public LuaUICtrl()
    {

    }

    public override void Init()
    {
        isOpen = false;
    }

    public override void Create(bool isAsync = true)
    {
        base.Create(isAsync);
    }

    public override void OnCreate(float progress, bool isDone, GameObject go)
    {
        base.OnCreate(progress, isDone,go);

        if (isDone)
        {
            // GetComponentsInChildren without includeInactive skips buttons on inactive objects;
            // those can be wired later with AddButClick.
            Button[] buttons = pageGo.GetComponentsInChildren<Button> ();
            for (int i = 0; i < buttons.Length; i++) 
            {
                UIEventListener.Get (buttons[i].gameObject).onClick = OnButtonClick;
            }

            // Lua's OnCreate runs only after the buttons are wired and receives the page object.
            LuaUtil.CallMethod(Name + "Ctrl", "OnCreate", pageGo);
        }
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Open()
    {
        base.Open();

        LuaUtil.CallMethod(Name + "Ctrl", "OnOpen", null);
    }

    public override void Update()
    {
        base.Update();
    }

    public override void Close()
    {
        base.Close();
        LuaUtil.CallMethod(Name + "Ctrl", "OnClose", null);
    }

    public override void Remove()
    {

        // Remove is ignored on a page that was never created, so the script's OnRemove never
        // fires for it.
        if (uiState == UIState.IDLE)
        {
            return;
        }

        base.Remove();

        LuaUtil.CallMethod(Name + "Ctrl", "OnRemove", null);
    }

    public override void OnBack()
    {
        base.OnBack();

        LuaUtil.CallMethod(Name + "Ctrl", "OnBack", null);
    }

	public override void OnSubmit()
	{
		base.OnSubmit ();

		// Without an EventSystem there is no selection, so submit goes no further than the base
		// handling.
		if (EventSystem.current == null)
		{
			return;
		}
		GameObject go = EventSystem.current.currentSelectedGameObject;
		
		if(go != null)
		{
			LuaUtil.CallMethod(Name + "Ctrl", "OnClick", go);
		}
	}
    
    public void OnButtonClick(GameObject go)
    {
        if (go != null)
        {           
            LuaUtil.CallMethod(Name + "Ctrl", "OnClick", go);
        }
    }

    public override void OnArrow(KeyCode keyCode)
    {
        base.OnArrow(keyCode);
        // Keys other than the four arrows leave the direction empty, and Lua OnArrow is still
        // called with that empty string.
        string direction = string.Empty;
        if (keyCode == KeyCode.UpArrow)
        {
            direction = "Up";
        }
        else if (keyCode == KeyCode.DownArrow)
        {
            direction = "Down";
        }
        else if (keyCode == KeyCode.LeftArrow)
        {
            direction = "Left";
        }
        else if (keyCode == KeyCode.RightArrow)
        {
            direction = "Right";
        }
        LuaUtil.CallMethod(Name + "Ctrl", "OnArrow", direction);
    }


    public void AddButClick(GameObject go)  
    {
        UIEventListener.Get(go).onClick = OnButtonClick;
    }
    
    public override int Layer
    {
        get
        {
            return layer;
        }
        set
        {
            layer = value;
        }
    }

    public override string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }
}
