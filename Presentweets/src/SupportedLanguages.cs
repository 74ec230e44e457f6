/*
 * Keeps a fixed list of interface languages, built once in the static constructor. Each language
 * pairs a display name from Resources with a culture code. Display names are read when the type is
 * first used, so they follow the resource culture in effect at that moment.
 */
using System;
using System.Collections.Generic;

namespace Presentweets
{
    public class SupportedLanguages
    {
        private static IList<Language> supportedLanguagesList;

        public static IList<Language> SupportedLanguagesList
        {
            get { return SupportedLanguages.supportedLanguagesList; }
            private set { SupportedLanguages.supportedLanguagesList = value; }
        }

        static SupportedLanguages()
        {
            SupportedLanguages.SupportedLanguagesList = new List<Language>();
            SupportedLanguages.SupportedLanguagesList.Add(new Language(Properties.Resources.ENGLISH, "en"));
            SupportedLanguages.SupportedLanguagesList.Add(new Language(Properties.Resources.SPANISH, "es"));
        }

        /// <summary>
        /// Compares culture codes with ordinal, case-sensitive string equality: "es" returns true,
        /// while "ES" and "es-ES" return false.
        /// </summary>
        public static bool IsSupportedLanguage(string culture)
        {
            foreach (Language language in SupportedLanguages.SupportedLanguagesList)
            {
                if (language.CultureName.Equals(culture))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Language
    {
        private string fullName;
        private string cultureName;

        public string FullName
        {
            get { return this.fullName; }
            set { this.fullName = value; }
        }

        public string CultureName
        {
            get { return this.cultureName; }
            set { this.cultureName = value; }
        }

        public Language(string fullName, string cultureName)
        {
            this.FullName = fullName;
            this.CultureName = cultureName;
        }

        /// <summary>
        /// List controls bound to these objects show FullName through this override.
        /// </summary>
        public override string ToString()
        {
            return this.FullName;
        }
    }
}
