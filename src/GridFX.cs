/*
 * Scrolls the renderer's main texture along V by adding 0.1 to its offset each second.
 */
using UnityEngine;

public class GridFX : MonoBehaviour {

    public Renderer render;
    private float fSpeed = 0.1f;
    Vector2 vOffset = Vector2.zero;

    void Update() {
        vOffset.y += fSpeed * Time.deltaTime;
        render.material.SetTextureOffset("_MainTex", vOffset);
    }

}
