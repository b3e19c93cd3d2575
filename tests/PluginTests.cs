using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Act.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the plug-in in the stand-in host as its program does, plays the client's commands
    /// through the window's label and button, and reads what the host prints.
    /// </summary>
    public class PluginTests
    {
        const string Id1 = "6f1c2a3e-0000-4000-8000-000000000001";
        const string Id2 = "6f1c2a3e-0000-4000-8000-000000000002";
        const string Id3 = "6f1c2a3e-0000-4000-8000-000000000003";
        const string Accessor = "6f1c2a3e-0000-4000-8000-0000000000aa";
        const string AddActivity = "ADDACTIVITY|" + Id2 + "|" + Accessor + "|Meeting|True|Review|False|2024-07-01 10:00|2024-07-01 11:00|Room 1|High|15";

        /// <summary>
        /// Reads its lines one by one when the host asks, so a line may use what the ones before
        /// it did.
        /// </summary>
        class Commands : TextReader
        {
            /// <summary>
            /// Each entry is called only when dequeued, so a line is built after the earlier lines
            /// have run.
            /// </summary>
            readonly Queue<Func<string>> m_Lines;

            public Commands(IEnumerable<Func<string>> lines)
            {
                m_Lines = new Queue<Func<string>>(lines);
            }

            public override string ReadLine()
            {
                // Null ends the loop in Program.Play, which then unloads the plug-in.
                return m_Lines.Count > 0 ? m_Lines.Dequeue()() : null;
            }
        }

        /// <summary>
        /// A new GUID in the name gives every test run its own file. GetTempPath is absolute, so
        /// the host's GetFullPath gives the same string back, which AnswersLoginDatabaseAndUser
        /// relies on.
        /// </summary>
        static readonly string ContactsFile = Path.Combine(Path.GetTempPath(), "PluginTests-" + Guid.NewGuid() + ".txt");

        static PluginTests()
        {
            // Edit dates lie in January, June and September, so a lookup from 2024-05-01 onward
            // matches Id2 and Id3 but not Id1.
            File.WriteAllLines(ContactsFile, new[] { Id1 + " 2024-01-10", Id2 + " 2024-06-01", Id3 + " 2024-09-15" });
        }

        static List<string> Run(string sContactsFile, Action<ActApplication> before, params Func<ActApplication, string>[] lines)
        {
            TextWriter oldOut = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // Start logs on, loads the plug-in and shows Id1, the first contact, so every run
                // begins in the contact detail view.
                ActApplication app = ActHost.Program.Start(new[] { sContactsFile, typeof(PxAct7PluginEx.FrmActWrapper).Assembly.Location });
                before?.Invoke(app);
                // Drops what Start and the before hook printed, so output[0] is the first line
                // Play prints.
                output.GetStringBuilder().Clear();
                ActHost.Program.Play(app, new Commands(lines.Select(l => (Func<string>)(() => l(app)))));
            }
            finally
            {
                // Restored in finally so a failing start does not leave the console captured for
                // later tests.
                Console.SetOut(oldOut);
            }
            // Every printed line ends in a newline, so the split leaves one empty string at the
            // end, which the next line removes.
            List<string> printed = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None).ToList();
            printed.RemoveAt(printed.Count - 1);
            return printed;
        }

        /// <summary>
        /// What the host printed while the plug-in ran the command, whose text stays in the label.
        /// </summary>
        static List<string> Effects(List<string> output, string sCommand)
        {
            // The first line equal to the command is where the label was printed after its click.
            int nEnd = output.IndexOf(sCommand);
            // The search goes back from nEnd and skips the command's own line. It stops at the
            // previous reply, so the range is the host lines in between. When no such line exists
            // it gives -1, and the range starts at 0.
            int nStart = output.FindLastIndex(nEnd, l => !l.StartsWith("host:") && l != sCommand) + 1;
            return output.GetRange(nStart, nEnd - nStart);
        }

        static List<string> Run(params string[] lines)
        {
            return Run(ContactsFile, null, lines.Select(l => (Func<ActApplication, string>)(app => l)).ToArray());
        }

        [Fact]
        public void ShowsContactsListsAndLookups()
        {
            string[] commands =
            {
                "SHOWCONTACTLIST|" + Id2 + "|" + Id3,
                "SHOWCONTACT|" + Id3 + "|0|2024-01-01",
                "SHOWCONTACT|" + Id1 + "|1|2024-05-01",
                "SHOWCONTACTWITHOUTREFRESH|" + Id1 + "|1",
            };
            List<string> output = Run(commands);

            // Expected host lines for the list command, in the order they are printed.
            Assert.Equal(new[] { "host: lookup of 1 contacts: " + Id2, "host: lookup of 2 contacts: " + Id2 + "," + Id3, "host: views refreshed", "host: view Act.UI.IContactListView" },
                Effects(output, commands[0]));
            Assert.Equal(new[] { "host: views refreshed", "host: contact " + Id3 + " shown", "host: view Act.UI.IContactDetailView" }, Effects(output, commands[1]));
            // The third field 1 and the date 2024-05-01 give a lookup of Id2 and Id3, the contacts
            // edited on or after that day.
            Assert.Equal(new[] { "host: views refreshed", "host: lookup of 2 contacts: " + Id2 + "," + Id3, "host: view Act.UI.IContactListView" }, Effects(output, commands[2]));
            Assert.Equal("host: navigated to contact " + Id1, Effects(output, commands[3]).Last());
        }

        [Fact]
        public void MistakesChangeNothing()
        {
            List<string> output = Run(
                "SHOWCONTACT|not-a-guid|0|2024-01-01",
                "SHOWCONTACTLIST|not-a-guid",
                AddActivity.Replace("|True|", "|1|"),
                "ENDACTIVITY",
                "SHOWACTIVITY");

            // A malformed GUID, "1" where the add command expects True, and ending or showing an
            // activity when none was added must print nothing but the unload line.
            Assert.DoesNotContain(output, l => l.StartsWith("host:") && !l.StartsWith("host: plug-in unloaded"));
        }

        [Fact]
        public void AnswersLoginDatabaseAndUser()
        {
            List<string> output = Run("ISLOGIN", "GETCURRENTDBPATH", "GETCURRENTACTUSER");
            Assert.Equal(new[] { "1", ContactsFile, Environment.UserName }, output.Where(l => !l.StartsWith("host:")));

            // A missing file makes LogOn throw before IsLoggedOn is set and leaves no contacts, so
            // Start shows none and the plug-in has no contact to report.
            output = Run(Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid()), null, app => "ISLOGIN", app => "GETCURRENTDBPATH", app => "GETDATA|1");
            Assert.Equal(new[] { "0", "", "" }, output.Where(l => !l.StartsWith("host:")));
        }

        [Fact]
        public void RecordsNotesAndAttachmentsOnThePickedContact()
        {
            List<string> output = Run("GETDATA|1", "SETNOTES|Called back", @"SETATTACHMENTS|C:\Docs\offer.txt");

            // The first reply is Id1, the contact Start showed. The plug-in was already loaded
            // then, so it saw that view change.
            Assert.Equal(Id1, output[0]);
            Assert.Contains("host: note General saved on contact " + Id1 + ": Called back", output);
            Assert.Contains(@"host: history Attachment 'offer.txt' saved on contact " + Id1 + @": C:\Docs\offer.txt", output);
        }

        [Fact]
        public void PicksTheSelectedContactInTheListView()
        {
            // Selects Id3 before any command. The list command then makes the list view current,
            // and GETDATA answers with the selected contact, not the current one.
            List<string> output = Run(ContactsFile,
                app => app.ContactListView.SelectedContacts = app.ActFramework.Contacts.GetContactsByID(null, new[] { new Guid(Id3) }),
                app => "SHOWCONTACTLIST|" + Id2, app => "GETDATA|1");
            Assert.Equal(Id3, output.Last(l => !l.StartsWith("host:")));
        }

        [Fact]
        public void AddsShowsConfirmsAndSchedulesActivities()
        {
            // Built lazily, because the alarmed activity exists only after the add command has
            // run.
            Func<ActApplication, string> confirm = app => "CONFIRMACTIVITY|" + app.ActFramework.Activities.GetAlarmedActivities()[0].ActivityId;
            List<string> output = Run(ContactsFile, null,
                app => AddActivity, app => "ENDACTIVITY", app => "SHOWACTIVITY", confirm, app => "EDITACTIVITY");

            Assert.Contains(output, l => l.StartsWith("host: activity ") && l.EndsWith(" saved: Meeting 'Review' " + DateTime.Parse("2024-07-01 10:00") + " - " + DateTime.Parse("2024-07-01 11:00")
                + " at 'Room 1', High, alarm 15 min, organizer " + Accessor + ", contacts " + Id2));
            Assert.Equal(3, output.Count(l => l.StartsWith("host: activity dialog for ")));
            Assert.Equal(new[] { AddActivity, "ENDACTIVITY", "SHOWACTIVITY", "1", "EDITACTIVITY" }, output.Where(l => !l.StartsWith("host:")));
            Assert.Contains(output, l => l.StartsWith("host: activity ") && l.Contains(" saved: Call "));

            // The dialog answers Cancel here. The expected effect is a deletion, and the confirm
            // command replies 0.
            output = Run(ContactsFile, app => app.UIActivityManager.DialogAnswer = DialogResult.Cancel, app => AddActivity, confirm);
            Assert.Contains(output, l => l.StartsWith("host: activity ") && l.EndsWith(" deleted"));
            Assert.Equal(new[] { AddActivity, "0" }, output.Where(l => !l.StartsWith("host:")));
        }

        [Fact]
        public void ActivatesTheHostWindow()
        {
            Assert.Contains("host: window activated", Run("ACTIVATEACT"));
        }
    }
}
