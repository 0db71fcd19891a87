/*
 * Exposes localization terms as static string properties, grouped into nested classes by term
 * category. Each property builds no key itself: it hands a fixed "Category/name" literal to
 * LocalizationManager.GetTranslation and returns the result. Every read calls GetTranslation
 * again, so text read after a language change comes back in the new language. The class holds no
 * state and needs no setup of its own; it only relies on LocalizationManager being usable when a
 * property is read.
 */
namespace I2.Loc
{
    /// <summary>The game's texts, one property per term, read in the current language.</summary>
    public static class ScriptLocalization
    {
        /// <summary>
        /// Story terms. Each property name equals the part of its key after "Story/", so e7s1 reads
        /// "Story/e7s1". The list skips numbers, for example e10s1, e10s8 and e22s2, so only the
        /// names listed here can be read through this class.
        /// </summary>
        public static class Story
        {
            /// <summary>
            /// Each key is a string literal kept in step with its property name by hand. Renaming a
            /// property leaves its key unchanged. A changed key is not checked at compile time and
            /// must match a term name in the localization data, or the mismatch shows only at run
            /// time.
            /// </summary>
            public static string e6s10 { get { return LocalizationManager.GetTranslation("Story/e6s10"); } }
            public static string e6s11 { get { return LocalizationManager.GetTranslation("Story/e6s11"); } }
            public static string e6s12 { get { return LocalizationManager.GetTranslation("Story/e6s12"); } }
            public static string e6s13 { get { return LocalizationManager.GetTranslation("Story/e6s13"); } }
            public static string e6s14 { get { return LocalizationManager.GetTranslation("Story/e6s14"); } }
            public static string e6s15 { get { return LocalizationManager.GetTranslation("Story/e6s15"); } }
            public static string e7s1 { get { return LocalizationManager.GetTranslation("Story/e7s1"); } }
            public static string e7s2 { get { return LocalizationManager.GetTranslation("Story/e7s2"); } }
            public static string e7s3 { get { return LocalizationManager.GetTranslation("Story/e7s3"); } }
            public static string e7s4 { get { return LocalizationManager.GetTranslation("Story/e7s4"); } }
            public static string e7s5 { get { return LocalizationManager.GetTranslation("Story/e7s5"); } }
            public static string e7s6 { get { return LocalizationManager.GetTranslation("Story/e7s6"); } }
            public static string e8s1 { get { return LocalizationManager.GetTranslation("Story/e8s1"); } }
            public static string e8s2 { get { return LocalizationManager.GetTranslation("Story/e8s2"); } }
            public static string e8s3 { get { return LocalizationManager.GetTranslation("Story/e8s3"); } }
            public static string e8s4 { get { return LocalizationManager.GetTranslation("Story/e8s4"); } }
            public static string e10s2 { get { return LocalizationManager.GetTranslation("Story/e10s2"); } }
            public static string e10s3 { get { return LocalizationManager.GetTranslation("Story/e10s3"); } }
            public static string e10s4 { get { return LocalizationManager.GetTranslation("Story/e10s4"); } }
            public static string e10s5 { get { return LocalizationManager.GetTranslation("Story/e10s5"); } }
            public static string e10s6 { get { return LocalizationManager.GetTranslation("Story/e10s6"); } }
            public static string e10s7 { get { return LocalizationManager.GetTranslation("Story/e10s7"); } }
            public static string e10s9 { get { return LocalizationManager.GetTranslation("Story/e10s9"); } }
            public static string e10s10 { get { return LocalizationManager.GetTranslation("Story/e10s10"); } }
            public static string e10s11 { get { return LocalizationManager.GetTranslation("Story/e10s11"); } }
            public static string e10s12 { get { return LocalizationManager.GetTranslation("Story/e10s12"); } }
            public static string e10s13 { get { return LocalizationManager.GetTranslation("Story/e10s13"); } }
            public static string e10s14 { get { return LocalizationManager.GetTranslation("Story/e10s14"); } }
            public static string e10s15 { get { return LocalizationManager.GetTranslation("Story/e10s15"); } }
            public static string e11s1 { get { return LocalizationManager.GetTranslation("Story/e11s1"); } }
            public static string e11s2 { get { return LocalizationManager.GetTranslation("Story/e11s2"); } }
            public static string e11s3 { get { return LocalizationManager.GetTranslation("Story/e11s3"); } }
            public static string e22s1 { get { return LocalizationManager.GetTranslation("Story/e22s1"); } }
            public static string e22s3 { get { return LocalizationManager.GetTranslation("Story/e22s3"); } }
            public static string e22s4 { get { return LocalizationManager.GetTranslation("Story/e22s4"); } }
            public static string e23s1 { get { return LocalizationManager.GetTranslation("Story/e23s1"); } }
            public static string e23s2 { get { return LocalizationManager.GetTranslation("Story/e23s2"); } }
            public static string e23s3 { get { return LocalizationManager.GetTranslation("Story/e23s3"); } }
            public static string e23s4 { get { return LocalizationManager.GetTranslation("Story/e23s4"); } }
            public static string e23s8 { get { return LocalizationManager.GetTranslation("Story/e23s8"); } }
            public static string e23s9 { get { return LocalizationManager.GetTranslation("Story/e23s9"); } }
            public static string e23s10 { get { return LocalizationManager.GetTranslation("Story/e23s10"); } }
            public static string e23s11 { get { return LocalizationManager.GetTranslation("Story/e23s11"); } }
            public static string e23s12 { get { return LocalizationManager.GetTranslation("Story/e23s12"); } }
            public static string e23s13 { get { return LocalizationManager.GetTranslation("Story/e23s13"); } }
            public static string e23s14 { get { return LocalizationManager.GetTranslation("Story/e23s14"); } }
            public static string e23s15 { get { return LocalizationManager.GetTranslation("Story/e23s15"); } }
            public static string e23s16 { get { return LocalizationManager.GetTranslation("Story/e23s16"); } }
            public static string e23s17 { get { return LocalizationManager.GetTranslation("Story/e23s17"); } }
            public static string e23s18 { get { return LocalizationManager.GetTranslation("Story/e23s18"); } }
        }

        /// <summary>
        /// The class name is the lower-case category, so its one term is read as "ui/anonymous".
        /// </summary>
        public static class ui
        {
            public static string anonymous { get { return LocalizationManager.GetTranslation("ui/anonymous"); } }
        }

        /// <summary>
        /// Terms under the "mobile/" category. The e22 names are split: e22s2 and e22s5 are read
        /// from here, while e22s1, e22s3 and e22s4 come from Story.
        /// </summary>
        public static class mobile
        {
            public static string e22s2 { get { return LocalizationManager.GetTranslation("mobile/e22s2"); } }
            public static string e22s5 { get { return LocalizationManager.GetTranslation("mobile/e22s5"); } }
        }

        /// <summary>
        /// The class name carries the underscore exactly as the "mobile_tutorial/" category does,
        /// and jumpAcross is its only term.
        /// </summary>
        public static class mobile_tutorial
        {
            public static string jumpAcross { get { return LocalizationManager.GetTranslation("mobile_tutorial/jumpAcross"); } }
        }

        /// <summary>
        /// Every property name here copies its term name character for character, so each key's
        /// last part must keep that exact spelling. Editing one without the other makes the code
        /// and the localization data disagree.
        /// </summary>
        public static class ui_tutorial
        {
            /// <summary>
            /// Reads "ui_tutorial/breakAmmor", the property name prefixed by the category.
            /// </summary>
            public static string breakAmmor { get { return LocalizationManager.GetTranslation("ui_tutorial/breakAmmor"); } }
            public static string moreComboMoreAttack { get { return LocalizationManager.GetTranslation("ui_tutorial/moreComboMoreAttack"); } }
            public static string moreCrytalMoreAttack { get { return LocalizationManager.GetTranslation("ui_tutorial/moreCrytalMoreAttack"); } }
        }
    }
}
