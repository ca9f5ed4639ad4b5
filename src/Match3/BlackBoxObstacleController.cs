/*
 * Destroys a box obstacle by playing a pooled particle whose animator state is named after its
 * type, then running the base animation. At the BlackBox1 stage, the near-end callback also fires
 * a rainbow trigger on every board square in a wave timed by distance. Input, gravity and spawners
 * stay off until every square has fired.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Match3
{
	public class BlackBoxObstacleController : ObstacleController
	{
		public GameObject boxParticlePrefab;

		public override void Animate(Action nearEnd, Action startFall, Action onComplete)
		{
			// Play on layer -1 from time 0 restarts the state, and Update(0f) applies it at once
			// instead of waiting for the next animator tick.
			GameObject boxParticle = TrashMan.spawn(boxParticlePrefab, transform.position, Quaternion.identity);
			boxParticle.transform.SetParent(BoardManager.Instance.animationsRoot);
			Animator boxParticleAnimator = boxParticle.GetComponent<Animator>();
			boxParticleAnimator.Play(obstacleModel.type.ToString(), -1, 0f);
			boxParticleAnimator.Update(0f);

            // Captured now so the callback checks the type the obstacle had when the animation
            // began.
            ObstacleType initialType = obstacleModel.type;

			base.Animate(() =>
			{
                if (initialType == ObstacleType.BlackBox1)
                {
                    SquarePosition position = ((BlackBoxObstacleModel)obstacleModel).position;

                    // Only the last tween to finish sees completeCount equal to squareCount. It
                    // then restores input, gravity and spawners 0.5 s later.
                    int completeCount = 0;
                    int squareCount = 0;

                    StateManager.Instance.LockUserActions();
                    GravityManager.Instance.DisableGravity();
                    SpawnManager.Instance.DisableAllSpawners();

                    // A square 3 columns and 4 rows away has Magnitude 5, so it fires after 5 / 20
                    // = 0.25 s. The box's own square has a delay of 0.
                    foreach (SquareModel square in BoardManager.Instance)
                    {
                        // Divide by 20 because that value seemed fine for the game feel
                        float delay = Magnitude(square.pos.col - position.col, square.pos.row - position.row) / 20;

                        squareCount++;
                        DOTween.Sequence().AppendInterval(delay).OnComplete(() =>
                        {
                            PowerUpManager.Instance.TriggerByPowerUp(-1, square.pos, DropType.Rainbow, "ConsumeRainbowRainbow", false);

                            completeCount++;
                            if (completeCount == squareCount)
                            {
                                DOTween.Sequence().AppendInterval(0.5f).OnComplete(() =>
                                {
                                    StateManager.Instance.UnlockUserActions();
                                    GravityManager.Instance.EnableGravity();
                                    SpawnManager.Instance.EnableAllSpawners();
                                });
                            }
                        });
                    }
                }

                // Runs at every stage, without waiting for the wave to finish.
                nearEnd();
			}, startFall, onComplete);
		}

		private void OnMouseDown()
		{
			AnimateClick();
			((BoxObstacleView)obstacleView).PlayClickAudio();
			PlayerControlManager.Instance.OnClick(BoardManager.Instance.RealPositionToSquarePosition(transform.position));
		}

        /// <summary>
        /// Straight-line length of a column/row offset: (3, 4) gives 5.
        /// </summary>
        public float Magnitude(int col, int row)
        {
            return Mathf.Sqrt(col * col + row * row);
        }
	}
}
