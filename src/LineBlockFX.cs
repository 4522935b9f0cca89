/*
 * Plays a 5×5 sprite sheet on a block at 24 frames per second and then breaks the block part way
 * through. Each change of the time-based frame index shows one cell, going across each row and
 * then down. When the third row is done, it turns on the debris objects and particles and moves
 * the listed blocks by their offsets. It then removes the renderer and, if bRecheck is set, asks
 * GameControl to recheck the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineBlockFX : MonoBehaviour {

    public Texture2D tex;
    public List<Transform> listBlocks = new List<Transform>();
    public List<Vector3> listTrans = new List<Vector3>();
    float fX = 0;
    float fY = 1;
    int iTiles = 5;
    int iFPS = 24;
    int iLastIndex = -1;
    Vector2 vSize;
    public Renderer renderSELF;
    public BrokenBlockControl brokenCTRL;
    public Material matBlockWhite;
    public GameObject[] arrObjs;
    public MeshParticleScript meshP;
    public bool bSpecial = false;
    public bool bRecheck = false;  // LINE BOMB


    void Start() {
        if (bSpecial)
            return;

        vSize = new Vector2(1.0f / iTiles, 1.0f / iTiles);

        // Row fY counts from the top. Cell (0, row 1) sits at offset (0, 0.8).
        Vector2 offset = new Vector2(fX * vSize.x, (1f - vSize.y * fY));
        renderSELF.material.SetTexture("_MainTex", tex);
        renderSELF.material.SetTextureScale("_MainTex", vSize);
        renderSELF.material.SetTextureOffset("_MainTex", offset);
    }

    void Update() {

        // The frame index comes from level time. The sheet moves on by one cell whenever the index
        // changes, even if frames were skipped in between.
        int index = (int)(Time.timeSinceLevelLoad * iFPS) % (iTiles * iTiles);

        if (index != iLastIndex) {
            // The offset uses fX and fY before they advance, so each change shows the current
            // cell.
            Vector2 vOffset = new Vector2(fX * vSize.x, (1f - vSize.y * fY));
            fX++;
            if (fX / iTiles == 1) {
                if (iTiles != 1) {
                    fY++;
                    fX = 0;
                }
                if (fY > iTiles) {
                    if (bRecheck) {
                        GameControl gameCTRL = FindObjectOfType(typeof(GameControl)) as GameControl;
                        gameCTRL.Recheck2DArray();
                    }
                    Destroy(this);
                    return;
                }
                else if (fY == 4)  // BROKEN BLOCK
                {
                    // This happens on the 15th cell change, after about 0.6 s, just as the row
                    // count reaches 4. With bSpecial set it still fires on time, even though no
                    // texture was shown.
                    for (int i = 0; i < arrObjs.Length; i++) {
                        arrObjs[i].SetActive(true);
                    }
                    meshP.enabled = true;
                    PushBlocksDown();
                    Destroy(renderSELF);

                    if (bRecheck) {
                        GameControl gameCTRL = FindObjectOfType(typeof(GameControl)) as GameControl;
                        gameCTRL.Recheck2DArray();
                    }

                    Destroy(this);
                    return;
                }
            }

            if (!bSpecial)
                renderSELF.material.SetTextureOffset("_MainTex", vOffset);

            iLastIndex = index;

        }
    }

    void PushBlocksDown() {

        for (int i = 0; i < listBlocks.Count; i++) {

            // listBlocks and listTrans pair up by index, so listTrans needs an entry for every
            // block. Blocks that have already been destroyed compare as null and are skipped.
            if (listBlocks[i] != null)
                listBlocks[i].Translate(listTrans[i], Space.World);

        }

    }
}
