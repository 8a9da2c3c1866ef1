/*
 * Loads the mod's asset bundle from the mod folder. It keeps the bundle and its pause and settings
 * canvas prefabs in static fields for later instantiation.
 */
using UnityEngine;

namespace VisualPause
{
    public static class BundleManager
    {
        public static AssetBundle PauseBundle;
        public static GameObject PauseObject;
        public static GameObject SettingObject;
        public static void Load()
        {
            PauseBundle = AssetBundle.LoadFromFile(System.IO.Path.Combine(Main.ModEntry.Path, "visualpause"));
            PauseObject = PauseBundle.LoadAsset<GameObject>("assets/visualpause/prefabs/pausecanvas.prefab");
            SettingObject = PauseBundle.LoadAsset<GameObject>("assets/visualpause/prefabs/settingcanvas.prefab");
        }
    }
}
