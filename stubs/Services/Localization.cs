// Stand-in for I2 Localization's LocalizedString: a term gives its English text from the game's
// terms file (Terms.csv, "Key,English", copied beside the build); an unknown term gives itself.
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
    public struct LocalizedString
    {
        static Dictionary<string, string> terms;
        public string mTerm;

        public static implicit operator LocalizedString(string term) => new LocalizedString { mTerm = term };
        public static implicit operator string(LocalizedString s) => s.ToString();

        public override string ToString()
        {
            if (terms == null) terms = Load(Path.Combine(AppContext.BaseDirectory, "Terms.csv"));
            return mTerm != null && terms.TryGetValue(mTerm, out var text) ? text : mTerm;
        }

        static Dictionary<string, string> Load(string path)
        {
            var result = new Dictionary<string, string>();
            if (!File.Exists(path)) return result;
            string[] lines = File.ReadAllLines(path);
            for (int i = 1; i < lines.Length; i++)
            {
                int comma = lines[i].IndexOf(',');
                if (comma > 0) result[lines[i].Substring(0, comma)] = lines[i].Substring(comma + 1).Trim('"');
            }
            return result;
        }
    }
}
