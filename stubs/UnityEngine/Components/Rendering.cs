// Stand-in for UnityEngine's GL, Graphics, Light, lightmap and render settings (Unity 4.x API surface used by this project): state only, nothing drawn.
using System;

namespace UnityEngine
{
    public static class GL
    {
        public const int TRIANGLES = 4, QUADS = 7, LINES = 1;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Color(Color c) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Leaves dest unchanged, while Unity renders source through the material into it.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum LightmapsMode { Single = 0, Dual = 1, Directional = 2 }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 0.5f;
        public float range = 10;
        public float spotAngle = 30;
        public LightShadows shadows;
        public float shadowStrength = 1;
        public float shadowSoftness = 4;
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar;
        public Texture2D lightmapNear;
    }

    public static class LightmapSettings
    {
        static LightmapData[] maps = new LightmapData[0];
        public static LightmapData[] lightmaps { get { return (LightmapData[])maps.Clone(); } set { maps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); } }
        public static LightmapsMode lightmapsMode = LightmapsMode.Single;
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }
}
