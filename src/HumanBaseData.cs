using Data;
using UnityEngine;

public enum CharSelectedAnim
{
    Idle, Wave, Dance
}

[CreateAssetMenu(menuName = "HumanBaseData")]
public class HumanBaseData : ScriptableObject
{
    public string characterID;
    [System.NonSerialized] public bool Unlocked;
    public PlayerLevelSetting levelSetting;
    public bool idleUseRootMotion;
    public CharSelectedAnim charSelectedAnim;
}
