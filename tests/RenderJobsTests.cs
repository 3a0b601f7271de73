/*
 * Drives the render jobs through the UI against a local server: submitting a render request for a
 * saved, opened plan; polling pending renders; browsing the paged render list with its stills,
 * panoramas and video; and the messages shown when the server refuses or is gone. Rooms and
 * renderings are posted straight to the server with Ui.Post, plans are encoded by Home and Base64,
 * and each test drives the UI by clicks and waits a bounded number of frames with
 * PlayerLoop.RunUntil.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class RenderJobsTests
{
    // A plan with one room and its render cameras, as the 3D view saves it.
    static string Home(int cameras, string renderType)
    {
        // One camera block is repeated once per camera, so a plan with two cameras yields two
        // stills.
        string camera = "<CameraInfo><position>2,1.5,-1</position><targetPosition>2,1.5,2</targetPosition><rotation>0,0,0,1</rotation><fov>60</fov>"
            + "<isOrtho>False</isOrtho></CameraInfo>";
        // The count attribute of senenRender is the same number as the repeated camera blocks, and
        // renderType is passed through unchanged; the quality block starts the still at 640x480,
        // which the submit test replaces.
        return "<info scene_version=\"v1.3_1\"><quality><static>640x480</static><pano>300x400</pano><vidio></vidio></quality><layerHeights>2.8</layerHeights>"
            + "<senenRender count=\"" + cameras + "\" renderType=\"" + renderType + "\">" + string.Concat(System.Linq.Enumerable.Repeat(camera, cameras)) + "</senenRender>"
            + "<homeType designCameraPos=\"2,1.5,-10\" designCameraSize=\"5\"><polygon isLoop=\"True\" isBalcony=\"False\" buildLayer=\"0\" layerHeight=\"2.8\" rootId=\"1\">"
            + "<vs>0,0,0;4,0,0;4,3,0;0,3,0</vs></polygon></homeType></info>";
    }

    static string Base64(string xml)
    {
        // The plan goes into the posted xmlFile field as Base64 of its UTF-8 bytes.
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(xml));
    }

    // Before the job: the plan was saved as a room (the save as gives curSaveRoomId) and is open in the 3D view (the request
    // takes the scene from Database.pd).
    static NGUICommUIController SavedAndOpen(VendorServer server)
    {
        NGUICommUIController c = Ui.Comm();
        string home = Home(1, "StaticFrame");
        // The roomId from diy3d_addRoom becomes curSaveRoomId, which the render request then names
        // as its room.
        Database.userInfo.curSaveRoomId = Ui.Post(server, "tradeId", "diy3d_addRoom", "roomName", "我的客厅", "xmlFile", Base64(home))["roomId"].ToString();
        Ui.View3d(home);
        return c;
    }

    // The user opens the form from the top menu, names the render and flips the type toggles given.
    static NGUISubmitRenderController Submit(NGUICommUIController c, string name, params string[] types)
    {
        Ui.Click("Topmenu/Render");
        Assert.True(PlayerLoop.RunUntil(() => c.ngui_renderSubmit.activeSelf, 100));
        PlayerLoop.Step();
        PlayerLoop.Step();
        Transform form = c.ngui_renderSubmit.transform;
        form.FindChild("Name").GetComponent<UIInput>().value = name;
        // Each type name is a child of the form and is clicked once to flip its toggle; with no
        // types given, none are flipped.
        foreach (string t in types) Ui.Click(form.FindChild(t).gameObject);
        return form.GetComponent<NGUISubmitRenderController>();
    }

    [Fact]
    public void RenderRequestIsQueuedWithTheScene()
    {
        VendorServer server = Ui.Start();
        NGUICommUIController c = SavedAndOpen(server);
        // The name is given with spaces around it and is expected back trimmed; the Static and
        // Pano toggles together give the renderType StaticFramePanorama.
        NGUISubmitRenderController submit = Submit(c, " 客厅效果图 ", "Static", "Pano");
        // The still quality offers four choices; the fourth sets Database.selStaticQuality to
        // 1024x768, which the kept XML then carries in place of the plan's 640x480.
        Assert.Equal(4, submit.static_quality.transform.childCount);
        Ui.Click(submit.static_quality.transform.GetChild(3).gameObject);
        Assert.Equal("1024x768", Database.selStaticQuality);
        Ui.Click("RenderSubmit/Submit");
        Assert.True(PlayerLoop.RunUntil(() => c.ngui_versatileMessage.activeSelf, 100));
        Assert.Equal("渲染申请提交成功！请等待返回渲染结果。", c.v_message);
        // The new rendering's id is added to curRenderIDs, the list that the pending-render poll
        // works through.
        Assert.Equal(new[] { "1" }, Database.userInfo.curRenderIDs);
        VendorServer.Rendering r = Assert.Single(server.renderings);
        // The saved plan has one camera, so the request asks for one still and one panorama.
        Assert.Equal(new object[] { "客厅效果图", "我的客厅", 1, 1 }, new object[] { r.renderingName, r.roomName, r.stills, r.panoramas });
        string kept = File.ReadAllText(Path.Combine(server.root, "upload", "renderings", "1.xml"));
        Assert.Contains("renderType=\"StaticFramePanorama\"", kept);
        Assert.Contains("<static>1024x768</static>", kept);

        // A room the server doesn't hold (retCode 5001), then no server: the message says so and goes back to the form.
        Database.userInfo.curSaveRoomId = "99";
        Submit(c, "效果图", "Pano");
        Ui.Click("RenderSubmit/Submit");
        Assert.True(PlayerLoop.RunUntil(() => c.v_message.Contains("户型不存在"), 100));
        Assert.Equal(NGUICommUIController.UIState.RenderSubmit, c.v_returnState);
        server.Stop();
        Submit(c, "效果图");
        Ui.Click("RenderSubmit/Submit");
        Assert.True(PlayerLoop.RunUntil(() => c.v_message.EndsWith("网络故障。"), 100));
        // Neither failed submit added a rendering on the server.
        Assert.Single(server.renderings);
    }

    // Render requests sent before the job, for the rooms "户型1".."户型n": the first with 2 cameras, stills and
    // panoramas (or the render types given); the others with one camera, a still.
    static VendorServer Rendered(int n, string first = "StaticFramePanorama")
    {
        VendorServer server = Ui.Start();
        for (int i = 1; i <= n; i++)
        {
            string home = Home(i == 1 ? 2 : 1, i == 1 ? first : "StaticFrame");
            // The room is added first so that its roomId can be passed to diy3d_addRendering.
            string roomId = Ui.Post(server, "tradeId", "diy3d_addRoom", "roomName", "户型" + i, "xmlFile", Base64(home))["roomId"].ToString();
            Ui.Post(server, "tradeId", "diy3d_addRendering", "roomId", roomId, "renderingName", "效果图" + i, "xmlFile", Base64(home));
        }
        return server;
    }

    [Fact]
    public void PendingRendersArePolledUntilTheirImagesCome()
    {
        VendorServer server = Rendered(1);
        NGUICommUIController c = Ui.Comm();
        Database.userInfo.curRenderIDs = new List<string> { "1", "77" };
        // Every 300 s of game time (15000 frames): rendering 1 has images, 77 is unknown to the server (retCode 5004) and stays.
        Assert.True(PlayerLoop.RunUntil(() => c.showResult, 16000));
        Assert.True(Database.isNewRenderResult);
        // The answered id is removed from the list; the unknown one stays to be asked again.
        Assert.Equal(new[] { "77" }, Database.userInfo.curRenderIDs);
        server.Stop();
    }

    [Fact]
    public void G4RenderListAndItsStillsAndPanoramas()
    {
        VendorServer server = Rendered(5);
        NGUICommUIController c = Ui.Comm();
        Ui.Click("Topmenu/RenderList");
        NGUIRenderListController browse = c.ngui_renderBrowse.GetComponent<NGUIRenderListController>();
        // The list shows four items per page, newest first: of five rooms, page one holds rooms 5
        // to 2 and page "2" holds room 1 alone.
        Assert.True(Ui.Lists(browse.listContainer, 4));
        Assert.Equal(new[] { "户型5", "户型4", "户型3", "户型2" }, Ui.Texts(browse.listContainer, "Title"));
        Ui.Click(browse.pageContainer.transform.FindChild("2").gameObject);
        Assert.True(Ui.Lists(browse.listContainer, 1));
        Transform item = browse.listContainer.transform.GetChild(0);
        Assert.Equal("户型1", item.FindChild("Title").GetComponent<UILabel>().text);
        // A rendering with stills and panoramas gets no button on its video entry; the video test
        // checks the opposite case on the Static entry.
        Assert.Null(item.FindChild("Ogg").GetComponent<UIButton>());

        NGUIRenderViewList view = c.ngui_renderStaticAndPano.GetComponent<NGUIRenderViewList>();
        Ui.Click(item.FindChild("Static").gameObject);
        Assert.True(PlayerLoop.RunUntil(() => c.ngui_renderStaticAndPano.activeSelf, 100));
        // Room 1 was sent with two cameras, so it lists two stills.
        Assert.True(Ui.Lists(view.listContainer, 2));
        Assert.True(PlayerLoop.RunUntil(() => Array.TrueForAll(view.listContainer.GetComponentsInChildren<NGUIStaticObjectImageController>(), i => i.ida.isEnable), 100));
        // The list shows thumbnails 4 pixels wide; the sample at 435 waits for the 16-pixel-wide
        // image.
        Assert.Equal(4, ((Texture2D)view.listContainer.GetComponentInChildren<UITexture>().mainTexture).width);
        // A still zooms into the sample, which takes the big image; a click on it shrinks it back and hides it.
        Ui.Click(view.listContainer.transform.GetChild(0).gameObject);
        UITexture sample = view.sample.GetComponent<UITexture>();
        Assert.True(PlayerLoop.RunUntil(() => view.sample.activeSelf && ((Texture2D)sample.mainTexture).width == 16, 200));
        Ui.Click(view.sample);
        Assert.True(PlayerLoop.RunUntil(() => !view.sample.activeSelf, 200));

        Ui.Click("RenderStaticAndPano/Return");
        Assert.True(Ui.Lists(browse.listContainer, 1));
        Assert.Equal(new[] { "户型1" }, Ui.Texts(browse.listContainer, "Title"));
        Ui.Click(browse.listContainer.transform.GetChild(0).FindChild("Pano").gameObject);
        Assert.True(Ui.Lists(view.listContainer, 2));
        RenderStaticListInfo pano = view.listContainer.GetComponentInChildren<NGUIStaticObjectImageController>().ida;
        // The panorama's faces carry positions 0 to 5, one for each face of the cube.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, Array.ConvertAll(pano.pano, f => f.position));
        // A panorama opens on the six faces around the pano camera; Return clears them.
        Assert.True(PlayerLoop.RunUntil(() => pano.isEnable, 100));
        Ui.Click(view.listContainer.transform.GetChild(0).gameObject);
        Renderer[] faces = c.panoContainer.GetComponentsInChildren<Renderer>();
        Assert.True(PlayerLoop.RunUntil(() => Array.TrueForAll(faces, f => f.material.mainTexture != null), 100));
        // The panorama view is shown with its camera's field of view at 80.
        Assert.True(c.viewRenderPivot.activeSelf && c.panoCamera.fieldOfView == 80);
        Ui.Click("RenderStaticAndPano/PanoReturn");
        // PanoReturn clears the face textures at once, with no frames to wait for.
        Assert.True(Array.TrueForAll(faces, f => f.material.mainTexture == null));

        server.Stop();
        // With the server stopped, going back reloads the list; the request fails, so noResult is
        // set and no items are left.
        Ui.Click("RenderStaticAndPano/Return");
        Assert.True(PlayerLoop.RunUntil(() => browse.noResult, 100));
        Assert.Equal(0, browse.listContainer.transform.childCount);
        Ui.Click("RenderBrowse/Close");
        // Close both hides the window and clears isScreenWindowPop.
        Assert.False(c.ngui_renderBrowse.activeSelf || Database.isScreenWindowPop);
    }

    [Fact]
    public void RenderVideoPlaysFromTheList()
    {
        // The first rendering is of type Animation, so its Static entry has no button and only its
        // video can be opened.
        VendorServer server = Rendered(1, "Animation");
        NGUICommUIController c = Ui.Comm();
        Ui.Click("Topmenu/RenderList");
        NGUIRenderListController browse = c.ngui_renderBrowse.GetComponent<NGUIRenderListController>();
        Assert.True(Ui.Lists(browse.listContainer, 1));
        Transform item = browse.listContainer.transform.GetChild(0);
        Assert.Null(item.FindChild("Static").GetComponent<UIButton>());
        Ui.Click(item.FindChild("Ogg").gameObject);
        Assert.True(PlayerLoop.RunUntil(() => c.ngui_renderOgg.activeSelf, 100));
        // The video's address and its 10-second length are set on NGUIOggController's static
        // fields before the player shows.
        Assert.Equal(new object[] { server.url + "/upload/render/video.ogg", 10f }, new object[] { NGUIOggController.oggPath, NGUIOggController.oggLength });
        NGUIOggController ogg = c.ngui_renderOgg.GetComponent<NGUIOggController>();
        UITexture screen = ogg.transform.FindChild("Screen").GetComponent<UITexture>();
        Assert.True(PlayerLoop.RunUntil(() => screen.mainTexture is MovieTexture, 100));
        MovieTexture movie = (MovieTexture)screen.mainTexture;
        Assert.Equal(NGUIOggController.oggPath, movie.name);
        AudioSource au = ogg.GetComponent<AudioSource>();
        // Movie and sound both play and loop, sharing the movie's audio clip.
        Assert.True(movie.isPlaying && movie.loop && au.isPlaying && au.loop);
        Assert.Same(movie.audioClip, au.clip);
        PlayerLoop.Step();
        Assert.Equal(450, ogg.progressUI.transform.FindChild("LoadPointer").GetComponent<UISprite>().width);
        // Switch pauses both the movie and the sound; a second click resumes both.
        Ui.Click("RenderOgg/Switch");
        Assert.False(movie.isPlaying || au.isPlaying);
        Ui.Click("RenderOgg/Switch");
        Assert.True(movie.isPlaying && au.isPlaying);
        Ui.Click("RenderOgg/Return");
        Assert.True(Ui.Lists(browse.listContainer, 1));
        // Return shows the list again and takes the movie off the screen texture.
        Assert.Null(screen.mainTexture);
        server.Stop();
    }
}
