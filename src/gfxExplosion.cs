/*
 * Grows an object from size1 toward size2 and blends its colour from color1 to color2 over life
 * seconds, then destroys it; a life of zero or less freezes it.
 */
using UnityEngine;

public class gfxExplosion : MonoBehaviour 
{
    public float life = 1;
    public float timer;
    public float size1;
    public float size2 = 10;

    public Color color1;
    public Color color2;

    void Start()
    {
        timer = 0;
    }

    void FixedUpdate () 
    {
        if (life <= 0)
        {
            return;
        }

        timer += Time.fixedDeltaTime;
        var s = timer/life;
        var sm = 1-s;
        // Square-root easing grows fast early: halfway through, the scale is 0.29 of size1 plus
        // 0.71 of size2.
        var sr = Mathf.Sqrt(s);
        var srm = 1-sr;
        transform.localScale = new Vector3(1,1,1) * (srm * size1 + sr * size2);
        GetComponent<Renderer>().material.color = sm * color1 + s * color2;

        if (timer > life)
        {
            gameObject.transform.parent = null;
            GameObject.Destroy(gameObject);
        }
	}
}
