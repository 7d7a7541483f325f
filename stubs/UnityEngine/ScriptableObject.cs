// Stand-in of the Unity engine (not the engine): ScriptableObject and ISerializationCallbackReceiver.
using System;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>A data asset: made by CreateInstance, or by Resources/AssetBundle from a JSON file (SerializedJson).</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        internal static ScriptableObject CreateInstance(Type type)
        {
            var obj = (ScriptableObject)Activator.CreateInstance(type, true);
            obj.name = string.Empty;
            return obj;
        }
    }
}
