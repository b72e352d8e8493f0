/*
 * Maps a Unity type to a short name suffix. Matching is exact, so subclasses such as Texture2D,
 * and unlisted types, get an empty string. The suffixes are public static fields and can be
 * reassigned.
 */
using System;
using UnityEngine;

namespace SelbeRix
{
    public class AssetNamePostfix
    {
        public static string Material = "_m";
        public static string Tex = "_t";
        public static string Prefab = "_p";
        public static string Mesh = "_f";
        public static string Animation = "_a";
        public static string Sprite = "_s";

        public static string Get(Type type)
        {
            if (type == typeof(UnityEngine.Material))
                return Material;

            if (type == typeof(Texture))
                return Tex;

            if (type == typeof(GameObject))
                return Prefab;

            if (type == typeof(UnityEngine.Mesh))
                return Mesh;

            if (type == typeof(UnityEngine.Animation))
                return Animation;

            if (type == typeof(UnityEngine.Sprite))
                return Sprite;

            return string.Empty;
        }
    }
}
