using System.IO;
using UnityEngine;
using Xunit;

// The plan-file jobs (save, save as, open, delete a plan) against the vendor server stand-in, after the start-up of
// StartupJobsTests, clicked and typed in UI_Comm. Save as and "my rooms" sit behind the login check and the login
// behind the licence check, so the user is set as logged in.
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
        Database.userInfo.isLogin = true;
        SaveAs(name);
        return server;
    }

    // Top menu "Save as": once the pickers hold the default city, its first district and the second room type are
    // picked.
    void SaveAs(string name)
    {
        Ui.Click("Topmenu/SaveAs");
        NGUIProvinceCityAreaController places = saveAs.GetComponent<NGUIProvinceCityAreaController>();
        PlayerLoop.RunUntil(() => places.areaList != null && places.areaList.Count > 1, 20);
        places.aList.ClickItem(places.areaList[1]);
        Ui.Click(saveAs.roomType.transform.GetChild(1).gameObject);
        Save(name);
    }

    // The room's name and address typed into the open save-as window and its Save clicked.
    void Save(string name)
    {
        GameObject.Find("UI_Comm_Root/SaveAs/PanelNormal/RoomName").GetComponent<UIInput>().value = name;
        GameObject.Find("UI_Comm_Root/SaveAs/PanelNormal/Address").GetComponent<UIInput>().value = "花园路1号";
        Ui.Click("SaveAs/PanelNormal/Save");
        PlayerLoop.RunUntil(() => saveAs.msg != "", 5);
    }

    [Fact]
    public void SaveAsStoresTheRoomOnTheServer()
    {
        VendorServer server = SavedAs("我的户型");
        try
        {
            Assert.Equal("保存成功！", saveAs.msg);
            Assert.Equal("1", Database.userInfo.curSaveRoomId);
            Assert.Equal("我的户型", server.rooms[0]["roomName"]);
            Assert.Equal("110101", server.rooms[0]["area"]);
            Assert.Equal("2", server.rooms[0]["roomType"]);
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
    public void SaveOverwritesTheSavedRoom()
    {
        VendorServer server = SavedAs("我的户型");
        try
        {
            Database.homeArea = 20.5f;
            Ui.Click("Topmenu/Save");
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

    // Opens the save's "my rooms" list from the open window ("all rooms" in the menu, none shared, then its "my rooms"
    // toggle).
    GameObject MyRooms()
    {
        GameObject.Find("UI_Comm_Root/Topmenu/OpenMenu").GetComponent<UIPopupList>().value = "全部房间";
        PlayerLoop.RunUntil(() => open.noRresult, 20);
        Ui.Click("Open/ToggleMyself");
        return Listed();
    }

    // The one room of the list, once its picture is in.
    GameObject Listed()
    {
        PlayerLoop.RunUntil(() => open.listContainer.transform.childCount == 1 && open.listContainer.GetComponentInChildren<NGUIAutoLoad>().data.isEnable, 20);
        return open.listContainer.transform.GetChild(0).gameObject;
    }

    [Fact]
    public void OpenReadsTheSavedPlanBack()
    {
        VendorServer server = SavedAs("我的户型");
        try
        {
            MyRooms();
            open.keyInput.value = "别的";
            Ui.Click("Open/Search");
            Assert.True(PlayerLoop.RunUntil(() => open.noRresult, 10));
            open.keyInput.value = "我的";
            Ui.Click("Open/Search");
            GameObject item = Listed();
            Assert.Equal(server.url + "/upload/rooms/1/home.xml", item.GetComponent<NGUIAutoLoad>().data.xmlUrl);
            Database.pd = null;
            Ui.Click(item); // a double click: two clicks, then the double click
            Ui.Click(item);
            UICamera.Notify(item, "OnDoubleClick", null);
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

    // The region lists are cached once the save-as window has shown them; the open window's toggles must start before
    // its default search, or they reset the region to 不限 and list every shared room.
    [Fact]
    public void AllRoomsOpensOnTheDefaultCity()
    {
        VendorServer server = SavedAs("我的户型");
        try
        {
            Ui.Click("SaveAs/PanelSucceed/IKnow");
            Ui.Post(server, "tradeId", "diy3d_addRoom", "roomName", "深圳的房", "province", "440000", "city", "440300", "shareFlag", "2", "xmlFile", "");
            GameObject.Find("UI_Comm_Root/Topmenu/OpenMenu").GetComponent<UIPopupList>().value = "全部房间";
            Assert.True(PlayerLoop.RunUntil(() => open.noRresult, 20));
            NGUIProvinceCityAreaController places = open.GetComponent<NGUIProvinceCityAreaController>();
            Assert.Equal("110000 110100", places.curProvinceKey + " " + places.curCityKey);
            places.pList.ClickItem("上海市"); // changed before its cities arrive
            places.pList.ClickItem("广东省");
            PlayerLoop.RunUntil(() => places.cList.items.Contains("深圳市"), 20);
            places.cList.ClickItem("深圳市");
            Ui.Click("Open/Search");
            Assert.Equal("深圳的房", Listed().GetComponent<NGUIAutoLoad>().data.roomName);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void DeleteRemovesTheRoomAndRefreshesTheList()
    {
        VendorServer server = SavedAs("我的户型");
        try
        {
            Ui.Click(MyRooms());
            Ui.Click("Open/Delete");
            Ui.Click("Open/PanelDelete/OK");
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
        Ui.Click("SaveAs/PanelSucceed/IKnow");
        server.rooms.Clear();
        Ui.Click("Topmenu/Save");
        Assert.True(PlayerLoop.RunUntil(() => comm.v_message == "保存失败！户型不存在", 10));
        server.Stop();
        Ui.Click("Topmenu/Save");
        Assert.True(PlayerLoop.RunUntil(() => comm.v_message == "保存失败！网络故障。", 10));
        Ui.Click("Topmenu/SaveAs");
        Save("另一个户型");
        Assert.True(PlayerLoop.RunUntil(() => saveAs.msg == "保存失败。未知网络异常！", 10));
    }
}
