/*
 * Marks a drop surface with the list type it stands for.
 */
using UnityEngine;

public class NGUIGuildDominionTacticsSquadDragDropPlace : MonoBehaviour {
    /// <summary>
    /// NONE means "no list"; drops with this type on either side are ignored.
    /// </summary>
    public enum ePlaceType { 
        NONE,
        ASSIGN_SQUAD,
        NOT_ASSIGN
    }

    public ePlaceType PlaceType;
}
