/*
 * Quits at start if another process runs the same executable file, and draws msg each GUI pass.
 * AutoUpdateClass also starts an external program and ends this process once that program has
 * started.
 */
using UnityEngine;
using System.Diagnostics;

public class ClientInitialization : MonoBehaviour
{
	private System.Diagnostics.Process self;
	private string msg = string.Empty;
    
	private	void Start ()
	{
		if(AutoUpdateClass.IsRunning())
		{
			Application.Quit();
		}
	}
	
	private void OnGUI()
	{
		GUILayout.TextArea(msg);
	}
}

public class AutoUpdateClass
{  
  	/// <summary>
  	/// Counts processes whose main module path equals this process's own, including itself, so a
  	/// count above one means another copy is running. Processes whose module cannot be read are
  	/// skipped by the empty catch.
  	/// </summary>
  	public static bool IsRunning()  
  	{  
  		int pCount=0;  
		Process curr=Process.GetCurrentProcess();  
		foreach(Process pPorcess in Process.GetProcesses())  
		{  
			try
			{  
				if(curr.MainModule.FileName==pPorcess.MainModule.FileName)//如果文件路径相同  
				{  
					pCount++;  
			   	}    
			 }  
			 catch
			 {  
			 }	    
		 }
		 
		 if(pCount > 1)        
		{  
			return true;  
		}  
		else  
		{  
			return false;  
		}  
  	}  
	
  	/// <summary>
    /// 根据new Process()
    /// </summary>
    /// <param name="exeName">外部程序名可以带路径</param>
    /// <param name="param">参数</param>
    public static void GotoEXE(string exeName, string param)
    {
        Process ps = new Process();
        ps.StartInfo.FileName = exeName;
        ps.StartInfo.Arguments = param;

        // The current process is killed only if Start reports that a new process began. Kill ends
        // it at once, without a normal shutdown.
        if (ps.Start())
        {
            Process curr = Process.GetCurrentProcess();
            curr.Kill();
        }
    }
}
