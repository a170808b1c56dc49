// The engine's part that Unity's scene files hold: the four scenes, built in code with the game's
// own classes. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes in code. Register gives Engine one builder per scene name, and each builder
/// creates the objects and fills the public fields that the game's components read.
/// </summary>
public static class Scenes
{
    /// <summary>The popups of the running scene, printed by name while open.</summary>
    public static readonly List<GameObject> popups = new List<GameObject>();

    /// <summary>
    /// The names must match, character for character, the ones passed to Engine.Load by
    /// Player.Launch and to SceneManager.LoadScene by the game, as UI_InputName does with "03.
    /// Lobby".
    /// </summary>
    public static void Register()
    {
        Engine.Register("01. Load", Load);
        Engine.Register("02. InputName", InputName);
        Engine.Register("03. Lobby", Lobby);
        Engine.Register("04. Game", Game);
    }

    /// <summary>
    /// Every object gets a RectTransform, so the casts of transform to RectTransform in Game and
    /// Toggle hold. The parent is set before SetActive, and passing active as false leaves the
    /// object hidden from the start; Popup uses this for its popups.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.parent = parent;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Returns the added component, not its object, which is always created active.
    /// </summary>
    static T Make<T>(string name, Transform parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Make<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// Every popup starts inactive and is added to popups. Player.Settle stops running frames when
    /// one of these opens, and Player.Screen prints the open ones.
    /// </summary>
    static GameObject Popup(string name, Transform parent)
    {
        var g = Make(name, parent, false);
        popups.Add(g);
        return g;
    }

    static AudioClip Clip(string name) => new AudioClip(name, 1f);

    /// <summary>
    /// The boot scene has no UI. It holds only the Services object with the data, sound, ad,
    /// game-service and store components, plus a separate Controller object created last.
    /// </summary>
    static void Load()
    {
        var services = Make("Services");
        services.AddComponent<DontDestroy>();
        var data = services.AddComponent<C_Data>();
        data.crossCheck = true;
        data.thirdTileAddTest = true;
        // Effects and music get their own AudioSource components, so a one-shot sound never
        // touches the music source's playing or paused state.
        var sound = services.AddComponent<C_Sound>();
        sound.soundSource = services.AddComponent<AudioSource>();
        sound.musicSource = services.AddComponent<AudioSource>();
        sound.button = Clip("button");
        sound.success = Clip("success");
        sound.fail = Clip("fail");
        sound.heart1 = Clip("heart1");
        sound.heart2 = Clip("heart2");
        sound.heart3 = Clip("heart3");
        sound.lobby = Clip("lobby");
        sound.collision = Clip("collision");
        sound.kiss = Clip("kiss");
        sound.cameraSound = Clip("camera");
        sound.keyboard = Clip("keyboard");
        services.AddComponent<C_AD>();
        services.AddComponent<C_GPGS>();
        services.AddComponent<C_InApp>();
        Make<C_Controller>("Controller");
    }

    static void InputName()
    {
        // Each later scene clears popups first, so the list holds only the popups built for the
        // running scene.
        popups.Clear();
        var canvas = Make("Canvas");
        // This is the only InputField in the scene. Player.Run's type command fills the first live
        // InputField, so the command reaches the field that B_OK reads.
        canvas.AddComponent<UI_InputName>().inputField = Make<InputField>("NameInput", canvas.transform);
    }

    /// <summary>
    /// Player.Click finds B_Start and B_ChangeName by reflection on the active UI_Lobby, so typing
    /// either name as a command acts as that button.
    /// </summary>
    static void Lobby()
    {
        popups.Clear();
        var canvas = Make("Canvas");
        canvas.AddComponent<C_Lobby>();
        canvas.AddComponent<UI_Lobby>();
    }

    static void Game()
    {
        popups.Clear();
        var camera = Make("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<FrameSetting>();

        // The sprites are named after their values and built in the order 2, 4, 8, 16, 32, 64, so
        // numbers[0] goes to sprite2 and numbers[5] to sprite64.
        var images = Make<UI_Image>("Images");
        var numbers = new[] { 2, 4, 8, 16, 32, 64 }.Select(n => new Sprite(n.ToString())).ToArray();
        (images.sprite2, images.sprite4, images.sprite8, images.sprite16, images.sprite32, images.sprite64) =
            (numbers[0], numbers[1], numbers[2], numbers[3], numbers[4], numbers[5]);
        images.spriteEnd = new Sprite("end");
        images.empty = new Sprite("empty");
        images.toggle_on = new Sprite("toggle on");
        images.toggle_off = new Sprite("toggle off");
        // Builds seven colours. Red is 1 in each, while green and blue rise together from 0 at i =
        // 0 to 6/7 at i = 6.
        images.c = Enumerable.Range(0, 7).Select(i => new Color(1, i / 7f, i / 7f)).ToArray();
        images.sparkleParticleColor = new[] { new Color(1, 1, 0), new Color(1, 0, 1) };

        var canvas = Make("Canvas");
        var game = canvas.AddComponent<C_Game>();
        game.tiles = Make("Tiles", canvas.transform);
        for (int i = 0; i < Value.MAX_TILE; i++)
        {
            var tile = Make<Tile>("Tile" + i, game.tiles.transform);
            tile.index = i;
            // One unit a grid step, row by row from the top left; the box is smaller than a step.
            tile.transform.position = new Vector3(i % 5 - 2, 2 - i / 5);
            ((RectTransform)tile.transform).anchoredPosition = new Vector2((i % 5 - 2) * 200, (2 - i / 5) * 200);
            // Physics2D.RaycastAll works from transform.position and this size. At 0.8 against a
            // step of 1, neighbouring boxes leave a 0.2 gap and never overlap. For tile 7, the box
            // spans x -0.4 to 0.4 and y 0.6 to 1.4.
            tile.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            tile.texturebackground = Make<Image>("Texture", tile.transform);
            tile.portraitBackground = Make<Image>("PortraitBackground", tile.transform);
            tile.portrait = Make<Image>("Portrait", tile.transform);
            tile.heartParticle = Make<ParticleSystem>("HeartParticle", tile.transform);
            // The tile's heart particle object starts off, while its sparkle stays active.
            tile.heartParticle.gameObject.SetActive(false);
            tile.sparkle = Make<ParticleSystem>("Sparkle", tile.transform);
        }

        var ui = canvas.AddComponent<UI_Game>();
        ui.score = Label("Score", canvas.transform);
        ui.bestScore = Label("BestScore", canvas.transform);
        ui.topTitle = (RectTransform)Make("TopTitle", canvas.transform).transform;
        ui.titleLoveNameText = Label("Title", ui.topTitle);
        ui.titleLoveNameTextShadow = Label("TitleShadow", ui.topTitle);
        ui.pauseButton = (RectTransform)Make("PauseButton", canvas.transform).transform;
        ui.level1 = Make("Level1", canvas.transform).transform;
        ui.level2 = Make("Level2", canvas.transform).transform;
        ui.level3 = Make("Level3", canvas.transform).transform;
        ui.level4 = Make("Level4", canvas.transform).transform;
        ui.level5 = Make("Level5", canvas.transform).transform;
        ui.level6 = Make("Level6", canvas.transform).transform;
        ui.loveParticle = Make<ParticleSystem>("LoveParticle", canvas.transform);
        ui.coinParticle = Make<ParticleSystem>("CoinParticle", canvas.transform);
        ui.billsParticle = Make<ParticleSystem>("BillsParticle", canvas.transform);
        ui.goldParticle = Make<ParticleSystem>("GoldParticle", canvas.transform);
        ui.goldsParticle = Make<ParticleSystem>("GoldsParticle", canvas.transform);
        ui.diamondParticle = Make<ParticleSystem>("DiamondParticle", canvas.transform);
        ui.heartParticle = Make<ParticleSystem>("HeartParticle", canvas.transform);
        ui.alphaBackground = Make<Image>("AlphaBackground", canvas.transform);
        // Starts hidden like a popup but is not in popups. Settle therefore does not stop when it
        // appears, and Screen does not list it.
        ui.alphaBackground.gameObject.SetActive(false);

        ui.pausePopup = Popup("PausePopup", canvas.transform);
        ui.pauseScoreText = Label("PauseScore", ui.pausePopup.transform);
        // The toggles are placed in the off position: anchored on the left edge.
        ui.soundToggle = Toggle("SoundToggle", ui.pausePopup.transform);
        ui.musicToggle = Toggle("MusicToggle", ui.pausePopup.transform);

        ui.gameOverPopup = Popup("GameOverPopup", canvas.transform);
        ui.gameOverLoveText = Label("GameOverLove", ui.gameOverPopup.transform);
        ui.gameOverScoreText = Label("GameOverScore", ui.gameOverPopup.transform);
        ui.gameOverBestScoreText = Label("GameOverBestScore", ui.gameOverPopup.transform);
        ui.like = FadedButton("Like", ui.gameOverPopup.transform);
        ui.rank = FadedButton("Rank", ui.gameOverPopup.transform);
        ui.rate = FadedButton("Rate", ui.gameOverPopup.transform);
        ui.home = FadedButton("Home", ui.gameOverPopup.transform);
        ui.homeBackground = Make<Image>("HomeBackground", ui.gameOverPopup.transform);
        ui.homeEmpty = Make<Image>("HomeEmpty", ui.gameOverPopup.transform);
        ui.homeText = Label("HomeText", ui.gameOverPopup.transform, "HOME");
        // One chained assignment makes the home background, its empty image and its label all
        // transparent white, matching the faded buttons.
        ui.homeBackground.color = ui.homeEmpty.color = ui.homeText.color = new Color(1, 1, 1, 0);

        // BackKey is registered as a popup, so when it opens Settle stops and Screen prints its
        // name.
        ui.BackKey = Popup("BackKey", canvas.transform);
        ui.backKeyText = Label("BackKeyText", ui.BackKey.transform);
        ui.tutorial = Popup("Tutorial", canvas.transform);
        ui.credit = Popup("Credit", canvas.transform);
        // Creates three love popups, LovePopup1 to LovePopup3. Each has a Heart whose light is the
        // image Heart.StartEffect fades in and out.
        ui.lovePopups = Enumerable.Range(1, 3).Select(i =>
        {
            var popup = Popup("LovePopup" + i, canvas.transform);
            popup.AddComponent<Heart>().light = Make<Image>("Light", popup.transform);
            return popup;
        }).ToArray();
        ui.cameraBackground = Popup("CameraBackground", canvas.transform);
        // The camera button is a child of the inactive CameraBackground, so it is active in the
        // hierarchy only while that popup is open.
        ui.cameraButton = Make("CameraButton", ui.cameraBackground.transform);
        ui.waitFor = Popup("WaitFor", canvas.transform);
        ui.saveSuccess = Popup("SaveSuccess", canvas.transform);
    }

    /// <summary>
    /// Returns the GameObject rather than the Image; the caller stores the object.
    /// </summary>
    static GameObject Toggle(string name, Transform parent)
    {
        var toggle = Make(name, parent);
        toggle.AddComponent<Image>().sprite = new Sprite("toggle off");
        var rect = (RectTransform)toggle.transform;
        rect.anchoredPosition = new Vector2(40, 0);
        rect.anchorMin = rect.anchorMax = new Vector2(0, 0.5f);
        return toggle;
    }

    /// <summary>A game-over button: its image faded out and its Button off until the popup fades it in.</summary>
    static Button FadedButton(string name, Transform parent)
    {
        var button = Make<Button>(name, parent);
        button.enabled = false;
        button.gameObject.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        return button;
    }
}
