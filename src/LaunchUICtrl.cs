/*
 * Feeds the launch page's progress text and bar, and lets Escape quit the app until IsLaunch is
 * set true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LaunchUICtrl : MonoBehaviour
{
    Text loadSliderText;
    Slider loadSliderBar;

    private bool isLaunch;

    void Start()
    {
        this.isLaunch = false;
        loadSliderText = GameObject.Find("UICanvas/LaunchPage/value").GetComponent<Text>();
        loadSliderBar = GameObject.Find("UICanvas/LaunchPage/bar").GetComponent<Slider>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isLaunch)
            {
                Singleton<GameFacde>.Instance.OnExitApp();
            }
        }
    }

    public void UpdateLoadSlider(float progress)
    {
        if (loadSliderText != null)
        {
            // Progress is a fraction from 0 to 1; the text is truncated to whole percent, e.g.
            // 0.456 shows 45%.
            loadSliderText.text = ((int)(progress * 100)).ToString() + "%";
            loadSliderBar.value = progress;
        }
    }

    public int GetLoadSlider()
    {
        try
        {
            Debug.LogError(loadSliderBar.value.ToString());
            // The slider value's text must be a whole number, e.g. 1 gives 1; text such as 0.5
            // throws, the error is logged and 1 is returned.
            return Int32.Parse(loadSliderBar.value.ToString());
        }
        catch (Exception err)
        {
            Debug.LogError(err.ToString());
        }
        return 1;
    }

    public bool IsLaunch
    {
        set { this.isLaunch = value; }
    }
}
