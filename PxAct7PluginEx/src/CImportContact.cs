using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Text ;
namespace PxAct7PluginEx
{
	/// <summary>
	/// Summary description for CImportContact.
	/// </summary>
	internal class CImportContact
	{
		/// <summary>
		/// Markers of the pipe reply: every SysID ends with PIPE, and END follows the last one.
		/// </summary>
		public const char PIPE = '|';
		public const string END = "$";

		[DllImport("kernel32.dll", SetLastError=true)]
		public static extern SafeFileHandle CreateNamedPipe(
			string pipeName, uint dwOpenMode,
			uint dwPipeMode,uint nMaxInstances, 
			uint nOutBufferSize, uint nInBufferSize,
			uint nDefaultTimeOut, IntPtr lpSecurityAttributes );

		[DllImport("kernel32.dll", SetLastError=true)]
		public static extern int ConnectNamedPipe(
			SafeFileHandle hNamedPipe, IntPtr lpOverlapped);

		

		public const uint DUPLEX = 0x00000003; 
		public const uint FILE_FLAG_OVERLAPPED = 0x40000000; 
		public const int ERROR_PIPE_CONNECTED = 535; 

		public const string PIPE_NAME = "\\\\.\\pipe\\dalroVel"; 
		public const int BUFFER_SIZE = 256; 


		private Act.UI.ActApplication ACTAPP ;

		public void SetActApplicationPtr(Act.UI.ActApplication ObjActApp)
		{
			ACTAPP = ObjActApp ;
		}

		/// <summary>
		/// Returns the current contact list of the application.
		/// </summary>
		private void GetLookupContact(ref Act.Framework.Contacts.ContactList cList)
		{
			cList = ACTAPP.ApplicationState.CurrentContactList ;
		}

		private void GetCurrentContact(ref Act.Framework.Contacts.Contact cContact)
		{
			cContact = ACTAPP.ApplicationState.CurrentContact ;
		}

		/// <summary>
		/// Creates a duplex, blocking pipe in byte mode (pipe mode 0), with unlimited instances
		/// and 256-byte buffers. Returns null when creation fails.
		/// </summary>
		public SafeFileHandle InitializePipeConn()
		{
			// create pipe
			SafeFileHandle clientPipeHandle = CreateNamedPipe(
				PIPE_NAME, DUPLEX,
				0, 255, BUFFER_SIZE, 
				BUFFER_SIZE, 0, IntPtr.Zero );
			if ( !clientPipeHandle.IsInvalid ) 
			{ 
				return clientPipeHandle ;
			}
			return null; //invalidhandle
		}

		private void Write(FileStream fStream, string message, int nMessage) 
		{ 
			char [] cPipeSpec = new char[2];
			cPipeSpec [0] = CImportContact.PIPE;
			cPipeSpec [1] = ' ';

			// Any value but -1 sends that number in place of message.
			if(nMessage != -1)
				message = nMessage.ToString ();


			message.TrimEnd(cPipeSpec);
			// ASCII covers the Guid text and the markers. Any other character would go out as '?'.
			ASCIIEncoding ASCII = new ASCIIEncoding(); 
			byte[] writeBytes = ASCII.GetBytes( message ); 
			fStream.Write( writeBytes, 0, writeBytes.Length ); 
			fStream.Flush();
		}

		// Read string from pipe
		private void Read(FileStream fStream) 
		{ 
			byte[] readBuffer = new byte[ CImportContact.BUFFER_SIZE ]; 
			ASCIIEncoding ASCII = new ASCIIEncoding(); 
			int recvBytes; 
			do 
			{ 
				recvBytes = fStream.Read( readBuffer, 0, CImportContact.BUFFER_SIZE ); 
			} while( recvBytes != 0 ); 
		}

		/// <summary>
		/// Sends the ids of the contacts in the current contact list to the client over the pipe.
		/// </summary>
		public void StartTransferToClient()
		{	
			Act.Framework.Contacts.ContactList cList = null;
			SafeFileHandle clientPipeHandle =null;
			clientPipeHandle = InitializePipeConn();
			GetLookupContact(ref cList);
			
			Guid [] GuidArrCont = new Guid [cList.Count ];
			GetContactRecID(ref cList,ref GuidArrCont);
			SendDatasToClient(clientPipeHandle,ref GuidArrCont,false);
		}

		public void SendCurrContToClient()
		{
			Act.Framework.Contacts.Contact cContact = null;
			SafeFileHandle clientPipeHandle =null;
			clientPipeHandle = InitializePipeConn();
			GetCurrentContact (ref cContact);
			Guid [] GuidArrCont = new Guid [1];
			GuidArrCont [0] = cContact.ID ;
			SendDatasToClient(clientPipeHandle,ref GuidArrCont,true);
		}

		
		/// <summary>
		/// An exception stops the copy and leaves the remaining entries as empty Guids.
		/// </summary>
		public void GetContactRecID(ref Act.Framework.Contacts.ContactList cList,ref Guid [] GuidArrCont)
		{
			try
			{
				int nCount = cList.Count ;
				for(int nCds=0;nCds<nCount;nCds++)
				{
					
					GuidArrCont[nCds] = cList [nCds].ID ; 
				}
			}
			catch(System.Exception)
			{
			}
		}
		public void SendDatasToClient(SafeFileHandle clientPipeHandle,ref Guid [] GuidArrCont,bool bCurrCont)
		{
			int nConnected ;
			nConnected = ConnectNamedPipe( clientPipeHandle, IntPtr.Zero ); 
			// A client that connected before the call gives 0 with ERROR_PIPE_CONNECTED; any other
			// result than 1 ends the call without sending anything.
			if( nConnected != 1 && Marshal.GetLastWin32Error() != ERROR_PIPE_CONNECTED ) 
			{ 
				clientPipeHandle.Close();
				return ;
			}
			// isAsync is false, as the pipe was created without FILE_FLAG_OVERLAPPED.
			FileStream fStream = new FileStream( clientPipeHandle, 
				FileAccess.ReadWrite, CImportContact.BUFFER_SIZE, false );  
			string msg = null;
			// With no contacts only the END marker goes out.
			string sSendData = (GuidArrCont.Length == 0) ? CImportContact.END : null;

			// For a lookup transfer in the contact detail view, only "ContactDetailView$" is sent,
			// with no SysIDs. SendCurrContToClient skips this check.
			if(bCurrCont == false)
			{
				string sCurView = ACTAPP.CurrentViewName;
				if(sCurView.CompareTo ("Act.UI.IContactDetailView")==0)
				{
					Write( fStream, "ContactDetailView" + CImportContact.END ,-1); 
					fStream.Close();
					return ;
				}
			}		
			
			// Two contacts give "id1|id2|$".
			for(int cdx=0;cdx<GuidArrCont.Length;cdx++)
			{
				msg = GuidArrCont[cdx].ToString () ;
					
				msg += CImportContact.PIPE;
								

				if(cdx+1 == GuidArrCont.Length )
				{
					msg += CImportContact.END;
				}
				sSendData += msg ;


				// Writes after indexes 20, 40 and so on, so the first write holds 21 ids and later
				// ones 20. The rest goes out after the loop.
				if(((cdx%20) == 0 && cdx!=0)) //20 contacts is the safety measure to avoid data overflow.
				{
					sSendData.TrimEnd(CImportContact.PIPE);
					Write( fStream, sSendData, -1 );
					sSendData="";// Reset data	
				}
					
			}
			Write( fStream, sSendData, -1 );
			fStream.Close();
						
		} // end of function
	} // end class
} // end namespace
