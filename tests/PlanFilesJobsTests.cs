using System.IO;
using UnityEngine;
using Xunit;

// Jobs F1-F4 (save, save as, open, delete a plan) against the vendor server stand-in, after the start-up of
// StartupJobsTests. Save as and "my rooms" sit behind the login check in the UI, so they start from the methods the
// checked buttons lead to (NGUISaveAsWindow.OnSaveAs on its open window; the open window's "my rooms" toggle).
public class PlanFilesJobsTests
{
    const string Plan = "<info scene_version=\"v1.3\"><homeType designCameraPos=\"2,1.5,-10\" designCameraSize=\"5\">"
        + "<polygon isLoop=\"True\" isBalcony=\"False\" buildLayer=\"0\" layerHeight=\"2.8\" rootId=\"1\"><vs>0,0,0;4,0,0;4,3,0;0,3,0</vs></polygon></homeType></info>";

    NGUICommUIController comm;
    NGUISaveAsWindow saveAs;
    NGUISelectHomeTypeWindow open;

    // Start-up, a plan opened in the 3D view (parsed and the scene loaded, as View3dUIController.OnOpen does), then
    // saved as a new room from the save-as window.
    VendorServer SavedAs(string name)
    {
        VendorServer server = new VendorServer(Host.Site()).Start();
        Assert.True(Host.Boot(server));
        PlayerLoop.RunUntil(() => false, 3);
        comm = Ui.Comm();
        saveAs = comm.ngui_saveAs.GetComponent<NGUISaveAsWindow>();
        open = comm.ngui_open.GetComponent<NGUISelectHomeTypeWindow>();
        Assert.True(Database.xmlManager.ParseHomeXML(Plan));
        Application.LoadLevel("3dView");
        PlayerLoop.RunUntil(() => false, 2);
        Database.homeArea = 12f;
        comm.OnSaveAs_();
        PlayerLoop.RunUntil(() => Database.sceneSnapshot != null, 5);
        NGUITools.SetActive(comm.ngui_saveAs, true);
        NGUIProvinceCityAreaController places = saveAs.GetComponent<NGUIProvinceCityAreaController>();
        PlayerLoop.RunUntil(() => places.areaList != null && places.areaList.Count > 1, 20);
        saveAs.OnSaveAs(name, "花园路1号", "110000", "110100", "110101", "");
        PlayerLoop.RunUntil(() => saveAs.msg != "", 5);
        return server;
    }

    [Fact]
    public void F2SaveAsStoresTheRoomOnTheServer()
    {
        VendorServer server = SavedAs("我的户型");
        try
        {
            Assert.Equal("保存成功！", saveAs.msg);
            Assert.Equal("1", Database.userInfo.curSaveRoomId);
            Assert.Equal("我的户型", server.rooms[0]["roomName"]);
            Assert.Equal("110101", server.rooms[0]["area"]);
            Assert.Equal("1", server.rooms[0]["roomType"]);
            Assert.Equal("12.00", server.rooms[0]["roomArea"]);
            Assert.Contains("<vs>0", File.ReadAllText(server.root + "/upload/rooms/1/home.xml"));
            Assert.True(new FileInfo(server.root + "/upload/rooms/1/small.png").Length > 0);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void F1SaveOverwritesTheSavedRoom()
    {
        VendorServer server = SavedAs("我的户型");
        try
        {
            Database.homeArea = 20.5f;
            comm.OnSave_();
            Assert.True(PlayerLoop.RunUntil(() => comm.v_message == "保存成功！", 10));
            Assert.True(comm.ngui_versatileMessage.activeSelf);
            Assert.Equal("20.50", server.rooms[0]["roomArea"]);
            Assert.Single(server.rooms);
        }
        finally
        {
            server.Stop();
        }
    }

    // Opens the save's "my rooms" list from the open window ("all rooms" in the menu, then its "my rooms" toggle).
    void MyRooms()
    {
        GameObject.Find("UI_Comm_Root/Topmenu/OpenMenu").GetComponent<UIPopupList>().value = "全部房间";
        PlayerLoop.RunUntil(() => open.gameObject.activeInHierarchy, 5);
        open.my.value = true;
        open.OnTypeChange(open.my.gameObject);
        PlayerLoop.RunUntil(() => open.listContainer.transform.childCount == 1 && open.listContainer.GetComponentInChildren<NGUIAutoLoad>().data.isEnable, 20);
    }

    [Fact]
    public void F3OpenReadsTheSavedPlanBack()
    {
        VendorServer server = SavedAs("我的户型");
        try
        {
            MyRooms();
            GameObject item = open.listContainer.transform.GetChild(0).gameObject;
            Assert.Equal(server.url + "/upload/rooms/1/home.xml", item.GetComponent<NGUIAutoLoad>().data.xmlUrl);
            item.GetComponent<UIToggle>().value = true;
            Database.pd = null;
            open.OnSelectHome();
            Assert.True(PlayerLoop.RunUntil(() => Database.pd != null && Database.pd.polygons.Count == 1, 10));
            Assert.Equal(new Vector3(4, 3, 0), Database.pd.polygons[0].vs[2]);
            Assert.Equal("我的户型", Database.userInfo.roomName);
            Assert.Equal("1", Database.userInfo.curSaveRoomId);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void F4DeleteRemovesTheRoomAndRefreshesTheList()
    {
        VendorServer server = SavedAs("我的户型");
        try
        {
            MyRooms();
            open.listContainer.transform.GetChild(0).GetComponent<UIToggle>().value = true;
            open.OnDelete();
            Assert.True(PlayerLoop.RunUntil(() => server.rooms.Count == 0 && open.noRresult, 10));
            Assert.False(Directory.Exists(server.root + "/upload/rooms/1"));
            Assert.Equal("", Database.userInfo.curSaveRoomId);
            Assert.Equal(0, open.listContainer.transform.childCount);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void SaveFailuresAreShownAsTheClientReportsThem()
    {
        VendorServer server = SavedAs("我的户型");
        server.rooms.Clear();
        comm.OnSave_();
        Assert.True(PlayerLoop.RunUntil(() => comm.v_message == "保存失败！户型不存在", 10));
        server.Stop();
        comm.OnSave_();
        Assert.True(PlayerLoop.RunUntil(() => comm.v_message == "保存失败！网络故障。", 10));
        saveAs.OnIKnow();
        saveAs.OnSaveAs("另一个户型", "", "110000", "110100", "110101", "");
        Assert.True(PlayerLoop.RunUntil(() => saveAs.msg == "保存失败。未知网络异常！", 10));
    }
}
