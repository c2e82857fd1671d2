// The adjutant grades the code compares against by letter; grades are the table's numbers.
public static class GRADE_TYPE
{
	// SS: the grade from which a new adjutant is announced in chat (the reward screen makes
	// the same announcement from grade 5).
	public const int SS = 5;
}
