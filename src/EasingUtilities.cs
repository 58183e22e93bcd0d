/*
 * Maps a normalized time to a curve value. Inverted methods first replace time with 1 - time, then
 * the base curve is applied, and negated methods return 1 minus that result.
 */
using UnityEngine;

public class EasingUtilities {
	
	public static float GetValue(EasingMethod method, float time) {
		// For squareInverted at time 0.25, time becomes 0.75 and the result is 1 - 0.25² = 0.9375;
		// squareNegated at 0.5 gives 1 - 0.75 = 0.25.
		bool inverted = method == EasingMethod.linearInverted || method == EasingMethod.squareInverted || method == EasingMethod.squareInvertedNegated || method == EasingMethod.edgedInverted;
		bool negated = method == EasingMethod.squareNegated || method == EasingMethod.squareInvertedNegated;
		
		if (inverted) {
			time = 1 - time;
		}
		
		float res = 0.0f;
		switch (method) {
		case EasingMethod.linear: case EasingMethod.linearInverted:
			res = GetLinearValue(time);
			break;
			
		case EasingMethod.edged: case EasingMethod.edgedInverted:
			res = GetEdgedValue(time);
			break;
			
		case EasingMethod.square: case EasingMethod.squareInverted: case EasingMethod.squareNegated: case EasingMethod.squareInvertedNegated:
			res = GetSquareValue(time);
			break;
			
		// Any method not named above yields -1.
		default:
			res = -1;
			break;
		}
		
		if (!negated) {
			return res;
		}
		else {
			return 1 - res;
		}
	}
	
	private static float GetLinearValue(float time) {
		return time;
	}
	
	private static float GetSquareValue(float time) {
		return 1 - (1 - time) * (1 - time);
	}
	
	private static float GetEdgedValue(float time) {
		if (time < 0.5f) {
			return 1.0f;
		}
		
		return 0.0f;
	}
	
}
