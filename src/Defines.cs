// Game-wide define values that the table code compares with.
public static class Defines
{
    public static class Item
    {
        // Effect codes of the item and skill tables; None is what GetStringDefine answers for an
        // effect name the define table does not hold.
        public enum EFFECT
        {
            None = -1,
        }
    }
}
