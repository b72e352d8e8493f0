// Stand-in for UnityEngine.U2D: sprite atlases hand out placeholder sprites by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        internal List<string> names;
        readonly Dictionary<string, Sprite> made = new Dictionary<string, Sprite>();
        /// <summary>
        /// Always false here, while Unity reports true for a variant atlas.
        /// </summary>
        public bool isVariant => false;
        public string tag => name;
        public int spriteCount => names?.Count ?? made.Count;
        public bool CanBindTo(Sprite sprite) => sprite != null && (names == null || names.Contains(sprite.name));
        // Unity names sprites got from an atlas "<name>(Clone)".
        public Sprite GetSprite(string n)
        {
            if (names != null && !names.Contains(n)) return null;
            if (!made.TryGetValue(n, out var s) || !s) { s = Sprite.Placeholder(n + "(Clone)"); made[n] = s; }
            return s;
        }
        public int GetSprites(Sprite[] sprites)
        {
            var all = (names ?? made.Keys.ToList()).Select(GetSprite).ToArray();
            Array.Copy(all, sprites, Math.Min(all.Length, sprites.Length));
            return all.Length;
        }
    }

    public static class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
        public static event Action<SpriteAtlas> atlasRegistered;
        internal static bool Request(string tag, Action<SpriteAtlas> done) { if (atlasRequested == null) return false; atlasRequested(tag, a => { done(a); atlasRegistered?.Invoke(a); }); return true; }
    }
}
