/*
 * A BepInEx plugin that binds four config entries in Awake and applies every Harmony patch in its
 * own assembly in Start. Unity runs Awake before Start, so the static config entries are bound
 * before the patched game methods can read them. The patches read those entries directly through
 * the static fields.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace FirstPerson
{
    [BepInPlugin(GUID, MODNAME, VERSION)]
    public class Main : BaseUnityPlugin
    {
        /// <summary>
        /// GUID joins the author and mod name with an underscore. It is also the Harmony instance
        /// id.
        /// </summary>
        public const string MODNAME = "FirstPerson", AUTHOR = "CALNELIA", GUID = AUTHOR + "_" + MODNAME, VERSION = "1.0.2";
        internal readonly ManualLogSource log;
        internal readonly Harmony harmony;
        internal readonly Assembly assembly;
        public readonly string modFolder;

		public static ConfigEntry<KeyCode> toggleKey;
		public static ConfigEntry<float> defaultFov;
		public static ConfigEntry<KeyCode> raiseFov;
		public static ConfigEntry<KeyCode> lowerFov;

		public Main()
		{
			log = Logger;
			// The Harmony instance is created here but applies nothing until Start.
			harmony = new Harmony(GUID);
			assembly = Assembly.GetExecutingAssembly();
			// Folder holding the plugin assembly, taken from its load location.
			modFolder = Path.GetDirectoryName(assembly.Location);
		}

		private void Awake()
		{
			// Each Bind returns the stored value if one exists, otherwise the default given here.
			toggleKey = Config.Bind("General", "ToggleKey", KeyCode.F6, "Toggle first person mode.");
			defaultFov = Config.Bind("General", "Default FOV", 90f, "Change default fov of first person mode.");
			raiseFov = Config.Bind("General", "RaiseKey", KeyCode.UpArrow, "Raise first person fov.");
			lowerFov = Config.Bind("General", "LowerKey", KeyCode.DownArrow, "Lower first person fov.");
		}

		public void Start()
        {
            harmony.PatchAll(assembly);
        }
    }
}
