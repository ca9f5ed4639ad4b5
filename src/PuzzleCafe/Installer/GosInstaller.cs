/*
 * Registers game-wide services: inventory, exchange, vendors, social logins, time, localization,
 * sound, notifications, payments, tasks and quests, plus the signals they use. As a plain
 * Installer it runs only when a context calls GosInstaller.Install on a container. Most services
 * are eager singletons, several on fresh GameObjects; the payment handler, requirement controller
 * and QuestManager are built only on first request. Task types reach TaskFactory during
 * installation, before any NonLazy instance exists.
 */
using System;
using Zenject;
using FluxCore.Social.Facebook;
using FluxCore.Social.Google;
using PuzzleCafe;
using com.calnero.sounds;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;
using FluxCore;
using com.calnero.localization;
using com.calnero.notification;
using com.calnero.quests;
using com.calnero.core.objective;
using com.calnero.tracer;
using com.calnero.requirements;

namespace PuzzleCafe.Installer{
public class GosInstaller : Installer<GosInstaller>{
    
    public override void InstallBindings()
    {
        Container.Bind<InventoryManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<ExchangeManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<GameConfigurationManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy(); 
        Container.Bind<IVendorHandler>().To<VendorHandler>().FromNew().AsSingle().NonLazy();
        // Only an injection into VendorController tagged with the id OnlyLocalMergeIsOK receives
        // this true.
        Container.Bind<bool>().WithId("OnlyLocalMergeIsOK").FromInstance(true).WhenInjectedInto<VendorController>();
        Container.Bind<VendorController>().FromNew().AsSingle().NonLazy();
        
        Container.Bind<FluxCore.Social.SocialApi>().To<FacebookApi>().FromNew().AsSingle().NonLazy();
        // Two bindings on SocialApi coexist; a List<SocialApi> injection gets both the Facebook
        // and Google instances.
        Container.Bind<FluxCore.Social.SocialApi>().To<GoogleApi>().FromNew().AsSingle().NonLazy();
        Container.Bind<SocialApiManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<TimeManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.DeclareSignal<LanguageChangedSignal>();
        Container.Bind<LocalizationManager>().FromMethod(SingletonComponent<LocalizationManager>.Inject).AsSingle().NonLazy() ;
        // Instantiates the prefab at Resources path FontChanger and takes the
        // LocalizationFontChanger component from it.
        Container.BindInterfacesAndSelfTo<LocalizationFontChanger>().FromComponentInNewPrefabResource("FontChanger").AsSingle().NonLazy();

        Container.DeclareSignal<SoundToggleSignal>();
        Container.DeclareSignal<MusicToggleSignal>();
        Container.Bind<SoundManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        
        Container.DeclareSignal<NotificationClickedSignal>();
        Container.DeclareSignal<NotificationReceivedSignal>();
        Container.BindInterfacesAndSelfTo<NotificationManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<PeriodicNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

        Container.Bind<FluxCore.AdwordsHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

        Container.DeclareSignal<FluxCore.PaymentSuccessSignal>();
        Container.DeclareSignal<FluxCore.PaymentFailSignal>();
        Container.Bind<FluxCore.IPaymentHandler>().To<PaymentHandler>().AsSingle();
        Container.Bind<FluxCore.FluxPaymentManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
	
 	foreach (TaskTypes i in Enum.GetValues(typeof(TaskTypes))) {
	    // Registers each TaskTypes member under its name string; Type.GetType with such a bare
	    // name finds only a namespace-less type in the calling assembly or mscorlib, else returns
	    // null.
	    TaskFactory.RegisterTaskType(i+"", Type.GetType(""+i));
	}
        Container.Bind<TaskTypeService>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        
        Container.Bind<TaskTraceService>().AsSingle().NonLazy();
        // QuestManager receives a predicate that accepts an ActiveQuest only when IsRunning()
        // returns true.
        Container.Bind<Predicate<ActiveQuest>>().FromInstance((activeQuest) => {
                return activeQuest.IsRunning();
       }).WhenInjectedInto<QuestManager>();
       
       // Both id-tagged flags reach QuestManager only, and only where it asks for these exact ids.
       Container.Bind<bool>().WithId("DeleteEndedQuests").FromInstance(true).WhenInjectedInto<QuestManager>();

       Container.Bind<bool>().WithId("RemoveDeletedQuestState").FromInstance(true).WhenInjectedInto<QuestManager>();
       
       Container.Bind<IRequirementController>().To<QuestRequirementController>().AsSingle();
       Container.Bind<QuestManager>().FromMethod(SingletonComponent<QuestManager>.Inject).AsSingle();
	
    }
}
}
