using System.Collections.Generic;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix
{
    /// <summary>
    /// UI strings by key, from the "language" table (a PBLocalisedLanguage). A key with no
    /// entry shows as the key itself.
    /// </summary>
    public class LocalizationAssistant : MonoBehaviourSingleton<LocalizationAssistant>
    {
        private Dictionary<string, string> _strings;

        public string GetStrById(string id)
        {
            if (_strings == null)
            {
                _strings = new Dictionary<string, string>();
                PBLocalisedLanguage language = MonoBehaviourSingleton<GameConfigManager>.instance.GetXmlByName<PBLocalisedLanguage>("language");
                if (language != null)
                {
                    foreach (PBLanguageContent content in language.lanCon)
                    {
                        _strings[content.lan_id] = content.content;
                    }
                }
            }
            string str;
            return id != null && _strings.TryGetValue(id, out str) ? str : id;
        }
    }
}
