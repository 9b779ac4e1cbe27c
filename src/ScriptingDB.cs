/*
 * Turns one recorded command into a line of PowerShell or VBScript that calls findById on the
 * session, and turns text into a comment line. Value writes each argument as a literal of that
 * language.
 */
using System;
using System.Globalization;

namespace ScriptingDB
{
    /// <summary>
    /// Writes recorded commands and comments as PowerShell, or as VBScript when the file type is VBS.
    /// </summary>
    public static class ScriptWriter
    {
        public static string Command(string fileType, string id, object[] command)
        {
            bool vbs = IsVbs(fileType);
            string line = (vbs ? "session" : "$session") + ".findById(" + Value(vbs, id) + ")." + command[1];
            // command[0] is the kind and command[1] the member; "SP" assigns command[2], and any
            // other kind passes command[2] onward as arguments.
            if ((string)command[0] == "SP")
            {
                return line + " = " + Value(vbs, command[2]);
            }
            string[] values = Array.ConvertAll(command, value => Value(vbs, value));
            string parameters = string.Join(", ", values, 2, values.Length - 2);
            // For ["M", "press"] and id wnd[0], VBScript gives session.findById("wnd[0]").press
            // and PowerShell gives $session.findById('wnd[0]').press().
            return vbs ? (parameters == "" ? line : line + " " + parameters) : line + "(" + parameters + ")";
        }


        public static string Comment(string fileType, string text)
        {
            return (IsVbs(fileType) ? "' " : "# ") + text;
        }


        static bool IsVbs(string fileType)
        {
            return fileType.ToUpper() == "VBS";
        }


        static string Value(bool vbs, object value)
        {
            if (value is bool)
            {
                return (bool)value ? (vbs ? "True" : "$true") : (vbs ? "False" : "$false");
            }
            if (value is string)
            {
                string quote = vbs ? "\"" : "'";
                // Embedded quotes are doubled, so it's becomes 'it''s' in PowerShell.
                return quote + ((string)value).Replace(quote, quote + quote) + quote;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
