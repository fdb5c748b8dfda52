using UnityEngine;

public class DropHeli : MonoBehaviour
{
}
