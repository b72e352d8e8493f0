/*
 * Loads config assets from Resources on first request and caches them in two maps: whole tables by
 * name, and sheets by record type indexed by each record's id as a string. Load picks folder and
 * decoder from loaderType at call time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SelbeRix.Common;
using UnityEngine;

namespace SelbeRix
{
    /// <summary>
    /// Config tables from Resources: "xml/<name>" as XML, or "dat/<name>" as protobuf bytes.
    /// A sheet is the table named after its record type, a list of records keyed by their `id`.
    /// Everything read is kept, so a second request costs nothing.
    /// </summary>
    public class GameConfigManager : MonoBehaviourSingleton<GameConfigManager>
    {
        public EGameConfigLoaderType loaderType = EGameConfigLoaderType.FromXml;

        /// <summary>
        /// Keyed by name alone, so asking for the same name as a different T returns the cached
        /// object cast with as, which is null when it is not a T.
        /// </summary>
        private Dictionary<string, object> _tables = new Dictionary<string, object>();
        private Dictionary<Type, IDictionary> _sheets = new Dictionary<Type, IDictionary>();

        public T GetXmlByName<T>(string name) where T : class
        {
            object table;
            if (!_tables.TryGetValue(name, out table))
            {
                table = Load<T>(name);
                // A failed load is not cached, so each later call tries again and logs again.
                if (table != null)
                {
                    _tables[name] = table;
                }
            }
            return table as T;
        }

        public T GetISheetById<T>(int id) where T : class
        {
            return GetSheet<T>()[id.ToString()] as T;
        }

        public T GetSSheetById<T>(string id) where T : class
        {
            // Hashtable throws on a null key, so a null id returns null first; a missing id gives
            // null from the indexer.
            return id == null ? null : GetSheet<T>()[id] as T;
        }

        private IDictionary GetSheet<T>() where T : class
        {
            IDictionary sheet;
            if (!_sheets.TryGetValue(typeof(T), out sheet))
            {
                sheet = new Hashtable();
                var idField = typeof(T).GetField("id");
                List<T> rows = Load<List<T>>(typeof(T).Name);
                if (rows != null)
                {
                    foreach (T row in rows)
                    {
                        // Keys are the id's string form, so an int id 7 and the string "7" meet; a
                        // later row with the same id replaces the earlier one.
                        sheet[Convert.ToString(idField.GetValue(row))] = row;
                    }
                }
                // Cached even when empty, so a missing sheet is logged once and then always
                // answers null.
                _sheets[typeof(T)] = sheet;
            }
            return sheet;
        }

        private T Load<T>(string name) where T : class
        {
            bool fromDat = loaderType == EGameConfigLoaderType.FromDat;
            TextAsset asset = Resources.Load<TextAsset>((fromDat ? "dat/" : "xml/") + name);
            if (asset == null)
            {
                DebugWrapper.GetInstance().LogError("config not found: " + name);
                return null;
            }
            if (fromDat)
            {
                using (var ms = new MemoryStream(asset.bytes))
                {
                    return ProtoBuf.Serializer.Deserialize<T>(ms);
                }
            }
            return XmlConfigManager.GetXmlByStringText<T>(asset.text);
        }
    }
}
