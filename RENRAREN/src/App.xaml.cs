/*
 * Allows one running copy per executable path, holds the single main window and the sink in static
 * fields, and picks the first window from registry and license state. The constructor must run
 * before SetMainSink, ShowMainWindow or CloseMainWin, because those use the window it creates.
 */
namespace RENRAREN
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using Microsoft.Win32;

	public partial class App : Application
	{
	    private static MainWindow _mMainWin;
	    private static SinkBridgeService _mSink;

		public App()
		{
			Process curProcess = Process.GetCurrentProcess();
			Process[] otherProcesses =
				Process.GetProcessesByName(curProcess.ProcessName);

			foreach (Process process in otherProcesses)
			{
				if (process.Id != curProcess.Id)
				{
					// The match is on the full executable path, so a copy started from another
					// folder is not treated as a duplicate.
					if (process.MainModule.FileName == curProcess.MainModule.FileName)
					{
						Utilities.Utils.ShowWarnMessageBox("程序已经运行！");
						Current.Shutdown();
						return;
					}
				}
			}
			_mMainWin = new MainWindow();
		}

        public static void SetMainSink(SinkBridgeService sink)
		{
			// The window is given the sink first; GetSink returns the same object afterwards.
			_mMainWin.SetSink(sink);
			_mSink = sink;
		}

        public static SinkBridgeService GetSink()
		{
			return _mSink;
		}

        public static void ShowMainWindow()
        {
            _mMainWin.Show();
        }

        public static void CloseMainWin()
        {
            _mMainWin.Close();
        }
	    
		/// <summary>
		/// Shows the license input page when the subkey is missing or the license info is empty,
		/// and the login window otherwise. If anything throws, the error is logged and StartupUri
		/// keeps its previous value.
		/// </summary>
		private void ApplicationStartUp(object sender, StartupEventArgs e)
		{
			try
			{
				RegistryKey localMachine = Registry.CurrentUser;
				RegistryKey aimdir = localMachine.OpenSubKey("SOFTWARE\\\\norratro\\\\renraren\\\\");
				if (aimdir == null)
				{
					SetStartUri(true);
					return;
				}
				var info = Utilities.RegMgr.GetInstance().GetVersionLicense();
				if (string.IsNullOrEmpty(info))
				{
					SetStartUri(true);
					return;
				}
				SetStartUri(false);
			}
			catch (Exception ex)
			{
				Utilities.Logger.Error(ex);
			}
		}	

        private void SetStartUri(bool isFirst)
        {
            var app = Current;
			app.StartupUri = isFirst ? new Uri(@"Modules\Help\LicenseInput.xaml", UriKind.RelativeOrAbsolute) :
				new Uri("LoginWindow.xaml", UriKind.RelativeOrAbsolute);
        }
	}
}
