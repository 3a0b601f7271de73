/*
 * Drives named animation records once per frame. AddAnim stores a record by its name. Update
 * applies each record's current camera viewport or transform pose, then removes finished records
 * and raises the completed delegate with each one's type. The dictionary is created in Awake, so
 * AddAnim cannot run before Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimManager : MonoBehaviour
{
    public GUITexture border;
    
    public delegate void CompletedDelegate(string type);

    /// <summary>
    /// Keyed by the record's name field, so a second record with the same name replaces the first.
    /// </summary>
    Dictionary<string, HomeTypeCore.AnimData> animDatas;
    public CompletedDelegate completed;

    public void Completed(string type)
    {
    }


    void Awake()
    {
        animDatas = new Dictionary<string, HomeTypeCore.AnimData>();
        // Starts the delegate with the empty Completed handler so it is never null; other
        // components attach their own handlers with +=.
        completed = new CompletedDelegate(Completed);
    }

    public void AddAnim(object obj)
    {
        // Objects of any other type are ignored.
        HomeTypeCore.AnimData data = obj as HomeTypeCore.AnimData;
        if (data != null)
        {
            if (animDatas.ContainsKey(data.name))
            {
                animDatas.Remove(data.name);
            }
            this.animDatas.Add(data.name, data);
        }
    }
    void Update()
    {
        if (animDatas.Count > 0)
        {
            List<string> l = new List<string>();
            // The keys are copied so the second loop can remove entries without changing the
            // collection it enumerates.
            l.AddRange(animDatas.Keys);
            //1,
            foreach (string n in l)
            {
                //1.1相机
                if (animDatas[n].camera != null)//相机变化通知，从动画数据读出当前帧
                {

                    animDatas[n].camera.rect = animDatas[n].GetRect();
                    // The rect is normalized, so a width of 0.5 on a 1280-pixel screen gives a
                    // 640-pixel border.
                    float w = Screen.width * animDatas[n].camera.rect.width;
                    float h = Screen.height * animDatas[n].camera.rect.height;
                    border.pixelInset = new Rect(0, 0, w, h);

                }
                else if (animDatas[n].targetTransform != null)
                {
                    Vector3 p = animDatas[n].GetPosition();
                    animDatas[n].targetTransform.position = p;
                    Quaternion q = animDatas[n].GetRotation();
                    animDatas[n].targetTransform.rotation = q;
                }
                else
                {
                    // A record with neither a camera nor a target transform is marked finished, so
                    // the next loop removes it.
                    animDatas[n].interval = 1;
                }
            }
            //2,更新后清除动画数据
            foreach (string n in l)
            {
                // A record is finished when interval reaches 1, or when both endp and endq equal
                // 1.
                if (animDatas[n].interval >= 1f || (animDatas[n].endp == 1 && animDatas[n].endq == 1))
                {
                    if (completed != null)
                    {
                        completed(animDatas[n].type);
                    }
                    animDatas.Remove(n);
                }
            }
        }
    }
}
