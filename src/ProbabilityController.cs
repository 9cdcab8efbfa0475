using UnityEngine;

public static class ProbabilityController {
	// Picks an index at random, each rarity weighted by its probability.
	public static int ChoiceRandom(BunnyRarity[] choices) {
		float total = 0f;
		foreach (BunnyRarity choice in choices) {
			total += choice.Probability;
		}

		float pick = Random.value * total;
		for (int i = 0; i < choices.Length; i++) {
			pick -= choices[i].Probability;
			if (pick < 0f) {
				return i;
			}
		}

		return choices.Length - 1;
	}
}
