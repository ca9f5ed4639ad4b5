/*
 * Runs the power-up drops on the board: it triggers single power-ups, resolves two power-ups
 * swapped together as a combo, and applies each blast's effect to the squares it reaches. The
 * player-facing entry points UsePowerUp and UseCombo read the drop type at each position and hand
 * the work to one of four consumer objects. They also credit TargetManager, tell the sound and
 * metrics managers, and then destroy the container of each used square. The consumers call back
 * into the TriggerBy methods for every square a blast reaches. Those methods go through
 * TriggerControl, which chain-fires stable power-ups, tweens ordinary drops and routes the
 * trigger. Merge locks are a set of position hashes kept here, and Clear resets both them and all
 * four consumers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Scene singleton that every other manager reaches through Instance; it keeps one consumer per
    /// power-up family and the merge-lock set.
    /// </summary>
    public class PowerUpManager: MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it is null until this component has awoken and points to the most
        /// recently awoken instance.
        /// </summary>
        public static PowerUpManager Instance;
        
        [NonSerialized]
        public BombConsumer bombConsumer = new BombConsumer();

        [NonSerialized]
        public FireworkConsumer fireworkConsumer = new FireworkConsumer();
        
        [NonSerialized]
        public RainbowConsumer rainbowConsumer = new RainbowConsumer();
        
        [NonSerialized]
        public PlaneConsumer planeConsumer = new PlaneConsumer();

        public PowerUpAnimationHelper powerUpAnimationHelper;

        /// <summary>
        /// Holds SquarePosition.hash values, so one entry stands for one board square and adding
        /// the same square twice keeps a single entry.
        /// </summary>
        private HashSet<int> mergeLocks = new HashSet<int>();

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Entry point for firing a power-up without a chosen colour type; a square whose hash is
        /// in mergeLocks returns false without touching the board.
        /// </summary>
        public bool UsePowerUp(SquarePosition position)
        {
            if (!mergeLocks.Contains(position.hash))
            {
                mergeLocks.Remove(position.hash);
                return UsePowerUp(position, DropType.None);
            }

            return false;
        }

        /// <summary>
        /// Fires the power-up at position and returns true only when a consumer ran and its
        /// container was destroyed; an empty square or an ordinary drop returns false with no side
        /// effects. selectedType is passed only to the rainbow consumer.
        /// </summary>
        public bool UsePowerUp(SquarePosition position, DropType selectedType = DropType.None)
        {
            // GetPowerUpType returns the type of any drop, not only power-ups, so ordinary colours
            // fall through to the final else and return false.
            DropType powerupType = GetPowerUpType(position);
            
            if (powerupType != DropType.None)
            {
                // Read before the consumer runs and before the container is destroyed below,
                // because the drop is no longer reachable after removal.
                bool isCreatedByCombo = position.squareModel.container.drop.isCreatedByCombo;
                
                if (powerupType == DropType.Bomb)
                {
                    bombConsumer.ConsumeBomb(position);
                    TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                }
                else if (powerupType == DropType.FireworkHorizontal)
                {
                    fireworkConsumer.ConsumeFireworkPowerUp(position, DropType.FireworkHorizontal);
                    TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
                }
                else if (powerupType == DropType.FireworkVertical)
                {
                    fireworkConsumer.ConsumeFireworkPowerUp(position, DropType.FireworkVertical);
                    TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
                }
                else if (powerupType == DropType.Rainbow && (StateManager.Instance.state == BoardState.Complete
                                                             || !StateManager.Instance.IsUserActionsLocked()
                                                             || rainbowConsumer.IsRainbowComboActive()))
                {
                    // Reached only when the board is Complete, user actions are unlocked, or a
                    // rainbow combo is already running; a rainbow outside those states falls to
                    // the else branch, returns false and stays on the board.
                    rainbowConsumer.ConsumeRainbow(position, null, selectedType);
                    TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
                }
                else if (powerupType == DropType.Plane)
                {
                    planeConsumer.ConsumePlane(position);
                    TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                }
                else
                {
                    // Covers ordinary drops and a gated-off rainbow; no target, sound or metric is
                    // recorded for them.
                    return false;
                }
                
                // Drops flagged isCreatedByCombo skip the sound and metrics calls, but they are
                // still credited to targets above and still destroyed below.
                if (!isCreatedByCombo)
                {
                    Match3SoundManager.Instance.RegisterPowerUpUse();
                    MetricsManager.Instance.RecordPowerUpUse(powerupType);
                }

                // The used power-up's own container is removed from its square and destroyed after
                // the consumer has started, so the consumer still sees the drop when it starts.
                ContainerManager.Instance.DestroyContainerOf(
                    ContainerManager.Instance.RemoveContainerAt(BoardManager.Instance.GetSquare(position)));

                // In the Complete state each fired power-up also spawns a coin tween from its
                // square.
                if (StateManager.Instance.state == BoardState.Complete)
                {
                    TargetManager.Instance.CreateCoinTween(position, powerupType);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves a swap of two power-ups into one combined effect. Each matching pair credits
        /// both drops to targets, and the rainbow pairs also record a rainbow metric. After the
        /// chain, both types and a combo use are recorded and both containers are destroyed, even
        /// when no branch matched.
        /// </summary>
        public void UseCombo(SquarePosition primaryPosition, SquarePosition secondaryPosition)
        {
            DropType powerUpType1 = GetPowerUpType(primaryPosition);
            DropType powerUpType2 = GetPowerUpType(secondaryPosition);

            // Branches are tested in order and at most one runs. Mixed pairs are listed in both
            // orders, but bomb with firework and firework with firework each use one branch for
            // either order.
            if (powerUpType1 == DropType.Bomb && powerUpType2 == DropType.Bomb)
            {
                bombConsumer.ConsumeBombBomb(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);

                Match3SoundManager.Instance.RegisterPowerUpUse();
            }
            else if ((powerUpType1 == DropType.Bomb && (powerUpType2 == DropType.FireworkHorizontal || powerUpType2 == DropType.FireworkVertical))
                     || (powerUpType2 == DropType.Bomb && (powerUpType1 == DropType.FireworkHorizontal || powerUpType1 == DropType.FireworkVertical)))
            {
                // Called with primary and secondary in swap order whichever of the two is the
                // bomb; the third argument is the secondary position, as in the other two-position
                // consumer calls.
                fireworkConsumer.ConsumeBombFirework(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);

                Match3SoundManager.Instance.RegisterPowerUpUse();
            }
            else if ((powerUpType1 == DropType.FireworkHorizontal || powerUpType1 == DropType.FireworkVertical)
                     && (powerUpType2 == DropType.FireworkHorizontal || powerUpType2 == DropType.FireworkVertical))
            {
                fireworkConsumer.ConsumeFireworkFirework(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);

                Match3SoundManager.Instance.RegisterPowerUpUse();
            }
            else if (powerUpType1 == DropType.Rainbow && powerUpType2 == DropType.Bomb)
            {
                // Both rainbow-with-bomb orders make the same call with the same arguments, so the
                // resulting effect does not depend on which drop was swapped onto which.
                rainbowConsumer.ConsumeRainbow(secondaryPosition, primaryPosition, DropType.Bomb);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
                MetricsManager.Instance.RecordRainbowUse(DropType.Bomb);
                Match3SoundManager.Instance.RegisterRainbowCombo();
            }
            else if (powerUpType1 == DropType.Bomb && powerUpType2 == DropType.Rainbow)
            {
                rainbowConsumer.ConsumeRainbow(secondaryPosition, primaryPosition, DropType.Bomb);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
                MetricsManager.Instance.RecordRainbowUse(DropType.Bomb);
                Match3SoundManager.Instance.RegisterRainbowCombo();
            }
            else if (powerUpType1 == DropType.Rainbow && powerUpType2 == DropType.Rainbow)
            {
                rainbowConsumer.ConsumeRainbowRainbow(secondaryPosition, primaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
                MetricsManager.Instance.RecordRainbowUse(DropType.Rainbow);
                Match3SoundManager.Instance.RegisterRainbowRainbow();
            }
            else if ((powerUpType1 == DropType.Rainbow)
                     && (powerUpType2 == DropType.FireworkHorizontal || powerUpType2 == DropType.FireworkVertical))
            {
                // For rainbow with firework the firework's own orientation, horizontal or
                // vertical, is passed as the selected type.
                rainbowConsumer.ConsumeRainbow(secondaryPosition, primaryPosition, powerUpType2);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
                MetricsManager.Instance.RecordRainbowUse(powerUpType2);
                Match3SoundManager.Instance.RegisterRainbowCombo();
            }
            else if ((powerUpType2 == DropType.Rainbow)
                     && (powerUpType1 == DropType.FireworkHorizontal || powerUpType1 == DropType.FireworkVertical))
            {
                rainbowConsumer.ConsumeRainbow(secondaryPosition, primaryPosition, powerUpType1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
                MetricsManager.Instance.RecordRainbowUse(powerUpType1);
                Match3SoundManager.Instance.RegisterRainbowCombo();
            }
            else if ((powerUpType1 == DropType.Plane)
                     && (powerUpType2 == DropType.FireworkHorizontal || powerUpType2 == DropType.FireworkVertical))
            {
                // The plane position is always passed first, so in the mirrored branch below the
                // arguments are swapped while the last argument stays the secondary position.
                planeConsumer.ConsumePlaneFirework(primaryPosition, secondaryPosition, powerUpType2, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
                Match3SoundManager.Instance.RegisterPowerUpUse();
            }
            else if ((powerUpType2 == DropType.Plane)
                     && (powerUpType1 == DropType.FireworkHorizontal || powerUpType1 == DropType.FireworkVertical))
            {
                planeConsumer.ConsumePlaneFirework(secondaryPosition, primaryPosition, powerUpType1, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
                Match3SoundManager.Instance.RegisterPowerUpUse();
            }
            else if (powerUpType1 == DropType.Plane && powerUpType2 == DropType.Bomb)
            {
                planeConsumer.ConsumePlaneBomb(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                Match3SoundManager.Instance.RegisterPowerUpUse();
            }
            else if (powerUpType2 == DropType.Plane && powerUpType1 == DropType.Bomb)
            {
                planeConsumer.ConsumePlaneBomb(secondaryPosition, primaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                Match3SoundManager.Instance.RegisterPowerUpUse();
            }
            else if (powerUpType1 == DropType.Plane && powerUpType2 == DropType.Plane)
            {
                planeConsumer.ConsumePlanePlane(primaryPosition, secondaryPosition, secondaryPosition);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                Match3SoundManager.Instance.RegisterPowerUpUse();
            }
            else if (powerUpType1 == DropType.Rainbow && powerUpType2 == DropType.Plane)
            {
                rainbowConsumer.ConsumeRainbow(secondaryPosition, primaryPosition, DropType.Plane);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
                MetricsManager.Instance.RecordRainbowUse(DropType.Plane);
                Match3SoundManager.Instance.RegisterRainbowCombo();
            }
            else if (powerUpType2 == DropType.Rainbow && powerUpType1 == DropType.Plane)
            {
                rainbowConsumer.ConsumeRainbow(secondaryPosition, primaryPosition, DropType.Plane);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
                MetricsManager.Instance.RecordRainbowUse(DropType.Plane);
                Match3SoundManager.Instance.RegisterRainbowCombo();
            }

            // These three calls run for every combo call, including a pair that matched no branch,
            // in which case DropType values of ordinary drops or None are recorded.
            MetricsManager.Instance.RecordPowerUpUse(powerUpType1);
            MetricsManager.Instance.RecordPowerUpUse(powerUpType2);
            MetricsManager.Instance.RecordComboUse();

            SquareModel squareModel1 = BoardManager.Instance.GetSquare(primaryPosition);
            SquareModel squareModel2 = BoardManager.Instance.GetSquare(secondaryPosition);

            // Both containers are taken out after the consumers have been started, so the
            // consumers still see the drops when they begin.
            ContainerManager.Instance.DestroyContainerOf(
                ContainerManager.Instance.RemoveContainerAt(squareModel1));
            ContainerManager.Instance.DestroyContainerOf(
                ContainerManager.Instance.RemoveContainerAt(squareModel2));
        }

        /// <summary>
        /// Applies a generic power-up hit to one square; sourceType is accepted but not read here.
        /// </summary>
        public void TriggerByPowerUp(int sourceId, SquarePosition position, DropType sourceType, string source = "", bool checkGravity = true)
        {
            if (TriggerControl(sourceId, position, checkGravity))
            {
                // The lock key joins the position with source, so two hits with different source
                // strings on one square hold separate locks.
                BoardManager.Instance.LockSquare(position, position + source);
                // The first callback releases the lock before asking gravity to refill the square,
                // so the refill is requested only after the square has been unlocked; the second
                // callback is left empty.
                DropManager.Instance.DestroyDropByPowerUp(position, ()=>{
                    BoardManager.Instance.UnlockSquare(position, position + source);    
                    if (checkGravity)
                    {
                        GravityManager.Instance.CheckSquareGravity(position);
                    }
                }, ()=>{
                });    
            }
        }

        /// <summary>
        /// Bomb hits pass stage and the source position to DropManager and never request a gravity
        /// check, since TriggerControl is called with checkGravity false.
        /// </summary>
        public void TriggerByBomb(int sourceId, int stage, SquarePosition sourcePosition, SquarePosition position)
        {
            if (TriggerControl(sourceId, position, false))
            {
                DropManager.Instance.DestroyDropByBomb(stage, sourcePosition, position, ()=>{
                    
                    
                }, ()=>{
                });    
            }
        }
        
        public void TriggerByRainbowRainbow(int sourceId, SquarePosition sourcePosition, SquarePosition position)
        {
            if (TriggerControl(sourceId, position, false))
            {
                DropManager.Instance.DestroyDropByRainbowRainbow(sourcePosition, position, ()=>{
                    
                    
                }, ()=>{
                });    
            }
        }

        /// <summary>
        /// The drop is destroyed with its offset from the firework. For example, a source at column
        /// 2, row 5 hitting column 4, row 5 passes 2 and 0.
        /// </summary>
        public void TriggerByFirework(int sourceId, SquarePosition sourcePosition, SquarePosition position, bool checkGravity)
        {
            if (TriggerControl(sourceId, position, checkGravity))
            {
                SquareModel squareModel = BoardManager.Instance.GetSquare(position);
                DropManager.Instance.DestroyDropByFirework(squareModel, position.col - sourcePosition.col, position.row - sourcePosition.row, ()=>{
                    
                    
                }, ()=>{
                });    
            }
        }

        /// <summary>
        /// Like TriggerByPowerUp but with no square lock; gravity is checked only after the drop
        /// has been destroyed.
        /// </summary>
        public void TriggerByPlane(int sourceId, SquarePosition position, DropType sourceType, bool checkGravity = true)
        {
            if (TriggerControl(sourceId, position, checkGravity))
            {
                DropManager.Instance.DestroyDropByPowerUp(position, ()=>{
                    if (checkGravity)
                    {
                        GravityManager.Instance.CheckSquareGravity(position);
                    }
                }, ()=>{
                });    
            }
        }

        /// <summary>
        /// Shared first step of every TriggerBy method. It returns true only when the square has no
        /// obstacle and holds an ordinary drop that is affected by power-ups, in which case a drop
        /// tween has already been started. Callers destroy the drop only on true; in every case the
        /// trigger is routed and the square view animated.
        /// </summary>
        private bool TriggerControl(int sourceId, SquarePosition position, bool checkGravity)
        {
            bool canceledShake = false;
            
            SquareModel squareModel = BoardManager.Instance.GetSquare(position);

            // Squares with an obstacle skip all drop handling but still reach the trigger routing
            // below.
            if (!squareModel.HasObstacle())
            {
                if (squareModel.HasDrop())
                {

                    // A power-up on the hit square is never destroyed as a normal drop; it is
                    // fired instead, and only once gravity reports its square stable.
                    if (!Instance.IsPowerUp(position))
                    {
                        if (squareModel.HasDrop() && squareModel.container.drop.affectedByPowerUp)
                        {
                            TargetManager.Instance.CreateDropTween(squareModel.pos,
                                squareModel.container.drop.type, 0, 0);
                            
                            canceledShake = true;
                            
                        }
                    }else if (GravityManager.Instance.IsStable(position))
                    {
                        // Chain reaction: firing the hit power-up goes through the merge-lock
                        // check of the single-argument overload.
                        Instance.UsePowerUp(position);
                    }
                    
                }else if (checkGravity)
                {
                    // An empty square only asks for a refill when the caller requested gravity
                    // checks.
                    GravityManager.Instance.CheckSquareGravity(position);
                }
            }
     
            
            // Runs for every hit square, including blocked and empty ones, so obstacles and other
            // square contents get the trigger.
            TriggerRouter.Trigger(position, TriggerSource.PowerUp, sourceId, DropType.None);
            BoardManager.Instance.AnimateSquareView(position);
            // The name reads as cancelling a shake, but callers use this value to decide whether
            // to destroy the drop.
            return canceledShake;
        }

        /// <summary>
        /// Schedules a shake on every Base square of the board, each delayed in proportion to its
        /// distance from center.
        /// </summary>
        public void ShakeAllClose(SquarePosition center, ContainerShakeAwayParameters parameters, Vector3 offset = default(Vector3))
        {
            foreach (SquareModel square in  BoardManager.Instance)
            {
                if (square.type == SquareType.Base)
                {
                    float perfectTime = 0;
                    
                    // Squares whose SingleDistanceTo result is at most 1 use that value and the
                    // rest use EuclideanDistanceTo. For example, a distance of 2 with
                    // timeDelayParameter 10 gives a 0.2 second delay.
                    if (square.pos.SingleDistanceTo(center) <= 1)
                    {
                        perfectTime = square.pos.SingleDistanceTo(center);
                    }
                    else
                    {
                        perfectTime = square.pos.EuclideanDistanceTo(center);
                    }
                    
                    // The square's ability to move is checked when the delay ends rather than when
                    // the shake is scheduled, so its state at fire time decides.
                    DOTween.Sequence().AppendInterval(perfectTime / parameters.timeDelayParameter).OnComplete(()=>{
                        if (square.CanMove())
                        {
                            ContainerManager.Instance.GetContainerController(square).AnimateShakeClose(center, 
                                square.pos, parameters, offset);
                        }
                    });
                }
            }
            
            
        }
        
        /// <summary>
        /// Adding a square twice keeps one entry, and a single RemoveMergeLock clears it.
        /// </summary>
        public void SetMergeLock(SquarePosition position)
        {
            mergeLocks.Add(position.hash);
        }

        public void RemoveMergeLock(SquarePosition position)
        {
            mergeLocks.Remove(position.hash);
        }

        public bool HasMergeLock(SquarePosition position)
        {
            return mergeLocks.Contains(position.hash);
        }
        
        /// <summary>
        /// Three overloads chain down to the drop's isPowerUp flag; a square without a drop is
        /// never a power-up.
        /// </summary>
        public bool IsPowerUp(SquarePosition pos)
        {
            return IsPowerUp(BoardManager.Instance.GetSquare(pos));
        }

        public bool IsPowerUp(SquareModel model) 
        {
            return model.HasDrop() && IsPowerUp(model.container.drop);
        }
        public bool IsPowerUp(DropModel dropModel) 
        {
            return dropModel.isPowerUp;
        }
        
        /// <summary>
        /// Old type-based check listing Bomb, both Fireworks, Rainbow and Plane; the flag-based
        /// overload reads the drop itself instead.
        /// </summary>
        [Obsolete("This property is obsolete. Use IsPowerUp(DropModel dropModel) instead.")]
        public bool IsPowerUp(DropType type)
        {
            switch (type)
            {
                case DropType.Bomb:
                    return true;
                case DropType.FireworkHorizontal:
                    return true;
                case DropType.FireworkVertical:
                    return true;
                case DropType.Rainbow:
                    return true;
                case DropType.Plane:
                    return true;
                default:
                    return false;
            }
        }

        public DropType GetPowerUpType(SquarePosition pos)
        {
            return GetPowerUpType(BoardManager.Instance.GetSquare(pos));
        }

        /// <summary>
        /// Returns the drop type of any drop, ordinary colours included, and None only for a square
        /// with no drop.
        /// </summary>
        public DropType GetPowerUpType(SquareModel model)
        {
            if (model.HasDrop())
            {
                return model.container.drop.type;
            }

            return DropType.None;
        }

        /// <summary>
        /// Ranks Plane 10, Bomb 20, either Firework 30, Rainbow 40; any other type ranks 0, below
        /// every power-up.
        /// </summary>
        public int GetPowerUpPriority(DropType powerupType)
        {
            switch (powerupType)
            {
                case DropType.Plane:
                    return 10;
                case DropType.Bomb:
                    return 20;
                case DropType.FireworkHorizontal:
                    return 30;
                case DropType.FireworkVertical:
                    return 30;
                case DropType.Rainbow:
                    return 40;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Resets every consumer and releases every merge lock.
        /// </summary>
        public void Clear()
        {
            bombConsumer.Clear();
            fireworkConsumer.Clear();
            rainbowConsumer.Clear();
            planeConsumer.Clear();
            mergeLocks.Clear();
        }
    }
}
