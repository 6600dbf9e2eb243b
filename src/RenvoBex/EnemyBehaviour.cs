/*
 * Base class for enemies. It wires animation, collision and shadow events to overridable hooks,
 * and pauses, resumes and cancels each enemy's tweens and Invoke calls. Init runs only on the
 * first OnEnable, so handlers are subscribed once even across disable and re-enable. When the
 * shadow finishes, Reset schedules ChooseAction, which subclasses use as their decision loop. Run
 * pause and lose events pause it; resume and continue events restart it.
 */
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class EnemyBehaviour : TTBehaviour
    {
        public EnemyCollideBehaviour enemyCollideBehaviour;
        public Animator animator;
        public EnemyAnimator enemyAnimator;
        /// <summary>
        /// Shared by every enemy; Init sets it to the player's spinner.
        /// </summary>
        public static GameObject quarry;
        protected EnemyMover enemyMover;
        public float startWaitTime = .5f;
        public float bumpWaitTime = .5f;
        bool initialized;
        /// <summary>
        /// The most recent tween started by a subclass action.
        /// </summary>
        protected LTDescr actionTween;

        private void Init()
        {
            enemyAnimator.ThrowOver += EnemyAnimator_ThrowOver;
            enemyAnimator.ReloadOver += EnemyAnimator_ReloadOver;
            enemyAnimator.ArmorOver += EnemyAnimator_ArmorOver;
            quarry = TTBehaviour.playerState.spinner;
            enemyCollideBehaviour.ShieldHit += EnemyCollideBehaviour_ShieldHit;
            enemyCollideBehaviour.StartDying += EnemyCollideBehaviour_StartDying;
            initialized = true;
            // ShadowAppearBehaviour and EnemyMover are fetched from this same object, so they must
            // be attached to it.
            GetComponent<ShadowAppearBehaviour>().ShadowOver += ShadowOver;
            enemyMover = GetComponent<EnemyMover>();
        }

        private void EnemyAnimator_ArmorOver(GameObject obj)
        {
            ArmorOver();
        }

        private void EnemyAnimator_ReloadOver(GameObject obj)
        {
            ItemReloaded();
        }

        private void EnemyCollideBehaviour_StartDying(GameObject obj)
        {
            PauseSelf();
        }

        protected void EnemyAnimator_ThrowOver(GameObject obj)
        {
            ReleaseItem();
        }

        protected virtual void ItemReloaded()
        {

        }

        protected virtual void ReleaseItem()
        {

        }

        protected virtual void ArmorOver()
        {
            
        }

        /// <summary>
        /// Default bump response: drop the current action and decide again after bumpWaitTime.
        /// </summary>
        protected virtual void EnemyCollideBehaviour_ShieldHit(GameObject obj)
        {
            CancelInvoke();
            LeanTween.cancel(this.gameObject);
            Invoke("ChooseAction", bumpWaitTime);
        }

        protected virtual void OnEnable()
        {
            if(!initialized)
            {
                Init();
            }
            // Restarts the animator and drops any tweens or invokes left from earlier use.
            animator.SetTrigger("Respawn");
            CancelInvoke();
            LeanTween.cancel(this.gameObject);
        }

        private void ShadowOver(GameObject obj)
        {
            Reset();
        }

        protected void PauseSelf()
        {
            CancelInvoke();
            LeanTween.pause(this.gameObject);
        }

        protected void ResumeSelf()
        {
            // A paused tween is continued; with none left, a fresh decision is taken.
            if (LeanTween.isTweening(this.gameObject))
            {
                LeanTween.resume(this.gameObject);
            }
            else
            {
                ChooseAction();
            }
        }

        protected virtual void Reset()
        {
            CancelInvoke();
            LeanTween.cancel(this.gameObject);
            // ChooseAction is looked up by name, so a subclass's own private ChooseAction is the
            // one that runs.
            Invoke("ChooseAction", startWaitTime);
        }

        public virtual void ChooseAction()
        {

        }

        private void OnDisable()
        {
            CancelInvoke();
            LeanTween.cancel(this.gameObject);
        }

        protected Vector3 GetRelativeAngle(GameObject target)
        {
            // The z Euler angle is the turn needed to face the target, in 0 to 360 degrees; values
            // near 0 or 360 mean the target is roughly ahead.
            return Quaternion.FromToRotation(transform.up, target.transform.position - transform.position).eulerAngles;
        }


        public override void OnRunEnter()
        {
        }

        public override void OnRunExit()
        {
        }

        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
        {
        }

        public override void OnRunPause()
        {
            PauseSelf();
        }

        public override void OnRunResume()
        {
            ResumeSelf();
        }

        public override void OnRunContinue()
        {
            ResumeSelf();
        }

        public override void OnRunLose()
        {
            PauseSelf();
        }


        public override void OnRunStartSwitchLevel()
        {
        }

        public override void OnRunEndSwitchLevel()
        {
        }
    }
}
