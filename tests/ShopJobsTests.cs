/*
 * Runs the shop-side jobs through the UI against a local server: the shopping list of placed
 * products and its cart upload, feedback submission with its input check, and system notices whose
 * read state is kept in SQLite and PlayerPrefs. Each job is checked first with the server up, then
 * after server.Stop() for the failure it shows, and its window is closed to check that
 * isScreenWindowPop is cleared.
 */
using System.Collections.Generic;
using System.IO;
using System.Data;
using UnityEngine;
using Xunit;

public class ShopJobsTests
{
    [Fact]
    public void HShoppingListAndCart()
    {
        VendorServer server = Ui.Start();
        NGUICommUIController c = Ui.Comm();
        Ui.CloseNotice();
        Ui.Catalogue();
        // Two placements of 20001 and one of 20101 make two list rows with a total count of 3, and
        // the cart is keyed by the product id prefixed with P: 2 and 1.
        Ui.Place(server, "20001");
        Ui.Place(server, "20001");
        Ui.Place(server, "20101");
        Ui.Click("Topmenu/Buy");
        NGUIBuyManager buy = c.ngui_buy.GetComponent<NGUIBuyManager>();
        Assert.True(Ui.Lists(buy.listContainer, 2));
        Assert.Equal(new[] { "布艺沙发", "台灯" }, Ui.Texts(buy.listContainer, "ProductName"));
        Assert.True(PlayerLoop.RunUntil(() => buy.totalNumber.text == "3", 10));
        Assert.Equal("6797.00", buy.totalPrice.text);

        string opened = null;
        // The hook records the address the client opens, so the cart and notice links can be
        // checked.
        Application.onOpenURL = u => opened = u;
        Ui.Click("Buy/AddToCart");
        Assert.True(PlayerLoop.RunUntil(() => buy.success, 100));
        Assert.Equal(new Dictionary<string, int> { { "P20001", 2 }, { "P20101", 1 } }, server.cart);
        // The cart page is opened only after the upload has succeeded, within 200 frames.
        Assert.True(PlayerLoop.RunUntil(() => opened != null, 200));
        Assert.Equal(server.url + "/shop/cart.html", opened);

        server.Stop();
        // With the server gone, the same button ends with buy.fail set.
        Ui.Click("Buy/AddToCart");
        Assert.True(PlayerLoop.RunUntil(() => buy.fail, 100));
        Ui.Click("Buy/Close");
        Assert.False(c.ngui_buy.activeSelf || Database.isScreenWindowPop);
    }

    // The user types the feedback's content, name and contact and submits them.
    static void Feedback(params string[] fields)
    {
        string[] inputs = { "Content", "Name", "Contact" };
        // Fields fill Content, Name and Contact in that order; fewer than three arguments throw
        // IndexOutOfRangeException.
        for (int i = 0; i < 3; i++) GameObject.Find("UI_Comm_Root/Feedback/" + inputs[i]).GetComponent<UIInput>().value = fields[i];
        Ui.Click("Feedback/Submit");
    }

    [Fact]
    public void FeedbackIsKept()
    {
        VendorServer server = Ui.Start();
        NGUICommUIController c = Ui.Comm();
        Ui.Click("Topmenu/Feedback");
        Assert.True(PlayerLoop.RunUntil(() => c.ngui_feedback.activeSelf, 100));
        NGUIFeedbackController f = c.ngui_feedback.GetComponent<NGUIFeedbackController>();
        // A name of one space and an empty contact are refused in the client: the message is set,
        // and the single stored entry at 558 shows that nothing was sent.
        Feedback("希望增加更多沙发", " ", "");
        Assert.Equal("内容和联系方式不能为空!", f.feedbackMsg);
        Feedback(" 希望增加更多沙发 ", "张三", "13800000000");
        Assert.True(PlayerLoop.RunUntil(() => c.ngui_versatileMessage.activeSelf, 100));
        Assert.Equal("提交成功！谢谢。", c.v_message);
        // The content is stored without the spaces that were typed around it.
        Assert.Equal(new[] { "希望增加更多沙发", "张三", "13800000000" }, Assert.Single(server.feedback));

        server.Stop();
        Ui.Click("Topmenu/Feedback");
        Feedback("再试一次", "", "zhang@example.com");
        Assert.True(PlayerLoop.RunUntil(() => c.v_message == "提交失败！请再试一次。", 100));
        // The failure message returns to the feedback window, which is then closed from there.
        Assert.Equal(NGUICommUIController.UIState.Feedback, c.v_returnState);
        Ui.Click("VersatileMessage/Return");
        Ui.Click("Feedback/Close");
        Assert.False(c.ngui_feedback.activeSelf || Database.isScreenWindowPop);
    }

    static List<string> Read(string table)
    {
        List<string> ids = new List<string>();
        // The test doesn't reference Mono.Data.Sqlite: the reader is read as the IDataReader it is.
        IDataReader r = (IDataReader)typeof(AutoUpdate.SqliteDBHelper).GetMethod("ReadFullTable").Invoke(Database.sqlite.db, new object[] { table });
        while (r.Read()) ids.Add(r.GetString(0) + " " + r.GetString(1) + " " + r.GetString(3));
        return ids;
    }

    [Fact]
    public void NoticesListedAndReadOnesKeptInSqlite()
    {
        VendorServer server = Ui.Start();
        // The server lists this notice as id 2 after the one it already serves as id 1.
        server.notices.Add(new[] { "2", "新品上架", "notice/1.html", "2014-02-01 09:00:00" });
        // A database file is opened in the folder above the app's data path, so the read notices
        // are written there.
        Database.sqlite = new SQLiteManager(Path.Combine(Path.GetDirectoryName(Application.dataPath), "ClientDatabase.db3"), Database.sqlTables);
        NGUICommUIController c = Ui.Comm();
        Ui.Click("Topmenu/Notices");
        NGUISystemNoticeController n = c.ngui_SystemNotice.GetComponent<NGUISystemNoticeController>();
        Assert.True(Ui.Lists(n.listContainer, 2));
        Assert.Equal(new[] { "1", "2" }, Ui.Texts(n.listContainer, "Id"));
        Transform second = n.listContainer.transform.GetChild(1);
        // The title label wraps the notice's full address in url markup, and the unread icon is
        // 公告_.
        Assert.Equal("[url=" + server.url + "/notice/1.html]新品上架[/url]", second.FindChild("Title").GetComponent<UILabel>().text);
        Assert.Equal("公告_", second.FindChild("Icon").GetComponent<UISprite>().spriteName);

        // A click on the title's text opens its link and marks the notice read.
        string opened = null;
        Application.onOpenURL = u => opened = u;
        // The hit point is put on the title so that the click counts as a click on the link text.
        UICamera.lastHit.point = second.FindChild("Title").position;
        Ui.Click(second.gameObject);
        Assert.Equal(server.url + "/notice/1.html", opened);
        // The notice's time is also kept as readProclamationTime.
        Assert.Equal(new[] { "2 新品上架 2014-02-01 09:00:00" }, Read("T_Proclamation"));
        Assert.Equal("2014-02-01 09:00:00", PlayerPrefs.GetString("readProclamationTime"));

        // Going back to Normal closes the window, so the next Notices click reloads the list.
        c.SetState(NGUICommUIController.UIState.Normal);
        Ui.Click("Topmenu/Notices");
        Assert.True(Ui.Lists(n.listContainer, 2));
        // After the reload, only the notice that was read shows the 公告 icon.
        Assert.Equal(new[] { "公告_", "公告" }, System.Array.ConvertAll(n.listContainer.GetComponentsInChildren<UISprite>(), s => s.spriteName));

        // No server: the list stays empty (noResult keeps the last list's answer).
        server.Stop();
        c.SetState(NGUICommUIController.UIState.Normal);
        Ui.Click("Topmenu/Notices");
        // No item appears within the wait, so Lists returns false.
        Assert.False(Ui.Lists(n.listContainer, 1));
    }
}
