// Stand-in for UnityEngine.JsonUtility (Unity engine): Unity's serialization rules handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRules(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        public static T FromJson<T>(string json)
        {
            // Newtonsoft.Json takes any JSON it can read into T, including a top-level array,
            // which Unity's JsonUtility rejects because the JSON must represent an object.
            return JsonConvert.DeserializeObject<T>(json, s_Settings);
        }

        // Unity's rules: fields only (public or [SerializeField]; not static, readonly or [NonSerialized]), base classes' first,
        // of types Unity serializes; an object is made by its parameterless constructor, or without a constructor where it has none
        private class UnityRules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
                {
                    List<MemberInfo> own = new List<MemberInfo>();
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                            && serializable(field.FieldType))
                        {
                            own.Add(field);
                        }
                    }
                    members.InsertRange(0, own);
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                Type type = property.PropertyType;
                if (!type.IsValueType && type != typeof(string))
                {
                    property.ValueProvider = new NullAsDefault(property.ValueProvider, type);
                }
                return property;
            }

            // Unity writes a null array, list or serializable class field as an empty or default one
            private class NullAsDefault : IValueProvider
            {
                private readonly IValueProvider m_Inner;
                private readonly Type m_Type;

                public NullAsDefault(IValueProvider inner, Type type) { m_Inner = inner; m_Type = type; }

                public void SetValue(object target, object value) { m_Inner.SetValue(target, value); }

                public object GetValue(object target)
                {
                    object value = m_Inner.GetValue(target);
                    if (value != null)
                    {
                        return value;
                    }
                    if (m_Type.IsArray)
                    {
                        return Array.CreateInstance(m_Type.GetElementType(), 0);
                    }
                    ConstructorInfo ctor = m_Type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(m_Type);
                }
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType)
                {
                    ConstructorInfo ctor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    contract.DefaultCreator = ctor != null ? () => ctor.Invoke(null) : () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            private static bool serializable(Type type)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                {
                    return true;
                }
                if (type.IsArray)
                {
                    return type.GetArrayRank() == 1 && serializable(type.GetElementType());
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return serializable(type.GetGenericArguments()[0]);
                }
                if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
                {
                    return false; // references to engine objects (instance ids in Unity) are not modelled
                }
                if (type.Namespace == "UnityEngine")
                {
                    return type.IsValueType; // Vector2, Vector3, Color...
                }
                return type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System");
            }
        }
    }
}
