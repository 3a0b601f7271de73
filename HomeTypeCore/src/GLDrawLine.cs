// HomeTypeCore's GL batcher (an instance twin of HomeTypeCore.DrawLine), written from its callers:
// Set*/Add*/DrawQuadsLines/DrawPlaneGrid collect lines, quads and triangles (plan shapes in x/y);
// Draw, DrawQuads and DrawTriangles emit them through UnityEngine.GL, each z moved by zOffset.
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
public class GLDrawLine
{
    public float zOffset = 0;
    static Material lineMaterial;

    struct Shape
    {
        public Vector3 a, b, c;
        public Color color;
    }

    List<Shape> lines = new List<Shape>();
    List<Shape> triangles = new List<Shape>();
    List<Quads> quads = new List<Quads>();

    public void Set(Vector3 s, Vector3 e, Color color)
    {
        Shape l = new Shape();
        l.a = s;
        l.b = e;
        l.color = color;
        lines.Add(l);
    }

    public void SetLines(List<Vector3> vs, Color color)
    {
        for (int i = 0; i + 1 < vs.Count; i++) Set(vs[i], vs[i + 1], color);
    }

    public void SetPolygon(List<Vector3> vs, Color color)
    {
        SetLines(vs, color);
        if (vs.Count > 2) Set(vs[vs.Count - 1], vs[0], color);
    }

    public void SetPolygon(Vector3[] vs, Color color)
    {
        SetPolygon(new List<Vector3>(vs), color);
    }

    public void SetCircle(Vector3 center, float radius, Color color)
    {
        List<Vector3> vs = new List<Vector3>();
        for (int i = 0; i < 48; i++)
        {
            float a = i * Mathf.PI * 2 / 48;
            vs.Add(center + new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0) * radius);
        }
        SetPolygon(vs, color);
    }

    // Arc of the given radius around center, from the direction of from to the direction of to (the smaller angle).
    public void SetArc(Vector3 center, Vector3 from, Vector3 to, float radius, Color color)
    {
        Vector3 d0 = (from - center).normalized, d1 = (to - center).normalized;
        List<Vector3> vs = new List<Vector3>();
        for (int i = 0; i <= 16; i++) vs.Add(center + Vector3.Slerp(d0, d1, i / 16f) * radius);
        SetLines(vs, color);
    }

    // Dimension arrow: the line s-e with a filled head at each end.
    public void AddArrow(Vector3 s, Vector3 e, Color color)
    {
        Set(s, e, color);
        Vector3 dir = e - s;
        float len = Mathf.Min(0.15f, dir.magnitude * 0.25f);
        dir.Normalize();
        Vector3 side = Vector3.Cross(dir, -Vector3.forward) * len * 0.4f;
        AddTriangle(s, s + dir * len + side, s + dir * len - side, color);
        AddTriangle(e, e - dir * len - side, e - dir * len + side, color);
    }

    void AddTriangle(Vector3 a, Vector3 b, Vector3 c, Color color)
    {
        Shape t = new Shape();
        t.a = a;
        t.b = b;
        t.c = c;
        t.color = color;
        triangles.Add(t);
    }

    public void AddQuads(Quads q)
    {
        quads.Add(q);
    }

    // Adds the outline of each quad to the lines.
    public void DrawQuadsLines(List<Quads> qs, Color color)
    {
        foreach (Quads q in qs) SetPolygon(new Vector3[] { q.v0, q.v1, q.v2, q.v3 }, color);
    }

    // Adds a grid of countX by countY cells of stepX by stepY centred on center; every fifth line
    // counted from the centre gets color2, the others color1.
    public void DrawPlaneGrid(Vector3 center, float stepX, float stepY, int countX, int countY, Color color1, Color color2)
    {
        float w = countX * stepX * 0.5f, h = countY * stepY * 0.5f;
        for (int i = -countX / 2; i <= countX / 2; i++)
        {
            Vector3 x = center + Vector3.right * (i * stepX);
            Set(x - Vector3.up * h, x + Vector3.up * h, i % 5 == 0 ? color2 : color1);
        }
        for (int j = -countY / 2; j <= countY / 2; j++)
        {
            Vector3 y = center + Vector3.up * (j * stepY);
            Set(y - Vector3.right * w, y + Vector3.right * w, j % 5 == 0 ? color2 : color1);
        }
    }

    public void Clear()
    {
        lines.Clear();
    }

    public void ClearQuads()
    {
        quads.Clear();
    }

    public void ClearTriangles()
    {
        triangles.Clear();
    }

    public void Draw()
    {
        if (lines.Count == 0) return;
        Begin(GL.LINES);
        foreach (Shape l in lines)
        {
            GL.Color(l.color);
            Vertex(l.a);
            Vertex(l.b);
        }
        GL.End();
    }

    public void DrawQuads()
    {
        DrawQuads(Color.white);
    }

    public void DrawQuads(Color color)
    {
        if (quads.Count == 0) return;
        Begin(GL.QUADS);
        GL.Color(color);
        foreach (Quads q in quads)
        {
            Vertex(q.v0);
            Vertex(q.v1);
            Vertex(q.v2);
            Vertex(q.v3);
        }
        GL.End();
    }

    public void DrawTriangles()
    {
        if (triangles.Count == 0) return;
        Begin(GL.TRIANGLES);
        foreach (Shape t in triangles)
        {
            GL.Color(t.color);
            Vertex(t.a);
            Vertex(t.b);
            Vertex(t.c);
        }
        GL.End();
    }

    void Vertex(Vector3 v)
    {
        GL.Vertex3(v.x, v.y, v.z + zOffset);
    }

    // One shared unlit, alpha-blended vertex-colour material, made on first use.
    static void Begin(int mode)
    {
        if (!lineMaterial)
        {
            lineMaterial = new Material("Shader \"Lines/Colored Blended\" { SubShader { Pass { "
                + "Blend SrcAlpha OneMinusSrcAlpha ZWrite Off Cull Off Fog { Mode Off } "
                + "BindChannels { Bind \"vertex\", vertex Bind \"color\", color } } } }");
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
        lineMaterial.SetPass(0);
        GL.Begin(mode);
    }
}
}
