// One short test a job of the game, played through the example's scenes as a player would.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Jobs
{
    [Fact]
    public void StartBootsToTheTitleWithSavedSettingsAndProgress()
    {
        new Play(() =>
        {
            PlayerPrefs.SetInt("UnlockedLevel", 3);
            PlayerPrefs.SetInt("UseTilt", 1);
            PlayerPrefs.SetInt("TiltSensitivity", 8);
            PlayerPrefs.SetInt("EnableSound", 0);
        });

        // Play's constructor runs the callback after the Boot scene is loaded and before its first
        // half second of frames, so the saved values set here are expected to come back through
        // the Game statics.
        Assert.Equal(GameState.Menu, Game.state);
        Assert.Equal((int)MenuState.Title, Menu.state);
        Assert.True(Play.Shown("GameTitle"));
        Assert.False(Play.Shown("Play"));
        Assert.Equal(3, Game.unlockedLevel);
        Assert.True(Game.useTilt);
        Assert.Equal(8, Game.tiltSensitivity);
        Assert.False(Game.soundEnabled);
        // The HUD is expected to exist while the title shows, but it stays inactive until a
        // level's loading finishes.
        Assert.NotNull(HUD.Instance);
        Assert.False(HUD.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void MenuButtonsSwitchScreensAndTheGameMenuReturnsToTheGame()
    {
        // Tapping Start is expected to replace the title screen with the main menu's four buttons,
        // in this order.
        Play play = new Play().Do("tap Start");
        Assert.Equal(new[] { "Play", "Options", "Rate", "Quit" }, Object.FindObjectsOfType<Button>().Select(b => b.name));
        play.Do("tap Options");
        Assert.True(Play.Shown("Sensitivity"));
        // Back has to come first: each submenu replaces the main menu's buttons, so Rate can't be
        // tapped from Options.
        play.Do("tap Back", "tap Rate");
        Assert.True(Play.Shown("RateText"));

        // The Pause button only exists on the HUD, so the level must finish its two-second load
        // first.
        play.Do("tap Back", "tap Play", "tap Level1", "wait 2", "tap Pause");
        Assert.Equal(GameState.Menu, Game.state);
        Assert.Equal(new[] { "Resume", "Restart", "MainMenu" }, Object.FindObjectsOfType<Button>().Select(b => b.name));
        // Device.Run is called directly because it returns a message instead of null when a
        // command can't be carried out, and Play.Do would fail the test on that message.
        Assert.Equal("no button Quit is shown", play.device.Run("tap Quit"));
        Assert.False(Engine.quit);
        // The wait gives the resume a frame to take effect before the state is checked.
        play.Do("tap Resume", "wait 0.1");
        Assert.Equal(GameState.Action, Game.state);
        Assert.Null(Object.FindObjectOfType<Menu>());

        // Escape is expected to toggle the pause menu: the first press opens it, and a second
        // press after a release closes it.
        play.Do("key Escape", "unkey Escape");
        Assert.Equal(GameState.Menu, Game.state);
        play.Do("key Escape", "wait 0.1");
        Assert.Equal(GameState.Action, Game.state);
        Assert.Null(Object.FindObjectOfType<Menu>());
    }

    [Fact]
    public void LevelSelectLocksLevelsAboveTheUnlockedOne()
    {
        // Play's constructor resets the statics, so unlockedLevel starts at 0 and only the first
        // of the 20 level buttons is open.
        Play play = new Play().Do("tap Start", "tap Play");
        Assert.Equal(20, Object.FindObjectsOfType<LoadLevelButton>().Length);
        Assert.False(Play.Find<LoadLevelButton>("Level1").lockImage.enabled);
        Assert.True(Play.Find<LoadLevelButton>("Level2").lockImage.enabled);

        // A locked level keeps the game in the menu and shows a caption for about a second. At 0.2
        // s the caption is up, and 1 s later it is gone.
        play.Do("tap Level2", "wait 0.2");
        Assert.Equal("Level Locked", Play.Find<Text>("CaptionCenter").text);
        Assert.True(Play.Find<Text>("CaptionCenter").enabled);
        Assert.Equal(GameState.Menu, Game.state);
        play.Do("wait 1");
        Assert.False(Play.Find<Text>("CaptionCenter").enabled);

        play.Do("tap Level1", "wait 2");
        Assert.Equal(GameState.Action, Game.state);
        // Level numbers on the buttons are 1-based, while Game.currentLevel is 0-based: Level1
        // gives 0.
        Assert.Equal(0, Game.currentLevel);
    }

    [Fact]
    public void LoadingBuildsTheContainerAndTheLevelThenStartsTheAction()
    {
        Play play = new Play().Do("tap Start", "tap Play", "tap Level1");
        // Right after the tap, the loading screen replaces the menu before any frame has run.
        Assert.NotNull(Object.FindObjectOfType<LoadingScreen>());
        Assert.Null(Object.FindObjectOfType<Menu>());

        // After one tenth of a second the plane and the first checkpoint exist and the state is
        // already Action, while the loading screen still covers them.
        play.Do("wait 0.1");
        Assert.NotNull(Object.FindObjectOfType<PlaneController>());
        Assert.NotNull(Play.Find<Checkpoint>("Ring"));
        Assert.Equal(GameState.Action, Game.state);

        // About two seconds in, the loading screen goes away, the HUD turns on and time runs at
        // normal speed.
        play.Do("wait 2");
        Assert.Null(Object.FindObjectOfType<LoadingScreen>());
        Assert.True(HUD.Instance.gameObject.activeSelf);
        Assert.True(Play.Shown("Throttle"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ThePlaneTakesOffAndSteers()
    {
        // StartLevel(2) lets the test enter level 2 by raising unlockedLevel to 1. The slider
        // position is expected to carry straight over to PlaneController.throttle.
        Play play = new Play().StartLevel(2).Do("slide Throttle 0.5", "wait 0.5");
        Assert.Equal(0.5f, PlaneController.throttle, 2);
        // Holding W for 0.3 s is expected to push the slider from 0.5 past 0.75, and S for 0.2 s
        // pulls it back under 0.7.
        play.Do("key W", "wait 0.3", "unkey W");
        Assert.True(Play.Find<Slider>("Throttle").value > 0.75f);
        play.Do("key S", "wait 0.2", "unkey S");
        Assert.True(Play.Find<Slider>("Throttle").value < 0.7f);

        PlaneController plane = PlaneController.current;
        // At full throttle for a second, the plane is still expected to be on the ground. Only
        // pulling the joystick down 40 units lifts it more than 20 units above the runway.
        play.Do("slide Throttle 1", "wait 1");
        Assert.False(PlaneController.inAir);
        play.Do("drag Joystick 0 -40", "wait 0.7", "release Joystick", "wait 1");
        Assert.True(PlaneController.inAir);
        Assert.True(plane.transform.position.y > Scenes.Runway + 20f);

        float heading = plane.transform.eulerAngles.y;
        // A rightward drag for a second should turn the heading by between 10 and 90 degrees. The
        // bounds keep the check independent of the exact turn rate.
        play.Do("drag Joystick 50 0", "wait 1", "release Joystick");
        Assert.InRange(plane.transform.eulerAngles.y - heading, 10f, 90f);

        // Once the plane is airborne, a slider at 0 is expected to leave the throttle at 0.6
        // rather than 0.
        play.Do("slide Throttle 0", "wait 1");
        Assert.Equal(0.6f, PlaneController.throttle, 2);
    }

    [Fact]
    public void ACrashRespawnsAtTheLastSavedCheckpointAfterThreeSeconds()
    {
        PlaneController plane = null;
        // This is the sequence that reaches the ring and skips its dialog, so the ring becomes the
        // last saved checkpoint before the crash.
        Play play = new Play().StartLevel(1).Do("slide Throttle 0.5", "wait 4.1", "tap Skip", "wait 2.5");
        plane = PlaneController.current;
        // Holding the joystick hard right for 3 s is expected to take the plane more than 30 units
        // off the centre line and crash it.
        play.Do("drag Joystick 80 0", "wait 3");
        Assert.True(PlaneController.crashed);
        Assert.True(Mathf.Abs(plane.transform.position.x) > 30f);

        // Three seconds after the crash, the plane is expected back on the centre line, between z
        // 400 and 440, at the saved checkpoint.
        play.Do("release Joystick", "slide Throttle 0", "wait 3");
        Assert.False(PlaneController.crashed);
        Assert.InRange(plane.transform.position.x, -1f, 1f);
        Assert.InRange(plane.transform.position.z, 400f, 440f);

        // Fast off the runway every wheel touches the grass in the same step: one hard crash, one wreck.
        play = new Play().StartLevel(2).Do("slide Throttle 0.58", "wait 3", "drag Joystick 50 0", "wait 1.5");
        Assert.True(PlaneController.crashed);
        // Assert.Single would also fail if a second wreck were spawned, so this checks that the
        // crash is handled once.
        Assert.Single(Object.FindObjectsOfType<GameObject>(), g => g.name == "Wreck(Clone)");
        play.Do("release Joystick", "wait 3");
        // The wreck is expected to be gone by the time the plane respawns three seconds later.
        Assert.DoesNotContain(Object.FindObjectsOfType<GameObject>(), g => g.name == "Wreck(Clone)");
    }

    [Fact]
    public void ACheckpointChainLeadsToALandingThatEndsTheLevel()
    {
        Play play = new Play().StartLevel(1);
        Checkpoint ring = Play.Find<Checkpoint>("Ring");
        Assert.Same(ring, Checkpoint.current);
        // Only the current checkpoint is active at first. The next one stays inactive until the
        // current one is cleared.
        Assert.False(ring.next.gameObject.activeSelf);

        // At half throttle, 4.1 s is enough to reach the ring. Clearing it flips its state, makes
        // the next checkpoint current and active, and shows the caption and the touch tip.
        play.Do("slide Throttle 0.5", "wait 4.1");
        Assert.False(ring.GetState());
        Assert.Same(ring.next, Checkpoint.current);
        Assert.True(ring.next.gameObject.activeSelf);
        Assert.Equal("Ring cleared", Play.Find<Text>("CaptionTop").text);
        Assert.True(Play.Find<Image>("TipTouch").enabled);

        // Skip closes the ring's dialog. Twelve more seconds of flight should bring the plane to
        // between z 1300 and 1700, inside the landing checkpoint.
        play.Do("tap Skip", "wait 12");
        Assert.InRange(PlaneController.current.transform.position.z, 1300f, 1700f);
        Assert.Same(ring.next, Checkpoint.current);
        play.Do("slide Throttle 0", "wait 0.5");
        // Stopping inside the zone clears Checkpoint.current at once, but the state is expected to
        // change to LevelEnd only after about another second.
        Assert.Null(Checkpoint.current);
        Assert.Equal(GameState.Action, Game.state);
        play.Do("wait 1");
        Assert.Equal(GameState.LevelEnd, Game.state);
    }

    [Fact]
    public void TheLevelEndSlowsTimeSavesProgressAndGoesOn()
    {
        Play play = new Play().StartLevel(1).Do("slide Throttle 0.5", "wait 4.1", "tap Skip", "wait 12", "slide Throttle 0", "wait 1.5");
        Assert.Equal(GameState.LevelEnd, Game.state);
        // The title uses the 1-based level number, while unlockedLevel becomes 1 and is saved
        // right away.
        Assert.Equal("LEVEL 1 COMPLETE!", Play.Find<Text>("LevelText").text);
        Assert.Equal(1, Game.unlockedLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.False(Play.Shown("Next"));

        // After about three seconds on the end screen, time is expected to stop and the Next
        // button to appear.
        play.Do("wait 3");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("NEXT LEVEL", Play.Find<Text>("NextText").text);
        play.Do("tap Next", "wait 2");
        Assert.Equal(1, Game.currentLevel);
        Assert.Equal(GameState.Action, Game.state);
        Assert.Equal(1f, Time.timeScale);
        Assert.NotNull(Play.Find<Checkpoint>("Gate1"));

        // EndLevel is called directly to open a second end screen. Setting currentLevel to the
        // last index makes Next run out of levels, so the end screen is expected instead of a
        // loading screen.
        Game.EndLevel();
        Game.currentLevel = Game.LEVEL_COUNT - 1;
        play.Do("wait 3", "tap Next", "wait 2");
        Assert.Equal("ALL MISSIONS COMPLETE", Play.Find<Text>("TheEnd").text);
        Assert.Null(Object.FindObjectOfType<LoadingScreen>());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void FireDamagesTheCurrentTargetUntilItIsMarked()
    {
        Play play = new Play().StartLevel(3);
        DamageCheckpoint first = Play.Find<DamageCheckpoint>("Target1"), second = Play.Find<DamageCheckpoint>("Target2");
        // Level 3 is expected to start with two targets and none marked.
        Assert.Equal("Targets: 0/2", Play.Find<Text>("Targets").text);

        // Only the current target takes damage: shooting the second one while the first is current
        // leaves it at 100.
        second.GetComponent<Health>().Damage(50, "shoot");
        Assert.Equal(100, second.GetComponent<Health>().current);

        // Half a second of fire should take the first target partway down. After 1.5 s it should
        // be at 0, have its explosion active and pass the current role to the second target.
        play.Do("press Fire", "wait 0.5");
        Assert.InRange(first.GetComponent<Health>().current, 1, 70);
        play.Do("wait 1");
        Assert.Equal(0, first.GetComponent<Health>().current);
        Assert.Same(second, Checkpoint.current);
        Assert.True(first.explosion.activeSelf);
        Assert.Equal("Targets: 1/2", Play.Find<Text>("Targets").text);

        // Keeping fire held lets the second target be destroyed as well, and marking both ends the
        // level.
        play.Do("wait 1.6", "release Fire", "wait 1.5");
        Assert.Equal("Targets: 2/2", HUD.Instance.targetsText.text);
        Assert.Equal(GameState.LevelEnd, Game.state);

        play = new Play().StartLevel(3);
        // An object built on the fly, with only a collider and Health on the Targets layer, is
        // expected to take fire damage too. This shows that damage is not tied to the scene's
        // target checkpoints.
        GameObject enemy = new GameObject("Enemy");
        enemy.layer = Scenes.Targets;
        enemy.transform.position = new Vector3(0f, Scenes.Runway + 10f, 150f);
        enemy.AddComponent<BoxCollider>().size = new Vector3(20f, 40f, 20f);
        Health health = enemy.AddComponent<Health>();
        play.Do("press Fire", "wait 0.5");
        Assert.InRange(health.current, 1, 90);
    }

    [Fact]
    public void BombModeDropsChargedBombsAndEndsOnTheGround()
    {
        // This is the same take-off as in the steering test. The BombMode button is expected to be
        // missing just after climbing out and to show 1.2 s later.
        Play play = new Play().StartLevel(2).Do("slide Throttle 1", "wait 1", "drag Joystick 0 -40", "wait 0.7", "release Joystick", "wait 1");
        Assert.False(Play.Shown("BombMode"));
        play.Do("wait 1.2", "tap BombMode", "wait 0.2");
        Assert.True(HUD.Instance.bombMode);
        Assert.False(Play.Shown("Joystick"));

        // Bombs need to charge: two quick taps drop a single bomb, and one more lands only after
        // two seconds.
        play.Do("tap Bomb", "tap Bomb");
        Assert.Single(Object.FindObjectsOfType<GameObject>(), g => g.name == "Bomb(Clone)");
        play.Do("wait 2", "tap Bomb");
        Assert.Equal(2, Object.FindObjectsOfType<GameObject>().Count(g => g.name == "Bomb(Clone)"));

        float heading = PlaneController.current.transform.eulerAngles.y;
        // With the joystick hidden in bomb mode, the SteerRight button is expected to turn the
        // plane by more than 3 degrees in a second.
        play.Do("press SteerRight", "wait 1", "release SteerRight");
        Assert.True(PlaneController.current.transform.eulerAngles.y > heading + 3f);

        // Moving the plane to runway height counts as being on the ground, which is expected to
        // end bomb mode within a frame.
        PlaneController.current.transform.position = new Vector3(0f, Scenes.Runway, 1000f);
        play.Do("wait 0.1");
        Assert.False(HUD.Instance.bombMode);
    }

    [Fact]
    public void CargoIsPickedUpAsTroopsWalkInAndDroppedAtTheDropZone()
    {
        // At 0.3 throttle, 5.5 s is expected to bring the plane to the pickup, where the hold
        // opens and one troop starts walking in.
        Play play = new Play().StartLevel(4).Do("slide Throttle 0.3", "wait 5.5");
        CargoModule cargo = PlaneController.current.GetComponent<CargoModule>();
        Assert.Equal(0, cargo.loadedCargo);
        Assert.True(cargo.hold);
        Assert.Single(Object.FindObjectsOfType<Troop>());

        // Each troop is expected to board after a little over a second, and the drop zone becomes
        // current once two are loaded.
        play.Do("wait 1.2");
        Assert.Equal(1, cargo.loadedCargo);
        play.Do("wait 1.5");
        Assert.Equal(2, cargo.loadedCargo);
        Assert.Equal(2, HUD.Instance.cargoCount);
        Assert.Same(Play.Find<Checkpoint>("DropZone"), Checkpoint.current);

        while (cargo.loadedCargo == 2 && Time.time < 40f) play.Do("wait 0.1");
        Troop dropped = Object.FindObjectOfType<Troop>();
        // A troop that has just been dropped has no waypoint and stands within 10 units of the
        // plane.
        Assert.Null(dropped.waypoint);
        Assert.True(Vector3.Distance(dropped.transform.position, PlaneController.current.transform.position) < 10f);
        Assert.True(Play.Find<Checkpoint>("DropZone").GetState());
        // The drop zone is expected to stay active until both troops are out, turn off a few
        // seconds later, and the level to end after that.
        play.Do("wait 1");
        Assert.Equal(0, cargo.loadedCargo);
        play.Do("wait 2.5");
        Assert.False(Play.Find<Checkpoint>("DropZone").GetState());
        play.Do("wait 1.5");
        Assert.Equal(GameState.LevelEnd, Game.state);
    }

    [Fact]
    public void DialogsStopTimeAndCutscenesHideThePlayer()
    {
        // Reaching the ring opens its dialog, which sets the Dialog state and stops time.
        Play play = new Play().StartLevel(1).Do("slide Throttle 0.5", "wait 4.1");
        Assert.Equal(GameState.Dialog, Game.state);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Welcome, pilot. This runway is yours.", Play.Find<Text>("DialogText").text);
        // Each Next tap moves to the following line. After the last line, the game returns to
        // Action at normal speed.
        play.Do("tap Next");
        Assert.Equal("Stop inside the landing zone ahead.", Play.Find<Text>("DialogText").text);
        play.Do("tap Next");
        Assert.Equal(GameState.Action, Game.state);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Play.Shown("Dialog"));
        Assert.Equal("Throttle down inside the landing zone", Play.Find<Text>("CaptionTop").text);
        // The flyby is expected to hide the player plane for about two seconds, starting within
        // half a second of the dialog closing.
        Assert.True(Play.Shown("Flyby"));
        play.Do("wait 0.5");
        Assert.False(PlaneController.current.gameObject.activeSelf);
        play.Do("wait 2");
        Assert.True(PlaneController.current.gameObject.activeSelf);
        Assert.False(Play.Shown("Flyby"));

        // In level 5, passing the cutscene gate is expected to hide the plane while the cutscene
        // plays. After about 3.5 s the plane shows again and the landing zone is current.
        play = new Play().StartLevel(5).Do("slide Throttle 0.3", "wait 5.2");
        Assert.False(PlaneController.current.gameObject.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<Cutscene>());
        Assert.Same(Play.Find<Checkpoint>("CutsceneGate"), Checkpoint.current);
        play.Do("wait 3.5");
        Assert.Null(Object.FindObjectOfType<Cutscene>());
        Assert.True(PlaneController.current.gameObject.activeSelf);
        Assert.Same(Play.Find<Checkpoint>("LandingZone"), Checkpoint.current);

        play = new Play().StartLevel(5);
        // With requirePlayerToLand set, passing the gate in the air is expected not to start the
        // cutscene.
        Play.Find<CutsceneCheckpoint>("CutsceneGate").requirePlayerToLand = true;
        play.Do("slide Throttle 0.3", "wait 5.2");
        Assert.True(PlaneController.current.gameObject.activeSelf);
        Assert.Null(Object.FindObjectOfType<Cutscene>());

        // A dialog with state false hides when it is first shown, and the game goes on.
        play = new Play().StartLevel(1).Do("slide Throttle 0.5");
        Play.Find<Checkpoint>("Ring").dialog.state = false;
        play.Do("wait 4.1");
        Assert.False(Play.Shown("Dialog"));
        Assert.Equal(GameState.Action, Game.state);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ThePauseMenuResumesRestartsAndLeavesToTheMainMenu()
    {
        // Pausing turns the HUD off along with switching to the Menu state.
        Play play = new Play().StartLevel(1).Do("slide Throttle 0.5", "wait 1", "tap Pause", "wait 0.1");
        Assert.Equal(GameState.Menu, Game.state);
        Assert.False(HUD.Instance.gameObject.activeSelf);
        play.Do("tap Resume", "wait 0.1");
        Assert.Equal(GameState.Action, Game.state);

        // Restart is expected to reload the level so that the plane is back at z 0, within one
        // decimal place, with no menu showing.
        play.Do("tap Pause", "tap Restart", "wait 2");
        Assert.Equal(GameState.Action, Game.state);
        Assert.Equal(0f, PlaneController.current.transform.position.z, 1);
        Assert.Null(Object.FindObjectOfType<Menu>());

        // MainMenu is expected to leave the level and return to the level select, not the title,
        // because Level1 shows and Quit doesn't.
        play.Do("tap Pause", "tap MainMenu");
        Assert.Equal(GameState.Menu, Game.state);
        Assert.Null(Object.FindObjectOfType<PlaneController>());
        Assert.True(Play.Shown("Level1"));
        Assert.False(Play.Shown("Quit"));

        // Paused a frame before the ring, the briefing opens under the menu; the plane's sound comes back after it.
        play = new Play().StartLevel(1).Do("slide Throttle 1", "wait 2.07", "tap Pause", "wait 1");
        // After the pause menu is resumed, the state is expected to be Dialog because the ring's
        // briefing opened underneath it.
        Assert.Equal(GameState.Dialog, Game.state);
        play.Do("tap Next", "tap Next", "wait 0.5");
        Assert.Equal(GameState.Action, Game.state);
        // An AudioSource volume of 1 shows that the plane's sound, silenced by the pause and the
        // dialog, is restored once the dialog closes.
        Assert.Equal(1f, PlaneController.current.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void SettingsAreSavedAndTiltSteersFromTheCalibratedPose()
    {
        // The sensitivity is expected to start at 5, so one tap up shows 6.
        Play play = new Play().Do("tap Start", "tap Options", "tap Tilt", "tap SensitivityUp", "wait 0.1");
        Assert.True(Game.useTilt);
        Assert.Equal(1, PlayerPrefs.GetInt("UseTilt"));
        Assert.Equal("6", Play.Find<Text>("Sensitivity").text);
        // Five more taps go past 10. The test expects the value to wrap to 1 and then, going down,
        // back from 1 to 10, with each change saved.
        play.Do("tap SensitivityUp", "tap SensitivityUp", "tap SensitivityUp", "tap SensitivityUp", "tap SensitivityUp");
        Assert.Equal(1, Game.tiltSensitivity);
        play.Do("tap SensitivityDown");
        Assert.Equal(10, PlayerPrefs.GetInt("TiltSensitivity"));
        play.Do("tap SensitivityDown", "tap SensitivityDown", "tap SensitivityDown", "tap SensitivityDown", "tap SensitivityDown");

        // The statics are overwritten so that LoadGame has to restore them from the saved values:
        // tilt on and sensitivity 5.
        Game.useTilt = false;
        Game.tiltSensitivity = 1;
        Game.LoadGame();
        Assert.True(Game.useTilt);
        Assert.Equal(5, Game.tiltSensitivity);

        // The tilt given in the menu is expected to become the calibrated pose, so the same tilt
        // in the level steers by zero.
        play.Do("tap Back", "tilt 0.2 0.1 -1", "tap Play", "tap Level1", "wait 2");
        Assert.False(Play.Shown("Joystick"));
        Assert.Equal(Vector2.zero, Inputs.steer);
        play.Do("tilt 0.4 0.1 -1");
        // At sensitivity 5, a 0.2 change in x from that pose is expected to give a steer x of 0.3,
        // and an unchanged y gives 0.
        Assert.Equal(0.3f, Inputs.steer.x, 3);
        Assert.Equal(0f, Inputs.steer.y, 3);
    }

    [Fact]
    public void AGradualMusicSwitchFadesOutThenSwapsTheClip()
    {
        // Three seconds at half throttle leave the plane short of the ring, which is reached after
        // about 4.1 s in the other tests.
        Play play = new Play().StartLevel(1).Do("slide Throttle 0.5", "wait 3");
        Game.Instance.SwitchMusicInstantly(new AudioClip { name = "Theme" });
        // Theme is expected to still be the clip 1.1 s later. A volume that drops over the next
        // 0.2 s shows a gradual switch fading it out.
        play.Do("wait 1.1");
        AudioSource music = Object.FindObjectOfType<Game>().GetComponent<AudioSource>();
        Assert.Equal("Theme", music.clip.name);
        float volume = music.volume;
        play.Do("wait 0.2");
        Assert.True(music.volume < volume);

        // After the fade, the Briefing clip is expected to play at full volume.
        play.Do("wait 4");
        Assert.Equal("Briefing", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.Equal(1f, music.volume);
    }

    [Fact]
    public void SceneScriptsActivateDeactivateDestroyAndSpawn()
    {
        Play play = new Play().StartLevel(5);
        // Before any trigger, the alarm and flares are hidden while the barrier and crate are in
        // place.
        Assert.False(Play.Shown("Alarm"));
        Assert.True(Play.Shown("Barrier"));
        Assert.True(Play.Shown("Crate"));
        Assert.False(Play.Shown("Flares"));

        // The CallJeep button is expected to spawn a Jeep troop within half a unit of this point.
        play.Do("tap CallJeep");
        Transform jeep = Play.Find<Troop>("Jeep(Clone)").transform;
        Assert.True(Vector3.Distance(new Vector3(30f, Scenes.Runway + 40f, 300f), jeep.position) < 0.5f);

        // After 4 s of flight, the scene script is expected to show the alarm, detach the missiles
        // from their parent with their particles playing, and remove the barrier and crate. The
        // flares follow 4.5 s later.
        play.Do("slide Throttle 0.3", "wait 4");
        Assert.True(Play.Shown("Alarm"));
        Transform missiles = Play.Find<Missiles>("Missiles").transform;
        Assert.Null(missiles.parent);
        Assert.True(missiles.GetComponent<ParticleSystem>().isPlaying);
        Assert.False(Play.Shown("Barrier"));
        Assert.False(Play.Shown("Crate"));

        play.Do("wait 4.5");
        Assert.True(Play.Shown("Flares"));
    }
}
