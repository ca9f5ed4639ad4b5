/*
 * Adds ice effects to obstacle destruction: a TrashMan particle whose Animator plays the state
 * named after the obstacle type, plus gnome and target bookkeeping on destroy.
 */
using UnityEngine;

namespace Match3
{		
	public class IceObstacleController : ObstacleController
	{
		public GameObject iceParticlePrefab;
		
		public override void Animate(System.Action nearEnd, System.Action startFall, System.Action onComplete) 
		{
			var particle = TrashMan.spawn(iceParticlePrefab, transform.position, Quaternion.identity);
			particle.transform.SetParent(BoardManager.Instance.animationsRoot);
			var anim = particle.GetComponent<Animator>();
			// The state name is the obstacle type's enum name; Update(0) applies its first frame
			// immediately.
			anim.Play(obstacleModel.type.ToString(), -1, 0f);
			anim.Update(0f);
			
			base.Animate(nearEnd, startFall, onComplete);
		}	

		public override void AnimateDestroy(SquarePosition position)
		{			
			Animate(()=> {GnomeManager.Instance.CheckGnomes(); TargetManager.Instance.AddToTarget(ObstacleManager.Instance.GetTargetTypeForObstacle(obstacleModel.type), 1);}, ()=> {}, ()=> {
				Clear();

				var iceObj = GnomeManager.Instance.GetIceObstacleObject(position);
				if(iceObj != null)
				{
					TrashMan.despawn(iceObj);
					GnomeManager.Instance.RemoveIceObstacleObject(position);
				}
			});
			// Called right after Animate returns, while the ice object itself is despawned only in
			// the completion callback.
			GnomeManager.Instance.RemoveIceObstacle(position);
		}
	}
}
