/*
 * Lets a client drive the Act! host through this form: the client puts a '|'-separated command
 * into lblData's text and clicks btnAddData2Act7, whose handler splits the text and calls the
 * matching method, writing any result back into the same label. The methods share form state, so
 * call order matters. GETDATA stores the chosen contact in m_NewContact, which SETNOTES and
 * SETATTACHMENTS then write to. ADDACTIVITY records the new activity id in GuidArrActy,
 * ENDACTIVITY loads its instances into m_ActyList, and SHOWACTIVITY opens the first of them.
 * LOOKUPCONTACTS and CURRENTCONT hand off to CImportContact, which sends contact ids over a named
 * pipe.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PxAct7PluginEx
{
	/// <summary>
	/// Outcome of the last GETDATA or GETUserLogOnName command, kept through TransferStatus; only
	/// eGetDataFailure and eGetDataSuccess are ever assigned in this class.
	/// </summary>
	public enum enumTransferStatus
	{
		eFailure,
		eGetDataSuccess,
		eOpenNativeActWndSuccess,
		eRefreshActSuccess,
		eGetDataFailure,
		eOpenNativeActWndFailure,
		eRefreshActFailure,
	}
	
	/// <summary>
	/// Summary description for FrmActWrapper.	
	/// </summary>
	public class FrmActWrapper : System.Windows.Forms.Form
	{
		/// <summary>
		/// Separates the command from its arguments in the label text; it is the same character
		/// CImportContact uses between ids on the pipe.
		/// </summary>
		public const char PIPE = '|';
		public const string SHOWCONTACT = "SHOWCONTACT";
		public const string SHOWACTIVITY = "SHOWACTIVITY";
		public const string GETCURRENTDBPATH = "GETCURRENTDBPATH";
		public const string OPENNATIVEACTWND = "OPENNATIVEACTWND";
		public const string EDITACTIVITY = "EDITACTIVITY";
		public const string SETNOTES = "SETNOTES";
		public const string SETATTACHMENTS = "SETATTACHMENTS";
		public const string ACTIVATEACT = "ACTIVATEACT";
		public const string ISLOGIN = "ISLOGIN";
		public const string SHOWCONTACTWITHOUTREFRESH = "SHOWCONTACTWITHOUTREFRESH";
		public const string CONFIRMACTIVITY = "CONFIRMACTIVITY";
		public const string GETCURRENTACTUSER = "GETCURRENTACTUSER";

		public const string ADDACTIVITY = "ADDACTIVITY";
		public const string ENDACTIVITY = "ENDACTIVITY";
		public const string LOOKUPCONT = "LOOKUPCONTACTS";
		public const string CURRNTCONT = "CURRENTCONT";
		public const string SHOWCONTACTLIST = "SHOWCONTACTLIST";


		/// <summary>
		/// SHOWCONTACTLIST rejoins its arguments with this character before ShowContactList splits
		/// them again, so every guid is followed by one '#' and the last split entry is empty.
		/// </summary>
		public const char GUID_SEPARATOR = '#';
		/// <summary>
		/// The ActFramework instance of the host application
		/// </summary>

		public Act.Framework.ActFramework  ACTFM;
		private System.Windows.Forms.Button btnAddData2Act7;
		private System.Windows.Forms.Label lblData;
		/// <summary>
		/// The host ActApplication instance passed to the constructor
		/// </summary>
		private Act.UI.ActApplication  ACTAPP;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Set from the GETDATA argument with Convert.ToInt16; a non-numeric or out-of-range value
		/// throws, and the dispatcher's catch then skips GetData altogether.
		/// </summary>
		private int m_nTransferOutFnPrefix;
		private enumTransferStatus m_enTransferStatus;
		/// <summary>
		/// Stores information about the new contact
		/// </summary>
		private Act.Framework.Contacts.Contact  m_NewContact;
		private Act.Framework.Notes.Note m_Notes;
		/// <summary>
		/// GetData returns 0 and clears the label unless this is true; this class only reads it.
		/// </summary>
		public  bool bContDetViewflag = false;
		private Act.Framework.Lookups.ContactLookup m_Lookup;
		/// <summary>
		/// Filled by EndAddingActiestoAct; until then it is null, so ShowActivityToForeFront throws
		/// on it and returns false.
		/// </summary>
		public Act.Framework.Activities.ActivityList m_ActyList ;

		public enumTransferStatus TransferStatus
		{
			get
			{
				return m_enTransferStatus;
			}
			set
			{
				m_enTransferStatus = value;
			}
		}

		/// <summary>
		/// Id of the most recent activity created by AddActivitiesToAct, replaced on every call;
		/// before any ADDACTIVITY it holds a single Guid.Empty.
		/// </summary>
		private System.Guid [] GuidArrActy = new System.Guid[1];

		public FrmActWrapper(Act.UI.ActApplication APP)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ACTAPP = APP;
			// The framework is read once here, so every method works with the instance the host
			// had when the form was built.
			ACTFM=ACTAPP.ActFramework;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			btnAddData2Act7 = new System.Windows.Forms.Button();
			lblData = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnAddData2Act7
			// 
			btnAddData2Act7.Location = new System.Drawing.Point(16, 8);
			btnAddData2Act7.Name = "btnAddData2Act7";
			btnAddData2Act7.Size = new System.Drawing.Size(128, 16);
			btnAddData2Act7.TabIndex = 0;
			btnAddData2Act7.Text = "AddData2Act7!";
			btnAddData2Act7.Click += new System.EventHandler(btnAddData2Act7_Click);
			// 
			// lblData
			// 
			lblData.Location = new System.Drawing.Point(160, 16);
			lblData.Name = "lblData";
			lblData.Size = new System.Drawing.Size(120, 16);
			lblData.TabIndex = 1;
			// 
			// FrmActWrapper
			// 
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			ClientSize = new System.Drawing.Size(292, 75);
			this.Controls.Add(lblData);
			this.Controls.Add(btnAddData2Act7);
			this.Name = "FrmActWrapper";
			this.Text = "PxActPlugin";
			this.Load += new System.EventHandler(this.FrmActWrapper_Load_1);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Though the instance variable is named lblData, all we are doing is stuffing 
		/// the command and its arguments in there so that we can parse it at our own leisure.
		/// The client sets the label's text and clicks the button; where a command returns
		/// a value, it is written back to the label's text.
		/// 
		/// <b>INPUT PARAMS</b>
		/// The arguments are separated by '|'; the first one is the command constant.
		/// 
		///  SHOWCONTACTLIST|Contact SysID|Contact SysID|...
		///  	Looks up the contacts and shows the list view.
		///  SHOWCONTACT|Contact SysID|ShowLookup|EditDate
		///  	Refreshes Act and shows the contact, or when ShowLookup is not 0 looks up
		///  	the contacts edited since EditDate.
		///  SHOWCONTACTWITHOUTREFRESH|Contact SysID|ChangeToContactDetailView
		///  	Shows the contact without refreshing the views.
		///  SHOWACTIVITY
		///  	Opens the last added activity for editing.
		///  CONFIRMACTIVITY|Activity SysID
		///  	Opens the activity; returns 1 if it was confirmed, 0 if it was cancelled and deleted.
		///  EDITACTIVITY
		///  	Schedules a new activity of the default type.
		///  GETCURRENTDBPATH
		///  	Returns the path of the current database.
		///  GETCURRENTACTUSER
		///  	Returns the login name of the current user.
		///  ISLOGIN
		///  	Returns 1 or 0 depending on the login.
		///  SETNOTES|notes
		///  	Adds a note to the current contact.
		///  ACTIVATEACT
		///  	Activates Act!.
		///  SETATTACHMENTS|attachment path
		///  	Adds an attachment history to the current contact.
		///  GETDATA|prefix and GETUserLogOnName
		///  	Returns the SysID of the selected or current contact.
		///  ADDACTIVITY|Contact SysID|Accessor SysID|type|isOrganizer|regarding|isTimeless|starttime|endtime|location|priority|alarm minutes
		///  	Adds an activity to the contact.
		///  ENDACTIVITY
		///  	Retrieves the instances of the last added activity.
		///  LOOKUPCONTACTS
		///  	Sends the SysIDs of the current lookup to the client over the pipe.
		///  CURRENTCONT
		///  	Sends the SysID of the current contact to the client over the pipe.
		/// </summary>

		private void btnAddData2Act7_Click(object sender, System.EventArgs e)
		{
			// Any exception in a command, including a missing argument index, is swallowed here,
			// so the label keeps the client's own text and nothing is reported back.
			try
			{
				string sMessage = lblData.Text; 
				string [] arrayMsg;
				char [] cPipeSpec = new char[1];
				cPipeSpec[0] = FrmActWrapper.PIPE;
				// Split keeps empty entries and always yields at least one element; a note such as
				// "SETNOTES|a|b" splits into three parts, so SetNotes receives only "a".
				arrayMsg = sMessage.Split(cPipeSpec);

				int nCount = 0;
				string sCombineGuid = "";
				if(arrayMsg.Length <= 0)
					return;
				if(arrayMsg [0].CompareTo (FrmActWrapper.SHOWCONTACTLIST)==0)
				{
					if(arrayMsg.Length < 2)
						return;
					nCount = 1;
					
					for(;nCount < arrayMsg.Length;nCount++)
					{
						// For example "SHOWCONTACTLIST|g1|g2" builds "g1#g2#".
						sCombineGuid+=arrayMsg [nCount] + FrmActWrapper.GUID_SEPARATOR ;
					}
					ShowContactList(sCombineGuid);
				}
				else if(arrayMsg [0].CompareTo (FrmActWrapper.SHOWCONTACT)==0)
				{
					// Needs all three arguments; with fewer, the index throws and the outer catch
					// leaves the command without effect.
					ShowContactToForeFront(arrayMsg [1],arrayMsg [2],arrayMsg [3]);
				}
				else if(arrayMsg [0].CompareTo (FrmActWrapper.SHOWCONTACTWITHOUTREFRESH)==0)
				{
					int nChangeToContDetView = 0;
					try
					{
						// A missing or non-numeric flag falls back to 0, which narrows the list
						// view to the contact and then looks up all contacts.
						nChangeToContDetView = Convert.ToInt16(arrayMsg [2]);

					}
					catch
					{
						nChangeToContDetView  = 0;
					}
					ShowContactToForeFrontWithOutRefresh(arrayMsg [1],nChangeToContDetView );
				}
				else if(arrayMsg [0].CompareTo(FrmActWrapper.SHOWACTIVITY)==0)
				{
					ShowActivityToForeFront();
				}
				else if(arrayMsg [0].CompareTo (FrmActWrapper.CONFIRMACTIVITY)==0)
				{
					// The 1 or 0 from ConfirmActivity reaches the client through the label text.
					lblData.Text = (ConfirmActivity(arrayMsg [1])).ToString();
				}

				else if(arrayMsg [0].CompareTo(FrmActWrapper.EDITACTIVITY)==0)
				{
					ShowNewActivityForEditing();
				}
				else if(arrayMsg [0].CompareTo(FrmActWrapper.GETCURRENTDBPATH)==0)
				{
					lblData.Text = GetCurrentDatabasePath();
				}
				else if(arrayMsg [0].CompareTo (FrmActWrapper.GETCURRENTACTUSER)==0)
				{
					lblData.Text = GetCurrentACTUser();
				}
				else if(arrayMsg [0].CompareTo (FrmActWrapper.ISLOGIN)==0)
				{
					lblData.Text = IsLogin().ToString();
				}
				else if(arrayMsg [0].CompareTo (FrmActWrapper.SETNOTES )==0)
				{
					SetNotes(arrayMsg [1]);
				}
				else if(arrayMsg [0].CompareTo(FrmActWrapper.ACTIVATEACT)==0)
				{
					ActivateAct();
				}
				else if(arrayMsg [0].CompareTo(FrmActWrapper.SETATTACHMENTS)==0)
				{
					SetAttachment(arrayMsg [1]);
				}
				else if(arrayMsg [0].CompareTo("GETDATA")==0)	
				{
					// GETUserLogOnName below runs the same GetData without this prefix, so both
					// commands write the chosen contact's id into the label.
					m_nTransferOutFnPrefix = Convert.ToInt16 (arrayMsg [1]);
					TransferStatus = enumTransferStatus.eGetDataFailure;
					if(GetData() == 1)
						TransferStatus = enumTransferStatus.eGetDataSuccess;
				}
				
				else if(arrayMsg [0].CompareTo("GETUserLogOnName")==0)	
				{
					TransferStatus = enumTransferStatus.eGetDataFailure;
					if(GetData() == 1)
						TransferStatus = enumTransferStatus.eGetDataSuccess;
				}
					
				else if(arrayMsg [0].CompareTo (FrmActWrapper.ADDACTIVITY)==0)	
				{
					AddActivitiesToAct  (arrayMsg);
				}
				else if(arrayMsg [0].CompareTo (FrmActWrapper.ENDACTIVITY)==0)	
				{
					EndAddingActiestoAct();
				}
				else if(arrayMsg [0].CompareTo (FrmActWrapper.LOOKUPCONT)==0)
				{
					// Each pipe command builds a new CImportContact; it creates the pipe and waits
					// in ConnectNamedPipe for a client, blocking this UI thread until one
					// connects.
					CImportContact objImportContact = new CImportContact();
					objImportContact.SetActApplicationPtr(this.ACTAPP);
					objImportContact.StartTransferToClient();
					
				}
				else if(arrayMsg [0].CompareTo(FrmActWrapper.CURRNTCONT)==0)
				{
					CImportContact objImportContact = new CImportContact();
					objImportContact.SetActApplicationPtr(this.ACTAPP);
					objImportContact.SendCurrContToClient();
					
				}
			
			}
			catch
			{

			}
		}
		
		
		private void FrmActWrapper_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Splits the '#'-joined ids and, after adding each one to GuidArrCont, looks up all ids
		/// gathered so far; unfilled slots stay Guid.Empty. For "g1#g2#" the parts are g1, g2 and
		/// "": the first pass looks up {g1, Empty}, the second {g1, g2}, and the empty third part
		/// ends the loop. A malformed id throws a FormatException and the method returns false.
		/// </summary>
		public bool ShowContactList(string sGuids)
		{
			string [] arrayMsgGuid ;
			int nCounter ;
			System.Guid[] GuidArrCont;
			Act.Framework.Contacts.ContactList cList ;
			if(sGuids.Length == 0) 
				return false;
			char [] cPipeSpec = new char[1];
			cPipeSpec[0] = FrmActWrapper.GUID_SEPARATOR ;
			arrayMsgGuid = sGuids.Split (cPipeSpec);
			if(arrayMsgGuid.Length == 0) 
				return false;
			try
			{
				if(ACTAPP == null || ACTFM == null)
					return false;
				if(!ACTFM.IsLoggedOn)
					return false;
				int nLen = arrayMsgGuid.Length;
				GuidArrCont = new System.Guid[nLen];
				for(nCounter = 0 ; nCounter < nLen ; nCounter ++)
				{
					if(arrayMsgGuid [nCounter] == "")
						break ;
					GuidArrCont[nCounter] = new System.Guid (arrayMsgGuid [nCounter]);
					cList = ACTFM.Contacts.GetContactsByID(null,GuidArrCont);

					if(cList != null && cList.Count != 0)
					{
						ACTAPP.UILookupManager.LookupContacts(cList);
					}
				}
				// Reached even when no id matched a contact, so the list view is shown and true
				// returned regardless.
				RefreshAct();
				ACTAPP.UIContactManager.ShowListView();
				ACTAPP.BringToFront();
				return true;
			}
			catch(System.Exception)
			{
				return false;
			}

		}

		/// <summary>
		/// Every failure path gives an empty string, which the dispatcher writes to the label just
		/// like a real path.
		/// </summary>
		public string GetCurrentDatabasePath()
		{
			try
			{
				if(ACTAPP == null || ACTFM == null)
					return string .Empty;
				if(!ACTFM.IsLoggedOn)
					return string .Empty;
				
				return ACTFM.ActDatabase.DatabasePath ;
			}
			catch
			{
				return string .Empty;
			}
		}

		//Input: Attachment path along with file name attached.
		//Attach the specifed file paths and names to the latest contacts history.
		//returns false if the attachment is not attached.
		private bool SetAttachment(string csAttachmentFile)
		{
			try		
			{
				// The display name is the text after the last backslash: "C:\docs\a.txt" gives
				// "a.txt"; a path without a backslash is used whole.
				string csFile ="Document";
				int nCount =-1;
				nCount = csAttachmentFile.LastIndexOf ("\\");
				if(nCount > -1)
				{
					csFile= csAttachmentFile.Substring(nCount+1);
				}
				else
				{
					csFile = csAttachmentFile;
				}
				//Add Atachemnt to act!
				if(m_NewContact != null) 
				{
					// Only runs after GETDATA has set m_NewContact; without it nothing is attached
					// and false is returned.
					Act.Framework.SupplementalFiles.AttachmentMate attachmentMate= Act.Framework.SupplementalFiles.AttachmentMate.LinkedOriginal;
					Act.Framework.SupplementalFiles.Attachment  attachment = ACTFM.SupplementalFileManager.CreateAttachment(attachmentMate,csAttachmentFile ,csFile,false);
					// The attachment history is created for a one-contact list built from
					// m_NewContact and stamped with the current time.
					ACTFM.Histories.CreateHistory(ACTFM.Contacts.GetContactAsContactList(m_NewContact),System.Guid.Empty,new Act.Framework.Histories.HistoryType(Act.Framework.Histories.SystemHistoryType.Attachment),false,DateTime.Now,DateTime.Now,csAttachmentFile,string.Empty,attachment);

					return true;
				}

			}
			catch
			{
				return false;
			}
			return false;
		}

		/// <summary>
		/// Unlike ShowContactToForeFront, this does not refresh Act. If no contact matches the id,
		/// contact stays null and is passed on as is. In the list view a flag of 0 looks up the
		/// contact and then all contacts, while any other flag navigates to it within the current
		/// list; any other view shows the contact directly.
		/// </summary>
		public bool ShowContactToForeFrontWithOutRefresh(string sGuid,int nChangeToContDetView)
		{
			try
			{
				if(ACTAPP == null || ACTFM == null)
					return false;
				if(!ACTFM.IsLoggedOn)
					return false;


				Act.Framework.Contacts.Contact contact = null;
				System.Guid [] GuidArrCont = new Guid[1];
				GuidArrCont[0] = new System.Guid(sGuid);
				Act.Framework.Contacts.ContactList cList = ACTFM.Contacts.GetContactsByID(null,GuidArrCont );
				if(cList.Count >= 1)
				{
					contact = cList[0];
				}
				string sCurViewName = ACTAPP.CurrentViewName  ;
				if(sCurViewName== "Act.UI.IContactListView")
				{
				
					if(nChangeToContDetView == 0)
					{
						ACTAPP.UILookupManager.LookupContacts(ACTFM.Contacts.GetContactAsContactList(contact));					
						ACTAPP.UILookupManager.LookupAllContacts();
					}
					else
					{
						ACTAPP.UILookupManager.LookupContactsAndNavigate(ACTAPP.ApplicationState.CurrentContactList,contact);
		
					}
						
				}
				else
				{
					ACTAPP.UIContactManager.ShowContact(contact);
				}
				ACTAPP.BringToFront();
			
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Refreshes Act first. An sShowLookup of "0" shows the contact; any other number replaces
		/// the lookup with contacts whose edit date is on or after sDateTime and shows the list. A
		/// non-numeric sShowLookup throws and gives false.
		/// </summary>
		public bool ShowContactToForeFront(string sGuid,string sShowLookup,string sDateTime)
		{
			try
			{
				if(ACTAPP == null || ACTFM == null)
					return false;
				if(!ACTFM.IsLoggedOn)
					return false;
				Act.Framework.Contacts.Contact contact = null;
				System.Guid [] GuidArrCont = new Guid[1];
				GuidArrCont[0] = new System.Guid(sGuid);
				Act.Framework.Contacts.ContactList cList = ACTFM.Contacts.GetContactsByID(null,GuidArrCont );
				if(cList.Count >= 1)
				{
					contact = cList[0];
				}
				RefreshAct();
				if(Convert.ToInt32(sShowLookup) == 0)
				{
					ACTAPP.UIContactManager.ShowContact(contact);
				}

				else
				{
					int nCountCriteria = 1;
					
					Act.Framework.Lookups.Criteria [] criteriaArray = new Act.Framework.Lookups.Criteria[nCountCriteria];
					Act.Framework.Lookups.CriteriaColumn crieteriaColumn = 
						ACTFM.Lookups.GetCriteriaColumn("TBL_CONTACT.EDITDATE" ,true);
					criteriaArray [0] = new Act.Framework.Lookups.Criteria(
						Act.Framework.Lookups.LogicalOperator.AND,
						0,0,
						crieteriaColumn ,Act.Framework.Lookups.OperatorEnum.GreaterThanEqualTo ,sDateTime );
					// The single criterion is also the last one, so its operator is reset to None,
					// overriding the AND passed to the constructor.
					criteriaArray [nCountCriteria-1].LogicalOperator = Act.Framework.Lookups.LogicalOperator.None;
					
					Act.Framework.Lookups.ContactLookup lookup =	ACTFM.Lookups.LookupContactsReplace(criteriaArray,true,true );
					ACTAPP.UILookupManager.LookupContacts(lookup,false);
					ACTAPP.UIContactManager.ShowListView();

				}
				ACTAPP.BringToFront();
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Refresh errors are swallowed so that callers still go on to show the contact or list.
		/// </summary>
		private void RefreshAct()
		{
			try
			{
				ACTAPP.Refresh ();
				ACTAPP.RefreshLoadedViews  ();
			}
			catch
			{
			}
		}
		/// <summary>
		/// Activates ACT app
		/// </summary>
		private void ActivateAct()
		{
			try
			{
				ACTAPP.Activate();
			}
			catch
			{
			}
		}

		/// <summary>
		/// When logged on, this also resets the lookup to all contacts before returning 1.
		/// </summary>
		private int IsLogin()
		{
			try
			{
				if(ACTFM.IsLoggedOn )
				{
					ACTAPP.UILookupManager.LookupAllContacts();
					return 1;
				}
				return 0;
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Opens the scheduling dialog with the default activity type; this code presets no contact
		/// or values.
		/// </summary>
		public bool ShowNewActivityForEditing() 
		{
			try
			{
				if(ACTAPP == null || ACTFM == null)
					return false;
				if(!ACTFM.IsLoggedOn)
					return false;
				ACTAPP.UIActivityManager.ScheduleNewActivity(ACTAPP.ActFramework.Activities.GetDefaultActivityType());

				return true;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Opens the first activity of the activity list for editing.
		/// </summary>
		/// <returns></returns>
		public bool ShowActivityToForeFront()
		{
			try
			{
				// Read before the null and login checks, so SHOWACTIVITY before ENDACTIVITY, or
				// with an empty m_ActyList, throws and returns false. Returns true even when no
				// instance is found.
				System.Guid GuidActual = m_ActyList[0].ActivityId;
				if(ACTAPP == null || ACTFM == null)
					return false;
				if(!ACTFM.IsLoggedOn)
					return false;
				System.Guid [] GuidArrActy = new Guid[1];
				GuidArrActy[0] = GuidActual;
				Act.Framework.Activities.ActivityList aList = ACTFM.Activities.GetActivityInstancesByActivityId(GuidArrActy );
				if(aList.Count > 0)
				{
					ACTAPP.UIActivityManager.EditActivity(aList[0],false );
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		
		/// <summary>
		/// Only a Cancel in the edit dialog deletes the activity and gives 0; an activity that is
		/// not found still gives 1, while a malformed id or not being logged on gives 0.
		/// </summary>
		private int ConfirmActivity(string sGuid)
		{
			try
			{
				if(ACTAPP == null || ACTFM == null)
					return 0;
				if(!ACTFM.IsLoggedOn)
					return 0;
				System.Guid [] GuidArrActy = new Guid[1];
				GuidArrActy[0] = new System.Guid(sGuid);
				Act.Framework.Activities.ActivityList aList = ACTFM.Activities.GetActivityInstancesByActivityId(GuidArrActy );
				DialogResult objActivityConfirm;
				if(aList.Count > 0)
				{					
					objActivityConfirm = ACTAPP.UIActivityManager.EditActivity(aList[0],false );
					if(objActivityConfirm == DialogResult.Cancel)
					{
						ACTAPP.UIActivityManager.DeleteActivity(aList[0],false);
						return 0; //Activity Not confirmed.
					}
				}

				
				return 1; //Activity was Confirmed.
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Add Notes to lates contact in LookupContact
		/// </summary>
		/// <param name="csNotes"></param>
		private bool SetNotes(string csNotes)
		{
			try
			{

				// Notes of 64000 characters or more are refused before anything is created.
				if(csNotes.Length >= 64000)
				{
					return false;
				}
				Act.Framework.Notes.NoteType nt ;
				nt = new Act.Framework.Notes.NoteType(Act.Framework.Notes.SystemNoteType.General);
				// Without a prior GETDATA, m_NewContact is null, no note is created and the method
				// still returns true.
				if( nt != null && csNotes != null && m_NewContact != null)
				{
					m_Notes = ACTFM.Notes.CreateNote(nt,csNotes,System.DateTime .Now,false,m_NewContact);
					m_Notes.Update(); 
				}

				return true;
			}
			catch
			{
				return false;
			}

		}
		
		/// <summary>
		/// Chooses the contact that later notes and attachments go to and writes its id to the
		/// label. In the list view it takes the first selected contact; an empty selection, a view
		/// that does not provide selections (the cast throws), or any error there falls back to the
		/// application's current contact, as every other view does. The label is cleared first, so
		/// a failure leaves it empty with a result of 0, as happens when the current contact is
		/// null.
		/// </summary>
		private int GetData()
		{
			string sStrView;

			try
			{
				
				sStrView = ACTAPP.CurrentViewName ;

				if(!bContDetViewflag )
				{
					lblData.Text = "";
					return 0 ;
				}
				lblData.Text = "";
				if(sStrView == "Act.UI.IContactListView")
				{
					try
					{
						Act.UI.IProvideSelectedContacts objContList = (Act.UI.IProvideSelectedContacts)ACTAPP.CurrentView ;
						if(objContList != null)
						{
							Act.Framework.Contacts.ContactList cList = objContList.GetSelectedContacts();
							if(cList.Count >0)
							{
								m_NewContact = cList[0];
								if(m_NewContact != null)
								{
									lblData.Text = m_NewContact.ID.ToString();
								}
								else
								{
									m_NewContact = ACTAPP.ApplicationState.CurrentContact;
									lblData.Text = m_NewContact.ID.ToString();
								}
							}
							else
							{
								m_NewContact = ACTAPP.ApplicationState.CurrentContact;
								lblData.Text = m_NewContact.ID.ToString();
							}
						}
						else
						{
							m_NewContact = ACTAPP.ApplicationState.CurrentContact;
							lblData.Text = m_NewContact.ID.ToString();
						}
					}
					catch
					{
						m_NewContact = ACTAPP.ApplicationState.CurrentContact;
						lblData.Text = m_NewContact.ID.ToString();
					}
				}
				else
				{
					m_NewContact = ACTAPP.ApplicationState.CurrentContact;
					lblData.Text = m_NewContact.ID.ToString();
				}
				return 1;
			}
			catch (Exception)
			{
				lblData.Text = "";
				return 0;
			}
		}

		public string GetCurrentACTUser()
		{
			try
			{
				if (ACTAPP == null || ACTFM == null)
					return string.Empty  ;
				if(!ACTFM.IsLoggedOn)
					return  string .Empty ;
				// Returns the logged-on user's login text, or an empty string on any failure.
				return ACTFM.CurrentUser.UserLogOn.ToString()  ;
			}
			catch 
			{
				return string .Empty  ;
			}
		}

		/// <summary>
		/// Reads positional fields 1 to 11: contact id, accessor id, type, isOrganizer, regarding,
		/// isTimeless, start, end, location, priority and alarm minutes. There is no local catch,
		/// so a missing or unparsable field throws to the dispatcher before Update runs.
		/// </summary>
		private int AddActivitiesToAct(string []strAcvtyStngs)
		{
			Act.Framework.Activities.ActivityType	actTyp;
			Act.Framework.Activities.ActivityTemplate actyTemp ;
			Act.Framework.CalendarDelegates.CalendarDelegateGrantor delegateGrantor = null;
			Act.Framework.CalendarDelegates.CalendarDelegateManager  delegateManager = ACTFM.CalendarDelegates ;
			string strEventTyp =null;
			string strRegarding;
			string sLocation =null;
			string sPriority;
			bool bOrgnzr =false;
			bool bIsTimeless = false;
			int nAlarmTime ;
			System.DateTime dtStart ;
			System.DateTime dtEnd ;
			Act.Framework.Contacts.Contact contact;

			System.Guid [] GuidArrCont = new System.Guid[1];
			Guid accessorGuid = new Guid ();
			GuidArrCont[0] = new System.Guid(strAcvtyStngs[1]);
			Act.Framework.Contacts.ContactList ContList = ACTFM.Contacts.GetContactsByID 
				(null,GuidArrCont);
			contact = ContList[0];

			accessorGuid = new Guid(strAcvtyStngs[2]);
			delegateGrantor = delegateManager.GetCalendarDelegateGrantorByAccessorId(accessorGuid);
			
			
			
			strEventTyp = strAcvtyStngs [3]; //"PERSONAL";
			actTyp = ACTFM.Activities .GetActivityType(strEventTyp);
			actyTemp = ACTFM .Activities .CreateActivity(actTyp);			
			
			// Convert.ToBoolean accepts only "True" or "False" in any case; "1" or "0" throws a
			// FormatException.
			bOrgnzr = Convert.ToBoolean (strAcvtyStngs[4]);
			if( bOrgnzr == true )
				actyTemp .Organizer =delegateGrantor;
			
			strRegarding = strAcvtyStngs[5];
			actyTemp.Regarding =strRegarding;
			
			bIsTimeless = Convert.ToBoolean (strAcvtyStngs [6]);
			actyTemp.IsTimeless = bIsTimeless;
			
			// DateTime.Parse uses the current culture, so the client must send start and end in a
			// format that culture reads.
			dtStart = DateTime.Parse (strAcvtyStngs [7]);
			actyTemp.StartTime = dtStart ;
			
			dtEnd = DateTime.Parse (strAcvtyStngs [8]);
			actyTemp.EndTime = dtEnd ;
			
			
			sLocation = strAcvtyStngs [9];
			
			actyTemp.Location =sLocation ;
			
			
			//Activity Priority High, Low or Normal
			sPriority = strAcvtyStngs[10];
			Act.Framework.Activities.ActivityPriority ap = ACTFM.Activities.GetActivityPriority(sPriority);
			actyTemp.Priority = ap ;
			
			//Alarmed with time. 
			nAlarmTime = Convert.ToInt32 (strAcvtyStngs [11]);
			// -1 turns the alarm off; any other value is the lead time, so "15" alarms 15 minutes
			// before the start.
			if (nAlarmTime != -1)
			{
				actyTemp.IsAlarmed = true;
				actyTemp.LeadMinutes =  nAlarmTime ;
			}
			else
				actyTemp.IsAlarmed = false;
			
			actyTemp.Type = actTyp ;
			//Associate the Current Contact to this activity.									
			actyTemp.ActivityContacts.Add(contact);
			actyTemp.Update();
			System.Guid []arrTempGuidActy = new System.Guid[1];
			arrTempGuidActy[0] = actyTemp.ActivityId ;
			// Only the newest id is kept, so ENDACTIVITY after several ADDACTIVITY commands loads
			// just the last one.
			GuidArrActy = arrTempGuidActy;

			return 1;
		}

		private void EndAddingActiestoAct()
		{
			// Loads the instances of the last added activity so that a following SHOWACTIVITY can
			// open the first of them.
			m_ActyList = ACTFM.Activities.GetActivityInstancesByActivityId(GuidArrActy );
			ACTFM.Activities.GetAlarmedActivities();
		}

		private void FrmActWrapper_Load_1(object sender, System.EventArgs e)
		{
		
		}
	}
}
