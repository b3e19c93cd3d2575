/*
 * Appends timestamped entries to a text log, rolling it over to a second file once it reaches a
 * size limit. The constructor opens the file in append mode, creating its directory if needed. WL
 * checks the size, writes one entry and flushes it, while CloseLog or the finalizer closes the
 * writer. m_bLogFileOpen records whether the writer is open, and the rollover relies on it to
 * close and reopen the file around the copy. Every public method reports failure by returning
 * false instead of throwing.
 */
using System;
using System.IO;

namespace VerifyTLB
{
    public class CPxLog
    {

        /// <summary>
        /// An empty path opens nothing; WL then fails on the missing writer and returns false for
        /// every call.
        /// </summary>
        public CPxLog(string sLogFilePath)
        {
            this.LogFilePath = sLogFilePath;
            if (sLogFilePath.Length == 0)
            {
                return;

            }
            this.OpenLog();

        }

        ~CPxLog()
        {
            this.CloseLog();
        }

        public string LogFilePath
        {
            get { return m_sLogFilePath; }
            set { m_sLogFilePath = value; }
        }

        public bool OpenLog()
        {
            try
            {
                if (this.LogFilePath.Length == 0)
                {
                    return false;

                }
                string sTemp = this.LogFilePath;
                // The directory is the text before the last backslash; a path with no backslash
                // makes Substring throw and OpenLog return false.
                int iLastDelimiter = sTemp.Trim().LastIndexOf("\\");
                string sDirectoryName = sTemp.Trim().Substring(0, iLastDelimiter);

                if (!this.CheckDirectory(sDirectoryName))
                {
                    return false;
                }

                try
                {
                    m_swLogFile = new StreamWriter(this.LogFilePath, true);
                }
                catch
                {
                    // If opening fails, any writer this object still holds is closed and the open
                    // is tried once more; a second failure goes to the outer catch and returns
                    // false.
                    this.CloseLog();
                    m_swLogFile = new StreamWriter(this.LogFilePath, true);
                }
                m_bLogFileOpen = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool WL(string sLogText)
        {
            int iPos = -1;
            string sDate, sNonDateString;
            bool bRes;

            try
            {
                iPos = -1;
                // Rollover is checked before each entry is written, so the file can pass the limit
                // by one entry.
                this.CheckFileSizeNOverRoll(this.LogFilePath);

                sDate = (DateTime.Now).ToLongDateString();
                sNonDateString = sDate;

                // The long date text is cut after its first comma, keeping three characters, and
                // then two characters after the next space. Which pieces these are depends on the
                // current culture's long date pattern, and a layout that makes Substring throw
                // makes WL return false without writing.
                iPos = sDate.IndexOf(",");
                sNonDateString = sDate.Substring(iPos + 2, 3) + " ";
                sDate = sDate.Substring(iPos + 2);

                iPos = sDate.IndexOf(" ");
                sNonDateString = sNonDateString + sDate.Substring(iPos + 1, 2) + " ";
                sNonDateString = sNonDateString + (DateTime.Now).ToLongTimeString();

                // Each entry is followed by two extra line breaks, and Flush puts it on disk at
                // once.
                m_swLogFile.WriteLine(" Mode 0 -- " + sNonDateString + "  # " + sLogText + "\r\n\r\n");
                m_swLogFile.Flush();
                bRes = true;
            }
            catch
            {
                bRes = false;
            }

            return bRes;

        }

        public bool CloseLog()
        {
            try
            {
                if (m_bLogFileOpen)
                {
                    // The flag is cleared before Close, so a Close that throws still leaves the
                    // log marked as closed.
                    m_bLogFileOpen = false;
                    m_swLogFile.Close();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// When the file reaches 512000 bytes it is closed, copied to a name ending in 1.log,
        /// overwriting any earlier copy, then deleted and reopened empty.
        /// </summary>
        private bool CheckFileSizeNOverRoll(string sLogFile)
        {
            long iLogFileSize;
            string sLogFile1;
            try
            {
                FileInfo objFileInfo = new FileInfo(sLogFile);
                if (objFileInfo.Exists == true)
                {
                    // The limit is 500 × 1024 bytes.
                    if ((iLogFileSize = objFileInfo.Length) >= 512000)
                    {

                        sLogFile1 = sLogFile;
                        // Every ".log" in the path is replaced, so C:\Logs\app.log copies to
                        // C:\Logs\app1.log.
                        sLogFile1 = sLogFile1.Replace(".log", "1.log");

                        // Closed first: the open writer would keep the copy from reading it.
                        this.CloseLog();
                        File.Copy(sLogFile, sLogFile1, true);

                        objFileInfo.Delete();
                        this.OpenLog();
                    }
                }
                return true;
            }
            catch
            {
                // A failed copy leaves the file as it was; writing goes on in it.
                if (!m_bLogFileOpen)
                {
                    this.OpenLog();
                }
                return false;
            }
        }

        private bool CheckDirectory(string sDirectoryName)
        {
            try
            {
                // CreateDirectory also makes any missing parent folders.
                if (!Directory.Exists(sDirectoryName))
                {
                    Directory.CreateDirectory(sDirectoryName);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Private data Members
        private string m_sLogFilePath = string.Empty;
        /// <summary>
        /// True only between a successful OpenLog and the next CloseLog.
        /// </summary>
        private bool m_bLogFileOpen;
        private StreamWriter m_swLogFile;
    }
}
