/*
 * Reshuffles the colour drops on the board through a three-phase animation that a canvas animator
 * drives. Shuffle locks input and registers three callbacks. At the collect event the shufflable
 * drops are recorded and animated away, and at the spread event their containers are replaced with
 * random colours. When no swap is left, one drop is then recoloured to open a move, and the new
 * drops are animated in. The complete event unlocks input and restores hints. The old and new drop
 * dictionaries carry state between these phases, and previousLayersDict holds sorting layers that
 * must be restored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Scene singleton; most of its work runs inside animation-event callbacks rather than in
    /// Shuffle itself.
    /// </summary>
    public class ShuffleManager: MonoBehaviour
    {
        public static ShuffleManager Instance;

        public GameObject colorDropPrefab;
        public Animator shuffleCanvasAnimator;
        public Animator mixerAnimator;
        public RectTransform dropAnimationTarget;
        /// <summary>
        /// World-space centre of dropAnimationTarget, recomputed on every Shuffle.
        /// </summary>
        [NonSerialized]
        public Vector3 dropTweenTarget;

        /// <summary>
        /// Filled by AnimateShuffle with each shuffled square's type and view, and read later by
        /// ShuffleStartAnimationsComplete and PutMatch.
        /// </summary>
        private Dictionary<SquarePosition, DropType> oldDrops = new Dictionary<SquarePosition, DropType>();
        private Dictionary<SquarePosition, ContainerController> oldDropContainers = new Dictionary<SquarePosition, ContainerController>();

        
        /// <summary>
        /// The random drops created at the same positions; PutMatch checks membership here so that
        /// it only recolours squares that were shuffled.
        /// </summary>
        private Dictionary<SquarePosition, DropType> newDrops = new Dictionary<SquarePosition, DropType>();
        private Dictionary<SquarePosition, ContainerController> newDropContainers = new Dictionary<SquarePosition, ContainerController>();
        
            
        /// <summary>
        /// Original sorting layer names per container for drops still in their start animation;
        /// entries are removed as each animation ends.
        /// </summary>
        private Dictionary<SquarePosition, Dictionary<SpriteRenderer, string>> previousLayersDict = new Dictionary<SquarePosition, Dictionary<SpriteRenderer, string>>();

        /// <summary>
        /// Rebuilt from scratch each time PutMatch runs.
        /// </summary>
        public List<MatchTemplate> shuffleTemplates = new List<MatchTemplate>();

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Builds four two-square shapes: Self with BottomRight, with BottomLeft, with Down and
        /// with Right. Each is paired with four control tuples, each tuple a square where a
        /// matching colour could be placed together with a blocker square that must be swapable.
        /// </summary>
        private void InitializeShuffleTemplates()
        {
            shuffleTemplates.Clear();

            // Every template has priority 0, so the order in which they are added decides which
            // one fits first if FitTemplates prefers earlier entries.
            var template = new ShuffleTemplate(new MatchTemplate().Priority(0)
                .Add(SquarePosition.Self)
                .Add(SquarePosition.BottomRight))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.TopRight, SquarePosition.Right))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.Right * 2, SquarePosition.Right))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.BottomLeft, SquarePosition.Down))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.Down * 2, SquarePosition.Down));
            
            shuffleTemplates.Add(template);
            
            template = new ShuffleTemplate(new MatchTemplate().Priority(0)
                .Add(SquarePosition.Self)
                .Add(SquarePosition.BottomLeft))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.TopLeft, SquarePosition.Left))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.Left * 2, SquarePosition.Left))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.BottomRight, SquarePosition.Down))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.Down * 2, SquarePosition.Down));
            
            shuffleTemplates.Add(template);
            
            template = new ShuffleTemplate(new MatchTemplate().Priority(0)
                .Add(SquarePosition.Self)
                .Add(SquarePosition.Down))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.TopRight, SquarePosition.Up))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.BottomRight + SquarePosition.Down, SquarePosition.Down * 2))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.TopLeft, SquarePosition.Up))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.BottomLeft + SquarePosition.Down, SquarePosition.Down * 2));
            
            shuffleTemplates.Add(template);
            
            template = new ShuffleTemplate(new MatchTemplate().Priority(0)
                .Add(SquarePosition.Self)
                .Add(SquarePosition.Right))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.TopRight + SquarePosition.Right, SquarePosition.Right * 2))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.BottomRight + SquarePosition.Right, SquarePosition.Right * 2))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.TopLeft, SquarePosition.Left))
                .AddControlPosition(new ShuffleTemplateTuple(SquarePosition.BottomLeft, SquarePosition.Left));
            
            shuffleTemplates.Add(template);


        }
        
        /// <summary>
        /// Starts a shuffle unless input is already locked, which also stops a second shuffle from
        /// starting while one is running. Input stays locked until the canvas animation reports
        /// completion.
        /// </summary>
        public void Shuffle()
        {
            if (StateManager.Instance.IsUserActionsLocked())
            {
                return;
            }
            
            MetricsManager.Instance.RecordShuffle();
            
            StateManager.Instance.LockUserActions();
            HintManager.Instance.DisableHints();
            // GetWorldCorners fills the corners bottom-left, top-left, top-right, bottom-right, so
            // the average of indices 0 and 2 is the rectangle's centre.
            Vector3[] corners = new Vector3[4];
            dropAnimationTarget.GetWorldCorners(corners);
            dropTweenTarget = (corners[0] + corners[2]) / 2;

            shuffleCanvasAnimator.gameObject.SetActive(true);

            // The three callbacks fire in animation order: collect, then spread, then complete.
            // The board is only rebuilt at the spread event.
            shuffleCanvasAnimator.GetComponent<ShuffleCanvasAnimationComponent>()
                .RegisterStartCollectEvent(() =>
            {
                AnimateShuffle();
            });
            
            shuffleCanvasAnimator.GetComponent<ShuffleCanvasAnimationComponent>()
                .RegisterSpreadEvent(() =>
                {
                    ShuffleStartAnimationsComplete();
                });
            
                
            shuffleCanvasAnimator.GetComponent<ShuffleCanvasAnimationComponent>()
                .RegisterAnimationCompleteEvent(() =>
                {
                    ShuffleEndAnimationsComplete();
                });
        }

        /// <summary>
        /// Collect phase. Each eligible drop's type and container view are recorded and its drop
        /// controller cleared, then every recorded view is animated on the shuffle sorting layer.
        /// </summary>
        private void AnimateShuffle()
        {
            oldDrops.Clear();
            oldDropContainers.Clear();

            previousLayersDict.Clear();
            
            PlayerControlManager.Instance.CancelSelection();
            
            Match3SoundManager.Instance.PlayShuffleSound();

            foreach (SquareModel square in BoardManager.Instance)
            {
                // A square is shuffled only when shuffling is not disabled on it, it holds an
                // uncovered drop that allows shuffling, and the drop is not a limited spawn type;
                // every other square keeps its drop.
                if (!square.disableShuffle && square.HasDrop() 
                    && !square.HasObstacle() 
                    && square.container.drop.allowShuffle 
                    && !SpawnManager.Instance.IsLimitedDrop(square.container.drop.type))
                {
                    DropType colorType = square.container.drop.type;
                    
                    oldDrops.Add(square.pos, colorType);
                    
                    oldDropContainers.Add(square.pos, ContainerManager.Instance.GetContainerController(square));
                    
                    // Only the drop controller is cleared here; the container itself stays until
                    // the spread phase destroys it.
                    ContainerManager.Instance.GetContainerController(square).dropController.Clear();
                }
            }

            int completeCount = 0;
            
            foreach (SquarePosition position in  oldDropContainers.Keys)
            {
                // Drops are moved to the Match3.Shuffle layer for the animation; the returned
                // mapping is both captured by the callback and stored so the spread phase can
                // restore layers for animations still running.
                var previousLayers = SortingLayerUtils.ChangeAllLayerNames(oldDropContainers[position].transform, "Match3.Shuffle");
                previousLayersDict.Add(position, previousLayers);
                
                // When an animation finishes first, its layers are restored here and the
                // dictionary entry removed, so the spread phase does not restore them again.
                oldDropContainers[position].AnimateShuffleStart(position, ()=>
                {
                    SortingLayerUtils.ApplyPreviousLayers(previousLayers);
                    previousLayersDict.Remove(position);
                    completeCount++;
                    if (completeCount == oldDropContainers.Count)
                    {

                    }
                });
                
            }

        }

        /// <summary>
        /// Spread phase: it restores any layers still changed, swaps every recorded drop for a
        /// random colour, opens a move if none exists, and animates the new drops in.
        /// </summary>
        private void ShuffleStartAnimationsComplete()
        {
            // Restores layers for start animations that had not finished by the time the spread
            // event arrived.
            foreach (var previousLayers in 
                previousLayersDict.Values)
            {
                SortingLayerUtils.ApplyPreviousLayers(previousLayers);
            }

            previousLayersDict.Clear();

            newDrops.Clear();
            newDropContainers.Clear();
            
            // All old containers are destroyed before any new drop is created, so each position is
            // empty when CreateDrop fills it.
            foreach (SquarePosition vector2Int in oldDrops.Keys)
            {
                ContainerManager.Instance.DestroyContainerOf(
                    ContainerManager.Instance.RemoveContainerAt(vector2Int.squareModel));
            } 
            
            // The third CreateDrop argument is passed as true for every drop created in this file;
            // the resulting type is read back from the square afterwards.
            foreach (SquarePosition position in  oldDrops.Keys)
            {
                DropManager.Instance.CreateDrop(position, DropType.RandomColor, true);
                
                newDrops.Add(position, position.squareModel.container.drop.type);
                newDropContainers.Add(position, ContainerManager.Instance.GetContainerController(position.squareModel));
            }

            // PutMatch runs only when HintManager reports no available swap among the new drops.
            if (!HintManager.Instance.AnySwapLeft())
            {
                PutMatch();
            }

            
            int completeCount = 0;
            
            // newDropContainers reflects any recolouring that PutMatch did, so the entrance
            // animation plays on the final drops.
            foreach (SquarePosition position in  newDropContainers.Keys)
            {
                var previousLayers = SortingLayerUtils.ChangeAllLayerNames(newDropContainers[position].transform, "Match3.Shuffle");
                
                newDropContainers[position].AnimateShuffleEnd(position, ()=>
                {
                    SortingLayerUtils.ApplyPreviousLayers(previousLayers);
                    completeCount++;
                    if (completeCount == newDropContainers.Count)
                    {

                    }
                });
            }
        }

        /// <summary>
        /// Tries to create a single available move. For the first fitting template and tuple that
        /// work, it paints the control square in the template's colour. The recolour is kept only
        /// if it forms no immediate primitive match, and the method returns as soon as one recolour
        /// is kept.
        /// </summary>
        private void PutMatch()
        {
            InitializeShuffleTemplates();
            
            foreach (SquarePosition vector2Int in oldDrops.Keys)
            {
                // FitTemplates returns null when no shape fits around this square; such squares
                // are skipped.
                FittedTemplate fittedTemplate = MatchManager.Instance.FitTemplates(vector2Int, shuffleTemplates);
                
                if (fittedTemplate != null)
                {
                    ShuffleTemplate shuffleTemplate = (ShuffleTemplate) fittedTemplate.template;
                    // Board position of the template's first square, so type is the colour that
                    // the control square will take.
                    SquarePosition target = vector2Int + fittedTemplate.template.positions[0] - fittedTemplate.offsetPosition;
                    DropType type = target.squareModel.container.drop.type;
                    
                    foreach(ShuffleTemplateTuple tuple in shuffleTemplate.controlTuples)
                    {
                        // Control and blocker offsets are measured from the template origin, so
                        // the fitted offset is subtracted, the same way it is for target.
                        SquarePosition controlPosition = vector2Int + tuple.controlPosition - fittedTemplate.offsetPosition;
                        SquarePosition blockSquarePosition = vector2Int + tuple.blockerPosition - fittedTemplate.offsetPosition;
                        
                        // Only squares that were reshuffled can be recoloured, and the blocker
                        // must be swapable for the tuple to be used.
                        if (newDrops.ContainsKey(controlPosition) && blockSquarePosition.squareModel.IsSwapable())
                        {
                            DropType controlType = controlPosition.squareModel.container.drop.type;
                            
                            ContainerManager.Instance.DestroyContainerOf(
                                ContainerManager.Instance.RemoveContainerAt(controlPosition.squareModel));
                            
                            newDrops.Remove(controlPosition);
                            newDropContainers.Remove(controlPosition);
                    
                            // The control square's entries are removed from the new-drop
                            // dictionaries before it is rebuilt and re-added after, so each
                            // position still has exactly one entry.
                            DropManager.Instance.CreateDrop(controlPosition, type, true);
                            
                            // If the new colour completes no primitive template at the control
                            // square it forms no ready-made match, so it is kept.
                            if (MatchManager.Instance.FitTemplates(controlPosition, MatchManager.Instance.primitiveTemplates) == null)
                            {
                                newDrops.Add(controlPosition, controlPosition.squareModel.container.drop.type);
                                newDropContainers.Add(controlPosition, ContainerManager.Instance.GetContainerController(controlPosition.squareModel));
                                // Leaves the whole method once a single recolour has been
                                // accepted.
                                return;
                            }
                            // The new colour would form a match immediately, so the previous
                            // colour is put back and the next tuple is tried.
                            ContainerManager.Instance.DestroyContainerOf(
                                ContainerManager.Instance.RemoveContainerAt(controlPosition.squareModel));
                            DropManager.Instance.CreateDrop(controlPosition, controlType, true);
                            
                            newDrops.Add(controlPosition, controlPosition.squareModel.container.drop.type);
                            newDropContainers.Add(controlPosition, ContainerManager.Instance.GetContainerController(controlPosition.squareModel));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Complete phase: input and hints return only here, after every shuffle animation has
        /// finished.
        /// </summary>
        private void ShuffleEndAnimationsComplete()
        {
            StateManager.Instance.UnlockUserActions();
            HintManager.Instance.EnableHints();
            HintManager.Instance.Reset();

            shuffleCanvasAnimator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Empties the drop dictionaries and hides the shuffle canvas.
        /// </summary>
        public void Clear()
        {
            oldDrops.Clear();
            oldDropContainers.Clear();
            
            
            newDrops.Clear();
            newDropContainers.Clear();

            shuffleCanvasAnimator.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// A match template that also carries control tuples, which PutMatch reads after casting the
    /// fitted template.
    /// </summary>
    public class ShuffleTemplate: MatchTemplate
    {
        public List<ShuffleTemplateTuple> controlTuples = new List<ShuffleTemplateTuple>();

        /// <summary>
        /// Takes over the priority and positions of the template built by the MatchTemplate fluent
        /// calls.
        /// </summary>
        public ShuffleTemplate(MatchTemplate matchTemplate)
        {
            this.priority = matchTemplate.priority;
            this.positions = matchTemplate.positions;
        }

        /// <summary>
        /// Returns the same instance, so calls can be chained as in InitializeShuffleTemplates.
        /// </summary>
        public ShuffleTemplate AddControlPosition(ShuffleTemplateTuple tuple)
        {
            controlTuples.Add(tuple);
            return this;
        }
    }

    /// <summary>
    /// Pairs a square where a colour may be placed with a square that must be swapable for that
    /// placement to be tried; both are offsets relative to the template.
    /// </summary>
    public class ShuffleTemplateTuple
    {
        public SquarePosition controlPosition;
        public SquarePosition blockerPosition;

        public ShuffleTemplateTuple(SquarePosition controlPosition, SquarePosition blockerPosition)
        {
            this.controlPosition = controlPosition;
            this.blockerPosition = blockerPosition;
        }
    }
}
