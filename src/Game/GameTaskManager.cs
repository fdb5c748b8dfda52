using System;
using Data;
using Localization;
using UnityEngine;

namespace Game
{
    public enum SpawnItem
    {
        None, Survivor, ToiletPaper, Boombox, Flamingo, Firework, WaterBottle
    }

    /// <summary>
    /// A task is done after goal seconds of chase with its item around, and pays reward coins.
    /// </summary>
    [Serializable]
    public class GameTask
    {
        public SpawnItem spawnItem;
        public float goal;
        public int reward;
    }

    /// <summary>
    /// Between rounds a new task comes once the refresh wait since GameData.timeStartTask has
    /// passed; the wait grows with each task done.
    /// </summary>
    public class GameTaskManager : MonoBehaviour
    {
        public static GameTaskManager Instance;

        [SerializeField] private GameTask[] tasks;
        [NonSerialized] public GameTask activeTask;

        private int numTaskRefresh;
        private float progress;

        private void Awake()
        {
            Instance = this;
            numTaskRefresh = PlayerPrefs.GetInt("numTaskRefresh");
            int saved = PlayerPrefs.GetInt("activeTask", -1);
            if (saved >= 0 && saved < tasks.Length)
            {
                activeTask = tasks[saved];
            }
            progress = PlayerPrefs.GetFloat("taskProgress");
        }

        private float waitTimeLeft()
        {
            return GameData.getTaskWaitRefreshTime(numTaskRefresh) - (float)(DateTime.UtcNow - GameData.timeStartTask).TotalSeconds;
        }

        public void SwitchToIngame(bool ingame)
        {
            if (!ingame && activeTask == null && waitTimeLeft() <= 0)
            {
                activeTask = tasks[UnityEngine.Random.Range(0, tasks.Length)];
                progress = 0;
            }
        }

        public void UpdateActiveTask()
        {
            if (activeTask == null)
            {
                return;
            }
            progress += Time.deltaTime;
            if (progress >= activeTask.goal)
            {
                Main.instance.addMoney(activeTask.reward);
                activeTask = null;
                numTaskRefresh++;
                GameData.timeStartTask = DateTime.UtcNow;
            }
        }

        public void Save()
        {
            PlayerPrefs.SetInt("numTaskRefresh", numTaskRefresh);
            PlayerPrefs.SetInt("activeTask", Array.IndexOf(tasks, activeTask));
            PlayerPrefs.SetFloat("taskProgress", progress);
        }

        public void SetupNotifications()
        {
            float waitLeft = waitTimeLeft();
            if (activeTask == null && waitLeft >= 1)
            {
                SA.Pattern.Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification(
                    LanguangeManager.getTranslation("notification_task_title"),
                    LanguangeManager.getTranslation("notification_task_desc"), (int)waitLeft, 1);
            }
        }
    }
}
