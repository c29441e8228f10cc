/*
 * Reuses score-popup components through one static list shared by all callers. GetFromPool takes a
 * stored component or creates a new one, then attaches it to parent. ReturnToPool detaches it and
 * stores it for reuse.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

public class ComponentPool
{
    static List<GComponent> _pool = new List<GComponent>();
    public static GComponent GetFromPool(GComponent parent, string pkgName, string comName)
    {
        GComponent com = null;
        if (_pool.Count > 0)
        {
            // The oldest returned component is reused first.
            com = _pool[0];
            _pool.RemoveAt(0);
        }
        else
        {
            com = UIPackage.CreateObject("zhandou", "fenshu_com").asCom;
           
        }
        parent.AddChild(com);
        return com;


    }

    public static void ReturnToPool(GComponent com)
    {
        com.RemoveFromParent();
        _pool.Add(com);
    }
}
