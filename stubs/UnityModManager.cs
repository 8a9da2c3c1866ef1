// Stand-in for Unity Mod Manager (UnityModManagerNet): only the members that VisualPause and the example call.
using System;

namespace UnityModManagerNet
{
    /// <summary>
    /// Holds one mod's id, folder and toggle hook, and its logger prints each line to the console,
    /// prefixed with the id.
    /// </summary>
    public class UnityModManager
    {
        public class ModInfo
        {
            public string Id;
        }

        public class ModEntry
        {
            public class ModLogger
            {
                readonly string id;
                public ModLogger(string id) => this.id = id;
                public void Log(string str) => Console.WriteLine($"[{id}] {str}");
            }

            public readonly ModInfo Info;
            public readonly string Path;
            public readonly ModLogger Logger;
            public Func<ModEntry, bool, bool> OnToggle;

            public ModEntry(ModInfo info, string path)
            {
                Info = info;
                Path = path;
                Logger = new ModLogger(info.Id);
            }
        }
    }
}
