/*
 * Encodes each wire's midpoint and slope as a pair of Spec genes. Each gene holds a signed byte
 * value and a signed byte that sets its own mutation chance. write() captures the wires,
 * randomize() and mutate() alter the genes, and build() pushes them back onto the wires. s2v() and
 * v2s() flatten the genes to and from the interleaved int array values.
 */
using UnityEngine;
using UnityEngine.UI;

public struct Spec
{
    public sbyte v;
    public sbyte y;
    public float fy;
    public float fv;
    /// <summary>
    /// Maps the bytes to floats: v of -128 gives fv -1 and v of 127 gives 1, while y of -128 gives
    /// fy 0 and y of 127 gives 1.
    /// </summary>
    public void calc()
    {
        fv = (v + 0.5f) / 127.5f;
        fy = (y + 128f) / 255f;// 0..1
    }

    /// <summary>
    /// Flips one random bit (0..7) of y with chance fy*g, then one bit of v with a chance taken
    /// from the updated fy; flipping bit 7 changes the sign, so a gene can jump far.
    /// </summary>
    public void mutate(float g)
    {
        // try to bit-shift the yeast part
        fy = (y + 128f) / 255f;// 0..1
        if (Random.Range(0f, 1f) < fy * g)
        {
            int i = Random.Range(0, 8);
            y = (sbyte)(y ^ (1 << i));
        }
        fy = (y + 128f) / 255f;// recalc

        // same, but for the value part
        if (Random.Range(0f, 1f) < fy * g)
        {
            int i = Random.Range(0, 8);
            v = (sbyte)(v ^ (1 << i));
        }
        fv = (v + 0.5f) / 127.5f;// recalc
    }

    /// <summary>
    /// An f of 1 becomes 128 and clamps to 127, and an f of 0 gives v 0. y starts at -23 or 22, a
    /// mutation chance near 0.41 or 0.59.
    /// </summary>
    public void fromFloat(float f)
    {
        f = Mathf.Clamp(f, -1f, 1f);
        f = f * 127.5f + 0.5f;
        int n = (int)f;
        if (n < -128)
        {
            n = -128;
        }
        if (n > 127)
        {
            n = 127;
        }
        v = (sbyte)n;
        y = (sbyte)((Random.Range(0, 2) == 0 ? 105 : 150) - 128);
        calc();
    }
}


public class Blueprint : MonoBehaviour
{
    public Spec[] specs;
    public WireLinear[] wires;
    public int[] values;

    public Blueprint()
    {
        specs = new Spec[12];
    }

    public void v2s()
    {
        int len = wires.Length * 2;// value times yeast / x and y
        specs = new Spec[len];
        for (int i = 0; i < len; i++)
        {
            specs[i].v = (sbyte)values[i * 2];
            specs[i].y = (sbyte)values[i * 2 + 1];
            specs[i].calc();
        }
    }

    public void s2v()
    {
        int len = specs.Length;
        values = new int[len * 2];
        for (int i = 0; i < len; i++)
        {
            values[i * 2] = specs[i].v;
            values[i * 2 + 1] = specs[i].y;
        }
    }

    public void mutate()
    {
        for (int i = 0; i < specs.Length; i++)
        {
            specs[i].mutate(1f);
        }
        s2v();
    }

    public void write()
    {
        specs = new Spec[wires.Length * 2];
        for (int i = 0; i < wires.Length; i++)
        {
            specs[i * 2 + 0].fromFloat(wires[i].midpoint / 4f);
            specs[i * 2 + 1].fromFloat(wires[i].slope / 4f);
        }
        s2v();
    }

    /// <summary>
    /// Even specs drive midpoint and odd specs drive slope, each scaled by 4 so fv in -1..1 becomes
    /// -4..4; this is the inverse of the /4 in write().
    /// </summary>
    public void build()
    {
        for (int i = 0; i < wires.Length; i++)
        {
            wires[i].midpoint = 4f * specs[i * 2].fv;
            wires[i].slope = 4f * specs[i * 2 + 1].fv;
        }
    }

    public void randomize()
    {
        specs = new Spec[wires.Length * 2];
        for (int i = 0; i < specs.Length; i++)
        {
            specs[i].v = (sbyte)Random.Range(-128, 127);
            specs[i].y = (sbyte)Random.Range(-128, 127);
            specs[i].calc();
        }
        s2v();
    }

}
