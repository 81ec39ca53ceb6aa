using UnityEngine;

/// <summary>
/// Card rarities as the int values kept in Card.rarity, so they compare directly with it.
/// </summary>
public static class Rarity {
	public const int Common = 0;
	public const int Rare = 1;
	public const int Epic = 2;
}
