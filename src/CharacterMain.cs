using UnityEngine;

/// <summary>
/// Root of the player character prefab.
/// </summary>
public class CharacterMain : MonoBehaviour
{
    public HumanBase humanBase;
}
