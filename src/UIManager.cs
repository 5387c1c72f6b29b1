/*
 * Owns the list of registered UI controllers and routes per-frame updates and keyboard or joystick
 * input to them. Controllers are registered once by name through AddUICtrl. After that, the
 * name-based calls look them up and pass create, open, close and remove on to the controller
 * itself. Each frame, every open controller is updated, and then at most one input event goes to
 * the open controller with the highest Layer. Awake must run before any registration because it
 * creates the list. The object persists across scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelreZa;

public class UIManager : SingetonMono<UIManager>
{
    /// <summary>
    /// UI模块路径
    /// </summary>
    public string ResUiPath = "resources/ui/";
    /// <summary>
    /// UI模块
    /// </summary>
    private IList<UICtrl> uiCtrls;

    private void Awake()
    {
        // Keeps the manager and its registered controllers alive across scene loads.
        DontDestroyOnLoad(this);
        transform.name = "[UIManager]";
        uiCtrls = new List<UICtrl>();
    }

    void Update()
    {
        if (uiCtrls != null)
        {
            // Only open controllers are updated. Closed ones stay registered but receive no
            // Update.
            for (int i = 0; i < uiCtrls.Count; i++)
            {
                if (uiCtrls[i].IsOpen)
                {
                    uiCtrls[i].Update();
                }
            }
        }
        //确认
        if (Input.GetKeyDown(KeyCode.Joystick1Button0) || Input.GetKeyDown(KeyCode.Joystick1Button1) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown((KeyCode)10) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown((KeyCode)23) || Input.GetKeyDown((KeyCode)66) || Input.GetKeyDown((KeyCode)11) || Input.GetKeyDown(KeyCode.Joystick2Button0))
        {
            // The confirm check covers several keyboard and joystick codes. Because the branches
            // are chained with else, a confirm press in the same frame as Escape or an arrow takes
            // precedence, and the other keys are ignored for that frame.
            var uiCtrl = GetActiveUICtrl();
            if (uiCtrl != null)
            {
                uiCtrl.OnSubmit();
            }
        }
        //back
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is handled only when no confirm key went down in this frame.
            var uiCtrl = GetActiveUICtrl();
            if (uiCtrl != null)
            {
                uiCtrl.OnBack();
            }
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            var uiCtrl = GetActiveUICtrl();
            if (uiCtrl != null)
            {
                // Arrows are checked in the order up, down, left, right, so only the first one
                // pressed in this frame reaches the controller.
                uiCtrl.OnArrow(KeyCode.UpArrow);
            }
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            var uiCtrl = GetActiveUICtrl();
            if (uiCtrl != null)
            {
                uiCtrl.OnArrow(KeyCode.DownArrow);
            }
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            var uiCtrl = GetActiveUICtrl();
            if (uiCtrl != null)
            {
                uiCtrl.OnArrow(KeyCode.LeftArrow);
            }
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            var uiCtrl = GetActiveUICtrl();
            if (uiCtrl != null)
            {
                uiCtrl.OnArrow(KeyCode.RightArrow);
            }
        }
    }

    /// <summary>
    /// 添加UI模块
    /// </summary>
    /// <param name="uiCtrl"></param>
    public void AddUICtrl(UICtrl uiCtrl)
    {
        // Duplicates are detected by name, not by reference. A second controller with a name
        // already in use is dropped.
        if (uiCtrl == null || IsExist(uiCtrl))
        {
            return;
        }
        uiCtrls.Add(uiCtrl);
    }
    /// <summary>
    /// 创建UICtrl（如果不存在）
    /// </summary>
    /// <param name="name"></param>
    public UICtrl CreateUICtrl(string name, bool isAsync = true)
    {
        // Unknown names return null and nothing is created. The controller does the creation
        // itself, asynchronously by default.
        var uiCtrl = FindUICtrl(name);
        if (uiCtrl != null)
        {
            uiCtrl.Create(isAsync);
        }
        return uiCtrl;
    }

    /// <summary>
    /// 打开UIctrl
    /// </summary>
    /// <param name="name"></param>
    public void OpenUICtrl(string name)
    {
        var uiCtrl = FindUICtrl(name);
        if (uiCtrl != null)
        {
            uiCtrl.Open();
        }
    }
    /// <summary>
    /// 关闭uiCtrl
    /// </summary>
    /// <param name="name"></param>
    public void CloseUICtrl(string name)
    {
        var uiCtrl = FindUICtrl(name);
        if (uiCtrl != null)
        {
            uiCtrl.Close();
        }
    }
    /// <summary>
    /// 移除UIctrl
    /// </summary>
    /// <param name="name"></param>
    public void RemoveUICtrl(string name)
    {
        // As with open and close, unknown names are ignored, and the remove work is left to the
        // controller.
        var uiCtrl = FindUICtrl(name);
        if (uiCtrl != null)
        {
            uiCtrl.Remove();
        }
    }
    /// <summary>
    /// 获取当前允许的UICtrl
    /// </summary>
    /// <returns></returns>
    public UICtrl GetActiveUICtrl()
    {
        if (uiCtrls == null  || uiCtrls.Count <= 0)
        {
            return null;
        }
        // Picks the open controller with the highest Layer. Because the comparison is strict, the
        // one registered first wins among equal layers. For example, open layers 2, 5, 5 select
        // the first controller with layer 5.
        UICtrl topUICtrl = null;
        for (int i = 0; i < uiCtrls.Count; i++)
        {
            if (uiCtrls[i] != null && uiCtrls[i].IsOpen)
			{
				if (topUICtrl == null || uiCtrls [i].Layer > topUICtrl.Layer) {
					topUICtrl = uiCtrls [i];
				}				
			}
        }
        return topUICtrl;
    }
    /// <summary>
    /// 查找UICtrl
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public UICtrl FindUICtrl(string name)
    {
        UICtrl uiCtrl = null;
        // Returns the first controller whose name matches exactly, case-sensitively, or null when
        // none matches.
        for (int i = 0; i < uiCtrls.Count; i++)
        {
            if (uiCtrls[i] != null && uiCtrls[i].Name == name)
            {
                uiCtrl = uiCtrls[i];
                break;
            }
        }
        return uiCtrl;
    }
    /// <summary>
    /// 是否存在
    /// </summary>
    /// <param name="uiCtrl"></param>
    /// <returns></returns>
    public bool IsExist(UICtrl uiCtrl)
    {
        if (uiCtrl == null)
        {
            return false;
        }
        return FindUICtrl(uiCtrl.Name) != null;
    }
    /// <summary>
    /// 获取UI列表
    /// </summary>
    /// <returns></returns>
    public IList<UICtrl> GetUICtrls()
    {
        // Returns the live list, so any change the caller makes also changes the manager's list.
        return uiCtrls;
    }
    /// <summary>
    /// 是否存在加载中的UI
    /// </summary>
    /// <returns></returns>
    public bool IsExistCreateing()
    {
        if (uiCtrls == null)
        {
            return false;
        }
        for (int i = 0; i < uiCtrls.Count; i++)
        {
            // True as soon as any registered controller is in the LOADING state.
            if (uiCtrls[i] != null && uiCtrls[i].UIState == UIState.LOADING)
            {
                return true;
            }
        }
        return false;
    }
}
