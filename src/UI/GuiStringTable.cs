using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Game.UI
{
    /// <summary>
    /// The interface's strings by id, read on first use from the string table file beside the
    /// program.
    /// </summary>
    public static class GuiStringTable
    {
        private static Dictionary<int, string> s_strings;

        public static string GetText(int id)
        {
            if (s_strings == null)
            {
                s_strings = JsonConvert.DeserializeObject<Dictionary<int, string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StringTables", "Gui.json")));
            }
            return s_strings[id];
        }

        public static string Format(int id, params object[] args)
        {
            return string.Format(GetText(id), args);
        }

        public static string FormatMoneyColored(int amount)
        {
            return "<color=#FFD700>" + amount + " cp</color>";
        }
    }
}
