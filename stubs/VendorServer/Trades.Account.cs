// Stand-in for the vendor's account trades: the client version check, client login and registration (a licence
// server that refuses every registration), in-app login and logout, and the lists the client's start-up (Config)
// asks for: areas, product classes, notices and the city weather.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using LitJson;

public partial class VendorServer
{
    // A version offered for an update type ("1" the client, "2" its updater), as JSonManager.ParseUpgradeInfo reads it.
    public class ClientVersion
    {
        public string version, verDesc = "", updFlag = "0", updDesc = "", url = "", md5 = "", updTime;
    }

    // Offered versions by type; a type with none answers 4002, "no upgrade data".
    public readonly Dictionary<string, ClientVersion> versions = new Dictionary<string, ClientVersion>();
    // The accounts the stand-in holds: user name to password.
    public readonly Dictionary<string, string> users = new Dictionary<string, string>();
    // Notices (clientMessageList): id, title, link, time added.
    public readonly List<string[]> notices = new List<string[]> { new[] { "1", "欢迎使用DIY家装设计", "notice/1.html", "2014-01-01 09:00:00" } };
    // The city the weather reply places the client in (an area id of the table below).
    const string weatherCity = "110100";

    // Area ids: xx0000 a province, xxyy00 a city of it, xxyyzz a district of that city.
    static readonly string[] areas =
    {
        "110000 北京市", "110100 北京市", "110101 东城区", "110102 西城区",
        "310000 上海市", "310100 上海市", "310101 黄浦区", "310104 徐汇区",
        "440000 广东省", "440100 广州市", "440103 荔湾区", "440104 越秀区", "440300 深圳市", "440303 罗湖区", "440304 福田区",
    };

    // Product classes: id, level, parent id, name. The level-0 ids are Database.bigClassIDs.
    static readonly string[] classes =
    {
        "1001 0 0 家具", "1002 1 1001 客厅", "1003 2 1002 沙发", "1004 2 1002 茶几", "1005 1 1001 卧室", "1006 2 1005 床",
        "1429 0 0 饰品", "1430 1 1429 灯具", "1431 2 1430 台灯",
        "1985 0 0 建材", "1986 1 1985 门窗", "1987 2 1986 窗", "1988 1 1985 地面", "1989 2 1988 地板",
        "5703 0 0 背景",
    };

    // Offers the file under the served folder as the newest version of the type; its url and md5 come from the file.
    public void OfferVersion(string type, string version, string file, bool forced)
    {
        versions[type] = new ClientVersion
        {
            version = version, updFlag = forced ? "1" : "0", url = url + "/" + file, updTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            md5 = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(Path.Combine(root, file)))).ToLowerInvariant(),
        };
    }

    partial void RegisterAccountTrades()
    {
        trades["diy3d_queryClientVersion"] = form =>
        {
            ClientVersion v;
            if (!versions.TryGetValue(FormValue(form, "type"), out v)) return Fail("4002", "没有更新数据");
            JsonData reply = Ok();
            reply["version"] = v.version;
            reply["verDesc"] = v.verDesc;
            reply["updFlag"] = v.updFlag;
            reply["updDesc"] = v.updDesc;
            reply["url"] = v.url;
            reply["md5"] = v.md5;
            reply["updTime"] = v.updTime;
            return reply;
        };
        trades["diy3d_clientLogin"] = Login;
        trades["diy3d_userLogin"] = Login;
        trades["diy3d_clientRegister"] = form => Fail("2001", "注册码无效，不能注册");
        trades["diy3d_userLogout"] = form => Ok();
        trades["diy3d_queryAreaList"] = form =>
        {
            string parent = FormValue(form, "areaId") == "-1" ? "" : FormValue(form, "areaId");
            JsonData list = JsonArray();
            foreach (string a in areas)
            {
                string id = a.Substring(0, 6);
                if (AreaParent(id) != parent) continue;
                JsonData item = new JsonData();
                item["areaId"] = id;
                item["areaName"] = a.Substring(7);
                list.Add(item);
            }
            JsonData reply = Ok();
            reply["areaList"] = list;
            return reply;
        };
        trades["diy3d_queryAllClass"] = form =>
        {
            JsonData reply = Ok();
            reply["subClass"] = SubClasses("0");
            return reply;
        };
        trades["diy3d_queryClientMessageList"] = form =>
        {
            JsonData list = JsonArray();
            foreach (string[] n in notices)
            {
                JsonData item = new JsonData();
                item["msgId"] = n[0];
                item["msgTitle"] = n[1];
                item["msgUrl"] = url + "/" + n[2];
                item["addTime"] = n[3];
                list.Add(item);
            }
            return Paged("clientMessageList", list, form);
        };
        trades["diy3d_queryCityWeather"] = form =>
        {
            JsonData reply = Ok();
            reply["city"] = weatherCity;
            reply["cityName"] = Array.Find(areas, a => a.StartsWith(weatherCity)).Substring(7);
            reply["sysTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string[] weather = { "晴", "多云", "小雨" };
            for (int day = 1; day <= 3; day++)
            {
                reply["temp" + day] = (20 + day) + "℃~" + (12 + day) + "℃";
                reply["weather" + day] = weather[day - 1];
                reply["wind" + day] = "微风";
            }
            return reply;
        };
    }

    JsonData Login(Dictionary<string, string> form)
    {
        string password;
        if (!users.TryGetValue(FormValue(form, "userName"), out password) || password != FormValue(form, "password"))
        {
            return Fail("1001", "用户名或密码错误");
        }
        JsonData reply = Ok();
        reply["userName"] = form["userName"];
        reply["jsessionid"] = Guid.NewGuid().ToString("N");
        reply["validTime"] = DateTime.Now.AddYears(1).ToString("yyyy-MM-dd HH:mm:ss");
        reply["sysTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        return reply;
    }

    static string AreaParent(string id)
    {
        return id.EndsWith("0000") ? "" : id.EndsWith("00") ? id.Substring(0, 2) + "0000" : id.Substring(0, 4) + "00";
    }

    static JsonData SubClasses(string parent)
    {
        JsonData list = JsonArray();
        foreach (string c in classes)
        {
            string[] p = c.Split(' ');
            if (p[2] != parent) continue;
            JsonData item = new JsonData();
            item["id"] = p[0];
            item["level"] = p[1];
            item["parentId"] = p[2];
            item["name"] = p[3];
            item["subClass"] = SubClasses(p[0]);
            list.Add(item);
        }
        return list;
    }

    static string FormValue(Dictionary<string, string> form, string name)
    {
        string value;
        return form.TryGetValue(name, out value) ? value : "";
    }

    static JsonData JsonArray()
    {
        JsonData list = new JsonData();
        list.SetJsonType(JsonType.Array);
        return list;
    }
}
