// Stand-in for UnityEngine.Shader: a placeholder shader of any name the code asks for.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// The same placeholder each time for a name.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if(!shaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				shaders[name] = s;
			}
			return s;
		}
	}
}
