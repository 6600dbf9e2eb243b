/*
 * Wraps Unity's PlayerPrefs in static helpers, and every setter calls PlayerPrefs.Save so each
 * change is written to disk at once. Bools are stored as ints. Getters only read, and they return
 * the given default when the key is absent.
 */
using UnityEngine;

namespace ObroVik
{
    public class TTPlayerPrefs {
        public static void SetInt(string name, int value)
        {
            PlayerPrefs.SetInt(name, value);
            PlayerPrefs.Save();
        }

        public static void SetFloat(string name, float value)
        {
            PlayerPrefs.SetFloat(name, value);
            PlayerPrefs.Save();
        }

        public static void SetBool(string name, bool value)
        {
            // Stores true as 1 and false as 0.
            PlayerPrefs.SetInt(name, (value == true ? 1 : 0));
            PlayerPrefs.Save();
        }
        public static void SetString(string name, string value)
        {
            PlayerPrefs.SetString(name, value);
            PlayerPrefs.Save();
        }

        public static int GetInt(string name, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(name, defaultValue);
        }

        public static float GetFloat(string name, float defaultValue = 0)
        {
            return PlayerPrefs.GetFloat(name, defaultValue);
        }

        public static bool GetBool(string name, bool defaultValue = false)
        {
            // The default is encoded the same way before the lookup, and any stored nonzero int
            // reads back as true, so a key written as 5 with SetInt returns true here.
            return (PlayerPrefs.GetInt(name, defaultValue == true ? 1 : 0)==0 ? false : true);
        }

        public static string GetString(string name, string defaultValue = "")
        {
            return PlayerPrefs.GetString(name, defaultValue);
        }

        /// <summary>
        /// Bool-only alias of SetBool, paired with GetValue as an alias of GetBool.
        /// </summary>
        public static void SetValue(string name, bool value)
        {
            SetBool(name, value);
        }

        public static bool GetValue(string name, bool defaultValue)
        {
            return GetBool(name, defaultValue);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        public static void DeleteAll()
        {
            // Removes every stored key, not just the ones written through this class, then saves
            // so the wipe is persisted.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
        
    }
}
