using UnityEngine;


namespace HomeTypeCore {
	public class Core {
		private static bool isWindowsPlayer=false;

        public static bool ActivationPlayer(string s_Code, string sysid)
		{
			AutoUpdate.RegisterClass regClass = new AutoUpdate.RegisterClass();
			// The registration code is checked against a machine code built from sysid, not
			// against sysid itself.
			string machineCode = regClass.CreateMachineCode(sysid);
			// A failed activation never clears the flag, so one success stays in effect for the
			// whole process.
			if(regClass.RegistIt(machineCode, s_Code))isWindowsPlayer = true;
			return isWindowsPlayer;
		}
		public static bool Allow(){
			if( Application.platform==RuntimePlatform.WindowsEditor || isWindowsPlayer) return true;
			else if(Application.isWebPlayer && Application.absoluteURL.IndexOf(".demosite.")>=0) return true;
			else if(Application.isWebPlayer && Application.absoluteURL.IndexOf("192.168.1.5")>=0) return true;
			else if(Application.isWebPlayer && Application.absoluteURL.IndexOf(".othersite.")>=0) return true;
			return true;
		}
		public static string OpenFilePanel()   {
			return "";
		}
    }
}
