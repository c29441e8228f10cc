/*
 * Holds a loaded AssetBundle with its name and a reference count; Dispose unloads the bundle
 * together with every asset loaded from it.
 */
using UnityEngine;

class AssetInfo
{
    public AssetBundle _Bundle;
    public string _Name;
    public int _Refcount;


    public AssetInfo(string name, AssetBundle bundle, int refcount)
    {
        _Name = name;
        _Bundle = bundle;
        _Refcount = refcount;
    }

    public void Dispose()
    {
        if (_Bundle != null)
        {
            _Bundle.Unload(true);
        }
    }
}
