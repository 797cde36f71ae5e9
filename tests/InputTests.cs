/*
 * Feeds touches to the engine frame by frame. Each test starts offline with a main camera at z =
 * -10, and its controls get 2 × 2 box colliders. Touches are placed at the screen points the
 * camera projects from those controls' world positions.
 */
using UnityEngine;
using Xunit;

/// <summary>Touches fed to the engine, reaching the event pads and the GUI controls.</summary>
public class InputTests
{
    readonly Camera cam;

    public InputTests()
    {
        GameHost.Start();
        GameObject camera = new GameObject("Camera");
        // The MainCamera tag lets it be found as Camera.main.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        cam = camera.AddComponent<Camera>();
    }

    static T Control<T>(string name, Vector3 position) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        return go.AddComponent<T>();
    }

    /// <summary>Down on one frame, up on the next.</summary>
    void Tap(Component target, int finger = 0)
    {
        Vector3 p = cam.WorldToScreenPoint(target.transform.position);
        Vector2 at = new Vector2(p.x, p.y);
        Engine.SetTouches(new Touch(finger, at, TouchPhase.Began));
        Engine.Frame();
        Engine.SetTouches(new Touch(finger, at, TouchPhase.Ended));
        Engine.Frame();
        // Clears the touches, so later frames start with no finger down.
        Engine.SetTouches();
    }

    [Fact]
    public void InputGameCountsPadTapsIntoASpeedOverItsWindowAndSeesTheActionButton()
    {
        Application.targetFrameRate = 60;
        InputGame input = new GameObject("InputGame").AddComponent<InputGame>();
        input.buttonA = Control<exSprite>("A", new Vector3(-3f, -3f, 0f));
        input.buttonB = Control<exSprite>("B", new Vector3(3f, -3f, 0f));
        input.buttonC = Control<exSprite>("C", new Vector3(0f, 2f, 0f));
        // After one frame, GetInstance returns this InputGame.
        Engine.Frame();
        Assert.Same(input, InputGame.GetInstance());

        // Disabled until the event enables it.
        Tap(input.buttonA);
        Assert.Equal(0f, input.GetTapsSpeed());

        // SetTimeCount(1f) sets the 1 s window that the RunSeconds(1.1f) check at the end relies
        // on.
        input.SetTimeCount(1f);
        input.Enable();
        Tap(input.buttonA);
        Tap(input.buttonB);
        Tap(input.buttonA);
        Tap(input.buttonA);
        // Four taps on A and B within the window give 4 × 1.13, so each counted tap adds 1.13
        // here.
        Assert.Equal(4 * 1.13f, input.GetTapsSpeed(), 3);

        // A held pad counts once; a touch off the pads counts nothing.
        Vector3 held = cam.WorldToScreenPoint(input.buttonB.transform.position);
        // Finger 1 holds B for one Began frame and five Stationary frames, then a touch at screen
        // point (1, 1) hits no pad. The speed rises by one tap, from 4 to 5 × 1.13.
        Engine.SetTouches(new Touch(1, new Vector2(held.x, held.y), TouchPhase.Began));
        Engine.Frame();
        Engine.SetTouches(new Touch(1, new Vector2(held.x, held.y), TouchPhase.Stationary));
        Engine.Frames(5);
        Engine.SetTouches(new Touch(1, new Vector2(1f, 1f), TouchPhase.Began));
        Engine.Frame();
        Engine.SetTouches();
        Assert.Equal(5 * 1.13f, input.GetTapsSpeed(), 3);

        Vector3 c = cam.WorldToScreenPoint(input.buttonC.transform.position);
        // C is the action button: GetActionClicked is true on the frame its touch begins and false
        // after it ends. It adds nothing to the tap speed.
        Engine.SetTouches(new Touch(0, new Vector2(c.x, c.y), TouchPhase.Began));
        Engine.Frame();
        Assert.True(input.GetActionClicked());
        Engine.SetTouches(new Touch(0, new Vector2(c.x, c.y), TouchPhase.Ended));
        Engine.Frame();
        Assert.False(input.GetActionClicked());
        Assert.Equal(5 * 1.13f, input.GetTapsSpeed(), 3);

        // Taps older than the window no longer count.
        Engine.RunSeconds(1.1f);
        // 1.1 s passes the 1 s window, so every earlier tap has expired.
        Assert.Equal(0f, input.GetTapsSpeed());
    }

    [Fact]
    public void TouchesReachTheControlUnderTheFingerThroughInputHandler()
    {
        Assert.NotNull(Blackboard.Instance);
        SpriteButton sprite = Control<SpriteButton>("Sprite", new Vector3(-3f, 0f, 0f));
        MeshButton mesh = Control<MeshButton>("Mesh", new Vector3(0f, 0f, 0f));
        GameObject toggleObject = new GameObject("Toggle");
        // The toggle's object stays inactive while its collider, button and two states are set, so
        // the button wakes only once its states are in place.
        toggleObject.active = false;
        toggleObject.transform.position = new Vector3(3f, 0f, 0f);
        toggleObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        ToggleSpriteButton toggle = toggleObject.AddComponent<ToggleSpriteButton>();
        toggle.buttonStates = new SpriteInfo[] { new SpriteInfo { name = "on" }, new SpriteInfo { name = "off" } };
        toggleObject.active = true;

        string touched = "";
        sprite.onTouch += (info, sender) => touched += "sprite:" + sender.name + " ";
        mesh.onTouch += (info, button) => touched += "mesh:" + button.name + " ";
        toggle.onTouch += (info, sender) => touched += "toggle:" + sender.name + " ";
        // One frame lets the three buttons start before they are tapped.
        Engine.Frame();

        Tap(sprite);
        // Finger 3 shows that a touch with a non-zero id is handled the same way.
        Tap(mesh, 3);
        Tap(toggle);
        Assert.Equal("sprite:Sprite mesh:Mesh toggle:Toggle ", touched);
        // The tap moved the toggle to its second state.
        Assert.Equal(1, toggle.currentStateIndex);

        // A touch that ends away from its control cancels it.
        Vector3 p = cam.WorldToScreenPoint(mesh.transform.position);
        // The touch begins on the mesh button and ends at (1, 1); nothing is added, as the
        // unchanged string below shows.
        Engine.SetTouches(new Touch(0, new Vector2(p.x, p.y), TouchPhase.Began));
        Engine.Frame();
        Engine.SetTouches(new Touch(0, new Vector2(1f, 1f), TouchPhase.Ended));
        Engine.Frame();
        Engine.SetTouches();

        // While disabled through Enable, neither button reports its tap; once re-enabled, the
        // sprite button reports again.
        sprite.Enable = false;
        mesh.Enable = false;
        Tap(sprite);
        Tap(mesh);
        Assert.Equal("sprite:Sprite mesh:Mesh toggle:Toggle ", touched);
        sprite.Enable = true;
        Tap(sprite);
        Assert.Equal("sprite:Sprite mesh:Mesh toggle:Toggle sprite:Sprite ", touched);
    }
}
