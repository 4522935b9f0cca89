/*
 * Shows a cheer word in sequence across the text meshes. SetCheer picks the word from the colour
 * group and the score, and shows it on the first mesh at once. Update then shows the same word on
 * each later mesh, after 0.5 s for the second and every 0.15 s after that. The run stops when the
 * last mesh is reached.
 */
using UnityEngine;

public class CheerFX : MonoBehaviour {

    public DynamicText[] arrTxtMesh;
    public string[] arrCheers;
    public Color[] arrColors;
    private float fTime = 0;
    private float fTimeMAX = 0.5f;
    private int iStage = -1;  // if(>=0) is active
    private int iCheer = 0;
    private int iColor = 0;

    void Update() {
        if (iStage >= 0) {
            fTime += Time.deltaTime;
            if (fTime >= fTimeMAX) {
                fTime = 0;
                // Only the first step waits 0.5; SetCheer sets it back for the next cheer.
                fTimeMAX = 0.15f;
                iStage++;
                // Once every mesh has been used, iStage goes back to -1. Update then does nothing
                // until the next SetCheer.
                if (iStage >= arrTxtMesh.Length) {
                    iStage = -1;
                }
                else {
                    arrTxtMesh[iStage].text = arrCheers[iCheer];
                    arrTxtMesh[iStage].color = arrColors[iColor];
                    arrTxtMesh[iStage].gameObject.SetActive(true);
                }
            }
        }
    }

    public void SetCheer(int clr, int score) {
        arrTxtMesh[0].gameObject.SetActive(true);
        iStage = 0;
        iColor = clr;
        fTimeMAX = 0.5f;

        // Each colour group maps score bands to its own range in arrCheers, so that array needs at
        // least 13 entries. For example, SetCheer(2, 1000) gives index 7.
        if (iColor == 0) {  //COMBO
            if (score < 300) {
                iCheer = 0;
            }
            else if (score < 500) {
                iCheer = 1;
            }
            else {
                iCheer = 2;
            }
        }
        else if (iColor == 1)  // NEXT
        {
            if (score < 500) {
                iCheer = 3;
            }
            else if (score < 800) {
                iCheer = 4;
            }
            else {
                iCheer = 5;
            }

        }
        else if (iColor == 2)  //SUPER
        {
            if (score < 800) {
                iCheer = 6;
            }
            else if (score < 1200) {
                iCheer = 7;
            }
            else if (score < 1700) {
                iCheer = 8;
            }
            else {
                iCheer = 9;
            }
        }
        else {
            // Any clr that is not 0, 1 or 2 lands here, negative values included.
            if (score < 1500) {
                iCheer = 10;
            }
            else if (score < 2100) {
                iCheer = 11;
            }
            else {
                iCheer = 12;
            }
        }

        // arrColors is indexed by the raw clr, so clr must be a valid index there.
        arrTxtMesh[0].text = arrCheers[iCheer];
        arrTxtMesh[0].color = arrColors[iColor];
    }


}
