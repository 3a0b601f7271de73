/*
 * Fills the about screen at Start by appending the program versions, the server and the current
 * member's codes and validity from Database to each label's existing text.
 */
using UnityEngine;

public class NGUIAboutController : MonoBehaviour
{
    public UILabel version_main;//版本号
    public UILabel version_help;//参数版本号
    public UILabel mCode;//当前会员密码
    public UILabel sCode;//当前会员商家号
    public UILabel validTime;//当前会员有效期
    public UILabel server;//设计服务器
    // Use this for initialization
    void Start()
    {
        mCode.text += Database.userInfo.mCode;
        sCode.text += Database.userInfo.sCode;
        version_main.text += Database.version_main;
        version_help.text += Database.version_help;
        validTime.text += Database.userInfo.validTimeStr;
        server.text += Database.server;

    }
}
