using System;
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;

// The 3D view jobs (D1-D12) in the 3dView scene the Player builds, entered with a plan as the plan editor does (C13):
// Database.pd filled from a home XML, then "3dView" loaded; driven by the stand-in's input and the scene's widgets.
public class View3dJobsTests
{
    // A 4 x 3 m room on storey 0, its first wall in oak, a sofa placed at (1,0,1), the user's sky.
    static string Home(string server)
    {
        string cat = server + "/upload/catalogue/";
        return "<info scene_version=\"v1.3_1\"><userCubmeap>command=ChangeCubemap;mid=30001;url=" + cat + "30001.ec</userCubmeap><layerHeights>2.8</layerHeights>"
            + "<senenRender count=\"0\" renderType=\"StaticFrame\"></senenRender><homeType designCameraPos=\"2,1.5,-10\" designCameraSize=\"5\">"
            + "<polygon isLoop=\"True\" isBalcony=\"False\" buildLayer=\"0\" layerHeight=\"2.8\" rootId=\"1\"><vs>0,0,0;4,0,0;4,3,0;0,3,0</vs>"
            + "<wallInnerObjsMat>" + cat + "oak.ec,,,</wallInnerObjsMat><wallInnerObjsMatMid>30301,,,</wallInnerObjsMatMid></polygon></homeType>"
            + "<container childCount=\"1\" setLayer=\"Furniture_Invisible\" animType=\"NONE\"><param><mid>20001</mid><url>" + cat + "20001.ec</url></param>"
            + "<sub><subObject><position>1,0,1</position><rotation>0,0,0,1</rotation></subObject></sub></container></info>";
    }

    readonly List<string> replies = new List<string>();
    VendorServer server;
    CameraViewController view;

    CameraViewController Enter()
    {
        server = Ui.Start();
        Application.onExternalCall = (name, args) => replies.Add((string)args[0]);
        Assert.True(Database.xmlManager.ParseHomeXML(Home(server.url)));
        Application.LoadLevel("3dView");
        Assert.True(PlayerLoop.RunUntil(() => replies.Contains("CompleteHomeCreate"), 500));
        PlayerLoop.RunUntil(() => PlayerLoop.pendingCoroutines == 0, 200);
        return view = GameObject.Find("CameraView").GetComponent<CameraViewController>();
    }

    static Transform Child(Model3D room, string name) { return room.root.transform.FindChild("True_" + name); }

    static Bounds Mesh(Transform t) { return t.GetComponent<MeshFilter>().sharedMesh.bounds; }

    static Transform Placed(string url) { return GameObject.Find(HomeTypeCore.Utility.MD5Encrypt(url)).transform.GetChild(0); }

    [Fact]
    public void D1HouseIsBuiltFromThePlan()
    {
        Enter();
        Model3D room = Assert.Single(view.model3ds);
        Assert.Equal(new Vector3(4, 3, 0), Mesh(room.root.transform.FindChild("Face_Full")).size);
        Assert.Equal(2.8f, Mesh(Child(room, "wall_inner_0,1")).size.z, 3);
        Assert.Equal(Database.wallLineHeight, Mesh(Child(room, "wall_footLine_0,1")).size.z, 3);
        Assert.StartsWith("oak", Child(room, "wall_inner_0,1").renderer.sharedMaterial.name);
        Assert.Equal("30301", Child(room, "wall_inner_0,1").GetComponent<Model3DController>().fma.pid);
        Assert.Equal(new Vector3(1, 0, 1), Placed(server.url + "/upload/catalogue/20001.ec").position);
        Assert.Equal("skybox_30001", RenderSettings.skybox.name);
        server.Stop();
    }
}
