/*
 * Loads the boosters configuration once and serves lookups over it. It provides products and items
 * by id, the front product list, item types for a list of products, the add-step product for an
 * index, and sprite icons loaded asynchronously. The first access to Instance builds the singleton
 * and its two id dictionaries, and the other members rely on that having happened. Icon requests
 * return a yield instruction at once, while a coroutine on the UI manager fills it in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelbeRix.Config;
using SelbeRix.Common;

namespace SelbeRix.Match3 {

public class BoostersConfigManager
{
    private SelbeRix.Config.PBBoostersConfig config;

    private List<PBBoostersProduct> fronts;

    private List<PBBoostersProduct> addSteps;

    private static BoostersConfigManager instance;
    /// <summary>
    /// Creates the instance on first access, reads "boosters_config" through GameConfigManager and
    /// indexes products and items by id; Dictionary.Add throws on a duplicate id in either list.
    /// </summary>
    public static BoostersConfigManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BoostersConfigManager();
                instance.config = MonoBehaviourSingleton<GameConfigManager>.instance.GetXmlByName<PBBoostersConfig>("boosters_config");

                for (int i = 0; i < instance.config.products.Count; ++i)
                {
                    instance._products.Add(instance.config.products[i].id, instance.config.products[i]);
                }

                for (int i = 0; i < instance.config.items.Count; i++)
                {
                    PBBoostersItem item = instance.config.items[i];
                    instance._items.Add(item.id, item);
                }
            }
            return instance;
        }
    }

    public int FrontCount
    {
        get { return config.front.Count; }
    }

    public List<PBBoostersProduct> GetProducts()
    {
        return config.products;
    }

    /// <summary>
    /// Returns immediately with keepWaiting true. A coroutine yielding it resumes once the sprite
    /// loads, or straight away with Tex null when the product id is unknown.
    /// </summary>
    public IconRequest GetBoostersIcon(uint productId)
    {
        IconRequest request = new IconRequest();
        request._keepWating = true;
        MonoBehaviourSingleton<UIManager>.instance.StartCoroutine(LoadBoostersIconAsync(request, productId, false));
        return request;
    }

    public IconRequest GetBoostersLockIcon(uint productId)
    {
        IconRequest request = new IconRequest();
        request._keepWating = true;
        MonoBehaviourSingleton<UIManager>.instance.StartCoroutine(LoadBoostersIconAsync(request, productId, true));
        return request;
    }

    /// <summary>
    /// The path is the product's icon or icon_lock name under arts/ui/boosters with a .png
    /// extension; the load callback sets Tex and clears the wait flag whatever code it reports.
    /// </summary>
    private IEnumerator LoadBoostersIconAsync(IconRequest request, uint productId, bool locked)
    {
        PBBoostersProduct product = GetProduct(productId);
        if (product == null)
        {
            request._keepWating = false;
            yield break;
        }

        string spriteName;
        if (locked)
            spriteName = string.Format("arts/ui/boosters/{0}.png", product.icon_lock);
        else
            spriteName = string.Format("arts/ui/boosters/{0}.png", product.icon);
        MonoBehaviourSingleton<ResourceManagerEx>.instance.LoadAsync<Sprite>(spriteName, (Sprite sprite, int code) =>
        {
            request.Tex = sprite;
            request._keepWating = false;
        });
    }

    /// <summary>
    /// Unity polls keepWaiting each frame while a coroutine yields this object, so the coroutine
    /// stays suspended until _keepWating is cleared.
    /// </summary>
    public class IconRequest : CustomYieldInstruction
    {
        public bool _keepWating;
        public override bool keepWaiting
        {
            get { return _keepWating; }
        }
        public Sprite Tex;
    }

    /// <summary>
    /// Dictionary lookup; unknown ids return null.
    /// </summary>
    public PBBoostersProduct GetProduct(uint productId)
    {
        PBBoostersProduct product = null;
        if (_products.TryGetValue(productId, out product))
        {
            return product;
        }
        return null;
    }

    /// <summary>
    /// Built once and cached. An id in config.front with no matching product adds a null entry,
    /// which keeps positions aligned with config.front.
    /// </summary>
    public List<PBBoostersProduct> GetFrontProducts()
    {
        if (fronts == null)
        {
            fronts = new List<PBBoostersProduct>();

            for (int i = 0; i < config.front.Count; i++)
            {
                PBBoostersProduct product = GetProduct(config.front[i]);
                fronts.Add(product);
            }
        }

        return fronts;
    }

    /// <summary>
    /// Flattens the item types of all given products in order; items whose id is missing from
    /// _items are skipped, and duplicates are kept.
    /// </summary>
    public List<EBoostersType> GetFrontTypes(List<PBBoostersProduct> products)
    {
        List<EBoostersType> types = new List<EBoostersType>();
        foreach (PBBoostersProduct product in products)
        {
            for (int j = 0; j < product.items.Count; j++)
            {
                PBBoostersItems item = product.items[j];
                PBBoostersItem value = GetItem(item.item_id);
                if (value != null)
                {
                    types.Add(value.type);
                }
            }
        }

        return types;
    }

    /// <summary>
    /// Same flattening as GetFrontTypes, but returns the item records instead of their types.
    /// </summary>
    public List<PBBoostersItem> GetItems(List<PBBoostersProduct> products)
    {
        List<PBBoostersItem> types = new List<PBBoostersItem>();
        foreach (PBBoostersProduct product in products)
        {
            for (int j = 0; j < product.items.Count; j++)
            {
                PBBoostersItems item = product.items[j];
                PBBoostersItem value = GetItem(item.item_id);
                if (value != null)
                {
                    types.Add(value);
                }
            }
        }

        return types;
    }

    Dictionary<uint, PBBoostersProduct> _products = new Dictionary<uint, PBBoostersProduct>();
    Dictionary<uint, PBBoostersItem> _items = new Dictionary<uint, PBBoostersItem>();
    public PBBoostersItem GetItem(uint id)
    {
        PBBoostersItem item = null;
        if(_items.TryGetValue(id, out item))
        {
            return item;
        }
        return null;
    }

    /// <summary>
    /// An index past the end is clamped to the last add_step entry. The product is then found by a
    /// linear scan of config.products, where the first match wins, or null if none matches. An
    /// empty add_step list makes the index -1, and the access throws.
    /// </summary>
    public PBBoostersProduct GetAddStepsProducts(int idx)
    {
        if (addSteps == null)
        {
            addSteps = new List<PBBoostersProduct>();
        }

        List<uint> ids = config.add_step;
        if (idx >= ids.Count)
            idx = ids.Count - 1;
        uint id = ids[idx];
        foreach(PBBoostersProduct p in config.products)
        {
            if(p.id == id)
            {
                return p;
            }
        }

        return null;
    }
}

}
