using UnityEngine;

public static class DynamicAtlasHelper
{
	/// <summary>
	/// The mean colour of the size x size block of a row-major pixel array whose bottom left is (x, y);
	/// the part of the block outside the image is left out.
	/// </summary>
	public static Color InterpolateSquare(Color[] pixels, int width, int height, int x, int y, int size)
	{
		float r = 0f, g = 0f, b = 0f, a = 0f;
		int count = 0;
		for(int j = y; j < y + size && j < height; j++)
		{
			for(int i = x; i < x + size && i < width; i++)
			{
				Color c = pixels[j * width + i];
				r += c.r;
				g += c.g;
				b += c.b;
				a += c.a;
				count++;
			}
		}
		return new Color(r / count, g / count, b / count, a / count);
	}
}
