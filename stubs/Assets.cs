// Stand-ins for the three store assets on the bus (a car controller, police lights, a mini map item):
// only the members the scripts call. There is no car physics, light or mini map here.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public bool steeringWheelControl;
}

public class PoliceLights : MonoBehaviour
{
	public bool activeLight;
}

public class bl_MiniMapItem : MonoBehaviour
{
	// Hides the item's icon on the mini map: with no map here it says so.
	public void HideItem()
	{
		Debug.Log("mini map: icon of " + base.gameObject.name + " hidden");
	}
}
