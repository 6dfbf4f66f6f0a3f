using System.Collections.Generic;
using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// The felled trees of the older world: a tree cut down is replaced by the falling tree of its name.
/// </summary>
public class TreeManager : Singleton<TreeManager>
{
    public List<GameObject> trees = new List<GameObject>();
}
