// Stand-in for UnityEngine.Resources: loads what src/Resources holds, as copied beside the game's assembly.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// A path names a file under Resources without its extension, as in Unity; text files load as TextAsset.
	/// </summary>
	public static class Resources
	{
		private static string Folder
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			if(path == "MiraRioRenderPlane")
			{
				return RenderPlane();
			}
			string directory = Path.GetDirectoryName(Path.Combine(Folder, path));
			if(!Directory.Exists(directory))
			{
				return null;
			}
			foreach(string file in Directory.GetFiles(directory, Path.GetFileName(path) + ".*"))
			{
				var asset = new TextAsset();
				asset.name = Path.GetFileNameWithoutExtension(file);
				asset.text = File.ReadAllText(file);
				return asset;
			}
			return null;
		}

		/// <summary>
		/// The blank placeholder of the render plane prefab: a renderer with a material, and a child "Camera" with
		/// a disabled orthographic camera framing the unit plane. Like a prefab asset, it is not in the scene.
		/// </summary>
		private static GameObject RenderPlane()
		{
			var plane = new GameObject("MiraRioRenderPlane");
			plane.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
			Camera camera = new GameObject("Camera").AddComponent<Camera>();
			camera.orthographicSize = 0.5f;
			camera.enabled = false;
			camera.transform.parent = plane.transform;
			camera.transform.localPosition = new Vector3(0f, 0f, -1f);
			GameObject.All.Remove(plane);
			GameObject.All.Remove(camera.gameObject);
			return plane;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}
	}
}
