using UnityEngine;

public class DraculaBatMode : MonoBehaviour
{
}
