/// <summary>
/// Selects the curve PlanetLogic uses to turn health into plane opacity.
/// </summary>
public enum EasingMethod {
	linear,
	linearInverted,
	square,
	squareInverted,
	squareNegated,
	squareInvertedNegated,
	edged,
    edgedInverted
}
