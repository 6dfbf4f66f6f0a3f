// Stand-in for the Unity engine: looks through the loaded game assemblies for script types (placeholders, load-time methods).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class TypeScan
    {
        private static readonly Dictionary<string, Type> _behaviourByName = new Dictionary<string, Type>();
        private static int _assemblyCount;

        internal static IEnumerable<Type> GameTypes()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || IsFrameworkAssembly(assembly.GetName().Name))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    if (type != null)
                    {
                        yield return type;
                    }
                }
            }
        }

        private static bool IsFrameworkAssembly(string name)
        {
            return name == null || name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal)
                || name == "mscorlib" || name == "netstandard" || name.StartsWith("xunit", StringComparison.Ordinal)
                || name.StartsWith("Newtonsoft", StringComparison.Ordinal) || name.StartsWith("MessagePack", StringComparison.Ordinal);
        }

        // The MonoBehaviour class of that name (without namespace) in any loaded assembly, or null.
        internal static Type FindBehaviour(string name)
        {
            lock (_behaviourByName)
            {
                int assemblyCount = AppDomain.CurrentDomain.GetAssemblies().Length;
                if (assemblyCount != _assemblyCount)
                {
                    _behaviourByName.Clear();
                    _assemblyCount = assemblyCount;
                }
                if (_behaviourByName.TryGetValue(name, out Type cached))
                {
                    return cached;
                }
                Type found = null;
                foreach (Type type in GameTypes())
                {
                    if (type.Name == name && typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
                    {
                        found = type;
                        break;
                    }
                }
                _behaviourByName[name] = found;
                return found;
            }
        }
    }
}
