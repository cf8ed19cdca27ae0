/*
 * Loads the parameter file named by the first argument, if it exists, into a RootPfs that has a
 * DischargePfs registered on it. Each later Name=Value argument is then set on that tool through
 * reflection. The program prints the tool's own settings, the editor class names and the
 * validation result, and saves back to the first argument. The tool is created before Open because
 * Open reads only into tools the root already holds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using LANNOLOR.Discharge.Data;
using LANNOLOR.FloodWorkbenchEditor.Data;

namespace LANNOLOR.Discharge.Example
{
    /// <summary>
    /// The start, doing the editor's part: opens the parameter file, sets each Name=Value on the
    /// Discharge tool as its dialog would, prints and validates the settings, and saves the file.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            RootPfs root = new RootPfs();
            DischargePfs discharge = new DischargePfs(root);
            // The first argument is required; when its file is missing the defaults stay, and Save
            // creates the file.
            if (File.Exists(args[0]))
            {
                root.Open(args[0]);
            }
            for (int i = 1; i < args.Length; i++)
            {
                // A limit of 2 keeps later '=' signs in the value, so "AttributeName=a=b" gives
                // the name "AttributeName" and the value "a=b".
                string[] pair = args[i].Split('=', 2);
                PropertyInfo property = typeof(DischargePfs).GetProperty(pair[0]);
                property.SetValue(discharge, Convert.ChangeType(pair[1], property.PropertyType, CultureInfo.InvariantCulture));
            }
            // DeclaredOnly lists only the DischargePfs properties, leaving out the inherited
            // TargetName, SectionName, HelpTopicId and ToolTitle.
            foreach (PropertyInfo property in typeof(DischargePfs).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                Console.WriteLine(FormattableString.Invariant($"{property.Name} = {property.GetValue(discharge)}"));
            }
            Console.WriteLine("Dialog = " + discharge.GetDlgRuntimeClassName(0));
            Console.WriteLine("PropertyView = " + discharge.GetPropertyViewRuntimeClassName(0));
            Console.WriteLine("SyncStrings = " + string.Join(", ", discharge.GetSyncStringList()));
            List<string> errorMessages = new List<string>();
            bool isValid = discharge.ValidateData(discharge.SectionName, errorMessages, 0);
            Console.WriteLine(isValid ? "Valid" : string.Join(Environment.NewLine, errorMessages));
            root.Save(args[0]);
        }
    }
}
