/*
 * Persistent singleton that runs the game's state machine, background music, level loading and
 * saved progress. Awake keeps the object across scene loads and opens the main menu scene. Start
 * then sets up audio, ads and saved settings before entering Menu. SetState handles state changes
 * made through it: it resets inputs, adjusts Time.timeScale and broadcasts OnGameStateChanged to
 * the scene's objects. StartLevel and NextLevel run coroutines that show the Loading scene, load
 * two scenes additively and switch to Action, while EndLevel records the unlocked level and saves
 * to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Game : Singleton<Game>
{
    /// <summary>
    /// Level total: NextLevel runs the ending routine once currentLevel reaches it, and debug mode
    /// unlocks this many levels.
    /// </summary>
    public const int LEVEL_COUNT = 20;

    // Advertisement
    public const string ADMOB_INIT = "YOUR_ADMOB_PUBLISHER_ID";
    public const string ADMOB_INTERSTITIAL = "YOUR_ADMOB_INTERSTITIAL_ID";
    public const string ADMOB_BANNER = "YOUR_ADMOB_BANNER_ID";
    public const string ANALYTICS_ID = "YOUR_ANALYTICS_ID";
    public const string IAS_URL = "http://ads.example/ad/7.json";
    public const string IAS_PRECLOSE_URL = "http://ads.example/ad/7.json";
    public const string BUNDLE_ID = "com.example.warairplane";

    public GameObject hud;

	public Level[] levels;
	public GameObject menuPrefab;
    public GameObject levelEndPrefab;
    public bool turnOnDebugMode = false;
    public bool isCommercial = false;
    public GameObject[] troops;

    /// <summary>
    /// Shared settings whose initializers act as defaults; LoadGame overwrites each one only when
    /// its PlayerPrefs key exists.
    /// </summary>
    public static bool useTilt = false;
    public static bool soundEnabled = true;
    public static int tiltSensitivity = 5;
    private static bool _debugMode = false;
    private AudioSource audio;
    private AudioClip switchMusic;

    /// <summary>
    /// Starts as Loading, so the first SetState(Menu) from Start passes the equal-state check.
    /// </summary>
    private static GameState _state = GameState.Loading;
    /// <summary>
    /// Written by SetState and reset by LoadMainMenu; HomeMenu reads it to choose which menu to
    /// show.
    /// </summary>
    public static GameState previousState = GameState.Loading;

    public static bool debugMode
    {
        get
        {
            return _debugMode;
        }
    }

    public static GameState state
    {
        get
        {
            return _state;
        }
    }

    public static int currentLevel = 0;
    public static int unlockedLevel = 0;

    private static GameObject menuObject;

    /// <summary>
    /// musicVolume moves toward idealMusicVolume at musicVolumeSpeed units per real second; for
    /// example, a speed of 1 fades from 1 to 0 in one second.
    /// </summary>
    private float musicVolume = 1.0f;
    private float idealMusicVolume = 1.0f;
    private float musicVolumeSpeed = 1.0f;

    private void Awake()
	{
		// Must run before LoadLevel so this object survives the scene switch it triggers.
		DontDestroyOnLoad(gameObject);
		Application.LoadLevel("MainMenu");
	}

	private void Start()
	{
		Initialize();
		SetState(GameState.Menu);
	}

	private void Initialize()
	{
        audio = GetComponent<AudioSource>();

        IAS_Manager.Instance.ResetMainBanners();

        _debugMode = turnOnDebugMode;

        menuObject = menuPrefab;

        AdmobAd.Instance().Init(ADMOB_BANNER, ADMOB_INTERSTITIAL, _debugMode);
        AdmobAd.Instance().LoadInterstitialAd(true);
        LoadGame();

		// Sets the listener volume directly so the saved sound setting applies at once rather than
		// ramping in through Update.
		AudioListener.volume = Game.soundEnabled ? 1.0f : 0.0f;
	}

	private void Update()
	{
		// Uses unscaled time so sound fades still progress while timeScale is 0; a rate of 4 makes
		// a full fade take a quarter second.
		AudioListener.volume = Mathf.MoveTowards(AudioListener.volume, Game.soundEnabled ? 1.0f : 0.0f, Time.unscaledDeltaTime * 4.0f);

		if (state == GameState.LevelEnd)
		{
			// Time scale decays by 0.5 per real second, so it reaches 0 about two seconds after
			// LevelEnd and stays there until something sets it again.
			Time.timeScale = Mathf.MoveTowards(Time.timeScale, 0.0f, Time.unscaledDeltaTime / 2.0f);
		}

        musicVolume = Mathf.MoveTowards(musicVolume, idealMusicVolume, musicVolumeSpeed * Time.unscaledDeltaTime);

		// Exact equality works because MoveTowards lands exactly on its target; the pending clip
		// is swapped in once the fade-out reaches 0.
		if (switchMusic != null && musicVolume == idealMusicVolume)
		{
			SwitchMusicInstantly(switchMusic);
			switchMusic = null;
		}

		audio.volume = musicVolume;

		// HUD visibility follows the state and is reapplied every frame.
		if (state == GameState.Action)
		{
			hud.SetActive(true);
		}
		else
		{
			hud.SetActive(false);
		}
	}

	public void SetMusicVolume(float volume)
	{
		// Setting both values cancels any fade in progress.
		musicVolume = idealMusicVolume = volume;
		audio.volume = musicVolume;
	}

	public void FadeMusicVolume(float volume, float speed)
	{
		idealMusicVolume = volume;
		musicVolumeSpeed = speed;
	}

	public void SwitchMusicInstantly(AudioClip clip)
	{
		// Leaves the music untouched if the same clip is already playing.
		if (audio.clip == clip && audio.isPlaying)
		{
			return;
		}

		audio.Stop();
		audio.clip = clip;
		// A new clip always starts at full volume.
		SetMusicVolume(1.0f);
		audio.Play();
	}

	public void SwitchMusicGradually(AudioClip clip)
	{
		if (audio.clip == clip && audio.isPlaying)
		{
			return;
		}

		// Update swaps in the clip once the volume reaches 0, fading at whatever musicVolumeSpeed
		// was last set.
		switchMusic = clip;
		idealMusicVolume = 0.0f;
	}

	public static void SetState(GameState newState)
	{
		// A request for the current state does nothing: no input reset and no broadcast.
		if (newState == _state)
		{
			return;
		}
		previousState = state;

		// Inputs are cleared on every change so held controls do not carry over into the new
		// state.
		Inputs.Reset();

		// Time freezes when Action gives way to Loading or Dialog, and on any Pause; other
		// transitions leave timeScale as it is.
		if (newState == GameState.Loading && state == GameState.Action)
		{
			Time.timeScale = 0.0f;
		}
		else if (newState == GameState.Dialog && state == GameState.Action)
		{
			Time.timeScale = 0.0f;
		}
		else if (newState == GameState.Pause)
		{
			Time.timeScale = 0.0f;
		}

		// Time resumes only when Action is entered from Loading, Pause or Dialog. Entering it from
		// other states leaves timeScale unchanged, which is why the loading routines set it to 1
		// themselves.
		if (state == GameState.Loading || state == GameState.Pause || state == GameState.Dialog)
		{
			if (newState == GameState.Action)
			{
				Time.timeScale = 1.0f;
			}
		}

		// Assigned before the broadcast so receivers that read Game.state see the new value.
		_state = newState;

		// FindObjectsOfType returns only active objects, so inactive ones miss the message.
		// DontRequireReceiver makes objects without a handler skip it silently.
		GameObject[] objects = FindObjectsOfType<GameObject>();
		foreach (GameObject go in objects)
		{
			go.SendMessage("OnGameStateChanged", _state, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void LoadMainMenu()
	{
		// Lets the reloaded menu open on level selection.
		Menu.state = (int)MenuState.LevelSelect;

		// Writes the fields directly rather than calling SetState, so there is no broadcast or
		// input reset and timeScale is not touched.
		_state = previousState = GameState.Loading;
		Game.Instance.hud.SetActive(false);
		Application.LoadLevel("MainMenu");
    }

	public static void OpenHomeScreen()
	{
		// Each call spawns a new menu instance. SetState runs before Menu.state is set, so
		// receivers of the broadcast see the previous Menu.state.
		Instantiate(menuObject, Vector3.zero, Quaternion.identity);
        SetState(GameState.Menu);
		Menu.state = (int)MenuState.Home;
    }

	public static void OpenLevelSelect()
	{
		Instantiate(menuObject, Vector3.zero, Quaternion.identity);
        SetState(GameState.Menu);
		Menu.state = (int)MenuState.LevelSelect;
    }

	public void NextLevel()
	{
        // Going past the last level, for example from 19 to 20 (equal to LEVEL_COUNT), runs the
        // ending routine instead of loading a level.
        currentLevel++;
        if (currentLevel >= LEVEL_COUNT)
        {
            StartCoroutine(EndLevelRoutine());
        }
        else
        {
            StartLevel(currentLevel);
        }
    }

	public void StartLevel(int levelIndex)
	{
		currentLevel = levelIndex;
        IAS_Manager.Instance.ResetMainBanners();
        StartCoroutine(LoadLevelRoutine(levelIndex));
    }

    /// <summary>
    /// Ending sequence: shows the Loading scene, turns off controls and cameras, then additively
    /// loads the last level's container and the GameEnd scene before switching to Action.
    /// </summary>
    private IEnumerator EndLevelRoutine()
    {
        Application.LoadLevel("Loading");
        Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;

        // Application.LoadLevel takes effect on the next frame, so one frame is yielded before the
        // Loading scene's LoadingScreen is looked up.
        yield return null;

        HUD.Instance.SetShootingControls(false);
        HUD.Instance.SetBombingControls(false);
        HUD.Instance.SetControlsActive(false);

        if (GameCamera.main != null) GameCamera.main.enabled = false;
        if (GameCamera.map != null) GameCamera.map.enabled = false;

        LoadingScreen screen = FindObjectOfType<LoadingScreen>();

        // Each additive load is polled once per frame until done, so the two loads run one after
        // the other.
        AsyncOperation op = Application.LoadLevelAdditiveAsync(levels[levels.Length - 1].container);
        do
        {
            yield return null;
        }
        while (!op.isDone);

        op = Application.LoadLevelAdditiveAsync("GameEnd");
        do
        {
            yield return null;
        }
        while (!op.isDone);

        Inputs.Reset();
        SetState(GameState.Action);
        screen.state = false;
        // As in LoadLevelRoutine: SetState leaves timeScale at 0 when leaving LevelEnd.
        Time.timeScale = 1.0f;
    }

	private IEnumerator LoadLevelRoutine(int index)
	{
		Application.LoadLevel("Loading");
        // Zeroed target counters make the HUD hide its targets label until the new level sets
        // them.
        HUD.targets = HUD.targetsDown = 0;
        Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;

		yield return null;

        HUD.Instance.SetShootingControls(false);
        HUD.Instance.SetBombingControls(false);
        HUD.Instance.SetControlsActive(true);

        if (GameCamera.main != null)
            GameCamera.main.enabled = true;

        HUD.Instance.bombMode = false;

        LoadingScreen screen = FindObjectOfType<LoadingScreen>();

		float loadingTime = Time.deltaTime;
		AsyncOperation op = Application.LoadLevelAdditiveAsync(levels[index].container);
		do
		{
			loadingTime += Time.deltaTime;
			yield return null;
		}
		while (!op.isDone);

		// The level's scene loads only after its container has finished loading.
		op = Application.LoadLevelAdditiveAsync(levels[index].sceneName);
		do
		{
			loadingTime += Time.deltaTime;
			yield return null;
		}
		while (!op.isDone);

        // Calibrate runs after loading, so the tilt baseline is the device orientation when the
        // level begins.
        Inputs.Reset();
        SetState(GameState.Action);
		screen.state = false;
		hud.SetActive(true);
        Inputs.Calibrate();
        Time.timeScale = 1.0f;
    }

    public void OpenMainMenu()
    {
        Instantiate(menuPrefab);
    }

	public static void SaveGame()
	{
		// In debug mode progress is not written, because LoadGame replaces it with LEVEL_COUNT in
		// that mode anyway.
		if (!_debugMode)
		{
            PlayerPrefs.SetInt("UnlockedLevel", unlockedLevel);
		}
		PlayerPrefs.SetInt("EnableSound", Game.soundEnabled ? 1 : 0);
		PlayerPrefs.SetInt("UseTilt", Game.useTilt ? 1 : 0);
		PlayerPrefs.SetInt("TiltSensitivity", Game.tiltSensitivity);
	}

	public static void LoadGame()
	{
        if (PlayerPrefs.HasKey("UnlockedLevel"))
        {
            unlockedLevel = PlayerPrefs.GetInt("UnlockedLevel");
        }
		// Debug mode overrides the saved value and unlocks every level.
		if (_debugMode)
		{
            unlockedLevel = LEVEL_COUNT;
		}
		if (PlayerPrefs.HasKey("EnableSound"))
		{
			// Booleans are stored as 1 or 0 because PlayerPrefs has no bool type.
			Game.soundEnabled = PlayerPrefs.GetInt("EnableSound") == 1 ? true : false;
		}
		if (PlayerPrefs.HasKey("UseTilt"))
		{
			Game.useTilt = PlayerPrefs.GetInt("UseTilt") == 1 ? true : false;
		}
		if (PlayerPrefs.HasKey("TiltSensitivity"))
		{
			Game.tiltSensitivity = PlayerPrefs.GetInt("TiltSensitivity");
		}
    }

	public static void EndLevel()
	{
		// Guard so that only one level-end prefab is spawned and only one save happens per level
		// end.
		if (Game.state == GameState.LevelEnd)
		{
			return;
		}

        Instantiate(Game.Instance.levelEndPrefab);
        SetState(GameState.LevelEnd);

        // Unlocks the next level without ever lowering progress; for example, finishing level 3
        // with unlockedLevel 2 sets it to 4.
        if (unlockedLevel < (currentLevel + 1) && currentLevel < LEVEL_COUNT)
		{
            unlockedLevel = (currentLevel + 1);
		}

		SaveGame();
    }

    /// <summary>
    /// Instantiates troops[index] and adds a Troop component if the prefab lacks one, then stores
    /// index, mode and waypoint on it; index must lie within troops.
    /// </summary>
    public GameObject SpawnTrooper(int index, Troop.Mode mode, Vector3 pos, TrooperWaypoint waypoint)
    {
        GameObject spawned = Instantiate(troops[index], pos, Quaternion.identity);
        if (spawned.GetComponent<Troop>() == null)
        {
            spawned.AddComponent<Troop>();
        }
        spawned.GetComponent<Troop>().index = index;
        spawned.GetComponent<Troop>().mode = mode;
        if (waypoint != null)
        {
            spawned.GetComponent<Troop>().waypoint = waypoint;
        }
        else
        {
            // A null waypoint explicitly clears any waypoint preset on the prefab.
            spawned.GetComponent<Troop>().waypoint = null;
        }
        return spawned;
    }
}
