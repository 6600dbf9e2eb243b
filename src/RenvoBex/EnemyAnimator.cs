/*
 * Passes the end of enemy animations on to listeners. Each public AnimationOver method raises its
 * matching event and passes this GameObject, so code that subscribes learns which enemy finished.
 * Every event starts with an empty delegate, so raising it with no subscribers does not throw. The
 * run lifecycle overrides from TTBehaviour are all empty.
 */
using System;
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
	public class EnemyAnimator : TTBehaviour
	{
		private bool initialized = false;

		public event Action<GameObject> ThrowOver = delegate {};
		public event Action<GameObject> AppearOver = delegate {};
		public event Action<GameObject> DeathOver = delegate {};
		public event Action<GameObject> ReloadOver = delegate {};
		public event Action<GameObject> ArmorOver = delegate {};

		private void Init()
		{

		}

		/// <summary>
		/// Init runs whenever initialized is false, and nothing here sets it to true, so Init runs
		/// on each enable.
		/// </summary>
		void OnEnable()
		{
			if (!initialized)
				Init();
			
		}

		void Start ()
		{
			}

		void Update ()
		{
		}

		public void ThrowAnimationOver()
		{
			ThrowOver(this.gameObject);
		}

		public void AppearAnimationOver()
		{
			AppearOver(this.gameObject);
		}

		public void DeathAnimationOver()
		{
			DeathOver(this.gameObject);
		}

		public void ReloadAnimationOver()
		{
			ReloadOver(this.gameObject);
		}

		public void ArmorAnimationOver()
		{
			ArmorOver(this.gameObject);
		}


		public override void OnRunEnter() {}
		public override void OnRunExit() {}
		public override void OnRunStart() {}
		public override void OnRunEnd() {}
		public override void OnRunPause() {}
		public override void OnRunResume() {}
		public override void OnRunContinue() {}
		public override void OnRunLose() {}
		public override void OnRunStartSwitchLevel() {}
		public override void OnRunEndSwitchLevel() {}
	}

}
