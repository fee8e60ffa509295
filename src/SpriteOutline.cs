/*
 * Turns a sprite outline on or off through a per-renderer MaterialPropertyBlock. It sets the
 * _Outline flag and _OutlineColor every frame, in edit mode too, and clears the flag when
 * disabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteOutline : MonoBehaviour {

    private SpriteRenderer spriteRenderer;

    public Color color = Color.white;

    void OnEnable () { 
        spriteRenderer = GetComponent<SpriteRenderer>();

        UpdateOutline(true);
    }

    void OnDisable()  {
        UpdateOutline(false);
    }
    
    // Update is called once per frame
    void Update () {
        UpdateOutline(true);

    }
     
    void UpdateOutline(bool outline) {
        var mpb = new MaterialPropertyBlock();
        // The existing block is read first so that other per-renderer properties are kept.
        spriteRenderer.GetPropertyBlock(mpb);
        mpb.SetFloat("_Outline", outline ? 1f : 0);
        mpb.SetColor("_OutlineColor", color);
        spriteRenderer.SetPropertyBlock(mpb);
    }
}
