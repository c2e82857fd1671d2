// The adjutant picked on the stage select screen for the next stage, and its pollution cure.
public class AdjutantStageSelection
{
	// Whether an adjutant is picked, and the pollution cure it brings (over 0: the cure applies).
	public bool IsSelectedAdjutant;
	public int pollutionCure;

	// Stops the selection: nothing stays picked; with clearCure the cure is dropped as well.
	public void Stop(bool clearCure)
	{
		IsSelectedAdjutant = false;
		if (clearCure)
		{
			pollutionCure = 0;
		}
	}
}
