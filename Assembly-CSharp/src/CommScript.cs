/*
 * Connects outside calls with the Unity scene in both directions. UnityFun parses an incoming
 * key-value string and, unless Database.state.busy is set, forwards the upper-cased command value
 * through sendManager along with the whole parsed dictionary. SendData goes the other way: it
 * calls the page-side function "unityExternal" and then raises ModifyEvent or CeilingTilingEvent
 * when the message matches one of two exact strings.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class CommScript : MonoBehaviour
{
    /// <summary>
    /// 贴图修改委托
    /// </summary>
    public delegate void ModifyEventHandler(object sender, string info);
    public delegate void CeilingTilingEventHandler(object sender, string info);

    /// <summary>
    /// 发送信号
    /// </summary>
    public SignalSends sendManager;
    /// <summary>
    /// 贴图修改委托
    /// </summary>
    public event ModifyEventHandler ModifyEvent;

    /// <summary>
    /// 贴图修改委托
    /// </summary>
    public event CeilingTilingEventHandler CeilingTilingEvent;

    private int loadedLevel;

    private string info = "ABCDE";

    #region 事件触发
    /// <summary>
    /// 贴图修改委托
    /// </summary>
    protected virtual void OnModifyEvent(string info)
    {
        // 确保不空（如果MyClass对象没被初始化，下句会出错），结合上面，完整的确保事件被安全发送
        if (ModifyEvent != null)
        {
            // Subscribers get this component as sender and the same message string that went out
            // through SendData.
            ModifyEvent(this, info); // 发送事件
        }
    }

    protected virtual void OnCeilingTilingEvent(string info)
    {
        if (CeilingTilingEvent != null)
        {
            CeilingTilingEvent(this, info);
        }
    }
    #endregion

    void Awake()
    {
        
    }

    void Update()
    {
        
    }

    void OnGUI()
    {

    }

    /// <summary>
    /// 供外部Unity调用的函数，用来修改信号数据
    /// </summary>
    /// <param name="obj"></param>
    public void UnityFun(object obj)
    {
        UnityFun(obj.ToString());
    }

    /// <summary>
    /// 供外部Unity调用的函数，用来修改信号数据
    /// </summary>
    /// <param name="str"></param>
    public void UnityFun(string str)
    {
        Debug.Log("==================================="+Database.state.busy+"=================="+str);
        // A message that arrives while busy is dropped rather than queued, so the caller must
        // resend it later.
        if (Database.state.busy) { return; }
        Dictionary<string, List<string>> list = HomeTypeCore.Utility.ParseKeyValueRegex(str);
        string key = Database.commandSign;
        // The command key must be present with exactly one value; a missing key, a null list or
        // two values for it sends nothing.
        if (list.ContainsKey(key) && list[key] != null && list[key].Count == 1)
        {
            // The action is stored on the first receiver before SendSigna runs, so receivers can
            // read it while handling the signal.
            sendManager.receives[0].action = list[key][0].ToUpper();
            sendManager.SendSigna(this, list);
            Debug.Log("Send--" + sendManager.receives[0].action);
        }
    }

    /// <summary>
    /// 供内部Unity调用unity外部接口的函数
    /// </summary>
    /// <param name="info"></param>
    public void SendData(string info)
    {
        Application.ExternalCall("unityExternal", info);
        // The external call always happens first; local events follow only for the two messages
        // matched below.
        TriggerEvent(info);
    }

    /// <summary>
    /// 供内部Unity调用unity外部接口的函数
    /// </summary>
    /// <param name="info"></param>
    public void SendData(object info)
    {
        SendData(info.ToString());
    }

    /// <summary>
    /// 触发从钢筋返回的事件
    /// </summary>
    /// <param name="info"></param>
    private void TriggerEvent(string info)
    {
        // Matching is exact and case-sensitive; any other text raises no event.
        if (info == "CompleteHomeCreate")
        {
            OnModifyEvent(info);
        }
        else if(info == "Ceiling_Tiling_Success_Batch")
        {
            OnCeilingTilingEvent(info);
        }
    }
}
