using UnityEngine;

public class MissileLauncher : MonoBehaviour
{
}
