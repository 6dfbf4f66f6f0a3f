/*
 * Extension methods over IAspectable. They let callers use AspectID enum names as keys, read a
 * stored value as a list, and resolve a stored sprite name to a Sprite. Sprites come from
 * Resources "Textures/Shop" and are cached in a static list, loaded on first lookup and again
 * whenever that list is empty.
 */
using Core.Items;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using System.Collections.Generic;

public static class AspectExtensions
{
    private static List<Sprite> _sprites;
    private static int _spriteCount;

    private static Sprite[] _spritesCache;


    public static T GetAspect<T>(this GALMEZA.IAspectable obj, Core.Items.AspectID id)
    {
        // The key is the enum member's name as produced by ToString.
        return obj.GetAspect<T>(id.ToString());
    }

    public static void GetAspect<T>(this GALMEZA.IAspectable obj, Core.Items.AspectID id, out ICollection<T> result)
    {
        GetAspect(obj, id.ToString(), out result);
    }

    /// <summary>
    /// A raw value without a comma is read as one element converted to T. One with a comma is
    /// parsed as a JSON array, e.g. "[1,2]" gives [1, 2]. An empty or missing value leaves an empty
    /// list.
    /// </summary>
    public static void GetAspect<T>(this GALMEZA.IAspectable obj, string id, out ICollection<T> result)
    {
        result = new List<T>();
        // Reading as string goes through Convert.ChangeType, so non-string values are examined in
        // their string form.
        string raw = obj.GetAspect<string>(id);
        if (!string.IsNullOrEmpty(raw))
        {
            if (!raw.Contains(","))
            {
                if (obj.ContainsAspect(id))
                {
                    result.Add(obj.GetAspect<T>(id));
                }
            }
            else
            {
                // Replaces the empty list created above with the deserialized one.
                result = JsonConvert.DeserializeObject<List<T>>(raw);
            }
        }
    }

    public static void GetAspect<T>(this GALMEZA.IAspectable obj, string id, out List<T> result)
    {
        result = new List<T>();
        string raw = obj.GetAspect<string>(id);
        if (!string.IsNullOrEmpty(raw))
        {
            if (!raw.Contains(","))
            {
                result.Add(obj.GetAspect<T>(id));
            }
            else
            {
                result = JsonConvert.DeserializeObject<List<T>>(raw);
            }
        }
    }

    public static void SetAspect(this GALMEZA.IAspectable obj, Core.Items.AspectID id, object value)
    {
        obj.SetAspect(id.ToString(), value);
    }

    public static void GetAspect(this GALMEZA.IAspectable obj, AspectID id, out Sprite result)
    {
        obj.GetAspect(id.ToString(), out result);
    }

    public static void GetAspect(this GALMEZA.IAspectable obj, string id, out Sprite result)
    {
        string spriteName = obj.GetAspect<string>(id);
        // The cache is filled on the first lookup and refilled whenever it is empty.
        if (_sprites.IsNullOrEmpty())
        {
            CacheSprites();
        }
        // Matching ignores case and compares against the sprite name after RemoveBracketsInText.
        // No match gives null.
        result = _sprites.Find(s => GALMEZA.Utils.RemoveBracketsInText(s.name).Equals(spriteName, System.StringComparison.InvariantCultureIgnoreCase));
    }

    private static void CacheSprites()
    {
        Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/Shop");
        if (sprites != null)
        {
            // If LoadAll returns null, the previous cache value is kept.
            _sprites = new List<Sprite>(sprites);
        }
    }
}
