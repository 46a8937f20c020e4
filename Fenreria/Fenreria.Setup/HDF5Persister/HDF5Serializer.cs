using System.ComponentModel;
using BeamStack.Configuration;
using BeamStack.Configuration.HDF5;
using BeamStack.Diagnostics;
using PureHDF;

namespace Fenreria.HDF5Persister
{
    /// <summary>
    /// Writes and reads settings as an HDF5 file: each setting is a dataset under the root group,
    /// holding its value as invariant text, with the attributes Type and Assembly naming its type
    /// as the binder gives it.
    /// </summary>
    public class HDF5Serializer
    {
        private const string TypeAttribute = "Type";
        private const string AssemblyAttribute = "Assembly";

        private readonly IAppLogger _logger;
        private readonly CommonHDF5SerializationBinder _binder;

        public HDF5Serializer(IAppLogger logger, CommonHDF5SerializationBinder binder)
        {
            _logger = logger;
            _binder = binder;
        }

        public void Serialize(string fileName, IPersistentStateDictionary settings)
        {
            var file = new H5File();
            foreach (var setting in settings)
            {
                var type = setting.Value.GetType();
                var identifier = _binder.BindToName(type);
                file[setting.Key] = new H5Dataset(TypeDescriptor.GetConverter(type).ConvertToInvariantString(setting.Value))
                {
                    Attributes = new()
                    {
                        [TypeAttribute] = identifier.TypeName,
                        [AssemblyAttribute] = identifier.AssemblyName
                    }
                };
            }
            file.Write(fileName);
        }

        /// <summary>
        /// Adds the settings of the file to the dictionary; nothing is added when the file cannot be
        /// read. A setting whose type does not resolve is logged and left out.
        /// </summary>
        public void Deserialize(string fileName, PersistentStateDictionary settings)
        {
            var read = new PersistentStateDictionary();
            using (var file = H5File.OpenRead(fileName))
            {
                foreach (var child in file.Children())
                {
                    var dataset = (IH5Dataset)child;
                    var type = _binder.BindToType(new SerializationTypeIdentifier(dataset.Attribute(TypeAttribute).Read<string>(),
                                                                                  dataset.Attribute(AssemblyAttribute).Read<string>()));
                    if (type == null)
                    {
                        _logger?.Log("Setting " + child.Name + " of " + fileName + " has an unknown type and is skipped");
                        continue;
                    }
                    read[child.Name] = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(dataset.Read<string>());
                }
            }
            foreach (var setting in read)
            {
                settings[setting.Key] = setting.Value;
            }
        }
    }
}
