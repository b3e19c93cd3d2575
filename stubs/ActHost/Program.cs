// Stand-in for the host contact manager's program, which loads the plug-in; the host itself is
// a commercial desktop program that is not rebuilt. Start: ActHost.exe <contacts file> <plug-in dll>.
// It also plays the client program that drives the plug-in's window: each line of standard
// input is written into the window's label, its button is clicked, and the label is printed.
using System;
using System.IO;
using System.Windows.Forms;
using Act.Framework;
using Act.UI;

namespace ActHost
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Play(Start(args), Console.In);
        }

        /// <summary>
        /// Logs on to the contacts file (without a readable one the host stays logged off),
        /// loads the plug-in and shows the first contact.
        /// </summary>
        public static ActApplication Start(string[] args)
        {
            ActFramework framework = new ActFramework();
            try
            {
                framework.LogOn(args[0]);
            }
            catch (Exception e)
            {
                Console.WriteLine("host: logged off: " + e.Message);
            }
            ActApplication app = new ActApplication(framework);
            app.Show();
            app.LoadPlugin(args[1]);
            if (framework.AllContacts.Count > 0)
            {
                app.UIContactManager.ShowContact(framework.AllContacts[0]);
            }
            return app;
        }

        /// <summary>
        /// Writes each line into the plug-in window's label, clicks its button and prints the
        /// label; at the end unloads the plug-in and closes.
        /// </summary>
        public static void Play(ActApplication app, TextReader commands)
        {
            Form form = Application.OpenForms["FrmActWrapper"];
            Control label = form.Controls["lblData"];
            Button button = (Button)form.Controls["btnAddData2Act7"];
            string sLine;
            Application.DoEvents();
            while ((sLine = commands.ReadLine()) != null)
            {
                label.Text = sLine;
                button.PerformClick();
                Application.DoEvents();
                Console.WriteLine(label.Text);
            }
            app.UnloadPlugin();
            app.Close();
        }
    }
}
