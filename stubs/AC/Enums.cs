// Stands in for the adventure toolkit's (namespace AC) enums that src/AC/*.cs uses and
// src/AC/GlobalStruct.cs does not declare.
namespace AC
{
    /// <summary>How a timed move eases from start to end.</summary>
    public enum MoveMethod
    {
        Linear,
        Smooth,
        Curved,
        EaseIn,
        EaseOut,
        CustomCurve
    }

    /// <summary>How a camera axis may turn: freely, not at all, or within limits.</summary>
    public enum RotationLock
    {
        Free,
        Locked,
        Limited
    }
}
