// Stand-in for the data side of the host contact manager's API (namespaces Act.Framework.*).
// The host is a commercial desktop program that no registry serves; this holds only the types
// and members that the plug-in calls. The database is a contacts file kept in memory, and each
// call that stores something prints one line saying what it stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Act.Framework.Activities;
using Act.Framework.CalendarDelegates;
using Act.Framework.Contacts;
using Act.Framework.Histories;
using Act.Framework.Lookups;
using Act.Framework.Notes;
using Act.Framework.SupplementalFiles;

namespace Act.Framework
{
    public class ActFramework
    {
        internal readonly List<Contact> AllContacts = new List<Contact>();
        internal readonly List<Note> AllNotes = new List<Note>();
        internal readonly List<History> AllHistories = new List<History>();
        internal readonly List<ActivityTemplate> AllActivities = new List<ActivityTemplate>();

        public ActFramework()
        {
            Contacts = new ContactManager(this);
            Notes = new NoteManager(this);
            Lookups = new LookupManager(this);
            Activities = new ActivityManager(this);
            Histories = new HistoryManager(this);
        }

        public ContactManager Contacts { get; }
        public NoteManager Notes { get; }
        public LookupManager Lookups { get; }
        public ActivityManager Activities { get; }
        public CalendarDelegateManager CalendarDelegates { get; } = new CalendarDelegateManager();
        public SupplementalFileManager SupplementalFileManager { get; } = new SupplementalFileManager();
        public HistoryManager Histories { get; }
        public ActDatabase ActDatabase { get; private set; }
        public User CurrentUser { get; private set; }
        public bool IsLoggedOn { get; private set; }

        /// <summary>
        /// Opens the contacts file as the database, one contact a line: its SysID, a space and its
        /// edit date. The logged-on user is the system's user. A file that can't be read throws
        /// and leaves the framework logged off.
        /// </summary>
        public void LogOn(string sDatabasePath)
        {
            AllContacts.AddRange(File.ReadAllLines(sDatabasePath).Select(l => l.Trim()).Where(l => l.Length > 0)
                .Select(l => new Contact(new Guid(l.Substring(0, l.IndexOf(' '))), DateTime.Parse(l.Substring(l.IndexOf(' ') + 1))))
                .ToList());
            ActDatabase = new ActDatabase { DatabasePath = Path.GetFullPath(sDatabasePath) };
            CurrentUser = new User { UserLogOn = Environment.UserName };
            IsLoggedOn = true;
            Console.WriteLine("host: logged on as " + CurrentUser.UserLogOn + " to " + ActDatabase.DatabasePath + " (" + AllContacts.Count + " contacts)");
        }
    }

    public class ActDatabase
    {
        public string DatabasePath { get; internal set; }
    }

    public class User
    {
        public string UserLogOn { get; internal set; }
    }

    public class ContactManager
    {
        private readonly ActFramework m_Framework;

        internal ContactManager(ActFramework framework)
        {
            m_Framework = framework;
        }

        /// <summary>
        /// The contacts whose SysIDs are given, in the database's order; unknown ids are skipped.
        /// </summary>
        public ContactList GetContactsByID(object sortCriteria, Guid[] ids)
        {
            return new ContactList(m_Framework.AllContacts.Where(c => ids.Contains(c.ID)));
        }

        public ContactList GetContactAsContactList(Contact contact)
        {
            return new ContactList(new[] { contact });
        }
    }

    public class NoteManager
    {
        private readonly ActFramework m_Framework;

        internal NoteManager(ActFramework framework)
        {
            m_Framework = framework;
        }

        public Note CreateNote(NoteType type, string text, DateTime date, bool isPrivate, Contact contact)
        {
            return new Note(m_Framework, type, text, date, contact);
        }
    }

    public class LookupManager
    {
        private readonly ActFramework m_Framework;

        internal LookupManager(ActFramework framework)
        {
            m_Framework = framework;
        }

        /// <summary>
        /// The stand-in's contacts have one field to look up by, the edit date.
        /// </summary>
        public CriteriaColumn GetCriteriaColumn(string name, bool isContactField)
        {
            if (name != "TBL_CONTACT.EDITDATE")
            {
                throw new ArgumentException("Unknown column " + name);
            }
            return new CriteriaColumn();
        }

        /// <summary>
        /// The contacts that meet every criterion.
        /// </summary>
        public ContactLookup LookupContactsReplace(Criteria[] criteria, bool includePrivate, bool includeUsers)
        {
            return new ContactLookup(new ContactList(m_Framework.AllContacts.Where(c => criteria.All(cr => cr.Matches(c)))));
        }
    }

    public class ActivityManager
    {
        private readonly ActFramework m_Framework;

        internal ActivityManager(ActFramework framework)
        {
            m_Framework = framework;
        }

        public ActivityType GetDefaultActivityType()
        {
            return new ActivityType("Call");
        }

        public ActivityType GetActivityType(string name)
        {
            return new ActivityType(name);
        }

        public ActivityTemplate CreateActivity(ActivityType type)
        {
            return new ActivityTemplate(m_Framework, type);
        }

        public ActivityPriority GetActivityPriority(string name)
        {
            if (!Enum.IsDefined(typeof(ActivityPriority), name))
            {
                throw new ArgumentException("Unknown priority " + name);
            }
            return (ActivityPriority)Enum.Parse(typeof(ActivityPriority), name);
        }

        public ActivityList GetActivityInstancesByActivityId(Guid[] ids)
        {
            return new ActivityList(m_Framework.AllActivities.Where(a => ids.Contains(a.ActivityId)));
        }

        public ActivityList GetAlarmedActivities()
        {
            return new ActivityList(m_Framework.AllActivities.Where(a => a.IsAlarmed));
        }
    }

    public class HistoryManager
    {
        private readonly ActFramework m_Framework;

        internal HistoryManager(ActFramework framework)
        {
            m_Framework = framework;
        }

        public void CreateHistory(ContactList contacts, Guid activityId, HistoryType type, bool isPrivate, DateTime startTime, DateTime endTime, string regarding, string details, Attachment attachment)
        {
            m_Framework.AllHistories.Add(new History { Contacts = contacts, Type = type, Regarding = regarding, Attachment = attachment });
            Console.WriteLine("host: history " + type.Type + " '" + attachment.DisplayName + "' saved on contact " + string.Join(",", contacts.Select(c => c.ID)) + ": " + regarding);
        }
    }
}

namespace Act.Framework.Contacts
{
    public class Contact
    {
        internal Contact(Guid id, DateTime editDate)
        {
            ID = id;
            EditDate = editDate;
        }

        public Guid ID { get; }
        public DateTime EditDate { get; }
    }

    public class ContactList : List<Contact>
    {
        internal ContactList(IEnumerable<Contact> contacts) : base(contacts)
        {
        }
    }
}

namespace Act.Framework.Notes
{
    public enum SystemNoteType
    {
        General,
    }

    public class NoteType
    {
        public NoteType(SystemNoteType type)
        {
            Type = type;
        }

        public SystemNoteType Type { get; }
    }

    public class Note
    {
        private readonly ActFramework m_Framework;
        private readonly NoteType m_Type;
        private readonly string m_Text;
        private readonly Contact m_Contact;

        internal Note(ActFramework framework, NoteType type, string text, DateTime date, Contact contact)
        {
            m_Framework = framework;
            m_Type = type;
            m_Text = text;
            m_Contact = contact;
        }

        public void Update()
        {
            if (!m_Framework.AllNotes.Contains(this))
            {
                m_Framework.AllNotes.Add(this);
            }
            Console.WriteLine("host: note " + m_Type.Type + " saved on contact " + m_Contact.ID + ": " + m_Text);
        }
    }
}

namespace Act.Framework.Lookups
{
    public enum LogicalOperator
    {
        None,
        AND,
    }

    public enum OperatorEnum
    {
        GreaterThanEqualTo,
    }

    public class CriteriaColumn
    {
        internal CriteriaColumn()
        {
        }
    }

    public class Criteria
    {
        private readonly string m_Value;

        public Criteria(LogicalOperator logicalOperator, int openParentheses, int closeParentheses, CriteriaColumn column, OperatorEnum op, string value)
        {
            LogicalOperator = logicalOperator;
            m_Value = value;
        }

        public LogicalOperator LogicalOperator { get; set; }

        /// <summary>
        /// The column is the edit date, the one that GetCriteriaColumn knows, and the operator
        /// the one that OperatorEnum holds.
        /// </summary>
        internal bool Matches(Contact contact)
        {
            return contact.EditDate >= DateTime.Parse(m_Value);
        }
    }

    public class ContactLookup
    {
        internal ContactLookup(ContactList contacts)
        {
            Contacts = contacts;
        }

        public ContactList Contacts { get; }
    }
}

namespace Act.Framework.Activities
{
    public enum ActivityPriority
    {
        Normal,
        High,
        Low,
    }

    public class ActivityType
    {
        internal ActivityType(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class ActivityTemplate
    {
        private readonly ActFramework m_Framework;

        internal ActivityTemplate(ActFramework framework, ActivityType type)
        {
            m_Framework = framework;
            Type = type;
        }

        public Guid ActivityId { get; } = Guid.NewGuid();
        public ActivityType Type { get; set; }
        public CalendarDelegateGrantor Organizer { get; set; }
        public string Regarding { get; set; }
        public bool IsTimeless { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Location { get; set; }
        public ActivityPriority Priority { get; set; }
        public bool IsAlarmed { get; set; }
        public int LeadMinutes { get; set; }
        public ContactList ActivityContacts { get; } = new ContactList(new Contact[0]);

        public void Update()
        {
            if (!m_Framework.AllActivities.Contains(this))
            {
                m_Framework.AllActivities.Add(this);
            }
            Console.WriteLine("host: activity " + ActivityId + " saved: " + Type.Name + " '" + Regarding + "' " + StartTime + " - " + EndTime
                + (IsTimeless ? " timeless" : "") + " at '" + Location + "', " + Priority + (IsAlarmed ? ", alarm " + LeadMinutes + " min" : "")
                + (Organizer != null ? ", organizer " + Organizer.AccessorId : "") + ", contacts " + string.Join(",", ActivityContacts.Select(c => c.ID)));
        }
    }

    public class ActivityList : List<ActivityTemplate>
    {
        internal ActivityList(IEnumerable<ActivityTemplate> activities) : base(activities)
        {
        }
    }
}

namespace Act.Framework.CalendarDelegates
{
    public class CalendarDelegateGrantor
    {
        internal CalendarDelegateGrantor(Guid accessorId)
        {
            AccessorId = accessorId;
        }

        public Guid AccessorId { get; }
    }

    /// <summary>
    /// The stand-in has one user, who grants every accessor.
    /// </summary>
    public class CalendarDelegateManager
    {
        public CalendarDelegateGrantor GetCalendarDelegateGrantorByAccessorId(Guid accessorId)
        {
            return new CalendarDelegateGrantor(accessorId);
        }
    }
}

namespace Act.Framework.SupplementalFiles
{
    public enum AttachmentMate
    {
        LinkedOriginal,
    }

    public class Attachment
    {
        internal Attachment(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; }
    }

    public class SupplementalFileManager
    {
        public Attachment CreateAttachment(AttachmentMate mate, string path, string displayName, bool copy)
        {
            return new Attachment(displayName);
        }
    }
}

namespace Act.Framework.Histories
{
    public enum SystemHistoryType
    {
        Attachment,
    }

    public class HistoryType
    {
        public HistoryType(SystemHistoryType type)
        {
            Type = type;
        }

        public SystemHistoryType Type { get; }
    }

    internal class History
    {
        public ContactList Contacts;
        public HistoryType Type;
        public string Regarding;
        public Attachment Attachment;
    }
}
