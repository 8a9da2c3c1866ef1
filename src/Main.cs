/*
 * Hooks the mod into the mod loader. Setup stores the entry and loads a companion assembly, the
 * asset bundle and the strings, and each toggle applies or removes the Harmony patches.
 */
using HarmonyLib;
using System.Reflection;
using UnityEngine;
using UnityModManagerNet;

namespace VisualPause
{
	public static class Main
	{
		public static UnityModManager.ModEntry.ModLogger Logger;
		public static Harmony harmony;
		public static UnityModManager.ModEntry ModEntry;
		public static bool IsEnabled;
		public static void Setup(UnityModManager.ModEntry modEntry)
		{
			Logger = modEntry.Logger;
			modEntry.OnToggle = OnToggle;
			ModEntry = modEntry;
			Assembly.LoadFrom(System.IO.Path.Combine(modEntry.Path, "UnityVisualPause.dll"));
            BundleManager.Load();
            VisualString.Init();
        }

        private static bool OnToggle(UnityModManager.ModEntry modEntry, bool value)
		{
			IsEnabled = value;
			if (value)
			{
				harmony = new Harmony(modEntry.Info.Id);
				// Patches every HarmonyPatch class in this assembly; disabling later unpatches by
				// the same mod ID.
				harmony.PatchAll(Assembly.GetExecutingAssembly());
			}
			else
			{
				harmony.UnpatchAll(modEntry.Info.Id);
			}
			return true;
		}
    }
}
