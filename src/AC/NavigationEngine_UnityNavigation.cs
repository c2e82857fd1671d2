/*
 * Turns a start and target position into waypoints on Unity's NavMesh, and shows or hides every
 * NavMeshSegment object in the scene. GetPointsArray asks for a path across all areas. If that
 * fails, it snaps each endpoint onto the mesh and tries again. It then drops a first corner that
 * sits on the start, and falls back to the target alone when no corners result.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	public class NavigationEngine_UnityNavigation : NavigationEngine
	{
		
		public NavigationEngine_UnityNavigation ()
		{}
		
		
		public override Vector3[] GetPointsArray (Vector3 startPosition, Vector3 targetPosition)
		{
			NavMeshHit hit = new NavMeshHit ();
			NavMeshPath path = new NavMeshPath ();
			
			// An area mask of -1 lets the path cross every NavMesh area.
			if (!NavMesh.CalculatePath (startPosition, targetPosition, -1, path))
			{
				// Cannot calculate path -- perhaps slightly outside NavMesh edge?
				
				float sampleRange = 0.001f;
				sampleRange = 0.001f;
				// The search radius grows 0.001, 0.051, … 0.951, so a point up to about 0.95 units
				// off the mesh is snapped onto it; farther points keep their original position.
				for (; sampleRange < 1f; sampleRange += 0.05f)
				{
					if (NavMesh.SamplePosition (startPosition, out hit, sampleRange, -1))
					{
						startPosition = hit.position;
						break;
					}
				}
				
				sampleRange = 0.001f;
				for (; sampleRange < 1f; sampleRange += 0.05f)
				{
					if (NavMesh.SamplePosition (targetPosition, out hit, sampleRange, -1))
					{
						targetPosition = hit.position;
						break;
					}
				}
				
				// The retry's result is not checked; if it still gives no corners, the fallback
				// below returns just the target.
				NavMesh.CalculatePath (startPosition, targetPosition, -1, path);
			}
				
			List<Vector3> nodePoints = new List<Vector3>();
			
			foreach (Vector3 point in path.corners)
			{
				nodePoints.Add (point);
			}
			
			if (nodePoints.Count > 1)
			{
				// Only x and z are compared, so a first corner directly above or below the start
				// is dropped too. The count check above keeps at least one waypoint.
				if (nodePoints[0].x == startPosition.x)
				{
					if (nodePoints[0].z == startPosition.z)
					{
						nodePoints.RemoveAt (0);
					}
				}
			}
			
			if (nodePoints.Count == 0)
			{
				nodePoints.Clear ();
				nodePoints.Add (targetPosition);
			}
			
			return nodePoints.ToArray ();
		}
		
		
		public override string GetPrefabName ()
		{
			return "NavMeshSegment";
		}
		
		
		public override void SetVisibility (bool show)
		{
			// Searches the whole scene on each call.
			NavMeshSegment[] segments = GameObject.FindObjectsOfType(typeof(NavMeshSegment)) as NavMeshSegment[];
			
			foreach (NavMeshSegment segment in segments)
			{
				if (show)
				{
					segment.Show ();
				}
				else
				{
					segment.Hide ();
				}
			}
		}
		
	}

}
