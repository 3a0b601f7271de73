/*
 * Plain data for batch export: ExportInfo holds the fetched render models, the request password
 * and the FBX and OBJ-MTL flags (FBX on by default). Each RenderModelInfo names its export file
 * userId_renderingId.FBX.
 */
using System.Collections.Generic;

public class ExportInfo
{
    public List<RenderModelInfo> renderModels;
    public string password;
    public bool[] exportType = { true, false };

    public ExportInfo()
    {
        password = string.Empty;
    }

}

public class RenderModelInfo
{
    public string renderingId;
    public string renderingName;
    public string renderingXmlFile;
    public string roomId;
    public string roomName;
    public string addTime;
    public string userId;

    public bool loadXmlSuccess;
    public bool parseSuccess;
    public bool exportSuccess;

    public string FileName
    {
        get
        {
            return userId + "_" + renderingId + ".FBX";
        }
    }
}
