// Stand-in for the vendor's room (saved plan) trades: save as, save, the lists of my and of shared rooms (filtered,
// paged), one room, delete. The uploaded home XML and snapshot are written under upload/rooms/<roomId>/ in the
// served folder, so the xmlUrl and imageUrl given back are fetched with GET.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

public partial class VendorServer
{
    // The saved rooms, oldest first: the fields the client sent (no file contents) plus roomId, xmlUrl and imageUrl.
    // The trades get no session, so "my rooms" are all rooms saved here; shared ones have shareFlag "2".
    public readonly List<Dictionary<string, string>> rooms = new List<Dictionary<string, string>>();
    int lastRoomId;

    static readonly string[] roomFields = { "roomName", "roomType", "roomDesign", "furniture", "roomStyle", "roomSpace", "roomArea", "province", "city", "area", "address", "shareFlag" };
    static readonly string[] roomFilters = { "roomType", "roomDesign", "furniture", "roomStyle", "roomSpace", "province", "city", "area" };

    partial void RegisterRoomTrades()
    {
        trades["diy3d_addRoom"] = form =>
        {
            if (FormValue(form, "roomName").Trim() == "") return Fail("3002", "户型名称不能为空");
            Dictionary<string, string> room = new Dictionary<string, string>();
            foreach (string f in roomFields) room[f] = FormValue(form, f);
            room["roomId"] = (++lastRoomId).ToString();
            room["xmlUrl"] = url + "/upload/rooms/" + room["roomId"] + "/home.xml";
            room["imageUrl"] = url + "/upload/rooms/" + room["roomId"] + "/small.png";
            StoreRoomFiles(room["roomId"], form);
            rooms.Add(room);
            JsonData reply = Ok();
            reply["roomId"] = room["roomId"];
            return reply;
        };
        trades["diy3d_updateRoom"] = form =>
        {
            Dictionary<string, string> room = FindRoom(form);
            if (room == null) return Fail("3001", "户型不存在");
            room["furniture"] = FormValue(form, "furniture");
            room["roomArea"] = FormValue(form, "roomArea");
            StoreRoomFiles(room["roomId"], form);
            return Ok();
        };
        trades["diy3d_queryMyRoomList"] = form => RoomList(form, false);
        trades["diy3d_queryRoomList"] = form => RoomList(form, true);
        trades["diy3d_queryRoom"] = form =>
        {
            Dictionary<string, string> room = FindRoom(form);
            if (room == null) return Fail("3001", "户型不存在");
            JsonData reply = Ok();
            reply["roomInfo"] = RoomJson(room);
            return reply;
        };
        trades["diy3d_deleteRoom"] = form =>
        {
            Dictionary<string, string> room = FindRoom(form);
            if (room == null) return Fail("3001", "户型不存在");
            rooms.Remove(room);
            Directory.Delete(Path.Combine(root, "upload", "rooms", room["roomId"]), true);
            return Ok();
        };
    }

    void StoreRoomFiles(string roomId, Dictionary<string, string> form)
    {
        string dir = Directory.CreateDirectory(Path.Combine(root, "upload", "rooms", roomId)).FullName;
        File.WriteAllBytes(Path.Combine(dir, "home.xml"), Convert.FromBase64String(FormValue(form, "xmlFile")));
        File.WriteAllBytes(Path.Combine(dir, "small.png"), Convert.FromBase64String(FormValue(form, "smallPicture")));
    }

    Dictionary<string, string> FindRoom(Dictionary<string, string> form)
    {
        return rooms.Find(r => r["roomId"] == FormValue(form, "roomId"));
    }

    // One page (Paged) of the rooms matching every filter sent ("-1" or empty means any); keyword matches name or address.
    JsonData RoomList(Dictionary<string, string> form, bool sharedOnly)
    {
        List<Dictionary<string, string>> found = rooms.FindAll(r =>
        {
            if (sharedOnly && r["shareFlag"] != "2") return false;
            foreach (string f in roomFilters)
            {
                string v = FormValue(form, f);
                if (v != "" && v != "-1" && r[f] != v) return false;
            }
            string keyword = FormValue(form, "keyword");
            return r["address"].Contains(FormValue(form, "address")) && (r["roomName"].Contains(keyword) || r["address"].Contains(keyword));
        });
        JsonData list = JsonArray();
        foreach (Dictionary<string, string> r in found) list.Add(RoomJson(r));
        return Paged("roomList", list, form);
    }

    static JsonData RoomJson(Dictionary<string, string> room)
    {
        JsonData item = new JsonData();
        foreach (KeyValuePair<string, string> kv in room) item[kv.Key] = kv.Value;
        return item;
    }
}
