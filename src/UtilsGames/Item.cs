/*
 * CreateCopy's shallow clone is independent, since every field is a value or an immutable string.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Item
{
    public int id;
    public int count;
    public float rate;
    public int handlerId;

    public string name = string.Empty;

    public Item CreateCopy()
    {
        return (Item)this.MemberwiseClone();
    }
}
