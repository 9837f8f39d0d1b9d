/*
 * Tile flip and rotation flags occupying single bits 24, 25 and 26, which can be combined.
 */
using System;

[System.Flags]
public enum tk2dTileFlags
{
	None = 0,
    FlipX = 65536 * 256,
    FlipY = 65536 * 512,
    Rot90 = 65536 * 1024,
}
