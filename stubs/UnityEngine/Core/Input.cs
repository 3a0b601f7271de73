// Stand-in for UnityEngine's Input, Screen, Resolution, LayerMask and KeyCode (Unity 4.x API surface used by this project); the host sets the state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        /// <summary>
        /// Settable here so the host can move the mouse; Unity's mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        // Host setters: a key or mouse button goes down or up; GetKeyDown/GetKeyUp see it for one frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed == held.Contains(key)) return;
            if (pressed) { held.Add(key); down.Add(key); } else { held.Remove(key); up.Add(key); }
        }
        public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }

        /// <summary>
        /// Unity throws for an axis name not set up in the Input Manager; any name is accepted
        /// here.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; } // the host moves no axis
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        public static bool anyKeyDown { get { return down.Count > 0; } }

        internal static void FinishFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { held.Clear(); FinishFrame(); mousePosition = Vector3.zero; }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public Resolution(int width, int height) { this.width = width; this.height = height; refreshRate = 60; }
    }

    public sealed class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static bool fullScreen { get; set; }
        /// <summary>
        /// A fixed list of four modes at 60 Hz, not the display's supported modes as Unity reports
        /// them.
        /// </summary>
        public static Resolution[] resolutions { get; set; } = { new Resolution(800, 600), new Resolution(1024, 768), new Resolution(1280, 720), new Resolution(1920, 1080) };
        /// <summary>
        /// The new size shows in width and height at once; Unity applies a resolution switch only
        /// after the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public struct LayerMask
    {
        // Unity's built-in layers, then the project's layer names (first appearance in the sources) from 8; the host may change them.
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "UI_View_Plane", "Ground", "FaceObj", "FurnitureModel", "WallLineObj", "FloorModel", "Pic", "WallModel",
            "StackModel", "DoorWinodw", "Furnish", "TargetContainer", "buildLayer", "prefab", "floorMeshC", "ceiling",
            "wallCeiling", "object3DLayer", "Wall", "WallFace", "Obstacle", "Facet", "UI_Popup", "UI_Screen" };
        static string[] names = (string[])builtIn.Clone();
        int mask;

        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] : ""; }
        public static void SetLayerName(int layer, string layerName) { names[layer] = layerName; }
        internal static void Reset() { names = (string[])builtIn.Clone(); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
