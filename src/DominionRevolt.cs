using UnityEngine;

/// <summary>
/// Adds nothing to DominionPlay but another name for the opponents; every other member comes
/// from the base class.
/// </summary>
public class DominionRevolt : DominionPlay
{
}
