using Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The round's HUD: the speed-up progress bar and the level.
/// </summary>
public class ControlScreen : MenuBase
{
    [SerializeField] private Image speedUpProgress;
    [SerializeField] private Text levelText;

    public override void init()
    {
        base.init();
        UpdateSpeedUpProgress(0);
        SpeedUp(0);
    }

    public void startGame()
    {
        // There is no tutorial: the first game marks it done, or no zombie would ever spawn.
        GameData.tutorialCompleted = true;
    }

    public void UpdateSpeedUpProgress(float progress)
    {
        speedUpProgress.fillAmount = progress;
    }

    public void SpeedUp(int level)
    {
        levelText.text = "Level " + (level + 1);
    }
}
