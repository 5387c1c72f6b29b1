/*
 * Static log hook that writes a message, then creates and destroys a temporary GameObject.
 */
using UnityEngine;
using UnityEngine.UI;


public class testlua
{
    public static void log()
    {
        Debug.Log("lua调用unity成功");

        GameObject go = new GameObject();
        GridLayoutGroup grid = go.GetComponent<GridLayoutGroup>();
        GameObject.Destroy(go);

    }
}
