/*
 * Each time the component is enabled, this moves beeObject along one of four preset DOTween paths,
 * extended out to a far corner. When the tween completes, it despawns this GameObject through
 * TrashMan. A static counter shared by all instances picks the path in turn, and isFinished stops
 * a re-enable from starting a second flight.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
	public class BeeAnimationComponent : AnimationCompleteComponent
	{		
		public GameObject beeObject;

		[Header("Paths")]
		public DOTweenPath topLeftPath;
		public DOTweenPath topRightPath;
		public DOTweenPath bottomLeftPath;
		public DOTweenPath bottomRightPath;

		[Header("Bee parameters")]
		public float speed = 10;
		public Ease curveEaseType = Ease.InSine;
		
		private static int pathIndex = 0;

		private bool isFinished = true;

		private void OnEnable()
		{
			if (isFinished)
			{
				isFinished = false;

				var finalPos = new Vector3(20, 20);
				var path = topLeftPath;
				// pathIndex mod 4 picks both the path and the end point, so the fifth bee (index
				// 4) again gets topLeftPath and (-20, 20).
				if (pathIndex % 4 == 0)
				{
					path = topLeftPath;
					finalPos = new Vector3(-20, 20);
				}
				else if (pathIndex % 4 == 1)
				{
					path = topRightPath;
					finalPos = new Vector3(20, 20);
				}
				else if (pathIndex % 4 == 2)
				{
					path = bottomLeftPath;
					finalPos = new Vector3(-20, -20);
				}
				else
				{
					path = bottomRightPath;
					finalPos = new Vector3(20, -20);
				}
				
				pathIndex++;
				
				beeObject.transform.Rotate(0, 0, 45);
				var waypoints = new List<Vector3>();

				//start point;
				var start = path.wps[path.wps.Count - 1];
				
				foreach (var waypoint in path.wps)
				{
					waypoints.Add(waypoint);
				}
				
				//end point
				var end = finalPos;
				
				// Adds points about 2 units apart toward end. For example, last waypoint (0,0) and
				// end (-20,20) give k≈14.14, dir of length 2, and 14 added points.
				var lastWp = waypoints[waypoints.Count-1];
				float k = (end - lastWp).magnitude / 2;
				var dir = (end - lastWp) / k;
				for (int i = 0; i < (int) k; i++)
				{
					waypoints.Add(lastWp + dir);
					lastWp += dir;
				}
				
				waypoints.Add(end);

				Vector2 oldPosition = beeObject.transform.position;
				
				// Turns the bee to face its movement since the last update; rotation restarts from
				// identity each time, so angles never accumulate.
				System.Action lookAt = () =>
				{

					var newPosition = (Vector2) beeObject.transform.position;
					var dirVector2 = newPosition - oldPosition;

					

					var angle = Vector2.SignedAngle(Vector2.right, dirVector2);

					beeObject.transform.localRotation = Quaternion.identity;

					beeObject.transform.Rotate(0, 0, angle);

					oldPosition = newPosition;

				};

				beeObject.transform.DOPath(waypoints.ToArray(), speed, PathType.CatmullRom, PathMode.Full3D, 10, Color.white).SetSpeedBased().SetEase(curveEaseType).SetOptions(false).OnUpdate(() =>
				{
					lookAt();
				}).OnComplete(()=>
				{
					TrashMan.despawn(gameObject);

					isFinished = true;
				});
			}
		}
	}
}
