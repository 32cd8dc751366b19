// Stand-in for the BepInEx mod loader: the plug-in attribute and base class, the log source and a real config file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
	public class BepInPlugin : Attribute
	{
		public readonly string GUID;
		public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; }
	}

	public class BaseUnityPlugin : UnityEngine.MonoBehaviour
	{
		public ManualLogSource Logger { get; } = new ManualLogSource();
		public ConfigFile Config { get; }

		protected BaseUnityPlugin()
		{
			string guid = ((BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin))).GUID;
			Config = new ConfigFile(Path.Combine(AppContext.BaseDirectory, "BepInEx", "config", guid + ".cfg"));
		}
	}
}

namespace BepInEx.Logging
{
	public class ManualLogSource { }
}

namespace BepInEx.Configuration
{
	public class ConfigEntry<T>
	{
		public T Value;
	}

	// [Section] headers and "Key = Value" lines, each with its description as a # comment above.
	public class ConfigFile
	{
		public readonly string ConfigFilePath;
		private readonly Dictionary<string, string> m_written = new Dictionary<string, string>();
		private readonly List<string> m_saved = new List<string>();
		private string m_section;

		public ConfigFile(string path)
		{
			ConfigFilePath = path;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string section = "";
			foreach (string raw in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (line.StartsWith("["))
					section = line.Trim('[', ']');
				else if (eq > 0 && line[0] != '#')
					m_written[section + "." + line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
		}

		// Takes the value a user wrote in the file, or the default when there is none, and saves the file.
		public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
		{
			ConfigEntry<T> entry = new ConfigEntry<T> { Value = defaultValue };
			if (m_written.TryGetValue(section + "." + key, out string text))
				entry.Value = typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), text) : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
			if (section != m_section)
				m_saved.AddRange(new[] { "[" + (m_section = section) + "]", "" });
			m_saved.AddRange(new[] { "# " + description, key + " = " + Convert.ToString(entry.Value, CultureInfo.InvariantCulture), "" });
			File.WriteAllLines(ConfigFilePath, m_saved);
			return entry;
		}
	}
}
