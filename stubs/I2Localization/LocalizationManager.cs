// Stand-in for the I2 Localization plug-in's LocalizationManager: the current language and the translation of a
// term, read once from the game's terms file I2Languages.csv next to the assemblies (first line "Key,<language>...",
// then one line per term; quoted fields may hold commas, "" quotes and newlines).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; set; } = "English";

        static List<string> languages;
        static Dictionary<string, List<string>> terms;

        /// <summary>The term's text in CurrentLanguage, else in English; null for an unknown term.</summary>
        public static string GetTranslation(string Term)
        {
            if (terms == null) Load();
            if (Term == null || !terms.TryGetValue(Term, out List<string> row)) return null;
            string text = Cell(row, languages.IndexOf(CurrentLanguage));
            return string.IsNullOrEmpty(text) ? Cell(row, languages.IndexOf("English")) : text;
        }

        static string Cell(List<string> row, int column) => column > 0 && column < row.Count ? row[column] : null;

        static void Load()
        {
            List<List<string>> rows = ParseCsv(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "I2Languages.csv")));
            languages = rows.Count > 0 ? rows[0] : new List<string>();
            terms = new Dictionary<string, List<string>>();
            for (int i = 1; i < rows.Count; i++)
            {
                if (rows[i][0] != "") terms[rows[i][0]] = rows[i];
            }
        }

        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            text = text.Replace("\r", "");
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[i++]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',' || c == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    if (c == '\n')
                    {
                        rows.Add(row);
                        row = new List<string>();
                    }
                }
                else field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
