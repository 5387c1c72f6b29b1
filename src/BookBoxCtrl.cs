/*
 * On start, opens the book through the Lua BookReadCtrl when BookId is below 200000, otherwise
 * through AnimBookReadCtrl.
 */
using UnityEngine;

public class BookBoxCtrl:MonoBehaviour
{
    public int BookId = 200026;

    void Start()
    {
        if (BookId < 200000)
        {
            LuaUtil.CallMethod("BookReadCtrl", "Open", BookId);
        }
        else 
        {
            LuaUtil.CallMethod("AnimBookReadCtrl", "Open", BookId);
        }

        
    }

    void Update()
    {

    }

}
