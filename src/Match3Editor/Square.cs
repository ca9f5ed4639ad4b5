/*
 * One editor grid cell. Its ItemSpawner holds at most one item per Layer, and it also owns an
 * optional spawn-pattern panel. Mouse-over paints or erases layers with the current tool, and it
 * converts its items to and from level data: square, block, gnome, table cloth and portal data.
 * Init must run before any mouse handling, because the viewport corners it captures gate every
 * click. Placement checks for multi-cell gnomes, cupcake blocks and walls look up neighbouring
 * squares through the Board. The clicked edge is cached in statics shared by all squares, so a
 * drag keeps painting the same side.
 */
using System;
using System.Collections.Generic;
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class Square : MonoBehaviour
    {
        [SerializeField]
        private ItemSpawner Items;

        [SerializeField]
        private Text MiniTextPrefab;
        
        [SerializeField]
        private Text PatternText;

        [SerializeField]
        private SpawnPattern SpawnPatternPrefab;

        [SerializeField]
        private SquareData SquareData;
        
        private ToolManager _toolManager;

        private SquareBackground _background;

        /// <summary>
        /// Board coordinates. GetSquareData and the corner labels subtract Board.offSetX and
        /// Board.offSetY to get level coordinates.
        /// </summary>
        private int x;
        private int y;

        private SpawnPattern _spawnPattern;

        private Text _miniTextX;
        private Text _miniTextY;

        /// <summary>
        /// Filled in Init by GetWorldCorners, in the order bottom-left, top-left, top-right,
        /// bottom-right.
        /// </summary>
        private Vector3[] _viewPortCorners;

        /// <summary>
        /// Set to true at the end of SetSquareData, but only when the square type is not None.
        /// </summary>
        public bool DataRecived { get; set; }

        /// <summary>
        /// Shared by every square. It is true while a paint button was held during the last
        /// OnMouseOver, and while it is true GetClickedEdge returns the cached edge instead of
        /// recomputing it.
        /// </summary>
        private static bool _mouseDown;

        public void Start()
        {
            _toolManager = ServiceLocator.Instance.ToolManager;
        }

        public void Init(int x, int y, RectTransform viewport)
        {
            this.x = x;
            this.y = y;
            _viewPortCorners = new Vector3[4];
            
            viewport.GetWorldCorners(_viewPortCorners);
            SetMiniTextes();
        }

        public void SetItemSpawner(ItemSpawner itemSpawner)
        {
            Items = itemSpawner;
        }

	    /// <summary>
	    /// Only the square's pivot position is tested, and the comparisons are strict, so a pivot
	    /// lying exactly on a viewport border counts as outside.
	    /// </summary>
	    public bool IsInsideOfViewPort()
	    {
		    if(transform.position.x > _viewPortCorners[0].x)
		    {
			    if(transform.position.x < _viewPortCorners[2].x)
			    {
				    if(transform.position.y > _viewPortCorners[0].y)
				    {
					    if (transform.position.y < _viewPortCorners[1].y)
					    {
						    return true;
					    }
				    }
			    }
		    }

		    return false;
	    }

        private void OnMouseOver()
        {
            if (!IsInsideOfViewPort())
            {
                return;
            }

            // In Pen mode, the left button paints the current tool and the right button applies
            // CurrentRubber. In both branches the all-layers choice comes from CurrentTool.
            if(_toolManager.GetPointerType() == PointerType.Pen)
            {
                if (Input.GetMouseButton(0))
                {
                    if (_toolManager.CurrentTool.AllLayers)
                    {
                        UpdateAllLayerData(_toolManager.CurrentTool);
                    }
                    else
                    {
                        UpdateLayerData(_toolManager.CurrentTool);
                    }
                    _mouseDown = true;
    
                }
                else if (Input.GetMouseButton(1))
                {
                    if (_toolManager.CurrentTool.AllLayers)
                    {
                        UpdateAllLayerData(_toolManager.CurrentRubber);
                    }
                    else
                    {
                        UpdateLayerData(_toolManager.CurrentRubber);
                    }
                    _mouseDown = true;
                }
                else
                {
                    // With no button held, the drag ends, so the next click recomputes the edge.
                    _mouseDown = false;
                }    
            }
            else if (_toolManager.GetPointerType() == PointerType.SpawnPattern && Input.GetMouseButton(1))
            {
                if (_spawnPattern != null)
                {
                    Destroy(_spawnPattern.gameObject);
                    PatternText.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows only this square's pattern panel, after hiding every panel under
        /// SquarePatternArea. It acts only on spawn squares in spawn-pattern mode.
        /// </summary>
        private void OnMouseUpAsButton()
        {
            if (!IsInsideOfViewPort())
            {
                return;
            }
            
            if (IsSpawn() && _toolManager.GetPointerType() == PointerType.SpawnPattern)
            {
                InstantinateSpawnPatternIfNull();
                for (int i = 0; i < ServiceLocator.Instance.SquarePatternArea.childCount; i++)
                {
                    ServiceLocator.Instance.SquarePatternArea.GetChild(i).gameObject.SetActive(false);
                }
                _spawnPattern.gameObject.SetActive(true);
            }
        }

        public TableClothData GetTableClothData()
        {
            if (Items.HasItem(Layer.Cover))
            {
                var toolData = Items.GetItem(Layer.Cover).ToolData;
                // The cloth rectangle runs right and down from this square. For example, a square
                // at (2,5) with size 3×2 gives corners (2,5) and (4,4).
                return new TableClothData(x, y, x + (int)toolData.Size.x -1, y - (int)toolData.Size.y + 1, toolData.TargetType, toolData.BlockAmount);
            }
            else
            {
                // With no cover item, the size corners are zero and the target is None.
                return new TableClothData(x, y, 0, 0, TargetType.None, 0);
            }
        }

        public GnomeData GetGnomeData()
        {
            if (Items.HasItem ( Layer.Gnome )) 
            {
                return new GnomeData( x, y, Items.GetItem ( Layer.Gnome ).ToolData.GnomeType );
            }
            return new GnomeData ( x, y, GnomeType.None );
        }

        public BlockData GetBlockData()
        {
            if (Items.HasItem ( Layer.Drop ))
            {
                return new BlockData ( x, y, Items.GetItem ( Layer.Drop ).ToolData.BlockType, Items.GetItem( Layer.Drop).ToolData.BlockAmount)
                {
                    dropTypes = Items.GetItem( Layer.Drop).ToolData.BlockDrops
                };
            }
            // With no drop item, the amount is -1.
            return new BlockData ( x, y, BlockType.None, -1 );
        }

        public void SetGnomeData(GnomeData gnomeData)
        {
            var toolData = ToolDataFactory.New(gnomeData.gnomeType);
            // Passing -1 as the edge matches what LocalPointToEdge returns for a point in the
            // centre of the square.
            Items.CreateOrGetItem(Layer.Gnome).ApplyTool(toolData, -1);
        }

        public void SetBlockData(BlockData blockData)
        {
            var toolData = ToolDataFactory.New(blockData.blockType, blockData.itemAmount, blockData.dropTypes);
            Items.CreateOrGetItem ( Layer.Drop ).ApplyTool( toolData , -1);
        }

        public void SetPortalData(int portalIndex, bool isIn)
        {
            var toolData = ToolDataFactory.New(portalIndex, isIn);
            // An in-portal is stored on MetaExit and an out-portal on MetaEnter, which matches
            // what IsInPortal and IsOutPortal read.
            if ( isIn )
            {
                Items.CreateOrGetItem ( Layer.MetaExit ).ApplyTool( toolData , -1);
            }
            else
            {
                Items.CreateOrGetItem ( Layer.MetaEnter ).ApplyTool( toolData , -1);
            }
        }

        public void SetTableClothData(TableClothData tableClothData)
        {
            var size = tableClothData.GetSize();
            var toolData = ToolDataFactory.NewCloth(BlockType.TableClothBlock, tableClothData.amount, tableClothData.targetType, size.x, size.y);
            Items.CreateOrGetItem(Layer.Cover).ApplyTool(toolData, -1);
        }

        public SquareData GetSquareData()
        {
            // Coordinates are saved relative to the board offsets. The spawn and exit flags are
            // true only when the meta item's type matches.
            var squareData = new SquareData
            {
                x = x - Board.offSetX,
                y = y - Board.offSetY,
                drop = Items.HasItem(Layer.Drop) ? new DropData(Items.GetItem(Layer.Drop).ToolData.DropType) : new DropData(DropType.None),
                squareType = Items.HasItem(Layer.Grid) ? Items.GetItem(Layer.Grid).ToolData.SquareType : SquareType.None,
                
                spawn = Items.HasItem(Layer.MetaEnter) ? Items.GetItem(Layer.MetaEnter).ToolData.MetaType == EditorMetaType.Spawn : false,
                exitPoint = Items.HasItem(Layer.MetaExit) ? Items.GetItem(Layer.MetaExit).ToolData.MetaType == EditorMetaType.Exit : false,
                
                disableJamSpread = Items.HasItem( Layer.NoJam) ? Items.GetItem( Layer.NoJam ).ToolData.NoJam : false,
                disableShuffle = Items.HasItem( Layer.NoShuffle ) ? Items.GetItem( Layer.NoShuffle ).ToolData.NoShuffle : false,
                
                obstacles = new List<ObstacleData>(),
            };

            // Walks every Layer. A WallItem keeps up to four edges in ToolDataList and adds one
            // obstacle per set edge, while any other layer adds at most one obstacle.
            foreach (Layer layer in Enum.GetValues(typeof(Layer)))
            {
                if (layer == Layer.Wall)
                {
                    if (Items.HasItem(Layer.Wall))
                    {
                        foreach (var toolData in ( Items.GetItem( Layer.Wall ) as WallItem ).ToolDataList)
                        {
                            if ( toolData.ObstacleType != ObstacleType.None )
                            {
                                squareData.obstacles.Add( new ObstacleData( toolData.ObstacleType) );
                            }
                        }
                    }
                    continue;
                }

                if (Items.HasItem(layer) && Items.GetItem(layer).ToolData.ObstacleType != ObstacleType.None)
                {
                    squareData.obstacles.Add(new ObstacleData(Items.GetItem(layer).ToolData.ObstacleType));
                }
            }

            // The pattern is saved only while the square is a spawn. A panel left on a square that
            // is no longer a spawn is simply not saved.
            if (IsSpawn() && _spawnPattern != null)
            {
                squareData.spawnPattern = _spawnPattern.GetData();
            }
            
            return squareData;
        }

        public void SetSquareData(SquareData squareData)
        {
            // A None square destroys every item, hides the spawner, and returns early, leaving x,
            // y and DataRecived unchanged.
            PatternText.gameObject.SetActive(false);
       
            if (squareData.squareType == SquareType.None)
            {
                Items.DestroyAll();
                Items.gameObject.SetActive(false);
                return;
            }

            x = squareData.x;
            y = squareData.y;

            foreach (Layer layer in Enum.GetValues(typeof(Layer)))
            {
                
                if (layer == Layer.Wall)
                {
                    var toolDatas = ToolDataFactory.CreateWall(squareData);
                    if (toolDatas.Count > 0)
                    {
                        var wallItem = Items.CreateOrGetItem(layer) as WallItem;
                        // Walls are sorted by ObstacleType, and all four edges are cleared first.
                        // That way, walls missing from squareData do not survive from an earlier
                        // state.
                        toolDatas.Sort(((t1, t2) => { return t1.ObstacleType.CompareTo(t2.ObstacleType); }));
                        for (int edge = 0; edge < 4; edge++)
                        {
                            wallItem.ToolDataList[edge].ObstacleType = ObstacleType.None;
                            wallItem.Images[edge].sprite = ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
                        }

                        foreach (var toolData in toolDatas)
                        {
                            wallItem.ApplyTool(toolData, (int) toolData.ObstacleType - 601);
                        }
                    }
                    continue;
                }
                
                var t = ToolDataFactory.Create(layer, squareData);
                // Only non-default data creates an item, so empty layers stay without one.
                if (!t.IsDefaultForLayer(layer))
                {
                    Items.CreateOrGetItem(layer).ApplyTool(t, -1);
                }
            }
            
            // Items are shown only for Base squares. GridDirty tells the board to redraw its grid.
            Items.gameObject.SetActive(squareData.squareType == SquareType.Base);
            ServiceLocator.Instance.Board.GridDirty = true;

            // A loaded pattern gets its panel created hidden. It is shown only when the square is
            // clicked.
            if (squareData.spawnPattern != null)
            {
                InstantinateSpawnPatternIfNull();
                _spawnPattern.gameObject.SetActive(false);
                _spawnPattern.SetData(squareData.spawnPattern);
            }
            DataRecived = true;
        }

        /// <summary>
        /// Refuses gnome, wall and cupcake placements that fail their neighbour checks before
        /// touching any item.
        /// </summary>
        public void UpdateLayerData(ToolData toolData)
        {
            if (toolData.GnomeType != GnomeType.None && !IsGnomeValid(toolData))
            {
                return;
            }

            if (toolData.ObstacleType.IsWall() && !IsWallValid(toolData))
            {
                return;
            }

            if (toolData.BlockType == BlockType.CupcakeBlock && !IsBlockValid(toolData))
            {
                return;
            }

            if (toolData.TargetLayer == Layer.Grid)
            {
                Items.gameObject.SetActive(toolData.SquareType == SquareType.Base);
                ServiceLocator.Instance.Board.GridDirty = true;
            }
         
            // The rubber is recognised by reference, and it removes the target layer's item when
            // one exists.
            if (toolData == _toolManager.CurrentRubber && Items.HasItem(toolData.TargetLayer))
            {
                Items.DestroyItem(toolData.TargetLayer);
            }
            else
            {
                Item item = Items.CreateOrGetItem(toolData.TargetLayer);
                item.ApplyTool(toolData, GetClickedEdge());
            }
        }

        /// <summary>
        /// Applies the tool to every existing item. The edge here is computed fresh from the mouse
        /// position, not taken from the drag cache.
        /// </summary>
        public void UpdateAllLayerData(ToolData toolData)
        {
            var mouseWorldPosition = ServiceLocator.Instance.Camera.ScreenToWorldPoint(Input.mousePosition);
            
            foreach (var item in Items.GetItems())
            {
                item.ApplyTool(toolData, LocalPointToEdge(mouseWorldPosition - transform.position));
            }
            
            if (toolData.TargetLayer == Layer.Grid)
            {
                Items.gameObject.SetActive(toolData.SquareType == SquareType.Base);
                ServiceLocator.Instance.Board.GridDirty = true;
            }
        }

        public void PrepareLayerData(ToolData toolData)
        {
            Item item = Items.CreateOrGetItem(toolData.TargetLayer);
            item.PrepareTool(toolData);
        }

        public void CancelPrepareLayerData(ToolData toolData)
        {
            Item item = Items.CreateOrGetItem(toolData.TargetLayer);
            item.CancelPrepareTool();
        }

        /// <summary>
        /// The column at level x 0 gets a label 85 units to its left showing its row, and the row
        /// at level y 0 gets one 85 units below showing its column. Labels are hidden for negative
        /// coordinates. For example, level (0,3) shows "3", and level (0,0) gets both labels.
        /// </summary>
        public void SetMiniTextes()
        {
            if (x - Board.offSetX == 0)
            { 
                if (_miniTextX == null)
                {
                    _miniTextX = Instantiate(MiniTextPrefab, transform, false);
                }
                _miniTextX.transform.localPosition = -new Vector3(85f, 0, 0);
                _miniTextX.gameObject.SetActive(y - Board.offSetY >= 0);
                _miniTextX.text = string.Empty + (y - Board.offSetY);
            }
            else if (_miniTextX != null)
            {
                Destroy(_miniTextX);
            }

            if (y - Board.offSetY == 0)
            {
                if (_miniTextY == null)
                {
                    _miniTextY = Instantiate(MiniTextPrefab, transform, false);
                }
                _miniTextY.transform.localPosition = -new Vector3(0, 85f, 0);
                _miniTextY.gameObject.SetActive(x - Board.offSetX >= 0);
                _miniTextY.text = string.Empty + (x - Board.offSetX);
            }
            else if (_miniTextY != null)
            {
                Destroy(_miniTextY);
            }
        }

        /// <summary>
        /// Every offset in the gnome's size map, taken from this square, must land on an existing
        /// base square without a gnome. Any cell off the board fails the check.
        /// </summary>
        private bool IsGnomeValid(ToolData toolData)
        {
            foreach (var vec2 in DataMaps.GnomeSizeMap[toolData.GnomeType])
            {
                var point = vec2 + new Vector2Int(x, y);
                Square square = null;
                if (ServiceLocator.Instance.Board.TryGetSquare(point.x, point.y, out square))
                {
                    if (!square.IsBaseSquare() || square.GetGnomeData().gnomeType != GnomeType.None)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Every cell in DataMaps.Block must be an existing base square with no block and no drop.
        /// </summary>
        private bool IsBlockValid(ToolData toolData)
        {
            foreach (var vec2 in DataMaps.Block)
            {
                var point = vec2 + new Vector2Int(x, y);
                Square square = null;
                if (ServiceLocator.Instance.Board.TryGetSquare(point.x, point.y, out square))
                {
                    if (!square.IsBaseSquare() || square.GetBlockData().blockType != BlockType.None || square.GetSquareData().drop.dropType != DropType.None)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Edges map as 0 left, 1 right, 2 up, 3 down. A wall is refused if the neighbour across
        /// that edge already has the facing wall. For example, edge 0 at (5,5) fails when (4,5) has
        /// WallRight on its edge 1.
        /// </summary>
        private bool IsWallValid(ToolData toolData)
        {
            var edge = GetClickedEdge();
            Square square = null;
            if (edge == 0 && ServiceLocator.Instance.Board.TryGetSquare(x - 1, y, out square))
            {
                if ( square.Items.HasItem( Layer.Wall ) && ( square.Items.GetItem( Layer.Wall ) as WallItem ).ToolDataList[1].ObstacleType == ObstacleType.WallRight)
                {
                    return false;
                }
            }
            
            if (edge == 1 && ServiceLocator.Instance.Board.TryGetSquare(x + 1, y, out square))
            {
                if (square.Items.HasItem( Layer.Wall ) && ( square.Items.GetItem( Layer.Wall ) as WallItem ).ToolDataList[0].ObstacleType == ObstacleType.WallLeft)
                {
                    return false;
                }
            }
            
            if (edge == 2 && ServiceLocator.Instance.Board.TryGetSquare(x, y + 1, out square))
            {
                if (square.Items.HasItem( Layer.Wall ) && ( square.Items.GetItem( Layer.Wall ) as WallItem ).ToolDataList[3].ObstacleType == ObstacleType.WallDown)
                {
                    return false;
                }
            }
            
            if (edge == 3 && ServiceLocator.Instance.Board.TryGetSquare(x, y - 1, out square))
            {
                if (square.Items.HasItem( Layer.Wall ) && ( square.Items.GetItem( Layer.Wall ) as WallItem ).ToolDataList[2].ObstacleType == ObstacleType.WallUp )
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsBaseSquare()
        {
            return Items.HasItem(Layer.Grid) && Items.GetItem(Layer.Grid).ToolData.SquareType == SquareType.Base;
        }

        public bool IsSpawn()
        {
            return Items.HasItem(Layer.MetaEnter) && Items.GetItem(Layer.MetaEnter).ToolData.MetaType == EditorMetaType.Spawn;
        }
        
        public bool IsInPortal()
        {
            return Items.HasItem(Layer.MetaExit) && Items.GetItem(Layer.MetaExit).ToolData.MetaType == EditorMetaType.PortalIn;
        }

        public bool IsOutPortal()
        {
            return Items.HasItem(Layer.MetaEnter) && Items.GetItem(Layer.MetaEnter).ToolData.MetaType == EditorMetaType.PortalOut;
        }

        /// <summary>
        /// There is no HasItem check here, so IsInPortal is the matching guard. GetOutPortalIndex
        /// likewise pairs with IsOutPortal.
        /// </summary>
        public int GetInPortalIndex()
        {
            return Items.GetItem(Layer.MetaExit).ToolData.PortalIndex;
        }

        public int GetOutPortalIndex()
        {
            return Items.GetItem(Layer.MetaEnter).ToolData.PortalIndex;
        }

        /// <summary>
        /// Creates the panel under SquarePatternArea, links it back to this square, labels it with
        /// x,y, and shows the square's short pattern label.
        /// </summary>
        private void InstantinateSpawnPatternIfNull()
        {
            if (_spawnPattern == null)
            {
                _spawnPattern = Instantiate(SpawnPatternPrefab, ServiceLocator.Instance.SquarePatternArea, false);
                _spawnPattern.Square = this;
                _spawnPattern.name = "p" + name;
                _spawnPattern.Text.text = $"{x},{y}";
                RefreshPatternText();
                PatternText.gameObject.SetActive(true);
            }
        }

        public void RefreshPatternText()
        {
            PatternText.text = _spawnPattern.GetShortName();
        }
        
        /// <summary>
        /// Static and shared, so a drag that crosses squares keeps the edge chosen on the first
        /// frame.
        /// </summary>
        private static int _edgeCache;

        private int GetClickedEdge()
        {
            if (!_mouseDown)
            {
                var mouseWorldPosition = ServiceLocator.Instance.Camera.ScreenToWorldPoint(Input.mousePosition);
                var edge = LocalPointToEdge(mouseWorldPosition - transform.position);
                _edgeCache = edge;
            }
            
            return _edgeCache;
        }

        /// <summary>
        /// The point is an offset from the square's pivot in world units, with a dead zone of ±0.1.
        /// X is tested before y, so left or right wins at corners. For example, (-0.3,0.4) gives 0,
        /// (0.05,0.2) gives 2, and (0.05,-0.05) gives -1.
        /// </summary>
        private static int LocalPointToEdge(Vector2 point)
        {
            if (point.x < -0.1f)
            {
                return 0;
            }

            if (point.x > 0.1f)
            {
                return 1;
            }
            
            if (point.y > 0.1f)
            {
                return 2;
            }
            
            if (point.y < -0.1f)
            {
                return 3;
            }

            return -1;
        }
    }
}
