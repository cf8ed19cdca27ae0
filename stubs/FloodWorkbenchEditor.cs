// Stand-in for the flood workbench editor's framework and its PFS parameter-file library. The
// editor is the host program and is not rebuilt here; this writes and reads real PFS text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LANNOLOR.FloodWorkbenchEditor.Data
{
    /// <summary>
    /// The editor's parameter file, holding the tools made with it, each in a section of its own.
    /// </summary>
    public class RootPfs
    {
        private readonly List<ToolsPfsBase> m_Tools = new List<ToolsPfsBase>();

        /// <summary>
        /// The sections handed out as handles by a Save or an Open; handle n is entry n - 1.
        /// </summary>
        private readonly List<PfsSection> m_Handles = new List<PfsSection>();

        /// <summary>
        /// Set when a tool's setting changes; cleared by Save and Open.
        /// </summary>
        public bool IsModified { get; set; }

        internal void AddTool(ToolsPfsBase tool)
        {
            m_Tools.Add(tool);
        }

        /// <summary>
        /// Gives the handle that stands for a section, or IntPtr.Zero for a missing one.
        /// </summary>
        internal IntPtr GetHandle(PfsSection section)
        {
            if (section == null)
            {
                return IntPtr.Zero;
            }
            m_Handles.Add(section);
            return (IntPtr)m_Handles.Count;
        }

        internal PfsSection GetSection(IntPtr handle)
        {
            return handle == IntPtr.Zero ? null : m_Handles[(int)handle - 1];
        }

        public void Save(string fileName)
        {
            StringBuilder text = new StringBuilder();
            foreach (ToolsPfsBase tool in m_Tools)
            {
                PfsSection section = new PfsSection(tool.SectionName);
                tool.WriteData(GetHandle(section));
                section.Write(text, string.Empty);
            }
            File.WriteAllText(fileName, text.ToString());
            m_Handles.Clear();
            IsModified = false;
        }

        public void Open(string fileName)
        {
            PfsSection root = PfsSection.Parse(File.ReadAllLines(fileName));
            foreach (ToolsPfsBase tool in m_Tools)
            {
                tool.ReadData(GetHandle(root.Find(tool.SectionName, 1)));
            }
            m_Handles.Clear();
            IsModified = false;
        }
    }

    /// <summary>
    /// A tool of the editor, whose settings are saved in a section of the parameter file that it
    /// was made with.
    /// </summary>
    public abstract class ToolsPfsBase
    {
        private readonly RootPfs m_Controller;

        protected ToolsPfsBase(RootPfs controller)
        {
            m_Controller = controller;
            controller.AddTool(this);
        }

        public string TargetName { get; set; }

        public string SectionName { get; set; }

        public int HelpTopicId { get; set; }

        public string ToolTitle { get; private set; }

        protected void SetToolTitle(string title)
        {
            ToolTitle = title;
        }

        /// <summary>
        /// Sets a field, and marks the parameter file modified when the value changes.
        /// </summary>
        protected void SetPropertyField<T>(ref T field, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                m_Controller.IsModified = true;
            }
        }

        protected internal virtual void WriteData(IntPtr pfsRoot)
        {
        }

        protected internal virtual void ReadData(IntPtr pfsHandle)
        {
        }

        public abstract string GetDlgRuntimeClassName(int nIDD);

        public abstract string GetPropertyViewRuntimeClassName(int nIDD);

        public abstract bool ValidateData(string head, List<string> errorMessages, int validationType);

        public abstract string[] GetSyncStringList();

        protected void PfsAddSection(IntPtr handle, string name)
        {
            m_Controller.GetSection(handle).AddSection(name);
        }

        protected void PfsEndSection(IntPtr handle)
        {
            m_Controller.GetSection(handle).EndSection();
        }

        protected void PfsWriteFilename(IntPtr handle, string key, string fileName)
        {
            m_Controller.GetSection(handle).AddKeyword(key, "|" + fileName + "|");
        }

        protected void PfsWriteKeyword(IntPtr handle, string key, object value)
        {
            string text = value switch
            {
                string s => "'" + s + "'",
                bool b => b ? "true" : "false",
                DateTime t => t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                _ => Convert.ToString(value, CultureInfo.InvariantCulture),
            };
            m_Controller.GetSection(handle).AddKeyword(key, text);
        }

        protected IntPtr PfsGetSection(IntPtr handle, string name, int index)
        {
            PfsSection section = m_Controller.GetSection(handle);
            return m_Controller.GetHandle(section == null ? null : section.Find(name, index));
        }

        protected string PfsReadFilename(IntPtr handle, string key, int keywordIndex, int paramIndex, string fallback)
        {
            return PfsReadParam<string>(handle, key, keywordIndex, paramIndex, fallback);
        }

        protected T PfsReadParam<T>(IntPtr handle, string key, int keywordIndex, int paramIndex, T fallback)
        {
            PfsSection section = m_Controller.GetSection(handle);
            string text = section == null ? null : section.Read(key, keywordIndex, paramIndex);
            return text == null ? fallback : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// One section of a PFS file: its keywords, each with the text of its parameters, and its
    /// subsections.
    /// </summary>
    internal class PfsSection
    {
        /// <summary>
        /// One parameter: a file name between '|', a string between quotes, or plain text up to a comma.
        /// </summary>
        private static readonly Regex s_Param = new Regex(@"\s*(?:\|([^|]*)\||'([^']*)'|([^,\s][^,]*))");

        private readonly string m_Name;

        private readonly List<KeyValuePair<string, string>> m_Keywords = new List<KeyValuePair<string, string>>();

        private readonly List<PfsSection> m_Sections = new List<PfsSection>();

        /// <summary>
        /// This section and the subsections added and not yet ended; keywords go into the innermost.
        /// </summary>
        private readonly Stack<PfsSection> m_Open = new Stack<PfsSection>();

        public PfsSection(string name)
        {
            m_Name = name;
            m_Open.Push(this);
        }

        public void AddSection(string name)
        {
            PfsSection section = new PfsSection(name);
            m_Open.Peek().m_Sections.Add(section);
            m_Open.Push(section);
        }

        public void EndSection()
        {
            if (m_Open.Count > 1)
            {
                m_Open.Pop();
            }
        }

        public void AddKeyword(string key, string text)
        {
            m_Open.Peek().m_Keywords.Add(new KeyValuePair<string, string>(key, text));
        }

        public PfsSection Find(string name, int index)
        {
            return m_Sections.Where(s => s.m_Name == name).ElementAtOrDefault(index - 1);
        }

        /// <summary>
        /// Gives a parameter of a keyword without its quotes, indices counting from 1, or null.
        /// </summary>
        public string Read(string key, int keywordIndex, int paramIndex)
        {
            string text = m_Keywords.Where(k => k.Key == key).Select(k => k.Value).ElementAtOrDefault(keywordIndex - 1);
            Match param = text == null ? null : s_Param.Matches(text).ElementAtOrDefault(paramIndex - 1);
            return param == null ? null : param.Groups[1].Value + param.Groups[2].Value + param.Groups[3].Value.Trim();
        }

        public void Write(StringBuilder text, string indent)
        {
            text.AppendLine(indent + "[" + m_Name + "]");
            foreach (KeyValuePair<string, string> keyword in m_Keywords)
            {
                text.AppendLine(indent + "   " + keyword.Key + " = " + keyword.Value);
            }
            foreach (PfsSection section in m_Sections)
            {
                section.Write(text, indent + "   ");
            }
            text.AppendLine(indent + "EndSect  // " + m_Name);
        }

        /// <summary>
        /// Reads PFS text into an unnamed section that holds its top sections.
        /// </summary>
        public static PfsSection Parse(string[] lines)
        {
            PfsSection root = new PfsSection(null);
            foreach (string line in lines.Select(l => l.Trim()))
            {
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    root.AddSection(line.Substring(1, line.Length - 2));
                }
                else if (line.StartsWith("EndSect"))
                {
                    root.EndSection();
                }
                else if (equals > 0 && !line.StartsWith("//"))
                {
                    root.AddKeyword(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim());
                }
            }
            return root;
        }
    }
}
