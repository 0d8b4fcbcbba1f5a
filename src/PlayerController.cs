/*
 * Holds the player's NavMeshAgent and caches the first active PlayerController found, looking
 * again whenever the cached one is destroyed.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The player, moved by its NavMeshAgent.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public enum Rooms { Hall, Library, Bathroom, Kitchen, Bedroom, Livingroom, Pantry, Secretroom, HideInHall, HideInKitchen, HideInPantry, HideInLivingRoom }

	public NavMeshAgent agent;

	static PlayerController _instance = null;

	public static PlayerController Instance {
		get {
			if (_instance == null){
				_instance = FindObjectOfType<PlayerController>();
			}
			return _instance;
		}
	}
}
