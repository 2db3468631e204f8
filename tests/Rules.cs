// The rules that the jobs rest on: their branches and edge cases.
using System.Linq;
using UnityEngine;
using Xunit;

public class Rules
{
    /// <summary>
    /// Health values are expected to be clamped to 0 through 100, as Set(150) gives 100 and Set(-5)
    /// gives 0.
    /// </summary>
    [Fact]
    public void HealthClampsToItsRangeAndFiltersDamageByType()
    {
        new Play();
        Health health = new GameObject("Dummy").AddComponent<Health>();
        health.Set(150);
        Assert.Equal(100, health.current);
        health.Set(-5);
        Assert.Equal(0, health.current);

        // Clearing shootable and bombable blocks those two damage types, while a type such as
        // "fire" still takes 10 off. Once shootable is back, 100 damage from 50 stops at 0.
        health.Set(50);
        health.shootable = false;
        health.bombable = false;
        health.Damage(10, "shoot");
        health.Damage(10, "bomb");
        Assert.Equal(50, health.current);
        health.Damage(10, "fire");
        Assert.Equal(40, health.current);
        health.shootable = true;
        health.Damage(100, "shoot");
        Assert.Equal(0, health.current);
    }

    [Fact]
    public void CargoDropsTheLastLoadedFirstAndRemovingShiftsTheRest()
    {
        Play play = new Play().StartLevel(4);
        CargoModule cargo = PlaneController.current.GetComponent<CargoModule>();
        // Three loads, then RemoveCargo(0) removes the first one, the jeep, and shifts the tank
        // and trooper down, leaving 2.
        cargo.AddCargo((int)CargoModule.TroopType.Jeep);
        cargo.AddCargo((int)CargoModule.TroopType.Tank);
        cargo.AddCargo((int)CargoModule.TroopType.Trooper);
        cargo.RemoveCargo(0);
        Assert.Equal(2, cargo.loadedCargo);

        // Unloading is expected to drop the last loaded first: the trooper by 0.4 s, and the tank
        // after about 0.9 s.
        cargo.UnloadCargo(2);
        play.Do("wait 0.4");
        Assert.Equal(new[] { "Trooper(Clone)" }, Object.FindObjectsOfType<Troop>().Select(t => t.name));
        play.Do("wait 0.5");
        Assert.Equal(new[] { "Trooper(Clone)", "Tank(Clone)" }, Object.FindObjectsOfType<Troop>().Select(t => t.name));
        Assert.Equal(0, cargo.loadedCargo);
    }

    [Fact]
    public void SetStateStopsAndResumesTimeOnlyOnItsOwnTransitions()
    {
        // StartLevel leaves the game in Action at normal speed before the state changes are
        // checked.
        new Play().StartLevel(1);
        // Entering Dialog is expected to stop time and clear any held fire input.
        Inputs.fire = true;
        Game.SetState(GameState.Dialog);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Inputs.fire);
        Game.SetState(GameState.Action);
        Assert.Equal(1f, Time.timeScale);

        // Menu leaves timeScale as it is. Going from Menu to Action then keeps 0.5, so only
        // leaving Dialog or Pause is expected to restore 1.
        Game.SetState(GameState.Menu);
        Assert.Equal(1f, Time.timeScale);
        Time.timeScale = 0.5f;
        Game.SetState(GameState.Action);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(GameState.Menu, Game.previousState);

        Game.SetState(GameState.Pause);
        Assert.Equal(0f, Time.timeScale);
        Game.SetState(GameState.Action);
        Assert.Equal(1f, Time.timeScale);
        // Loading is expected to stop time as Pause and Dialog do.
        Game.SetState(GameState.Loading);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void EndingALevelNeverMovesProgressBackwardsAndEndsOnce()
    {
        // Ending level 2 would give an unlockedLevel of 2. Setting it to 5 first checks that it is
        // never lowered, and the second EndLevel checks that only one end screen opens.
        Play play = new Play().StartLevel(2);
        Game.unlockedLevel = 5;
        Game.EndLevel();
        Game.EndLevel();
        play.Do("wait 0.1");
        Assert.Equal(5, Game.unlockedLevel);
        Assert.Equal(5, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.Single(Object.FindObjectsOfType<LevelEndScreen>());
    }

    [Fact]
    public void DebugModeUnlocksEveryLevelWithoutSavingThatProgress()
    {
        // Debug mode is set before the first frame, so booting is expected to open every level.
        new Play(() =>
        {
            Game.Instance.turnOnDebugMode = true;
            PlayerPrefs.SetInt("UnlockedLevel", 2);
        }).Do("tap Start", "tap Play");

        Assert.True(Game.debugMode);
        Assert.Equal(Game.LEVEL_COUNT, Game.unlockedLevel);
        Assert.False(Play.Find<LoadLevelButton>("Level20").lockImage.enabled);
        // Saving in debug mode is expected to keep the stored progress at 2, not the 20 shown in
        // the menu.
        Game.SaveGame();
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevel"));
    }

    [Fact]
    public void TiltBelowTheDeadZoneIsIgnored()
    {
        Play play = new Play(() =>
        {
            PlayerPrefs.SetInt("UseTilt", 1);
            PlayerPrefs.SetInt("TiltSensitivity", 10);
        }).StartLevel(1);

        // At sensitivity 10, an x tilt of 0.016 is expected to fall inside the dead zone and give
        // 0, while a y tilt of -0.02 gives -0.06.
        play.Do("tilt 0.016 -0.02 0");
        Assert.Equal(0f, Inputs.steer.x);
        Assert.Equal(-0.06f, Inputs.steer.y, 3);
    }

    [Fact]
    public void TheJoystickIsClampedToItsRangeAndReturnsOnRelease()
    {
        Play play = new Play().StartLevel(1);
        Vector3 anchor = Play.Find<Joystick>("Joystick").transform.position;
        // The knob is expected to stop 100 units from its anchor, so a 200 drag gives a full steer
        // of 1. The steer is the offset divided by 100, so 30 and -40 give 0.3 and -0.4.
        play.Do("drag Joystick 200 0");
        Assert.Equal(new Vector2(1f, 0f), Inputs.steer);
        Assert.Equal(anchor + new Vector3(100f, 0f, 0f), Play.Find<Joystick>("Joystick").transform.position);
        play.Do("drag Joystick 30 -40");
        Assert.Equal(new Vector2(0.3f, -0.4f), Inputs.steer);
        play.Do("release Joystick");
        Assert.Equal(Vector2.zero, Inputs.steer);
        Assert.Equal(anchor, Play.Find<Joystick>("Joystick").transform.position);
    }

    [Fact]
    public void ACheckpointReachedWithTooLittleCargoForADeliverySkipsIt()
    {
        Play play = new Play().StartLevel(4);
        CargoModule cargo = PlaneController.current.GetComponent<CargoModule>();
        cargo.AddCargo((int)CargoModule.TroopType.Trooper);
        // One trooper is too little for the drop zone. Reaching it is expected to skip it, keep
        // the cargo and close the hold, and the level still ends about a second later.
        PlaneController.current.transform.position = new Vector3(0f, Scenes.Runway, 1500f);
        play.Do("wait 0.1");
        Assert.False(Play.Find<Checkpoint>("DropZone").GetState());
        Assert.Equal(1, cargo.loadedCargo);
        Assert.False(cargo.hold);
        play.Do("wait 1.1");
        Assert.Equal(GameState.LevelEnd, Game.state);

        play = new Play().StartLevel(4);
        CargoCheckpoint pickup = Play.Find<CargoCheckpoint>("Pickup");
        // With requireCargo lowered to 1, the pickup is expected to end up cleared with two troops
        // aboard and the drop zone current.
        pickup.requireCargo = 1;
        play.Do("slide Throttle 0.3", "wait 10");
        Assert.Equal(2, PlaneController.current.GetComponent<CargoModule>().loadedCargo);
        Assert.False(pickup.GetState());
        Assert.Same(Play.Find<Checkpoint>("DropZone"), Checkpoint.current);
    }

    [Fact]
    public void DisablingAChainStopsAtItsTerminator()
    {
        new Play().StartLevel(2);
        Checkpoint first = Play.Find<Checkpoint>("Gate1"), second = Play.Find<Checkpoint>("Gate2"), third = Play.Find<Checkpoint>("Gate3");
        // Deactivating Gate1 is expected to deactivate Gate2 but stop before Gate3, and
        // reactivating Gate1 brings Gate2 back.
        first.gameObject.SetActive(false);
        Assert.False(second.gameObject.activeSelf);
        Assert.True(third.gameObject.activeSelf);
        first.gameObject.SetActive(true);
        Assert.True(second.gameObject.activeSelf);
    }
}
