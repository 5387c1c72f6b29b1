/*
 * Provides a singleton whose constructor, Init, Update and FixedUpdate are all empty, so calling
 * any of them has no effect.
 */
using UnityEngine;
using PelreZa;
using PelreZa.System;
using PelreZa.Patch;

/// <summary>
/// OpelBook领域
/// </summary>
public class OpelBookDomain : Singleton<OpelBookDomain>
{   

    public OpelBookDomain()
    {
        
    }

    public void Init()
    {
        
    }    

    public void Update()
    {
        
    }


    public void FixedUpdate()
    {
        
    }
}
