// Stand-in for the vendor's catalogue trades: the models of a class (paged), the skins, the parts of a model and the
// materials of a part, over a small built-in catalogue; and the paging helper the other trade groups share.
using System;
using System.Collections.Generic;
using LitJson;

public partial class VendorServer
{
    const int pageSize = 4;

    // modelId, classId, name, modelFlag, price, length, width, height, rise (cm), brand, material, parts.
    // The classes are those of the class tree (Trades.Account.cs).
    static readonly string[][] models =
    {
        new[] { "20001", "1003", "布艺沙发", "11", "3299", "210", "90", "85", "", "家居坊", "布艺", "frame,cushion" },
        new[] { "20002", "1003", "真皮沙发", "11", "5899", "220", "95", "88", "", "家居坊", "真皮", "frame,cushion" },
        new[] { "20003", "1004", "实木茶几", "11", "1299.5", "120", "60", "45", "", "木之源", "橡木", "top,leg" },
        new[] { "20004", "1006", "双人床", "11", "4599", "200", "180", "100", "", "梦乡", "松木", "frame,cushion" },
        new[] { "20005", "1006", "床头柜", "11", "699", "50", "40", "55", "", "梦乡", "松木", "top,leg" },
        new[] { "20101", "1431", "台灯", "11", "199", "30", "30", "50", "", "光明", "金属", "shade" },
        new[] { "20401", "1431", "床头组合", "21", "1398", "", "", "", "", "梦乡", "松木", "" },
        new[] { "20201", "1987", "推拉窗", "15", "899", "10", "150", "120", "90", "安居", "铝合金", "" },
        new[] { "20301", "1989", "橡木地板", "31", "268", "120", "20", "1", "", "木之源", "橡木", "" },
    };

    // Materials a part can take: name, bundle.
    static readonly Dictionary<string, string[][]> partMaterials = new Dictionary<string, string[][]>
    {
        { "frame", new[] { new[] { "橡木", "oak" }, new[] { "胡桃木", "walnut" } } },
        { "top", new[] { new[] { "橡木", "oak" }, new[] { "胡桃木", "walnut" } } },
        { "leg", new[] { new[] { "不锈钢", "steel" } } },
        { "cushion", new[] { new[] { "米色布艺", "linen" }, new[] { "棕色皮革", "leather" } } },
        { "shade", new[] { new[] { "米色布艺", "linen" } } },
    };

    static readonly string[][] skins = { new[] { "30001", "晴天" }, new[] { "30002", "夜景" } };

    partial void RegisterCatalogueTrades()
    {
        trades["diy3d_queryModelList"] = form =>
        {
            string classId = FormValue(form, "classId");
            JsonData list = JsonArray();
            foreach (string[] m in models)
                if (InClass(m[1], classId)) list.Add(Model(m));
            return Paged("modelList", list, form);
        };
        trades["diy3d_queryClientSkinList"] = form =>
        {
            JsonData list = JsonArray();
            foreach (string[] s in skins)
            {
                JsonData skin = new JsonData();
                skin["skinId"] = s[0];
                skin["skinDesc"] = s[1];
                skin["skinUrl"] = url + "/upload/catalogue/" + s[0] + ".ec";
                skin["imageUrl"] = url + "/upload/catalogue/icon.png";
                list.Add(skin);
            }
            return Paged("clientSkinList", list, form);
        };
        trades["diy3d_queryPartList"] = form =>
        {
            string[] m = FindModel(FormValue(form, "modelId"));
            if (m == null) return Fail("3001", "no such model");
            JsonData reply = Ok();
            reply["partList"] = JsonArray();
            string[] parts = Parts(m);
            for (int i = 0; i < parts.Length; i++)
            {
                JsonData part = new JsonData();
                part["partId"] = m[0] + "_" + (i + 1);
                part["partName"] = parts[i];
                reply["partList"].Add(part);
            }
            return reply;
        };
        trades["diy3d_queryMaterialList"] = form =>
        {
            string[] m = FindModel(FormValue(form, "modelId"));
            string[] parts = m == null ? new string[0] : Parts(m);
            int index = -1;
            for (int i = 0; i < parts.Length; i++) if (m[0] + "_" + (i + 1) == FormValue(form, "partId")) index = i;
            if (index < 0) return Fail("3002", "no such part");
            JsonData list = JsonArray();
            foreach (string[] mat in partMaterials[parts[index]])
            {
                JsonData material = new JsonData();
                material["materialDesc"] = mat[0];
                material["imageUrl"] = url + "/upload/catalogue/icon.png";
                material["materialUrl"] = url + "/upload/catalogue/" + mat[1] + ".ec";
                list.Add(material);
            }
            return Paged("materialList", list, form);
        };
    }

    static string[] Parts(string[] model)
    {
        return model[11].Split(',', StringSplitOptions.RemoveEmptyEntries);
    }

    static string[] FindModel(string modelId)
    {
        return System.Array.Find(models, m => m[0] == modelId);
    }

    // A class holds its own models and those of every class below it.
    static bool InClass(string classId, string ancestor)
    {
        for (string id = classId; id != "0"; id = System.Array.Find(classes, c => c.StartsWith(id + " ")).Split(' ')[2])
            if (id == ancestor) return true;
        return false;
    }

    JsonData Model(string[] m)
    {
        JsonData model = new JsonData();
        model["modelId"] = m[0];
        model["classId1"] = m[1];
        model["modelName"] = m[2];
        model["modelFlag"] = m[3];
        model["price"] = m[4];
        model["length"] = m[5];
        model["width"] = m[6];
        model["height"] = m[7];
        model["rise"] = m[8];
        model["modelDesc"] = m[9] + " " + m[10];
        model["productId"] = "P" + m[0];
        model["meterialFlag"] = m[11].Length > 0 ? "1" : "0";
        model["posFlag"] = m[3] == "11" ? "1" : "0";
        model["lastUpdateTime"] = "2014-03-01 09:30:00";
        model["imageUrl"] = url + "/upload/catalogue/icon.png";
        model["modelUrl"] = url + "/upload/catalogue/" + m[0] + ".ec";
        model["url"] = url + "/product.html?modelId=" + m[0];
        return model;
    }

    // One page of a list: currPage is clamped to 1..totalPage (the client asks for -1 or 0 when it means the first).
    static JsonData Paged(string listName, JsonData items, Dictionary<string, string> form)
    {
        int total = (items.Count + pageSize - 1) / pageSize;
        int page = Math.Max(1, Math.Min(total, Int(FormValue(form, "currPage"))));
        JsonData reply = Ok();
        reply["totalPage"] = total.ToString();
        reply["currPage"] = page.ToString();
        reply[listName] = JsonArray();
        for (int i = (page - 1) * pageSize; i < Math.Min(items.Count, page * pageSize); i++) reply[listName].Add(items[i]);
        return reply;
    }

    static int Int(string s)
    {
        int i;
        return int.TryParse(s, out i) ? i : 0;
    }
}
