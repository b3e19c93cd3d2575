/*
 * Checks a machine for what an Excel add-in needs, and registers that add-in. The .NET Framework
 * install root from the registry is scanned for framework folders holding mscorlib.dll or
 * RegAsm.exe. Excel's major version is read from the file named in its App Paths entry, and
 * creating a live Excel COM object serves as the interop test. Registration writes a one-line
 * batch file that runs RegAsm.exe on MSExcelPlugin.exe, then starts it through the shell. Fields
 * carry shared state: m_PxLog enables logging, m_nExcelVer carries the version into the PIA
 * prompt, and m_bLowerVerDOTNetFnd picks the .NET prompt's wording.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Microsoft.CSharp;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using System.Security.Principal;


using Microsoft.Office.Interop.Excel;
using System.Reflection;

namespace VerifyTLB
{
    class BusinessClass
    {
        #region TLB Register Check
        object m_objOpt = System.Reflection.Missing.Value;
        /// <summary>
        /// Kept in fields rather than locals so the finally block of IsTLBRegistered can release
        /// whichever of the two COM objects was obtained before an exception.
        /// </summary>
        private _Application m_oApplication;
        private Workbooks m_oWorkBooks;
        /// <summary>
        /// Null unless InitializeBizClass found logging enabled; every method tests it before
        /// writing, so all logging is optional.
        /// </summary>
        private CPxLog m_PxLog;

        /// <summary>
        /// Set to true by IsDOTNetInstalled or GetRegAsmPath when they meet a framework folder
        /// whose file has a major version below 2, and never reset; WarnUserIfDotNetIsNotInstalled
        /// reads it to choose its message.
        /// </summary>
        bool m_bLowerVerDOTNetFnd = false;
        /// <summary>
        /// Zero until GetXLVersion runs; that method stores the major version even when it is below
        /// 11 and then reports -1.
        /// </summary>
        int m_nExcelVer;



        [DllImport("KERNEL32.DLL")]
        public static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, string lpReturnString, int nSize, string lpFilename);



        /// <summary>
        /// CHECKS IF EXCEL PIA'S ARE PRESENT IN THE MACHINE
        /// RETURNS:    
        ///             1  -- PIA's PRESENT
        ///             -1 -- TLB CORRUPTED
        ///             -2 -- TLB NOT PRESENT
        /// </summary>
        /// <returns></returns>
        public int IsTLBRegistered()
        {
            // Success means an Excel Application object could be created, which needs the interop
            // assembly and Excel's type library to be usable; the method then returns 1 without
            // using Excel further.
            try
            {

                // Neither load result is checked, so a missing assembly does not fail here; the
                // COM creation below is the actual test.
                System.Reflection.Assembly.LoadWithPartialName("Microsoft.Office.Interop.Excel.dll");
                System.Reflection.Assembly.LoadWithPartialName("OFFICE.DLL");


                if (m_PxLog != null)
                {
                    m_PxLog.WL("--- IsTLBRegistered CLD --");
                }


                m_oApplication = new Microsoft.Office.Interop.Excel.Application();
                if (m_oApplication != null)
                {
                    m_oWorkBooks = m_oApplication.Workbooks;
                }

                return 1;

            }
            catch (Exception e)
            {
                // Both markers are searched for in the combined text of the exception message and
                // source built below.
                string sTLB_NOT_REGISTERED = "TYPE_E_LIBNOTREGISTERED";
                string sTLB_CORRUPTED = "8001010a.";

                string sEXP_MSG = "Error: ";
                sEXP_MSG += e.Message;
                sEXP_MSG += " Line: ";
                sEXP_MSG += e.Source;

                if (m_PxLog != null)
                {
                    m_PxLog.WL("--- Exception Raised  XLInterface IsTLBRegistered:" + sEXP_MSG);
                }


                // Either marker yields -2, the only result for which Main shows the PIA download
                // prompt; every other failure yields -1, which Main passes over without a prompt.
                if (sEXP_MSG.Contains(sTLB_NOT_REGISTERED) || sEXP_MSG.Contains(sTLB_CORRUPTED))
                {
                    return -2;
                }
                else
                {
                    return -1;
                }
            }
            finally
            {
                // Runs on success and on failure alike, releasing the Workbooks reference before
                // the Application that owns it; a field that is null is skipped.
                if (m_oWorkBooks != null)
                {
                    Marshal.FinalReleaseComObject(m_oWorkBooks);
                }

                if (m_oApplication != null)
                {
                    Marshal.FinalReleaseComObject(m_oApplication);
                }
            }
        }


        /// <summary>
        /// IN THIS FUNCTION
        /// 1. WE WILL READ THE INSTALLED XL VERSION FROM THE REGISTRY
        /// 2. IF XL VERSION != 'MORE THAN 11.0'
        ///     WE WILL EXIT THIS PROCEESS
        ///     DOWNLOADING PIA'S FOR VERSION < XL2003 NOT SUPPORTED
        /// </summary>
        /// <returns></returns>
        public int GetXLVersion()
        {
            // Returns Excel's file major version when it is 11 or more, and -1 when Excel cannot
            // be found, its file is missing, the version is lower, or anything throws.
            string strExcelExePath;
            int excelMajorVersion;

            try
            {

                if (m_PxLog != null)
                {
                    m_PxLog.WL("--- GetXLVersion BEGIN ---");
                }

                RegistryKey baseKey;
                RegistryKey key;

                baseKey = Registry.LocalMachine;

                if (baseKey == null)
                {
                    if (m_PxLog != null)
                    {
                        m_PxLog.WL("-- Base Reg Key Not found");
                    }

                    return -1;
                }


                // The default value of this App Paths key is expected to hold the full path of
                // excel.exe; a missing key means Excel is treated as not installed.
                key = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\excel.exe");

                if (key == null)
                {
                    if (m_PxLog != null)
                    {
                        m_PxLog.WL("-- Sub Reg Key Not found");
                    }

                    baseKey.Close();

                    return -1;
                }

                // GetValue(null) reads the key's default value; a value that is not a string
                // becomes null through the as cast.
                strExcelExePath = key.GetValue(null) as string;
                key.Close();

                // With logging off this block does not return, but File.Exists is false for a null
                // path, so the result is still -1.
                if (strExcelExePath == null)
                {
                    if (m_PxLog != null)
                    {
                        m_PxLog.WL("-- Excel File Not Fnd");
                        return -1;
                    }

                }

                if (!System.IO.File.Exists(strExcelExePath))
                {
                    return -1;
                }

                FileVersionInfo xlVersionInfo;
                xlVersionInfo = FileVersionInfo.GetVersionInfo(strExcelExePath);
                // Only the major part of the file version is kept: a file version of 12.0.x gives
                // 12.
                excelMajorVersion = xlVersionInfo.FileMajorPart;

                if (m_PxLog != null)
                {
                    m_PxLog.WL("--- GetXLVersion END ---");
                }

                // Stored before the range test, so WarnUserToDownloadPIA later sees the real major
                // version.
                m_nExcelVer = excelMajorVersion;

                if (m_PxLog != null)
                {
                    m_PxLog.WL(" XL Ver " + excelMajorVersion.ToString());
                }

                // For example a major version of 10 returns -1, which makes Main stop before the
                // PIA test, while 12 returns 12.
                if (excelMajorVersion >= 11)
                {
                    return excelMajorVersion;
                }
                else
                {
                    return -1;
                }

            }
            catch (Exception e)
            {
                string sEXP_MSG = "Error: ";
                sEXP_MSG += e.Message;
                sEXP_MSG += " Line: ";
                sEXP_MSG += e.Source;

                if (m_PxLog != null)
                {
                    m_PxLog.WL("-- Exception Rsd in GetXLVersion -- " + sEXP_MSG);
                }

                return -1;
            }

        }



        /// <summary>
        /// ELEMENTS GET FROM CONFIG SETTING
        /// Office2003PIADownloadPath
        /// Office2007PIADownloadPath
        /// Office2010PIADownloadPath
        /// </summary>
        public void WarnUserToDownloadPIA()
        {
            // Shows an OK/Cancel warning and, on OK, opens the download location configured for
            // the Excel major version in m_nExcelVer, so GetXLVersion must have run first.
            if (m_PxLog != null)
            {
                m_PxLog.WL("---WarnUserToDownloadPIA ---");
            }

            string sMsg = "Microsoft Excel PIA's may not present/corrupted in your machine. \r\n Please Click 'OK'  to download PIA's.";
            string sCaption = "Download PIA'S";

            string sFilePath = null;
            int osMajorVersion;



            // The operating system major version is only written to the log; it plays no part in
            // choosing the download.
            OperatingSystem os = Environment.OSVersion;
            Version vs = os.Version;
            osMajorVersion = vs.Major;
            
            if (m_PxLog != null)
            {
                m_PxLog.WL("-- OS Version -- "+osMajorVersion.ToString());
            }           

            DialogResult result;
            MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
            MessageBoxIcon icon = MessageBoxIcon.Warning;        

            result = MessageBox.Show(sMsg, sCaption, buttons, icon);
                                 
            if (result == DialogResult.OK)
            {
                Process p = new System.Diagnostics.Process();
                // Shell execution lets the configured value be a web address or a document opened
                // by its associated program, not only an executable.
                p.StartInfo.UseShellExecute = true;

                // Only 11, 12 and 14 have a config key; for any other version there is no link
                // to open.
                if (m_nExcelVer == 11)
                {
                    sFilePath = ConfigurationSettings.AppSettings["Office2003PIADownloadPath"];

                }
                if (m_nExcelVer == 12)
                {
                    sFilePath = ConfigurationSettings.AppSettings["Office2007PIADownloadPath"];

                }
                if (m_nExcelVer == 14)
                {
                    sFilePath = ConfigurationSettings.AppSettings["Office2010PIADownloadPath"];

                }

                // Null also when the appSettings entry for the chosen key is absent; the process
                // object is then left unused.
                if (sFilePath != null)
                {
                    p.StartInfo.FileName = sFilePath;
                    p.Start();
                }
            }

        }
        #endregion

        

        

        #region DOTNET GETS INSTALLED



        /// <summary>
        /// CHECKS IF DOT NET INSTALLED IN THE MACHINE
        /// -1 -- NOT INSTALLED
        /// OTHERWISE -- VERSION
        /// </summary>
        /// <returns></returns>
        public int IsDOTNetInstalled()
        {
            // Returns the major version of the first framework folder, in directory enumeration
            // order, whose mscorlib.dll is at version 2 or above, and -1 otherwise.
            string val;
            int dnVersion;

            try
            {
                if (m_PxLog != null)
                {
                    m_PxLog.WL("--- IsDOTNetInstalled CLD ---");
                }
                RegistryKey baseKey;
                RegistryKey key;
                

                baseKey = Registry.LocalMachine;

                if (baseKey != null)
                {
                    // InstallRoot names the directory under which each installed framework version
                    // has its own subfolder.
                    key = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework");
                    if (key != null)
                    {
                        val = key.GetValue("InstallRoot") as string;
                        key.Close();

                        // A missing InstallRoot value leaves val null, and GetDirectories then
                        // throws, which the catch turns into -1. The order of the returned folders
                        // is not guaranteed, so the first match need not be the highest version.
                        string[] folders = Directory.GetDirectories(val);
                        string strDLLFileName;
                        strDLLFileName = "mscorlib.dll";

                        for (int i = 0; i < folders.Length; i++)
                        {
                            string s = folders[i];
                            // Each candidate path is the folder plus a backslash plus
                            // mscorlib.dll; folders without that file are skipped.
                            s = s + "\\";
                            s += strDLLFileName;

                            if (File.Exists(s))
                            {
                                FileVersionInfo dnVersionInfo;

                                dnVersionInfo = FileVersionInfo.GetVersionInfo(s);
                                dnVersion = dnVersionInfo.FileMajorPart;

                                if (m_PxLog != null)
                                {
                                    m_PxLog.WL(strDLLFileName + " is found in: " + s + " Version: " + dnVersion.ToString());
                                }


                                // Versions below 2 only set the flag and the scan goes on: a
                                // folder at major 1 followed by one at major 4 sets
                                // m_bLowerVerDOTNetFnd and returns 4.
                                if (dnVersion < 2)
                                {
                                    m_bLowerVerDOTNetFnd = true;
                                }
                                else
                                {

                                    return dnVersion;
                                }
                            }

                        }
                        // Reached when no folder qualifies, including when only lower versions
                        // were found; the flag tells those cases apart for the warning.
                        return -1;

                    }
                    else
                    {
                        if (m_PxLog != null)
                        {
                            m_PxLog.WL("--- Base Reg Key NULL in ISDotNetInstalled ---");
                        }
                        return -1;
                    }


                }
                else
                {
                    if (m_PxLog != null)
                    {
                        m_PxLog.WL("--- Base Reg Key NULL in ISDotNetInstalled ---");
                    }

                    return -1;
                }


            }
            catch (Exception e)
            {
                string sEXP_MSG = "Error: ";
                sEXP_MSG += e.Message;
                sEXP_MSG += " Line: ";
                sEXP_MSG += e.Source;

                if (m_PxLog != null)
                {
                    m_PxLog.WL("-- Exception Rsd in ISDotNetInstalled -- " + sEXP_MSG);
                }

                return -1;
            }
        }




        /// <summary>
        /// WARNS USER TO DOWNLOAD .NET FRAMEWORK
        /// </summary>
        public void WarnUserIfDotNetIsNotInstalled()
        {
            // Shows an OK/Cancel warning whose text depends on m_bLowerVerDOTNetFnd and, on OK,
            // shell-opens the DOTNETDownloadPath setting; the flag only carries meaning after a
            // folder scan has run.
            if (m_PxLog != null)
            {
                m_PxLog.WL("--- WarnUserIfDotNetIsNotInstalled BEGIN ---");
            }

            string sMsgCommon;
            string sCaption = "Download .NET Framework";
            string strBaseDownloadPath;


            DialogResult result;
            MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
            MessageBoxIcon icon = MessageBoxIcon.Warning;

            if (m_bLowerVerDOTNetFnd)
            {
                sMsgCommon = "Required Version of .NET Framework is not installed in this machine. \r\n Please Click 'OK' to download latest .NET Framework.";
            }
            else
            {
                sMsgCommon = ".NET Framework is not installed in this machine. \r\n Please Click  'OK' to download .NET Framework.";
            }

            result = MessageBox.Show(sMsgCommon, sCaption, buttons, icon);

            if (result == DialogResult.OK)
            {
                strBaseDownloadPath = ConfigurationSettings.AppSettings["DOTNETDownloadPath"];

                Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = strBaseDownloadPath;
                p.StartInfo.UseShellExecute = true;
                p.Start();
            }
        }



        #endregion

        #region Write Path To AppConfig

        /// <summary>
        /// CREATES THE LOG WHEN LOGGING IS ENABLED IN THE APP CONFIG
        /// </summary>
        public void InitializeBizClass()
        {
            // Must run before the other methods if their steps are to be logged; only the exact
            // value 1 enables the log, and a missing or different value leaves m_PxLog null.
            string strWriteLog = ConfigurationSettings.AppSettings["WriteLog"];

            if (strWriteLog == "1")
            {
                string strLogFilePath = ConfigurationSettings.AppSettings["LogFilePath"];
                m_PxLog = new CPxLog(strLogFilePath);
            }
        }

        /// <summary>
        /// IN THIS FUNCTION
        /// WE WILL CONSTRUCT THE REGASM COMMANDLINE WITH 
        /// THE CMD LINE ARGUMENTS PASSED FROM THE CALLING APPLICATION
        /// </summary>
        /// <param name="args"></param>
        /// <param name="strRegAsmPath"></param>
        public void RegisterExcelPlugin(string[] args, string strRegAsmPath)
        {
            try
            {

                // Joins the arguments, derives a batch file path from them, writes the RegAsm
                // command into that file and starts it through the shell.
                string strArg = null;
                string strNewBatFilePath = null;
                
                // Each argument is followed by one space, so arguments a and b give "a b " with a
                // trailing space; with no arguments strArg stays null.
                for (int i = 0; i < args.Length; i++)
                {
                    string strTemp = args[i];
                    strTemp = strTemp + " ";
                    strArg = strArg + strTemp;
                }

                if (m_PxLog != null)
                {
                    m_PxLog.WL("-- RegisterExcelPlugin BEGIN --");
                }

                if (args.Length == 0)
                {
                    if (m_PxLog != null)
                    {
                        m_PxLog.WL("--- Empty Cmd Line Args ---");
                    }

                }
                else
                {
                    if (m_PxLog != null)
                    {
                        m_PxLog.WL("-- Cmd Line Arg  " + strArg);
                    }
                }

                // On failure strArg keeps the joined argument text, and that text itself is
                // started as the file name.
                bool bBatFileRes = CreateAndWriteBatFileToRegister(strArg, strRegAsmPath, ref strNewBatFilePath);

                if (bBatFileRes == true)
                {
                    strArg = strNewBatFilePath;
                }

                Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = strArg;

                if (m_PxLog != null)
                {
                    m_PxLog.WL("Cmd Line Args is:" + strArg);
                }

                // The process is started without waiting, so this method returns before the batch
                // file has run, and its outcome is not checked.
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
            }
            catch (Exception e)
            {
                string sEXP_MSG = "Error: ";
                sEXP_MSG += e.Message;
                sEXP_MSG += " Line: ";
                sEXP_MSG += e.Source;

                if (m_PxLog != null)
                {
                    m_PxLog.WL("-- Exception Rsd in RegisterExcelPlugin -- " + sEXP_MSG);
                }
            }

        }



        /// <summary>
        /// IN THIS FUNCTION,
        /// WE CONSTRUCT THE PATH TO REGASM.EXE
        /// </summary>
        public string GetRegAsmPath()
        {
            // Scans the framework folders as IsDOTNetInstalled does, but for RegAsm.exe, and
            // returns the full path of the first one at major version 2 or above; null means none
            // was found or reading failed.
            string val;
            string strRegAsmExePath;
            int nVersion = -1;

            try
            {
                if (m_PxLog != null)
                {
                    m_PxLog.WL("--- GetRegAsmPath BEGIN ---");
                }
                
                strRegAsmExePath = null;
                RegistryKey baseKey;
                RegistryKey key;

                baseKey = Registry.LocalMachine;

                if (baseKey != null)
                {
                    key = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework");
                    if (key != null)
                    {
                        val = key.GetValue("InstallRoot") as string;
                        key.Close();

                        string[] strFolders = Directory.GetDirectories(val);
                        string strRegAsmFileName;
                        strRegAsmFileName = "RegAsm.exe";

                        for (int i = 0; i < strFolders.Length; i++)
                        {
                            string s = strFolders[i];
                            s = s + "\\";
                            s += strRegAsmFileName;

                            if (File.Exists(s))
                            {
                                FileVersionInfo dnVersionInfo;

                                dnVersionInfo = FileVersionInfo.GetVersionInfo(s);
                                nVersion = dnVersionInfo.FileMajorPart;

                                if (m_PxLog != null)
                                {
                                    m_PxLog.WL("RegAsm.exe is found in: " + s + " Version: " + nVersion.ToString());
                                }

                                if (nVersion < 2)
                                {
                                    // As in IsDOTNetInstalled, a lower version only marks the flag
                                    // and the scan continues.
                                    m_bLowerVerDOTNetFnd = true;
                                }
                                else
                                {

                                    return s;

                                }
                            }

                        }
                        // Still null here, since no qualifying RegAsm.exe was found.
                        return strRegAsmExePath;

                    }
                    else
                    {
                        if (m_PxLog != null)
                        {
                            m_PxLog.WL("--- Base Reg Key NULL in ISDotNetInstalled ---");
                        }
                        return strRegAsmExePath;
                    }


                }
                else
                {
                    if (m_PxLog != null)
                    {
                        m_PxLog.WL("--- Base Reg Key NULL in ISDotNetInstalled ---");
                    }

                    return strRegAsmExePath;
                }
            }
            catch (Exception e)
            {
                string sEXP_MSG = "Error: ";
                sEXP_MSG += e.Message;
                sEXP_MSG += " Line: ";
                sEXP_MSG += e.Source;

                if (m_PxLog != null)
                {
                    m_PxLog.WL("-- Exception Rsd in GetRegAsmPath -- " + sEXP_MSG);
                }

                return null;
            }
        }




        /// <summary>
        /// WE NEED TO WRITE A BATCH FILE ELSE
        /// WHEN REGASM EXE IS CALLED FROM AN APP (ANY APP - MSEXCEPLUGIN.EXE/ TEST.EXE)
        /// REFERENCE ADDITION TO THAT APP/PROCESS - FAILS
        /// EVEN THO THE PROCESS TO SET REGISTRY KEYS
        /// </summary>
        /// <param name="strBatFilePath"></param>
        /// <param name="strRegAsmEXEPath"></param>
        /// <param name="strNewBatFilePath"></param>
        private bool CreateAndWriteBatFileToRegister(string strBatFilePath, string strRegAsmEXEPath, ref string strNewBatFilePath)
        {
            // Keeps the directory part of the given text and replaces its last backslash segment
            // with RegdExcel.bat, then writes into that file one command running RegAsm.exe on
            // MSExcelPlugin.exe. Returns true and sets strNewBatFilePath only when the file was
            // written.
            char[] sFormatArr = { '\\' };
            string sNewBatFilePath;

            try
            {
                sNewBatFilePath = null;

                if (m_PxLog != null)
                {
                    m_PxLog.WL("-- CreateAndWriteBatFileToRegister BEGIN ---");
                }

                // Splitting C:\Tools\run.bat x on backslash gives C:, Tools and run.bat x, so any
                // arguments after the last backslash are dropped with the file name; a null input
                // throws here and the method returns false.
                string[] sDirArr = strBatFilePath.Split(sFormatArr);
                int n = sDirArr.Length;

                // HARD CODE PLACED TO HAVE A DIFFERENT BAT FILE
                // AS PROTECTED SHEET WHICH IS CURRENTLY OPEN
                // MIGHT BE WRITING TO THE EXISTING BATFILE
                // DOTNET REGASM MIGHT BE HANGING ON THAT LOCK
                sDirArr[n - 1] = "RegdExcel.bat";

                // Rejoins the segments with a backslash between each pair but none after the last,
                // giving C:\Tools\RegdExcel.bat for the example above; input with no backslash
                // yields just RegdExcel.bat, a relative path.
                for (int i = 0; i < sDirArr.Length; i++)
                {
                    string strTemp = sDirArr[i];

                    if (i < sDirArr.Length - 1)
                    {
                        strTemp += "\\";
                    }

                    sNewBatFilePath += strTemp;
                }

                string sWriteContent = null;
                // The RegAsm path is wrapped in quotes so a path with spaces stays one token; the
                // written line is the quoted path, a space, and MSExcelPlugin.exe with no
                // directory.
                strRegAsmEXEPath = "\"" + strRegAsmEXEPath;
                strRegAsmEXEPath += "\" ";

                // hard code MSExcelPlugin.exe
                sWriteContent = strRegAsmEXEPath + "MSExcelPlugin.exe";

                // Create followed by Close makes sure the file exists and is empty; CreateText
                // then writes it anew, so any earlier RegdExcel.bat content is replaced.
                FileInfo fileInfo = new FileInfo(sNewBatFilePath);
                FileStream oStream = fileInfo.Create();
                oStream.Close();

                StreamWriter oContents = fileInfo.CreateText();
                oContents.WriteLine(sWriteContent);
                oContents.Close();
                strNewBatFilePath = sNewBatFilePath;

                if (m_PxLog != null)
                {
                    m_PxLog.WL("--- New Bat FilePath:" + strNewBatFilePath);
                }

                return true;
            }
            catch (Exception e)
            {
                string sEXP_MSG = "Error: ";
                sEXP_MSG += e.Message;
                sEXP_MSG += " Line: ";
                sEXP_MSG += e.Source;

                if (m_PxLog != null)
                {
                    m_PxLog.WL("-- Exception Rsd in CreateAndWriteBatFileToRegister -- " + sEXP_MSG);
                }
                // On failure strNewBatFilePath is left as the caller passed it.
                return false;
            }
        }
        #endregion
    }
}
