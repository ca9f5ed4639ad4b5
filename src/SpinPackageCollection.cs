/*
 * Asset listing spin packages, re-sorted by Order whenever it is validated in the Unity editor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpinPackageCollection : ScriptableObject
{
    public List<SpinPackage> Packages;

    private void OnValidate()
    {
        Packages = Packages.OrderBy(p => p.Order).ToList();
    }
}
