using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

/// <summary>
/// What each scene holds, as its scene file would: the installer of its SceneContext (null: none) and its
/// objects in order ("Parent/Name" for a child), each with its components. A field that the scene would fill
/// is filled by Boot: with the scene's component of its type, or a blank placeholder. Click names a component
/// method that the object's Button calls (a listener the scene file would hold); Bind puts one of the object's
/// components in the scene container, as a ZenjectBinding component on the object does.
/// </summary>
public static class SceneTable
{
    public class SceneObject
    {
        public string Path;
        public string Tag;
        public string Click;
        public Type ClickTarget;
        public Type[] Components;
        public Action<DiContainer, GameObject> Bind;
        public Action<GameObject> Setup;
        public string[] Values;
        public bool Inactive;
    }

    public class SceneSpec
    {
        public Type Installer;
        public SceneObject[] Objects;
    }

    private static SceneObject O(string path, params Type[] components)
    {
        return new SceneObject { Path = path, Components = components };
    }

    /// <summary>An object with the values its scene file holds ("Component.field[.member]=value"; see Boot).</summary>
    private static SceneObject V(string path, Type[] components, params string[] values)
    {
        return new SceneObject { Path = path, Components = components, Values = values };
    }

    /// <summary>An object that the scene holds inactive (a panel opened later).</summary>
    private static SceneObject Off(string path, params Type[] components)
    {
        return Hidden(O(path, components));
    }

    private static SceneObject Hidden(SceneObject o)
    {
        o.Inactive = true;
        return o;
    }

    private static SceneObject Button(string path, Type component, string click)
    {
        return new SceneObject { Path = path, Components = new[] { typeof(UnityEngine.UI.Button), component }, Click = click };
    }

    /// <summary>A button (with these components beside it) that calls the method of its own component, else of the scene's component of the target type.</summary>
    private static SceneObject Button(string path, string click, Type target, params Type[] components)
    {
        return new SceneObject { Path = path, Components = new[] { typeof(UnityEngine.UI.Button) }.Concat(components).ToArray(), Click = click, ClickTarget = target };
    }

    /// <summary>A hammer button of Match3Scene's left panel: its booster item (the count; a tap picks it, or opens the shop when none is left), typed by its UI component.</summary>
    private static SceneObject HammerButton(string name, Type ui)
    {
        string path = "MainCanvas/LeftPanel/" + name;
        SceneObject o = Button(path, "OnButtonClick", null, typeof(Match3.Match3BoosterItem), ui);
        o.Values = new[] { ui.Name + ".boosterItem=" + path };
        return o;
    }

    /// <summary>The object with its component T bound in the scene container (under the id when given).</summary>
    private static SceneObject Bound<T>(SceneObject o, string id = null) where T : Component
    {
        o.Bind = (container, go) =>
        {
            ConcreteIdBinderGeneric<T> binder = container.Bind<T>();
            (id == null ? binder : binder.WithId(id)).FromInstance(go.GetComponent<T>());
        };
        return o;
    }

    /// <summary>The camera tagged MainCamera, bound in the scene container.</summary>
    private static SceneObject MainCamera(params Type[] components)
    {
        var all = new List<Type> { typeof(Camera) };
        all.AddRange(components);
        return Bound<Camera>(new SceneObject { Path = "Main Camera", Tag = "MainCamera", Components = all.ToArray() });
    }

    /// <summary>A tool button of the level editor under Canvas/Tools, with its tool's values.</summary>
    private static SceneObject Tool(string path, params string[] toolData)
    {
        var values = new List<string> { "ToolButton.Button=Canvas/Tools/" + path };
        foreach (string value in toolData)
        {
            values.Add("ToolButton.ToolData." + value);
        }
        return V("Canvas/Tools/" + path, new[] { typeof(UnityEngine.UI.Button), typeof(Match3Editor.ToolButton) }, values.ToArray());
    }

    /// <summary>
    /// The object with an animator whose states (each the given seconds long, then back to "Idle") send their
    /// animation events to the object: one when the state starts, one when it ends.
    /// </summary>
    private static SceneObject Animated(SceneObject o, float length, string startEvent, string endEvent, params string[] states)
    {
        o.Components = new[] { typeof(Animator) }.Concat(o.Components).ToArray();
        o.Setup = go =>
        {
            var controller = new RuntimeAnimatorController();
            controller.AddState("Idle", loop: true);
            foreach (string state in states)
            {
                var events = ScriptableObject.CreateInstance<AnimationEvents>();
                events.AtStart = startEvent;
                events.AtEnd = endEvent;
                controller.AddState(state, length, false, null, "Idle", events);
            }
            go.GetComponent<Animator>().runtimeAnimatorController = controller;
        };
        return o;
    }

    /// <summary>
    /// The controller of an AnimationControl's animator: each clip it plays ends with the AnimationControl's
    /// OnAnimationCompleteWithName event, as the project's clips do.
    /// </summary>
    public static RuntimeAnimatorController AnimationControlClips()
    {
        var controller = new RuntimeAnimatorController();
        controller.AddLayerBehaviour(ScriptableObject.CreateInstance<ClipEndEvent>());
        return controller;
    }

    /// <summary>The animation event at the end of a clip that an AnimationControl plays.</summary>
    public class ClipEndEvent : StateMachineBehaviour
    {
        private bool _sent;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            _sent = false;
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (!_sent && !stateInfo.loop && stateInfo.normalizedTime >= 1f)
            {
                _sent = true;
                animator.GetComponentInParent<AnimationControl>()?.OnAnimationCompleteWithName(string.Empty);
            }
        }
    }

    /// <summary>
    /// Match3Scene's scene resources (no HUD), bound in the scene container as a ZenjectBinding does, with the
    /// scene's popups (level entry, out of moves, success) made from that container.
    /// </summary>
    private static SceneObject Match3Resources()
    {
        SceneObject o = Bound<SceneResourceHolder>(V("SceneResourceHolder", new[] { typeof(SceneResourceHolder) }, "SceneResourceHolder.Hud="));
        Action<DiContainer, GameObject> bind = o.Bind;
        o.Bind = (container, go) =>
        {
            bind(container, go);
            container.BindInterfacesAndSelfTo<PopupSceneContainer>().AsSingle().NonLazy();
        };
        return o;
    }

    /// <summary>The scene's container handed to PopupManager for the scene's popups (a ZenjectBinding on the object, as in Match3Scene).</summary>
    private static SceneObject PopupScene(SceneObject o)
    {
        o.Bind = (container, go) => container.BindInterfacesAndSelfTo<PopupSceneContainer>().AsSingle().NonLazy();
        return o;
    }

    /// <summary>The prefabs that Match3Scene's PoolManager pools (its poolTuples), by name.</summary>
    private static readonly string[] Match3Pools = { "ColorDrop", "Container", "SquareHighlightAnimation", "IceParticle", "BoxParticle",
        "ChainParticle", "CoconutParticle", "HoneyParticle", "IceCreamParticle", "JellyParticle", "JamParticle", "GarlandParticle",
        "WallParticlesHorizontal", "WallParticlesVertical" };

    /// <summary>The board art set of Match3Scene's DebugManager (border, square and highlight sprites): blank sprites.</summary>
    private static SceneObject BoardArt(SceneObject o)
    {
        o.Bind = (container, go) =>
        {
            var sprites = Enumerable.Range(0, 7).Select(i => (Sprite)Resources.Placeholder(typeof(Sprite), "board" + i)).ToList();
            go.GetComponent<Match3.DebugManager>().boardSets = new List<Match3.BoardSet> { new Match3.BoardSet { sprites = sprites } };
        };
        return o;
    }

    /// <summary>A drop prefab of Match3Scene: its controller, view, animation events and animator on one object.</summary>
    private static SceneObject Drop(string name, Type controller, Type view)
    {
        string path = "Prefabs/" + name;
        return BoardClips(V(path, new[] { controller, view, typeof(Match3.DropAnimationComponent), typeof(Animator) },
            controller.Name + ".view=" + path, controller.Name + ".animationComponent=" + path, controller.Name + ".animator=" + path,
            controller.Name + ".dropDestroyParticle=Prefabs/DropParticle", controller.Name + ".dropRainbowDestroyParticle=Prefabs/RainbowDropParticle",
            controller.Name + ".dropMergeParticle=Prefabs/MergeParticle"));
    }

    /// <summary>A power-up drop prefab: its sprite (named after it) drawn on the root that its view turns, as a colour drop draws its colour.</summary>
    private static SceneObject PowerUp(string name)
    {
        SceneObject o = Drop(name, typeof(Match3.PowerUpDropController), typeof(Match3.PowerUpDropView));
        o.Setup = go => go.GetComponent<Match3.PowerUpDropView>().rotationRoot.gameObject.AddComponent<SpriteRenderer>().sprite = (Sprite)Resources.Placeholder(typeof(Sprite), name);
        return o;
    }

    /// <summary>The almond drop: its collect clip (AlmondDestroy) also sets off its flight to the goal (OnStartTween) from its tween position child.</summary>
    private static SceneObject Almond(SceneObject o)
    {
        o.Components = o.Components.Append(typeof(Match3.AlmondAnimationComponent)).ToArray();
        o.Values = o.Values.Append("AlmondAnimationComponent.tweenPositionObj=" + o.Path + "/TweenPosition").ToArray();
        return Then(o, go =>
        {
            var events = ScriptableObject.CreateInstance<ClipEvents>();
            events.Events = new[] { "OnStartTween" };
            RuntimeAnimatorController clips = go.GetComponent<Animator>().runtimeAnimatorController;
            clips.AddState("Idle", loop: true);
            clips.AddState("AlmondDestroy", 0.5f, false, null, null, events);
        });
    }

    /// <summary>An obstacle prefab of Match3Scene: its controller, view, animation events and animator on one object (values: its particles).</summary>
    private static SceneObject Obstacle(string name, Type controller, Type view, params string[] values)
    {
        string path = "Prefabs/" + name;
        var all = new List<string> { controller.Name + ".obstacleView=" + path, controller.Name + ".animationComponent=" + path, controller.Name + ".animator=" + path };
        if (view.GetField("animator") != null)
        {
            all.Add(view.Name + ".animator=" + path);
        }
        all.AddRange(values.Select(v => controller.Name + "." + v));
        return BoardClips(V(path, new[] { controller, view, typeof(Match3.ObstacleAnimationComponent), typeof(Animator) }, all.ToArray()));
    }

    /// <summary>
    /// A breadster prefab: its idle clips loop (one per type), and a hit clip (named after the type) releases the
    /// bread from its Bread sprite toward the goal (OnBreadRelease) beside the board clips' events.
    /// </summary>
    private static SceneObject Breadster(string name)
    {
        SceneObject o = Obstacle(name, typeof(Match3.BreadsterObstacleController), typeof(Match3.BreadsterObstacleView), "breadSprite=Prefabs/" + name + "/Bread");
        // Its own clips in place of the board's.
        o.Bind = null;
        return Then(Clips(o, "PlayActionAudio", "OnChangeSprite", "OnBreadRelease", "OnStartFall", "OnAnimationComplete"), go =>
        {
            RuntimeAnimatorController controller = go.GetComponent<Animator>().runtimeAnimatorController;
            controller.AddState("Idle", loop: true);
            foreach (string type in new[] { "BreadsterDouble1", "BreadsterDouble2", "BreadsterSingle" })
            {
                controller.AddState(type + "Idle", loop: true);
            }
        });
    }

    /// <summary>
    /// A block prefab of Match3Scene (cupcake, smoothie, table cloth, pie): its controller, view, animation component and
    /// animator (values: its parts, "field=path" of the controller). Its hit clips (Decrease, Click...) send no event; its
    /// destroy clip (Destroy, the pie's last "Decrease1-0") hides the base, releases a pie's piece and rainbow, lets the
    /// drops above fall, and ends.
    /// </summary>
    private static SceneObject Block(string name, Type controller, Type view, Type animation, params string[] values)
    {
        string path = "Prefabs/" + name;
        SceneObject o = V(path, new[] { controller, view, animation, typeof(Animator) },
            new[] { controller.Name + ".blockView=" + path, controller.Name + ".animator=" + path, controller.Name + ".animationComponent=" + path }
                .Concat(values.Select(v => controller.Name + "." + v)).ToArray());
        return Then(o, go =>
        {
            var clips = new RuntimeAnimatorController();
            clips.AddState("Idle", loop: true);
            foreach (string destroy in new[] { "Destroy", "Decrease1-0" })
            {
                var events = ScriptableObject.CreateInstance<ClipEvents>();
                events.Events = new[] { "OnStartHideBase", "OnPieRelease", "OnRainbowRelease", "OnStartFall", "OnAnimationComplete" };
                clips.AddState(destroy, 1f, false, null, "Idle", events);
            }
            go.GetComponent<Animator>().runtimeAnimatorController = clips;
        });
    }

    /// <summary>The "path1,path2,..." of a block's numbered children (its items, their flying copies).</summary>
    private static string Numbered(string path, int count)
    {
        return string.Join(",", Enumerable.Range(1, count).Select(i => path + i));
    }

    /// <summary>The generator's preview prefabs, one per drop/obstacle it can spawn (GeneratorView's fields).</summary>
    private static readonly string[] GeneratorThumbnails = { "bomb", "fireworkV", "fireworkH", "plane", "rainbow", "coconut1", "coconut2",
        "coconut3", "teacup", "iceCream1", "iceCream2", "iceCreamSpecial1", "iceCreamSpecial2" };

    /// <summary>A generator preview prefab: its fall/born clips send the start of the fall and the end.</summary>
    private static SceneObject GeneratorThumbnail(int index)
    {
        return Clips(O("Prefabs/GeneratorThumbnail/" + GeneratorThumbnails[index], typeof(Match3.GeneratorThumbnailComponent), typeof(Animator)),
            "OnStartFall", "OnAnimationComplete");
    }

    /// <summary>The gnome prefab's sprites, one per gnome type (GnomeView's fields, children named after them).</summary>
    private static readonly string[] GnomeSprites = { "gnome2x1H", "gnome2x1V", "gnome3x1H", "gnome3x1V", "gnome5x2H", "gnome5x2V" };

    /// <summary>
    /// A sprite of the gnome prefab (see GnomeSprites): blank art, its animator playing the gnome's flight clip
    /// ("Horizontal"/"Vertical") that starts the tween to the goal slot (OnStartTween).
    /// </summary>
    private static SceneObject GnomeSprite(int index)
    {
        SceneObject o = O("Prefabs/Gnome/" + GnomeSprites[index], typeof(SpriteRenderer), typeof(Animator), typeof(Match3.GnomeAnimationComponent));
        o.Bind = (container, go) => go.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Placeholder(typeof(Sprite), GnomeSprites[index]);
        return Clips(o, "OnStartTween", "OnAnimationComplete");
    }

    /// <summary>The object's animator plays the board's clips (drops, obstacles, containers; see ClipEvents).</summary>
    private static SceneObject BoardClips(SceneObject o)
    {
        return Clips(o, "OnStartMove", "OnChangeSprite", "OnStartFall", "OnAnimationComplete");
    }

    /// <summary>The object's animator plays one clip of this length (its default state) each time the object is shown, with these animation events (see ClipEvents).</summary>
    private static SceneObject ClipOnShow(SceneObject o, float length, params string[] events)
    {
        return Then(Clips(o, events), go => go.GetComponent<Animator>().runtimeAnimatorController.AddState("Show", length));
    }

    /// <summary>The object's animator plays clips with these animation events (see ClipEvents).</summary>
    private static SceneObject Clips(SceneObject o, params string[] events)
    {
        return Then(o, go =>
        {
            var controller = new RuntimeAnimatorController();
            var clipEvents = ScriptableObject.CreateInstance<ClipEvents>();
            clipEvents.Events = events;
            controller.AddLayerBehaviour(clipEvents);
            go.GetComponent<Animator>().runtimeAnimatorController = controller;
        });
    }

    /// <summary>The object with one more step of its setup when the scene binds it, after the steps it has.</summary>
    private static SceneObject Then(SceneObject o, Action<GameObject> step)
    {
        Action<DiContainer, GameObject> before = o.Bind;
        o.Bind = (container, go) =>
        {
            before?.Invoke(container, go);
            step(go);
        };
        return o;
    }

    /// <summary>The directions of a plane animation's eight launch paths (its children named after them).</summary>
    private static readonly (string Name, Vector3 Direction)[] PlanePaths = { ("topLeftPath", new Vector3(-1, 1)), ("topRightPath", new Vector3(1, 1)),
        ("bottomLeftPath", new Vector3(-1, -1)), ("bottomRightPath", new Vector3(1, -1)), ("topPath", Vector3.up), ("leftPath", Vector3.left),
        ("rightPath", Vector3.right), ("bottomPath", Vector3.down) };

    /// <summary>
    /// A plane animation prefab (single plane or plane combo): the plane object with its top sprite, a trail, and the
    /// eight launch paths (a short curve toward each direction, whose last waypoint the plane sets off from), played on
    /// its clip with the plane's animation events.
    /// </summary>
    private static SceneObject PlaneAnimation(string path)
    {
        SceneObject o = V(path, new[] { typeof(Match3.PlaneAnimationComponent), typeof(Animator), typeof(TrailRenderer) },
            new[] { "PlaneAnimationComponent.planeObject=" + path + "/Plane", "PlaneAnimationComponent.planeTopSpriteRenderer=" + path + "/Plane" }
                .Concat(PlanePaths.Select(p => "PlaneAnimationComponent." + p.Name + "=" + path + "/" + p.Name)).ToArray());
        return Clips(Then(o, LaunchPaths), "OnStartWave", "OnStartSelfSquareShine", "OnStartDestroy", "OnTakeOff", "OnStartFall", "OnAnimationComplete");
    }

    /// <summary>The launch paths under the object (children named after PlanePaths): a short curve toward each direction.</summary>
    private static void LaunchPaths(GameObject go)
    {
        foreach (DG.Tweening.DOTweenPath tweenPath in go.GetComponentsInChildren<DG.Tweening.DOTweenPath>(true))
        {
            Vector3 direction = PlanePaths.First(p => p.Name == tweenPath.name).Direction;
            tweenPath.autoPlay = false;
            tweenPath.wps = new List<Vector3> { Vector3.zero, direction * 0.5f + Vector3.Cross(direction, Vector3.forward) * 0.25f, direction };
        }
    }

    /// <summary>The bee that breaking honey sets free: its bee object (Root) and the four corner paths of its flight.</summary>
    private static SceneObject BeeAnimation(string path)
    {
        SceneObject o = V(path, new[] { typeof(Match3.BeeAnimationComponent) }, new[] { "BeeAnimationComponent.beeObject=" + path + "/Root" }
            .Concat(PlanePaths.Take(4).Select(p => "BeeAnimationComponent." + p.Name + "=" + path + "/" + p.Name)).ToArray());
        return Then(o, LaunchPaths);
    }

    /// <summary>A launch path of a plane animation prefab (see PlanePaths), on its own child.</summary>
    private static SceneObject PlanePath(string path, int index)
    {
        return O(path + "/" + PlanePaths[index].Name, typeof(DG.Tweening.DOTweenPath));
    }

    /// <summary>
    /// The container's fall curve: distance fallen (0.25 of a square per key, 81 keys as ContainerController reads)
    /// against time, under a constant acceleration of 40 squares/s².
    /// </summary>
    private static SceneObject FallCurve(SceneObject o)
    {
        return Then(o, go =>
        {
            const float acceleration = 40f;
            go.GetComponent<Match3.ContainerController>().fallCurve = new AnimationCurve(Enumerable.Range(0, 81).Select(i =>
            {
                float time = Mathf.Sqrt(2f * 0.25f * i / acceleration);
                return new Keyframe(time, 0.25f * i, acceleration * time, acceleration * time);
            }).ToArray());
        });
    }

    /// <summary>
    /// The animation events of a prefab's clips, as the project's clips hold them: each clip that plays once sends
    /// these events in order, spread evenly over it (the last at its end), to the methods of that name on its
    /// object's components, as Unity's animation events do; an event method's GameObject parameter gets none. For
    /// the board's clips: a merging drop sets off (OnStartMove), a hit obstacle shows its next stage
    /// (OnChangeSprite), a cleared square lets the drops above fall (OnStartFall), the clip ends (OnAnimationComplete).
    /// </summary>
    public class ClipEvents : StateMachineBehaviour
    {
        public string[] Events;
        // Per animator: copies of a prefab may share this behaviour.
        private readonly Dictionary<Animator, int> _sent = new Dictionary<Animator, int>();

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            _sent[animator] = 0;
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            int sent;
            _sent.TryGetValue(animator, out sent);
            while (!stateInfo.loop && sent < Events.Length && stateInfo.normalizedTime >= (sent + 1f) / Events.Length)
            {
                // "Name:3" sends the event with an int argument (a firework's phase index).
                string[] parts = Events[sent++].Split(':');
                _sent[animator] = sent;
                foreach (MonoBehaviour behaviour in animator.GetComponents<MonoBehaviour>())
                {
                    // As the engine's animation events, a private method is called too.
                    System.Reflection.MethodInfo method = behaviour.GetType().GetMethod(parts[0],
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                    if (method != null)
                    {
                        method.Invoke(behaviour, method.GetParameters().Length == 0 ? null
                            : new object[] { parts.Length > 1 ? (object)int.Parse(parts[1]) : null });
                    }
                }
            }
        }
    }

    /// <summary>The assets at a Resources path that are neither a file nor a prefab (an animator controller), made at their first load.</summary>
    public static readonly Dictionary<string, Func<UnityEngine.Object>> Assets = new Dictionary<string, Func<UnityEngine.Object>>
    {
        // An item's look animator (SpriteItemVisualAnimationHelper): its appear and disappear clips fade the look's colour
        // in and out (SpriteColorSetter copies it to the sprites), its tip keeps it; each ends with AnimationCompleteEvent.
        ["Animations/MapItemAnimations/itemAnimController"] = () =>
        {
            var controller = new RuntimeAnimatorController();
            controller.AddState("Idle", loop: true);
            foreach ((string state, float from, float to) in new[] { ("AppearAnimation", 0f, 1f), ("DisappearAnimation", 1f, 0f), ("TipAnimation", 1f, 1f) })
            {
                var colour = ScriptableObject.CreateInstance<LookColour>();
                colour.Alpha = new AnimationCurve(new Keyframe(0f, from), new Keyframe(0.8f, to));
                var end = ScriptableObject.CreateInstance<ClipEvents>();
                end.Events = new[] { "AnimationCompleteEvent" };
                controller.AddState(state, 0.5f, false, null, "Idle", colour, end);
            }
            return controller;
        },
    };

    /// <summary>A clip's curve of the look's colour (white, its alpha against the clip's normalized time) on the animator's SpriteItemVisualAnimationComponent.</summary>
    public class LookColour : StateMachineBehaviour
    {
        public AnimationCurve Alpha;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.GetComponent<SpriteItemVisualAnimationComponent>().color = new Color(1f, 1f, 1f, Alpha.Evaluate(stateInfo.normalizedTime));
        }
    }

    /// <summary>The replacements ("Name", value pairs) that a static label of a prefab fills its text with, handed to its LocalizedLabelUI as it wakes.</summary>
    public class LabelReplacements : MonoBehaviour
    {
        public string[] List;

        private void Awake()
        {
            GetComponent<com.calnero.localization.ui.LocalizedLabelUI>().SetReplacementList(List);
        }
    }

    /// <summary>A clip that shows a child of the animator's object while it plays (a dish's name once unlocked).</summary>
    public class Shows : StateMachineBehaviour
    {
        public string Child;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.transform.Find(Child).gameObject.SetActive(true);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.transform.Find(Child).gameObject.SetActive(false);
        }
    }

    private static SceneSpec Scene(Type installer, params SceneObject[] objects)
    {
        return new SceneSpec { Installer = installer, Objects = objects };
    }

    private static readonly SceneObject Events = O("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));

    /// <summary>
    /// The Resources folders (or prefab paths) whose prefabs hold several components on one object: a prefab loaded from the folder
    /// has these (their fields linked to each other, the rest blank placeholders) and the values of its JSON file for
    /// its first game component.
    /// </summary>
    public static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]>
    {
        ["Prefabs/Tween/UIBoosterTween"] = new[] { typeof(AutoInjecter), typeof(BoosterTweenComponent) },
        // The texts that rise over an item: a skin's price as it is bought (with its coin image), a note on an item with no skins.
        ["Prefabs/Tween/UISkinPurchaseTween"] = new[] { typeof(TextTweenComponent), typeof(UnityEngine.UI.Text), typeof(UnityEngine.UI.Image) },
        ["Prefabs/Tween/UINotSkinnableItemTextTween"] = new[] { typeof(TextTweenComponent), typeof(UnityEngine.UI.Text) },
        // A reward of a popup's rewards area, flying off when the popup goes (UITweenHelper.CreateRewardTween).
        ["Prefabs/Tween/RewardsAreaItemSmallTween"] = new[] { typeof(RewardsAreaItem), typeof(RewardsAreaItemTween) },
        ["Prefabs/Tween/RewardsAreaItemMediumTween"] = new[] { typeof(RewardsAreaItem), typeof(RewardsAreaItemTween) },
        ["Prefabs/Tween/RewardsAreaItemLargeTween"] = new[] { typeof(RewardsAreaItem), typeof(RewardsAreaItemTween) },
        // A story character's AI plays its idle cutscenes; a customer's (Characters.json IsCustomer) finds a seat.
        ["Characters"] = new[] { typeof(AutoInjecter), typeof(Character), typeof(CutsceneAI), typeof(CharacterAnimateOnDialog), typeof(CharacterRendererController), typeof(Animator) },
        ["Characters/Lily"] = new[] { typeof(AutoInjecter), typeof(Character), typeof(CustomerAI), typeof(CharacterAnimateOnDialog), typeof(CharacterRendererController), typeof(Animator) },
        ["Characters/Max"] = new[] { typeof(AutoInjecter), typeof(Character), typeof(CustomerAI), typeof(CharacterAnimateOnDialog), typeof(CharacterRendererController), typeof(Animator) },
    };

    /// <summary>
    /// The objects that a prefab holds in a list field of its component, one child per type, named after it (and
    /// numbered when the type comes again): the tabs of the tasks popup, the item rows of a bank package, ...
    /// </summary>
    public static readonly Dictionary<Type, (string Field, Type[] Items)> PrefabLists = new Dictionary<Type, (string, Type[])>
    {
        [typeof(TasksPopup)] = ("Tabs", new[] { typeof(TasksTab), typeof(InboxTab), typeof(FriendsTab), typeof(AssetTab) }),
        [typeof(BankSpecialPackage)] = ("PackageItems", new[] { typeof(BankPackageItem), typeof(BankPackageItem), typeof(BankPackageItem), typeof(BankPackageItem) }),
        [typeof(LevelSuccessPopup)] = ("coinAnimationComponents", new[] { typeof(LevelSuccessCoinAnimationComponent), typeof(LevelSuccessCoinAnimationComponent), typeof(LevelSuccessCoinAnimationComponent) }),
        [typeof(CollectEarningTween)] = ("coinAnimationComponents", new[] { typeof(LevelSuccessCoinAnimationComponent), typeof(LevelSuccessCoinAnimationComponent), typeof(LevelSuccessCoinAnimationComponent) }),
        // The spin wheel's slices, one per package of SpinPackages.json.
        [typeof(SpinPopup)] = ("SliceItems", Enumerable.Repeat(typeof(SpinSliceItem), 4).ToArray()),
        // The jackpot's reward slots, one per reward of the jackpot package.
        [typeof(JackpotPopup)] = ("SpinRewardItems", Enumerable.Repeat(typeof(SpinRewardItem), 5).ToArray()),
        // The skin choice offers an item's three skins (SkinGroups.json), one tile each.
        [typeof(SkinSelectionUIController)] = ("skinItemControllerList", new[] { typeof(SkinSelectionSkinItemUIController), typeof(SkinSelectionSkinItemUIController), typeof(SkinSelectionSkinItemUIController) }),
    };

    /// <summary>How a prefab of a game component is laid out beyond its fields (done once its placeholders are made).</summary>
    public static readonly Dictionary<Type, Action<Component>> PrefabLayouts = new Dictionary<Type, Action<Component>>
    {
        // A character's animator idles (and goes back to it when a walk stops); its Wave state (trigger Wave, 1.5 s, no props)
        // is the action Character.Wave plays; it walks (trigger StartWalk: the agent moves until there) and sits.
        [typeof(Character)] = character =>
        {
            var controller = new RuntimeAnimatorController();
            controller.AddState("Idle", 0.5f, true, "StopWalk");
            var walk = ScriptableObject.CreateInstance<WalkState>();
            walk.RequiredItems = new List<int>();
            controller.AddState("Walk", 0.5f, true, "StartWalk", null, walk);
            controller.AddState("Sit", loop: true);
            var wave = ScriptableObject.CreateInstance<GenericAnimationStateBehaviour>();
            wave.EnterParameter = "Wave";
            wave.RequiredItems = new List<int>();
            controller.AddState("Wave", 1.5f, false, "Wave", "Idle", wave);
            character.GetComponent<Animator>().runtimeAnimatorController = controller;
        },
        // The success popup's animator opens it (a clip ending with its OpeningFinished event), then idles; its Exit clip
        // (trigger Exit, on the collect tap) sends the reward tweens' events, which fly the coins, star and event items.
        [typeof(LevelSuccessPopup)] = popup =>
        {
            var controller = new RuntimeAnimatorController();
            var opening = ScriptableObject.CreateInstance<ClipEvents>();
            opening.Events = new[] { "OpeningFinished" };
            controller.AddState("Opening", 1f, false, null, "Idle", opening);
            controller.AddState("Idle", loop: true);
            var exit = ScriptableObject.CreateInstance<ClipEvents>();
            exit.Events = new[] { "StartCoinTween", "StartStarTween", "StartDeliveryPackageTween", "StartOrangeTween", "StartHardLevelGiftTween",
                "OnSuperHardLevelOpeningEnd" };
            controller.AddState("Exit", 1f, false, "Exit", "Idle", exit);
            // An event's gift, once tapped open, closes in two steps (a tap between them); a super hard level's reward closes
            // in one; then the game goes on.
            foreach ((string state, string end) in new[] { ("EventClosing", "OnDeliveryEventClosing1End"), ("EventClosing2", "OnDeliveryRewardExit"),
                ("SuperHardLevelClosing", "OnSuperHardLevelRewardExit") })
            {
                var closing = ScriptableObject.CreateInstance<ClipEvents>();
                closing.Events = new[] { end };
                controller.AddState(state, 1f, false, null, "Idle", closing);
            }
            popup.GetComponent<Animator>().runtimeAnimatorController = controller;
            // The event items that fly from it to their event's bar.
            var success = (LevelSuccessPopup)popup;
            success.orangeSliceTweenPrefab = Resources.Load<LevelSuccessOrangeAnimationComponent>("Prefabs/UI/OrangeSliceTween").gameObject;
            success.deliveryPackageTweenPrefab = Resources.Load<LevelSuccessDeliveryPackageAnimationComponent>("Prefabs/UI/DeliveryPackageTween").gameObject;
            // The gift box of an event's reward tier: it slides in and plays its exit when opened.
            GameObject gift = GameObject.CreateAsset("EventGift", true);
            gift.AddComponent<Animator>();
            success.eventBronzeGiftPrefab = success.eventSilverGiftPrefab = success.eventGoldGiftPrefab = gift;
        },
        // The tasks popup's tab buttons sit in its tab button group (not in the tabs they show), named after their tab.
        [typeof(TasksPopup)] = popup =>
        {
            var group = popup.GetComponentInChildren<UnityEngine.UI.ToggleGroup>(true);
            foreach (BaseTab tab in popup.GetComponentsInChildren<BaseTab>(true))
            {
                tab.Toggle.name = tab.name + "Button";
                tab.Toggle.transform.SetParent(group.transform, false);
                tab.Toggle.group = group;
            }
            // The episode bar counts percent; its gifts sit at 25% and 75% of it.
            popup.GetComponentInChildren<TasksTab>(true).GetComponentInChildren<UnityEngine.UI.Slider>(true).maxValue = 100;
            foreach (TaskProgressReward gift in popup.GetComponentsInChildren<TaskProgressReward>(true))
            {
                typeof(TaskProgressReward).GetField("RequiredPercentage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .SetValue(gift, gift.name.EndsWith("25") ? 25 : 75);
            }
            // A dish's tip lists its tips after its description, in its tips' scroll view.
            Transform tip = popup.GetComponentInChildren<CookbookTip>(true).transform;
            tip.Find("FoodDescriptionKey").SetParent(tip.Find("TipsScrollRect/Viewport/Content"), false);
        },
        // The episode gift popup's enter clip ends with its OnEnterAnimationFinish event, after which taps open the gift
        // and close the popup.
        [typeof(TaskProgressRewardPopup)] = popup =>
        {
            var controller = new RuntimeAnimatorController();
            controller.AddState("Idle", loop: true);
            var entered = ScriptableObject.CreateInstance<AnimationEvents>();
            entered.AtEnd = "OnEnterAnimationFinish";
            controller.AddState("Popup_Enter", 0.5f, false, null, "Idle", entered, ScriptableObject.CreateInstance<PopupEnterState>());
            controller.AddState("Popup_Exit", 0.5f, false, null, "Idle", ScriptableObject.CreateInstance<PopupExitState>());
            popup.GetComponent<Animator>().runtimeAnimatorController = controller;
        },
        // The area complete and tournament reward popups' enter clips end the same way.
        [typeof(EpisodeCompletePopup)] = popup => PrefabLayouts[typeof(TaskProgressRewardPopup)](popup),
        [typeof(TournamentRewardPopup)] = popup => PrefabLayouts[typeof(TaskProgressRewardPopup)](popup),
        // A dish's unlock overlay plays its clip once made: its photo flies to the dish (OnAnimationStep), then it ends.
        [typeof(FoodUnlockAnimation)] = overlay =>
        {
            var controller = new RuntimeAnimatorController();
            var clip = ScriptableObject.CreateInstance<ClipEvents>();
            clip.Events = new[] { "OnAnimationStep", "OnAnimationEnd" };
            controller.AddState("FoodUnlock", 2f, false, null, null, clip);
            overlay.GetComponent<Animator>().runtimeAnimatorController = controller;
        },
        // A met contact shows its name (in its name container).
        [typeof(ContactItem)] = item => item.transform.Find("NameLabel").SetParent(item.transform.Find("NameContainer"), false),
        // A dish's animator: locked (its name area hidden) until its unlocked clip, or the unlock clip (held until its
        // photo lands), shows its name area.
        [typeof(CookbookItem)] = item =>
        {
            item.transform.Find("LocalizedLabel").SetParent(item.transform.Find("NameArea"), false);
            var controller = new RuntimeAnimatorController();
            controller.AddState("Cookbook_Item_Locked", loop: true);
            var unlocked = ScriptableObject.CreateInstance<Shows>();
            unlocked.Child = "NameArea";
            controller.AddState("Cookbook_Item_Unlocked", 0.5f, true, null, null, unlocked);
            controller.AddState("Cookbook_Item_Animation", 1f, false, null, "Cookbook_Item_Unlocked");
            item.GetComponent<Animator>().runtimeAnimatorController = controller;
        },
        // The timed task popup's time left is a text that its TimeSpanUI writes; its price text holds the fixed finish-now
        // price (the popup's code never writes it).
        [typeof(TimedTaskPopup)] = popup =>
        {
            popup.GetComponentInChildren<com.calnero.localization.ui.TimeSpanUI>(true).gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            popup.transform.Find("PriceText").GetComponent<TMPro.TextMeshProUGUI>().text = "2000";
        },
        // A server level row of the level editor holds its label; the panel that lists it is handed to it (Init), none in the prefab.
        [typeof(Match3Editor.ServerLevelItem)] = item =>
        {
            var row = (Match3Editor.ServerLevelItem)item;
            UnityEngine.Object.DestroyImmediate(row.ServerLoadPanel.gameObject);
            row.ServerLoadPanel = null;
        },
        // The wheel's bulbs light up when it stops: their win clip ends with the event (to SpinBulbs) that shows the prize.
        [typeof(SpinPopup)] = popup =>
        {
            var controller = new RuntimeAnimatorController();
            var win = ScriptableObject.CreateInstance<ClipEvents>();
            win.Events = new[] { "OnWinAnimationFinish" };
            controller.AddState("Idle", loop: true);
            controller.AddState("BulbLights_Win", 1f, false, null, "Idle", win);
            popup.GetComponentInChildren<SpinWheel>(true).GetComponent<Animator>().runtimeAnimatorController = controller;
        },
        // The daily gift popup's opening clip ends with its OnEnterAnimationFinish event; its gift box has an animator of its own.
        [typeof(DailyGiftPopup)] = popup =>
        {
            var controller = new RuntimeAnimatorController();
            controller.AddState("Idle", loop: true);
            var opening = ScriptableObject.CreateInstance<ClipEvents>();
            opening.Events = new[] { "OnEnterAnimationFinish" };
            controller.AddState("Popup_Enter", 0.5f, false, null, "Idle", ScriptableObject.CreateInstance<PopupEnterState>(), opening);
            controller.AddState("Popup_Exit", 0.5f, false, null, "Idle", ScriptableObject.CreateInstance<PopupExitState>());
            popup.GetComponent<Animator>().runtimeAnimatorController = controller;
            var box = new GameObject("GiftBox", typeof(RectTransform), typeof(Animator));
            box.transform.SetParent(popup.transform, false);
            ((DailyGiftPopup)popup).giftBoxAnimator = box.GetComponent<Animator>();
        },
        // The special offer's booster layout: a grid of four reward cells beside its single cell.
        [typeof(SpecialOfferPopup)] = popup =>
        {
            var layout = popup.GetComponentInChildren<SpecialOfferBoosterLayout>(true);
            var cells = new SpecialOfferItem[4];
            for (int i = 0; i < cells.Length; i++)
            {
                var cell = new GameObject("SpecialOfferItem" + (i + 1), typeof(RectTransform));
                cell.transform.SetParent(layout.transform, false);
                cells[i] = cell.AddComponent<SpecialOfferItem>();
                SceneObjects.FillPlaceholders(cells[i]);
                // Its label is on the text it writes.
                cells[i].GetComponentInChildren<com.calnero.localization.ui.LocalizedLabelUI>(true).gameObject.AddComponent<TMPro.TextMeshProUGUI>();
                DurationOnLabel(cells[i]);
            }
            layout.GetType().GetField("SpecialOfferItems", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(layout, cells);
            foreach (SpecialOfferCoinAndLifeLayout single in popup.GetComponentsInChildren<SpecialOfferCoinAndLifeLayout>(true))
            {
                DurationOnLabel(single);
            }
            // Its saving: a sentence that the popup fills with the off amount.
            popup.transform.Find("OffAmount").GetComponent<com.calnero.localization.ui.LocalizedLabelUI>().localizationKey = "ui.popup.specialoffer.offamount";
        },
        [typeof(RewardsAreaItem)] = DurationOnLabel,
        [typeof(SupportRewardItem)] = DurationOnLabel,
        // The comeback popup's unlimited life length is a text that its TimeSpanUI writes.
        [typeof(ComebackPopup)] = popup => popup.GetComponentInChildren<com.calnero.localization.ui.TimeSpanUI>(true).gameObject.AddComponent<TMPro.TextMeshProUGUI>(),
        // A booster slot's "unlocks at level" label is a text (the slot writes and fades it).
        [typeof(LevelEnterPopup)] = popup =>
        {
            foreach (LevelEnterBoosterItem item in popup.GetComponentsInChildren<LevelEnterBoosterItem>(true))
            {
                item.notUnlockedText.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            }
        },
        // The settings popup's version and player id labels hold their keys (the code fills in their values); its sign-in
        // buttons name their vendor (the settings' GCButton, Game Center, shows on no device here).
        [typeof(SettingsPopup)] = popup =>
        {
            popup.transform.Find("Version").GetComponent<com.calnero.localization.ui.LocalizedLabelUI>().localizationKey = "ui.popup.settings.version";
            popup.transform.Find("PlayerId").GetComponent<com.calnero.localization.ui.LocalizedLabelUI>().localizationKey = "ui.popup.settings.playerid";
            popup.transform.Find("FBButton").GetComponent<VendorConnectionButton>().vendor = VendorType.Facebook;
            popup.transform.Find("GPButton").GetComponent<VendorConnectionButton>().vendor = VendorType.An_Game_Connector;
        },
        [typeof(LifeRequestPopup)] = popup => popup.transform.Find("ConnectButton").GetComponent<VendorConnectionButton>().vendor = VendorType.Facebook,
        // Facebook's connection failure: its static labels, the title and the sentence that names Facebook (the keys of the
        // other vendors' confirmation popup).
        [typeof(ConnectionFailPopup)] = popup =>
        {
            foreach ((string name, string key) in new[] { ("Title", "title"), ("Definition", "definition") })
            {
                var label = new GameObject(name, typeof(RectTransform));
                label.transform.SetParent(popup.transform, false);
                label.AddComponent<TMPro.TextMeshProUGUI>();
                label.AddComponent<com.calnero.localization.ui.LocalizedLabelUI>().localizationKey = "ui.popup.confirmation.vendor.connection.fail." + key;
            }
            popup.transform.Find("Definition").gameObject.AddComponent<LabelReplacements>().List = new[] { "VendorType", "VendorType.Facebook" };
        },
        // A character gift's row shows the avatars of the two characters that send lives.
        [typeof(InboxItemNPCLifeReceived)] = item =>
        {
            GameObject[] avatars = { new GameObject("Avatar1", typeof(RectTransform)), new GameObject("Avatar2", typeof(RectTransform)) };
            foreach (GameObject avatar in avatars)
            {
                avatar.transform.SetParent(item.transform, false);
            }
            typeof(InboxItemNPCLifeReceived).GetField("Avatars", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(item, avatars);
        },
        // A tournament lane's user icons: one for each of the detail popup's ten colours.
        [typeof(TournamentPlayerItem)] = item => ((TournamentPlayerItem)item).userIcons =
            Enumerable.Range(1, 10).Select(i => (Sprite)Resources.Placeholder(typeof(Sprite), "UserIcon" + i)).ToList(),
    };

    /// <summary>
    /// A reward's duration (its TimeSpanUI field) sits on the label that shows it (its LocalizedLabelUI field), filling the
    /// label's [[timespan]]: moved there from its own placeholder.
    /// </summary>
    private static void DurationOnLabel(Component owner)
    {
        System.Reflection.FieldInfo[] fields = owner.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        System.Reflection.FieldInfo duration = fields.Single(f => f.FieldType == typeof(com.calnero.localization.ui.TimeSpanUI));
        UnityEngine.Object.DestroyImmediate(((Component)duration.GetValue(owner)).gameObject);
        var label = (Component)fields.Single(f => f.FieldType == typeof(com.calnero.localization.ui.LocalizedLabelUI)).GetValue(owner);
        duration.SetValue(owner, label.gameObject.AddComponent<com.calnero.localization.ui.TimeSpanUI>());
    }

    /// <summary>
    /// The components of the root of a game component's prefab, which holds the game component on a child (a speech
    /// balloon on its world canvas, found with GetComponentInChildren).
    /// </summary>
    public static readonly Dictionary<Type, Type[]> PrefabRoots = new Dictionary<Type, Type[]>
    {
        [typeof(SpeechBalloon)] = new[] { typeof(Canvas) },
    };

    /// <summary>The components that a game component's object holds beside it (that its code, or its user's, gets with GetComponent).</summary>
    public static readonly Dictionary<Type, Type[]> Beside = new Dictionary<Type, Type[]>
    {
        [typeof(BankSpecialPackage)] = new[] { typeof(Animator) },
        [typeof(Match3.Match3SoundComponent)] = new[] { typeof(AudioSource) },
        [typeof(Match3.LevelRemainItem)] = new[] { typeof(Match3.TargetItemViewUI) },
        [typeof(LevelSuccessPopup)] = new[] { typeof(Animator) },
        // The wheel's object holds its bulbs' animator and the target of their animation event.
        [typeof(SpinWheel)] = new[] { typeof(Animator), typeof(SpinBulbs) },
        [typeof(DailyGiftPopup)] = new[] { typeof(Animator) },
        // A localized label is on the text it writes.
        [typeof(com.calnero.localization.ui.LocalizedLabelUI)] = new[] { typeof(TMPro.TextMeshProUGUI) },
        // A countdown label (the lives popup's Time) writes its text.
        [typeof(com.calnero.localization.ui.TimeDifferenceUI)] = new[] { typeof(TMPro.TextMeshProUGUI) },
        [typeof(TaskProgressRewardPopup)] = new[] { typeof(Animator) },
        [typeof(EpisodeCompletePopup)] = new[] { typeof(Animator) },
        [typeof(TournamentRewardPopup)] = new[] { typeof(Animator) },
        [typeof(FoodUnlockAnimation)] = new[] { typeof(Animator) },
        // A contact's or dish's button is the whole item.
        [typeof(ContactItem)] = new[] { typeof(UnityEngine.UI.Button) },
        [typeof(CookbookItem)] = new[] { typeof(UnityEngine.UI.Button), typeof(Animator) },
    };

    /// <summary>The objects (in GameObject or component fields of a component) that a scene or prefab holds inactive until the code shows them.</summary>
    public static readonly Dictionary<Type, string[]> Inactive = new Dictionary<Type, string[]>
    {
        [typeof(TasksTab)] = new[] { "SliderParticles" },
        [typeof(AutoPlayer)] = new[] { "StopButton" },
        // The asset tab opens on its contacts list (its cookbook and a contact's bio hidden).
        [typeof(AssetTab)] = new[] { "CookbookArea" },
        [typeof(ContactsTab)] = new[] { "ContactsBio" },
        [typeof(CookbookItem)] = new[] { "NameArea" },
        // A jackpot reward shows its icon only: its count text is hidden (as its OnValidate, run in the editor, left it).
        [typeof(SpinRewardItem)] = new[] { "Text" },
    };

    public static readonly Dictionary<string, SceneSpec> Scenes = new Dictionary<string, SceneSpec>
    {
        ["MainScene"] = Scene(typeof(MainSceneInstaller),
            O("SceneResourceHolder", typeof(SceneResourceHolder)),
            MainCamera(typeof(com.calnero.puzzlecafe.IsometricCameraController), typeof(com.calnero.puzzlecafe.IsometricCamera)),
            Bound<Canvas>(O("MainCanvas", typeof(Canvas)), "MainUI"),
            Bound<HudController>(O("MainCanvas/Hud", typeof(HudController), typeof(Hud), typeof(CanvasGroup))),
            O("MainCanvas/Hud/Time", typeof(TMPro.TextMeshProUGUI), typeof(com.calnero.localization.ui.TimeDifferenceUI), typeof(com.calnero.localization.ui.LocalizedLabelUI)),
            O("MainCanvas/Hud/PlayButton", typeof(UnityEngine.UI.Button), typeof(Animator)),
            V("MainCanvas/Hud/CoinTerminal", new[] { typeof(DropFloatTerminal) }, "DropFloatTerminal.Type=Coin"),
            V("MainCanvas/Hud/StarTerminal", new[] { typeof(DropFloatTerminal) }, "DropFloatTerminal.Type=Star"),
            V("MainCanvas/Hud/LevelTerminal", new[] { typeof(DropFloatTerminal) }, "DropFloatTerminal.Type=Level"),
            V("MainCanvas/Hud/LifeTerminal", new[] { typeof(DropFloatTerminal) }, "DropFloatTerminal.Type=Life"),
            O("MainCanvas/Hud/CoinRewardTarget"),
            O("MainCanvas/Hud/FacebookNotConnectedHudButton", typeof(FacebookNotConnectedHudButton), typeof(UnityEngine.UI.Button)),
            // The HUD's life icon, where the comeback popup's unlimited life flies.
            O("MainCanvas/Hud/LifeImage", typeof(UnityEngine.UI.Image)),
            O("MainCanvas/TaskProgressCanvas", typeof(TaskProgressCanvasController)),
            Animated(V("MainCanvas/TaskIntroduceArea", new[] { typeof(TaskIntroduceArea) }, "TaskIntroduceArea.TaskIntroduceItems="
                + "MainCanvas/TaskIntroduceArea/Item1,MainCanvas/TaskIntroduceArea/Item2,MainCanvas/TaskIntroduceArea/Item3"),
                1f, "OnOpen", "OnAnimationFinish", "Task_Open1", "Task_Open2", "Task_Open3"),
            O("MainCanvas/TaskIntroduceArea/Item1", typeof(TaskIntroduceItem)),
            O("MainCanvas/TaskIntroduceArea/Item2", typeof(TaskIntroduceItem)),
            O("MainCanvas/TaskIntroduceArea/Item3", typeof(TaskIntroduceItem)),
            O("MainCanvas/AfterCutsceneRewardGiver", typeof(AfterCutsceneRewardGiver)),
            O("MainCanvas/CutsceneSkipButton", typeof(UnityEngine.UI.Button), typeof(CanvasGroup), typeof(CutsceneSkipButton)),
            O("MainCanvas/AutoPlayer", typeof(AutoPlayer)),
            Bound<SafeAreaManager>(O("MainCanvas/SafeAreaManager", typeof(SafeAreaManager))),
            O("MainCanvas/LeftPanel"),
            O("MainCanvas/SettingsPanel"),
            O("WorldCanvas", typeof(Canvas)),
            O("Area_1"),
            O("MainObject", typeof(MainSceneLoader), typeof(MainSceneEventListener), typeof(MainSceneSounds)),
            O("TargetSprites", typeof(Match3.TargetSprites)),
            Events),
        ["Match3Scene"] = Scene(null,
            MainCamera(),
            Match3Resources(),
            BoardArt(V("Managers", new[] { typeof(Match3.StateManager), typeof(Match3.HintManager), typeof(Match3.LimitManager), typeof(Match3.BoosterManager),
                typeof(Match3.PowerUpManager), typeof(Match3.ObstacleManager), typeof(Match3.CarpetManager), typeof(Match3.ContainerManager),
                typeof(Match3.MatchManager), typeof(Match3.BlockManager), typeof(Match3.JamManager), typeof(Match3.GravityManager),
                typeof(Match3.SpawnManager), typeof(Match3.WallManager), typeof(Match3.DebugManager), typeof(Match3.AutoPlayManager),
                typeof(Match3.ShuffleManager), typeof(Match3.DropManager), typeof(Match3.PlayerControlManager), typeof(Match3.GnomeManager),
                typeof(Match3.TargetManager), typeof(Match3.PoolManager), typeof(Match3.MetricsManager), typeof(Match3.AnimationTracker),
                typeof(Match3.AudioPool), typeof(Match3.Match3SoundManager), typeof(Match3.Match3TutorialManager), typeof(Match3.TargetSprites) },
                new[] { "StateManager.goalsCompletePanel=MainCanvas/GoalsCompletePanel", "StateManager.goalsStartPanel=MainCanvas/GoalsStartPanel",
                "StateManager.powerUpTrailObject=Prefabs/PowerUpTrail", "StateManager.powerUpTrailStart=MainCanvas/LevelName",
                "TargetManager.targetsView.coinItemPrefab=Prefabs/CoinItem", "TargetManager.targetsView.targetViewPrefab=Prefabs/Target",
                "Match3SoundManager.audioSourcePrefab=Prefabs/AudioSource",
                "AutoPlayManager.startButtons=MainCanvas/AutoPlay/StartButtons", "AutoPlayManager.terminateButton=MainCanvas/AutoPlay/TerminateButton",
                "Match3TutorialManager.tutorialFadeController.maskItemPrefab=Prefabs/MaskItem",
                "TargetManager.dropTweenUIPrefab=MainCanvas/UIPrefabs/DropTween",
                "TargetManager.cupcakeTweenUIPrefab=MainCanvas/UIPrefabs/CupcakeTween", "TargetManager.smoothieTweenUIPrefab=MainCanvas/UIPrefabs/SmoothieTween",
                "TargetManager.pieTweenUIPrefab=MainCanvas/UIPrefabs/PieTween", "TargetManager.candleTweenUIPrefab=MainCanvas/UIPrefabs/CandleTween",
                "TargetManager.breadTweenUIPrefab=MainCanvas/UIPrefabs/BreadTween", "TargetManager.coinTweenUIPrefab=MainCanvas/UIPrefabs/CoinTween", "StateManager.orangeEventTweenPrefab=MainCanvas/UIPrefabs/OrangeEventTween",
                "ContainerManager.containerPrefab=Prefabs/Container", "DropManager.dropColorPrefab=Prefabs/ColorDrop",
                "DropManager.dropBombPrefab=Prefabs/Bomb", "DropManager.dropFireworkPrefab=Prefabs/Firework",
                "DropManager.dropRainbowPrefab=Prefabs/Rainbow", "DropManager.dropPlanePrefab=Prefabs/Plane",
                "DropManager.dropDoublePlanePrefab=Prefabs/Plane", "ObstacleManager.boxObstaclePrefab=Prefabs/Box",
                "DropManager.almondPrefab=Prefabs/Almond", "DropManager.cookieAnimalPrefab=Prefabs/CookieAnimal",
                "ObstacleManager.boxPowerUpObstaclePrefab=Prefabs/Box", "ObstacleManager.blackBoxObstaclePrefab=Prefabs/BlackBox",
                "ObstacleManager.chainObstaclePrefab=Prefabs/Chain", "ObstacleManager.barrelObstaclePrefab=Prefabs/Barrel",
                "ObstacleManager.stoneObstaclePrefab=Prefabs/Stone", "ObstacleManager.candleObstaclePrefab=Prefabs/Candle",
                "ObstacleManager.coconutObstaclePrefab=Prefabs/Coconut", "ObstacleManager.icecubeObstaclePrefab=Prefabs/IceCube",
                "ObstacleManager.breadsterDoubleObstaclePrefab=Prefabs/BreadsterDouble", "ObstacleManager.breadsterSingleObstaclePrefab=Prefabs/BreadsterSingle",
                "ObstacleManager.honeyObstaclePrefab=Prefabs/Honey", "ObstacleManager.iceCreamObstaclePrefab=Prefabs/IceCream",
                "ObstacleManager.jamObstaclePrefab=Prefabs/Jam", "ObstacleManager.garlandObstaclePrefab=Prefabs/Garland",
                "ObstacleManager.blockPlaceholderPrefab=Prefabs/BlockPlaceholder", "JamManager.jamActionExpPrefab=Prefabs/JamAction",
                "BlockManager.cupcakeBlockPrefab=Prefabs/Cupcake", "BlockManager.smoothieBlockPrefab=Prefabs/Smoothie",
                "BlockManager.tableClothBlockPrefab=Prefabs/TableCloth", "BlockManager.pieBlockPrefab=Prefabs/Pie",
                "GnomeManager.gnomePrefab=Prefabs/Gnome", "GnomeManager.icePrefab=Prefabs/Ice",
                "SpawnManager.portalPrefab=Prefabs/Portal", "SpawnManager.generatorPrefab=Prefabs/Generator",
                "ObstacleManager.honeyBordersController.honeyBordersView.borderPrefab=Prefabs/HoneyBorder",
                "ObstacleManager.jamBordersController.jamBordersView.borderPrefab=Prefabs/JamBorder",
                "ObstacleManager.garlandBorderController.garlandBorderView.borderPrefab=Prefabs/GarlandBorder",
                "WallManager.wallPrefab=Prefabs/Wall", "WallManager.wallConnectorsController.view.connectorPrefab=Prefabs/WallConnector",
                "PowerUpManager.powerUpAnimationHelper.bombAnimationPrefab=Prefabs/BombAnimation",
                "PowerUpManager.powerUpAnimationHelper.fireworkAnimationPrefab=Prefabs/FireworkAnimation", "PowerUpManager.powerUpAnimationHelper.fireworkPowerUpEffectAnimationPrefab=Prefabs/FireworkEffect",
                "PowerUpManager.powerUpAnimationHelper.fireworkFailPrefab=Prefabs/FireworkFail", "PowerUpManager.powerUpAnimationHelper.rainbowAnimationPrefab=Prefabs/RainbowAnimation",
                "PowerUpManager.powerUpAnimationHelper.planeAnimationPrefab=Prefabs/PlaneAnimation", "PowerUpManager.powerUpAnimationHelper.planeTakeOffAnimationPrefab=Prefabs/PlaneTakeOff",
                "PowerUpManager.powerUpAnimationHelper.planeTargetDestroyAnimationPrefab=Prefabs/PlaneTargetDestroy", "PowerUpManager.powerUpAnimationHelper.planeLandingGlowPrefab=Prefabs/PlaneLandingGlow",
                "PowerUpManager.powerUpAnimationHelper.comboPlanePlaneAnimaitonPrefab=Prefabs/PlaneAnimation", "PowerUpManager.powerUpAnimationHelper.comboPlanePlaneTakeOffAnimationPrefab=Prefabs/PlaneTakeOff",
                "PowerUpManager.powerUpAnimationHelper.rainbowTrailPrefab=Prefabs/RainbowTrail", "PowerUpManager.powerUpAnimationHelper.comboBombFireworkAnimationPrefab=Prefabs/BombFireworkAnimation",
                "PowerUpManager.powerUpAnimationHelper.comboBombBombAnimationPrefab=Prefabs/BombBombAnimation", "PowerUpManager.powerUpAnimationHelper.comboRainbowRainbowAnimationPrefab=Prefabs/RainbowRainbowAnimation",
                "PowerUpManager.powerUpAnimationHelper.comboFireworkFireworkAnimationPrefab=Prefabs/FireworkFireworkAnimation",
                "HintManager.squareHintAnimationPrefab=Prefabs/SquareHint",
                "ShuffleManager.colorDropPrefab=Prefabs/ColorDrop", "ShuffleManager.shuffleCanvasAnimator=MainCanvas/ShuffleCanvas",
                "ShuffleManager.mixerAnimator=MainCanvas/ShuffleCanvas/Mixer", "ShuffleManager.dropAnimationTarget=MainCanvas/ShuffleCanvas/Mixer",
                "BoosterManager.hammerUIitem=MainCanvas/LeftPanel/Hammer", "BoosterManager.rainbowHammerUIitem=MainCanvas/LeftPanel/RainbowHammer",
                "BoosterManager.leftPanelFade=MainCanvas/LeftPanel/Fade", "BoosterManager.hammerPlaceholder=MainCanvas/LeftPanel/HammerPlaceholder",
                "BoosterManager.rainbowHammerPlaceholder=MainCanvas/LeftPanel/RainbowHammerPlaceholder",
                "BoosterManager.hammerAnimation=Prefabs/HammerAnimation", "BoosterManager.rainbowHammerAnimation=Prefabs/RainbowHammerAnimation",
                "BoosterManager.doublePlaneAnimation=Prefabs/DoublePlaneAnimation",
                "Match3TutorialManager.tutorialFadeController.hudHammerTransform=MainCanvas/LeftPanel/Hammer",
                "Match3TutorialManager.tutorialFadeController.hudHammerOriginalParent=MainCanvas/LeftPanel",
                "Match3TutorialManager.tutorialFadeController.hudRainbowHammerTransform=MainCanvas/LeftPanel/RainbowHammer",
                "Match3TutorialManager.tutorialFadeController.hudRainbowHammerOriginalParent=MainCanvas/LeftPanel",
                "PoolManager.poolTuples.keys=" + string.Join(",", Match3Pools.Select(n => "Prefabs/" + n)),
                "PoolManager.poolTuples.values=" + string.Join(",", Match3Pools.Select(n => "initialCount:0")) }
                .Concat(typeof(Match3.AudioPool).GetFields().Where(f => f.FieldType == typeof(GameObject)).Select(f => "AudioPool." + f.Name + "=Prefabs/Sound")).ToArray())),
            Off("Prefabs"),
            O("Prefabs/CoinItem", typeof(Match3.CoinItemView)),
            O("Prefabs/Target", typeof(Match3.TargetView)),
            O("Prefabs/AudioSource", typeof(AudioSource), typeof(Match3.Match3SoundDestroyer)),
            O("Prefabs/Sound", typeof(Match3.Match3SoundComponent)),
            FallCurve(BoardClips(V("Prefabs/Container", new[] { typeof(Match3.ContainerController), typeof(Match3.ContainerView), typeof(Match3.ContainerAnimationComponent), typeof(Animator) },
                "ContainerController.containerView=Prefabs/Container", "ContainerController.containerAnimationComponent=Prefabs/Container",
                "ContainerController.animator=Prefabs/Container", "ContainerController.contentRoot=Prefabs/Container/Content",
                "ContainerView.controller=Prefabs/Container", "ContainerController.swapParticlePrefab=Prefabs/SwapParticle",
                "ContainerController.singleSwapParticlePrefab=Prefabs/SwapParticle"))),
            O("Prefabs/SwapParticle", typeof(Match3.DropSwapParticleComponent)),
            O("Prefabs/DropParticle", typeof(Match3.DropColorParticleComponent)),
            O("Prefabs/RainbowDropParticle", typeof(Animator)),
            O("Prefabs/MergeParticle", typeof(Match3.DropMergeAnimationComponent)),
            O("Prefabs/Container/Content"),
            Drop("ColorDrop", typeof(Match3.ColorDropController), typeof(Match3.ColorDropView)),
            PowerUp("Bomb"),
            PowerUp("Firework"),
            PowerUp("Rainbow"),
            PowerUp("Plane"),
            O("Prefabs/SquareHighlightAnimation", typeof(SpriteRenderer)),
            O("Prefabs/MaskItem", typeof(SpriteMask)),
            O("Prefabs/Border", typeof(SpriteRenderer), typeof(Match3.BorderSquareView)),
            V("Prefabs/Square", new[] { typeof(BoxCollider), typeof(Match3.SquareView), typeof(Match3.SquareDebugActionComponent) },
                "SquareView.squareDebugView=Prefabs/Square/Debug", "SquareView.boxCollider=Prefabs/Square",
                // Its collider is off until a hammer is picked, so that the board's collider takes the taps and swipes.
                "SquareView.highlightAnimationPrefab=Prefabs/SquareHighlightAnimation", "BoxCollider.enabled=false"),
            O("Prefabs/Square/Debug", typeof(Match3.SquareDebugView)),
            BoardClips(V("Prefabs/Box", new[] { typeof(Match3.BoxObstacleController), typeof(Match3.BoxObstacleView), typeof(Match3.ObstacleAnimationComponent), typeof(Animator) },
                "BoxObstacleController.obstacleView=Prefabs/Box", "BoxObstacleController.animationComponent=Prefabs/Box",
                "BoxObstacleController.animator=Prefabs/Box", "BoxObstacleController.boxParticlePrefab=Prefabs/BoxParticle",
                "BoxObstacleView.animator=Prefabs/Box")),
            Obstacle("BlackBox", typeof(Match3.BlackBoxObstacleController), typeof(Match3.BoxObstacleView), "boxParticlePrefab=Prefabs/BoxParticle"),
            Obstacle("Chain", typeof(Match3.ChainObstacleController), typeof(Match3.ChainObstacleView), "chainParticlePrefab=Prefabs/ChainParticle"),
            Obstacle("Barrel", typeof(Match3.BarrelObstacleController), typeof(Match3.BarrelObstacleView)),
            Obstacle("Stone", typeof(Match3.StoneObstacleController), typeof(Match3.StoneObstacleView)),
            Obstacle("Candle", typeof(Match3.CandleObstacleController), typeof(Match3.CandleObstacleView)),
            Obstacle("Coconut", typeof(Match3.CoconutObstacleController), typeof(Match3.CoconutObstacleView), "coconutParticlePrefab=Prefabs/CoconutParticle"),
            Obstacle("IceCube", typeof(Match3.IceCubeObstacleController), typeof(Match3.IceCubeObstacleView), "iceCubeParticlePrefab=Prefabs/IceParticle"),
            Breadster("BreadsterDouble"), O("Prefabs/BreadsterDouble/Bread", typeof(SpriteRenderer)),
            Breadster("BreadsterSingle"), O("Prefabs/BreadsterSingle/Bread", typeof(SpriteRenderer)),
            Obstacle("Honey", typeof(Match3.HoneyObstacleController), typeof(Match3.HoneyObstacleView), "honeyParticlePrefab=Prefabs/HoneyParticle", "beePrefab=Prefabs/Bee"),
            BeeAnimation("Prefabs/Bee"), O("Prefabs/Bee/Root", typeof(SpriteRenderer)), PlanePath("Prefabs/Bee", 0), PlanePath("Prefabs/Bee", 1),
            PlanePath("Prefabs/Bee", 2), PlanePath("Prefabs/Bee", 3),
            Obstacle("IceCream", typeof(Match3.IceCreamObstacleController), typeof(Match3.IceCreamObstacleView), "iceCreamParticlePrefab=Prefabs/IceCreamParticle"),
            Obstacle("Jam", typeof(Match3.JamObstacleController), typeof(Match3.JamObstacleView), "jamParticlePrefab=Prefabs/JamParticle"),
            Obstacle("Garland", typeof(Match3.GarlandObstacleController), typeof(Match3.GarlandObstacleView), "garlandParticlePrefab=Prefabs/GarlandParticle"),
            Obstacle("BlockPlaceholder", typeof(Match3.ObstacleController), typeof(Match3.ObstacleView)),
            Obstacle("Ice", typeof(Match3.IceObstacleController), typeof(Match3.IceObstacleView), "iceParticlePrefab=Prefabs/IceParticle"),
            // A cupcake tray holds four cupcakes, a smoothie block three drinks, each with its flying copy.
            Block("Cupcake", typeof(Match3.CupcakeBlockController), typeof(Match3.CupcakeBlockView), typeof(Match3.CupcakeAnimationComponent),
                "cupcakes=" + Numbered("Prefabs/Cupcake/Cupcake", 4), "cupcakeTweenObjects=" + Numbered("Prefabs/Cupcake/CupcakeTween", 4)),
            O("Prefabs/Cupcake/Cupcake1"), O("Prefabs/Cupcake/Cupcake2"), O("Prefabs/Cupcake/Cupcake3"), O("Prefabs/Cupcake/Cupcake4"),
            O("Prefabs/Cupcake/CupcakeTween1"), O("Prefabs/Cupcake/CupcakeTween2"), O("Prefabs/Cupcake/CupcakeTween3"), O("Prefabs/Cupcake/CupcakeTween4"),
            Block("Smoothie", typeof(Match3.SmoothieBlockController), typeof(Match3.SmoothieBlockView), typeof(Match3.SmoothieAnimationComponent),
                "smoothies=" + Numbered("Prefabs/Smoothie/Smoothie", 3), "smoothieTweenObjects=" + Numbered("Prefabs/Smoothie/SmoothieTween", 3)),
            O("Prefabs/Smoothie/Smoothie1", typeof(Match3.SmoothieItem)), O("Prefabs/Smoothie/Smoothie2", typeof(Match3.SmoothieItem)),
            O("Prefabs/Smoothie/Smoothie3", typeof(Match3.SmoothieItem)), O("Prefabs/Smoothie/SmoothieTween1", typeof(Match3.SmoothieItem)),
            O("Prefabs/Smoothie/SmoothieTween2", typeof(Match3.SmoothieItem)), O("Prefabs/Smoothie/SmoothieTween3", typeof(Match3.SmoothieItem)),
            Block("TableCloth", typeof(Match3.TableClothBlockController), typeof(Match3.TableClothBlockView), typeof(Match3.TableClothAnimationComponent)),
            Block("Pie", typeof(Match3.PieBlockController), typeof(Match3.PieBlockView), typeof(Match3.PieBlockAnimationComponent)),
            Almond(Drop("Almond", typeof(Match3.AlmondDropController), typeof(Match3.AlmondDropView))), O("Prefabs/Almond/TweenPosition"),
            Drop("CookieAnimal", typeof(Match3.TeacupDropController), typeof(Match3.DropView)),
            V("Prefabs/Gnome", new[] { typeof(Match3.GnomeController), typeof(Match3.GnomeView) },
                new[] { "GnomeController.gnomeView=Prefabs/Gnome" }.Concat(GnomeSprites.Select(s => "GnomeView." + s + "=Prefabs/Gnome/" + s)).ToArray()),
            GnomeSprite(0), GnomeSprite(1), GnomeSprite(2), GnomeSprite(3), GnomeSprite(4), GnomeSprite(5),
            BoardClips(V("Prefabs/Portal", new[] { typeof(Match3.PortalController), typeof(Match3.PortalView), typeof(Animator) },
                "PortalController.portalView=Prefabs/Portal", "PortalController.animator=Prefabs/Portal")),
            BoardClips(V("Prefabs/Generator", new[] { typeof(Match3.GeneratorController), typeof(Match3.GeneratorView), typeof(Animator) },
                new[] { "GeneratorController.generatorView=Prefabs/Generator", "GeneratorController.animator=Prefabs/Generator",
                "GeneratorView.oneItemLayoutPlaceholders=Prefabs/Generator/One1",
                "GeneratorView.twoItemLayoutPlaceholders=Prefabs/Generator/Two1,Prefabs/Generator/Two2",
                "GeneratorView.threeItemLayoutPlaceholders=Prefabs/Generator/Three1,Prefabs/Generator/Three2,Prefabs/Generator/Three3",
                "GeneratorView.actionAudio=Prefabs/Generator/ActionAudio" }
                .Concat(GeneratorThumbnails.Select(t => "GeneratorView." + t + "=Prefabs/GeneratorThumbnail/" + t)).ToArray())),
            O("Prefabs/Generator/ActionAudio", typeof(Match3.Match3SoundComponent)), O("Prefabs/GeneratorThumbnail"),
            GeneratorThumbnail(0), GeneratorThumbnail(1), GeneratorThumbnail(2), GeneratorThumbnail(3), GeneratorThumbnail(4), GeneratorThumbnail(5),
            GeneratorThumbnail(6), GeneratorThumbnail(7), GeneratorThumbnail(8), GeneratorThumbnail(9), GeneratorThumbnail(10), GeneratorThumbnail(11),
            GeneratorThumbnail(12),
            O("Prefabs/ExitPoint", typeof(Animator)),
            O("Prefabs/Generator/One1"), O("Prefabs/Generator/Two1"), O("Prefabs/Generator/Two2"),
            O("Prefabs/Generator/Three1"), O("Prefabs/Generator/Three2"), O("Prefabs/Generator/Three3"),
            O("Prefabs/HoneyBorder", typeof(SpriteRenderer), typeof(Match3.HoneyBorderView)),
            O("Prefabs/JamBorder", typeof(SpriteRenderer), typeof(Match3.JamBorderView)),
            // Jam spreading to a square: its four corner borders and the mask it grows from, on its clip's events.
            Clips(V("Prefabs/JamAction", new[] { typeof(Match3.JamActionController), typeof(Match3.JamActionAnimationComponent), typeof(Animator) },
                new[] { "topLeft", "topRight", "bottomLeft", "bottomRight" }.Select(c => "JamActionController." + c + "=Prefabs/JamAction/" + c)
                .Append("JamActionController.maskTransform=Prefabs/JamAction/Mask").ToArray()), "OnHideDrop", "OnCheckBorders", "OnAnimationComplete"),
            O("Prefabs/JamAction/topLeft", typeof(SpriteRenderer), typeof(Match3.JamBorderView)), O("Prefabs/JamAction/topRight", typeof(SpriteRenderer), typeof(Match3.JamBorderView)),
            O("Prefabs/JamAction/bottomLeft", typeof(SpriteRenderer), typeof(Match3.JamBorderView)), O("Prefabs/JamAction/bottomRight", typeof(SpriteRenderer), typeof(Match3.JamBorderView)),
            O("Prefabs/JamAction/Mask", typeof(SpriteMask)),
            O("Prefabs/GarlandBorder", typeof(SpriteRenderer)),
            O("Prefabs/WallConnector", typeof(SpriteRenderer), typeof(Match3.WallConnectorView)),
            BoardClips(V("Prefabs/Wall", new[] { typeof(Match3.WallController), typeof(Match3.WallView), typeof(Match3.WallAnimationComponent), typeof(Animator) },
                "WallController.wallView=Prefabs/Wall", "WallController.animator=Prefabs/Wall", "WallController.animationComponent=Prefabs/Wall",
                "WallController.verticalParticlePrefab=Prefabs/WallParticlesVertical", "WallController.horizontalParticlePrefab=Prefabs/WallParticlesHorizontal")),
            Clips(O("Prefabs/BombAnimation", typeof(Match3.BombAnimationComponent), typeof(Animator)), "OnStartWave", "OnStartSelfSquareShine",
                "OnFirstDestroyPhase", "OnSecondDestroyPhase", "OnThirdPhase", "OnStartFall", "OnAnimationComplete"),
            // A firework half's clip: the first phases as it sets off, then the rest run on by themselves (AutoDestroy).
            Clips(O("Prefabs/FireworkAnimation", typeof(Match3.FireworkAnimationComponent), typeof(Animator)), "OnDestroyPhase:0",
                "OnGravityCheckPhase:0", "OnDestroyPhase:1", "OnGravityCheckPhase:1", "OnStartAutoDestroy", "OnStartAutoGravityCheck", "OnAnimationComplete"),
            Clips(O("Prefabs/FireworkEffect", typeof(Match3.AnimationCompleteComponent), typeof(Animator)), "OnAnimationComplete"),
            O("Prefabs/FireworkFail", typeof(Animator)), O("Prefabs/RainbowAnimation", typeof(Animator)),
            O("Prefabs/PlaneTakeOff", typeof(Animator)), O("Prefabs/PlaneTargetDestroy", typeof(Animator)), O("Prefabs/PlaneLandingGlow", typeof(Animator)),
            PlaneAnimation("Prefabs/PlaneAnimation"), O("Prefabs/PlaneAnimation/Plane", typeof(SpriteRenderer)),
            PlanePath("Prefabs/PlaneAnimation", 0), PlanePath("Prefabs/PlaneAnimation", 1), PlanePath("Prefabs/PlaneAnimation", 2),
            PlanePath("Prefabs/PlaneAnimation", 3), PlanePath("Prefabs/PlaneAnimation", 4), PlanePath("Prefabs/PlaneAnimation", 5),
            PlanePath("Prefabs/PlaneAnimation", 6), PlanePath("Prefabs/PlaneAnimation", 7),
            O("Prefabs/RainbowTrail", typeof(Match3.RainbowTrailAnimationComponent), typeof(TrailRenderer)),
            // The trail that flies each move left at the win to the square it turns into a power-up.
            V("Prefabs/PowerUpTrail", new[] { typeof(Match3.CreatePowerUpTrailComponent), typeof(TrailRenderer) }, "CreatePowerUpTrailComponent.trailRenderer=Prefabs/PowerUpTrail"),
            Clips(O("Prefabs/BombFireworkAnimation", typeof(Match3.BombFireworkAnimationComponent), typeof(Animator)), "OnStartWave",
                "OnHorizontalFireworkPrimary", "OnVerticalFireworkPrimary", "OnHorizontalFireworkSecondary", "OnVerticalFireworkSecondary", "OnAnimationComplete"),
            Clips(O("Prefabs/BombBombAnimation", typeof(Match3.BombBombAnimationComponent), typeof(Match3.BombBombAnimationShakeAwayComponent), typeof(Animator)),
                "OnStartWaveClose", "OnStartSelfSquareShine", "OnFirstDestroyPhase", "OnStartWaveAway", "OnSecondDestroyPhase", "OnThirdDestroyPhase",
                "OnFourthShakePhase", "OnStartFall", "OnAnimationComplete"),
            Clips(O("Prefabs/RainbowRainbowAnimation", typeof(Match3.RainbowRainbowAnimationComponent), typeof(Animator)), "OnDestroyPhase", "OnAnimationComplete"),
            Clips(O("Prefabs/FireworkFireworkAnimation", typeof(Match3.FireworkFireworkAnimationComponent), typeof(Animator)), "OnStartFireworks", "OnAnimationComplete"),
            O("Prefabs/SquareHint", typeof(Animator)),
            // A hammer's swing, played when it is made: it touches the square, lets go, and ends.
            ClipOnShow(O("Prefabs/HammerAnimation", typeof(Match3.HammerAnimationComponent), typeof(Animator)), 1f, "OnTriggerTouch", "OnTriggerRelease", "OnAnimationComplete"),
            ClipOnShow(O("Prefabs/RainbowHammerAnimation", typeof(Match3.HammerAnimationComponent), typeof(Animator)), 1f, "OnTriggerTouch", "OnTriggerRelease", "OnAnimationComplete"),
            // The double planes booster's two planes (drawn as one sprite), that BoosterManager flies across the screen at the level's
            // start: its clip sets both planes' animators idling.
            Then(ClipOnShow(O("Prefabs/DoublePlaneAnimation", typeof(Match3.DoublePlaneAnimationComponent), typeof(DoublePlaneAnimationComponent),
                typeof(Animator), typeof(SpriteRenderer)), 0.5f, "OnIdle"), go => go.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Placeholder(typeof(Sprite), "DoublePlanes")),
            O("Prefabs/IceParticle", typeof(Animator)), O("Prefabs/BoxParticle", typeof(Animator)), O("Prefabs/ChainParticle", typeof(Animator)), O("Prefabs/CoconutParticle", typeof(Animator)),
            O("Prefabs/HoneyParticle", typeof(Animator)), O("Prefabs/IceCreamParticle", typeof(Animator)), O("Prefabs/JellyParticle"), O("Prefabs/JamParticle"),
            O("Prefabs/GarlandParticle", typeof(Animator)), O("Prefabs/WallParticlesHorizontal"), O("Prefabs/WallParticlesVertical"),
            // The board's collider takes the swipes and taps anywhere on a board (9 by 9 at most), behind the squares, whose
            // colliders (on while a hammer is picked) take their taps first.
            Then(V("Board", new[] { typeof(Match3.BoardManager), typeof(Match3.SwapDetector) },
                "BoardManager.boardBordersController.boardBordersView.borderPrefab=Prefabs/Border",
                "BoardManager.boardSquaresController.boardSquaresView.squarePrefab=Prefabs/Square",
                "BoardManager.boardSquaresController.boardSquaresView.exitPointAnimationPrefab=Prefabs/ExitPoint"),
                go => { go.GetComponent<BoxCollider>().size = new Vector3(10, 10, 1); go.GetComponent<BoxCollider>().center = Vector3.forward; }),
            O("Background", typeof(Match3.Match3BackgroundComponent)),
            O("MainCanvas", typeof(Canvas)),
            O("MainCanvas/LevelName", typeof(Match3.LevelNameView)),
            Off("MainCanvas/GoalsCompletePanel"),
            Off("MainCanvas/UIPrefabs"),
            O("MainCanvas/UIPrefabs/DropTween", typeof(Match3.TargetItemViewUI)),
            O("MainCanvas/UIPrefabs/CupcakeTween", typeof(Match3.CupcakeTweenUIAnimationComponent)),
            O("MainCanvas/UIPrefabs/SmoothieTween", typeof(Match3.SmoothieTweenItem), typeof(Match3.CupcakeTweenUIAnimationComponent)),
            O("MainCanvas/UIPrefabs/PieTween"), O("MainCanvas/UIPrefabs/CandleTween"),
            O("MainCanvas/UIPrefabs/BreadTween", typeof(Match3.BreadTweenUIAnimationComponent)),
            // A coin that a power-up left at the win flies to the coin counter once its clip starts the move.
            Clips(O("MainCanvas/UIPrefabs/CoinTween", typeof(Match3.CoinTweenUIAnimationComponent), typeof(Animator)), "OnStartMove"),
            O("MainCanvas/UIPrefabs/OrangeEventTween", typeof(OrangeEventTweenComponent)),
            O("MainCanvas/tutorialBubbleController", typeof(Match3.TutorialBubbleController)),
            O("MainCanvas/tutorialArrowController", typeof(Match3.TutorialArrowController)),
            O("MainCanvas/tutorialSwapHandController", typeof(Match3.TutorialSwapHandController)),
            O("MainCanvas/tutorialDoubleClickHandController", typeof(Match3.TutorialDoubleClickHandController)),
            Hidden(V("MainCanvas/GoalsStartPanel", new[] { typeof(LevelGoalsStartPanel) }, "LevelGoalsStartPanel.layout=MainCanvas/GoalsStartPanel/Goals")),
            O("MainCanvas/GoalsStartPanel/Goals", typeof(UnityEngine.UI.GridLayoutGroup)),
            O("MainCanvas/LeftPanel"),
            HammerButton("Hammer", typeof(Match3.HammerUIComponent)), HammerButton("RainbowHammer", typeof(Match3.RainbowHammerUIComponent)),
            // The dim behind a picked hammer, which sits above it on its placeholder.
            Hidden(O("MainCanvas/LeftPanel/Fade", typeof(UnityEngine.UI.Image))),
            O("MainCanvas/LeftPanel/HammerPlaceholder"), O("MainCanvas/LeftPanel/RainbowHammerPlaceholder"),
            // The in-level settings: its button opens it; music, sound, and exit (Escape too), which asks to quit once a move is made.
            O("MainCanvas/SettingsPanel", typeof(SettingsPanel)),
            Button("MainCanvas/SettingsPanel/SettingsButton", "SettingsButtonClick", typeof(SettingsPanel)),
            Button("MainCanvas/SettingsPanel/MusicButton", "MusicButtonClick", typeof(SettingsPanel), typeof(UnityEngine.UI.Image), typeof(com.calnero.sounds.MusicButtonComponent)),
            Button("MainCanvas/SettingsPanel/SoundButton", "SoundButtonClick", typeof(SettingsPanel), typeof(UnityEngine.UI.Image), typeof(SoundButtonComponent)),
            Button("MainCanvas/SettingsPanel/ExitButton", "Exit", typeof(SettingsPanel)),
            // The delivery event's first-try note, shown over the goals at a level's first try.
            Hidden(O("MainCanvas/DeliveryEventFirstTryPanel", typeof(DeliveryEventFirstTryPanel))),
            // The shuffle's canvas clip, played each time it is shown: the drops gather, new ones spread, the board is given back.
            ClipOnShow(Hidden(O("MainCanvas/ShuffleCanvas", typeof(Match3.ShuffleCanvasAnimationComponent), typeof(Animator))), 3f,
                "OnStartCollect", "OnSpread", "OnAnimationComplete"),
            O("MainCanvas/ShuffleCanvas/Mixer", typeof(Animator)),
            O("AutoPlayAgents", typeof(Match3.AggressiveAgent), typeof(Match3.WhaleAgent), typeof(Match3.ProfessionalAgent)),
            O("MainCanvas/AutoPlay"), O("MainCanvas/AutoPlay/StartButtons"),
            Button("MainCanvas/AutoPlay/StartButtons/AggressiveButton", "StartAggressive", typeof(Match3.AutoPlayManager)), Button("MainCanvas/AutoPlay/StartButtons/WhaleButton", "StartWhale", typeof(Match3.AutoPlayManager)),
            Button("MainCanvas/AutoPlay/StartButtons/ProfessionalButton", "StartProfessional", typeof(Match3.AutoPlayManager)), Hidden(Button("MainCanvas/AutoPlay/TerminateButton", "Terminate", typeof(Match3.AutoPlayManager))),
            Button("MainCanvas/ReturnButton", typeof(Match3.ReturnButton), "ReturnToMainScene"),
            Button("MainCanvas/ReturnToEditorButton", typeof(Match3.ReturnButton), "ReturnToEditor"),
            O("Match3SceneLoader", typeof(Match3SceneLoader)),
            Events),
        ["Match3EditorScene"] = Scene(typeof(Match3EditorSceneInstaller),
            MainCamera(),
            O("Canvas", typeof(UnityEngine.Canvas)),
            O("Canvas/ServiceLocator", typeof(Match3Editor.ServiceLocator)),
            V("Canvas/Pointers", new[] { typeof(Match3Editor.PointerButton), typeof(UnityEngine.UI.Button) },
                "PointerButton.PointerType=Pen", "PointerButton.Button=Canvas/Pointers"),
            O("Canvas/Tools", typeof(Match3Editor.ToolButtons)),
            V("Canvas/Tools/Squares", new[] { typeof(Match3Editor.ToolButtonGroup) }, "ToolButtonGroup.Key=Q",
                "ToolButtonGroup.Buttons=Canvas/Tools/Squares/Base,Canvas/Tools/Squares/Empty"),
            Tool("Squares/Base", "TargetLayer=Grid", "SquareType=Base"),
            Tool("Squares/Empty", "TargetLayer=Grid", "SquareType=None"),
            V("Canvas/Tools/Drops", new[] { typeof(Match3Editor.ToolButtonGroup) }, "ToolButtonGroup.Key=W",
                "ToolButtonGroup.Buttons=Canvas/Tools/Drops/Color1,Canvas/Tools/Drops/Color2,Canvas/Tools/Drops/Color3"),
            Tool("Drops/Color1", "TargetLayer=Drop", "DropType=Color1"),
            Tool("Drops/Color2", "TargetLayer=Drop", "DropType=Color2"),
            Tool("Drops/Color3", "TargetLayer=Drop", "DropType=Color3"),
            V("Canvas/Tools/Obstacles", new[] { typeof(Match3Editor.ToolButtonGroup) }, "ToolButtonGroup.Key=E",
                "ToolButtonGroup.Buttons=Canvas/Tools/Obstacles/Box1,Canvas/Tools/Obstacles/Biscuit1"),
            Tool("Obstacles/Box1", "TargetLayer=Top", "ObstacleType=Box1"),
            Tool("Obstacles/Biscuit1", "TargetLayer=Floor", "ObstacleType=Biscuit1"),
            V("Canvas/Board", new[] { typeof(Match3Editor.Board) }, "Board.Viewport.sizeDelta=2000,2000"),
            O("Canvas/BoardBackground", typeof(Match3Editor.BoardBackground)),
            // A target type's option shows its picture; here its name stands for it.
            Then(V("Canvas/Targets", new[] { typeof(Match3Editor.TargetArea) }, "TargetArea.Dropdowns=Canvas/Targets/Target1,Canvas/Targets/Target2"),
                go => go.GetComponent<Match3Editor.TargetArea>().Sprites = Enum.GetValues(typeof(Match3.TargetType)).Cast<Match3.TargetType>()
                    .Select(t => new Match3Editor.TargetSpriteData { Type = t, text = t.ToString() }).ToList()),
            // Each target slot has its own dropdown of target types.
            V("Canvas/Targets/Target1", new[] { typeof(Match3Editor.TargetDropdown) }, "TargetDropdown.Dropdown=Canvas/Targets/Target1/Dropdown"),
            O("Canvas/Targets/Target1/Dropdown", typeof(Match3Editor.ExtendedDropdown)),
            V("Canvas/Targets/Target2", new[] { typeof(Match3Editor.TargetDropdown) }, "TargetDropdown.Dropdown=Canvas/Targets/Target2/Dropdown"),
            O("Canvas/Targets/Target2/Dropdown", typeof(Match3Editor.ExtendedDropdown)),
            V("Canvas/DropSets", new[] { typeof(Match3Editor.DropSets) },
                "DropSets.DropSet.dropTypes=Color1,Color2,Color3,Color4,Color5", "DropSets.DropSet.dropProbabilities=10,10,10,10,10"),
            V("Canvas/DropSets/Color1", new[] { typeof(Match3Editor.DropSetMenu) }, "DropSetMenu.DropType=Color1"),
            V("Canvas/DropSets/Color2", new[] { typeof(Match3Editor.DropSetMenu) }, "DropSetMenu.DropType=Color2"),
            V("Canvas/DropSets/Color3", new[] { typeof(Match3Editor.DropSetMenu) }, "DropSetMenu.DropType=Color3"),
            V("Canvas/DropSets/Color4", new[] { typeof(Match3Editor.DropSetMenu) }, "DropSetMenu.DropType=Color4"),
            V("Canvas/DropSets/Color5", new[] { typeof(Match3Editor.DropSetMenu) }, "DropSetMenu.DropType=Color5"),
            O("Canvas/Background", typeof(Match3Editor.BackgroundDropdown)),
            O("Canvas/Edits", typeof(Match3Editor.CupcakeAmountEdit), typeof(Match3Editor.PortalIndexEdit), typeof(Match3Editor.TableClothSizeEdit)),
            V("Canvas/Managers", new[] { typeof(Match3Editor.ToolManager), typeof(Match3Editor.ShortcutManager), typeof(Match3Editor.ObstacleCountService),
                    typeof(Match3Editor.DropCountService), typeof(Match3Editor.EditorLevelManager) },
                "ToolManager.DefaultButton=Canvas/Pointers", "ToolManager.DefaultToolButton=Canvas/Tools/Squares/Base",
                "ShortcutManager.ToolGroupParents=Canvas/Tools", "ShortcutManager.PointerButtons=Canvas/Pointers"),
            O("Canvas/LevelButtons", typeof(Match3Editor.LevelButtons)),
            Hidden(V("Canvas/ServerLoadPanel", new[] { typeof(Match3Editor.ServerLoadPanel) },
                "ServerLoadPanel.LevelDifficultyDropdown.options=text:None,text:NormalLevel,text:HardLevel,text:SuperHardLevel",
                "ServerLoadPanel.LevelDifficultyDropdown.captionText=Canvas/ServerLoadPanel/LevelDifficultyDropdown/Label")),
            O("Canvas/ServerLoadPanel/LevelDifficultyDropdown", typeof(UnityEngine.UI.Dropdown)),
            O("Canvas/ServerLoadPanel/LevelDifficultyDropdown/Label", typeof(UnityEngine.UI.Text)),
            Hidden(V("Canvas/NewLevelPanel", new[] { typeof(Match3Editor.NewLevelPanel) }, "NewLevelPanel.WidthSlider.maxValue=12",
                "NewLevelPanel.WidthSlider.value=9", "NewLevelPanel.HeightSlider.maxValue=12", "NewLevelPanel.HeightSlider.value=9",
                "NewLevelPanel.WidthSlider.wholeNumbers=true", "NewLevelPanel.HeightSlider.wholeNumbers=true")),
            Off("Canvas/LimitArea", typeof(Match3Editor.LimitArea)),
            Off("Canvas/TutorialPanel", typeof(Match3Editor.TutorialDataEnteryPanel)),
            Off("Canvas/MultiBoardPanel", typeof(Match3Editor.MultiBoardPanel)),
            Hidden(V("Canvas/PromtOverlay", new[] { typeof(Match3Editor.PromtOverlay) },
                "PromtOverlay.Buttons=Canvas/PromtOverlay/Button1,Canvas/PromtOverlay/Button2,Canvas/PromtOverlay/Button3",
                "PromtOverlay.ButtonTexts=Canvas/PromtOverlay/Button1,Canvas/PromtOverlay/Button2,Canvas/PromtOverlay/Button3")),
            O("Canvas/PromtOverlay/Button1", typeof(UnityEngine.UI.Button), typeof(UnityEngine.UI.Text)),
            O("Canvas/PromtOverlay/Button2", typeof(UnityEngine.UI.Button), typeof(UnityEngine.UI.Text)),
            O("Canvas/PromtOverlay/Button3", typeof(UnityEngine.UI.Button), typeof(UnityEngine.UI.Text)),
            Events),
        ["CutsceneTestScene"] = Scene(typeof(CutsceneTestSceneInstaller),
            O("SceneResourceHolder", typeof(SceneResourceHolder)),
            MainCamera(typeof(com.calnero.puzzlecafe.IsometricCameraController)),
            Bound<Canvas>(O("MainCanvas", typeof(Canvas)), "MainUI"),
            Bound<HudController>(O("MainCanvas/Hud", typeof(HudController), typeof(Hud), typeof(CanvasGroup))),
            O("MainCanvas/Hud/Time", typeof(TMPro.TextMeshProUGUI), typeof(com.calnero.localization.ui.TimeDifferenceUI), typeof(com.calnero.localization.ui.LocalizedLabelUI)),
            O("MainCanvas/Hud/CoinRewardTarget"),
            O("MainCanvas/CutsceneTestCanvas", typeof(CutsceneTestCanvasController)),
            O("MainCanvas/ItemHint", typeof(CutsceneTestSceneItemHint)),
            O("MainCanvas/AfterCutsceneRewardGiver", typeof(AfterCutsceneRewardGiver)),
            O("WorldCanvas", typeof(Canvas)),
            O("Area_1"),
            O("CutsceneTestSceneLoader", typeof(CutsceneTestSceneLoader)),
            Events),
        // No installer of its own in src: the cutscene test scene's installer (the test scene opens this one) binds what
        // its loader and panels inject (AreaLoader, LocatorLoader, DialogManager, the cutscene and character managers).
        ["CutsceneEditorSceneFixed"] = Scene(typeof(CutsceneTestSceneInstaller),
            O("SceneResourceHolder", typeof(SceneResourceHolder)),
            MainCamera(typeof(com.calnero.puzzlecafe.IsometricCameraController)),
            Bound<Canvas>(O("MainCanvas", typeof(Canvas)), "MainUI"),
            Bound<HudController>(O("MainCanvas/Hud", typeof(HudController), typeof(Hud), typeof(CanvasGroup))),
            O("MainCanvas/Hud/Time", typeof(TMPro.TextMeshProUGUI), typeof(com.calnero.localization.ui.TimeDifferenceUI), typeof(com.calnero.localization.ui.LocalizedLabelUI)),
            O("MainCanvas/UpdatePanel", typeof(CutseneEditor.CSEUpdatePanelAssets)),
            O("MainCanvas/LocatorSelection", typeof(CSELocatorSelectionController)),
            O("WorldCanvas", typeof(Canvas)),
            O("Area_1"),
            O("CutsceneEditorSceneLoader", typeof(CutsceneEditorSceneLoader)),
            Events),
        ["LevelTestMapScene"] = Scene(typeof(LevelTestMapSceneInstaller),
            PopupScene(V("SceneResourceHolder", new[] { typeof(SceneResourceHolder) }, "SceneResourceHolder.Hud=")),
            MainCamera(typeof(com.calnero.puzzlecafe.IsometricCameraController)),
            O("MainCanvas", typeof(Canvas)),
            Button("MainCanvas/PlayButton", typeof(LevelTestPlayButton), "StartLevel"),
            O("Area_1"),
            O("LevelTestMapSceneLoader", typeof(LevelTestMapSceneLoader)),
            O("TargetSprites", typeof(Match3.TargetSprites)),
            Events),
    };
}
