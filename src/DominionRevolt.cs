using UnityEngine;

/// <summary>
/// Adds nothing to DominionPlay; every member comes from the base class.
/// </summary>
public class DominionRevolt : DominionPlay
{
}
