// Stand-in for Unity's UnityEngine.Resources and TextAsset (engine not available here): reads files under Resources next to the program; missing art loads blank.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path) => Load(path, typeof(Object));
		static Object Load(string path, Type type)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file != null && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			return type == typeof(Sprite) ? new Sprite { name = Path.GetFileName(path) } : null;
		}
	}
}
