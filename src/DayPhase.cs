/// <summary>
/// The sun's phases. dayNightCycle ends a phase once worldTime passes its value less 45; worldTime
/// runs from -45 and wraps at 315, so each phase lasts 90 and Night hands over to Dawn at the wrap.
/// </summary>
public enum DayPhase {
	Dawn = 90,
	Day = 180,
	Dusk = 270,
	Night = 360
}
