/*
 * Drives the game scripts without the engine. The constructor registers a builder for each scene
 * with PlayerLoop, asks for MainMenu and runs one frame, so that scene is built and its scripts
 * have started before any command is read. Run hands each input line to Command, which sets the
 * shared Input state, clicks a shown button or lists the screen, and then runs one more frame,
 * except after show or a bad command. The builders create objects through Make and Add and fill
 * the scripts' fields by hand. BuildMainScene reuses what BuildShared returns, so several scripts
 * point at the same strokes, draw object and render texture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does Unity's part for the scripts: builds the two scenes as ../shared/scenes.md lays them out,
// loads MainMenu and runs frames from typed commands (see README).
public class Player
{
    /// <summary>
    /// These are static, so every build of either scene hands the brush and the colour buttons the
    /// same Material objects.
    /// </summary>
    static readonly Material black = MakeMaterial("Black", 0, 0, 0), blue = MakeMaterial("Blue", 0, 0, 1),
        green = MakeMaterial("Green", 0, 1, 0), red = MakeMaterial("Red", 1, 0, 0), yellow = MakeMaterial("Yellow", 1, 0.92f, 0.016f);

    /// <summary>
    /// Takes Command's complaints and the show listing, and is also given to PlayerLoop.Reset, so
    /// lines that sources write about playing a sound go to the same writer.
    /// </summary>
    readonly TextWriter output;

    public Player(TextWriter output)
    {
        this.output = output;
        // Fixes how numbers are parsed, so float.TryParse in Command reads a point as the decimal
        // separator; under a culture that uses a comma, "wait 0.5" would not be read as a half.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        // Must come before RegisterScene, because Reset also empties the scene table along with
        // any earlier run's objects and routines.
        PlayerLoop.Reset(output);
        PlayerLoop.RegisterScene("MainMenu", BuildMainMenu);
        PlayerLoop.RegisterScene("MainScene", BuildMainScene);
        // LoadScene only records the name; the Frame call below builds MainMenu at its start,
        // wakes its objects and runs their Start and Update.
        SceneManager.LoadScene("MainMenu");
        PlayerLoop.Frame();
    }

    public static void Main() => new Player(Console.Out).Run(Console.In);

    // Runs commands until the input ends or the game quits.
    public void Run(TextReader input)
    {
        // hasQuit is checked before each read, so once a script quits, no further lines are
        // consumed.
        string line;
        while (!Application.hasQuit && (line = input.ReadLine()) != null) Command(line.Trim());
    }

    void Command(string line)
    {
        // Blank lines and lines starting with # are skipped without running a frame.
        if (line == "" || line.StartsWith("#")) return;
        // Removing empty entries lets words be separated by several spaces, but tabs do not
        // separate words.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float x = 0, y = 0, seconds = 0;
        // Any three-word line whose last two words are numbers moves the pointer before the
        // switch, even if the command then proves malformed; "key 1 2" moves the pointer and then
        // fails.
        bool point = words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y);
        if (point) Input.mousePosition = new Vector3(x, y, 0);
        switch (words[0])
        {
            case "wait" when words.Length == 2 && float.TryParse(words[1], out seconds):
                // Counts frames, not scaled time: the loop runs one frame fewer than round(seconds
                // / 0.02), and the Frame after the switch adds the last one. For example, "wait
                // 0.1" runs 4 frames here plus 1 below, and "wait 0.02" or less runs just the one.
                for (int i = 1; i < Math.Round(seconds / PlayerLoop.frameTime); i++) PlayerLoop.Frame();
                break;
            // Only the pointer moves; the following frame sends the hover and exit messages for
            // the new position.
            case "move" when point:
                break;
            case "down" when point:
                // mousePressed lasts only the coming frame, because Frame clears it at its end,
                // while mouseHeld stays true until up.
                Input.mouseHeld = Input.mousePressed = true;
                break;
            case "drag" when point:
                // Holding without a new press means scripts that poll the held button see a drag,
                // but OnMouseDown is not sent.
                Input.mouseHeld = true;
                break;
            case "up" when words.Length == 1:
                Input.mouseHeld = false;
                break;
            // Enum.TryParse also accepts a number, so "key 1" gives Escape; the key counts as
            // pressed for one frame only.
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Input.keyPressed = key;
                break;
            case "press" when words.Length == 2:
                // The listeners run at once, and the frame after the switch runs whether or not a
                // button was found.
                if (!PlayerLoop.Click(words[1])) output.WriteLine($"no button {words[1]} is shown");
                break;
            case "show" when words.Length == 1:
                // Runs no frame, so show commands in a row list the same state.
                PlayerLoop.Show(output);
                return;
            default:
                // No frame runs here, though a pointer position given with the line has already
                // been set.
                output.WriteLine($"unknown or malformed command: {line}");
                return;
        }
        PlayerLoop.Frame();
    }

    static Material MakeMaterial(string name, float r, float g, float b) => new() { name = name, color = new Color(r, g, b, 1) };

    // Placeholder art: a blank picture of the given size, 100 pixels per unit.
    static Sprite Blank(string name, int width, int height)
    {
        // The rect is the full texture, so at 100 pixels per unit a 300 by 400 picture is 3 by 4
        // world units, which is the area pointer hits are tested against.
        var sprite = Sprite.Create(new Texture2D(width, height, TextureFormat.RGBA32, false), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100);
        sprite.name = name;
        return sprite;
    }

    static GameObject Make(string name, Transform parent = null)
    {
        var obj = new GameObject(name);
        // Assigning parent keeps the new object's world position at the origin, so its local
        // position becomes the parent's position negated; PaintCanvas, made after Easel was moved
        // to x 1.5, stays at world x 0 with local x -1.5.
        obj.transform.parent = parent;
        return obj;
    }

    /// <summary>
    /// Each call makes a new object, so scripts meant to share one object are added with
    /// AddComponent instead, as on the Canvas below.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

    static Canvas HiddenCanvas(string name)
    {
        var canvas = Add<Canvas>(name);
        // A disabled Canvas hides everything under it from show and from Click, while its objects
        // stay active, so scripts on them still wake and update.
        canvas.enabled = false;
        return canvas;
    }

    // In both scenes: the camera, the click sound and the drawing area.
    static DrawScript BuildShared()
    {
        var camera = Add<Camera>("Main Camera");
        // Camera.main finds the camera by this tag, and pointer hits need it to turn screen points
        // into world points.
        camera.gameObject.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 0, -10);
        Add<ClickSound>("ClickSound").gameObject.AddComponent<AudioSource>();
        var draw = Add<DrawScript>("Draw");
        draw.mainCamera = camera;
        draw.strokes = Make("Strokes", draw.transform);
        var easel = Make("Easel", draw.transform);
        easel.transform.localPosition = new Vector3(1.5f, 0, 0);
        draw.canvas = Make("PaintCanvas", easel.transform);
        draw.canvas.transform.localScale = new Vector3(10, 8, 1);
        draw.brush = Make("Brush", draw.transform);
        // Inactive, so the brush and its line are left out of show until something activates it.
        draw.brush.SetActive(false);
        draw.brush.AddComponent<LineRenderer>().material = black;
        return draw;
    }

    static void BuildMainMenu()
    {
        BuildShared();
        var menu = Add<MainMenu>("Menu");
        menu.startButton = Add<Button>("StartButton", menu.transform);
        menu.quitButton = Add<Button>("QuitButton", menu.transform);
        menu.creditsButton = Add<Button>("CreditsButton", menu.transform);
        // CreditsCanvas is a root of its own, not under Menu, so BackButton cannot be clicked
        // until that canvas is enabled.
        menu.creditsCanvas = HiddenCanvas("CreditsCanvas");
        menu.backButton = Add<Button>("BackButton", menu.creditsCanvas.transform);
    }

    static void BuildMainScene()
    {
        var draw = BuildShared();
        var game = Add<GameManager>("GameManager");
        game.gameObject.tag = "GameController";
        game.secondsInMonth = 30;
        game.secondsBetweenEvents = 5;
        game.rentAmountIncrease = 10;
        game.money = 100;
        game.rentAmount = 50;
        game.saleProbability = 0.5f;
        game.theftProbability = 0.3f;
        game.maximumHackPower = 70;

        var canvas = Add<Canvas>("Canvas").transform;
        // UiManager shares the Canvas object with SubmitAndEncrypt, FinishButton and ColorChanger,
        // so each of them has that Canvas as its transform.
        var ui = game.uiManager = canvas.gameObject.AddComponent<UiManager>();
        ui.moneyText = Add<TextMeshProUGUI>("MoneyText", canvas);
        ui.dateText = Add<TextMeshProUGUI>("DateText", canvas);
        ui.scrollViewContent = Make("Content", Make("Events", canvas).transform);
        ui.eventPanels = new List<GameObject>();
        ui.artSoldColor = new Color(0.6f, 1, 0.6f, 1);
        ui.artStolenColor = new Color(1, 0.5f, 0.5f, 1);
        ui.rentIncreaseColor = new Color(1, 1, 0.6f, 1);
        ui.rentMissedColor = new Color(1, 0.7f, 0.3f, 1);
        ui.addedArtColor = new Color(0.6f, 0.8f, 1, 1);

        // One render texture goes to both SubmitAndEncrypt and FinishButton, so both see the same
        // picture; nothing is ever drawn into it here.
        var painting = new RenderTexture(256, 256, 0);
        var submit = canvas.gameObject.AddComponent<SubmitAndEncrypt>();
        submit.encryptButton = Add<Button>("EncryptButton", canvas);
        submit.submitButton = Add<Button>("SubmitButton", canvas);
        submit.strokes = draw.strokes;
        submit.draw = draw.gameObject;
        submit.paintingRenderTexture = painting;
        var finish = canvas.gameObject.AddComponent<FinishButton>();
        finish.finishButton = Add<Button>("FinishButton", canvas);
        finish.strokes = draw.strokes;
        finish.draw = draw.gameObject;
        finish.paintingRenderTexture = painting;
        var colors = canvas.gameObject.AddComponent<ColorChanger>();
        colors.brush = draw.brush;
        colors.blackButton = Add<Button>("BlackButton", canvas);
        colors.blueButton = Add<Button>("BlueButton", canvas);
        colors.greenButton = Add<Button>("GreenButton", canvas);
        colors.redButton = Add<Button>("RedButton", canvas);
        colors.yellowButton = Add<Button>("YellowButton", canvas);
        colors.blackMat = black;
        colors.blueMat = blue;
        colors.greenMat = green;
        colors.redMat = red;
        colors.yellowMat = yellow;

        // This renderer has no sprite, so pointer tests pass over it.
        Add<SpriteRenderer>("Square");
        var encryptionCanvas = HiddenCanvas("EncryptionCanvas");
        var miniGame = Add<MiniGameManager>("MiniGameManager");
        miniGame.gameObject.AddComponent<AudioSource>();

        var end = Add<EndGame>("EndGameCanvas");
        // EndGame and its canvas share one object, so hiding the canvas hides the buttons while
        // EndGame stays active and keeps updating.
        end.endGameCanvas = end.gameObject.AddComponent<Canvas>();
        end.endGameCanvas.enabled = false;
        end.endText = Add<TextMeshProUGUI>("EndText", end.transform);
        end.continueButton = Add<Button>("ContinueButton", end.transform);
        end.endButtonObject = Add<Button>("EndButton", end.transform).gameObject;
        end.galleryButton = Add<Button>("GalleryButton", end.transform);
        end.pauseCanvas = HiddenCanvas("PauseCanvas");
        end.returnButton = Add<Button>("ReturnButton", end.pauseCanvas.transform);
        end.pauseQuitButton = Add<Button>("PauseQuitButton", end.pauseCanvas.transform);
        end.pauseGalleryButton = Add<Button>("PauseGalleryButton", end.pauseCanvas.transform);
        end.galleryCanvas = HiddenCanvas("GalleryCanvas");
        var gallery = end.galleryCanvas.gameObject.AddComponent<GalleryController>();
        gallery.scrollContent = Make("GalleryContent", end.galleryCanvas.transform);
        end.closeGalleryButton = Add<Button>("CloseGalleryButton", end.galleryCanvas.transform);
        // Left enabled, so Instructions and its button are shown and clickable from the first
        // frame.
        end.instructions = Add<Canvas>("Instructions");
        end.instructionsContinue = Add<Button>("InstructionsContinue", end.instructions.transform);
        end.drawObject = draw.gameObject;
        end.encryptCanvas = encryptionCanvas;

        var prefabs = Make("Prefabs");
        // Templates under an inactive holder are not woken, updated, found or clicked. A copy is
        // active when its new parent is, because only the template's own state is copied.
        prefabs.SetActive(false);
        var card = Add<Card>("Card", prefabs.transform);
        // The same blank sprite is both the card's back and its renderer's sprite, so the card is
        // hit over 3 by 4 world units.
        card.back = card.gameObject.AddComponent<SpriteRenderer>().sprite = Blank("card back", 300, 400);
        card.faces = Enumerable.Range(0, 4).Select(i => Blank("face " + i, 300, 400)).ToArray();
        miniGame.card = card.gameObject;
        var panel = Add<Image>("EventPanel", prefabs.transform);
        var panelManager = panel.gameObject.AddComponent<EventPanelManager>();
        panelManager.senderText = Add<TextMeshProUGUI>("Sender", panel.transform);
        panelManager.textText = Add<TextMeshProUGUI>("Message", panel.transform);
        panelManager.image = Add<Image>("ArtImage", panel.transform);
        ui.eventPanelPrefab = panel.gameObject;
        var galleryImage = Add<Image>("GalleryImage", prefabs.transform);
        galleryImage.enabled = false;
        gallery.exampleImage = galleryImage.gameObject;
    }
}
