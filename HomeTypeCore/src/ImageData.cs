// HomeTypeCore.ImageData: one catalogue item (model, material, group, door/window, skin, saved room or notice)
// as the JSON lists and the item lists fill it and the drag controllers turn it into commands.
namespace HomeTypeCore
{
    public class ImageData
    {
        public ImageDataType type;
        public string title;
        public string icon;
        public string dragIcon;
        public bool update;
        public string modelId;
        public string productId;
        public string classId;
        public string modelFlag;
        public string meterialFlag;
        public string posFlag;
        public string modelURL;
        public string matURL;
        public string groupUrl;
        public string groupString;
        public string gotoURL;
        public string createTime;

        public string describe;
        public string describe_title;
        public string describe_price;
        public string describe_spec;
        public bool popDescribe;

        // Door and window items: size in metres, swing and hole kind, plan icon material.
        public float modelWidth;
        public float modelHeight;
        public float modelRise;
        public DoorDirction dirction;
        public HoleType holeType;
        public string iconMatResource;

        // Saved rooms.
        public string homeFile;
        public string roomId;
        public string roomName;
    }
}
