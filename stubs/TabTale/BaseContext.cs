// Stand-in for the publisher SDK's context, application and view base classes (not the SDK).
using System;
using strange.extensions.context.impl;
using TabTale.Publishing;
using UnityEngine;

namespace TabTale
{
    // Binds the SDK services; launching it starts the ad stand-in and billing.
    public class BaseContext : Context
    {
        public BaseContext(MonoBehaviour view) : base(view)
        {
            injectionBinder.Bind<IBillingService>().To<UnityIAPProvider>().ToSingleton();
            injectionBinder.Bind<IAppInfo>().To<AppInfoService>().ToSingleton();
            injectionBinder.Bind<IBannerAds>().To<BannerAds>().ToSingleton();
            injectionBinder.Bind<InterstitialAds>().ToSingleton();
            injectionBinder.Bind<ISocialService>().To<SocialService>().ToSingleton();
            injectionBinder.Bind<ILogger>().To<DebugLogger>().ToSingleton();
            injectionBinder.Bind<IRoutineRunner>().To<RoutineRunner>().ToSingleton();
            injectionBinder.Bind<IReceiptValidator>().To<ReceiptValidator>().ToSingleton();
            injectionBinder.Bind<SettingsStateModel>().ToSingleton();
            injectionBinder.Bind<RateUsStateModel>().ToSingleton();
            injectionBinder.Bind<GeneralParameterConfigModel>().ToSingleton();
            injectionBinder.Bind<IAPConfigModel>().ToSingleton();
            injectionBinder.Bind<RequestInterstitialSignal>().ToSingleton();
            injectionBinder.Bind<RewardedAdResultSignal>().ToSingleton();
            injectionBinder.Bind<PurchasedIAPSignal>().ToSingleton();
            injectionBinder.Bind<BillerInitDoneSignal>().ToSingleton();
            injectionBinder.Bind<PurchasesRestoredSignal>().ToSingleton();
        }

        public override void Launch()
        {
            injectionBinder.GetInstance<InterstitialAds>();
            injectionBinder.GetInstance<IBillingService>().InitBilling();
        }
    }

    public interface IGameApplication
    {
    }

    public class GameApplication : IGameApplication
    {
        static GameApplication instance;

        public static GameApplication Instance
        {
            get { return instance ?? (instance = new GameApplication()); }
        }
    }

    // A view injected from the context when it awakes.
    public class GameView : MonoBehaviour
    {
        bool injected;

        protected virtual void Awake()
        {
            if (Context.firstContext == null)
            {
                throw new InvalidOperationException("GameView " + name + ": no context; create the context view before the views");
            }
            Context.firstContext.injectionBinder.Inject(this);
            injected = true;
            AddListeners();
        }

        protected virtual void OnDestroy()
        {
            if (injected)
            {
                RemoveListeners();
            }
        }

        protected virtual void AddListeners()
        {
        }

        protected virtual void RemoveListeners()
        {
        }
    }

    public static class RuntimePlatformExtensions
    {
        public static bool IsStandalone(this RuntimePlatform platform)
        {
            return platform == RuntimePlatform.OSXPlayer || platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.LinuxPlayer;
        }
    }
}
