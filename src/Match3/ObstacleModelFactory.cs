/*
 * Builds the ObstacleModel for one ObstacleType: picks the model subclass, fills durability,
 * priority, the type it decreases into and behaviour flags, then stamps the requested type. Fields
 * a branch leaves unset keep the ObstacleModel defaults: durability 1, triggerDelay 0.5, every
 * flag false. decreasedType links the tiers of a family into a chain, e.g. Box3 to Box2 to Box1 to
 * None, and in most families durability equals the tier number.
 */
using UnityEngine;

namespace Match3
{
    public class ObstacleModelFactory
    {
        /// <summary>
        /// position is handed only to the Honey, Jam, Garland and BlackBox models; other branches
        /// ignore it.
        /// </summary>
        public static ObstacleModel Create(ObstacleType obstacleType, SquarePosition position)
        {
            // Stays null when no branch matches, and the type assignment at the end then throws a
            // NullReferenceException.
            ObstacleModel obstacleModel = null;
            // Box tiers: durability equals the tier, priority is 200 plus the tier, and each
            // decreases into the tier below, ending at None; all hide the drop and the gnome.
            if (obstacleType == ObstacleType.Box1)
            {
                // Box1 ends the chain, with decreasedType None and durability 1.
                obstacleModel = new BoxObstacleModel();
                obstacleModel.durability = 1;
                // Box priorities 201 to 205 are matched only by BlackBox and exceeded only by
                // BlockPlaceholder.
                obstacleModel.priority = 201;
                obstacleModel.decreasedType = ObstacleType.None;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                // enableCumulativeLayerOrderBL2TR makes ObstacleController.SetOrderLayer use col +
                // width times row + baseSortingOrder, so squares higher up and further right get
                // larger sorting orders.
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
                // 0.5 equals the ObstacleModel default; it is set explicitly here but left unset
                // in several other branches.
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Box2)
            {
                obstacleModel = new BoxObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 202;
                obstacleModel.decreasedType = ObstacleType.Box1;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Box3)
            {
                obstacleModel = new BoxObstacleModel();
                obstacleModel.durability = 3;
                obstacleModel.priority = 203;
                obstacleModel.decreasedType = ObstacleType.Box2;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Box4)
            {
                obstacleModel = new BoxObstacleModel();
                obstacleModel.durability = 4;
                obstacleModel.priority = 204;
                obstacleModel.decreasedType = ObstacleType.Box3;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Box5)
            {
                // Box5 trace: Box5, Box4, Box3, Box2, Box1, then None, five steps for durability
                // 5.
                obstacleModel = new BoxObstacleModel();
                obstacleModel.durability = 5;
                obstacleModel.priority = 205;
                obstacleModel.decreasedType = ObstacleType.Box4;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Biscuit1)
            {
                // Biscuit tiers use IceObstacleModel and are static, matchable and selectable by a
                // rainbow, with priorities 11 to 13, the lowest in this factory.
                obstacleModel = new IceObstacleModel();
                obstacleModel.durability = 1;
                obstacleModel.priority = 11;
                obstacleModel.decreasedType = ObstacleType.None;
                // isStatic is set only for the biscuit family in this factory.
                obstacleModel.isStatic = true;
                obstacleModel.allowMatch = true;
                obstacleModel.allowRainbowSelection = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Biscuit2)
            {
                obstacleModel = new IceObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 12;
                // Biscuit3 steps down to Biscuit2 and Biscuit2 to Biscuit1, so durability again
                // equals the tier.
                obstacleModel.decreasedType = ObstacleType.Biscuit1;
                obstacleModel.isStatic = true;
                obstacleModel.allowMatch = true;
                obstacleModel.allowRainbowSelection = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
                obstacleModel.triggerDelay = 0.5f;

            }
            else if (obstacleType == ObstacleType.Biscuit3)
            {
                obstacleModel = new IceObstacleModel();
                obstacleModel.durability = 3;
                obstacleModel.priority = 13;
                obstacleModel.decreasedType = ObstacleType.Biscuit2;
                obstacleModel.isStatic = true;
                obstacleModel.allowMatch = true;
                obstacleModel.allowRainbowSelection = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Chain1)
            {
                // Chain tiers are matchable and rainbow-selectable, halt the drop animation and
                // take priorities 101 and 102.
                obstacleModel = new ChainObstacleModel();
                obstacleModel.durability = 1;
                obstacleModel.priority = 101;
                obstacleModel.decreasedType = ObstacleType.None;
                obstacleModel.allowMatch = true;
                obstacleModel.allowRainbowSelection = true;
                obstacleModel.haltDropAnimation = true;
                // Only Chain1 allows carpet spread; Chain2 leaves the flag at false.
                obstacleModel.allowCarpetSpread = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Chain2)
            {
                // Chain2 steps down to Chain1, then None.
                obstacleModel = new ChainObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 102;
                obstacleModel.decreasedType = ObstacleType.Chain1;
                obstacleModel.allowMatch = true;
                obstacleModel.allowRainbowSelection = true;
                obstacleModel.haltDropAnimation = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Coconut1)
            {
                // Coconut tiers are movable and swappable, block fireworks and hide the drop.
                obstacleModel = new CoconutObstacleModel();
                obstacleModel.durability = 1;
                obstacleModel.priority = 31;
                obstacleModel.decreasedType = ObstacleType.None;
                // In ObstacleController.AnimateDecrease a movable coconut gets a gravity recheck,
                // but without allowMatch no local match follows.
                obstacleModel.isMovable = true;
                obstacleModel.isSwapable = true;
                // false is already the field default; this line only makes the setting explicit.
                obstacleModel.allowRainbowSelection = false;
                obstacleModel.blockFirework = true;
                obstacleModel.hideDrop = true;
                // 0.75 is the largest triggerDelay this factory sets; candles use 0.65 and every
                // other type 0.5.
                obstacleModel.triggerDelay = 0.75f;
            }
            else if (obstacleType == ObstacleType.Coconut2)
            {
                obstacleModel = new CoconutObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 32;
                obstacleModel.decreasedType = ObstacleType.Coconut1;
                obstacleModel.isMovable = true;
                obstacleModel.isSwapable = true;
                obstacleModel.allowRainbowSelection = false;
                obstacleModel.blockFirework = true;
                obstacleModel.hideDrop = true;
                obstacleModel.triggerDelay = 0.75f;
            }
            else if (obstacleType == ObstacleType.Coconut3)
            {
                // Coconut3 steps down to Coconut2, which steps down to Coconut1, then None.
                obstacleModel = new CoconutObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 33;
                obstacleModel.decreasedType = ObstacleType.Coconut2;
                obstacleModel.isMovable = true;
                obstacleModel.isSwapable = true;
                obstacleModel.allowRainbowSelection = false;
                obstacleModel.blockFirework = true;
                obstacleModel.hideDrop = true;
                obstacleModel.triggerDelay = 0.75f;
            }
            else if (obstacleType == ObstacleType.Barrel1)
            {
                // Barrels are movable like coconuts but not swappable, block fireworks, hide the
                // drop and sort bottom-left to top-right; triggerDelay is not set, so it stays at
                // the 0.5 default.
                obstacleModel = new BarrelObstacleModel();
                obstacleModel.durability = 1;
                obstacleModel.priority = 34;
                obstacleModel.decreasedType = ObstacleType.None;
                obstacleModel.isMovable = true;
                obstacleModel.allowRainbowSelection = false;
                obstacleModel.blockFirework = true;
                obstacleModel.hideDrop = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
            }
            else if (obstacleType == ObstacleType.Barrel2)
            {
                obstacleModel = new BarrelObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 35;
                obstacleModel.decreasedType = ObstacleType.Barrel1;
                obstacleModel.isMovable = true;
                obstacleModel.allowRainbowSelection = false;
                obstacleModel.blockFirework = true;
                obstacleModel.hideDrop = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
            }
            else if (obstacleType == ObstacleType.Barrel3)
            {
                obstacleModel = new BarrelObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 36;
                // Barrel3 decreases into Barrel2, Barrel2 into Barrel1, Barrel1 into None.
                obstacleModel.decreasedType = ObstacleType.Barrel2;
                obstacleModel.isMovable = true;
                obstacleModel.allowRainbowSelection = false;
                obstacleModel.blockFirework = true;
                obstacleModel.hideDrop = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
            }
            else if (obstacleType == ObstacleType.Stone1)
            {
                // Stones set only durability, priority, decrease step and hideDrop; every other
                // flag stays at its default, so a stone is neither movable, swappable nor
                // matchable.
                obstacleModel = new StoneObstacleModel();
                obstacleModel.durability = 1;
                obstacleModel.priority = 41;
                // Stone1 ends the stone chain: Stone3, Stone2, Stone1, then None.
                obstacleModel.decreasedType = ObstacleType.None;
                obstacleModel.hideDrop = true;
            }
            else if (obstacleType == ObstacleType.Stone2)
            {
                obstacleModel = new StoneObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 42;
                obstacleModel.decreasedType = ObstacleType.Stone1;
                obstacleModel.hideDrop = true;
            }
            else if (obstacleType == ObstacleType.Stone3)
            {
                obstacleModel = new StoneObstacleModel();
                obstacleModel.durability = 3;
                obstacleModel.priority = 43;
                obstacleModel.decreasedType = ObstacleType.Stone2;
                obstacleModel.hideDrop = true;
            }
            else if (obstacleType == ObstacleType.Candle1)
            {
                // Candles hide the drop and use a 0.65 trigger delay; Candle2 decreases into
                // Candle1.
                obstacleModel = new CandleObstacleModel();
                obstacleModel.durability = 1;
                obstacleModel.priority = 51;
                // Candle1 is the last candle tier, decreasing into None.
                obstacleModel.decreasedType = ObstacleType.None;
                obstacleModel.hideDrop = true;
                obstacleModel.triggerDelay = 0.65f;
            }
            else if (obstacleType == ObstacleType.Candle2)
            {
                obstacleModel = new CandleObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 52;
                obstacleModel.decreasedType = ObstacleType.Candle1;
                obstacleModel.hideDrop = true;
                obstacleModel.triggerDelay = 0.65f;
            }
            else if (obstacleType == ObstacleType.IceCube1)
            {
                // Ice cubes are movable and matchable, rainbow-selectable, sorted bottom-left to
                // top-right and halt the drop animation; as with chains, only tier 1 allows carpet
                // spread.
                obstacleModel = new IceCubeObstacleModel();
                obstacleModel.durability = 1;
                obstacleModel.priority = 61;
                obstacleModel.decreasedType = ObstacleType.None;
                // Being movable and matchable, an ice cube takes the local-match path in
                // ObstacleController.AnimateDestroy even when another obstacle has priority on the
                // square.
                obstacleModel.isMovable = true;
                obstacleModel.allowMatch = true;
                obstacleModel.allowRainbowSelection = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
                obstacleModel.haltDropAnimation = true;
                obstacleModel.allowCarpetSpread = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.IceCube2)
            {
                obstacleModel = new IceCubeObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 62;
                // IceCube2 decreases into IceCube1 and has no carpet-spread flag.
                obstacleModel.decreasedType = ObstacleType.IceCube1;
                obstacleModel.isMovable = true;
                obstacleModel.allowMatch = true;
                obstacleModel.allowRainbowSelection = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
                obstacleModel.haltDropAnimation = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.BreadsterDouble1)
            {
                // Breadster models all have durability 2 and sort top-left to bottom-right, so
                // ObstacleController.SetOrderLayer gives them the height minus row formula.
                obstacleModel = new BreadsterObstacleModel();
                obstacleModel.durability = 2;
                // Priority 31 is shared with Coconut1, IceCream1 and IceCreamSpecial1, and the 51
                // of Honey1 with Candle1 and Garland1, so a priority value does not identify a
                // family on its own.
                obstacleModel.priority = 31;
                // BreadsterDouble1 and BreadsterDouble2 name each other as decreasedType, so their
                // chain alternates and never reaches None.
                obstacleModel.decreasedType = ObstacleType.BreadsterDouble2;
                obstacleModel.hideDrop = true;
                obstacleModel.haltAnimationWhenNotPrior = true;
                obstacleModel.enableCumulativeLayerOrderTL2BR = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.BreadsterDouble2)
            {
                obstacleModel = new BreadsterObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 32;
                obstacleModel.decreasedType = ObstacleType.BreadsterDouble1;
                obstacleModel.hideDrop = true;
                obstacleModel.haltAnimationWhenNotPrior = true;
                obstacleModel.enableCumulativeLayerOrderTL2BR = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.BreadsterSingle)
            {
                obstacleModel = new BreadsterObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 31;
                // BreadsterSingle names itself as its decreasedType.
                obstacleModel.decreasedType = ObstacleType.BreadsterSingle;
                obstacleModel.hideDrop = true;
                // haltAnimationWhenNotPrior is set for breadsters only.
                obstacleModel.haltAnimationWhenNotPrior = true;
                obstacleModel.enableCumulativeLayerOrderTL2BR = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Honey1)
            {
                // Honey models are built with the position and hide the gnome; durability equals
                // the tier, 1 to 6, with priority 50 plus the tier.
                obstacleModel = new HoneyObstacleModel(position);
                obstacleModel.durability = 1;
                obstacleModel.priority = 51;
                obstacleModel.decreasedType = ObstacleType.None;
                obstacleModel.hideGnome = true;
                // Honey1 and Honey2 halt the drop animation and leave hideDrop false; tiers 3 to 6
                // hide the drop instead.
                obstacleModel.haltDropAnimation = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Honey2)
            {
                obstacleModel = new HoneyObstacleModel(position);
                obstacleModel.durability = 2;
                obstacleModel.priority = 52;
                // Honey2 steps down into Honey1, the only honey tier for which
                // ObstacleController.AnimateDestroy refreshes honey borders and handles an almond
                // drop.
                obstacleModel.decreasedType = ObstacleType.Honey1;
                obstacleModel.hideGnome = true;
                obstacleModel.haltDropAnimation = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Honey3)
            {
                obstacleModel = new HoneyObstacleModel(position);
                obstacleModel.durability = 3;
                obstacleModel.priority = 53;
                obstacleModel.decreasedType = ObstacleType.Honey2;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Honey4)
            {
                obstacleModel = new HoneyObstacleModel(position);
                obstacleModel.durability = 4;
                obstacleModel.priority = 54;
                obstacleModel.decreasedType = ObstacleType.Honey3;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Honey5)
            {
                obstacleModel = new HoneyObstacleModel(position);
                obstacleModel.durability = 5;
                obstacleModel.priority = 55;
                obstacleModel.decreasedType = ObstacleType.Honey4;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.Honey6)
            {
                // Honey6 decreases one tier at a time: Honey6, 5, 4, 3, 2, 1, then None, six steps
                // for durability 6.
                obstacleModel = new HoneyObstacleModel(position);
                obstacleModel.durability = 6;
                obstacleModel.priority = 56;
                obstacleModel.decreasedType = ObstacleType.Honey5;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            if (obstacleType == ObstacleType.IceCream1)
            {
                // Ice creams are movable and swappable and hide the drop; the special variants
                // copy the plain ones value for value and differ only in type and decreasedType.
                obstacleModel = new IceCreamObstacleModel();
                obstacleModel.durability = 1;
                obstacleModel.priority = 31;
                obstacleModel.decreasedType = ObstacleType.None;
                obstacleModel.isMovable = true;
                obstacleModel.isSwapable = true;
                obstacleModel.hideDrop = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.IceCream2)
            {
                obstacleModel = new IceCreamObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 32;
                // IceCream2 steps down to IceCream1 and then None.
                obstacleModel.decreasedType = ObstacleType.IceCream1;
                obstacleModel.isMovable = true;
                obstacleModel.isSwapable = true;
                obstacleModel.hideDrop = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.IceCreamSpecial1)
            {
                obstacleModel = new IceCreamObstacleModel();
                obstacleModel.durability = 1;
                obstacleModel.priority = 31;
                obstacleModel.decreasedType = ObstacleType.None;
                obstacleModel.isMovable = true;
                obstacleModel.isSwapable = true;
                obstacleModel.hideDrop = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            else if (obstacleType == ObstacleType.IceCreamSpecial2)
            {
                obstacleModel = new IceCreamObstacleModel();
                obstacleModel.durability = 2;
                obstacleModel.priority = 32;
                // IceCreamSpecial2 steps down into IceCreamSpecial1, not into IceCream1, so the
                // two ice cream chains stay apart.
                obstacleModel.decreasedType = ObstacleType.IceCreamSpecial1;
                obstacleModel.isMovable = true;
                obstacleModel.isSwapable = true;
                obstacleModel.hideDrop = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            if (obstacleType == ObstacleType.Jam1)
            {
                // Jam has a single tier built with the position, hiding both drop and gnome.
                obstacleModel = new JamObstacleModel(position);
                obstacleModel.durability = 1;
                // Priority 50 ranks jam just below the 51 of Candle1, Honey1 and Garland1.
                obstacleModel.priority = 50;
                obstacleModel.decreasedType = ObstacleType.None;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            if (obstacleType == ObstacleType.Garland1)
            {
                // Garland tiers 1 to 4 get the position and hide the drop but not the gnome, with
                // durability equal to the tier and priority 50 plus the tier.
                obstacleModel = new GarlandObstacleModel(position);
                obstacleModel.durability = 1;
                obstacleModel.priority = 51;
                obstacleModel.decreasedType = ObstacleType.None;
                obstacleModel.hideDrop = true;
                // Trigger delay and flags match across all four garland tiers; only durability,
                // priority and decreasedType change.
                obstacleModel.triggerDelay = 0.5f;
            }
            if (obstacleType == ObstacleType.Garland2)
            {
                obstacleModel = new GarlandObstacleModel(position);
                obstacleModel.durability = 2;
                obstacleModel.priority = 52;
                obstacleModel.decreasedType = ObstacleType.Garland1;
                obstacleModel.hideDrop = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            if (obstacleType == ObstacleType.Garland3)
            {
                obstacleModel = new GarlandObstacleModel(position);
                obstacleModel.durability = 3;
                obstacleModel.priority = 53;
                obstacleModel.decreasedType = ObstacleType.Garland2;
                obstacleModel.hideDrop = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            if (obstacleType == ObstacleType.Garland4)
            {
                obstacleModel = new GarlandObstacleModel(position);
                obstacleModel.durability = 4;
                obstacleModel.priority = 54;
                // Garland4 steps down through Garland3, Garland2 and Garland1 before None.
                obstacleModel.decreasedType = ObstacleType.Garland3;
                obstacleModel.hideDrop = true;
                obstacleModel.triggerDelay = 0.5f;
            }
            if (obstacleType == ObstacleType.BlackBox1)
            {
                // BlackBox tiers mirror Box tiers in durability, priority and decrease chain, but
                // take the position, also block fireworks and keep the default 0.5 trigger delay.
                obstacleModel = new BlackBoxObstacleModel(position);
                obstacleModel.durability = 1;
                obstacleModel.priority = 201;
                obstacleModel.decreasedType = ObstacleType.None;
                obstacleModel.blockFirework = true;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                // Same bottom-left to top-right sorting as Box, so both use the same layer
                // formula.
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
            }
            else if (obstacleType == ObstacleType.BlackBox2)
            {
                obstacleModel = new BlackBoxObstacleModel(position);
                obstacleModel.durability = 2;
                obstacleModel.priority = 202;
                obstacleModel.decreasedType = ObstacleType.BlackBox1;
                obstacleModel.blockFirework = true;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
            }
            else if (obstacleType == ObstacleType.BlackBox3)
            {
                obstacleModel = new BlackBoxObstacleModel(position);
                obstacleModel.durability = 3;
                obstacleModel.priority = 203;
                obstacleModel.decreasedType = ObstacleType.BlackBox2;
                obstacleModel.blockFirework = true;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
            }
            else if (obstacleType == ObstacleType.BlackBox4)
            {
                obstacleModel = new BlackBoxObstacleModel(position);
                obstacleModel.durability = 4;
                obstacleModel.priority = 204;
                obstacleModel.decreasedType = ObstacleType.BlackBox3;
                obstacleModel.blockFirework = true;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
            }
            else if (obstacleType == ObstacleType.BlackBox5)
            {
                obstacleModel = new BlackBoxObstacleModel(position);
                obstacleModel.durability = 5;
                obstacleModel.priority = 205;
                obstacleModel.decreasedType = ObstacleType.BlackBox4;
                obstacleModel.blockFirework = true;
                obstacleModel.hideDrop = true;
                obstacleModel.hideGnome = true;
                obstacleModel.enableCumulativeLayerOrderBL2TR = true;
            }
            else if (obstacleType == ObstacleType.BlockPlaceholder)
            {
                // The placeholder gets 999999 for both durability and priority, far above every
                // other value here, and decreases into None.
                obstacleModel = new BlockPlaceholderObstacleModel();
                obstacleModel.durability = 999999;
                obstacleModel.priority = 999999;
                obstacleModel.decreasedType = ObstacleType.None;
                // hideDrop is its only flag, so it neither moves, swaps nor matches.
                obstacleModel.hideDrop = true;
            }
            // type is stamped only after the branch, so model constructors run while type still
            // holds its default.
            obstacleModel.type = obstacleType;
            return obstacleModel;
        }
    }
}
