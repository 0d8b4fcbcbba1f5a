using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point in a room: the room it stands in, the rooms it leads to, and the objects at it.
/// </summary>
public class NavMeshPointGo : MonoBehaviour
{
	public enum Room { Hall, Library, Bathroom, Kitchen, Bedroom, Livingroom, Pantry, Secretroom, HideInHall, HideInKitchen, HideInPantry, HideInLivingRoom }

	public Room CurRoom;
	public List<Room> NextRoom;
	public InteractiveObj[] Obj;
}
