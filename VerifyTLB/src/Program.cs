/*
 * Runs the prerequisite checks with its console window hidden. When arguments are given it first
 * registers the Excel add-in, then warns if no suitable .NET Framework is found. It stops when
 * Excel is missing or older than major 11, and prompts for the PIA download when the Excel COM
 * test reports -2 or any step throws.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace VerifyTLB
{
    class Program
    {
        private BusinessClass m_BClass;

        [DllImport("User32.dll", SetLastError = true)]
        public static extern IntPtr FindWindow(string strClassName, string strWindowName);

        [DllImport("User32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, Int32 nCmdShow);

        static void Main(string[] args)
        {
            BusinessClass oBizClass = new BusinessClass();
            try
            {
                Console.Title = "VerifyTLBApplication";
                // The title is set first so FindWindow can locate this console by it; nCmdShow 0
                // hides the window.
                IntPtr handle = FindWindow(null, "VerifyTLBApplication");
                ShowWindow(handle, 0);


                oBizClass.InitializeBizClass();
                if (args.Length > 0)
                {
                    string strRegAsmPath = oBizClass.GetRegAsmPath();
                    oBizClass.RegisterExcelPlugin(args, strRegAsmPath);
                }

                if (oBizClass.IsDOTNetInstalled() == -1)
                {
                    oBizClass.WarnUserIfDotNetIsNotInstalled();
                }

                // Must precede IsTLBRegistered and the PIA prompt, because it stores the Excel
                // version that chooses the download link.
                if (oBizClass.GetXLVersion() == -1)
                {
                    return;
                }

                if (oBizClass.IsTLBRegistered() == -2)
                {
                    oBizClass.WarnUserToDownloadPIA();
                }

            }
            catch(Exception)
            {
                oBizClass.WarnUserToDownloadPIA();
            }
            
        }
    }
}
