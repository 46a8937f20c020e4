/*
 * Loads the JSON object in the file, or starts an empty one when there is no file. Callers read
 * string lists and write booleans and string lists by name, and Persist writes the whole object
 * back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Fenreria.Setup
{
    /// <summary>
    /// Named settings kept in a JSON file; written to it by Persist.
    /// </summary>
    public class SettingsHelper
    {
        private readonly string _fileName;
        private readonly JsonObject _settings;

        public SettingsHelper(string fileName)
        {
            _fileName = fileName;
            // A file whose top level is not a JSON object makes the cast throw.
            _settings = File.Exists(fileName) ? (JsonObject)JsonNode.Parse(File.ReadAllText(fileName)) : new JsonObject();
        }

        public List<string> ReadStringList(string name)
        {
            // A missing name, or a value that is not an array, gives an empty list.
            var list = _settings[name] as JsonArray;
            return list == null ? new List<string>() : list.Select(item => (string)item).ToList();
        }

        public void WriteBoolean(string name, bool value)
        {
            _settings[name] = value;
        }

        public void WriteStringList(string name, IEnumerable<string> values)
        {
            _settings[name] = new JsonArray(values.Select(value => (JsonNode)value).ToArray());
        }

        public void Persist()
        {
            // Creates the folder first, because WriteAllText does not.
            Directory.CreateDirectory(Path.GetDirectoryName(_fileName));
            File.WriteAllText(_fileName, _settings.ToJsonString());
        }
    }
}
