/*
 * Keeps the current language in one static field and raises OnLanguageChanged with the new value
 * only when the value changes. It starts as English, the enum's first member.
 */
using System;

namespace Game
{
    public enum Language
    {
        English,
        French,
        German
    }

    public static class StringTableManager
    {
        private static Language s_currentLanguage;

        public static event Action<Language> OnLanguageChanged;

        public static Language CurrentLanguage
        {
            get { return s_currentLanguage; }
            set
            {
                if (s_currentLanguage == value) return;
                s_currentLanguage = value;
                if (OnLanguageChanged != null) OnLanguageChanged(value);
            }
        }
    }
}
