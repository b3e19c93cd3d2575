/*
 * Drives the VerifyTLB program's entry point inside this test process and checks what it does.
 * Each test builds its own registry values and files first: a framework InstallRoot with versioned
 * runtime folders, and a spreadsheet App Paths entry pointing at a generated PE file. RunMain then
 * invokes Main, answers its modal message boxes from a timer, and returns their captions and
 * texts. Log reads the log Main writes under the current directory. The last test uses the log
 * class directly to check when it rolls over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs VerifyTLB's Program.Main in this process on registry keys and files made for each
    /// test, answers its message boxes, and reads its log (WriteLog is 1 in its App.config).
    /// </summary>
    public class VerifyTLBTests : IDisposable
    {
        const string NetKey = @"SOFTWARE\Microsoft\.NETFramework";
        const string ExcelKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\excel.exe";

        /// <summary>
        /// Runs before any test touches Registry, so every registry read and write in this process
        /// goes to a new folder under the temp path rather than to a shared store.
        /// </summary>
        static VerifyTLBTests()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "VerifyTLBTests-" + Guid.NewGuid(), "registry"));
        }

        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "VerifyTLBTests-" + Guid.NewGuid());
        readonly string m_OldDir = Environment.CurrentDirectory;

        /// <summary>
        /// The registry folder lasts for the whole process, so both keys are deleted here (ignoring
        /// missing ones) and each test starts with no runtime and no spreadsheet recorded. The
        /// current directory is process-wide, which is one reason parallel tests are turned off.
        /// </summary>
        public VerifyTLBTests()
        {
            Directory.CreateDirectory(m_Dir);
            Environment.CurrentDirectory = m_Dir;
            Registry.LocalMachine.DeleteSubKeyTree(NetKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(ExcelKey, false);
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_OldDir;
        }

        /// <summary>
        /// A runtime folder under InstallRoot holding the given files, each a PE file of that
        /// major version.
        /// </summary>
        void AddRuntime(string sFolder, int nVersion, params string[] files)
        {
            string sRoot = Path.Combine(m_Dir, "Framework");
            Directory.CreateDirectory(Path.Combine(sRoot, sFolder));
            foreach (string sFile in files)
            {
                MakePE(Path.Combine(sRoot, sFolder, sFile), nVersion);
            }
            // Every call writes the same root. For example, AddRuntime("v4.0", 4, "RegAsm.exe")
            // makes Framework\v4.0\RegAsm.exe with file version 4.0.0.0.
            Registry.LocalMachine.CreateSubKey(NetKey).SetValue("InstallRoot", sRoot);
        }

        /// <summary>
        /// Overwrites any earlier EXCEL.EXE, so a test can raise the version between runs.
        /// </summary>
        void AddExcel(int nVersion)
        {
            string sPath = Path.Combine(m_Dir, "EXCEL.EXE");
            MakePE(sPath, nVersion);
            Registry.LocalMachine.CreateSubKey(ExcelKey).SetValue(null, sPath);
        }

        static void MakePE(string sPath, int nVersion)
        {
            // Save writes into the builder's directory under a fixed name, so each call gets a
            // fresh folder to avoid clashing with an earlier pe.dll.
            string sDir = Path.Combine(Path.GetTempPath(), "VerifyTLBTests-pe-" + Guid.NewGuid());
            Directory.CreateDirectory(sDir);
            AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("pe"), AssemblyBuilderAccess.Save, sDir);
            builder.SetCustomAttribute(new CustomAttributeBuilder(typeof(AssemblyFileVersionAttribute).GetConstructor(new[] { typeof(string) }), new object[] { nVersion + ".0.0.0" }));
            builder.DefineDynamicModule("pe.dll", "pe.dll");
            // Turns the file-version attribute into a Win32 version resource, so readers of file
            // version info see nVersion.0.0.0.
            builder.DefineVersionInfoResource();
            builder.Save("pe.dll");
            File.Copy(Path.Combine(sDir, "pe.dll"), sPath, true);
        }

        /// <summary>
        /// Runs Main, answering each message box in turn (Cancel once the answers run out), and
        /// returns the boxes seen as "caption: text".
        /// </summary>
        static List<string> RunMain(string[] args, params DialogResult[] answers)
        {
            List<string> boxes = new List<string>();
            Queue<DialogResult> queue = new Queue<DialogResult>(answers);
            // A Forms timer ticks on the UI thread, so it still fires while a modal box runs its
            // own message loop inside Main.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    // A box whose DialogResult is already set is closing. Skipping it keeps one
                    // box from being recorded or answered twice.
                    if (box != null && box.DialogResult == DialogResult.None)
                    {
                        boxes.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        box.DialogResult = queue.Count > 0 ? queue.Dequeue() : DialogResult.Cancel;
                    }
                };
                timer.Start();
                // Main is reached through the assembly's entry point, because calling it by name
                // may not be possible from here.
                typeof(VerifyTLB.CPxLog).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            return boxes;
        }

        string Log()
        {
            // Gives finalizers of objects Main left behind a chance to run before the file is
            // read.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return File.ReadAllText(Path.Combine(m_Dir, "Log", "VerifyTLB.log"));
        }

        [Fact]
        public void RegistersThePluginThroughABatchFileWithTheFirstRegAsmOfVersion2OrMore()
        {
            // The version-1 runtime comes first but is passed over, so the v4.0 RegAsm is the one
            // expected in the batch file.
            AddRuntime("v1.1", 1, "RegAsm.exe");
            AddRuntime("v4.0", 4, "RegAsm.exe", "mscorlib.dll");
            // The batch file is written beside the path given as the argument, so that folder must
            // exist.
            Directory.CreateDirectory(Path.Combine(m_Dir, "Plugin"));

            Assert.Empty(RunMain(new[] { @"Plugin\setup.bat" }));

            string sRegAsm = Path.Combine(m_Dir, "Framework", "v4.0") + @"\RegAsm.exe";
            Assert.Equal("\"" + sRegAsm + "\" MSExcelPlugin.exe" + Environment.NewLine, File.ReadAllText(Path.Combine(m_Dir, "Plugin", "RegdExcel.bat")));
            Assert.Contains(@"Cmd Line Args is:Plugin\RegdExcel.bat", Log());
        }

        [Fact]
        public void WarnsWhenNoRuntimeOfVersion2OrMoreIsFoundAndGoesOnAfterCancel()
        {
            // InstallRoot holds no runtime folders, which yields the not-installed box. A
            // version-1 runtime then yields the required-version box instead.
            Registry.LocalMachine.CreateSubKey(NetKey).SetValue("InstallRoot", m_Dir);
            Assert.Equal(new[] { "Download .NET Framework: .NET Framework is not installed in this machine. \r\n Please Click  'OK' to download .NET Framework." },
                RunMain(new string[0], DialogResult.Cancel));

            AddRuntime("v1.1", 1, "mscorlib.dll");
            string sBox = Assert.Single(RunMain(new string[0], DialogResult.Cancel));
            Assert.StartsWith("Download .NET Framework: Required Version of .NET Framework", sBox);
            // Shows that Main moves on to the spreadsheet check after Cancel.
            Assert.Contains("GetXLVersion BEGIN", Log());
        }

        [Fact]
        public void GoesOnToTheInteropCheckOnlyForSpreadsheetVersion11OrMore()
        {
            AddRuntime("v4.0", 4, "mscorlib.dll");
            RunMain(new string[0]);
            Assert.Contains("Sub Reg Key Not found", Log());

            AddExcel(10);
            RunMain(new string[0]);
            Assert.Contains("XL Ver 10", Log());
            Assert.DoesNotContain("IsTLBRegistered CLD", Log());

            AddExcel(11);
            Assert.Empty(RunMain(new string[0]));
            Assert.Contains("XL Ver 11", Log());
            // Without the spreadsheet's COM server the check answers -1, and nothing is offered.
            Assert.Contains("Exception Raised  XLInterface IsTLBRegistered", Log());
        }

        [Fact]
        public void OffersTheInteropDownloadWhenAnErrorEscapesTheChecks()
        {
            // No opener for links can be started here, so OK on the runtime warning throws into
            // Main's catch. No spreadsheet version was recorded, so OK there has no link to open.
            List<string> boxes = RunMain(new string[0], DialogResult.OK, DialogResult.OK);
            // The first box is the runtime warning, because no runtime was added.
            Assert.Equal(2, boxes.Count);
            Assert.StartsWith("Download PIA'S: Microsoft Excel PIA's may not present", boxes[1]);
        }

        [Fact]
        public void LogRollsOverAt512000Bytes()
        {
            string sLog = Path.Combine(m_Dir, "Log") + @"\Roll.log";
            Directory.CreateDirectory(Path.Combine(m_Dir, "Log"));
            // One byte short of the limit. Writing "below" pushes the file past it, but the size
            // is checked before each write, so only the second write rolls over.
            File.WriteAllText(Path.Combine(m_Dir, "Log", "Roll.log"), new string('x', 511999));
            VerifyTLB.CPxLog log = new VerifyTLB.CPxLog(sLog);

            Assert.True(log.WL("below"));
            Assert.False(File.Exists(Path.Combine(m_Dir, "Log", "Roll1.log")));
            Assert.True(log.WL("above"));
            log.CloseLog();

            // Rolling over moves the old contents, "below" included, to Roll1.log and starts
            // Roll.log again with "above".
            Assert.Contains("below", File.ReadAllText(Path.Combine(m_Dir, "Log", "Roll1.log")));
            Assert.DoesNotContain("below", File.ReadAllText(Path.Combine(m_Dir, "Log", "Roll.log")));
            Assert.Contains("above", File.ReadAllText(Path.Combine(m_Dir, "Log", "Roll.log")));
        }
    }
}
