/*
 * Remembers a file name given through Set, reads that file into a settings dictionary through the
 * serializer, and turns the outcome into a PersisterStatus.
 */
using System;
using System.IO;
using BeamStack.Configuration;

namespace Fenreria.HDF5Persister
{
    /// <summary>
    /// Reads the setup file that was last set, through an HDF5 serializer.
    /// </summary>
    public class HDF5SetupPersister
    {
        private readonly HDF5Serializer _serializer;
        /// <summary>
        /// Until Set is called the name is empty, so File.Exists is false and ReadSetup reports
        /// FileNotFound.
        /// </summary>
        private string _fileName = string.Empty;

        public HDF5SetupPersister(HDF5Serializer serializer)
        {
            _serializer = serializer;
        }

        public void Set(string fileName)
        {
            _fileName = fileName;
        }

        public PersisterStatus ReadSetup(PersistentStateDictionary settings)
        {
            if (!File.Exists(_fileName))
                return PersisterStatus.FileNotFound;
            // Any exception from the read becomes ReadError rather than reaching the caller.
            try
            {
                _serializer.Deserialize(_fileName, settings);
                return PersisterStatus.Success;
            }
            catch (Exception)
            {
                return PersisterStatus.ReadError;
            }
        }
    }
}
