/*
 * Runs the in-game display and the colour theme. New points go into a pending total, and Update
 * moves them into the shown score every 0.1 s. Lines, level, best score and timer are shown as
 * zero-padded text. ChangeAmbientColor blends every listed renderer and material from the current
 * theme to a new one over 0.5 s, and SetAmbientColor sets the end values exactly. Pausing stops
 * both animations.
 */
using UnityEngine;

public class GUIControl : MonoBehaviour {

    // SCORE
    public DynamicText guiScore;
    int iScore = 0;
    int iScore2Add = 0;
    float fTimeMaxScore = 0.1f;
    bool bAddScore = false;
    float fTimeScore = 0;

    // LINES
    public DynamicText guiLines;
    int iLines = 0;

    // LEVEL
    public DynamicText guiLevel;
    private int iLevel = 1;

    // BEST SCORE
    public DynamicText guiBest;

    // TIMER
    public DynamicText guiTimer;
    public MeshRenderer renderTimeLines;
    float fTimeTimer = 0;
    float fTimerMAX = 17;
    bool bPause = false;

    // NEON Colors
    public Renderer[] arrFelColorRenders;
    public Renderer[] arrNormalColorRenders;
    public int[] arrColorFel;
    public Color[] arrColorNormal;
    public Color[] arrColorPFel;
    float fTimeAmbientMAX = 0.5f;
    float fTimeAmbient = 0;
    int iAmbientColor = 0;
    int iFutureAmbientColor = 1;
    bool bLerpAmbient = false;
    public Material[] matBlocks;
    public Material matParticles;
    public Material matParticlesSparkles;
    public Material matGameOver;
    public int iCurrentMulti = 0;

    public GameMenuControl gameMenuCTRL;

    void Start() {
        // The best score is the top leaderboard entry. SetAmbientColor(0) matches the starting
        // iAmbientColor of 0.
        guiBest.text = GetStringOfInt(ControlCenter.arrLocalLeaderboard[0], 8);

        SetAmbientColor(0);
    }

    public int GetFutureColor() {
        return iFutureAmbientColor;
    }

    public int GetScore() {
        // The total includes points that have not yet reached the display.
        return iScore + iScore2Add;
    }

    void Update() {
        if (bPause)
            return;


        // SCORE TECHNIQUES ANIMATION

        if (bAddScore) {
            fTimeScore += Time.deltaTime;

            if (fTimeScore >= fTimeMaxScore) {
                // This runs at most once per frame. AddScoreTechnique subtracts from fTimeScore
                // instead of resetting it, so spare time carries over.
                AddScoreTechnique();
            }
        }


        // AMBIENT COLOR

        if (bLerpAmbient) {
            fTimeAmbient += Time.deltaTime;

            if (fTimeAmbient >= fTimeAmbientMAX) {
                bLerpAmbient = false;
                // iAmbientColor is updated first, so a later ChangeAmbientColor compares against
                // the colour just reached.
                iAmbientColor = iFutureAmbientColor;
                SetAmbientColor(iFutureAmbientColor);
            }
            else {

                // NORMAL COLORS
                for (int i = 0; i < arrNormalColorRenders.Length; i++) {
                    Color c = Color.Lerp(arrColorNormal[iAmbientColor], arrColorNormal[iFutureAmbientColor], (fTimeAmbient / fTimeAmbientMAX));
                    // The alpha is taken from the material's current colour, so the blend only
                    // changes RGB.
                    c.a = arrNormalColorRenders[i].sharedMaterial.GetColor("_Color").a; // ORIGINAL A
                    // Setting sharedMaterial changes every renderer that uses that material.
                    arrNormalColorRenders[i].sharedMaterial.SetColor("_Color", c);
                }

                // The hue is blended between the integer table entries. For example, halfway
                // between 0 and 60 gives 30.
                float hue = Mathf.Lerp(arrColorFel[iAmbientColor], arrColorFel[iFutureAmbientColor], (fTimeAmbient / fTimeAmbientMAX));

                // FEL COLORS
                for (int i = 0; i < arrFelColorRenders.Length; i++) {
                    arrFelColorRenders[i].sharedMaterial.SetFloat("_HueShift", hue);
                }

                // BLOCKS
                for (int i = 0; i < matBlocks.Length; i++) {
                    matBlocks[i].SetFloat("_HueShift", hue);
                }

                // PARTICLES AND SPARKLES
                Color pClr = Color.Lerp(arrColorPFel[iAmbientColor], arrColorPFel[iFutureAmbientColor], (fTimeAmbient / fTimeAmbientMAX));
                matParticles.SetColor("_Color", pClr);
                matParticlesSparkles.SetFloat("_HueShift", hue);
                matGameOver.SetFloat("_HueShift", hue);

            }
        }
    }

    void AddScoreTechnique() {
        fTimeScore -= fTimeMaxScore;

        // Each tick moves at most one of each of 1000, 100, 10 and 1. With 1250 pending, the first
        // tick moves 1111 and leaves 139, then 111 leaves 28, then 11 leaves 17 and then 6. After
        // that it moves 1 per tick, about ten ticks in all.
        for (int i = 1000; i >= 1; i /= 10) {
            if (iScore2Add >= i) {
                iScore += i;
                iScore2Add -= i;
            }
        }

        guiScore.text = GetStringOfInt(iScore, 8);
    }


    public void SetTimer(float t, float v) {
        fTimeTimer = 0;
        fTimerMAX = t;

        if (v >= t) {
            // This shows the used fraction of the bar. With t 17 and v 8.5 it is |0.5 - 1| = 0.5,
            // and v at or above t gives 0.
            renderTimeLines.material.SetFloat("_Cutoff", 0);
        }
        else {
            renderTimeLines.material.SetFloat("_Cutoff", Mathf.Abs((v / t) - 1f));
        }

        guiTimer.text = GetStringOfInt((int)v, 2);

        // Only this overload resets the timer text colour, to a fixed grey.
        guiTimer.color = new Color(0.18039216f, 0.18039216f, 0.18039216f, 1);
    }

    public void SetTimer(float t) {
        fTimeTimer = 0;
        fTimerMAX = t;
        renderTimeLines.material.SetFloat("_Cutoff", 0);

        guiTimer.text = GetStringOfInt((int)fTimerMAX, 2);
    }

    public void Add2Timer(float a) {

        fTimeTimer += a;

        // fTimeTimer counts time used since the last SetTimer. With fTimerMAX 17 and 4.5 used, the
        // cutoff is about 0.26 and the text shows 12.
        renderTimeLines.material.SetFloat("_Cutoff", fTimeTimer / fTimerMAX);

        guiTimer.text = GetStringOfInt((int)(fTimerMAX - fTimeTimer), 2);
    }


    string GetStringOfInt(int v, int n) {
        string s = v.ToString();
        // The string is padded with leading zeros to n characters, then a space is put before
        // every 1. For example, 120 with n 8 becomes "00000 120". Numbers longer than n are not
        // shortened.
        for (int i = s.Length; i < n; i++) {
            s = "0" + s;
        }
        return s.Replace("1", " 1");
    }

    public void AddScore(int score) {
        iScore2Add += score; // <--- Animation
        bAddScore = true;
    }

    public void AddLevel() {
        iLevel++;
        guiLevel.text = GetStringOfInt(iLevel, 2);
    }

    public void AddLines(int lines) {
        iLines += lines;
        // Two digits are used up to 98 and three from 99, so 99 shows as 099.
        guiLines.text = GetStringOfInt(iLines, iLines < 99 ? 2 : 3);
    }

    public void SetAmbientColor(int c) {
        iCurrentMulti = c;

        // iCurrentMulti keeps the raw value, -1 included, while the lookups below use index 0.
        if (c < 0) // -1 is black <-- CONTROL['-1']
            c = 0;

        // NORMAL COLORS
        for (int i = 0; i < arrNormalColorRenders.Length; i++) {
            // The material's alpha is written into the table entry itself, so the colour set on
            // the material keeps that alpha.
            arrColorNormal[c].a = arrNormalColorRenders[i].sharedMaterial.GetColor("_Color").a;
            arrNormalColorRenders[i].sharedMaterial.SetColor("_Color", arrColorNormal[c]);
        }

        // FEL COLORS
        for (int i = 0; i < arrFelColorRenders.Length; i++) {
            arrFelColorRenders[i].sharedMaterial.SetFloat("_HueShift", arrColorFel[c]);
        }

        // BLOCKS
        for (int i = 0; i < matBlocks.Length; i++) {
            matBlocks[i].SetFloat("_HueShift", arrColorFel[c]);
        }

        // PARTICLES AND SPARKLES
        matParticles.SetColor("_Color", arrColorPFel[c]);
        matParticlesSparkles.SetFloat("_HueShift", arrColorFel[c]);
        matGameOver.SetFloat("_HueShift", arrColorFel[c]);
    }

    public void ChangeAmbientColor(int c) {
        // A call during a blend starts it again from iAmbientColor, the last colour fully reached,
        // towards the new target.
        if (c != iAmbientColor) {
            iFutureAmbientColor = c;
            fTimeAmbient = 0; // <-- DRIVE THE ANIM
            bLerpAmbient = true;
        }
    }

    public void SetPause(bool b = true) {
        // Unpausing only clears this flag and leaves the menu as it is.
        bPause = b;

        if (b) {
            gameMenuCTRL.bPause = true;
            gameMenuCTRL.ActiveMenu(true);
        }

    }

    public void SetTrialWarning() {
        bPause = true;
        gameMenuCTRL.bPause = true;
        gameMenuCTRL.ActiveMenu(true);
    }

    public void SetGameOver() {
        // Opens the menu with its pause flag cleared. This display's own bPause is not changed.
        gameMenuCTRL.bPause = false;
        gameMenuCTRL.ActiveMenu(true);
    }

}
