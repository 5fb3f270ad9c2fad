// Replacement for the Anti-Cheat Toolkit's ObscuredPrefs (not its code): values are kept plainly
// in the engine's PlayerPrefs, which the stand-in holds in memory for the process.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }
    }
}
