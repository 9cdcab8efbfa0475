/*
 * An empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;

public class AndroidPermissionsUsageExample : MonoBehaviour
{
}
