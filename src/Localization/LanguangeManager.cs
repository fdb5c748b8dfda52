using System;
using System.Collections.Generic;
using Data;
using UnityEngine;
using UnityEngine.Events;

namespace Localization
{
    [Serializable]
    public class Languange
    {
        public string languange;
        public Sprite languangeIcon;
        public Font font;
    }

    /// <summary>
    /// Holds the active language and its translations, read from Resources/Languanges/<name>,
    /// one "key=value" a line.
    /// </summary>
    public class LanguangeManager : MonoBehaviour
    {
        public static LanguangeManager instance;
        public static Languange ActiveLanguange;

        [SerializeField] private Languange[] languanges;
        [SerializeField] private UnityEvent languangeUpdated = new UnityEvent();

        private static Dictionary<string, string> translations = new Dictionary<string, string>();
        private int activeIndex;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // Starts in the saved language, else the first one.
            SetLanguange(Mathf.Max(0, Array.FindIndex(languanges, l => l.languange == GameData.currentLanguange)));
        }

        public void ToggleLanguange()
        {
            SetLanguange((activeIndex + 1) % languanges.Length);
        }

        private void SetLanguange(int index)
        {
            activeIndex = index;
            ActiveLanguange = languanges[index];
            translations.Clear();
            string[] lines = Resources.Load<TextAsset>("Languanges/" + ActiveLanguange.languange).text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                int split = lines[i].IndexOf('=');
                if (split > 0)
                {
                    translations[lines[i].Substring(0, split)] = lines[i].Substring(split + 1).TrimEnd('\r');
                }
            }
            languangeUpdated.Invoke();
        }

        public static string getTranslation(string key)
        {
            string value;
            return translations.TryGetValue(key, out value) ? value : key;
        }

        public static Font currentFont()
        {
            return ActiveLanguange.font;
        }
    }
}
