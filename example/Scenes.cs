// The scenes, built as the engine would load them: the real components of src/, wired as a scene
// holds them. Art and sound are blank placeholders; words on screen are plain placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Index order matches arrShapes, arrRotateInfo, game.arrBlocks and each Next slot's previews;
    /// the first seven also name the block materials.
    /// </summary>
    public static readonly string[] arrPieces = { "I", "O", "T", "S", "Z", "J", "L", "Special" };

    public static void Register()
    {
        // The numbers are build indices: Host.Start asks for index 0 when given no scene, so Intro
        // comes first by default.
        Engine.RegisterScene("Intro", 0, Intro);
        Engine.RegisterScene("Menu", 1, Menu);
        Engine.RegisterScene("Game", 2, Game);
        Engine.RegisterScene("Tutorial", 3, Tutorial);
        // The Pay scene holds only the Facebook example's Pay component on one object.
        Engine.RegisterScene("Pay", 4, () => Obj("Pay").AddComponent<Facebook.Unity.Example.Pay>());
    }

    // HELPERS

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        // Passing false keeps the child's local position, rotation and scale as they are.
        if (parent != null)
            g.transform.SetParent(parent.transform, false);
        // Active state is set after parenting; pages and panels made with active false stay hidden
        // until a component shows them.
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// One new object per component, so each component can be found and shown or hidden alone.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();

    static Text Txt(string name, GameObject parent, string text, bool active = true)
    {
        Text t = Add<Text>(name, parent, active);
        t.text = text;
        return t;
    }

    static DynamicText Dyn(string name, GameObject parent, string text, bool active = true)
    {
        DynamicText t = Add<DynamicText>(name, parent, active);
        t.text = text;
        return t;
    }

    static MeshRenderer Rend(GameObject g, Material m)
    {
        MeshRenderer r = g.AddComponent<MeshRenderer>();
        r.sharedMaterial = m;
        return r;
    }

    static AudioSource Sound(GameObject g)
    {
        AudioSource a = g.AddComponent<AudioSource>();
        // A clip carrying only a name, so every sound component has a clip to play and nothing to
        // hear.
        a.clip = new AudioClip { name = "blank" };
        return a;
    }

    /// <summary>
    /// sAction is what Host.Click matches; the label is the action in capitals, so
    /// "signInLeaderboard" shows "SIGNINLEADERBOARD".
    /// </summary>
    static MenuButtonControl Button(string action, GameObject parent, bool active = true)
    {
        MenuButtonControl b = Add<MenuButtonControl>("Button " + action, parent, active);
        b.sAction = action;
        b.txtButton = Txt("Label", b.gameObject, action.ToUpper());
        b.transGlow = Obj("Glow", b.gameObject).transform;
        return b;
    }

    /// <summary>
    /// A page starts hidden, and its items move under it so they show and hide with it; buttons
    /// made with a null parent get their place here.
    /// </summary>
    static GameObject MenuItem(GameObject parent, string title, params GameObject[] items)
    {
        MenuItemControl m = Add<MenuItemControl>(title, parent, false);
        m.txtButton = Txt("Title", m.gameObject, title);
        m.arrItems = items;
        foreach (GameObject i in items)
            i.transform.SetParent(m.transform, false);
        return m.gameObject;
    }

    // INTRO

    static void Intro()
    {
        // ControlCenter, AudioMaster and IAPControl share one object, which IAPControl expects.
        GameObject kept = Obj("ControlCenter");
        kept.AddComponent<ControlCenter>();
        AudioMaster audio = kept.AddComponent<AudioMaster>();
        // Index 0 is the menu music and 1 the game music; the music source starts on the menu clip
        // and loops.
        audio.musicBG = new[] { new AudioClip { name = "music menu" }, new AudioClip { name = "music game" } };
        audio.sourceMUSIC = kept.AddComponent<AudioSource>();
        audio.sourceMUSIC.clip = audio.musicBG[0];
        audio.sourceMUSIC.loop = true;
        kept.AddComponent<IAPControl>();

        ShowLogoScript logo = Add<ShowLogoScript>("Logo");
        logo.matLogo = new Material("Logo");
        // The renderer uses the same material as matLogo, so what the script does to that material
        // shows on screen.
        Rend(logo.gameObject, logo.matLogo);
        Dyn("Logo text", logo.gameObject, "LOGO");
    }

    // MENU

    static void Menu()
    {
        // The menu object doubles as the canvas: most menu objects hang under it.
        MobileMenuControl menu = Add<MobileMenuControl>("Menu");
        GameObject canvas = menu.gameObject;

        GameObject bg = Obj("Background lines", canvas);
        // The background lines sit 100 units below the canvas origin.
        bg.transform.localPosition = new Vector3(0, -100, 0);
        ShowLines showLines = bg.AddComponent<ShowLines>();
        showLines.arrLines = new Renderer[] { Rend(Obj("Line", bg), new Material()), Rend(Obj("Line", bg), new Material()) };
        LinesComeIn comeIn = bg.AddComponent<LinesComeIn>();
        comeIn.tranSELF = bg.transform;

        menu.imgLogo = Add<Image>("Logo", canvas);
        // Two diagonal lines, each with eight hidden segments and its own sound. They are built
        // disabled, so Unity runs no Update for them until something enables them.
        menu.arrLines = new DiagonalLineLoader[2];
        for (int i = 0; i < 2; i++)
        {
            DiagonalLineLoader line = Add<DiagonalLineLoader>("Diagonal line " + i, canvas);
            line.transSELF = line.transform;
            line.matLine = new Material("Diagonal line");
            line.arrLines = new GameObject[8];
            for (int j = 0; j < 8; j++)
                line.arrLines[j] = Obj("Segment", line.gameObject, false);
            line.audioLine = Sound(line.gameObject);
            line.enabled = false;
            menu.arrLines[i] = line;
        }

        // Starts hidden; Host.Click takes "tapToStart" only once objStart is active in the
        // hierarchy.
        StartIntroControl tap = Add<StartIntroControl>("Tap to start", canvas, false);
        tap.txt = Txt("Label", tap.gameObject, "TAP TO START");
        menu.objStart = tap.gameObject;

        // Two SFX sources on the canvas; the volume sprites are named "bar off" at index 0 and
        // "bar on" at index 1.
        menu.arrSFX = new[] { Sound(canvas), Sound(canvas) };
        menu.arrVolumes = new[] { new Sprite { name = "bar off" }, new Sprite { name = "bar on" } };

        // Both bar groups start at the root and move under the SETTINGS page in MenuItem, so their
        // first bar is active only while that page shows, which Host.Click's sfx and music checks
        // rely on.
        GameObject sfx = Obj("SFX bars"), music = Obj("Music bars");
        Txt("Label", sfx, "SFX");
        Txt("Label", music, "MUSIC");
        // Ten bars each, the same limit as the n <= 10 test in Host.Click.
        menu.arrImagesSFX = new Image[10];
        menu.arrImagesMUSIC = new Image[10];
        for (int i = 0; i < 10; i++)
        {
            menu.arrImagesSFX[i] = Add<Image>("Bar", sfx);
            menu.arrImagesMUSIC[i] = Add<Image>("Bar", music);
        }

        // LEADERBOARD
        GameObject fbBoard = Obj("Facebook board", canvas, false), localBoard = Obj("Local board", canvas, false);
        // Each board has its own hidden warning; only the Facebook one gets a sign-in button.
        GameObject fbWarning = Obj("Facebook warning", fbBoard, false), localWarning = Obj("Local warning", localBoard, false);
        Txt("Label", fbWarning, "LOG IN TO SEE YOUR FRIENDS");
        Txt("Label", localWarning, "NO SCORES YET");
        Button("signInLeaderboard", fbWarning);
        LeaderboardItem fbRow = Row("Facebook row", fbBoard);
        // The Facebook row is one hidden row, kept in objFacebookItem.
        fbRow.gameObject.SetActive(false);
        menu.objFacebookItem = fbRow.gameObject;
        menu.arrLeaderboardLocal = new LeaderboardItem[10];
        // Ten hidden local rows, ranked 1 to 10 and named "YOU", with empty scores.
        for (int i = 0; i < 10; i++)
        {
            LeaderboardItem row = Row("Local row", localBoard);
            row.txtRank.text = (i + 1).ToString();
            row.txtName.text = "YOU";
            row.gameObject.SetActive(false);
            menu.arrLeaderboardLocal[i] = row;
        }
        // Both boards, both warnings and both tabs are ordered Facebook first, local second, so
        // one index selects matching items.
        menu.arrLeaderboard = new[] { fbBoard, localBoard };
        menu.arrLeaderboardWarning = new[] { fbWarning, localWarning };
        // The tabs start at the root; MenuItem moves them into the LEADERBOARD page.
        MenuButtonControl tabFb = Button("fbLeaderboard", null), tabLocal = Button("localLeaderboard", null);
        menu.arrButtonLeaderboard = new[] { tabFb, tabLocal };

        // Page order is CONNECT 0, MENU 1, SETTINGS 2, LEADERBOARD 3, and the lines below use
        // these indices. SETTINGS and LEADERBOARD each get their own "menu" button.
        menu.arrMenuItems = new[]
        {
            MenuItem(canvas, "CONNECT", Button("offline", null).gameObject, Button("login", null).gameObject),
            MenuItem(canvas, "MENU", Button("start", null).gameObject, Button("settings", null).gameObject, Button("leaderboard", null).gameObject, Button("buy", null).gameObject),
            MenuItem(canvas, "SETTINGS", sfx, music, Button("menu", null).gameObject),
            MenuItem(canvas, "LEADERBOARD", tabFb.gameObject, tabLocal.gameObject, Button("menu", null).gameObject),
        };
        // Item 3 of the MENU page is the "buy" button, so reordering that list changes what this
        // points at.
        menu.objBtnBuyGame = menu.arrMenuItems[1].GetComponent<MenuItemControl>().arrItems[3];
        // The boards move under the LEADERBOARD page after it is built, so they hide with it,
        // though they are not in its arrItems.
        fbBoard.transform.SetParent(menu.arrMenuItems[3].transform, false);
        localBoard.transform.SetParent(menu.arrMenuItems[3].transform, false);

        // The thanks and rate panels start hidden; the rate panel holds its two answer buttons.
        menu.objIAP_Thanks = Obj("Thanks", canvas, false);
        Txt("Label", menu.objIAP_Thanks, "THANK YOU FOR BUYING THE FULL GAME");
        menu.objRate = Obj("Rate", canvas, false);
        Txt("Label", menu.objRate, "DO YOU LIKE THE GAME? RATE IT");
        Button("rate", menu.objRate);
        Button("norate", menu.objRate);
    }

    static LeaderboardItem Row(string name, GameObject parent)
    {
        LeaderboardItem row = Add<LeaderboardItem>(name, parent);
        // Each row has three empty texts that the leaderboard fills.
        row.txtRank = Txt("Rank", row.gameObject, "");
        row.txtName = Txt("Name", row.gameObject, "");
        row.txtScore = Txt("Score", row.gameObject, "");
        return row;
    }

    // TUTORIAL

    static void Tutorial()
    {
        TutorialControl tut = Add<TutorialControl>("Tutorial");
        string[] arrWords = { "DRAG LEFT, RIGHT OR DOWN TO MOVE THE PIECE", "TAP TO ROTATE IT", "TAP THE BOTTOM TO DROP IT; THE BOARD TURNS AFTER EACH PIECE" };
        // Three hidden panels, one per tutorial step, each pairing its words with a picture.
        tut.arrInfo = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            ShowTutorial panel = Add<ShowTutorial>("Panel " + i, tut.gameObject, false);
            panel.txtTut = Txt("Text", panel.gameObject, arrWords[i]);
            panel.imgTut = Add<Image>("Picture", panel.gameObject);
            tut.arrInfo[i] = panel.gameObject;
        }
        // The position helper sits under the tutorial object.
        Add<KnowPosition>("Position helper", tut.gameObject);
    }

    // GAME

    static readonly Vector2[][] arrShapes =
    {
        new[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0) },
        new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, -1), new Vector2(1, -1) },
        new[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1) },
        new[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1) },
        new[] { new Vector2(-1, 1), new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 0) },
        new[] { new Vector2(-1, 1), new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0) },
        new[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1) },
        new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, -1), new Vector2(1, -1) },
    };
    /// <summary>
    /// One entry per piece, in arrPieces order, copied into each block's iRotateInfo; the Special
    /// piece reuses the O piece's offsets from arrShapes.
    /// </summary>
    static readonly int[] arrRotateInfo = { 2, 1, 4, 2, 2, 4, 4, 1 };

    /// <summary>
    /// The renderer and BlockInfo share the piece material, and both effects share one sheet
    /// texture. Both effects are built disabled, so they do nothing until something enables them.
    /// </summary>
    static GameObject Cell(string name, Material mat, Material neutral, bool special)
    {
        GameObject cell = Obj(name);
        MeshRenderer r = Rend(cell, mat);
        cell.AddComponent<BlockInfo>().mat = mat;
        Texture2D tex = new Texture2D { name = "sheet " + name };
        SetBlockFX set = cell.AddComponent<SetBlockFX>();
        set.tex = tex;
        set.renderSELF = r;
        set.matNeutral = neutral;
        set.bSpecial = special;
        set.enabled = false;
        LineBlockFX line = cell.AddComponent<LineBlockFX>();
        line.tex = tex;
        line.enabled = false;
        return cell;
    }

    static void Game()
    {
        // One material per regular piece, named from arrPieces 0 to 6; the Special piece uses
        // matGlow.
        Material[] matBlocks = new Material[7];
        for (int i = 0; i < 7; i++)
            matBlocks[i] = new Material("Block " + arrPieces[i]);
        Material neutral = new Material("Block neutral"), matGlow = new Material("Special glow");

        // One special cell, registered as a prefab; every block's objSpecial points at it.
        GameObject special = Cell("Special cell", matGlow, matGlow, true);
        Engine.Prefab(special);

        GameControl game = Add<GameControl>("GameController");
        // The tag lets code find this object by tag.
        game.gameObject.tag = "GameController";
        game.arrBlocks = new GameObject[arrShapes.Length];
        for (int p = 0; p < arrShapes.Length; p++)
        {
            BlockControl block = Add<BlockControl>("Block " + arrPieces[p]);
            block.transSelf = block.transform;
            block.objSpecial = special;
            block.iRotateInfo = arrRotateInfo[p];
            block.arrBlocks = new Transform[4];
            for (int c = 0; c < 4; c++)
            {
                // Pieces 0 to 6 get their own material with the neutral one beside it; piece 7
                // gets special glowing cells.
                GameObject cell = p < 7 ? Cell("Cell", matBlocks[p], neutral, false) : Cell("Special cell", matGlow, matGlow, true);
                cell.transform.SetParent(block.transform, false);
                cell.transform.localPosition = arrShapes[p][c];
                block.arrBlocks[c] = cell.transform;
            }
            // Each block becomes a prefab, stored at its arrPieces index in game.arrBlocks.
            Engine.Prefab(block.gameObject);
            game.arrBlocks[p] = block.gameObject;
        }
        game.transBlockDump = Obj("BlockDump").transform;

        // CAMERA: a pivot at the board's centre; the camera looks at the front face from -z.
        CameraControl cam = Add<CameraControl>("Camera pivot");
        // (4.5, 9, 4.5) is the centre of a board 10 wide and 18 high, the same 0 to 9 columns and
        // 0 to 17 rows that Host.Mark uses.
        cam.transform.position = new Vector3(4.5f, 9, 4.5f);
        cam.transSelf = cam.transform;
        // The curve rises from 0.5 to 1 at the midpoint and falls back to 0.5.
        cam.curveCamera = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(0.5f, 1), new Keyframe(1, 0.5f));
        cam.gameCTRL = game;
        Camera camera = Add<Camera>("Main camera", cam.gameObject);
        camera.transform.localPosition = new Vector3(0, 0, -20);
        camera.orthographicSize = 12;
        CameraShake shake = camera.gameObject.AddComponent<CameraShake>();
        shake.transSelf = camera.transform;
        shake.fTimeMAX = 0.5f;
        // The shake scale falls from 1 to 0 over the curve, with fTimeMAX set to 0.5; the shake is
        // built disabled.
        shake.curveShakeScale = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        shake.enabled = false;
        game.camCTRL = cam;
        // The GUI camera is a separate root object; InputControl gets the main camera instead.
        game.guiCam = Add<Camera>("GUI camera");

        // HUD
        GUIControl gui = Add<GUIControl>("HUD");
        // The starting texts show the formats: eight score digits, two line digits.
        gui.guiScore = Dyn("Score", gui.gameObject, "00000000");
        gui.guiLines = Dyn("Lines", gui.gameObject, "00");
        gui.guiLevel = Dyn("Level", gui.gameObject, "0 1");
        gui.guiBest = Dyn("Best", gui.gameObject, "");
        gui.guiTimer = Dyn("Timer", gui.gameObject, "");
        gui.renderTimeLines = Rend(Obj("Time bar", gui.gameObject), new Material("Time bar"));
        gui.arrFelColorRenders = new Renderer[] { Rend(Obj("Neon frame", gui.gameObject), new Material("Neon")) };
        gui.arrNormalColorRenders = new Renderer[] { Rend(Obj("Frame", gui.gameObject), new Material("Frame")) };
        gui.arrColorFel = new[] { 0, 90, 180, 270 };
        gui.arrColorNormal = new[] { new Color(0.2f, 0.6f, 1f), new Color(0.2f, 1f, 0.4f), new Color(1f, 0.8f, 0.2f), new Color(1f, 0.2f, 0.4f) };
        // Clone gives a separate array, so changing one colour set leaves the other as it was.
        gui.arrColorPFel = (Color[])gui.arrColorNormal.Clone();
        // The HUD shares the block materials with the pieces, so a change to one material shows in
        // both.
        gui.matBlocks = matBlocks;
        gui.matParticles = new Material("Particles");
        gui.matParticlesSparkles = new Material("Sparkles");
        gui.matGameOver = new Material("Game over");
        game.guiCTRL = gui;

        // LINE CLEARS: the explosion plays its sheet, then shows the broken block and its particles.
        LineBlockFX boom = Add<LineBlockFX>("Explosion");
        boom.renderSELF = Rend(boom.gameObject, new Material("Explosion"));
        boom.matBlockWhite = new Material("Block white");
        MeshParticleScript mesh = boom.gameObject.AddComponent<MeshParticleScript>();
        // The mesh particles start disabled; the broken block and its sparks start hidden.
        mesh.enabled = false;
        boom.meshP = mesh;
        BrokenBlockControl broken = Add<BrokenBlockControl>("Broken block", boom.gameObject, false);
        broken.objP = Obj("Sparks", broken.gameObject, false);
        broken.arrBrokenParts = new ParticleScript[4];
        broken.transBrokenParts = new Transform[4];
        // Four parts, kept at the same index in the script array and the transform array.
        for (int i = 0; i < 4; i++)
        {
            ParticleScript part = Add<ParticleScript>("Part", broken.gameObject);
            part.transSELF = part.transform;
            broken.arrBrokenParts[i] = part;
            broken.transBrokenParts[i] = part.transform;
        }
        boom.brokenCTRL = broken;
        boom.arrObjs = new[] { broken.gameObject };
        // The explosion becomes a prefab, which LineDestroyer holds as objExplosive.
        Engine.Prefab(boom.gameObject);

        LineDestroyer destroyer = Add<LineDestroyer>("LineDestroyer");
        destroyer.gameCTRL = game;
        destroyer.objExplosive = boom.gameObject;
        destroyer.camShake = shake;
        // The destroyer starts disabled; GameControl holds it as lineDestroyer.
        destroyer.enabled = false;
        game.lineDestroyer = destroyer;

        // NEXT PIECES: three slots, each with a preview for every piece.
        NextControl next = Add<NextControl>("Next");
        next.arrSlots = new Transform[3];
        // Each slot gets eight previews in arrPieces order, so NextControl.SetBlock's child index
        // is the piece index: SetBlock(2, 0, 1) shows "NEXT T", "THEN I" and "THEN O".
        for (int s = 0; s < 3; s++)
        {
            GameObject slot = Obj("Slot " + s, next.gameObject);
            for (int p = 0; p < arrPieces.Length; p++)
                Dyn("Preview", slot, (s == 0 ? "NEXT " : "THEN ") + arrPieces[p]);
            next.arrSlots[s] = slot.transform;
        }
        game.nextCTRL = next;

        InputControl input = Add<InputControl>("Input");
        input.gameCTRL = game;
        input.objCAM = camera;
        game.inputCTRL = input;

        AudioGameControl sfx = Add<AudioGameControl>("Game sounds");
        // All nine game sounds live on this one object, each with its own source.
        GameObject s9 = sfx.gameObject;
        sfx.audioMoveHorizontal = Sound(s9);
        sfx.audioMoveFail = Sound(s9);
        sfx.audioRotate = Sound(s9);
        sfx.audioSet = Sound(s9);
        sfx.audioButton = Sound(s9);
        sfx.audioGameOver = Sound(s9);
        sfx.audioExplos = Sound(s9);
        sfx.audioDefuseDoubleSpeed = Sound(s9);
        sfx.audioIntro = Sound(s9);
        game.audioGameCTRL = sfx;

        EndWarning warning = Add<EndWarning>("End warning");
        // The warning shares the HUD timer text, so it writes to that same text.
        warning.guiTXT = gui.guiTimer;
        warning.audioWarning = Sound(warning.gameObject);
        // Red is set while the scene is built, before any Start runs.
        warning.SetWarningColor(new Color(1, 0, 0));
        game.endWarning = warning;

        CheerFX cheer = Add<CheerFX>("Cheers");
        cheer.arrTxtMesh = new DynamicText[3];
        for (int i = 0; i < 3; i++)
        {
            CheerWordFX word = Add<CheerWordFX>("Cheer word", cheer.gameObject, false);
            word.txtMesh = word.gameObject.AddComponent<DynamicText>();
            // Each word fades in for 0.2 s, stays 0.6 s and fades out for 0.3 s, 1.1 s in all.
            word.fTime2FadeIn = 0.2f;
            word.fTime2Stay = 0.6f;
            word.fTime2FadeOut = 0.3f;
            word.fAlphaMAX = 1;
            cheer.arrTxtMesh[i] = word.txtMesh;
        }
        // Thirteen words; the colours are a separate copy of the HUD's normal colours.
        cheer.arrCheers = new[] { "GOOD", "NICE", "COOL", "GREAT", "SWEET", "SUPER", "AWESOME", "AMAZING", "EXCELLENT", "FANTASTIC", "INCREDIBLE", "UNREAL", "LEGENDARY" };
        cheer.arrColors = (Color[])gui.arrColorNormal.Clone();
        game.cheerFX = cheer;

        // IN-GAME MENU
        GameMenuControl menu = Add<GameMenuControl>("Game menu");
        menu.gameCTRL = game;
        menu.audioClick = Sound(menu.gameObject);
        gui.gameMenuCTRL = menu;
        // ActiveMenu chooses among the pause, trial and game over panels; their button names match
        // the cases in SetAction.
        menu.objPause = Obj("Pause panel", menu.gameObject, false);
        Txt("Title", menu.objPause, "PAUSE");
        menu.objPause.AddComponent<ShowMenuItems>().arrItems = new[]
        {
            Button("resume", menu.objPause).gameObject, Button("restart", menu.objPause).gameObject, Button("menu", menu.objPause).gameObject,
        };
        menu.objTrial = Obj("Trial panel", menu.gameObject, false);
        Txt("Title", menu.objTrial, "THE TRIAL IS OVER: BUY THE FULL GAME TO PLAY ON");
        // The buy button on the trial panel is the one the "buysucceed" case hides.
        menu.objBtnBuyGame = Button("buy", menu.objTrial).gameObject;
        Button("menu", menu.objTrial);
        menu.objGameOver = Obj("Game over panel", menu.gameObject, false);
        DynamicText over = Dyn("Title", menu.objGameOver, "GAME OVER");
        // The GAME OVER title fades in through FadeInGUI.
        over.gameObject.AddComponent<FadeInGUI>().txtMesh = over;
        // ActiveMenu fills these four texts; the time prints as minutes:seconds, so 125 seconds
        // shows "2:05".
        menu.txtScore = Txt("Final score", menu.objGameOver, "");
        menu.txtLines = Txt("Final lines", menu.objGameOver, "");
        menu.txtLevel = Txt("Final level", menu.objGameOver, "");
        menu.txtTime = Txt("Play time", menu.objGameOver, "");
        Button("restart", menu.objGameOver);
        Button("menu", menu.objGameOver);

        // BACKGROUND AND SCREEN EXTRAS
        BGControl bgCTRL = Add<BGControl>("Background");
        bgCTRL.arrRenderParts = new Renderer[] { Rend(Obj("Part", bgCTRL.gameObject), new Material("BG part")), Rend(Obj("Part", bgCTRL.gameObject), new Material("BG part")) };
        bgCTRL.renStatic = Rend(Obj("Static", bgCTRL.gameObject), new Material("BG static"));
        bgCTRL.camBG = Add<Camera>("BG camera", bgCTRL.gameObject);
        // Depth -10 puts the background camera before cameras left at the default depth of 0.
        bgCTRL.camBG.depth = -10;
        bgCTRL.matBG = new Material("BG");
        GridFX grid = Add<GridFX>("Grid");
        grid.render = Rend(grid.gameObject, new Material("Grid"));
        // The special glow effect uses the same matGlow material as the special cells.
        Add<SpecialGlowFX>("Special glow").matGlow = matGlow;
        // The FPS counter and the screenshotter share one object.
        Add<FPS_Counter>("FPS").gameObject.AddComponent<Screenshotter>();
    }
}
