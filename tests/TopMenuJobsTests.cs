/*
 * Drives the UI_Comm top menu through the Ui helpers. Each test starts a VendorServer with
 * Ui.Start, takes the NGUICommUIController from Ui.Comm and clicks widgets by their path under the
 * UI root. It then checks panels, Database.userInfo, labels read with Text and the log file, and
 * stops the server at the end.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The UI_Comm top menu's own jobs, clicked in the scene the Player builds, after start-up.
public class TopMenuJobsTests
{
    /// <summary>
    /// Reads the UILabel text of a widget found by its path under UI_Comm_Root. If no object has
    /// that path, GameObject.Find returns null and the test fails here with a null reference.
    /// </summary>
    static string Text(string path)
    {
        return GameObject.Find("UI_Comm_Root/" + path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void AboutShowsVersionsCodesAndServer()
    {
        VendorServer server = Ui.Start();
        NGUICommUIController c = Ui.Comm();
        Ui.Click("Topmenu/About");
        Assert.True(c.ngui_about.activeSelf);
        Assert.Equal("机器码：" + Database.userInfo.mCode, Text("About/MachineCode"));
        // The server label shows the server's url followed by a trailing slash.
        Assert.Equal("设计服务器：" + server.url + "/", Text("About/Server"));
        // log.txt sits in the folder above Application.dataPath, and start-up must not have
        // written this phrase to it.
        Assert.DoesNotContain("one layer", File.ReadAllText(Application.dataPath + "/../log.txt"));
        Ui.Click("About/Close");
        Assert.False(c.ngui_about.activeSelf);
        server.Stop();
    }

    [Fact]
    public void LogOutClearsTheUser()
    {
        VendorServer server = Ui.Start();
        NGUICommUIController c = Ui.Comm();
        Database.userInfo.userName = "demo";
        Database.userInfo.isLogin = true;
        Ui.Click("Topmenu/ExitLogin");
        Ui.Click("ExitLoginMessage/Cancel");
        // Cancel only closes the confirmation, so the user stays logged in.
        Assert.False(c.message_ExitLogin.activeSelf);
        Assert.True(Database.userInfo.isLogin);
        Ui.Click("Topmenu/ExitLogin");
        Ui.Click("ExitLoginMessage/Confirm");
        // Logout is not immediate: the user is cleared within 10 PlayerLoop frames of Confirm.
        Assert.True(PlayerLoop.RunUntil(() => !Database.userInfo.isLogin, 10));
        Assert.Equal("", Database.userInfo.userName);
        Assert.True(c.loginButton.activeSelf);
        Assert.False(c.exitLoginButton.activeSelf);
        Assert.False(c.message_ExitLogin.activeSelf);
        server.Stop();
    }

    [Fact]
    public void QuitAsksFirstAndCancelKeepsTheProgram()
    {
        VendorServer server = Ui.Start();
        NGUICommUIController c = Ui.Comm();
        Ui.Click("Topmenu/Quit");
        Assert.True(c.ngui_versatileMessage.activeSelf);
        Ui.Click("VersatileMessage/Cancel");
        Assert.False(c.ngui_versatileMessage.activeSelf);
        Ui.Click("Topmenu/Quit");
        // Return, unlike Cancel, opens the quit panel, and the application must report quitting
        // within 100 frames.
        Ui.Click("VersatileMessage/Return");
        Assert.True(c.ngui_quitApp.activeSelf);
        Assert.True(PlayerLoop.RunUntil(() => Application.isQuitting, 100));
        server.Stop();
    }

    [Fact]
    public void AnErrorIsAppendedToTheLog()
    {
        VendorServer server = Ui.Start();
        NGUICommUIController c = Ui.Comm();
        Debug.LogError("disk full");
        // An error line is written at once and carries the ::Error:: tag, with the message closed
        // by a double colon.
        Assert.Contains("::Error::disk full::", File.ReadAllText(Application.dataPath + "/../log.txt"));
        server.Stop();
    }
}
