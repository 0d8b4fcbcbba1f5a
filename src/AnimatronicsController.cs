using UnityEngine;

/// <summary>
/// An enemy. GameManager activates it when its room is drawn for an enemy.
/// </summary>
public class AnimatronicsController : MonoBehaviour
{
	public enum Rooms { Hall, Library, Bathroom, Kitchen, Bedroom, Livingroom, Pantry, Secretroom, HideInHall, HideInKitchen, HideInPantry, HideInLivingRoom }

	public Rooms CurrentRoom;
}
