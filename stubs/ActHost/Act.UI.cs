// Stand-in for the user-interface side of the host contact manager's API (namespace Act.UI).
// The host is a commercial desktop program that no registry serves; this holds only the types
// and members that the plug-in calls. Its main window is an empty form with a current view, a
// current contact and a current contact list; each call that changes what it shows, or stores
// something, prints one line saying what it did.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Act.Framework;
using Act.Framework.Activities;
using Act.Framework.Contacts;
using Act.Framework.Lookups;

namespace Act.UI
{
    /// <summary>
    /// What the host calls on a plug-in that it loads.
    /// </summary>
    public interface IPlugin
    {
        void OnLoad(ActApplication application);
        void OnUnLoad();
    }

    public interface IProvideSelectedContacts
    {
        ContactList GetSelectedContacts();
    }

    public class ActApplication : Form
    {
        public const string ContactDetailView = "Act.UI.IContactDetailView";
        public const string ContactListViewName = "Act.UI.IContactListView";

        private IPlugin m_Plugin;

        public ActApplication(ActFramework framework)
        {
            ActFramework = framework;
            UILookupManager = new UILookupManager(this);
            UIContactManager = new UIContactManager(this);
            UIActivityManager = new UIActivityManager(this);
            Text = "Contact manager";
        }

        public ActFramework ActFramework { get; }
        public ApplicationState ApplicationState { get; } = new ApplicationState();
        public UILookupManager UILookupManager { get; }
        public UIContactManager UIContactManager { get; }
        public UIActivityManager UIActivityManager { get; }
        public ContactListView ContactListView { get; } = new ContactListView();
        public string CurrentViewName { get; private set; }
        public event EventHandler CurrentViewChanged;

        /// <summary>
        /// The list view provides the selected contacts; the detail view has no such part here.
        /// </summary>
        public object CurrentView
        {
            get { return CurrentViewName == ContactListViewName ? ContactListView : null; }
        }

        public void RefreshLoadedViews()
        {
            Console.WriteLine("host: views refreshed");
        }

        /// <summary>
        /// Without a window manager the form's own activation shows nothing, so it is said.
        /// </summary>
        public new void Activate()
        {
            base.Activate();
            Console.WriteLine("host: window activated");
        }

        internal void ShowView(string name)
        {
            CurrentViewName = name;
            Console.WriteLine("host: view " + name);
            CurrentViewChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Creates the class of the plug-in assembly that implements IPlugin and hands it this
        /// application.
        /// </summary>
        internal void LoadPlugin(string path)
        {
            Type type = Assembly.LoadFrom(path).GetTypes().First(t => typeof(IPlugin).IsAssignableFrom(t) && !t.IsAbstract);
            m_Plugin = (IPlugin)Activator.CreateInstance(type);
            m_Plugin.OnLoad(this);
            Console.WriteLine("host: plug-in " + type.FullName + " loaded");
        }

        internal void UnloadPlugin()
        {
            m_Plugin.OnUnLoad();
            Console.WriteLine("host: plug-in unloaded");
        }
    }

    public class ApplicationState
    {
        public Contact CurrentContact { get; internal set; }
        public ContactList CurrentContactList { get; internal set; }
    }

    /// <summary>
    /// The contact list view. Nothing is selected in it unless a test selects contacts.
    /// </summary>
    public class ContactListView : IProvideSelectedContacts
    {
        public ContactList SelectedContacts { get; set; } = new ContactList(new Contact[0]);

        public ContactList GetSelectedContacts()
        {
            return SelectedContacts;
        }
    }

    public class UILookupManager
    {
        private readonly ActApplication m_App;

        internal UILookupManager(ActApplication app)
        {
            m_App = app;
        }

        public void LookupContacts(ContactList contacts)
        {
            m_App.ApplicationState.CurrentContactList = contacts;
            Console.WriteLine("host: lookup of " + contacts.Count + " contacts: " + string.Join(",", contacts.Select(c => c.ID)));
        }

        public void LookupContacts(ContactLookup lookup, bool addToHistory)
        {
            LookupContacts(lookup.Contacts);
        }

        public void LookupAllContacts()
        {
            LookupContacts(new ContactList(m_App.ActFramework.AllContacts));
        }

        public void LookupContactsAndNavigate(ContactList contacts, Contact contact)
        {
            LookupContacts(contacts);
            m_App.ApplicationState.CurrentContact = contact;
            Console.WriteLine("host: navigated to contact " + contact.ID);
        }
    }

    public class UIContactManager
    {
        private readonly ActApplication m_App;

        internal UIContactManager(ActApplication app)
        {
            m_App = app;
        }

        public void ShowContact(Contact contact)
        {
            Console.WriteLine("host: contact " + contact.ID + " shown");
            m_App.ApplicationState.CurrentContact = contact;
            m_App.ShowView(ActApplication.ContactDetailView);
        }

        public void ShowListView()
        {
            m_App.ShowView(ActApplication.ContactListViewName);
        }
    }

    public class UIActivityManager
    {
        private readonly ActApplication m_App;

        internal UIActivityManager(ActApplication app)
        {
            m_App = app;
        }

        /// <summary>
        /// What the activity dialog answers: OK unless a test sets Cancel.
        /// </summary>
        public DialogResult DialogAnswer { get; set; } = DialogResult.OK;

        public DialogResult EditActivity(ActivityTemplate activity, bool isNew)
        {
            Console.WriteLine("host: activity dialog for " + activity.ActivityId + " answered " + DialogAnswer);
            return DialogAnswer;
        }

        public void DeleteActivity(ActivityTemplate activity, bool deleteSeries)
        {
            m_App.ActFramework.AllActivities.Remove(activity);
            Console.WriteLine("host: activity " + activity.ActivityId + " deleted");
        }

        /// <summary>
        /// Opens the dialog on a new activity of the type and saves it on OK.
        /// </summary>
        public void ScheduleNewActivity(ActivityType type)
        {
            ActivityTemplate activity = m_App.ActFramework.Activities.CreateActivity(type);
            if (EditActivity(activity, true) == DialogResult.OK)
            {
                activity.Update();
            }
        }
    }
}
