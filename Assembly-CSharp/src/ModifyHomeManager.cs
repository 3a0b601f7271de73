/*
 * Handles home-editing messages by parsing a message dictionary into LoadParams and looking up the
 * target model by its home id. PUTDOOR asks the model to place a door and works out a vertical
 * lift for staggered floors. One frame later it sends a BatchLoad command that describes the door
 * model's position and rotation. MODIFYFOOTLINE passes the parameters on to the model's foot
 * height change.
 */
using System.Collections;
using System.Collections.Generic;
using HomeTypeCore;

using UnityEngine;

public class ModifyHomeManager : MonoBehaviour
{
    public CameraViewController viewController;
    public SignalSends sendComm;

    public void PUTDOOR(object obj)
    {
        LoadParams pair = LoadParams.Parse(obj as Dictionary<string, List<string>>, Vector3.zero, Quaternion.identity, Vector3.one);

        if (pair.homeId != string.Empty)
        {
            Model3D model = Utility.FindModel3DWithName(viewController.model3ds, pair.homeId);

            if (model != null)
            {
                HoleData target = model.ModifyDoor(pair);

                if (target != null)
                {
                    // A staggered model uses its single staggeredHeight; otherwise the lift comes
                    // from a per-wall value keyed by the hole's two wall indices, such as "2,3".
                    // Both are divided by 100, so 30 gives 0.3.
                    float staggered = 0;
                    if (model.isStaggered == true)
                    {
                        staggered = model.staggeredHeight / 100;
                    }
                    else
                    {
                        string key = target.index0 + "," + target.index1;
                        if (model.staggeredLines.ContainsKey(key))
                        {
                            staggered = model.staggeredLines[key] / 100;
                        }
                    }

                    // The command is built in a coroutine so it can wait for the end of the frame.
                    StartCoroutine(LoadModel(target, model.layerOffset, pair, staggered));
                }
            }
        }

    }

    IEnumerator LoadModel(HoleData hd, Vector3 layerOffset, LoadParams lp, float staggered)
    {
        yield return new WaitForEndOfFrame();

        // The position is the hole's world centre plus the model's layer offset plus the staggered
        // lift.
        string pos = HomeTypeCore.Utility.Vector3ToString(hd.worldCenter + layerOffset + Vector3.up * staggered, Database.floatPrecision);
        string rota = Utility.QuaternionToComponentString(hd.worldRotation, Database.floatPrecision);

        string command = "command=BatchLoad;";
        // Fields inside content are separated by semicolons, and the whole content is wrapped in
        // parentheses.
        command += "content=(animType=" + hd.animType + ";objLayer=" + hd.setLayer + ";mid=" + hd.mid + ";url=" + hd.modelurl + ";position=" + pos + ";rotation=" + rota + ";atBuildLayer=" + lp.atBuildLayer + ");";
        Debug.LogError("????????" + pos);
        // Without a sender, the command is built but not sent.
        if (sendComm != null)
        {
            sendComm.SendSigna(this, command);
        }
    }


    public void PUTWINDOW(object obj)
    {
    }

    public void MODIFYFOOTLINE(object obj)
    {
        LoadParams pair = LoadParams.Parse(obj as Dictionary<string, List<string>>, Vector3.zero, Quaternion.identity, Vector3.one);

        if (pair.homeId != string.Empty)
        {
            Model3D model = Utility.FindModel3DWithName(viewController.model3ds, pair.homeId);

            if (model != null)
            {
                Debug.Log("here,,,,,,,,,,"+pair.wallName);
                model.ModifyFootHeight(pair);
            }
        }
    }
}
