using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class ExportJobsTests
{
    // The exporter as the Player starts it, against a copy of the served folder, whose queue holds its example
    // rendering unless emptied.
    static VendorServer Exporter(bool emptyQueue)
    {
        string site = Host.Site();
        if (emptyQueue) File.Delete(Path.Combine(site, "upload", "renderings", "1.xml"));
        VendorServer server = new VendorServer(site).Start();
        Host.App();
        Assert.True(Scenes.StartExporter(server.url));
        return server;
    }

    [Fact]
    public void J1QueuedRenderingIsExportedAsFbxAndItsStatusUpdated()
    {
        VendorServer server = Exporter(false);
        // A render request of the render test's (a 6 x 2 m room): numbered from 1 again, it takes the example's place.
        string home = Convert.ToBase64String(Encoding.UTF8.GetBytes("<info scene_version=\"v1.3_1\"><layerHeights>2.8</layerHeights><homeType><polygon "
            + "isLoop=\"True\" isBalcony=\"False\" buildLayer=\"0\" layerHeight=\"2.8\" rootId=\"1\"><vs>0,0,0;6,0,0;6,2,0;0,2,0</vs></polygon></homeType></info>"));
        string roomId = Ui.Post(server, "tradeId", "diy3d_addRoom", "roomName", "客厅", "xmlFile", home)["roomId"].ToString();
        Ui.Post(server, "tradeId", "diy3d_addRendering", "roomId", roomId, "renderingName", "效果图", "xmlFile", home);
        string dir = Directory.CreateDirectory(Path.Combine(server.root, "fbx")).FullName;
        List<string> shown = new List<string>();
        Scenes.RunExporter("render-farm", dir, shown.Add);

        Assert.Contains("Finished...All, Succeed : 1, failed : 0", shown);
        Assert.Equal("No Data!", shown[shown.Count - 1]);
        Assert.Equal(new Dictionary<string, string> { { "1", "2" } }, server.renderingStatus);
        string fbx = File.ReadAllText(Assert.Single(Directory.GetFiles(dir, "*1_1.FBX_Only.FBX")));
        for (int i = 0; i < 4; i++) Assert.Contains("Model::True_wall_inner_" + i + "," + (i + 1) % 4, fbx);
        Assert.Contains("-6.000000,0.000000,2.000000", fbx);
        Assert.True(File.Exists(Path.Combine(dir, "tem.xml")));
        server.Stop();
    }

    [Fact]
    public void J1RefusedPasswordStopsTheRunAndAnEmptyQueueHasNoData()
    {
        VendorServer server = Exporter(true);
        List<string> shown = new List<string>();
        Scenes.RunExporter("", null, shown.Add);
        Assert.Equal(new List<string> { "密码错误" }, shown);
        Scenes.RunExporter("render-farm", null, shown.Add);
        Assert.Equal(new List<string> { "密码错误", "No Data!" }, shown);
        Assert.Empty(server.renderingStatus);
        server.Stop();
    }
}
