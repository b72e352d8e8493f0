using System.IO;
using System.Xml.Serialization;

namespace SelbeRix
{
    public static class XmlConfigManager
    {
        /// <summary>
        /// Throws on malformed text; callers that must not fail catch it.
        /// </summary>
        public static T GetXmlByStringText<T>(string text) where T : class
        {
            using (var reader = new StringReader(text))
            {
                return new XmlSerializer(typeof(T)).Deserialize(reader) as T;
            }
        }
    }
}
