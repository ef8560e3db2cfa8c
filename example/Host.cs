using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

// Does Unity's part for the scene that Scene builds: runs its frames and hands on the player's input and the
// engine's messages, one command at a time. The stand-in has no collision detection, so the commands hand on the
// collisions and triggers; a piece that holds under a landing ball stops it, and a hole lets it fall again.
public class Host
{
    public GameManager Game { get; }
    public bool Quit { get; private set; }

    // wire changes the scene before its first frame.
    public Host(Action<GameManager> wire = null)
    {
        Game = Scene.Build();
        wire?.Invoke(Game);
        Application.quitting += () => Quit = true;
        Engine.Step();
    }

    // Hands on one command, runs the frame that follows, and returns the status line.
    public string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float value = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : 0;
        PlayerManager player = Game.playerManager;
        switch (words.FirstOrDefault())
        {
            case "frames":
                for (int i = 1; i < value; i++) Engine.Step();
                break;
            case "press":
            case "hold":
            case "release":
                Input.ButtonDown = words[0] == "press";
                Input.ButtonHeld = words[0] != "release";
                Input.ButtonUp = words[0] == "release";
                Input.mousePosition = new Vector3(value, Screen.height / 2f);
                break;
            case "click":
                Game.floorManager.ActiveFloors[0].FloorPieces[(int)value].gameObject.SendMessage("OnMouseDown");
                break;
            case "land":
                FloorPiece piece = FloorBelow().FloorPieces.First(p => p.IsActive());
                piece.gameObject.SendMessage("OnCollisionEnter", new Collision() { relativeVelocity = player.RBody.velocity, rigidbody = player.RBody });
                if (piece.IsActive()) player.RBody.isKinematic = true;
                break;
            case "zap":
                FloorComponent electricity = UnityEngine.Object.FindObjectsOfType<FloorComponent>().First(c => c.type == ComponentType.Electricity);
                electricity.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
                break;
            case "hole":
                player.gameObject.SendMessage("OnTriggerStay", FloorBelow().HolePieces[0].GetComponent<Collider>());
                player.RBody.isKinematic = !player.Alive;
                break;
            case "button":
                FBUIButton button = Button(words[1]);
                PointerEventData pointer = new PointerEventData();
                button.OnPointerDown(pointer);
                button.OnPointerUp(pointer);
                button.OnPointerClick(pointer);
                break;
            default:
                return "commands: frames N, press X, hold X, release X, click P, land, zap, hole, button EVENT";
        }
        Engine.Step();
        return Status();
    }

    public string Status()
    {
        PlayerManager player = Game.playerManager;
        MenuPage page = Game.overlayManager.menuManager.ActivePage;
        return $"state={Game.State} page={(page == null ? "none" : page.PageType.ToString())} alive={player.Alive}"
            + $" score={Score(ScoreType.Currentscore)} best={Score(ScoreType.SessionBest)} high={Score(ScoreType.Highscore)}"
            + $" laser={Game.overlayManager.laserDistanceVal.text} level={player.PlayerLevelIndex} floors={Game.floorManager.ActiveFloors.Count}"
            + $" angle={player.transform.eulerAngles.y.ToString("0.0", CultureInfo.InvariantCulture)} mode={player.ControlMode}";
    }

    // The visible button that dispatches this event.
    public FBUIButton Button(string eventName)
    {
        PropertyInfo buttonEvent = typeof(FBUIButton).GetProperty("Event", BindingFlags.Instance | BindingFlags.NonPublic);
        return UnityEngine.Object.FindObjectsOfType<FBUIButton>().First(button => (string)buttonEvent.GetValue(button) == eventName);
    }

    // The highest floor below the ball.
    public FloorController FloorBelow()
    {
        return Game.floorManager.ActiveFloors.First(floor => floor.transform.position.y < Game.playerManager.Ball.transform.position.y);
    }

    private string Score(ScoreType type)
    {
        return Game.overlayManager.scoreBoardManager.ScoreControllers.Find(score => score.type == type).scoreValue.text;
    }
}
