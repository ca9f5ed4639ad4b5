/*
 * Extends the base animation: at near-end it calls JamManager.PreventAction and refreshes jam
 * borders at the model's position before the caller's nearEnd. It also spawns a jam particle under
 * the animations root.
 */
using UnityEngine;

namespace Match3
{		
	public class JamObstacleController : ObstacleController
	{
		public GameObject jamParticlePrefab;
		
		public override void Animate(System.Action nearEnd, System.Action startFall, System.Action onComplete) 
		{
			base.Animate(()=> { 
				JamManager.Instance.PreventAction();
				ObstacleManager.Instance.jamBordersController.UpdateBordersAt(((JamObstacleModel)obstacleModel).position);
				nearEnd();
			}, startFall, onComplete);
			var particle = TrashMan.spawn(jamParticlePrefab, transform.position, Quaternion.identity);
			particle.transform.SetParent(BoardManager.Instance.animationsRoot);

		}		
	}
}
