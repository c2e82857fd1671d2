/*
 * Static entry point that forwards JSON text parsing to JSONNode.Parse.
 */
#region COMPILER DIRECTIVES


#endregion

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
	        return JSONNode.Parse(aJSON);
        }
    }
}
