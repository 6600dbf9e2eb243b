/*
 * Sets up a Strange IoC context: the constructor takes the application container and then
 * registers lifecycle signals and the share and rate-us services as singletons.
 */
using UnityEngine;
using strange.extensions.context.impl;

namespace TabTale
{
	public class GameContext : BaseContext
	{
		IGameApplication _container;
		public GameContext(MonoBehaviour view) : base(view)
		{
			_container = GameApplication.Instance;
			StartStrange();
		}

		public void StartStrange()
		{
			BindLifecycle();
			BindConfigModels();
		}
		
		private void BindLifecycle()
		{
			injectionBinder.Bind<StartSignal>().ToSingleton();
			injectionBinder.Bind<OnDestroySignal>().ToSingleton();
			injectionBinder.Bind<IShareService>().To<ShareService>().ToSingleton().CrossContext();
			// ReBind replaces any earlier IRateUsService binding rather than clashing with it, and
			// CrossContext shares the singleton with other contexts.
			injectionBinder.ReBind<IRateUsService>().To<RateUsService>().ToSingleton().CrossContext();
		}
		
		private void BindConfigModels()
		{
		}
		

	}
}
