/*
 * Keeps the player's saved state in static fields and moves it to and from PlayerPrefs. loadData
 * reads each key, marks every character in Main.instance.allCharacters as locked or unlocked,
 * picks the selected and sample skins, and seeds all timestamps on first launch. saveData writes
 * the same keys back, has GameTaskManager save its own state, then flushes. loadData needs
 * Main.instance and its character list ready, and saveData needs Main.selectedSkin set. Small
 * helpers turn the gift, play and refresh counters into reward amounts and wait times in seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using TinyJSON;

using Random = UnityEngine.Random;
using System;
using Game;
using Localization;
using Helpers;

namespace Data
{
	class GameData
	{
		public static bool tutorialCompleted=false;
		public static bool tutorialRunCompleted=false;
		public static bool tutorialJumpCompleted=false;
		public static bool tutorialSurvivorCompleted=false;

		public static bool everyplayInited=false;

		public static bool shareGameplayVideo=false;
		public static bool shareVideoHiQuality=false;

		public static int mineStepped = 0;

		public static int numGift = 0;
		/// <summary>
		/// Seconds to wait, counted from timeStartToNextGift, before the next gift; loadData sets
		/// it from getNextGiftPlayTime and setupLocalNotifs uses it.
		/// </summary>
		public static float nextGiftDuration = 0;
		/// <summary>
		/// Timestamps are stored in PlayerPrefs as strings of DateTime ticks.
		/// </summary>
		public static DateTime firstTimeStart;
		public static DateTime timeStartToNextGift;
		public static int numPlay = 0;
		

        public static int money = 0;
        public static float bestTimer = 0;

        public static int numSurvivorSaved = 0;

		/// <summary>
		/// Ids of unlocked characters; its count drives the unlock achievements and canShowRate.
		/// </summary>
		public static List<string> unlockedCharsID=new List<string>();

        /// <summary>
        /// UnlockCharacter sets this to 15, and haveSampleBundle offers nothing while it is above
        /// zero.
        /// </summary>
        public static int muteSampleBundle = 0;
		public static string selectedCharacter;
		
		public static string sampleBundleCharacter;
		/// <summary>
		/// While this is above zero, haveSampleBundle returns false.
		/// </summary>
		public static int sampleBundleTriesLeft=0;
		
		public static string currentLanguange;

		public static bool sfxMute=false;
		public static bool bgmMute=false;

		public static bool bestGraphics=true;
		public static bool askForRate=true;

		public static void loadData()
		{
			tutorialCompleted = PlayerPrefs.GetInt("TutorialCompleted", 0) == 1;
			money=PlayerPrefs.GetInt("money",0);
			numGift=PlayerPrefs.GetInt("numGift",0);
			bestTimer=PlayerPrefs.GetFloat("bestTimer");
			numPlay=PlayerPrefs.GetInt("numPlay",0);

			// Runs after numGift is read, since the duration depends on the gift count.
			nextGiftDuration = getNextGiftPlayTime();
            
			sampleBundleTriesLeft=PlayerPrefs.GetInt("sampleBundleTriesLeft");
			
			selectedCharacter = PlayerPrefs.GetString("selectedCharacter");
			sampleBundleCharacter = PlayerPrefs.GetString("sampleBundleCharacter");

			currentLanguange = PlayerPrefs.GetString("currentLanguange");

			numSurvivorSaved=PlayerPrefs.GetInt("numSurvivorSaved");
			mineStepped=PlayerPrefs.GetInt("mineStepped");
			// Defaults to 1 when never saved, so rating prompts are on by default, unlike sfxMute
			// and bgmMute which default to off.
			askForRate=PlayerPrefs.GetInt("askForRate",1)==1;

			sfxMute=PlayerPrefs.GetInt("sfxMute")==1;
			bgmMute=PlayerPrefs.GetInt("bgmMute")==1;
			
			bestGraphics=PlayerPrefs.GetInt("bestGraphics",1)==1;

			// Each task tutorial flag defaults to 1, so every task tutorial counts as pending
			// until saved as 0.
			SaveSurvivorTaskTutorial=PlayerPrefs.GetInt("SaveSurvivorTaskTutorial", 1) == 1;
			CollectToiletPaperTaskTutorial=PlayerPrefs.GetInt("CollectToiletPaperTaskTutorial", 1) == 1;
			KnockBoomboxTaskTutorial=PlayerPrefs.GetInt("KnockBoomboxTaskTutorial", 1) == 1;
			KnockFlamingoTaskTutorial=PlayerPrefs.GetInt("KnockFlamingoTaskTutorial", 1) == 1;
			ActivateFireworkTaskTutorial=PlayerPrefs.GetInt("ActivateFireworkTaskTutorial", 1) == 1;
			CollectWaterBottleTaskTutorial=PlayerPrefs.GetInt("CollectWaterBottleTaskTutorial", 1) == 1;

			SecretCharacterUnlocked = PlayerPrefs.GetInt("SecretCharacterUnlocked") == 1;


			shareVideoHiQuality=PlayerPrefs.GetInt("shareVideoHiQuality") == 1;
			shareGameplayVideo=PlayerPrefs.GetInt("shareGameplayVideo",0) == 1;

            AvHouseData = PlayerPrefs.GetString("AvHouseData");
            AvHouseAdsQueue = PlayerPrefs.GetInt("AvHouseAdsQueue", 0);


			// Each character's id is also its own PlayerPrefs key, with 1 meaning unlocked. A
			// stored selection that matches no character leaves the static skin reference as it
			// was.
			foreach (HumanBaseData hbc in Main.instance.allCharacters)
			{
				if (PlayerPrefs.GetInt(hbc.characterID, 0) == 1)
				{
					unlockedCharsID.Add(hbc.characterID);
					hbc.Unlocked=true;
				}else{
					hbc.Unlocked=false;
				}

				if (selectedCharacter == hbc.characterID) {
					Main.selectedSkin=hbc;
				}
				if (sampleBundleCharacter == hbc.characterID) {
					Main.sampleBundleSkin=hbc;
				}
			}

			// If nothing is unlocked, the default character is unlocked and its flag stored, so it
			// stays unlocked once another character is.
			if (unlockedCharsID.Count == 0) {
				Main.instance.defaultCharacter.Unlocked=true;
				unlockedCharsID.Add(Main.instance.defaultCharacter.characterID);
				PlayerPrefs.SetInt(Main.instance.defaultCharacter.characterID, 1);
			}

			// With no stored selection, the default character's id is used.
			if (string.IsNullOrEmpty(selectedCharacter)) {
				selectedCharacter = Main.instance.defaultCharacter.characterID;
			}

			// A missing firstTimeStart marks a first launch: all four timestamps get the same UTC
			// time and are stored at once, so the gift, task and house-ad timers all start from
			// that moment.
			string firstTimeStartStr = PlayerPrefs.GetString("firstTimeStart");
			if (string.IsNullOrEmpty(firstTimeStartStr)) {
				firstTimeStart=DateTime.UtcNow;
				timeStartToNextGift=firstTimeStart;
				timeStartTask=firstTimeStart;
				timeRefreshHouseads=firstTimeStart;

				PlayerPrefs.SetString("firstTimeStart",firstTimeStart.Ticks.ToString());
				PlayerPrefs.SetString("timeStartToNextGift",firstTimeStart.Ticks.ToString());
				PlayerPrefs.SetString("timeStartTask", firstTimeStart.Ticks.ToString());
				PlayerPrefs.SetString("timeRefreshHouseads", firstTimeStart.Ticks.ToString());
			} else {
				firstTimeStart=parseTime("firstTimeStart");
				timeStartToNextGift=parseTime("timeStartToNextGift");
				timeStartTask=parseTime("timeStartTask");
				timeRefreshHouseads=parseTime("timeRefreshHouseads");
			}
			// Pending local notifications are cleared on load; setupLocalNotifs schedules fresh
			// ones.
			if (SA.Pattern.Singleton<UM_NotificationController>.Instance != null) SA.Pattern.Singleton<UM_NotificationController>.Instance.CancelAllLocalNotifications();

		}

		/// <summary>
		/// Reads a tick string saved under saveID; a missing or unparseable value gives the current
		/// local time.
		/// </summary>
		static DateTime parseTime(string saveID)
		{
			long tempDataLong = 0;
			if (Int64.TryParse(PlayerPrefs.GetString(saveID), out tempDataLong)) {
				return new DateTime(tempDataLong);
			} else {
				return DateTime.Now;
			}
		}

		/// <summary>
		/// Main.selectedSkin must be non-null here, since its id is read without a check. The task
		/// manager saves before PlayerPrefs.Save so its keys go out in the same flush.
		/// </summary>
		public static void saveData()
		{
			PlayerPrefs.SetInt("TutorialCompleted",tutorialCompleted?1:0);
			PlayerPrefs.SetInt("sfxMute",sfxMute?1:0);
			PlayerPrefs.SetInt("bgmMute",bgmMute?1:0);
			PlayerPrefs.SetInt("bestGraphics",bestGraphics?1:0);
			PlayerPrefs.SetInt("askForRate",askForRate?1:0);

			PlayerPrefs.SetInt("money",money);
			PlayerPrefs.SetInt("numGift",numGift);
			PlayerPrefs.SetInt("mineStepped",mineStepped);
			PlayerPrefs.SetInt("numSurvivorSaved",numSurvivorSaved);
			PlayerPrefs.SetInt("sampleBundleTriesLeft",sampleBundleTriesLeft);
			PlayerPrefs.SetFloat("bestTimer",bestTimer);
			PlayerPrefs.SetInt("numPlay",numPlay);
			PlayerPrefs.SetString("firstTimeStart",firstTimeStart.Ticks.ToString());
			PlayerPrefs.SetString("timeStartToNextGift",timeStartToNextGift.Ticks.ToString());
			PlayerPrefs.SetString("timeStartTask", timeStartTask.Ticks.ToString());
			PlayerPrefs.SetString("timeRefreshHouseads", timeRefreshHouseads.Ticks.ToString());

			PlayerPrefs.SetString("AvHouseData", AvHouseData);
			PlayerPrefs.SetInt("AvHouseAdsQueue", AvHouseAdsQueue);
			

			PlayerPrefs.SetInt("SaveSurvivorTaskTutorial", SaveSurvivorTaskTutorial ? 1 : 0);
			PlayerPrefs.SetInt("CollectToiletPaperTaskTutorial", CollectToiletPaperTaskTutorial ? 1 : 0);
			PlayerPrefs.SetInt("KnockBoomboxTaskTutorial", KnockBoomboxTaskTutorial ? 1 : 0);
			PlayerPrefs.SetInt("KnockFlamingoTaskTutorial", KnockFlamingoTaskTutorial ? 1 : 0);
			PlayerPrefs.SetInt("ActivateFireworkTaskTutorial", ActivateFireworkTaskTutorial ? 1 : 0);
			PlayerPrefs.SetInt("CollectWaterBottleTaskTutorial", CollectWaterBottleTaskTutorial ? 1 : 0);

			PlayerPrefs.SetInt("shareGameplayVideo",shareGameplayVideo?1:0);
			PlayerPrefs.SetInt("shareVideoHiQuality",shareVideoHiQuality?1:0);

			PlayerPrefs.SetInt("SecretCharacterUnlocked", SecretCharacterUnlocked ? 1 : 0);

			PlayerPrefs.SetString("selectedCharacter",Main.selectedSkin.characterID);
			// A null sample skin is stored as an empty string, which loadData then matches to no
			// character.
			if(Main.sampleBundleSkin==null) 
			{
				PlayerPrefs.SetString("sampleBundleCharacter",string.Empty);
			}
			else
			{
				PlayerPrefs.SetString("sampleBundleCharacter",Main.sampleBundleSkin.characterID);
			}

			PlayerPrefs.SetString("currentLanguange",LanguangeManager.ActiveLanguange.languange);

			GameTaskManager.Instance.Save();

			PlayerPrefs.Save();
		}

		/// <summary>
		/// Unlocks a character and saves at once, separately from saveData. It also blocks the
		/// sample bundle offer by setting muteSampleBundle to 15. The id is added to the list only
		/// once, so repeat calls trigger no achievements.
		/// </summary>
		public static void UnlockCharacter(HumanBaseData skin)
		{
			skin.Unlocked = true;
            muteSampleBundle = 15;
			if (!unlockedCharsID.Contains(skin.characterID))
			{
				unlockedCharsID.Add(skin.characterID);

				// Only the unlock that brings the count to exactly four requests this achievement;
				// the later checks use >=, so for example the ninth unlock requests unlock2 again.
				if (unlockedCharsID.Count == 4)
				{
					GameServicesManager.GetAchievement(AchievementID.unlock1);
				}
				if (unlockedCharsID.Count >= 8)
				{
					GameServicesManager.GetAchievement(AchievementID.unlock2);
				}
				if (unlockedCharsID.Count >= 12)
				{
					GameServicesManager.GetAchievement(AchievementID.unlock3);
				}
				if (unlockedCharsID.Count >= 25)
				{
					GameServicesManager.GetAchievement(AchievementID.unlock4);
				}
				if (unlockedCharsID.Count >= 50)
				{
					GameServicesManager.GetAchievement(AchievementID.unlock5);
				}
			}


			// Checked before the key is set below, so the analytics event is sent only the first
			// time a character is unlocked.
			if ( PlayerPrefs.GetInt(skin.characterID, 0 ) == 0 )
			{
				GoogleAnalytics.Client.SendEventHit("Characters","Unlocked", unlockedCharsID.Count.ToString());
			}

			PlayerPrefs.SetInt(skin.characterID,1);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Picks a random coin amount for the next free gift from a range that depends on numGift.
		/// Random.Range with ints excludes the upper bound, so numGift 3 gives 100 to 149. numGift
		/// is not changed here.
		/// </summary>
		public static int getFreeGiftValue()
		{
			switch (numGift)
			{
				case 0:
				case 1:
					return Random.Range(200, 220);
				case 2:
					return Random.Range(160, 180);
				case 3:
					return Random.Range(100, 150);
				case 4:
					return Random.Range(90, 110);
				case 5:
					return Random.Range(50, 70);
                case 6:
                    return Random.Range(80, 100);
				default:
					return Random.Range(70, 120);
			}
		}

        /// <summary>
        /// True only when no tries are left, the mute counter is at or below zero, and numPlay is a
        /// positive multiple of 5. For example, numPlay 10 gives true and numPlay 12 gives false.
        /// </summary>
        public static bool haveSampleBundle()
        {
            Debug.LogFormat("Tries left: {0} muteSampleBundle: {1} numplay: {2}", sampleBundleTriesLeft, muteSampleBundle, numPlay);
            if (sampleBundleTriesLeft > 0)
            {
                return false;
            }

            if (muteSampleBundle <= 0 && numPlay > 0 )
            {
                return (numPlay%5) == 0;
            }
            return false;
        }

		/// <summary>
		/// Returns the wait in seconds before the next gift. numGift 0 gives 0, so the first gift
		/// is available at once; 4 gives 1800 (30 minutes), and 7 or more gives 21600 (6 hours).
		/// </summary>
		public static float getNextGiftPlayTime()
		{
			switch (numGift)
			{
				case 0:
					return 0;
				case 1:
				case 2:
					return 120;
				case 3:
					return 300;
				case 4:
					return 1800;
				case 5:
					return 3600;
				case 6:
					return 10800;
				default:
					return 21600;
			}
		}

		/// <summary>
		/// Returns the wait in seconds before tasks refresh, rising with the number of refreshes so
		/// far. For example, 3 gives 600 and 11 or more gives 7200.
		/// </summary>
		public static float getTaskWaitRefreshTime(int numTaskRefresh)
		{
			switch (numTaskRefresh)
			{
				case 0:
				case 1:
					return 300;
				case 2:
				case 3:
				case 4:
					return 600;
				case 5:
				case 6:
				case 7:
					return 1200;
				case 8:
				case 9:
				case 10:
					return 2400;
				default:
					return 7200;
			}
		}


		public const int rateCharacterNum=3;

		/// <summary>
		/// Needs the prompt still enabled, at least rateCharacterNum unlocked characters and an
		/// internet connection.
		/// </summary>
		public static bool canShowRate(){
			return askForRate && unlockedCharsID.Count>=rateCharacterNum && GameSettings.haveInternetConnection;
		}

		/// <summary>
		/// Cancels all local notifications, then schedules them again. A gift reminder is scheduled
		/// only from the fifth gift on; task reminders are left to GameTaskManager.
		/// </summary>
		public static void setupLocalNotifs()
		{
			if (SA.Pattern.Singleton<UM_NotificationController>.Instance != null)
			{
				SA.Pattern.Singleton<UM_NotificationController>.Instance.CancelAllLocalNotifications();
				if (numGift >= 5) {
					var elapsedTicks = DateTime.UtcNow.Ticks - timeStartToNextGift.Ticks;
					// Integer division turns the ticks into whole seconds. For example, a duration
					// of 3600 with 1000 seconds elapsed leaves 2600, scheduled as the delay; under
					// 1 second, no reminder is scheduled.
					float waitTimeLeft = nextGiftDuration - (elapsedTicks / TimeSpan.TicksPerSecond);
					if ( waitTimeLeft >= 1 )
					{
						// Random.Range(0,3) picks description key 0, 1 or 2.
						SA.Pattern.Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification(LanguangeManager.getTranslation("notification_bonus_title"),LanguangeManager.getTranslation("notification_bonus_desc"+UnityEngine.Random.Range(0,3))
							,(int)waitTimeLeft,0);
					}
				}

				if (GameTaskManager.Instance != null)
				{
					GameTaskManager.Instance.SetupNotifications();
				}
			}
		}


		#region TASK TUTORIAL

		public static bool SaveSurvivorTaskTutorial=true;
		public static bool CollectToiletPaperTaskTutorial=true;
		public static bool KnockBoomboxTaskTutorial=true;
		public static bool KnockFlamingoTaskTutorial=true;
		public static bool ActivateFireworkTaskTutorial=true;
		public static bool CollectWaterBottleTaskTutorial=true;

		#endregion

		#region Time

		public static DateTime timeStartTask;
		public static DateTime timeRefreshHouseads;
		#endregion

        #region AV_Houseads

        public static string AvHouseData;
        public static int AvHouseAdsQueue;
        #endregion

		#region HIDDEN_CHARACTERS

		public static bool SecretCharacterUnlocked = false;

		#endregion
	}

	/// <summary>
	/// Asset describing one season: its date span as day and month numbers, plus the level
	/// settings, weather, music, spawns, title, skins and tiles used during it. Nothing here checks
	/// the dates.
	/// </summary>
	[CreateAssetMenu(menuName = "SeasonalData")]

	public class SeasonalDate:ScriptableObject
	{
		public Season SeasonID;
		public int StartDate;
		public int StartMonth;
		public int EndDate;
		public int EndMonth;

		public PlayerLevelSetting levelSetting;
		public Weather weather;
		public GameObject[] CustomSpawns;

		public ResourceAudioClip panicBgm;
		public ResourceAudioClip normalBgm;
		public CustomExtraPart[] CustomExtraParts;

		public ResourceSprite CustomTitle;

		public ResourceMaterial[] CustomSurvivorSkins;

		/// <summary>
		/// Tile data that customTileChance applies to; the inspector limits that chance to the
		/// range 0 to 1.
		/// </summary>
		public Map.TileData customTileData;
		[Range(0,1)]
		public float customTileChance=0.5f;
	}

	[System.Serializable]
	public  class CustomExtraPart
	{

		/// <summary>
		/// Character ids this extra part must not be applied to, edited in the inspector.
		/// </summary>
		[SerializeField]private string[] ExcludedID;

		public ResourceHumanBaseExtra CustomPart;

		/// <summary>
		/// Does a linear, exact, case-sensitive match against ExcludedID; an empty array excludes
		/// nothing.
		/// </summary>
		public bool IsExcluded(string id)
		{
			for (int i = 0; i < ExcludedID.Length; i++) {
				if (ExcludedID[i] == id) {
					return true;
				}
			}
			return false;
		}
	}
}
