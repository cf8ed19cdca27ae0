/*
 * Holds the settings of a discharge tool and moves them to and from a PFS parameter document. The
 * settings are a 1D result file, a 2D result file with an item number, a cross-section file with
 * an attribute name, and an output time window with a result file. The constructor sets the tool's
 * identity and then resets every field. WriteData and ReadData mirror each other section by
 * section, using the same section and keyword names. ReadData also derives IsGridBasedResult from
 * the 2D file's extension, and ValidateData checks only the output file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using LANNOLOR.FloodWorkbenchEditor.Data;

namespace LANNOLOR.Discharge.Data
{
    public class DischargePfs : ToolsPfsBase
    {
        /// <summary>
        /// Sync string for PF
        /// </summary>
        public const string SP_General = "DischargePfs.General";

        /// <summary>
        /// ReadData compares this with the lowercased extension of the 2D file, so ".DFSU" matches
        /// as well.
        /// </summary>
        public const string Dfsu_Extention = ".dfsu";

        private string m_OneDFileName;

        private bool m_OneDInclude;

        private string m_TwoDFileName;

        private int m_ItemNumber;

        private bool m_TwoDInclude;

        private string m_CRSFileName;

        private string m_AttributeName;

        private DateTime m_StartTime;

        private DateTime m_EndTime;

        private string m_ResultFileName;

        /// <summary>
        /// Unlike the other settings, this one does not go through SetPropertyField and is never
        /// written to the document. It is true after RestoreDefault, and ReadData is the only place
        /// that recomputes it.
        /// </summary>
        public bool IsGridBasedResult { get; set; }

        public string OneDFileName
        {
            get { return m_OneDFileName; }
            set
            {
                SetPropertyField(ref m_OneDFileName, value);
            }
        }

        public bool OneDInclude
        {
            get { return m_OneDInclude; }
            set
            {
                SetPropertyField(ref m_OneDInclude, value);
            }
        }

        public string TwoDFileName
        {
            get { return m_TwoDFileName; }
            set
            {
                SetPropertyField(ref m_TwoDFileName, value);
            }
        }

        public int ItemNumber
        {
            get { return m_ItemNumber; }
            set
            {
                SetPropertyField(ref m_ItemNumber, value);
            }
        }

        public bool TwoDInclude
        {
            get { return m_TwoDInclude; }
            set
            {
                SetPropertyField(ref m_TwoDInclude, value);
            }
        }

        public string CRSFileName
        {
            get { return m_CRSFileName; }
            set
            {
                SetPropertyField(ref m_CRSFileName, value);
            }
        }

        public string AttributeName
        {
            get { return m_AttributeName; }
            set
            {
                SetPropertyField(ref m_AttributeName, value);
            }
        }

        public DateTime StartTime
        {
            get { return m_StartTime; }
            set
            {
                SetPropertyField(ref m_StartTime, value);
            }
        }

        public DateTime EndTime
        {
            get { return m_EndTime; }
            set
            {
                SetPropertyField(ref m_EndTime, value);
            }
        }

        public string ResultFileName
        {
            get { return m_ResultFileName; }
            set { SetPropertyField(ref m_ResultFileName, value); }
        }

        /// <summary>
        /// RestoreDefault runs last, so the defaults are in place before any ReadData call fills
        /// the fields from a document.
        /// </summary>
        public DischargePfs(RootPfs controller)
            : base(controller)
        {
            TargetName = "FWE_Discharge";
            SectionName = "Discharge";
            HelpTopicId = 1028;
            SetToolTitle("Discharge");
            RestoreDefault();
        }

        /// <summary>
        /// This assigns the backing fields directly and does not call SetPropertyField.
        /// DateTime.MinValue stands as the start and end time until a document supplies real
        /// values.
        /// </summary>
        private void RestoreDefault()
        {
            IsGridBasedResult = true;
            m_OneDFileName = string.Empty;
            m_OneDInclude = false;
            m_TwoDFileName = string.Empty;
            m_TwoDInclude = false;
            m_ItemNumber = 0;
            m_CRSFileName = string.Empty;
            m_AttributeName = string.Empty;
            m_StartTime = DateTime.MinValue;
            m_EndTime = DateTime.MinValue;
            m_ResultFileName = string.Empty;
        }

        /// <summary>
        /// The base data is written first, and then four sections follow. Each PfsAddSection is
        /// closed by PfsEndSection before the next section opens. Any keyword renamed here must
        /// also be renamed in ReadData, or that value will no longer come back.
        /// </summary>
        protected override void WriteData(IntPtr pfsRoot)
        {
            base.WriteData(pfsRoot);

            PfsAddSection(pfsRoot, "OneD_Results");
            PfsWriteFilename(pfsRoot,"OneD_File_Name", m_OneDFileName);
            PfsWriteKeyword(pfsRoot, "OneD_Include", m_OneDInclude);
            PfsEndSection(pfsRoot);

            PfsAddSection(pfsRoot, "TwoD_Results");
            PfsWriteFilename(pfsRoot, "TwoD_File_Name", m_TwoDFileName);
            PfsWriteKeyword(pfsRoot, "Item_Number", m_ItemNumber);
            PfsWriteKeyword(pfsRoot, "TwoD_Include", m_TwoDInclude);
            PfsEndSection(pfsRoot);

            PfsAddSection(pfsRoot, "Cross_Sections");
            PfsWriteFilename(pfsRoot, "CRS_File_Name", m_CRSFileName);
            PfsWriteKeyword(pfsRoot, "Attribute_Name", m_AttributeName);
            PfsEndSection(pfsRoot);

            PfsAddSection(pfsRoot, "Output");
            PfsWriteKeyword(pfsRoot, "Start_Time", m_StartTime);
            PfsWriteKeyword(pfsRoot, "End_Time", m_EndTime);
            PfsWriteFilename(pfsRoot, "File_Name", m_ResultFileName);
            PfsEndSection(pfsRoot);
        }

        /// <summary>
        /// Each section is looked up by name. Each read passes the field's current value as its
        /// last argument, which is the RestoreDefault value unless the field was set earlier.
        /// </summary>
        protected override void ReadData(IntPtr pfsHandle)
        {
            base.ReadData(pfsHandle);

            IntPtr sectionHandle = PfsGetSection(pfsHandle, "OneD_Results", 1);
            m_OneDFileName = PfsReadFilename(sectionHandle, "OneD_File_Name", 1, 1, m_OneDFileName);
            m_OneDInclude = PfsReadParam<bool>(sectionHandle, "OneD_Include", 1, 1, m_OneDInclude);

            sectionHandle = PfsGetSection(pfsHandle, "TwoD_Results", 1);

            m_TwoDFileName = PfsReadFilename(sectionHandle, "TwoD_File_Name", 1, 1, m_TwoDFileName);
            m_ItemNumber = PfsReadParam<int>(sectionHandle, "Item_Number", 1, 1, m_ItemNumber);
            m_TwoDInclude = PfsReadParam<bool>(sectionHandle, "TwoD_Include", 1, 1, m_TwoDInclude);

            // This must come after TwoD_File_Name is read. For example, "flood.dfsu" gives ".dfsu"
            // and so false, while "flood.dfs2" gives ".dfs2" and so true. An empty name gives an
            // empty extension, which also yields true.
            IsGridBasedResult = Path.GetExtension(m_TwoDFileName).ToLower() != Dfsu_Extention;

            sectionHandle = PfsGetSection(pfsHandle, "Cross_Sections", 1);
            m_CRSFileName = PfsReadFilename(sectionHandle, "CRS_File_Name", 1, 1, m_CRSFileName);
            m_AttributeName = PfsReadParam<string>(sectionHandle, "Attribute_Name", 1, 1, m_AttributeName);

            sectionHandle = PfsGetSection(pfsHandle, "Output", 1);
            m_ResultFileName = PfsReadFilename(sectionHandle, "File_Name", 1, 1, m_ResultFileName);
            m_StartTime = PfsReadParam<DateTime>(sectionHandle, "Start_Time", 1, 1, m_StartTime);
            m_EndTime = PfsReadParam<DateTime>(sectionHandle, "End_Time", 1, 1, m_EndTime);
        }

        /// <summary>
        /// The same class name is returned whatever the value of nIDD.
        /// </summary>
        public override string GetDlgRuntimeClassName(int nIDD)
        {
            return "DischargeControl"; 
        }

        /// <summary>
        /// This returns a fixed name, independent of nIDD, just like the dialog class.
        /// </summary>
        public override string GetPropertyViewRuntimeClassName(int nIDD)
        {
            return "DischargePropertyControl";
        }

        /// <summary>
        /// Only m_ResultFileName is checked. Messages are appended to the caller's list, which is
        /// never cleared, and at most one message is added per call.
        /// </summary>
        public override bool ValidateData(string head, List<string> errorMessages, int validationType)
        {
            bool isValid = true;
            if (String.IsNullOrEmpty(m_ResultFileName))
            {
                errorMessages.Add("The output discharge file name cannot be empty.");
                isValid = false;
            }
            else
            {
                // For "C:\out\q.dfs0" the folder checked is "C:\out". A bare "q.dfs0" gives an
                // empty directory, Directory.Exists returns false for it, and so the invalid-path
                // message is added.
                string resultPath = Path.GetDirectoryName(m_ResultFileName);
                if (!Directory.Exists(resultPath))
                {
                    errorMessages.Add("The output file path or name is invalid.");
                    isValid = false;
                }
            }
            return isValid;
        
        }

        /// <summary>
        /// Each call returns a new one-element array, so a caller can change it without affecting
        /// later calls.
        /// </summary>
        public override string[] GetSyncStringList()
        {
            return new string[]{SP_General};
        }


    }
}
