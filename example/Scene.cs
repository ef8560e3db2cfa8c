/*
 * Builds the game's scene in code and returns its GameManager, wired to the laser, the player, the
 * floor manager and the overlay. Templates go under one inactive Prefabs root, so the engine never
 * wakes them and FindObjectsOfType skips them. Instantiate clones only a template's own
 * GameObject, as a new root, so the copies come out active. No behaviour wakes during Build,
 * because AddComponent does not call Awake. The first Engine.Step, which Host runs after Build,
 * wakes them in the order they were added, with their fields already set.
 */
using System.Collections.Generic;
using StaticData;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The scene that Unity would load, built in code: its objects and prefabs, their fields wired as the scene holds them.
// Art is left blank: renderers, particle systems and texts stand where the meshes, effects and fonts would be.
public static class Scene
{
    public static GameManager Build()
    {
        // Clears the components, routines, time scale and input that an earlier Build left behind,
        // so a second Build does not run the old scene's behaviours alongside the new ones.
        Engine.Reset();
        Transform prefabs = Make("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        GameManager game = Make("GameManager").AddComponent<GameManager>();
        game.Laser = Make("Laser").AddComponent<LaserController>();
        game.playerManager = Player();
        game.floorManager = Floors(prefabs);
        game.overlayManager = Overlay(prefabs);
        return game;
    }

    private static PlayerManager Player()
    {
        GameObject player = Make("Player");
        // The Rigidbody falls under gravity on each Step unless it is kinematic. Host's land and
        // hole commands switch that flag to stop the ball and let it fall again.
        player.tag = Tag.PLAYER;
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        PlayerManager manager = player.AddComponent<PlayerManager>();
        manager.Pillar = Make("Pillar", player.transform);
        manager.Ball = Make("Ball", player.transform).AddComponent<MeshRenderer>();
        // The ball sits two units from the player's origin along z. Host.FloorBelow compares
        // floors with the ball's height, not the player's.
        manager.Ball.transform.localPosition = new Vector3(0, 0, -2);
        manager.CameraHolder = Make("CameraHolder", player.transform).transform;
        manager.BallCamera = Make("BallCamera", manager.CameraHolder).AddComponent<Camera>();
        manager.Trail = Make("Trail", manager.Ball.transform).AddComponent<ParticleSystem>();
        manager.Explosion = Make("Explosion", manager.Ball.transform).AddComponent<ParticleSystem>();
        manager.Spotlight = Make("Spotlight", player.transform).AddComponent<PlayerSpotlight>();
        manager.Spotlight.gameObject.AddComponent<Light>();
        return manager;
    }

    private static FloorManager Floors(Transform prefabs)
    {
        FloorManager floors = Make("FloorManager").AddComponent<FloorManager>();
        floors.FloorPrefab = Make("Floor", prefabs).AddComponent<FloorController>();

        FloorPiece piece = Make("FloorPiece", prefabs).AddComponent<FloorPiece>();
        piece.gameObject.AddComponent<MeshCollider>();
        piece.gameObject.AddComponent<MeshRenderer>();
        piece.defaultColor = new Color(0.2f, 0.3f, 0.8f);
        piece.HolePiece = Make("HolePiece", piece.transform);
        piece.HolePiece.tag = Tag.HOLE;
        piece.Explosion = Make("Explosion", piece.transform).AddComponent<ParticleSystem>();
        floors.FloorPiecePrefab = piece;

        floors.HolePiecePrefab = Make("HolePiece", prefabs);
        floors.HolePiecePrefab.tag = Tag.HOLE;
        floors.HolePiecePrefab.AddComponent<Collider>();

        FloorComponent electricity = Make("Electricity", prefabs).AddComponent<FloorComponent>();
        electricity.type = ComponentType.Electricity;
        electricity.gameObject.AddComponent<Collider>();
        // Electricity is the only component prefab. NO_COMPONENT in the weights below has none.
        floors.FloorComponentPrefabs = new List<FloorComponent>() { electricity };

        // One a player level: deeper floors lie further apart and carry electricity more often.
        floors.floorInfo = new List<FloorInfo>();
        // Levels 0 to 3, as many as LaserController has speeds. For example, level 0 gives
        // FloorDistance 3.5 and weights of 4 to 1 against electricity, and level 3 gives 5.0 and 1
        // to 4.
        for (int level = 0; level < 4; level++)
        {
            floors.floorInfo.Add(new FloorInfo()
            {
                FloorDistance = 3.5f + level * 0.5f,
                ComponentWeights = new List<ComponentWeight>()
                {
                    new ComponentWeight() { type = ComponentType.NO_COMPONENT, weight = 4 - level },
                    new ComponentWeight() { type = ComponentType.Electricity, weight = 1 + level }
                }
            });
        }
        return floors;
    }

    private static OverlayManager Overlay(Transform prefabs)
    {
        OverlayManager overlay = Make("Overlay").AddComponent<OverlayManager>();
        overlay.Camera = Make("OverlayCamera", overlay.transform).AddComponent<Camera>();
        overlay.laserDistanceContainer = Make("LaserDistance", overlay.transform);
        overlay.laserDistanceVal = overlay.laserDistanceContainer.AddComponent<TextMeshProUGUI>();

        overlay.scoreBoardManager = Make("ScoreBoard", overlay.transform).AddComponent<ScoreBoardManager>();
        overlay.scoreBoardManager.ScoreControllers = new List<ScoreController>();
        // One ScoreController per type, each starting at "0" with its gold star hidden. Host.Score
        // finds the first controller of a type, so a second one of the same type would never be
        // read.
        foreach (ScoreType type in new[] { ScoreType.Highscore, ScoreType.SessionBest, ScoreType.Currentscore })
        {
            ScoreController score = Make(type.ToString(), overlay.scoreBoardManager.transform).AddComponent<ScoreController>();
            score.type = type;
            score.scoreValue = score.gameObject.AddComponent<TextMeshProUGUI>();
            score.scoreValue.text = "0";
            score.goldStar = Make("GoldStar", score.transform);
            score.goldStar.SetActive(false);
            overlay.scoreBoardManager.ScoreControllers.Add(score);
        }

        MenuManager menu = Make("Menu", overlay.transform).AddComponent<MenuManager>();
        menu.ButtonPrefab = Button(Make("Button", prefabs));
        Color red = new Color(0.7f, 0.15f, 0.1f), yellow = new Color(1f, 0.85f, 0.2f);
        // A local function, so each page gets its own Back instance. MenuManager.Awake adds every
        // ButtonInfo as a key with Dictionary.Add, which throws on a key that is already present.
        ButtonInfo Back() => new ButtonInfo() { Title = "Back", EventName = MenuEvent.OPEN_MENU };
        // Main and Game_Over each hold their own New Game entry. Touch and Drag are the only
        // entries given a ShowcaseColor.
        menu.Pages = new List<MenuPage>()
        {
            Page(menu, MenuPageType.Main,
                new ButtonInfo() { Title = "Continue", EventName = MenuEvent.CLOSE_MENU },
                new ButtonInfo() { Title = "New Game", EventName = MenuEvent.NEW_GAME, Color = red },
                new ButtonInfo() { Title = "History", EventName = MenuEvent.OPEN_HISTORY },
                new ButtonInfo() { Title = "Settings", EventName = MenuEvent.OPEN_SETTINGS },
                new ButtonInfo() { Title = "Quit", EventName = MenuEvent.END_APPLICATION, Color = red }),
            Page(menu, MenuPageType.History, Back()),
            Page(menu, MenuPageType.Settings,
                new ButtonInfo() { Title = "Sound", EventName = MenuEvent.OPEN_SOUND },
                new ButtonInfo() { Title = "Controls", EventName = MenuEvent.OPEN_CONTROLS }, Back()),
            Page(menu, MenuPageType.Sound, Back()),
            Page(menu, MenuPageType.Controls,
                new ButtonInfo() { Title = "Touch", EventName = MenuEvent.SET_TOUCH_MODE, ShowcaseColor = yellow },
                new ButtonInfo() { Title = "Drag", EventName = MenuEvent.SET_DRAG_MODE, ShowcaseColor = yellow }, Back()),
            Page(menu, MenuPageType.Game_Over, new ButtonInfo() { Title = "New Game", EventName = MenuEvent.NEW_GAME, Color = red })
        };
        overlay.menuManager = menu;

        // The pause button sits directly under the overlay, outside every page container, so it is
        // active from the start and FindObjectsOfType, which Host.Button uses, can return it. Its
        // event is set through OverridenEvent, not through a ButtonInfo.
        Button(Make("PauseButton", overlay.transform)).OverridenEvent = MenuEvent.OPEN_MENU;
        return overlay;
    }

    private static MenuPage Page(MenuManager menu, MenuPageType type, params ButtonInfo[] buttons)
    {
        // Pages start hidden, and MenuManager.OpenPage shows them. The buttons are copied into a
        // new list rather than keeping the params array.
        GameObject container = Make(type.ToString(), menu.transform);
        container.SetActive(false);
        return new MenuPage() { PageType = type, Container = container.transform, Buttons = new List<ButtonInfo>(buttons) };
    }

    /// <summary>
    /// Gives the object a 400 by 120 rect, an Image, the FBUIButton, and two children: the title
    /// text and the active icon. This builds both the prefab that MenuManager clones and the pause
    /// button.
    /// </summary>
    private static FBUIButton Button(GameObject button)
    {
        button.AddComponent<RectTransform>().rect = new Rect() { width = 400, height = 120 };
        button.AddComponent<Image>();
        FBUIButton fbButton = button.AddComponent<FBUIButton>();
        fbButton.TitleObj = Make("Title", button.transform).AddComponent<TextMeshProUGUI>();
        fbButton.ActiveIcon = Make("ActiveIcon", button.transform);
        return fbButton;
    }

    private static GameObject Make(string name, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        return gameObject;
    }
}
