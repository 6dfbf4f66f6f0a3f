/*
 * Holds a list of string pairs on a component. Because Unity does not serialize KeyValuePair
 * lists, the pairs are flattened into _keys and _values before serialization and rebuilt
 * afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class IslandObjectsConfig : MonoBehaviour, ISerializationCallbackReceiver
{
    public bool IsRenewable;

    public List<string> _keys = new List<string>();

    public List<string> _values = new List<string>();

    public long TimeToRenew = 100000;

    public List<KeyValuePair<string, string>> Objects = new List<KeyValuePair<string, string>>();
    #region ISerializationCallbackReceiver

    public void OnBeforeSerialize()
    {
        _keys.Clear();
        _values.Clear();

        foreach (var kvp in Objects)
        {
            _keys.Add(kvp.Key);
            _values.Add(kvp.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        Objects = new List<KeyValuePair<string, string>>();

        // Pairs entries up to the shorter list's length, so an unmatched trailing key or value is
        // dropped.
        for (int i = 0; i != System.Math.Min(_keys.Count, _values.Count); i++)
        {
            Objects.Add(new KeyValuePair<string, string>(_keys[i], _values[i]));
        }
    }
    #endregion
}
