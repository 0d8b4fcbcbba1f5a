using UnityEngine;

/// <summary>
/// An object that the player can use. The door kinds come first and end with LockedDoor. A locked
/// object shows the colour of the key that opens it.
/// </summary>
public class InteractiveObj : MonoBehaviour
{
	public enum Interact { Door, LockedDoor, FakeKey, Key }

	public Interact obj;
	public bool isLocked;
	public GameObject key;

	public void ChangeColor()
	{
		GetComponent<Renderer>().material.color = isLocked ? key.GetComponent<Renderer>().material.color : Color.white;
	}
}
