/*
 * Creates and caches one instance per module type. Each instance gets its saved state bytes when
 * the saved table has an entry under the type's ComputeHash key, and a default state otherwise.
 * The constructor creates every listed type at once, logging and skipping any that fail, and Get
 * creates the others on first request. Modules may fetch each other while being created, but a
 * type reached again before its own creation ends throws. GetSaveData writes each created module's
 * current state over a copy of the loaded table.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using SharedLogic.Events;
using SharedLogic.Exceptions;
using SharedLogic.Extensions;

namespace SharedLogic.Core
{
    public class SharedLogicCore
    {
        private readonly Dictionary<Type, IModule> _modules = new Dictionary<Type, IModule>();
        private readonly HashSet<Type> _creating = new HashSet<Type>();
        private readonly ConcurrentDictionary<int, byte[]> _savedStates;

        public SharedLogicCore(ConcurrentDictionary<int, byte[]> savedStates, IEnumerable<Type> moduleTypes)
        {
            // A null table means every module starts from its default state.
            _savedStates = savedStates ?? new ConcurrentDictionary<int, byte[]>();
            EventManager = new EventManager();

            foreach (var moduleType in moduleTypes)
            {
                try
                {
                    GetModule(moduleType);
                }
                catch (Exception e)
                {
                    Debug.LogError($"Module {moduleType} is not created: {e}");
                }
            }
        }

        public IEventManager EventManager { get; private set; }

        public T Get<T>() where T : class
        {
            return (T)GetModule(typeof(T));
        }

        public SaveData GetSaveData()
        {
            // Starting from the loaded table keeps the entries of types that were never created in
            // this run.
            var states = new ConcurrentDictionary<int, byte[]>(_savedStates);
            foreach (var pair in _modules)
            {
                states[pair.Key.ComputeHash()] = pair.Value.GetState();
            }

            return new SaveData { _savedSates = states };
        }

        public static bool IsModuleType(Type type)
        {
            if (type.IsAbstract || type.IsGenericTypeDefinition || !typeof(IModule).IsAssignableFrom(type))
            {
                return false;
            }

            // GetConstructor with a type array finds only public constructors, so a module needs a
            // public one that takes the core.
            return type.GetConstructor(new[] { typeof(SharedLogicCore) }) != null;
        }

        private object GetModule(Type type)
        {
            IModule module;
            if (_modules.TryGetValue(type, out module))
            {
                return module;
            }

            if (!IsModuleType(type))
            {
                throw new ModuleNotFoundException(type);
            }

            if (!_creating.Add(type))
            {
                throw new ModuleCreatIngException($"Module {type} depends on itself while it is created");
            }

            try
            {
                module = (IModule)Activator.CreateInstance(type, this);
                byte[] saved;
                if (_savedStates.TryGetValue(type.ComputeHash(), out saved) && saved != null)
                {
                    module.SetState(saved);
                }
                else
                {
                    module.MakeDefaultState();
                }

                _modules[type] = module;
            }
            finally
            {
                // The type is removed even when creation fails, so a later Get can try it again.
                _creating.Remove(type);
            }

            return module;
        }
    }
}
