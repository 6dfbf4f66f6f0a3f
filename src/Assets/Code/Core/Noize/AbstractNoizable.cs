using System.Collections.Generic;
using UnityEngine;

namespace Core.Noize
{
    // An object that hears a noise made near it (CmdNoize): the enabled ones are kept in the cache.
    public abstract class AbstractNoizable : MonoBehaviour
    {
        public static readonly List<AbstractNoizable> NoizablesCache = new List<AbstractNoizable>();

        protected virtual void OnEnable()
        {
            NoizablesCache.Add(this);
        }

        protected virtual void OnDisable()
        {
            NoizablesCache.Remove(this);
        }

        public abstract void Listen();
    }
}
