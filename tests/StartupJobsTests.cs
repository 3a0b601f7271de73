/*
 * Builds the installed app and the start-up scenes and drives them against a local server fed with
 * a temporary copy of Player/server: the Config chain into HomeDesign, a bad retCode, the
 * updater's zip being unpacked and started, forced updates being cancelled, an unreachable host,
 * and the desktop start with registration and login. Host.App resets the player loop and UI roots
 * before each install; UpdateScene sets the static ClientInit.host before building Update; Boot
 * chains both and bypasses the Register screen with SuperEnter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using UnityEngine;
using Xunit;

// Builds what the host loads for the start-up scenes (Update, Config), the way the player does, against the vendor
// server stand-in serving a copy of Player/server.
static class Host
{
    public static string Repo(string path)
    {
        // The loop walks up from the test's base folder until it finds HomeDesign.slnx; if there
        // is none, GetDirectoryName reaches null and Path.Combine throws.
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "HomeDesign.slnx"))) dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, path);
    }

    static string Temp()
    {
        // Each call gets its own folder under the temp path, named from a GUID without hyphens.
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "hd-" + Guid.NewGuid().ToString("N"))).FullName;
    }

    // A copy of the served folder, so what the jobs upload stays out of the tree.
    public static string Site()
    {
        string src = Repo("Player/server"), dst = Temp();
        foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dst, Path.GetRelativePath(src, f));
            // File.Copy does not create folders, so each file's folder is made first; the
            // destination is new, so nothing is overwritten.
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        return dst;
    }

    // A fresh install (the Player's), with the Player's scenes.
    public static string App()
    {
        // The player loop and UI roots are cleared before installing, so no earlier test's scenes
        // or roots remain.
        PlayerLoop.Reset();
        UIRoot.list.Clear();
        string app = Temp();
        Desktop.Install(app);
        Scenes.Install();
        return app;
    }

    public static bool Shows(string state)
    {
        // Only the first UI root is looked at; a missing child makes FindChild return null and the
        // access throw.
        return UIRoot.list.Count > 0 && UIRoot.list[0].transform.FindChild(state).gameObject.activeSelf;
    }

    // The Update scene, as the boot scene loads it, against host.
    public static ClientInit UpdateScene(string host)
    {
        // The host is static and is set before the scene is built, so the scene's ClientInit uses
        // it.
        ClientInit.host = host;
        Scenes.Build("Update");
        return UnityEngine.Object.FindObjectOfType<ClientInit>();
    }

    // Start-up to the Register screen (the licence check refuses), then past it by SuperEnter into Config's chain,
    // up to UI_Comm (which loads HomeDesign).
    public static bool Boot(VendorServer server)
    {
        App();
        ClientInit ci = UpdateScene(server.url);
        // False if the Register screen does not show within 100000 frames.
        if (!PlayerLoop.RunUntil(() => Shows("Register"), 100000)) return false;
        ci.SuperEnter();
        // After SuperEnter, the Config chain has 2000 frames to load HomeDesign.
        return PlayerLoop.RunUntil(() => Application.loadedLevelName == "HomeDesign", 2000);
    }
}

public class StartupJobsTests
{
    [Fact]
    public void ConfigChainLoadsTheServersDataAndGoesToUI_Comm()
    {
        VendorServer server = new VendorServer(Host.Site()).Start();
        try
        {
            Assert.True(Host.Boot(server));
            Assert.Equal(server.url + "/diy3d/json.html", Database.jsonURL);
            Assert.Equal("北京市", Database.provinceList["110000"]);
            Assert.Contains(Database.class_1, c => c.id == "1001");
            Assert.Equal("110100", Database.cityWeather.city);
            // The default city is at index 1 of the city picker, with useDefault set.
            Assert.Equal(1, Database.nguiDefaultCityIndex);
            Assert.True(Database.useDefault);
            Assert.Equal("SharedCubeMap", Database.shareCubemap.name);
            Assert.Equal(2, Database.defaultDoors.Count);
            Assert.Equal(server.url + "/upload/unity3d/Browser/Contents/door_1.ec", Database.defaultDoors[0].url);
            Assert.True(Database.isPopProclamation);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void AFailingRetCodeStopsTheChainOnTheTimeoutPanel()
    {
        string site = Host.Site();
        string config = Path.Combine(site, "core/upload/unity3d/Browser/config_Client.xml");
        // Renaming the class query's trade makes the server answer with a failing retCode, so
        // Config stops and shows its timeout panel.
        File.WriteAllText(config, File.ReadAllText(config).Replace(">diy3d_queryAllClass<", ">diy3d_noSuchTrade<"));
        VendorServer server = new VendorServer(site).Start();
        try
        {
            Assert.False(Host.Boot(server));
            Assert.Equal("Config", Application.loadedLevelName);
            Assert.True(UnityEngine.Object.FindObjectOfType<Config>().timeout.activeSelf);
            Ui.Click(GameObject.Find("Config/Timeout/Exit"));
            Assert.True(Application.isQuitting);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void UpdaterUpdateIsUnpackedAndTheClientUpdateStartsIt()
    {
        // The zip password is static, so its old value is kept here and put back in finally.
        string site = Host.Site(), password = Guid.NewGuid().ToString("N"), before = AutoUpdate.Core.zipPassword;
        // The new Update.exe is a shell script, so starting it leaves a file with its arguments.
        string updater = "#!/bin/sh\necho \"$@\" > started.txt\n"; // the new updater writes its arguments in its folder
        Directory.CreateDirectory(site + "/update");
        using (ZipFile zip = new ZipFile())
        {
            zip.Password = password;
            zip.AddEntry("Update.exe", System.Text.Encoding.ASCII.GetBytes(updater));
            zip.AddEntry("Update_Data/data.txt", "new data");
            zip.Save(site + "/update/Update_2.zip");
        }
        VendorServer server = new VendorServer(site).Start();
        // Type 2 offers the updater zip, type 1 the client; both are forced (true) and ask for
        // version 2.0.0.1.
        server.OfferVersion("2", "2.0.0.1", "update/Update_2.zip", true);
        server.OfferVersion("1", "2.0.0.1", "product.html", true); // any file: the updater, not the client, fetches it
        AutoUpdate.Core.zipPassword = password;
        try
        {
            string app = Host.App(), started = app + "/Update/started.txt";
            Host.UpdateScene(server.url);
            Assert.True(PlayerLoop.RunUntil(() => Host.Shows("Upgrader"), 100000));
            Ui.Click(GameObject.Find("UI_Update_Root/Upgrader/Button"));
            Assert.True(PlayerLoop.RunUntil(() => Host.Shows("Update"), 100));
            // The Upgrader's button unpacked the zip over the app's Update folder.
            Assert.Equal(updater, File.ReadAllText(app + "/Update/Update.exe"));
            Assert.Equal("new data", File.ReadAllText(app + "/Update/Update_Data/data.txt"));
            Assert.Equal("2.0.0.1", Database.version_help);
            Ui.Click(GameObject.Find("UI_Update_Root/Update/Button"));
            Assert.True(PlayerLoop.RunUntil(() => File.Exists(started) && File.ReadAllText(started) != "", 100000));
            // The client update starts the new updater with type=1 and the version offered.
            Assert.StartsWith("type=1 version=2.0.0.1 ", File.ReadAllText(started));
        }
        finally
        {
            AutoUpdate.Core.zipPassword = before;
            server.Stop();
        }
    }

    // The panels show forced updates only; Cancel on one quits.
    [Fact]
    public void CancellingAForcedUpdateQuits()
    {
        VendorServer server = new VendorServer(Host.Site()).Start();
        try
        {
            foreach (string panel in new[] { "Update", "Upgrader" })
            {
                // Type 1 shows the Update panel and type 2 the Upgrader, each on a fresh install.
                server.OfferVersion(panel == "Update" ? "1" : "2", "2.0.0.1", "product.html", true);
                Host.App();
                Host.UpdateScene(server.url);
                Assert.True(PlayerLoop.RunUntil(() => Host.Shows(panel), 100000));
                Ui.Click(GameObject.Find("UI_Update_Root/" + panel + "/Cancel"));
                Assert.True(Application.isQuitting);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void AnUnreachableServerShowsTheTimeoutPanel()
    {
        Host.App();
        // Binding port 0 takes a free port; stopping the listener leaves nothing listening on it.
        System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        string host = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        ClientInit ci = Host.UpdateScene(host);
        Assert.True(PlayerLoop.RunUntil(() => Host.Shows("Timeout"), 100000));
        // The error message begins with the json address, followed by two colons.
        Assert.StartsWith(ClientInit.host + "/diy3d/json.html::", ci.errorMessage);
    }

    // The desktop start as the Player runs it: the boot scene, Update, the Register screen with this machine's code.
    static List<string> Desktop(VendorServer server)
    {
        List<string> lines = new List<string>();
        Host.App();
        // Each line the desktop start writes is added to the list.
        global::Desktop.Start(server.url, lines.Add);
        return lines;
    }

    [Fact]
    public void DesktopStartReachesTheRegisterScreen()
    {
        VendorServer server = new VendorServer(Host.Site()).Start();
        try
        {
            List<string> lines = Desktop(server);
            Assert.Equal(new[] { "level: Boot", "level: Update", "shows: Register" }, lines.GetRange(0, 3));
            // The machine id comes from /etc/machine-id where that file exists, else from the
            // machine name.
            string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; // as systemInfo.exe
            Assert.Equal("machine code: " + new AutoUpdate.RegisterClass().CreateMachineCode(id), lines[3]);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void TypedRegistrationIsRefusedByTheLicenceCheck()
    {
        VendorServer server = new VendorServer(Host.Site()).Start();
        try
        {
            List<string> lines = Desktop(server);
            lines.Clear();
            foreach (string line in new[] { "type UI_Update_Root/Register/Code ABCD-EFGH", "type UI_Update_Root/Register/Account demo",
                "type UI_Update_Root/Register/Password secret", "click UI_Update_Root/Register/Button", "click UI_Update_Root/Close/Button" })
                global::Desktop.Line(line, lines.Add);
            // The typed code is refused with a message, and closing then quits.
            Assert.Equal(new[] { "message: 注册码错误，请重新填写！", "quit" }, lines);
            Assert.Equal("Update", Application.loadedLevelName);
            Assert.False(Database.userInfo.isLogin);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void LoginAnswersForAHeldUserButTheLicenceCheckStillRefuses()
    {
        VendorServer server = new VendorServer(Host.Site()).Start();
        server.users["demo"] = "secret";
        try
        {
            Host.App();
            ClientInit ci = Host.UpdateScene(server.url);
            Assert.True(PlayerLoop.RunUntil(() => Host.Shows("Register"), 100000));
            JSonManager json = ci.GetComponent<JSonManager>();
            // The wrong password is posted first and the right one second, with five frames for
            // each answer.
            foreach (string password in new[] { "wrong", "secret" })
            {
                WWWForm form = new WWWForm();
                form.AddField("tradeId", Database.tradeId_clientLogin);
                form.AddField("userName", "demo");
                form.AddField("password", password);
                ci.StartCoroutine(json.SendRequest(server.url + "/diy3d/json.html", form, ci, "OnCallback_Login"));
                PlayerLoop.RunUntil(() => false, 5);
            }
            // The wrong password's retCode gave its message; the right one gave a session the licence check then refused.
            Assert.Equal("用户名或密码错误", ci.msg);
            // jsonData holds the last answer: retCode 0000 and a 32-character session id.
            Assert.Equal("0000", json.jsonData["retCode"].ToString());
            Assert.Equal(32, json.jsonData["jsessionid"].ToString().Length);
            Assert.False(Database.userInfo.isLogin);
            Assert.Equal("", Application.loadedLevelName);
        }
        finally
        {
            server.Stop();
        }
    }
}
