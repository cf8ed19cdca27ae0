/*
 * Checks that Discharge settings survive a save and an open, and that an empty file or an empty
 * Output section leaves the defaults. Also checks IsGridBasedResult, the validation messages, the
 * modified flag and the names given to the editor. Each test uses its own temporary file, which
 * Dispose deletes afterwards. Open reads into a new RootPfs and tool, so values can come back only
 * through the file's text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LANNOLOR.FloodWorkbenchEditor.Data;
using Xunit;

namespace LANNOLOR.Discharge.Data.Tests
{
    /// <summary>
    /// The Discharge tool's settings, made with a RootPfs, saved and opened as the editor does.
    /// </summary>
    public class DischargePfsTests : IDisposable
    {
        private readonly string m_FileName = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(m_FileName);
        }

        private DischargePfs Open()
        {
            RootPfs root = new RootPfs();
            // The tool is made before Open, because its constructor registers it with the root and
            // Open reads only registered tools.
            DischargePfs discharge = new DischargePfs(root);
            root.Open(m_FileName);
            return discharge;
        }

        private static void AssertSameSettings(DischargePfs expected, DischargePfs actual)
        {
            // Compares every property declared on DischargePfs, including derived ones such as
            // IsGridBasedResult. Boxed values compare with their own Equals, so strings and
            // DateTimes match by value.
            foreach (PropertyInfo property in typeof(DischargePfs).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                Assert.Equal(property.GetValue(expected), property.GetValue(actual));
            }
        }

        [Fact]
        public void SavedSettingsOpenIntoANewRoot()
        {
            RootPfs root = new RootPfs();
            // The values include a comma inside AttributeName and a time of day in StartTime, so
            // the saved text must keep both intact.
            DischargePfs saved = new DischargePfs(root)
            {
                OneDFileName = "/data/river.res11",
                OneDInclude = true,
                TwoDFileName = "/data/flood.dfs2",
                ItemNumber = 3,
                TwoDInclude = true,
                CRSFileName = "/data/sections.shp",
                AttributeName = "Name, Id",
                StartTime = new DateTime(2024, 5, 1, 6, 30, 0),
                EndTime = new DateTime(2024, 5, 2, 0, 0, 0),
                ResultFileName = "/data/out.txt",
            };
            root.Save(m_FileName);

            AssertSameSettings(saved, Open());
        }

        /// <summary>
        /// An empty file has no Discharge section at all; the second case has the sections but no
        /// keywords. Both must open to the values of a freshly made tool.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("[Discharge]\n[Output]\nEndSect\nEndSect\n")]
        public void MissingSectionOrKeysLeaveTheDefaults(string text)
        {
            File.WriteAllText(m_FileName, text);

            AssertSameSettings(new DischargePfs(new RootPfs()), Open());
        }

        /// <summary>
        /// A .dfsu name gives false whatever its letter case, while other extensions and an empty
        /// name give true. The value is read after a save and an open.
        /// </summary>
        [Theory]
        [InlineData("a.dfsu", false)]
        [InlineData("a.DfSu", false)]
        [InlineData("a.dfs2", true)]
        [InlineData("", true)]
        public void OpenedTwoDFileNameSetsIsGridBasedResult(string twoDFileName, bool isGridBased)
        {
            RootPfs root = new RootPfs();
            new DischargePfs(root) { TwoDFileName = twoDFileName };
            root.Save(m_FileName);

            Assert.Equal(isGridBased, Open().IsGridBasedResult);
        }

        /// <summary>
        /// The second case relies on /no-such-folder not existing, and the last case relies on /tmp
        /// existing.
        /// </summary>
        [Theory]
        [InlineData("", "The output discharge file name cannot be empty.")]
        [InlineData("/no-such-folder/out.txt", "The output file path or name is invalid.")]
        [InlineData("/tmp/out.txt", null)]
        public void ValidateDataReportsIntoErrorMessages(string resultFileName, string message)
        {
            DischargePfs discharge = new DischargePfs(new RootPfs()) { ResultFileName = resultFileName };
            List<string> errorMessages = new List<string>();

            Assert.Equal(message == null, discharge.ValidateData("Discharge", errorMessages, 0));
            // A failing name adds exactly one message, and a passing one leaves the list empty.
            Assert.Equal(message == null ? new string[0] : new[] { message }, errorMessages);
        }

        [Fact]
        public void ChangedResultFileNameMarksTheFileModified()
        {
            RootPfs root = new RootPfs();
            DischargePfs discharge = new DischargePfs(root);
            // A new root starts unmodified, and making the tool alone does not set the flag.
            Assert.False(root.IsModified);

            discharge.ResultFileName = "/data/out.txt";

            Assert.True(root.IsModified);
        }

        [Fact]
        public void GivesTheNamesTheEditorAsksFor()
        {
            DischargePfs discharge = new DischargePfs(new RootPfs());

            Assert.Equal("DischargeControl", discharge.GetDlgRuntimeClassName(0));
            Assert.Equal("DischargePropertyControl", discharge.GetPropertyViewRuntimeClassName(0));
            Assert.Equal(new[] { DischargePfs.SP_General }, discharge.GetSyncStringList());
        }
    }
}
