/*
 * Base class for a UI page with a small state machine: from IDLE, Create loads the page prefab
 * through ResourceMgr, synchronously or not, OnCreate instantiates it under UICanvas and calls
 * Start, and Open, Close and Remove then show, hide and destroy it. Subclasses supply Name, which
 * drives the prefab path and the arrow sound, and may override Layer and the virtual hooks. Remove
 * returns the state to IDLE so the page can be created again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICtrl
{
    protected UIState uiState;
    protected bool isOpen;

    protected GameObject rootGo;
    protected GameObject pageGo;

    protected Selectable select;

    public UICtrl()
    {
        Init();
    }

    public virtual void Init()
    {
        uiState = UIState.IDLE;
    }

    //--------------------------------------
    public virtual void Create(bool isAsync = true)
    {
        // Only an idle page can be created, so repeated calls while loading or open are ignored.
        if (uiState != UIState.IDLE)
        {
            Debug.Log("Return");
			return;
        }
				
        // An async load is refused while UIManager reports another page being created; a sync load
        // skips this check.
        if ( isAsync && SingetonMono<UIManager>.Instance.IsExistCreateing ())
        {
            
			return;
        }

        uiState = UIState.LOADING;
        if (!isAsync)
        {
            // A sync load reports completion at once, with progress 1.
            GameObject prefab = Singleton<ResourceMgr>.Instance.LoadPrefab(GetResPath(), ResourceCacheType.rctRefAdd);
            if (prefab != null)
            {
                OnCreate(1, true, prefab);
            }
        }
        else
        {
            Singleton<ResourceMgr>.Instance.LoadPrefabAsync(GetResPath(), OnCreate, ResourceCacheType.rctRefAdd, 0);
        }
    }

    public virtual void OnCreate(float progress, bool isDone, GameObject go)
    {
        // The state becomes LOADED on every progress callback; the page is built only when isDone
        // is true.
        uiState = UIState.LOADED;
        if (isDone)
        {
            pageGo = GameObject.Instantiate(go);
            pageGo.name = go.name;
            pageGo.SetActive(true);
            rootGo = GameObject.Find("UICanvas");
            if (rootGo != null)
            {
                pageGo.transform.SetParent(rootGo.transform);
            }
            // z is the negative of Layer, e.g. Layer 2 puts the page at z = -2.
            pageGo.transform.localPosition = new Vector3(0, 0, Layer * -1);
            pageGo.transform.localScale = Vector3.one;
            RectTransform r = pageGo.GetComponent<RectTransform>();
            // Zero offsets make the rect match its anchors exactly.
            r.offsetMin = Vector2.zero;
            r.offsetMax = Vector2.zero;
            isOpen = true;
            Start();
        }
    }

    public virtual void Start()
    {
        uiState = UIState.START;
    }

    public virtual void Open()
    {
        uiState = UIState.OPEN;
        isOpen = true;
        if (pageGo)
        {
            pageGo.SetActive(true);
        }
    }

    public virtual void Update()
    {

    }

    public virtual void OnBack()
    {
        SoundManager.Instance.PlaySound("cut");
    }

    public virtual void OnSubmit()
    {
        SoundManager.Instance.PlaySound("click");
    }

    public virtual void OnArrow ( KeyCode keyCode )
    {
        if (Name == "BookRead" || Name =="AnimBookRead")
        {
            SoundManager.Instance.PlaySound("turn");
        }
        else
        {
            SoundManager.Instance.PlaySound("cut");
        }
    }

    public virtual void Close()
    {
        uiState = UIState.CLOSE;
        isOpen = false;
        if (pageGo != null)
        {
            pageGo.SetActive(false);
        }
    }

    public virtual void Remove()
    {
        // Close runs first, so the page is hidden and isOpen cleared before the instance goes to
        // ResourceMgr.
        Close();
        uiState = UIState.REMOVE;
        if (pageGo != null)
        {            
            Singleton<ResourceMgr>.Instance.DestroyObject(pageGo, false);
            pageGo = null;
        }
        uiState = UIState.IDLE; 
    }

    public virtual string GetResPath()
    {
        // The whole path is lower-cased, e.g. Name "Shop" gives ResUiPath + "ShopPage.prefab" in
        // lower case.
        return (SingetonMono<UIManager>.Instance.ResUiPath + Name + "Page.prefab").ToLower();
    }

    public virtual int Layer
    {
        get { return 1; }
        set { }
    }

    public virtual string Name
    {
        // The base Name is null, so GetResPath and the name checks elsewhere depend on subclasses
        // overriding it.
        get { return null; }
        set { }
    }

    public virtual bool IsOpen
    {
        get { return isOpen; }
        set { isOpen = value; }
    }

    public UIState UIState
    {
        get { return uiState; }
    }

    public UIManager UI
    {
        get { return Singleton<GameFacde>.Instance.UI; }
    }

    public ResourceMgr Resource
    {
        get { return Singleton<GameFacde>.Instance.Resource; }
    }
}
