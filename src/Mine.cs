using UnityEngine;

public class Mine : MonoBehaviour
{
}
