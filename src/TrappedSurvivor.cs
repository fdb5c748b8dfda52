using UnityEngine;

public class TrappedSurvivor : MonoBehaviour
{
}
