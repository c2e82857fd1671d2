using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprite 2D 슬라이서 조각 정보
/// </summary>
public class SpriteSlicer2DSliceInfo {
	/// <summary>
	/// This only holds data; none of the members check their values.
	/// </summary>
	GameObject go; 			// 슬라이싱된 오브젝트
	Vector2 startPos; 		// 잘리는 시작점
	Vector2 endPos;			// 잘리는 끝점
	/// <summary>
	/// The list is created empty, so OldList is never null unless it is set to null.
	/// </summary>
	List<GameObject> oldList = new List<GameObject>();		// 슬라이싱을 객체가 이전에 화면에 표시된 목록
	
	public GameObject GO				{ get{ return go;		} set{go 		= value;}}
	public Vector2 StartPos				{ get{ return startPos;	} set{startPos 	= value;}}
	public Vector2 EndPos				{ get{ return endPos;	} set{endPos 	= value;}}
	public List<GameObject> OldList		{ get{ return oldList;	} set{oldList 	= value;}}
}
