// Stands in for the Unity engine, which these machines lack: the table of named layers.
namespace UnityEngine
{
    public struct LayerMask
    {
        // the engine's built-in layers; the game's own are given numbers from 8 up as they are asked for
        static readonly System.Collections.Generic.Dictionary<string, int> layers =
            new System.Collections.Generic.Dictionary<string, int>
            {
                { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            lock (layers)
            {
                int layer;
                if (!layers.TryGetValue(layerName, out layer))
                {
                    layer = 8 + layers.Count - 5;
                    if (layer > 31)
                        return -1;
                    layers[layerName] = layer;
                }
                return layer;
            }
        }
    }
}
