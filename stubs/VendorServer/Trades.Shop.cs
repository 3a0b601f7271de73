// Stand-in for the vendor's shop trades: the products of the models placed in a scene (the shopping list), the buy
// cart, whose page the client then opens in the browser, and the user's feedback.
using System.Collections.Generic;
using LitJson;

public partial class VendorServer
{
    // The cart: productId to quantity (pieces, or square metres for a floor or wall material).
    public readonly Dictionary<string, int> cart = new Dictionary<string, int>();
    // Feedback received: content, name, contact.
    public readonly List<string[]> feedback = new List<string[]>();

    partial void RegisterShopTrades()
    {
        // One product per catalogue model: its id is "P" + modelId (as the model list gives productId).
        trades["diy3d_queryProductList"] = form =>
        {
            JsonData reply = Ok();
            reply["productList"] = JsonArray();
            foreach (string mid in FormValue(form, "modelId").Split(','))
            {
                string[] m = FindModel(mid);
                if (m == null) continue;
                JsonData product = new JsonData();
                product["modelId"] = m[0];
                product["productId"] = "P" + m[0];
                product["productName"] = m[2];
                product["price"] = m[4];
                product["brand"] = m[9];
                product["caizhi"] = m[10];
                product["image"] = url + "/upload/catalogue/icon.png";
                reply["productList"].Add(product);
            }
            return reply;
        };
        // productId is "<productId>_<quantity>", once per line of the list.
        trades["diy3d_addToShopCart"] = form =>
        {
            Dictionary<string, int> add = new Dictionary<string, int>();
            foreach (string line in FormValue(form, "productId").Split(','))
            {
                int cut = line.LastIndexOf('_'), n;
                if (cut < 1 || FindModel(line.Substring(1, cut - 1)) == null || !int.TryParse(line.Substring(cut + 1), out n) || n <= 0)
                    return Fail("6001", "商品或数量无效：" + line);
                add[line.Substring(0, cut)] = n;
            }
            foreach (KeyValuePair<string, int> kv in add) cart[kv.Key] = (cart.ContainsKey(kv.Key) ? cart[kv.Key] : 0) + kv.Value;
            JsonData reply = Ok();
            reply["shopCartUrl"] = "/shop/cart.html";
            return reply;
        };
        trades["diy3d_saveFeedback"] = form =>
        {
            if (FormValue(form, "feedback").Trim() == "" || FormValue(form, "contact").Trim() == "") return Fail("7001", "内容和联系方式不能为空");
            feedback.Add(new[] { FormValue(form, "feedback"), FormValue(form, "trueName"), FormValue(form, "contact") });
            return Ok();
        };
    }
}
