/*
 * The RunUpdate button launches Update.exe from an Update folder beside the data folder, passing
 * fixed arguments, and then quits. If the launch fails, the error is written into the text area
 * shown above the button.
 */
using System;
using UnityEngine;
using System.Diagnostics;

public class myupdate : MonoBehaviour
{

	private string info = string.Empty;

	void  OnGUI ()
	{
		GUILayout.TextArea ("@@@ = " + info,new GUILayoutOption[0]);
		if(GUILayout.Button("RunUpdate", new GUILayoutOption[0]))
		{
			string exe = @"F:\Unity3D_4.3.3_Study\91Simulate1024TK2D__Client\Client\Update\Update";
			exe = @"F:\Unity3D_4.3.3_Study\91Simulate1024TK2D__Client\Client\diy";
			// Only this last assignment counts: the parent of the data folder, then
			// Update/Update.exe.
			exe = Application.dataPath + "/../Update/Update.exe";
			
			try
			{
				System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
				myProcess.EnableRaisingEvents = false;
				myProcess.StartInfo.FileName = exe;
				// Redirecting output requires UseShellExecute to be off; BeginOutputReadLine then
				// starts reading that output asynchronously.
				myProcess.StartInfo.UseShellExecute = false;
				myProcess.StartInfo.RedirectStandardOutput = true;
				myProcess.StartInfo.RedirectStandardInput = false;
				myProcess.StartInfo.RedirectStandardError = false;
				myProcess.StartInfo.Arguments = "abcd 1234";
				myProcess.Start();
				myProcess.BeginOutputReadLine();
				// Close releases the handle; the launched program keeps running after this
				// application quits.
				myProcess.Close();
				myProcess = null;
				
				Application.Quit();
			}
			catch(Exception err)
			{
				info = err.ToString();
			}
		}
	}
}
