/*
 * Registers the app-wide dependency graph with the Zenject container when Zenject calls
 * InstallBindings. Most managers become one eagerly created instance each, usually as a component
 * on its own new GameObject. Signal types are declared here so the SignalBus can carry them.
 * Several other installers add their own bindings to the same container. A few bindings are
 * conditional and transient: version patches and settings reach only VersionUpdaterSettings and
 * VersionUpdater, and the rate handler reaches only RateAppManager.
 */
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using ManorCafe.VersionPatch;
using PuzzleCafe;
using Match3;
using Zenject;
using com.calnero.managers.cheatManager;
using com.calnero.RateApp;
using UnityEngine;

namespace PuzzleCafe.Installer
{
    public class ProjectInstaller : MonoInstaller<ProjectInstaller>
    {
        public override void InstallBindings()
        {
            // Supplies the SignalBus that the DeclareSignal calls below and every class injecting
            // SignalBus depend on; by default Zenject's SignalBus rejects firing or subscribing to
            // a signal type that was never declared.
            SignalBusInstaller.Install(Container);
            // Sub-installers write into this same container, and Zenject resolves nothing until
            // every installer has finished, so where they sit among these lines does not change
            // what can be injected.
            FluxInstaller.Install(Container);
            GosInstaller.Install(Container);

            // Four bindings to one contract, each limited to injection into
            // VersionUpdaterSettings; Zenject gathers them into the List<VersionPatchBase> that
            // class injects, so a new patch needs only one more line like these, and no other
            // class can resolve VersionPatchBase from them.
            Container.Bind<VersionPatchBase>().To<VersionPatch_1_2_0>().WhenInjectedInto<VersionUpdaterSettings>();
            Container.Bind<VersionPatchBase>().To<VersionPatch_1_11_15>().WhenInjectedInto<VersionUpdaterSettings>();
            Container.Bind<VersionPatchBase>().To<VersionPatch_1_22_4>().WhenInjectedInto<VersionUpdaterSettings>();
            Container.Bind<VersionPatchBase>().To<VersionPatch_1_25_3>().WhenInjectedInto<VersionUpdaterSettings>();

            // With no scope given, each injection into VersionUpdater gets a fresh instance;
            // binding its interfaces too lets VersionUpdater ask for IVersionUpdaterSettings,
            // while the condition hides it from every other class.
            Container.BindInterfacesAndSelfTo<VersionUpdaterSettings>().FromNew().WhenInjectedInto<VersionUpdater>();
            // FromNewComponentOnNewGameObject with AsSingle makes one component on its own
            // GameObject, and NonLazy builds it when the container starts instead of on first
            // request; most managers below follow this pattern.
            Container.Bind<VersionUpdater>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

            Container.Bind<AppsFlyerInit>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<FirebaseInit>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

            Container.DeclareSignal<ProgressTracker>();

            // These handlers are plain objects rather than components, built once and only on
            // first request because NonLazy is absent.
            Container.Bind<ScoreExchangeHandler>().FromNew().AsSingle();
            Container.Bind<UnlimitedTypeExchangeHandler>().FromNew().AsSingle();
            Container.Bind<BoosterExchangeHandler>().FromNew().AsSingle();

            AreaInstaller.Install(Container);
            Container.Bind<MockScoreManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.DeclareSignal<UnlockSignal>();
            // BindInterfacesAndSelfTo also binds every interface the class implements, which is
            // how Zenject hooks such as IInitializable, ITickable or IDisposable get called on it
            // if it implements them.
            Container.BindInterfacesAndSelfTo<UnlockManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<FoodManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<DailyGiftNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<PopupManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<PopupPrefabManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<PaymentListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            // Without a From clause Zenject constructs the type directly, so this is a plain
            // object rather than a component, yet it is still created eagerly.
            Container.Bind<SessionCounter>().AsSingle().NonLazy();
            Container.Bind<CharacterInfoManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ComebackManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<NewspaperManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<CommunityNewsManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<UpdateRewardManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<RewardPackManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<OrangeEventHelper>().AsSingle().NonLazy();
            Container.Bind<InboxLifeManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<NotificationListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ServiceProvider>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<WeeklyEventManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.DeclareSignal<WeeklyEventRefreshUISignal>();
            Container.DeclareSignal<WeeklyEventEndedSignal>();
            Container.DeclareSignal<WeeklyEventCompletedSignal>();
            Container.DeclareSignal<WeeklyEventStartedSignal>();
            Container.Bind<TournamentManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.DeclareSignal<TournamentStartedSignal>();
            Container.DeclareSignal<TournamentJoinedSignal>();
            Container.DeclareSignal<TournamentFinishedSignal>();
            Container.DeclareSignal<TournamentOnlineSignal>();
            Container.DeclareSignal<TournamentOfflineSignal>();
            Container.DeclareSignal<TournamentResultsShownSignal>();
            Container.Bind<TournamentNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<OrangeEventNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<DeliveryEventNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<DailyGiftManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            SpinInstaller.Install(Container);
            Container.DeclareSignal<DailyGiftClaimedSignal>();
            Container.DeclareSignal<DailyGiftReadySignal>();
            Container.Bind<GlobalExceptionHandler>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DiskFullListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MultipleSessionListener>().AsSingle().NonLazy();
            Container.Bind<LifeManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<LifeFullNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.DeclareSignal<UnlimitedTypeActivatedSignal>();
            Container.DeclareSignal<UnlimitedTypeExtendedSignal>();
            Container.DeclareSignal<UnlimitedTypeFinishedSignal>();
            Container.Bind<UnlimitedTypeManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<LoadingManager>().AsSingle().NonLazy();
            Container.Bind<BadgeManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.DeclareSignal<BadgeSignal>();
            Container.Bind<LoadingHintManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.DeclareSignal<SceneReadySignal>();
            Container.DeclareSignal<LoadingSceneAnimationFinishedSignal>();
            Container.DeclareSignal<MainSceneLoaderCompleteSignal>();
            Container.DeclareSignal<SpecialOfferSignal>();
            Container.BindInterfacesAndSelfTo<SpecialOfferManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<SpecialOfferNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<IdleManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<FluxCore.Social.MessageManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            // Instead of creating a new component, the instance comes from
            // SingletonComponent<FriendManager>.Inject, which Zenject calls with its
            // InjectContext; the container then caches that result as the single instance.
            Container.Bind<FluxCore.Social.FriendManager>().FromMethod(FluxCore.SingletonComponent<FluxCore.Social.FriendManager>.Inject).AsSingle().NonLazy();
            Container.DeclareSignal<GiftReceivedSignal>();
            Container.DeclareSignal<GiftAcceptedSignal>();
            Container.DeclareSignal<GiftRequestReceivedSignal>();
            Container.DeclareSignal<GiftRequestAcceptedSignal>();
            Container.Bind<SocialInteractionManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<LevelManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<TutorialManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<Match3ResultTracker>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<OutOfMovesOfferManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.DeclareSignal<ZendeskCommentUpdatedSignal>();
            Container.Bind<ZendeskManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<ZendeskNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            // Transient and limited to RateAppManager, following the same pattern as the settings
            // binding for VersionUpdater; RateAppManager can request it either as IRateAppHandler
            // or as the class itself.
            Container.BindInterfacesAndSelfTo<RateAppHandler>().FromNew().WhenInjectedInto<RateAppManager>();
            Container.Bind<RateAppManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<CheatManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            int[] soundCompatibilityArray = new int[] { 1, 1, 6, 4 };
            // WithArguments passes these three values into CheatActivateListener's injected
            // members, matched by type: a float, an int array and a Vector2Int. Changing the type
            // of any value would leave its target unmatched.
            Container.Bind<CheatActivateListener>().FromNewComponentOnNewGameObject().AsSingle().WithArguments(1f, soundCompatibilityArray, new Vector2Int(3, 2)).NonLazy();
            Container.Bind<SpeechManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<SeasonalEventManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<UITweenHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            // Plain object, bound together with its interfaces and created eagerly.
            Container.BindInterfacesAndSelfTo<DeviceQualityManager>().AsSingle().NonLazy();
        }
    }
}
