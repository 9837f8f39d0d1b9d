// Stand-in for 2D Toolkit's tk2dFontData: a font asset, compared by reference.
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
}
