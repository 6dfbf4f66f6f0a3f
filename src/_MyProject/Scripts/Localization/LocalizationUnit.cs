/*
 * Serializable binding, set in the Unity inspector, of a UI Text to a localization category and
 * key; FullKey joins them with a dot, so category "Menu" and key "Play" give "Menu.Play".
 */
using 
    System;
using 
    UnityEngine;
using 
    UnityEngine.UI;

[Serializable]
public class LocalizationUnit
{
    public const string DOT = ".";
    [SerializeField]
    private Text _text;
    [SerializeField]
    private string _category;
    [SerializeField]
    private string _key;
    [SerializeField]
    private bool _useDefaultFont = true;

    public Text Text
    {
        get
        {
            return _text;
        }
    }

    public string Сategory
    {
        get
        {
            return _category;
        }
    }

    public string Key
    {
        get
        {
            return _key;
        }
    }

    public string FullKey
    {
        get
        {
            return _category + DOT + _key;
        }
    }

    public bool UseDefaultFont
    {
        get
        {
            return _useDefaultFont;
        }
    }   
}
