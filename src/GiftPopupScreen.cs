using System;
using Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The free gift, shown by Main.initGame once the wait since the last one has passed.
/// </summary>
public class GiftPopupScreen : MenuBase
{
    [SerializeField] private Text giftValueText;

    private int giftValue;

    public override void init()
    {
        giftValue = GameData.getFreeGiftValue();
        giftValueText.text = giftValue.ToString();
        base.init();
    }

    public void ClaimGift()
    {
        Main.instance.addMoney(giftValue);
        GameData.numGift++;
        GameData.nextGiftDuration = GameData.getNextGiftPlayTime();
        GameData.timeStartToNextGift = DateTime.UtcNow;
        GameData.saveData();
        HideGiftPopUp();
    }

    public void HideGiftPopUp()
    {
        UIManager.HidePanels(animUI);
    }
}
