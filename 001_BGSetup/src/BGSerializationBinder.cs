/*
 * Ties the HDF5 serializer to a binder whose CleanType just defers to the common base.
 */
using BeamStack.Configuration;
using BeamStack.Configuration.HDF5;
using Fenreria.HDF5Persister;

namespace BG.Setup
{
    public class BGSerializationBinder : CommonHDF5SerializationBinder
    {
        protected override SerializationTypeIdentifier CleanType(SerializationTypeIdentifier serializationTypeIdentifier)
        {
            return base.CleanType(serializationTypeIdentifier);

        }
    }

    public class BGHDF5Serializer : HDF5Serializer
    {
        /// <summary>
        /// Each serializer gets its own new binder.
        /// </summary>
        public BGHDF5Serializer(BeamStack.Diagnostics.IAppLogger logger)
            : base(logger, new BGSerializationBinder())
        {
        }
    }
}
