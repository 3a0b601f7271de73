// The current operation of the 3D view (CameraViewController.currentOperate).
public enum ViewOps
{
    Normal = 0,
}
