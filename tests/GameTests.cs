/*
 * Integration tests drive the menu and level scenes through the Host loop. Each frame lasts 0.1 s
 * times Time.timeScale, so "Step(10)" covers one second of play. Helpers build a Level, then step
 * once so every behaviour gets its Awake, OnEnable and Start before any input arrives. Each test
 * then presses buttons or pushes sticks and asserts on positions, line order, layers, animator
 * triggers and Time.timeScale. The engine's statics are shared, so the tests must not run in
 * parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Polybrush;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The scenes are the start's (example/), on the stand-in engine; the engine's state is shared, so the tests run in turn.
public class GameTests
{
    /// <summary>
    /// Compares positions within a straight-line distance of 0.01, which allows for float rounding
    /// in transforms and normalised vectors. The message shows both vectors when the check fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{expected} != {actual}"); }
    static NavMeshAgent Agent(KidNavTest kid) => kid.GetComponent<NavMeshAgent>();

    /// <summary>
    /// The single step runs Awake and Start on every behaviour in the new scene. Tests can then
    /// read fields those methods set, such as Camera.main, which PlayerMoveScript.Start caches.
    /// </summary>
    static Level Build(params TaskZoneType[] abilities)
    {
        Level level = new Level(abilities);
        Host.Step();
        return level;
    }

    [Fact]
    public void MainMenuStartsTheGameOnceAndQuits()
    {
        Menu menu = new Menu();
        Host.Step();
        // The second StartGame must not add another fade trigger, and the QuitGame that follows
        // must not quit once a start is under way.
        menu.controller.StartGame();
        menu.controller.StartGame();
        menu.controller.QuitGame();
        Assert.Equal(new[] { "FadeOut" }, menu.fade.triggers);
        Assert.False(Application.quitRequested);
        // LoadGame is sent by name, so it reaches a method of any access on the controller's
        // components. It only records build index 1 in SceneManager.requestedScene; no scene is
        // actually loaded.
        menu.controller.gameObject.SendMessage("LoadGame");
        Assert.Equal(1, SceneManager.requestedScene);

        // A fresh menu that has not been started does quit when asked.
        menu = new Menu();
        Host.Step();
        menu.controller.QuitGame();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SelectOnInputSelectsItsButtonWhenEnabledAndOnceOnTheStick()
    {
        Menu menu = new Menu();
        Host.Step();
        Assert.Same(menu.startButton.gameObject, EventSystem.current.currentSelectedGameObject);
        // The selection is cleared before each push, so the assertion shows whether the push
        // selected the button again. The first horizontal push reselects the start button; the
        // second leaves nothing selected.
        EventSystem.current.SetSelectedGameObject(null);
        Level.Stick("Horizontal", 1f, 1);
        Assert.Same(menu.startButton.gameObject, EventSystem.current.currentSelectedGameObject);
        EventSystem.current.SetSelectedGameObject(null);
        Level.Stick("Horizontal", 1f, 1);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void StartPausesAndResumesButNotWhileAimingNorAfterTheWin()
    {
        Level level = Build();
        // Clearing the selection shows that pausing selects the ResumeButton itself.
        EventSystem.current.SetSelectedGameObject(null);
        Level.Press("Start");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(level.pause.pausePanel.activeInHierarchy);
        Assert.Equal("ResumeButton", EventSystem.current.currentSelectedGameObject.name);
        Level.Press("Start");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(level.pause.pauseMenu.activeSelf);

        // With a kid in line, holding X enters aim mode, and Start is then ignored.
        level.kids[0].PlaceInLine();
        Level.Press("X Button");
        Level.Press("Start");
        Assert.False(level.pause.CheckIfPaused());

        level.pause.WinGame();
        Assert.True(level.pause.winScreen.activeSelf);
        // After the win screen is shown, timeScale is 0 after Start, and the pause menu does not
        // bring it back to 1.
        Level.Press("Start");
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void TheStickMovesThePlayerRelativeToTheCameraUntilHeld()
    {
        Level level = Build();
        Transform player = level.player.transform;
        // The camera looks along (1, -1, 0). Flattening its forward to the ground gives (1, 0, 0),
        // so the Vertical axis drives the player along +x.
        Camera.main.transform.rotation = Quaternion.LookRotation(new Vector3(1f, -1f, 0f));
        Level.Stick("Vertical", 1f, 1);
        // One frame moves the player by direction (1,0,0), times the axis value 1, times speed,
        // times Time.deltaTime 0.1. That makes 0.5 along x, which fits the default speed of 5. The
        // height 1.58 is unchanged because the move is flat. The player then faces its move
        // direction.
        Near(new Vector3(0.5f, 1.58f, 0f), player.position);
        Near(Vector3.right, player.forward);
        level.player.GetComponent<PlayerMoveScript>().SetCanMove(false);
        // With canMove false, Update returns before computing a step, so a frame leaves the
        // position unchanged.
        Host.Step();
        Near(new Vector3(0.5f, 1.58f, 0f), player.position);
    }

    [Fact]
    public void BPutsTheLostKidAheadInLineButNotOneBehind()
    {
        Level level = Build();
        // The player stands 2 units from the origin along z. B adds kids[0] to the line and puts
        // it on layer 10.
        level.player.transform.position = new Vector3(0f, 1.58f, 2f);
        Level.Press("B Button");
        Assert.Equal(new[] { level.kids[0] }, level.queue.kidsInLine);
        Assert.Equal(10, level.kids[0].gameObject.layer);

        // Turned to face -z, another B press adds no kid.
        level.player.transform.rotation = Quaternion.LookRotation(new Vector3(0f, 0f, -1f));
        Level.Press("B Button");
        Assert.Single(level.queue.kidsInLine);
    }

    [Fact]
    public void KidsFollowInOrderAndTheLineClosesItsGap()
    {
        Level level = Build();
        List<KidNavTest> kids = level.kids;
        Assert.Null(level.queue.GetFirstKidInLine());
        kids.Take(3).ToList().ForEach(kid => kid.PlaceInLine());
        // After one frame the first kid's agent heads for the player, and each later kid heads for
        // the kid ahead of it.
        Host.Step();
        Near(level.player.transform.position, Agent(kids[0]).destination);
        Near(kids[0].transform.position, Agent(kids[1]).destination);

        // When a middle kid leaves, the next kid retargets to the one that was ahead of the gap,
        // and the kid that left goes back to layer 9.
        kids[1].RemoveFromLine();
        Host.Step();
        Assert.Equal(new[] { kids[0], kids[2] }, level.queue.kidsInLine);
        Near(kids[0].transform.position, Agent(kids[2]).destination);
        Assert.Equal(9, kids[1].gameObject.layer);
    }

    [Fact]
    public void APicksUpTheNearestKidAndPutsItDownToRejoinTheLine()
    {
        Level level = Build();
        CS_PickupKid pickup = level.player.GetComponent<CS_PickupKid>();
        KidNavTest kid = level.kids[3];
        // In throw mode, A picks nothing up.
        level.throwing.kidThrowMode = true;
        Level.Press("A Button");
        Assert.False(pickup.holdingKid);
        level.throwing.kidThrowMode = false;

        // Timer 0.5 with Step(10): the kid is still out of line just after being put down, and
        // back in line one second later.
        kid.returnToLineTimer = 0.5f;
        Level.Press("A Button");
        Assert.Same(kid, pickup.kidBeingHeld);
        Assert.Equal("KidHoldPosition", kid.transform.parent.name);
        Host.Step(10);
        Level.Press("A Button");
        Assert.False(pickup.holdingKid);
        Assert.False(kid.isInLine);
        Host.Step(10);
        Assert.True(kid.isInLine);

        // This press finds no kid to take. Once the kid is moved to (0, 0.8, 0.5), the next press
        // takes it, and taking it empties the line.
        Level.Press("A Button");
        Assert.False(pickup.holdingKid);
        kid.transform.position = new Vector3(0f, 0.8f, 0.5f);
        Level.Press("A Button");
        Assert.Same(kid, pickup.kidBeingHeld);
        Assert.Empty(level.queue.kidsInLine);
    }

    [Fact]
    public void XThrowsTheFrontKidOntoTheTarget()
    {
        Level level = Build();
        Transform target = level.throwing.throwTarget;
        // With nobody in line, X does not enter throw mode.
        Level.Press("X Button");
        Assert.False(level.throwing.kidThrowMode);

        KidNavTest kid = level.kids[0];
        kid.PlaceInLine();
        Level.Press("X Button");
        Near(level.throwing.throwOrigin.position, kid.transform.position);
        Assert.True(target.gameObject.activeSelf);
        Assert.Equal(0, level.cameraGroup.FindMember(target));
        // Ten frames of forward stick push the target to its limit, which is 8 units along z.
        Level.Stick("Vertical", 1f, 10);
        Assert.True(level.throwing.atMaxTargetDistance);
        Near(new Vector3(0f, 0f, 8f), target.position);

        // Releasing X takes the target out of the camera group. The throw itself happens only when
        // the animation event message arrives.
        Host.Release("X Button");
        Host.Step();
        Assert.Equal(-1, level.cameraGroup.FindMember(target));
        level.player.SendMessage("ThrowKidAnimEvent");
        Vector3 start = kid.transform.position, velocity = kid.GetKidVelocity();
        // This checks the launch velocity by projectile motion. The time to cover the z gap at
        // constant horizontal speed is put into start + v t + g t^2 / 2, which must land on the
        // target.
        float time = (target.position.z - start.z) / velocity.z;
        Near(target.position, start + velocity * time + Physics.gravity * (time * time / 2f));
        Assert.True(kid.isThrown);
        Assert.True(kid.GetComponent<Animator>().GetBool("IsFlailing"));

        level.kids[1].PlaceInLine();
        Level.Press("X Button");
        Assert.False(level.throwing.kidThrowMode);
    }

    [Fact]
    public void ALandedKidRejoinsTheLineUnlessAZoneKeepsIt()
    {
        Level level = Build();
        KidNavTest kid = level.kids[0], kept = level.kids[1];
        foreach (KidNavTest k in new[] { kid, kept })
        {
            // Both kids are freed and launched. Only kept is added to the push zone before they
            // land.
            k.GetFreed(0.75f);
            k.LaunchKid(new Vector3(0f, 5f, 5f));
        }
        level.push.GetComponent<CS_TaskZone>().AddKidToZone(kept);
        Host.Step(10);
        // A hit with a forward normal, such as a wall, leaves the kid in flight and out of line.
        kid.gameObject.SendMessage("OnCollisionEnter", Level.Hit(null, Vector3.forward));
        Assert.True(kid.isThrown);
        Assert.False(kid.isInLine);

        // A hit with an upward normal lands the kids. Eight frames later the free kid has rejoined
        // the line, but the one held by the zone has not.
        foreach (KidNavTest k in new[] { kid, kept }) k.gameObject.SendMessage("OnCollisionEnter", Level.Hit(null, Vector3.up));
        Host.Step(8);
        Assert.True(kid.isInLine);
        Assert.False(kept.isInLine);
    }

    [Fact]
    public void ThreeThrownKidsFellTheTree()
    {
        Level level = Build();
        HingeJoint hinge = level.tree.GetComponent<HingeJoint>();
        Collider kid = level.kids[0].GetComponent<Collider>();
        // A kid that was not launched does not move the hinge limit.
        level.tree.gameObject.SendMessage("OnTriggerEnter", kid);
        Assert.Equal(0f, hinge.limits.max);

        // Each launched hit raises the hinge's max limit in turn, to 4, then 10, then 80 degrees.
        // Each hit also cuts the kid's velocity from (0,0,5) to (0,0,1).
        foreach (float limit in new[] { 4f, 10f, 80f })
        {
            level.kids[0].LaunchKid(new Vector3(0f, 0f, 5f));
            level.tree.gameObject.SendMessage("OnTriggerEnter", kid);
            Assert.Equal(limit, hinge.limits.max);
            Near(new Vector3(0f, 0f, 1f), level.kids[0].GetKidVelocity());
        }
        // Once the tree falls, its trunk collider is disabled, the walkable collider is enabled,
        // and KidRepeller is gone.
        Assert.False(level.tree.transform.Find("Trunk").GetComponent<Collider>().enabled);
        Assert.True(GameObject.Find("Walkable").GetComponent<Collider>().enabled);
        Assert.Null(GameObject.Find("KidRepeller"));
        // The tree stays non-kinematic for 15 frames and is kinematic by frame 21.
        Host.Step(15);
        Assert.False(level.tree.GetComponent<Rigidbody>().isKinematic);
        Host.Step(6);
        Assert.True(level.tree.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void AThrownKidFreesTheKidInTheTrashCanOnce()
    {
        Level level = Build();
        KidNavTest held = level.trashCan.heldKid;
        Collision hit = Level.Hit(level.kids[0].GetComponent<Collider>(), Vector3.forward);
        // A kid that was not launched causes no animator trigger.
        level.trashCan.gameObject.SendMessage("OnCollisionEnter", hit);
        Assert.Empty(level.trashCan.GetComponent<Animator>().triggers);

        level.kids[0].LaunchKid(Vector3.forward);
        // A launched kid frees the held kid to the spawn point. A second hit adds no trigger, and
        // 11 frames later the freed kid is in line.
        level.trashCan.gameObject.SendMessage("OnCollisionEnter", hit);
        Near(level.trashCan.spawnPoint.position, held.transform.position);
        level.trashCan.gameObject.SendMessage("OnCollisionEnter", hit);
        Assert.Single(level.trashCan.GetComponent<Animator>().triggers);
        Host.Step(11);
        Assert.True(held.isInLine);
    }

    [Fact]
    public void TreesHoldTheirKidUntilReleased()
    {
        Level level = Build();
        GameObject tree = Level.Make("ChildTree", new Vector3(5f, 0f, 0f));
        Transform spot = Level.Make("ChildPosition", new Vector3(5f, 3f, 0f), tree.transform).transform;
        CS_ChildTree childTree = tree.AddComponent<CS_ChildTree>();
        KidNavTest kid = childTree.kidStuckInTree = level.kids[0];
        // Level.Add sets childPosition before the step, so Start finds it. The kid in the tree is
        // parked at the spot, on layer 11, with its agent disabled.
        CS_NewKidTree newKidTree = Level.Add<CS_NewKidTree>(tree, "childPosition", spot);
        newKidTree.kidStuckInTree = level.kids[1];
        Host.Step();
        Assert.Same(spot, kid.transform.parent);
        Near(spot.position, kid.transform.position);
        Assert.Equal(11, kid.gameObject.layer);
        Assert.False(Agent(kid).enabled);
        Assert.True(level.kids[1].stuckInTree);

        // Releasing the kid detaches it, puts it back on layer 9 and re-enables its agent.
        childTree.ReleaseKid();
        Assert.Null(kid.transform.parent);
        Assert.Equal(9, kid.gameObject.layer);
        Assert.True(Agent(kid).enabled);
    }

    [Fact]
    public void ATaskZoneRalliesKidsFromTheLineWhenTheLevelHasItsAbility()
    {
        Level level = Build();
        Collider thrown = level.kids[0].GetComponent<Collider>();
        TextMeshPro text = level.push.GetComponentInChildren<TextMeshPro>();
        // The level was built without abilities, so the zone ignores the kid and the counter stays
        // at "0/2".
        level.push.gameObject.SendMessage("OnTriggerEnter", thrown);
        Assert.Equal("0/2", text.text);

        level = Build(TaskZoneType.Push);
        thrown = level.kids[0].GetComponent<Collider>();
        text = level.push.GetComponentInChildren<TextMeshPro>();
        level.kids[1].PlaceInLine();
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        // Console output is captured so the "You need more children" message can be checked. One
        // kid in line is fewer than the two the zone needs.
        level.push.gameObject.SendMessage("OnTriggerEnter", thrown);
        Assert.Contains("You need more children", log.ToString());
        Assert.Equal("0/2", text.text);

        level.kids[2].PlaceInLine();
        // With two kids in line, the zone takes them and shows "2/2", and kids[2] is left alone in
        // the line.
        level.push.gameObject.SendMessage("OnTriggerEnter", thrown);
        Assert.Equal("2/2", text.text);
        Assert.True(level.push.IsTaskRunning());
        Assert.Same(level.push, level.kids[1].participatingTask);
        Assert.Equal(new[] { level.kids[2] }, level.queue.kidsInLine);

        level.push.gameObject.SendMessage("EndTask");
        Assert.False(level.push.IsTaskRunning());
        // When the task ends, its kids rejoin the line behind the kid that stayed.
        Assert.Equal(new[] { level.kids[2], level.kids[0], level.kids[1] }, level.queue.kidsInLine);
    }

    [Fact]
    public void EachTaskPutsItsKidsInPlaceAndUndoesIt()
    {
        Level level = Build();
        CS_TowerTask tower = Level.TaskZone<CS_TowerTask>(new Vector3(8f, 0f, 0f));
        tower.requiredAmountOfKids = 2;
        tower.treeAnimator = tower.gameObject.AddComponent<Animator>();
        CS_TreeBridgeTask bridge = Level.TaskZone<CS_TreeBridgeTask>(new Vector3(-8f, 0f, 0f));
        bridge.kidSawSpot = Level.Spots(bridge, 2);
        bridge.realBridgeCollider = bridge.gameObject.AddComponent<Collider>();
        Host.Step();
        List<KidNavTest> kids = level.kids.Take(2).ToList();

        // The push task parents each kid to a push spot and triggers Play. PushComplete then
        // detaches the kids and sets their return timer to 1.9.
        level.push.PerformTask(kids);
        Assert.Same(level.push.pushSpot[1], kids[1].transform.parent);
        Assert.Equal("Play", level.push.animator.triggers.Last());
        level.push.gameObject.SendMessage("PushComplete");
        Assert.Null(kids[1].transform.parent);
        Assert.Equal(1.9f, kids[1].returnToLineTimer);
        level.push.EndTask();
        Assert.True(kids.All(kid => kid.isInLine && kid.participatingTask == null));

        // The tower task stacks the second kid 0.95 above the tower and freezes its Y position.
        // EndTask leaves only X and Z rotation frozen.
        tower.PerformTask(kids);
        Near(tower.transform.position + new Vector3(0f, 0.95f, 0f), kids[1].transform.position);
        Assert.True(kids[1].GetComponent<Rigidbody>().constraints.HasFlag(RigidbodyConstraints.FreezePositionY));
        Assert.Equal("ClimbDown", tower.treeAnimator.triggers.Last());
        tower.EndTask();
        Assert.Equal(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ, kids[1].GetComponent<Rigidbody>().constraints);

        // The bridge task moves the kids to the saw spots and turns their colliders into triggers
        // while the real bridge collider is on. EndTask undoes both.
        bridge.PerformTask(kids);
        Near(bridge.kidSawSpot[1].position, kids[1].transform.position);
        Assert.True(kids[1].GetComponent<Collider>().isTrigger);
        Assert.True(bridge.realBridgeCollider.enabled);
        bridge.EndTask();
        Assert.False(kids[1].GetComponent<Collider>().isTrigger);
        Assert.False(bridge.realBridgeCollider.enabled);
    }

    [Fact]
    public void ZVectorCrossAndSubtract()
    {
        Vector3 result = Vector3.zero;
        z_Vector.Cross(Vector3.right, Vector3.up, ref result);
        Near(Vector3.forward, result);
        float x = 0f, y = 0f, z = 0f;
        z_Vector.Cross(Vector3.up, Vector3.forward, ref x, ref y, ref z);
        Near(Vector3.right, new Vector3(x, y, z));
        // (0,0,1) × (1,0,0) = (0·0 − 1·0, 1·1 − 0·0, 0·0 − 0·1) = (0,1,0).
        z_Vector.Cross(0f, 0f, 1f, 1f, 0f, 0f, ref x, ref y, ref z);
        Near(Vector3.up, new Vector3(x, y, z));
        // Subtract writes second minus first: (4,6,8) − (1,2,3) = (3,4,5).
        z_Vector.Subtract(new Vector3(1f, 2f, 3f), new Vector3(4f, 6f, 8f), ref result);
        Near(new Vector3(3f, 4f, 5f), result);
    }
}
