// Stand-in for the Unity engine: the contract JsonUtility follows (public fields and [SerializeField] private
// fields of [Serializable] types; no properties; objects made without running a constructor when none is parameterless).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal sealed class UnityContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            foreach (FieldInfo field in SerializedFields.Of(objectType, false))
            {
                // Fields that hold UnityEngine.Object references are left out entirely, whereas
                // Unity's JsonUtility writes such a reference as its instance ID.
                if (!typeof(Object).IsAssignableFrom(field.FieldType))
                {
                    members.Add(field);
                }
            }
            if (objectType.IsValueType && objectType.Assembly == typeof(Object).Assembly)
            {
                foreach (FieldInfo field in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    members.Add(field);
                }
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.PropertyName = member.Name;
            property.Ignored = false;
            property.Readable = true;
            property.Writable = true;
            property.NullValueHandling = NullValueHandling.Include;
            property.DefaultValueHandling = DefaultValueHandling.Include;
            if (property.PropertyType == typeof(string))
            {
                property.Converter = new UnityStringConverter();
            }
            return property;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            contract.MemberSerialization = MemberSerialization.Fields;
            if (!objectType.IsValueType && !objectType.IsAbstract && !objectType.IsInterface)
            {
                ConstructorInfo constructor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                contract.DefaultCreator = constructor != null
                    ? () => constructor.Invoke(null)
                    : () => RuntimeHelpers.GetUninitializedObject(objectType);
                contract.DefaultCreatorNonPublic = false;
            }
            contract.OverrideCreator = null;
            contract.CreatorParameters.Clear();
            return contract;
        }
    }
}
