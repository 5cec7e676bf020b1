using System.Collections.Generic;
using UnityEngine;

public class PlayerData : MonoBehaviour {

	/// <summary>
	/// A dictionary containing all the kinds of fame and how famous the player is with each faction.
	/// </summary>
	/// <value>The fame.</value>
	[ShowInInspector]
	public readonly Dictionary<AICustomerPersona.Faction, ObservableValue<float>> fame = new Dictionary<AICustomerPersona.Faction, ObservableValue<float>>();

	/// <summary>
	/// The player's current money
	/// </summary>
	/// <returns></returns>
	[ShowInInspector]
	public readonly ObservableValue<int> money = new ObservableValue<int>();

	/// <summary>
	/// Populate the fame dictionary with all factions
	/// </summary>
	public PlayerData()
	{
		// Keys are Faction values 0 to 8; Player saves fame in key order and casts each position
		// back, so this range sets the save layout.
		for (int i = 0; i < 9; i++)
			fame.Add((AICustomerPersona.Faction)i, new ObservableValue<float>());
	}
}
