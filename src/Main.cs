using System;
using Data;
using Helpers;
using UI;
using UnityEngine;

/// <summary>
/// Starts the game: loads the progress, picks the skins and the season, and leads from round to
/// round; the device back button goes to BackButtonHandler.
/// </summary>
public class Main : MonoBehaviour
{
    public static Main instance;

    public static HumanBaseData selectedSkin;
    public static HumanBaseData sampleBundleSkin;
    public static HumanBaseData activeSkin;

    public static Action BackButtonHandler;

    public HumanBaseData[] allCharacters;
    public HumanBaseData defaultCharacter;
    public Skeleton skeletonBase;
    public GiftPopupScreen giftPopupScreen;
    public ControlScreen ControlScreen;
    [NonSerialized] public SeasonalDate activeSeason;

    [SerializeField] private HumanBaseData secretCharacter;
    [SerializeField] private SeasonalDate[] seasons;
    [SerializeField] private SampleBundle sampleBundle;
    [SerializeField] private SettingsScreen settingsScreen;
    [SerializeField] private AVInhouseAds inhouseAds;
    [SerializeField] private float wastedDelay = 2f;

    private void Awake()
    {
        instance = this;
        GameData.loadData();
        if (selectedSkin == null)
        {
            selectedSkin = defaultCharacter;
        }
        activeSkin = GameData.sampleBundleTriesLeft > 0 && sampleBundleSkin != null ? sampleBundleSkin : selectedSkin;
        activeSeason = getSeason(DateTime.Now);
        GameData.everyplayInited = Everyplay.IsRecordingSupported();
    }

    private void Start()
    {
        inhouseAds.Init();
        Utility.UpdateQualitySetting();
        initGame();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && BackButtonHandler != null)
        {
            BackButtonHandler();
        }
    }

    /// <summary>
    /// The season whose start and end day and month hold the date; a season may run over the new
    /// year.
    /// </summary>
    private SeasonalDate getSeason(DateTime date)
    {
        int day = date.Month * 100 + date.Day;
        for (int i = 0; i < seasons.Length; i++)
        {
            int start = seasons[i].StartMonth * 100 + seasons[i].StartDate;
            int end = seasons[i].EndMonth * 100 + seasons[i].EndDate;
            if (start <= end ? day >= start && day <= end : day >= start || day <= end)
            {
                return seasons[i];
            }
        }
        return null;
    }

    public void initGame()
    {
        sampleBundle.gameObject.SetActive(false);
        GameCamera.instance.cam.orthographic = false;
        GameManager.instance.init();
        BackButtonHandler = settingsScreen.QuitPrompt;

        if ((DateTime.UtcNow - GameData.timeStartToNextGift).TotalSeconds >= GameData.nextGiftDuration)
        {
            giftPopupScreen.init();
        }
    }

    public void initWasted()
    {
        GameManager.instance.EndRecording();
        GameData.numPlay++;
        if (GameManager.instance.duration > GameData.bestTimer)
        {
            GameData.bestTimer = GameManager.instance.duration;
        }
        GameData.muteSampleBundle--;
        // At the end of a trial the trial skin goes.
        if (GameData.sampleBundleTriesLeft > 0 && --GameData.sampleBundleTriesLeft == 0)
        {
            sampleBundleSkin = null;
            activeSkin = selectedSkin;
        }
        GameData.saveData();
        Invoke("afterWasted", wastedDelay);
    }

    private void afterWasted()
    {
        if (GameData.haveSampleBundle())
        {
            sampleBundle.init();
        }
        else
        {
            initGame();
        }
    }

    public void UnlockSecretChar()
    {
        GameData.SecretCharacterUnlocked = true;
        GameData.UnlockCharacter(secretCharacter);
    }

    public void addMoney(int num)
    {
        GameData.money += num;
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnApplicationQuit();
        }
    }

    private void OnApplicationQuit()
    {
        GameData.saveData();
        GameData.setupLocalNotifs();
    }
}
