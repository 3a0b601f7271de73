// One receiver of a SignalSends: after delay seconds the receiver object gets the message named by action.
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ReceiverItem
{
    public GameObject receiver;
    public string action;
    public float delay;

    public IEnumerator SendWithDelay(MonoBehaviour sender, object param)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        receiver.SendMessage(action, param);
    }
}
