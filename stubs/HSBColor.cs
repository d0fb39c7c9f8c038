// Stand-in for the HSBColor utility struct (hue, saturation, brightness in 0..1) with conversion to an RGB Color.
using UnityEngine;

public struct HSBColor
{
    public float h, s, b;

    public HSBColor(float h, float s, float b)
    {
        this.h = h;
        this.s = s;
        this.b = b;
    }

    public static Color ToColor(HSBColor hsb)
    {
        float h = (hsb.h - System.MathF.Floor(hsb.h)) * 6f;
        int sector = (int)h % 6;
        float f = h - (int)h;
        float v = hsb.b;
        float p = v * (1f - hsb.s);
        float q = v * (1f - hsb.s * f);
        float t = v * (1f - hsb.s * (1f - f));
        switch (sector)
        {
            case 0: return new Color(v, t, p, 1f);
            case 1: return new Color(q, v, p, 1f);
            case 2: return new Color(p, v, t, 1f);
            case 3: return new Color(p, q, v, 1f);
            case 4: return new Color(t, p, v, 1f);
            default: return new Color(v, p, q, 1f);
        }
    }
}
