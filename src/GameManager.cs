/*
 * Runs one round of the game. init resets the round counters, picks a vehicle set by map theme and
 * clears the previous round's objects. It then spawns the player character, applies lighting and
 * weather, and seeds two zombies. StartGame sets ingame, after which Update advances the chased
 * time, raises the speed-up level and spawns zombies, helicopters, exploding vehicles and Dracula
 * on countdown timers. Transient spawns are parented under temp, while zombies and Dracula are
 * tracked in enemies, and clearPuppets destroys both along with the active human.
 * playerDeadDispatch ends the round.
 */
using System.Collections.Generic;
using DG.Tweening;
using Enemy;
using Game;
using Helpers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Map;
using Data;
using Fabric.Answers;

public class GameManager : MonoBehaviour
{
    #region Static
    /// <summary>
    /// Static cap on live enemies, checked in Update. init sets it to 9 and each speed-up level
    /// rewrites it, so the initializer value only holds before the first init.
    /// </summary>
    public static int maxEnemy = 5;

    /// <summary>
    /// Falls back to a scene search when Awake has not yet stored an instance, and caches the first
    /// GameManager found.
    /// </summary>
    public static GameManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Flipped by toggleGodMode; being static, the value carries over across rounds.
    /// </summary>
    public static bool GodMode;
    #endregion


    const float REST_TIME = 2.0f;
    public static GameManager _instance;

    // main prefabs reference
    public GameObject sourceExplodeEffect;

    public GameObject sourceHitEffect;
    public GameObject sourceDustEffect;
    public GameObject sourcePowerupEffect;


    [SerializeField]
    private ControlScreen control;
    [SerializeField]
    private CharacterMain sourceHuman;
    

    //Utility properties prefab
    public ParticleSystem sourceFireworkSpark;
    public GameObject sourceFirework;
    public CoinHandler sourceCoin;
    public GameObject sourceCoin2x2;
    public Mine sourceMine;
    public MissileLauncher sourceMissile;
    public TrappedSurvivor sourceTrappedSurvivor;
    public Skeleton sourceSurvivorRagdoll;
    public GameObject sourceWaterBottle;
    public TaskObjectHandler sourceToiletPaper;
    public GameObject sourceBoombox;
    public GameObject sourceFlamingo;

    public GameObject draculaTransformEffectPrefab;
    public DraculaBatMode draculaBatPrefab;

    [SerializeField]
    private EnemyMain sourceDraculaPrefab;
    [SerializeField]
    private EnemyData draculaEnemyData;


    [SerializeField]
    private ExplodingVehicles[] sourceExplodingVehicleCity;
    [SerializeField]
    private ExplodingVehicles[] sourceExplodingVehicleFarm;
    [SerializeField]
    private ExplodingVehicles[] sourceExplodingVehicleForest;
    [SerializeField]
    private ExplodingVehicles[] sourceExplodingVehicleDesert;
    /// <summary>
    /// Holds one of the four themed arrays, chosen in init. Update picks a random entry from it
    /// when spawning a car, so the chosen array needs at least one entry once vehicles are enabled.
    /// </summary>
    [System.NonSerialized]
    public ExplodingVehicles[] currentExplodingVehicle;

    [SerializeField]
    private EnemyMain sourceZombieBasic;
    [SerializeField]
    private IdleZombie sourceZombieIdle;
    [SerializeField]
    private DropHeli sourceHeli;


    /// <summary>
    /// Parent for transient spawns such as helicopters, idle zombies, coins, effects and cars, and
    /// clearPuppets destroys all of its children. Basic zombies and Dracula are not parented here
    /// and are tracked through enemies instead.
    /// </summary>
    public Transform temp;
    public LayerMask jumpTriggerLayer;

    [SerializeField]
    private Shader normalShader;
    [SerializeField]
    private Shader SnowShader;
    [SerializeField]
    private Material[] worldMapMaterials;

	// new effects
	public GameObject rainParticle;
	public GameObject fallParticle;
	public GameObject fogObject;
	public GameObject snowGameObject;

    [SerializeField]
    private OpenWorldProceduralLevel currentMap;

    /// <summary>
    /// These spawn switches are reset to false in init and turned on by speed-up levels in Update.
    /// </summary>
    [System.NonSerialized]
    public bool spawnVehicles;
    [System.NonSerialized]
    public bool spawnHeli;
    [System.NonSerialized]
    public bool spawnMines;
    [System.NonSerialized]
    public bool spawnMissiles;
    [System.NonSerialized]
    public bool spawnSurvivors;
    [System.NonSerialized]
    public bool spawnDracula;


    /// <summary>
    /// Counts down only while enemies.Count is below maxEnemy, and a zombie spawns once it drops
    /// below zero. A speed-up sets it to 2 to pause spawning, and culling an enemy zeroes it so a
    /// replacement follows almost at once.
    /// </summary>
    private float enemySpawnTimer = 0f;
    /// <summary>
    /// Starts at 6 seconds so the first cull of strayed enemies waits; after each cull Update
    /// reloads it with 1 second.
    /// </summary>
    private float repositionTimer = 6.0f;

    /// <summary>
    /// Seconds the player has been chased this round. It drives the speed-up progress bar and
    /// becomes the score attached to a recording.
    /// </summary>
    public float duration;


    private float speedUpTimer;
    /// <summary>
    /// Entry n is how long level n lasts before the next speed-up. For {30, 40, 50}, the level
    /// rises after 30 s, then after 40 s more, then after 50 s more, and Awake sums the entries to
    /// 120.
    /// </summary>
    [SerializeField]
    private float[] speedUpTimers;
    private float levelTimerTotal;
    private float nextSpeedUpTime;

    /// <summary>
    /// Current difficulty level, 0 at round start. It selects enemy data through getEnemydata and
    /// the spawn intervals in Update.
    /// </summary>
    public int speedUpCount = 0;


    /// <summary>
    /// Countdowns in seconds that tick only while the player is chased. Each spawn kind fires when
    /// its value is at or below zero and then reloads it with a random interval.
    /// </summary>
    private float dropHeliDuration = 0f;
    private float dropCarDuration = 0f;
    private float spawnIdleZombieDuration = 0f;
    private float spawnDraculaDuration = 0f;

    /// <summary>
    /// Looping rain sound that survives between rounds while the weather stays rainy; init destroys
    /// it when the weather changes to anything else.
    /// </summary>
    private SoundObject rainSfx;

    [HideInInspector]
    public bool ingame;

    public bool isRecording;

    public int coinEarned;
    public int starGained;

    [SerializeField]
    private Light sun;


    [SerializeField]
    private PlayerLevelSetting nightLevelSetting;

    /// <summary>
    /// Weather applied by the last init. Effects, sound and shaders are only rebuilt when the newly
    /// chosen weather differs from it.
    /// </summary>
    private Weather currentWeather;

    /// <summary>
    /// Basic zombies and Dracula added by addZombie and addDracula. Its count is compared against
    /// maxEnemy, and Update prunes destroyed or strayed entries.
    /// </summary>
    [System.NonSerialized]
    public List<Enemy.EnemyBase> enemies = new List<Enemy.EnemyBase>();

    public GameObject footStepEffect;

    [SerializeField]
    private bool haveEnemy = true;

    /// <summary>
    /// Besides registering the instance, precomputes levelTimerTotal, the full duration of all
    /// levels, which is used to scale the progress bar.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        levelTimerTotal = 0;
        for (int i = 0; i < speedUpTimers.Length; i++)
        {
            levelTimerTotal += speedUpTimers[i];
        }
    }

    /// <summary>
    /// Counts the coin in this round's coinEarned tally and also adds it to the total kept by Main.
    /// </summary>
    public void addMoney()
    {
        coinEarned++;
        Main.instance.addMoney(1);
    }

    public void addMoney(int num)
    {
        coinEarned += num;
        Main.instance.addMoney(num);
    }

    #region IngameStuffs

    /// <summary>
    /// Prepares a round without starting it. ingame stays false until StartGame, so Update does
    /// nothing in between.
    /// </summary>
    public void init()
    {
		Game.GameTaskManager.Instance.SwitchToIngame (false);

        // Forest and Highway share the forest set, both military themes share the desert set, and
        // every other theme uses the city set.
        switch (currentMap.currentTheme )
        {
            case MapTheme.Farm:
                currentExplodingVehicle = sourceExplodingVehicleFarm;
                break;
            case MapTheme.Forest:
            case MapTheme.Highway:
                currentExplodingVehicle = sourceExplodingVehicleForest;
                break;
            case MapTheme.MilitaryDirt:
            case MapTheme.MilitaryCity:
                currentExplodingVehicle = sourceExplodingVehicleDesert;
                break;
            default:
                currentExplodingVehicle = sourceExplodingVehicleCity;
                break;
        }
		Fabric.Answers.Answers.LogCustom (string.Format ("LoadMap{0}", currentMap.currentTheme), null);
        

        // reset states
        coinEarned = 0;
        duration = 0;
        starGained = 0;

        // enemy reset
        dropHeliDuration = 0; // to drop cars and other mystery box
        dropCarDuration = 0;
        spawnIdleZombieDuration = 0;
        spawnDraculaDuration = 0;
        // Rounds start with a cap of 9 simultaneous enemies; the first speed-up lowers it to 8.
        maxEnemy = 9;
        spawnHeli = false;
        spawnVehicles = false;
        spawnMines = false;
        spawnMissiles = false;
        spawnSurvivors = false;
        spawnDracula = false;
        speedUpCount = 0;
        // Reads entry 0, so speedUpTimers needs at least one entry; level 0 lasts speedUpTimers[0]
        // seconds.
        nextSpeedUpTime = speedUpTimers [speedUpCount];
        speedUpTimer = 0.0f;

        ingame = false;

        // reset all data
        gameObject.SetActive(true);
        GameInput.direction = Vector2.right;
        GameInput.doubleTap = false;
        control.init();


        // clearPuppets runs before currentMap.init so the previous round's objects and human are
        // gone before a new character is placed at the spawn point.
        clearPuppets();
        currentMap.init();

        CharacterMain easterEggHuman = (CharacterMain)Instantiate(
                                            sourceHuman, 
                                            currentMap.getPlayerSpawnPoint(), 
                                            sourceHuman.transform.rotation);
        // The spawn helpers below read positions from this global active human.
        HumanBase.activeHuman = easterEggHuman.humanBase;

        /// some lighting effect and season check
        PlayerLevelSetting currentLevelSetting = Main.activeSkin.levelSetting;
        // Lighting precedence from lowest to highest: the skin's setting (or the map's when the
        // skin has none), then the active season's, then the night setting when the active task
        // spawns fireworks.
        if (currentLevelSetting == null)
        {
            currentLevelSetting = currentMap.getLevelSettings();
        }

        if (Main.instance.activeSeason != null && Main.instance.activeSeason.levelSetting != null)
        {
            currentLevelSetting = Main.instance.activeSeason.levelSetting;
        }

        if (Game.GameTaskManager.Instance.activeTask != null 
            && Game.GameTaskManager.Instance.activeTask.spawnItem == SpawnItem.Firework)
        {
            currentLevelSetting = nightLevelSetting;
        }
        // Weather precedence: the map's weather, with a 15% chance of turning Clear into Rain,
        // then any non-Clear season weather overrides both.
        Weather newWeather = currentMap.getWeather();
        
        if (newWeather == Weather.Clear && Random.value < 0.15f)
        {
            newWeather = Weather.Rain;
        }
        if (Main.instance.activeSeason != null && Main.instance.activeSeason.weather != Weather.Clear)
        {
            newWeather = Main.instance.activeSeason.weather;
        }
        
        // Every effect is switched off first so that only the new weather's effects end up active.
        // When the weather repeats, this block is skipped and effects, sound and shaders stay as
        // they were.
        if (currentWeather != newWeather)
        {
            currentWeather = newWeather;

            fallParticle.SetActive(false);
            rainParticle.SetActive(false);
            fogObject.SetActive(false);
            snowGameObject.SetActive(false);

            if (currentWeather == Weather.Rain)
            {
                rainSfx = AudioManager.instance.playSfx2D(AudioManager.instance.rainSfx, transform);
                rainSfx.source.loop = true;
                rainSfx.source.volume = 0.3f;
                rainParticle.SetActive(true);
            }
            else
            {
                if (rainSfx != null)
                {
                    Destroy(rainSfx.gameObject);    
                }
                
            }

            if (currentWeather == Weather.Foggy)
            {
                fogObject.SetActive(true);
            }

            if (currentWeather == Weather.Fall)
            {
                fallParticle.SetActive(true);
            }

            // Assigning a shader edits the materials themselves, so every renderer that uses them
            // changes until a later weather change restores normalShader.
            if (currentWeather == Weather.Snow)
            {
                SetupMapShaders(SnowShader);
                snowGameObject.SetActive(true);
            }
            else
            {
                SetupMapShaders(normalShader);
            }
        }

        

        // Sun and ambient lighting are applied on every init, even when the weather block was
        // skipped.
        sun.transform.rotation = currentLevelSetting.SunRotation;
        sun.color = currentLevelSetting.SunColor;
        sun.intensity = currentLevelSetting.SunIntensity;
        sun.bounceIntensity = currentLevelSetting.BounceIntensity;

        RenderSettings.ambientLight = currentLevelSetting.BaseColor;
        RenderSettings.ambientIntensity = currentLevelSetting.AmbientIntensity;
        GameCamera.instance.UpdateSky(currentLevelSetting.SkyBox);
        
        
        // Seeds two zombies at map spawn points without the camera check and makes them aggressive
        // at once. addZombie returns null before the tutorial is completed, hence the null check.
        for (int i = 0; i < 2; i++)
        {
            EnemyMain e = addZombie(false);
            if (e != null)
            {
                e.enemyBase.forceAggro();
            }
        }
    }

    public void addZombieDebug()
    {
        addZombie(false);
    }

    void SetupMapShaders(Shader shader)
    {
        for (int i = 0; i < worldMapMaterials.Length; i++)
        {
            worldMapMaterials[i].shader = shader;
        }
    }

    public DropHeli AddHeli(Vector3 pos)
    {
        var result = Instantiate(sourceHeli, pos, Helpers.Utility.RandomRotationY());
        result.transform.SetParent(temp);
        return result;
    }

    /// <summary>
    /// Tries a single spot outside the camera around the player. A sphere of radius 0.5 at height 1
    /// rejects spots inside colliders, and a rejected spot is simply dropped until the next timer
    /// tick.
    /// </summary>
    public void addZombieIdle()
    {
        if (HumanBase.activeHuman == null)
        {
            return;
        }
        Vector3 spawnPos = Helpers.Utility.GetRandomPointOutsideCamera() + HumanBase.activeHuman.transform.position;

        spawnPos.y = 1.0f;
        if (!Physics.CheckSphere(spawnPos, 0.5f))
        {
            spawnPos.y = 0;
            addZombieIdle(spawnPos, getEnemydata());
        }
    }

    /// <summary>
    /// Idle zombies go under temp and not into enemies, so they don't count towards maxEnemy and
    /// are destroyed through temp.
    /// </summary>
    public IdleZombie addZombieIdle(Vector3 pos, EnemyData data)
    {
        var result = Instantiate(sourceZombieIdle, pos, Helpers.Utility.RandomRotationY());
        result.loadEnemyData(data);
        result.transform.SetParent(temp);
        return result;
    }

    /// <summary>
    /// Registers the zombie in enemies and notifies the map. It is not parented under temp, so
    /// clearPuppets destroys it through the list.
    /// </summary>
    public EnemyMain addZombie(Vector3 pos, EnemyData data)
    {
        var result = Instantiate(sourceZombieBasic, pos, Helpers.Utility.RandomRotationY());
        result.enemyBase.loadEnemyData(data);
        enemies.Add(result.enemyBase);
        currentMap.OnEnemySpawned(result.enemyBase);
        return result;
    }

    public EnemyMain addDracula(Vector3 pos)
    {
        var result = Instantiate(sourceDraculaPrefab, pos, Helpers.Utility.RandomRotationY());
        result.enemyBase.loadEnemyData(draculaEnemyData);
        enemies.Add(result.enemyBase);
        currentMap.OnEnemySpawned(result.enemyBase);
        return result;
    }

    /// <summary>
    /// Makes up to three attempts and returns null when all of them fail or the tutorial is not
    /// completed. With checkCamera, each attempt rolls: below 0.2 it takes a map spawn point that
    /// is accepted only off-screen, below 0.85 a point within 5 units of the spot 40 units ahead of
    /// the player, and otherwise a random point outside the camera. The last two reject points
    /// whose 0.5-radius sphere overlaps a collider.
    /// </summary>
    public EnemyMain addZombie(bool checkCamera)
    {
        if (Data.GameData.tutorialCompleted)
        {
            int protection = 3;
            while (protection > 0)
            {
                protection--;

                // An active human is required here, even when checkCamera is false.
                Vector3 spawnPos = HumanBase.activeHuman.transform.position;
                bool validPos = true;
                if (checkCamera)
                {
                    float random = Random.value;
                    if (random < 0.2f)
                    {
                        spawnPos = currentMap.getEnemySpawnPoint();
                        Vector3 viewport = GameCamera.instance.cam.WorldToViewportPoint(spawnPos);
                        // The empty branch means the point is accepted because it lies outside the
                        // padded view. Viewport x = 1.3 passes, while x = 0.5, y = 0.5 is on
                        // screen and rejected.
                        if (viewport.x < -0.1 || viewport.x > 1.25f ||
                            viewport.y < -0.1f || viewport.y > 1.1f)
                        {

                        }
                        else
                        {
                            validPos = false;
                        }
                    }
                    else if (random < 0.85f)
                    {
                        // Scatters the point up to 5 units in any direction. y is fixed to 1.4 for
                        // the overlap test and lowered to the ground only if the test passed.
                        spawnPos = GetPositionInfrontOfPlayer() + Random.onUnitSphere * 5;
                        spawnPos.y = 1.4f;
                        if (Physics.CheckSphere(spawnPos, 0.5f))
                        {
                            validPos = false;
                        }
                        else
                        {
                            spawnPos.y = 0;
                        }
                    }
                    else
                    {
                        spawnPos += Helpers.Utility.GetRandomPointOutsideCamera();
                        spawnPos.y = 1.3f;
                        if (Physics.CheckSphere(spawnPos, 0.5f))
                        {
                            validPos = false;
                        }
                        else
                        {
                            spawnPos.y = 0;
                        }
                    }
                }
                else
                {
                    spawnPos = currentMap.getEnemySpawnPoint();
                }

                if (validPos)
                {
                    return addZombie(spawnPos, getEnemydata());
                }
            }
        }

        
        return null;
    }

    /// <summary>
    /// Flattens the player's forward vector onto the ground and steps 40 units along it. For a
    /// player at (10, 0, 5) facing (0, 0.2, 1), the result is (10, 0, 45).
    /// </summary>
    private Vector3 GetPositionInfrontOfPlayer()
    {
        Vector3 pos1 = HumanBase.activeHuman.transform.position;
        Vector3 pos2 = HumanBase.activeHuman.transform.forward;
        pos1.y = pos2.y = 0.0f;
        pos2.Normalize();
        pos2 *= 40;
        return pos1 + pos2;
    }

    /// <summary>
    /// Enemy stats follow the current speed-up level.
    /// </summary>
    public EnemyData getEnemydata()
    {
        return getEnemydata(speedUpCount);
    }

    public EnemyData getEnemydata(int level)
    {
        return currentMap.getEnemyData(level);
    }

    /// <summary>
    /// A season with custom survivor skins takes priority and picks one at random with an exclusive
    /// upper bound; otherwise the map supplies the skin.
    /// </summary>
    public Material getSurvivorMaterial()
    {
        // skin from season data
        if (Main.instance.activeSeason != null && Main.instance.activeSeason.CustomSurvivorSkins.Length > 0)
        {
            return Main.instance.activeSeason.CustomSurvivorSkins[UnityEngine.Random.Range(0, Main.instance.activeSeason.CustomSurvivorSkins.Length)].Get();
        }


        return currentMap.getSurvivorSkin();
    }

    #region Play game

    /// <summary>
    /// Guarded by ingame, so repeat calls within a round do nothing. Setting ingame is what lets
    /// Update run the round.
    /// </summary>
    public void StartGame()
    {
        if (ingame == false)
        {
            ingame = true;
            Answers.LogLevelStart(currentMap.currentTheme.ToString());
            Main.instance.giftPopupScreen.HideGiftPopUp();
            Game.GameTaskManager.Instance.SwitchToIngame (true);
            HumanBase.activeHuman.StartRunning();
            control.startGame();
            StartRecording();
		}
    }

    /// <summary>
    /// Ends any running recording first, then starts a new one only when the recorder is
    /// initialized and the player opted into sharing video.
    /// </summary>
    public void StartRecording()
    {
        EndRecording();
        if (Data.GameData.everyplayInited && Data.GameData.shareGameplayVideo && isRecording == false)
        {
            isRecording = true;
            Everyplay.StartRecording();
        }
    }

    /// <summary>
    /// Stops the recording and attaches the character's localized name and the chased duration,
    /// formatted with N0 (no decimals, e.g. 1234.6 becomes 1,235 in English culture). isRecording
    /// is cleared even when the stop call is skipped.
    /// </summary>
    public void EndRecording()
    {
        if (isRecording == true)
        {
            if (Data.GameData.everyplayInited && Data.GameData.shareGameplayVideo)
            {
                Everyplay.StopRecording();
                Everyplay.SetMetadata("playerName", Localization.LanguangeManager.getTranslation(Main.activeSkin.characterID + "_name"));
                Everyplay.SetMetadata("playerScore", instance.duration.ToString("N0"));

            }
            
        }
        isRecording = false;
    }

	[SerializeField]
	private UnityEngine.UI.Text godModeText;
    /// <summary>
    /// Also reachable from the inspector context menu. The label shows the new state, so
    /// godModeText has to be assigned.
    /// </summary>
    [ContextMenu("Toggle God Mode")]
    public void toggleGodMode()
    {
        GodMode = !GodMode;
        if (GodMode)
        {
            
            godModeText.text = "God";
            
        }
        else
        {
            godModeText.text = "Pleb";
        }
    }
    #endregion


    #endregion


    /// <summary>
    /// Destroys everything spawned: every child of temp, the active human (set to null so spawn
    /// code sees no player) and every live entry in enemies before the list is emptied. Unity
    /// defers Destroy to the end of the frame, so reading childCount once and indexing children
    /// stays valid during the loop.
    /// </summary>
    public void clearPuppets()
    {
        ingame = false;

        int childcount = temp.childCount;
        for (int i = 0; i < childcount; i++)
        {
            Destroy(temp.GetChild(i).gameObject);
        }

        if (HumanBase.activeHuman != null)
        {
            HumanBase.activeHuman.Destroy();
            HumanBase.activeHuman = null;
        }

        for (int i = 0; i < enemies.Count; i++)
        {
            EnemyBase eb = enemies[i];
            
            if (eb != null)
            {
                eb.Destroy();
            }
        }


        
        enemies.Clear();
        

    }

    /// <summary>
    /// Stops the round logic in Update, logs the level end, shows the wasted screen through Main
    /// and tells each remaining enemy that the player died.
    /// </summary>
    public void playerDeadDispatch()
    {
        ingame = false;
        Answers.LogLevelEnd(currentMap.currentTheme.ToString());
        Main.instance.initWasted();
        for (int i = 0; i < enemies.Count; i++)
        {
            EnemyBase eb = enemies[i];
            if (eb != null)
            {
                eb.playerDead();
            }
        }
    }

    public void playSfx2D(AudioClip clip)
    {
        AudioManager.instance.playSfx2D(clip, temp);
    }

    public void playSfx3D(AudioClip clip, Vector3 pos)
    {
        AudioManager.instance.playSfx3D(clip, pos, temp);
        return;
    }

    /// <summary>
    /// Instantiates a copy under temp. The overloads below build on this one and then set the world
    /// position and rotation.
    /// </summary>
    public GameObject addEffect(GameObject gameObject)
    {
        GameObject effect = GameObject.Instantiate(gameObject) as GameObject;
        effect.transform.SetParent(temp);
        return effect;
    }

    public GameObject addEffect(GameObject gameObject, Vector3 position)
    {
        GameObject effect = addEffect(gameObject);
        effect.transform.position = position;
        return effect;
    }

    public GameObject addEffect(GameObject gameObject, Vector3 position, Quaternion rotation)
    {
        GameObject effect = addEffect(gameObject, position);
        effect.transform.rotation = rotation;
        return effect;
    }


    /// <summary>
    /// Coins go under temp so clearPuppets removes any left uncollected; this overload also gives
    /// the coin an initial velocity.
    /// </summary>
    public CoinHandler dropCoin(Vector3 pos, Vector3 velocity)
    {
        var result = (CoinHandler)Instantiate(sourceCoin, pos, Quaternion.identity);
        result.addVelocity(velocity);
        result.transform.SetParent(temp);

        return result;
    }

    public CoinHandler dropCoin(Vector3 pos)
    {
        var result = (CoinHandler)Instantiate(sourceCoin, pos, Quaternion.identity);
        result.transform.SetParent(temp);
        return result;
    }

    public void footStep(Vector3 pos, Quaternion rot)
    {
        GameObject effect = (GameObject)Instantiate(footStepEffect, pos, rot);
        effect.transform.SetParent(temp);
    }

    public FixedTile getCurrentTile()
    {
        return currentMap.getCurrentTile() ;
    }

    /// <summary>
    /// Context-menu path that raises the level by one, up to 5. Unlike Update, it only notifies the
    /// control screen and changes no spawn flags, caps or timers.
    /// </summary>
    [ContextMenu("Update Level")]
    void LevelUpSpeed()
    {
        if (speedUpCount <= 4)
        {
            speedUpCount++;
            Main.instance.ControlScreen.SpeedUp(speedUpCount);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // ingame is false between init and StartGame and after death, so nothing below runs then.
        if(ingame)
        {
            // Time and every countdown advance only while the player is chased, but the spawn
            // checks below still run on every ingame frame.
            if (HumanBase.activeHuman != null && HumanBase.activeHuman.isChased)
            {
                duration += Time.deltaTime;
                spawnDraculaDuration -= Time.deltaTime;
                dropHeliDuration -= Time.deltaTime;
                dropCarDuration -= Time.deltaTime;
                spawnIdleZombieDuration -= Time.deltaTime;
                speedUpTimer += Time.deltaTime;

                // Progress is chased time over the total of all level durations; 60 s of 120 s
                // gives 0.5.
                control.UpdateSpeedUpProgress(duration / levelTimerTotal);
                Game.GameTaskManager.Instance.UpdateActiveTask();

                // On each level-up, zombie spawning pauses for 2 s, the level clock restarts, the
                // level rises and the news sound plays.
                if (speedUpTimer >= nextSpeedUpTime)
                {
                    enemySpawnTimer = 2.0f; // pause enemy spawn for a moment
                    speedUpTimer = 0.0f;
                    speedUpCount++;
                    Main.instance.ControlScreen.SpeedUp(speedUpCount);
                    AudioManager.instance.playSfx2D(AudioManager.instance.breakingNews, temp);

                    if (speedUpCount >= speedUpTimers.Length)
                    {
                        // maximum level
                        maxEnemy = 9;
                        // Once past the last entry of speedUpTimers, the huge increment keeps the
                        // final level for any practical round length.
                        nextSpeedUpTime += 9999999f;
                    }
                    else
                    {
                        // Level 1 adds helicopters and survivors, level 2 swaps helicopters for
                        // mines and vehicles, and level 3 enables missiles, vehicles, helicopters
                        // and Dracula. Later levels only reset the cap. Only spawnHeli is ever
                        // turned back off.
                        switch (speedUpCount)
                        {
                            case 1:
                                maxEnemy = 8;
                                spawnHeli = true;
                                spawnSurvivors = true;
                                break;
                            case 2:
                                spawnMines = true;
                                spawnVehicles = true;
                                spawnHeli = false;
                                maxEnemy = 6;
                                break;
                            case 3:

                                spawnMissiles = true;
                                spawnVehicles = true;
                                spawnHeli = true;
                                spawnDracula = true;
                                maxEnemy = 7;
                                break;
                            default:
                                maxEnemy = 8;
                                break;
                        }

                        // Music pitch rises 1% per level, e.g. 1.03 at level 3.
                        AudioManager.instance.bgm.pitch = 1 + (speedUpCount * 0.01f);
                        for (int i = 0; i < enemies.Count; i++)
                        {
                            EnemyBase eb = enemies[i];
                            if (eb != null)
                            {
                                eb.levelUp();
                            }
                        }
                        nextSpeedUpTime = speedUpTimers[speedUpCount];
                    }
                }
            }

            // Idle zombies spawn at every level once the tutorial is completed, every 1 to 2 s at
            // levels 0 and 1 and every 1.5 to 4 s after that.
            if (spawnIdleZombieDuration <= 0 && Data.GameData.tutorialCompleted)
            {
                // always
                
                addZombieIdle();
                switch (speedUpCount)
                {
                    case 0:
                    case 1:
                        spawnIdleZombieDuration = Random.Range(1.0f, 2.0f);
                        break;
                    default:
                        spawnIdleZombieDuration = Random.Range(1.5f, 4.0f);
                        break;
                }
             

            }
            // Helicopters appear 4 units up, 85% of the time ahead of the player and otherwise
            // off-camera. Random.Range with int arguments excludes the upper bound, so the next
            // drop is 10 to 11 s away at level 2 and 15 to 19 s otherwise.
            if (spawnHeli && dropHeliDuration <= 0)
            {
                Vector3 spawnPos;
                if (Random.value < 0.85f)
                {
                    spawnPos = GetPositionInfrontOfPlayer() + Vector3.up * 4;
                }
                else
                {
                    spawnPos = HumanBase.activeHuman.transform.position + Helpers.Utility.GetRandomPointOutsideCamera() + Vector3.up * 4;
                }

                AddHeli(spawnPos);

                if (speedUpCount == 2)
                {
                    dropHeliDuration = Random.Range(10, 12);
                }
                else
                {
                    dropHeliDuration = Random.Range(15, 20);
                }
            }
            


            // A line check at height 1 between the player and the chosen start point requires a
            // clear path. When it is clear, the car spawns there facing the player and starts
            // charging, and the next car waits 15 to 19 s at level 4, 18 to 24 s at level 3 and 12
            // to 17 s otherwise. When blocked, it retries after 1 s.
            if (spawnVehicles && dropCarDuration <= 0)
            {
                


                Vector3 pivotPos = HumanBase.activeHuman.transform.position;
                Vector3 arrowPos;
                if (Random.value < 0.75f)
                {
                    arrowPos = GetPositionInfrontOfPlayer();
                }
                else
                {
                    arrowPos = pivotPos + Helpers.Utility.GetRandomPointOutsideCamera();
                }

                pivotPos.y = arrowPos.y = 1.0f;
                if (!Physics.Linecast(pivotPos, arrowPos))
                {

                    pivotPos.y = arrowPos.y = 0;



                    // LookRotation of pivot minus arrow aims the car from its spawn point at the
                    // player's position.
                    var explodingCar = (ExplodingVehicles)Instantiate(
                                                                        currentExplodingVehicle[UnityEngine.Random.Range(0, currentExplodingVehicle.Length)],
                                                                        arrowPos,
                                                                        Quaternion.LookRotation(pivotPos - arrowPos));
                    explodingCar.ActiveCharge();
                    explodingCar.transform.SetParent(temp);
                    switch (speedUpCount)
                    {
                        case 4:
                            dropCarDuration = Random.Range(15, 20);
                            break;
                        case 3:
                            dropCarDuration = Random.Range(18, 25);
                            break;
                        default:
                            dropCarDuration = Random.Range(12, 18);
                            break;
                    }
                }
                else
                {
                    dropCarDuration = 1.0f;
                }
            }
            // While enemies.Count exceeds maxEnemy, Dracula waits without reloading its timer, so
            // it spawns as soon as the count falls back. The next one then follows 15 to 17 s
            // later.
            if (spawnDracula && spawnDraculaDuration <= 0)
            {
                if (enemies.Count <= maxEnemy)
                {
                    Vector3 pivotPos = HumanBase.activeHuman.transform.position + Helpers.Utility.GetRandomPointOutsideCamera();
                    addDracula(pivotPos);
                    
                    spawnDraculaDuration = Random.Range(15, 18);
                }
            }

            // Zombies spawn only below the cap. At levels 0 and 1 the wait is 1.0 to 1.2 s; later
            // it is the larger of 1.2 s and 0.8 s per live enemy minus the level, so 6 enemies at
            // level 2 give max(1.2, 4.8 - 2) = 2.8 s.
            if (enemies.Count < maxEnemy)
            {
                
                if (enemySpawnTimer < 0)
                {
                    addZombie(checkCamera : true);

                    switch (speedUpCount)
                    {
                        case 0: // very first game easy level a.k.a for new player
                        case 1:
                            enemySpawnTimer = Random.Range(1.0f, 1.2f);
                            break;
                        default:
                            enemySpawnTimer = Mathf.Max(1.2f, enemies.Count * 0.8f - speedUpCount);
                            break;

                    }
                    
                }
                else
                {
                    enemySpawnTimer -= Time.deltaTime;
                }
            }

            


            // Once a second, prunes the list: destroyed entries are dropped, and enemies more than
            // 50 units from the player's camera anchor, below -10 or above 30 in height are
            // destroyed and removed, which zeroes the spawn timer so a replacement follows.
            if (repositionTimer < 0)
            {
                for (int i = 0; i < enemies.Count; i++)
                {
                    EnemyBase eb = enemies[i];
                    if (eb == null)
                    {
                        enemies.RemoveAt(i);
                    }
                    else if ((eb.charTransform.position - HumanBase.activeHuman.cameraLockPuppet.position).magnitude > 50 || //  too far away from player
                        eb.charTransform.position.y < -10 || // too deep
                        eb.charTransform.position.y > 30) // too high
                    {
						
                        enemies.Remove(eb);
                        Destroy(eb.mainChar.gameObject);
                        enemySpawnTimer = 0;
                    }
                }

                repositionTimer = 1.0f;
            }
            else
            {
                repositionTimer -= Time.deltaTime;
            }
        }
        
    }

    public MapTheme CurrentTheme()
    {
        return currentMap.currentTheme;
    }

}
