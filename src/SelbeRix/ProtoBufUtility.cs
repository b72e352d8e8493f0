/*
 * Turns data objects into files or text and back, in three formats. Each public method puts its
 * format's read or write into a lambda and hands it to Load or Save, which hold the one try/catch
 * and the error log for all of them. Save makes the parent directory before writing, so a path
 * into a new folder works.
 */
using System;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Xml.Serialization;

namespace SelbeRix
{
    /// <summary>
    /// Reads and writes the PB data classes as XML, JSON (public fields) or protobuf bytes.
    /// A load that fails for any reason logs it and returns null; a save returns false.
    /// </summary>
    public static class ProtoBufUtility
    {
        /// <summary>
        /// System.Text.Json skips fields by default, so without IncludeFields a class that keeps
        /// its data in public fields saves as an empty object and loads with nothing set.
        /// </summary>
        private static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions { IncludeFields = true };

        public static T LoadPbFromXmlFile<T>(string path) where T : class
        {
            return Load(path, () => XmlConfigManager.GetXmlByStringText<T>(File.ReadAllText(path)));
        }

        public static T LoadPbFromXmlString<T>(string text) where T : class
        {
            // There is no path here, so a failure is logged under the source "xml text".
            return Load("xml text", () => XmlConfigManager.GetXmlByStringText<T>(text));
        }

        public static bool SavePbToXmlFile<T>(T pb, string path) where T : class
        {
            return Save(path, () =>
            {
                // false overwrites any existing file, and the encoding writes no byte order mark
                // before the XML.
                using (var writer = new StreamWriter(path, false, new UTF8Encoding(false)))
                {
                    var ns = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace stops the serializer from
                    // adding its default xsi and xsd declarations to the root element.
                    ns.Add(string.Empty, string.Empty);
                    new XmlSerializer(typeof(T)).Serialize(writer, pb, ns);
                }
            });
        }

        public static T LoadPbFromJsonFile<T>(string path) where T : class
        {
            return Load(path, () => JsonSerializer.Deserialize<T>(File.ReadAllText(path), s_JsonOptions));
        }

        public static bool SavePbToJsonFile<T>(T pb, string path) where T : class
        {
            return Save(path, () => File.WriteAllText(path, JsonSerializer.Serialize(pb, s_JsonOptions)));
        }

        public static T LoadPbFromBinFile<T>(string path) where T : class
        {
            return Load(path, () =>
            {
                using (var fs = File.OpenRead(path))
                {
                    return ProtoBuf.Serializer.Deserialize<T>(fs);
                }
            });
        }

        public static bool SavePbToBinFile<T>(T pb, string path) where T : class
        {
            return Save(path, () =>
            {
                // FileMode.Create truncates an existing file, so a shorter save leaves no old
                // bytes at the end.
                using (var fs = new FileStream(path, FileMode.Create))
                {
                    ProtoBuf.Serializer.Serialize(fs, pb);
                }
            });
        }

        private static T Load<T>(string source, Func<T> read) where T : class
        {
            try
            {
                return read();
            }
            catch (Exception e)
            {
                DebugWrapper.GetInstance().LogError(string.Format("load {0} failed: {1}", source, e.Message));
                return null;
            }
        }

        private static bool Save(string path, Action write)
        {
            try
            {
                // This runs inside the try, so a failure to create the directory is logged and
                // returns false, like a failed write.
                FileUtility.TryCreateParentDirectory(path);
                write();
                return true;
            }
            catch (Exception e)
            {
                DebugWrapper.GetInstance().LogError(string.Format("save {0} failed: {1}", path, e.Message));
                return false;
            }
        }
    }
}
