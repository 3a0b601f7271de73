// Stand-in for the vendor's cloud render trades: submit a render request for a saved room, the list of my requests,
// and the still and panorama images of one. The stand-in is its own render farm: a request is done when it is
// submitted, with one still and/or one six-face panorama per camera of the XML's <senenRender> (renderType
// StaticFrame/Panorama/Animation; Animation adds a 10 s video, listed as videoOggUrl/videoOggLength), the images and
// the video being the placeholders under upload/render/ in the served folder.
// The render farm's side (its exporter, with the farm's password): the renderings that wait for export are the kept
// requests under upload/renderings/, those of earlier runs too, whose status the farm hasn't sent back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LitJson;

public partial class VendorServer
{
    public class Rendering
    {
        public string renderingId, renderingName, roomId, roomName, addTime;
        public int stills, panoramas;
        public bool video;
    }

    // The render requests, oldest first; each one's XML is kept at upload/renderings/<renderingId>.xml.
    public readonly List<Rendering> renderings = new List<Rendering>();
    // The farm's password, and the status it sent back for each rendering (updateRenderingStatus).
    public string farmPassword = "render-farm";
    public readonly Dictionary<string, string> renderingStatus = new Dictionary<string, string>();

    partial void RegisterRenderTrades()
    {
        trades["diy3d_addRendering"] = form =>
        {
            Dictionary<string, string> room = FindRoom(form);
            if (room == null) return Fail("5001", "户型不存在，请先保存");
            if (FormValue(form, "renderingName").Trim() == "") return Fail("5002", "渲染名称不能为空");
            XmlDocument doc = new XmlDocument();
            byte[] xml;
            try
            {
                xml = Convert.FromBase64String(FormValue(form, "xmlFile"));
                doc.Load(new MemoryStream(xml));
            }
            catch (Exception)
            {
                return Fail("5003", "场景文件无效");
            }
            XmlElement scene = doc.DocumentElement["senenRender"];
            int cameras = scene == null ? 0 : scene.GetElementsByTagName("CameraInfo").Count;
            string types = scene == null ? "" : scene.GetAttribute("renderType");
            Rendering r = new Rendering
            {
                renderingId = (renderings.Count + 1).ToString(), renderingName = FormValue(form, "renderingName"), roomId = room["roomId"],
                roomName = room["roomName"], addTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                stills = types.Contains("StaticFrame") ? cameras : 0, panoramas = types.Contains("Panorama") ? cameras : 0,
                video = types.Contains("Animation") && cameras > 0,
            };
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(root, "upload", "renderings")).FullName, r.renderingId + ".xml"), xml);
            renderings.Add(r);
            renderingStatus.Remove(r.renderingId); // a kept request of an earlier run with that id is replaced
            JsonData reply = Ok();
            reply["renderingId"] = r.renderingId;
            return reply;
        };
        trades["diy3d_queryPendingRenderingList"] = form =>
        {
            JsonData list = JsonArray();
            for (int i = renderings.Count - 1; i >= 0; i--)
            {
                Rendering r = renderings[i];
                JsonData item = new JsonData();
                item["renderingId"] = r.renderingId;
                item["renderingName"] = r.renderingName;
                item["renderingXmlFile"] = url + "/upload/renderings/" + r.renderingId + ".xml";
                item["roomId"] = r.roomId;
                item["roomName"] = r.roomName;
                item["addTime"] = item["startTime"] = item["finishTime"] = r.addTime;
                item["status"] = "2";
                item["refuseDesc"] = "";
                item["videoOggUrl"] = r.video ? url + "/upload/render/video.ogg" : "";
                item["videoOggLength"] = r.video ? "10" : "0";
                item["imageCount"] = r.stills.ToString();
                item["solidImageCount"] = r.panoramas.ToString();
                list.Add(item);
            }
            return Paged("renderingList", list, form);
        };
        trades["diy3d_queryPendingRenderingImage"] = form =>
        {
            Rendering r = renderings.Find(x => x.renderingId == FormValue(form, "renderingId"));
            if (r == null) return Fail("5004", "渲染不存在");
            JsonData list = JsonArray();
            for (int i = 1; i <= r.stills; i++) list.Add(RenderImage(r.renderingId + "_" + i, -1, r.addTime));
            return Paged("imageList", list, form);
        };
        trades["diy3d_queryPendingRenderingSolidImage"] = form =>
        {
            Rendering r = renderings.Find(x => x.renderingId == FormValue(form, "renderingId"));
            if (r == null) return Fail("5004", "渲染不存在");
            JsonData list = JsonArray();
            for (int i = 1; i <= r.panoramas; i++)
            {
                JsonData solid = new JsonData();
                solid["solidId"] = r.renderingId + "_" + i;
                solid["imageList"] = JsonArray();
                for (int face = 0; face < 6; face++) solid["imageList"].Add(RenderImage(r.renderingId + "_" + i + "_" + face, face, r.addTime));
                list.Add(solid);
            }
            return Paged("solidImageList", list, form);
        };
        trades["diy3d_queryPendingRendering"] = form =>
        {
            if (FormValue(form, "password") != farmPassword) return Fail("6001", "密码错误");
            JsonData list = JsonArray();
            foreach (string id in KeptRenderings())
            {
                if (renderingStatus.ContainsKey(id)) continue;
                Rendering r = renderings.Find(x => x.renderingId == id) ?? new Rendering
                {
                    renderingName = id, roomId = "", roomName = "",
                    addTime = File.GetLastWriteTime(Path.Combine(root, "upload", "renderings", id + ".xml")).ToString("yyyy-MM-dd HH:mm:ss"),
                };
                JsonData item = new JsonData();
                item["renderingId"] = id;
                item["renderingName"] = r.renderingName;
                item["renderingXmlFile"] = url + "/upload/renderings/" + id + ".xml";
                item["roomId"] = r.roomId;
                item["roomName"] = r.roomName;
                item["addTime"] = r.addTime;
                item["userId"] = "1"; // the trades get no session: every request is the one account's
                list.Add(item);
            }
            JsonData reply = Ok();
            reply["renderingList"] = list;
            return reply;
        };
        trades["diy3d_updateRenderingStatus"] = form =>
        {
            if (FormValue(form, "password") != farmPassword) return Fail("6001", "密码错误");
            if (!KeptRenderings().Contains(FormValue(form, "renderingId"))) return Fail("5004", "渲染不存在");
            renderingStatus[FormValue(form, "renderingId")] = FormValue(form, "status");
            return Ok();
        };
    }

    // The ids of the requests kept under upload/renderings/, in order.
    List<string> KeptRenderings()
    {
        string dir = Path.Combine(root, "upload", "renderings");
        List<string> ids = Directory.Exists(dir) ? new List<string>(Array.ConvertAll(Directory.GetFiles(dir, "*.xml"), Path.GetFileNameWithoutExtension)) : new List<string>();
        ids.Sort((a, b) => a.Length != b.Length ? a.Length - b.Length : string.CompareOrdinal(a, b));
        return ids;
    }

    // A rendered image (a panorama face when position >= 0): the placeholders of the served folder.
    JsonData RenderImage(string imageId, int position, string addTime)
    {
        JsonData image = new JsonData();
        image["imageId"] = imageId;
        image["imageUrl"] = url + "/upload/render/image.png";
        image["smallImageUrl"] = url + "/upload/render/small.png";
        image["addTime"] = addTime;
        if (position >= 0) image["position"] = position.ToString();
        return image;
    }
}
