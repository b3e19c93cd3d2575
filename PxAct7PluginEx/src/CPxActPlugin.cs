using System;

namespace PxAct7PluginEx
{
	/// <summary>
	/// The plug-in's start: the host creates this class when it loads the plug-in, calls
	/// OnLoad with its application and OnUnLoad when it unloads it.
	/// </summary>
	public class CPxActPlugin : Act.UI.IPlugin
	{
		private Act.UI.ActApplication ACTAPP ;
		private FrmActWrapper m_FrmActWrapper ;

		public void OnLoad(Act.UI.ActApplication ObjActApp)
		{
			ACTAPP = ObjActApp ;
			m_FrmActWrapper = new FrmActWrapper(ACTAPP);
			m_FrmActWrapper.Show();
			ACTAPP.CurrentViewChanged += new EventHandler(ActApp_CurrentViewChanged);
			ActApp_CurrentViewChanged(ACTAPP, EventArgs.Empty);
		}

		public void OnUnLoad()
		{
			ACTAPP.CurrentViewChanged -= new EventHandler(ActApp_CurrentViewChanged);
			m_FrmActWrapper.Close();
		}

		/// <summary>
		/// GETDATA, SETNOTES and SETATTACHMENTS need a current contact, which the host has once
		/// its contact detail view has been shown.
		/// </summary>
		private void ActApp_CurrentViewChanged(object sender, EventArgs e)
		{
			if(ACTAPP.CurrentViewName == "Act.UI.IContactDetailView")
			{
				m_FrmActWrapper.bContDetViewflag = true;
			}
		}
	}
}
