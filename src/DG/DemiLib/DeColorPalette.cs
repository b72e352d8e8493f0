/*
 * Holds color pairs for a free and a pro skin, grouped into background and content palettes. Each
 * DeSkinColor stores both colors, and converting it to Color picks one by reading
 * GUIUtils.isProSkin at the moment of conversion. A plain Color converts implicitly into a
 * DeSkinColor with both skins equal, which is why the default constructors can assign single
 * colors such as Color.red directly.
 */
using DG.DemiLib.Core;
using System;
using UnityEngine;

namespace DG.DemiLib
{
    /// <summary>
    /// Top-level palette; its constructor fills both groups with their defaults, so a new palette
    /// needs no further setup.
    /// </summary>
    [Serializable]
    public class DeColorPalette
    {
        public DeColorBG bg;
        public DeColorContent content;
        public DeColorPalette()
        {
            bg = new DeColorBG();
            content = new DeColorContent();
        }
    }

    [Serializable]
    public class DeColorBG
    {
        public DeSkinColor critical;
        public DeSkinColor def;
        public DeSkinColor divider;
        public DeSkinColor toggleOff;
        public DeSkinColor toggleOn;
        public DeColorBG()
        {
            critical = Color.red;
            def = Color.white;
            // Divider is the one background entry that differs per skin: mid-gray on free, black
            // on pro.
            divider = new DeSkinColor(new Color(0.5F, 0.5F, 0.5F, 1), Color.black);
            toggleOff = Color.white;
            toggleOn = Color.green;
        }
    }

    [Serializable]
    public class DeColorContent
    {
        public DeSkinColor critical;
        public DeSkinColor def;
        public DeSkinColor toggleOff;
        public DeSkinColor toggleOn;
        public DeColorContent()
        {
            // Content colors mostly differ per skin; def is the exception and uses one gray for
            // both.
            critical = new DeSkinColor(new Color(1, 0.8458418f, 0.4411765f, 1), new Color(1, 0.1691176f, 0.1691176f, 1));
            def = new DeSkinColor(new Color(0.7F, 0.7F, 0.7F, 1));
            toggleOff = new DeSkinColor(new Color(1, 0.9686275f, 0.6980392f, 1), new Color(0.8117647f, 1, 0.5607843f, 1));
            toggleOn = new DeSkinColor(new Color(0.3529412f, 0.3647059f, 0.3647059f, 1), new Color(0.5294118f, 0.5294118f, 0.5294118f, 1));
        }
    }

    [Serializable]
    public struct DeSkinColor
    {
        public Color free;
        public Color pro;
        public DeSkinColor(Color free, Color pro)
        {
            this.free = free;
            this.pro = pro;
        }

        public DeSkinColor(Color color)
        {
            this = new DeSkinColor();
            free = color;
            pro = color;
        }

        public static implicit operator Color(DeSkinColor v)
        {
            // The skin is read on every conversion, so a stored DeSkinColor follows a skin switch
            // without being rebuilt.
            return GUIUtils.isProSkin ? v.pro : v.free;
        }
        public static implicit operator DeSkinColor(Color v)
        {
            return new DeSkinColor(v);
        }

        public override string ToString()
        {
            // Produces the free color, a comma, then the pro color.
            return string.Format("{0},{1}", free, pro);
        }
    }
}
