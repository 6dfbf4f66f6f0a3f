/*
 * Builds a map from each formattable type to a formatter by scanning this assembly once, when the
 * class is initialized, for concrete, non-generic types in namespaces starting with
 * MessagePack.Formatters that have a parameterless constructor. Each IMessagePackFormatter<T> such
 * a type implements maps T to a new instance. GetFormatter<T> reads a per-T static cache that is
 * filled from that map on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MessagePack.Formatters;

namespace MessagePack.Resolvers
{
    // The game's own formatters (namespaces MessagePack.Formatters.*) first; every other type is
    // written by MessagePack's StandardResolver, which gives the same bytes as the generated code.
    public sealed class GeneratedResolver : IFormatterResolver
    {
        public static readonly IFormatterResolver Instance = new GeneratedResolver();

        private static readonly Dictionary<Type, object> Formatters = FindFormatters();

        private GeneratedResolver()
        {
        }

        public IMessagePackFormatter<T> GetFormatter<T>()
        {
            return FormatterCache<T>.Formatter;
        }

        private static Dictionary<Type, object> FindFormatters()
        {
            Type[] types;
            try
            {
                types = typeof(GeneratedResolver).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // If some types fail to load, the ones that loaded are still scanned, and the null
                // entries marking the failures are dropped.
                types = e.Types.Where(t => t != null).ToArray();
            }

            var formatters = new Dictionary<Type, object>();
            foreach (var type in types)
            {
                if (type.IsAbstract || type.IsGenericTypeDefinition || type.Namespace == null ||
                    !type.Namespace.StartsWith("MessagePack.Formatters", StringComparison.Ordinal) ||
                    type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }

                foreach (var contract in type.GetInterfaces())
                {
                    if (contract.IsGenericType && contract.GetGenericTypeDefinition() == typeof(IMessagePackFormatter<>))
                    {
                        // A type that implements several formatter interfaces gets a separate
                        // instance for each one. If two types serve the same T, the one later in
                        // GetTypes order replaces the earlier.
                        formatters[contract.GetGenericArguments()[0]] = Activator.CreateInstance(type);
                    }
                }
            }

            return formatters;
        }

        private static class FormatterCache<T>
        {
            public static readonly IMessagePackFormatter<T> Formatter;

            /// <summary>
            /// The static constructor runs once per T, so after the first lookup each GetFormatter
            /// call is only a static field read.
            /// </summary>
            static FormatterCache()
            {
                object formatter;
                Formatter = Formatters.TryGetValue(typeof(T), out formatter)
                    ? (IMessagePackFormatter<T>)formatter
                    : StandardResolver.Instance.GetFormatter<T>();
            }
        }
    }
}
