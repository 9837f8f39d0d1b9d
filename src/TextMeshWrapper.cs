using UnityEngine;

/// <summary>
/// One text property over whichever text component the object has, a tk2dTextMesh or a TextMesh.
/// </summary>
public class TextMeshWrapper : MonoBehaviour
{
	public string Text
	{
		get
		{
			tk2dTextMesh tk2d = GetComponent<tk2dTextMesh>();
			if(tk2d != null)
			{
				return tk2d.text;
			}
			TextMesh mesh = GetComponent<TextMesh>();
			return mesh != null ? mesh.text : string.Empty;
		}
		set
		{
			tk2dTextMesh tk2d = GetComponent<tk2dTextMesh>();
			if(tk2d != null)
			{
				tk2d.text = value;
				tk2d.Commit();
				return;
			}
			TextMesh mesh = GetComponent<TextMesh>();
			if(mesh != null)
			{
				mesh.text = value;
			}
		}
	}
}
