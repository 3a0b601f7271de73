/*
 * Sends one signal to every entry in receives, each started as a SendWithDelay coroutine on the
 * sending MonoBehaviour.
 */
using UnityEngine;

/// <summary>
/// 信号发送器
/// </summary>
[System.Serializable]
public class SignalSends {
    /// <summary>
    /// 发送信号队列
    /// </summary>
    public ReceiverItem[] receives;

    public void SendSigna(MonoBehaviour sender, object param)
    {
        for (int i = 0; i < receives.Length; i++)
        {
            sender.StartCoroutine(receives[i].SendWithDelay(sender, param));
        }
    }
}
