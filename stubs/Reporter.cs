// Stand-in for the Reporter log viewer (not available here): starting it only writes to the log.
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public void Initialize() { Debug.Log("[Reporter] log viewer initialized"); }
}
