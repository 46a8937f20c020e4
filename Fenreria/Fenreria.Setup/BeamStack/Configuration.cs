using System.Collections.Generic;

namespace BeamStack.Configuration
{
    /// <summary>
    /// Settings by name, as read from or written to a setup file.
    /// </summary>
    public interface IPersistentStateDictionary : IEnumerable<KeyValuePair<string, object>>
    {
        object this[string key] { get; set; }

        bool ContainsKey(string key);

        /// <summary>
        /// The value under the key, when there is one and it is a T.
        /// </summary>
        bool TryGetValue<T>(string key, out T value);
    }

    public class PersistentStateDictionary : Dictionary<string, object>, IPersistentStateDictionary
    {
        public bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            if (base.TryGetValue(key, out stored) && stored is T)
            {
                value = (T)stored;
                return true;
            }
            value = default(T);
            return false;
        }
    }

    /// <summary>
    /// The outcome of reading a setup file.
    /// </summary>
    public enum PersisterStatus
    {
        Success,
        FileNotFound,
        ReadError
    }

    /// <summary>
    /// A type as stored in a file: its full name and the name of its assembly.
    /// </summary>
    public class SerializationTypeIdentifier
    {
        public SerializationTypeIdentifier(string typeName, string assemblyName)
        {
            TypeName = typeName;
            AssemblyName = assemblyName;
        }

        public string TypeName { get; private set; }

        public string AssemblyName { get; private set; }
    }
}
