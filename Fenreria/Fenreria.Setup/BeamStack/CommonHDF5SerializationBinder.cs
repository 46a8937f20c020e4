using System;
using System.Reflection;

namespace BeamStack.Configuration.HDF5
{
    /// <summary>
    /// Names the type of each value written to an HDF5 file, and resolves the stored names back to
    /// types when the file is read.
    /// </summary>
    public class CommonHDF5SerializationBinder
    {
        public SerializationTypeIdentifier BindToName(Type type)
        {
            return new SerializationTypeIdentifier(type.FullName, type.Assembly.FullName);
        }

        /// <summary>
        /// The type a stored name stands for, after cleaning; null when it cannot be found.
        /// </summary>
        public Type BindToType(SerializationTypeIdentifier serializationTypeIdentifier)
        {
            var cleaned = CleanType(serializationTypeIdentifier);
            return Type.GetType(cleaned.TypeName + ", " + cleaned.AssemblyName, false);
        }

        /// <summary>
        /// Keeps only the simple assembly name, so values written by another version of an
        /// assembly still resolve.
        /// </summary>
        protected virtual SerializationTypeIdentifier CleanType(SerializationTypeIdentifier serializationTypeIdentifier)
        {
            return new SerializationTypeIdentifier(serializationTypeIdentifier.TypeName,
                                                   new AssemblyName(serializationTypeIdentifier.AssemblyName).Name);
        }
    }
}
