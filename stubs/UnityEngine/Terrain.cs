// Stands in for the Unity engine, which these machines lack: a terrain and its data, as plain holders.
namespace UnityEngine
{
    public class TerrainData : Object
    {
        // the terrain's extent in world units
        public Vector3 size { get; set; }
    }

    public class Terrain : Behaviour
    {
    }
}
