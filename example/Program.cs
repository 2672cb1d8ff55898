// The start: plays the Unity engine's part on the stand-in (stubs/). It builds the main menu and a level as their
// scene files would, runs a scripted controller session, and delivers contacts and animation events with SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// No overview: the file's first line of code has no number. Say prints one line of the session's
// transcript to the console.
void Say(string line) { Console.WriteLine(line); }

// 1. The main menu
Menu menu = new Menu();
// The menu scene gets its first frame here, so the Awake, OnEnable and Start of its behaviours run
// in that same frame, followed by Update while Vertical reads -1. The axis returns to 0
// afterwards.
Level.Stick("Vertical", -1f, 1);
Say($"menu: the stick selects {EventSystem.current.currentSelectedGameObject.name}");
// The controller's methods are called straight, not routed through a button click, and no frame
// runs between them.
menu.controller.Options();
menu.controller.ShowControls();
menu.controller.StartGame();
// The stub Animator only records trigger names, so Last gives the most recent one; it throws if no
// trigger was set.
Say($"menu: Start Game plays {menu.fade.triggers.Last()}");
// Stands in for the animation event at the end of the fade clip: every component on the canvas
// with a LoadGame method gets the call.
menu.controller.gameObject.SendMessage("LoadGame");
// requestedScene stays -1 until SceneManager.LoadScene is called.
Say($"menu: the end of the fade asks for scene {SceneManager.requestedScene}");

// 2. Scene 1
Level level = new Level(TaskZoneType.Push);
// This first frame runs every Awake and Start, in creation order, before any input. Each kid finds
// the QueueManager and CS_GameManager.Instance is set, and the later steps rely on both.
Host.Step();
Transform player = level.player.transform, target = level.throwing.throwTarget;
CS_PickupKid pickup = level.player.GetComponent<CS_PickupKid>();
// Gives the names in queue order; the first is the kid that follows the player.
string Line() => "[" + string.Join(", ", level.queue.kidsInLine.Select(k => k.name)) + "]";

// 3. The controller session
Level.Stick("Vertical", 1f, 4);
// With the camera's forward flattened to (0, 0, 1), speed 5 and frames of 0.1 s, PlayerMoveScript
// moves the player 0.5 a frame. Four frames take it from z = 0 to z = 2 if nothing stops it, and
// the objects parented to it keep their offsets.
Say($"stick up: the player walks to {player.position}, facing {player.forward}");
// Each Press runs one frame, and that frame clears the pressed set, so GetButtonDown is true in
// exactly one Update per press.
for (int i = 0; i < 3; i++) Level.Press("B Button");
Say($"B x3: the kids ahead join the line {Line()}");
Level.Press("A Button");
Say($"A: the player holds {pickup.kidBeingHeld.name}");
Level.Press("A Button");
Say($"A: puts it down, holding a kid: {pickup.holdingKid}; line {Line()}");
// Eleven frames take 1.1 off a kid's returnToLineTimer, at 0.1 a frame, so a countdown of up to
// about that length ends here and calls PlaceInLine.
Host.Step(11);
Say($"after its countdown it rejoins the line {Line()}");

// Plays one throw as a player would: press X, steer with the stick, release X, then the throw
// clip's event, the flight, and twelve frames for the landing to take effect.
void Throw(string axis, float value, int frames)
{
    // The kid is read before X is pressed, so the messages name the kid that was first in line at
    // that moment.
    KidNavTest kid = level.queue.GetFirstKidInLine();
    Level.Press("X Button");
    Say($"X: {kid.name} goes to the throw origin {kid.transform.position}, the target appears at {target.position}");
    Level.Stick(axis, value, frames);
    Say($"stick: the target moves to {target.position}, at the max distance: {level.throwing.atMaxTargetDistance}");
    // A release is seen only by the next frame's GetButtonUp; the Step below provides that frame,
    // which then clears the release.
    Host.Release("X Button");
    Host.Step();
    // Stands in for the event in the throw clip: every component on the player with a
    // ThrowKidAnimEvent method receives it.
    level.player.SendMessage("ThrowKidAnimEvent");
    Say($"X released, the throw clip's event: {kid.name} flies off at {kid.GetKidVelocity()}");
    // The kid is moved straight to its landing point, not over several frames; see Level.Fly.
    Level.Fly(kid);
    Host.Step(12);
    Say($"{kid.name} came down at {kid.transform.position}; line {Line()}");
}

for (int i = 0; i < 3; i++)
{
    Throw("Vertical", 1f, 7);
    // GameObject.Find only sees objects active in the hierarchy, so null here means the repeller
    // is no longer active.
    Say($"the tree is hit: hinge limit {level.tree.GetComponent<HingeJoint>().limits.max}, repeller active: {GameObject.Find("KidRepeller") != null}");
}
// Twenty frames give the fall 2 s of game time.
Host.Step(20);
Say($"the tree fell: kinematic: {level.tree.GetComponent<Rigidbody>().isKinematic}, walkable: {GameObject.Find("Walkable").GetComponent<Collider>().enabled}");

// The zone's text sits on its child Text object, which GetComponentInChildren reaches.
TextMeshPro zoneText = level.push.GetComponentInChildren<TextMeshPro>();
// The camera's flattened right is (1, 0, 0), the side where the push zone stands at x = 4.
Throw("Horizontal", 1f, 5);
Say($"push zone: {zoneText.text}, task running: {level.push.IsTaskRunning()}, the rock plays {level.push.animator.triggers.Last()}");
// These two messages stand in for the rock clip's events. CS_BaseTask.EndTask returns the task's
// kids to the line and resets the zone.
level.push.gameObject.SendMessage("PushComplete");
level.push.gameObject.SendMessage("EndTask");
// The host's physics never reports a trigger exit, so one OnTriggerExit is sent per kid, whether
// or not that kid was in the zone.
foreach (KidNavTest kid in level.kids) level.push.gameObject.SendMessage("OnTriggerExit", kid.GetComponent<Collider>());
Say($"the rock clip's events: task running: {level.push.IsTaskRunning()}, zone {zoneText.text}, line {Line()}");

// Horizontal -1 points the other way, toward the trash can at x = -4.
Throw("Horizontal", -1f, 5);
Say($"the trash can is hit: {level.trashCan.heldKid.name} is freed and in line: {level.trashCan.heldKid.isInLine}");

// The host's frame time is 0.1 s times Time.timeScale, so at a scale of 0 every timer counted in
// deltaTime stands still.
Level.Press("Start");
Say($"Start: paused: {level.pause.CheckIfPaused()}, time scale {Time.timeScale}, selected: {EventSystem.current.currentSelectedGameObject.name}");
Level.Press("Start");
Say($"Start: paused: {level.pause.CheckIfPaused()}, time scale {Time.timeScale}");
// WinGame is called directly, with no frame run before the next press.
level.pause.WinGame();
Level.Press("Start");
Say($"the level's end: win screen shown: {level.pause.winScreen.activeSelf}, Start does nothing: paused {level.pause.CheckIfPaused()}");

// The main menu as its scene holds it.
public class Menu
{
    public CS_MainMenuController controller;
    public Animator fade;
    public Button startButton;

    /// <summary>
    /// Builds the menu's objects in scene order. The EventSystem comes first; its constructor makes
    /// it EventSystem.current, which Button.Select uses.
    /// </summary>
    public Menu()
    {
        Host.NewScene();
        EventSystem events = Level.Make("EventSystem").AddComponent<EventSystem>();
        GameObject canvas = Level.Make("MainMenu");
        fade = canvas.AddComponent<Animator>();
        canvas.AddComponent<AudioSource>();
        controller = canvas.AddComponent<CS_MainMenuController>();
        startButton = Level.Make("StartGameButton", parent: canvas.transform).AddComponent<Button>();
        // The fields are set by name through Host.Set, which throws MissingFieldException for a
        // name that matches no field.
        Level.Add<CS_SelectOnInput>(canvas, "eventSystem", events, "selectedButton", startButton.gameObject);
    }
}

// Scene 1, a small level, as its scene file holds it: the kids' layers are 9 (lost), 10 (in line), 11 (in a tree).
public class Level
{
    public GameObject player;
    public QueueScript queue;
    public CS_Throwing throwing;
    public CS_PauseMenu pause;
    public CinemachineTargetGroup cameraGroup;
    public List<KidNavTest> kids = new List<KidNavTest>();
    public CS_KnockOverTree tree;
    public CS_PushTask push;
    public CS_TrashCan trashCan;

    /// <summary>
    /// Builds scene 1 object by object and sets serialized fields through Add, in an order where
    /// each object a field refers to already exists.
    /// </summary>
    public Level(params TaskZoneType[] abilities)
    {
        Host.NewScene();
        GameObject cam = Make("Main Camera", new Vector3(0f, 10f, -10f));
        // The stub's Camera.main looks for this tag, and PlayerMoveScript.Start reads Camera.main.
        cam.tag = "MainCamera";
        // The camera looks down at 45 degrees along +z, so its forward, flattened onto the ground,
        // is (0, 0, 1) and its right is (1, 0, 0).
        cam.transform.rotation = Quaternion.LookRotation(new Vector3(0f, -1f, 1f));
        cam.AddComponent<Camera>();
        EventSystem events = Make("EventSystem").AddComponent<EventSystem>();
        player = Make("Player", new Vector3(0f, 1.58f, 0f));
        // The name is fixed, because KidNavTest.Start finds the queue with
        // GameObject.Find("QueueManager").
        queue = Add<QueueScript>(Make("QueueManager"), "player", player.transform);
        cameraGroup = Make("TargetGroup").AddComponent<CinemachineTargetGroup>();
        // The field is a List<TaskZoneType>, so the params array is converted first;
        // FieldInfo.SetValue rejects a value of another type with ArgumentException.
        Add<CS_GameManager>(Make("GameManager"), "abilities", abilities.ToList(), "cameraTargetGroup", cameraGroup);

        // These are world positions: Make sets each one before the parent, and SetParent keeps the
        // world position. So KidHoldPosition ends 0.6 ahead of the player, ThrowOrigin 0.5 above
        // it, and all four move with it.
        Make("KidHoldPosition", new Vector3(0f, 1.58f, 0.6f), player.transform);
        Make("TargetSpawnPoint", new Vector3(0f, 0f, 3f), player.transform);
        Transform origin = Make("ThrowOrigin", new Vector3(0f, 2.08f, 0f), player.transform).transform;
        Transform target = Make("ThrowTarget", new Vector3(0f, 0f, 3f), player.transform).transform;
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        player.AddComponent<LineRenderer>();
        player.AddComponent<PlayerMoveScript>();
        // Layer 9 gives the mask 1 << 9 = 512 and layer 10 gives 1024. The cast is needed because
        // the fields are LayerMask and SetValue does not apply the implicit conversion.
        Add<CS_PickupKid>(player, "lostChildren", (LayerMask)(1 << 9), "kidsInLine", (LayerMask)(1 << 10));
        Add<CS_PlayerKidSearch>(player, "lostChildMask", (LayerMask)(1 << 9));
        throwing = Add<CS_Throwing>(player, "throwTarget", target, "throwOrigin", origin, "throwSounds", new[] { new AudioClip() });

        GameObject canvas = Make("Canvas");
        GameObject menu = Make("PauseMenu", parent: canvas.transform);
        GameObject panel = Make("PausePanel", parent: menu.transform);
        Button resume = Make("ResumeButton", parent: panel.transform).AddComponent<Button>();
        Add<CS_SelectOnInput>(menu, "eventSystem", events, "selectedButton", resume.gameObject);
        pause = Add<CS_PauseMenu>(canvas, "pauseMenu", menu, "pausePanel", panel, "areYouSurePanel", Make("AreYouSurePanel", parent: menu.transform),
            "winScreen", Make("WinScreen", parent: canvas.transform), "throwScript", throwing, "resumeButton", resume);
        // CS_Throwing and CS_PauseMenu refer to each other, so this field is set only after both
        // exist.
        Host.Set(throwing, "pauseScript", pause);

        // Three kids stand in a row ahead of the player at z = 4 to 5, and the fourth stands to
        // its left and behind; all start on layer 9.
        foreach (Vector3 spot in new[] { new Vector3(0f, 0.8f, 4f), new Vector3(0f, 0.8f, 4.5f), new Vector3(0f, 0.8f, 5f), new Vector3(-1.5f, 0.8f, 1.5f) })
        {
            // Kids are named Kid1 to Kid4, from the count taken before each add.
            kids.Add(Kid("Kid" + (kids.Count + 1), spot, 9));
        }

        GameObject treeObject = Make("Tree", new Vector3(0f, 0f, 10f));
        // The tree's own collider is a trigger at (0, 0, 10), so Fly sends it OnTriggerEnter when
        // a kid lands within 1 of that point. The trunk's collider, 3 above the ground, is out of
        // that reach.
        treeObject.AddComponent<Collider>().isTrigger = true;
        treeObject.AddComponent<HingeJoint>();
        treeObject.AddComponent<AudioSource>();
        GameObject walkable = Make("Walkable", new Vector3(0f, 0f, 14f));
        walkable.AddComponent<MeshRenderer>();
        // The collider starts disabled, and the stub's physics queries skip disabled colliders.
        walkable.AddComponent<Collider>().enabled = false;
        // Field names are written as the script declares them, since Host.Set matches them
        // exactly.
        tree = Add<CS_KnockOverTree>(treeObject, "kidWalkable", new[] { walkable }, "kidRepeler", Make("KidRepeller", new Vector3(0f, 0f, 12f)),
            "treeBody", treeObject.AddComponent<Rigidbody>(), "treeColliders", new[] { Make("Trunk", new Vector3(0f, 3f, 10f), treeObject.transform).AddComponent<Collider>() },
            "hitParticle", Particle(), "landParticle", Particle(), "particleTransform", treeObject.transform);
        tree.sounds = new[] { new AudioClip(), new AudioClip(), new AudioClip() };

        push = TaskZone<CS_PushTask>(new Vector3(4f, 0f, 5f));
        // Places two spots at (4, 0, 6) and (5, 0, 6), as children of the zone.
        push.pushSpot = Spots(push, 2);
        push.animator = push.gameObject.AddComponent<Animator>();

        GameObject can = Make("TrashCan", new Vector3(-4f, 0f, 5f));
        can.AddComponent<Collider>();
        can.AddComponent<Animator>();
        can.AddComponent<AudioSource>();
        // The can's collider is not a trigger, so a kid landing within 1 of (-4, 0, 5) makes Fly
        // send the can OnCollisionEnter.
        can.AddComponent<Rigidbody>().isKinematic = true;
        // TrashKid sits on layer 0, outside both the lost mask (512) and the line mask (1024).
        trashCan = Add<CS_TrashCan>(can, "spawnPoint", Make("SpawnPoint", new Vector3(-4f, 0.8f, 6f), can.transform).transform, "particle", Particle(),
            "heldKid", Kid("TrashKid", new Vector3(-4f, 0.8f, 5f), 0), "successAS", can.AddComponent<AudioSource>());
    }

    public static void Press(string button)
    {
        Host.Press(button);
        Host.Step();
    }

    /// <summary>
    /// The axis holds its value for the given number of frames, then goes back to rest at 0.
    /// </summary>
    public static void Stick(string axis, float value, int frames)
    {
        Host.SetAxis(axis, value);
        Host.Step(frames);
        Host.SetAxis(axis, 0f);
    }

    public static GameObject Make(string name, Vector3 position = default, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        g.transform.position = position;
        g.transform.parent = parent;
        return g;
    }

    // Adds a component and sets its serialized fields, given as name, value pairs.
    public static T Add<T>(GameObject g, params object[] fields) where T : Component
    {
        T component = g.AddComponent<T>();
        // Reads the params two at a time. An odd count throws IndexOutOfRangeException at the last
        // name, and a name that is not a string throws InvalidCastException.
        for (int i = 0; i < fields.Length; i += 2) Host.Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    public static KidNavTest Kid(string name, Vector3 position, int layer)
    {
        GameObject g = Make(name, position);
        g.tag = "Kid";
        g.layer = layer;
        g.AddComponent<NavMeshAgent>();
        g.AddComponent<Rigidbody>();
        g.AddComponent<Collider>();
        g.AddComponent<Animator>();
        g.AddComponent<AudioSource>();
        return g.AddComponent<KidNavTest>();
    }

    // A prefab: inactive, only instantiated.
    public static ParticleSystem Particle()
    {
        ParticleSystem particle = Make("Particle").AddComponent<ParticleSystem>();
        // The object is inactive, so GameObject.Find skips it; the stub's Instantiate makes a new,
        // active object from it.
        particle.gameObject.SetActive(false);
        return particle;
    }

    // A task zone: its trigger, its text, CS_TaskZone and the task.
    public static T TaskZone<T>(Vector3 position) where T : CS_BaseTask
    {
        // Named after the task type, so the push zone's object is called CS_PushTask.
        GameObject g = Make(typeof(T).Name, position);
        g.AddComponent<Collider>().isTrigger = true;
        Make("Text", position, g.transform).AddComponent<TextMeshPro>();
        g.AddComponent<CS_TaskZone>();
        return g.AddComponent<T>();
    }

    public static List<Transform> Spots(Component parent, int count)
    {
        // Spot i sits at the parent's position plus (i, 0, 1).
        return Enumerable.Range(0, count).Select(i => Make("Spot" + i, parent.transform.position + new Vector3(i, 0f, 1f), parent.transform).transform).ToList();
    }

    // The host's physics: flies a launched kid under gravity down to the ground (y = 0), delivers OnTriggerEnter to the
    // trigger it came down in (OnCollisionEnter to a solid one), then the landing collision to the kid.
    public static void Fly(KidNavTest kid)
    {
        Vector3 start = kid.transform.position, velocity = kid.GetKidVelocity();
        // The time to reach the ground is the positive root of start.y + v.y t + g t²/2 = 0. For
        // example, from the throw origin's height of 2.08 with no vertical speed, t = sqrt(2 ×
        // 2.08 / 9.81) ≈ 0.65 s.
        float g = Physics.gravity.y, time = (-velocity.y - Mathf.Sqrt(velocity.y * velocity.y - 2f * g * start.y)) / g;
        // The landing point is start + v t + g t²/2, which puts y at 0.
        kid.transform.position = start + velocity * time + Physics.gravity * (time * time / 2f);
        Collider self = kid.GetComponent<Collider>();
        // Mask -1 takes every layer. Colliders count as points, so a target's transform must lie
        // within 1 of the landing point.
        foreach (Collider c in Physics.OverlapSphere(kid.transform.position, 1f, -1))
        {
            // A trigger receives the kid's collider; a solid collider receives a Collision holding
            // the kid's collider and the kid's flight direction as the normal.
            if (c != self) c.gameObject.SendMessage(c.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", c.isTrigger ? self : Hit(self, velocity.normalized));
        }
        // The kid's own landing has an upward normal (y = 1 > 0.5), so KidNavTest.OnCollisionEnter
        // clears isThrown if it was set.
        kid.gameObject.SendMessage("OnCollisionEnter", Hit(null, Vector3.up));
    }

    public static Collision Hit(Collider other, Vector3 normal)
    {
        return new Collision { collider = other, contacts = new[] { new ContactPoint { normal = normal } } };
    }
}
