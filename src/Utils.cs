/*
 * Shared static helpers. Serializable UnityEvent subclasses let typed events appear in the
 * inspector. The random helpers all draw from one shared System.Random. Also includes a shuffle,
 * child removal and a min:sec formatter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class Utils {
	[Serializable]
	public class UnityEventString : UnityEvent<string> {}
	[Serializable]
	public class UnityEventFloat : UnityEvent<float> {}

	[Serializable]
	public class UnityEventInt : UnityEvent<int> {}
	
	[Serializable]
	public class UnityEventVector3 : UnityEvent<Vector3> {}

	private static System.Random rng = new System.Random();
	
	public static int RandomInt(int min, int max) {
		// min is inclusive and max exclusive.
		return rng.Next(min, max);
	}

	public static bool Roll(int chance) {
		// chance is a percentage drawn against 0..99. Roll(30) succeeds on 30 of 100 values; 100
		// or more always succeeds, and 0 or less never does.
		return chance > RandomInt(0, 100);
	}

	public static T RandomElement<T>(IEnumerable<T> set) {

		// An array input is reused; any other sequence is materialised once so Length and indexing
		// work.
		var copy = set as T[] ?? set.ToArray();

		// An empty input yields default(T).
		return copy.Any() ? copy.ElementAt(RandomInt(0, copy.Length)) : default(T);

	}

	public static T RandomEnumValue<T>() {
		var valuesArray = Enum.GetValues(typeof(T));
		return (T) valuesArray.GetValue(rng.Next(valuesArray.Length));
	}

	public static float RandomFloat(float min = 0, float max = 1) {
		return min + (float) rng.NextDouble() * (max - min);
	}

	/// <summary>
	/// Fisher–Yates shuffle on a copied list, so the input sequence is left untouched.
	/// </summary>
	public static IEnumerable<T> Shuffle<T>(IEnumerable<T> set) {
		
		var list = set.ToList();

		var n = list.Count;
		
        while (n > 1) {
			n--;
			
			// k is drawn from 0..n inclusive, so an element may stay in place; this keeps every
			// permutation equally likely.
			var k = rng.Next(n + 1);
			
			var value = list[k];
			list[k] = list[n];
			list[n] = value;
        }

		return list;
		
	}

	public static void RemoveChildren(Transform transform) {
		var childrenQty = transform.childCount;

		Debug.Log("Removing children: " + childrenQty);

		// Walks backwards because DestroyImmediate removes the child at once, which would shift
		// forward indices.
		for (var i = childrenQty - 1; i >= 0; i--) {
			GameObject.DestroyImmediate(transform.GetChild(i).gameObject);
		}
	}

	public static string MinSec(float time) {
		// Fractions are truncated and seconds padded to two digits, so 125.7 gives "2:05".
		var min = ((int) time / 60).ToString();
		var sec = ((int) time % 60).ToString();
		if (sec.Length < 2) {
			sec = "0" + sec;
		}
		return $"{min}:{sec}";
	}
	
}
