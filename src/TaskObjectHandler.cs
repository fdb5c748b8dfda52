using UnityEngine;

public class TaskObjectHandler : MonoBehaviour
{
}
