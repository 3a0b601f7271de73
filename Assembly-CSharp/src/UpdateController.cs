/*
 * Shows the process's command-line arguments in a text area. The EXE button launches an external
 * program with fixed arguments and then quits the application; if the launch fails, the error is
 * shown in the text area instead.
 */
using System;
using UnityEngine;
using System.Diagnostics;

public class UpdateController : MonoBehaviour
{
	private string info = string.Empty;

	void Awake ()
	{
		info = string.Empty;

		string[] arrList = Environment.GetCommandLineArgs();
		if (arrList != null) {
			foreach (string s in arrList) {
				// Each argument goes on its own line; the first is the program's own path.
				info += s + Environment.NewLine;
			}
		}
	}

	string GetProcessUserName(int pID)
	{
		return string.Empty;
	}

	void Update ()
	{
		
	}
	void  OnGUI ()
	{
		GUILayout.TextArea ("@@@ = " + info,new GUILayoutOption[0]);

		if(GUILayout.Button("EXE", new GUILayoutOption[0]))
		{
			string exe = @"F:\Unity3D_4.3.3_Study\91Simulate1024TK2D__Client\Client\Update\Update";
			// Only this second assignment takes effect.
			exe = @"F:\Unity3D_4.3.3_Study\91Simulate1024TK2D__Client_Temp\Test\Temp";
			try
			{
				System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
				myProcess.StartInfo.FileName = exe;
				myProcess.StartInfo.Arguments = "abcd 1234";
				myProcess.Start();

				// Close releases the handle on the launched process without stopping it.
				myProcess.Close();


				// Quit is reached only if Start did not throw.
				Application.Quit();
			}
			catch(Exception err)
			{
				info = err.ToString();
			}
		}
	}



}
