/*
 * Plays a 4×4 sprite sheet once at 24 frames per second, one cell per index change. It then swaps
 * the renderer back to matNeutral and removes itself. With bSpecial set it does nothing until
 * Delete removes it.
 */
using UnityEngine;

public class SetBlockFX : MonoBehaviour {
    public Texture tex;
    float fX = 0;
    float fY = 1;
    int iTiles = 4;
    int iFPS = 24;
    int iLastIndex = -1;
    Vector2 vSize;
    public Renderer renderSELF;
    public Material matNeutral;

    public bool bSpecial = false;


    void Start() {
        if (bSpecial)
            return;

        vSize = new Vector2(1.0f / iTiles, 1.0f / iTiles);
        renderSELF.material.SetTexture("_MainTex", tex);
        renderSELF.material.SetTextureScale("_MainTex", vSize);
    }

    void Update() {

        if (bSpecial)
            return;

        int index = (int)(Time.timeSinceLevelLoad * iFPS) % (iTiles * iTiles);

        if (index != iLastIndex) {
            // Once all 16 cells have shown, fY is 5, which ends the animation.
            if (fY > iTiles) {
                // Reading renderSELF.material in Start made a copy for this renderer. That copy is
                // destroyed before going back to the shared neutral material.
                Destroy(renderSELF.material);
                renderSELF.sharedMaterial = matNeutral;
                Destroy(this);
                return;
            }
            // With fX 1 and fY 2, the offset is (0.25, 0.5).
            Vector2 vOffset = new Vector2(fX * vSize.x, (1f - vSize.y * fY));
            fX++;
            if (fX / iTiles == 1) {
                if (iTiles != 1) {
                    fY++;
                    fX = 0;
                }
            }
            renderSELF.material.SetTextureOffset("_MainTex", vOffset);

            iLastIndex = index;

        }
    }

    public void Delete() {
        Destroy(this);
    }
}
