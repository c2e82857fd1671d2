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
        // how far away the rough base map replaces full detail, and how far details and trees
        // are drawn (nothing is drawn here; the settings are kept)
        public float basemapDistance { get; set; }
        public float detailObjectDistance { get; set; }
        public float treeDistance { get; set; }
    }
}
