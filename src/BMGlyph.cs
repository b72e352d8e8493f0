using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class tracks pretty much everything contained in the original BMFont's .fnt file.
/// </summary>

[System.Serializable]
public class BMGlyph
{
	/// <summary>
	/// Index of this glyph. It's unicode value.
	/// </summary>

	public int index;

	/// <summary>
	/// X offset within the texture.
	/// </summary>

	public int x;

	/// <summary>
	/// Y offset within the texture.
	/// </summary>

	public int y;

	/// <summary>
	/// Width of the glyph in pixels.
	/// </summary>

	public int width;

	/// <summary>
	/// Height of the glyph in pixels.
	/// </summary>

	public int height;

	/// <summary>
	/// Offset at which to draw the glyph on the X axis.
	/// </summary>

	public int offsetX;

	/// <summary>
	/// Offset at which to draw the glyph on the Y axis.
	/// </summary>

	public int offsetY;

	/// <summary>
	/// How much to advance to the next character.
	/// </summary>

	public int advance;

	/// <summary>
	/// Color channel to sample the glyph's alpha from.
	/// 1 = blue, 2 = green, 4 = red, 8 = alpha, 15 = all
	/// </summary>

	public int channel;

	/// <summary>
	/// Kerning information.
	/// </summary>

	public List<int> kerning;

    /// <summary>
    /// Returns the kerning value for the specified character.
    /// </summary>

    public int GetKerning(int previousChar)
	{
		// A previousChar of 0 means no preceding character, so it returns 0 without scanning.
		if (kerning != null && previousChar != 0)
		{
			// The list holds flat pairs: character, amount, character, amount. Its length must
			// stay even or kerning[i + 1] runs past the end.
			for (int i = 0, imax = kerning.Count; i < imax; i += 2)
			{
				if (kerning[i] == previousChar)
					return kerning[i + 1];
			}
		}
		return 0;
	}

	/// <summary>
	/// Sets the kerning value for the specified character.
	/// </summary>

	public void SetKerning (int previousChar, int amount)
	{
		// Created only on first use, so glyphs without kerning keep a null list.
		if (kerning == null) kerning = new List<int>();

		// An existing pair is overwritten, so each character appears at most once.
		for (int i = 0; i < kerning.Count; i += 2)
		{
			if (kerning[i] == previousChar)
			{
				kerning[i + 1] = amount;
				return;
			}
		}

		kerning.Add(previousChar);
		kerning.Add(amount);
	}

	/// <summary>
	/// Trim the glyph by the specified margins.
	/// </summary>

	public void Trim (int xMin, int yMin, int xMax, int yMax)
	{
		// The far edges are taken before x and y move, so the right and bottom trims measure from
		// the original extents.
		int x1 = x + width;
		int y1 = y + height;

		if (x < xMin)
		{
			// Example: x=3, width=10, xMin=5 gives x=5, width=8, offsetX=2. The kept pixels still
			// draw where they were.
			int offset = xMin - x;
			x += offset;
			width -= offset;
			offsetX += offset;
		}

		if (y < yMin)
		{
			int offset = yMin - y;
			y += offset;
			height -= offset;
			offsetY += offset;
		}

		// Continuing the example: x1=13 and xMax=11 gives width 6. Nothing keeps width or height
		// from going to zero or below.
		if (x1 > xMax) width -= x1 - xMax;
		if (y1 > yMax) height -= y1 - yMax;
	}
}
