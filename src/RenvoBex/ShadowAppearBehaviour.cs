/*
 * Plays an enemy's appearance each time the object is enabled: a shadow grows and darkens, then
 * gives way to the enemy itself. OnEnable resets the children and starts two tweens on the shadow,
 * and the scale tween's completion swaps the shadow for the enemy. When the enemy animator reports
 * its own appearance done, ShadowOver is raised with this object. Pausing or losing pauses the
 * shadow's tweens, and resuming or continuing restarts them.
 */
using UnityEngine;
using ObroVik;
using System;


namespace RenvoBex
{
	public class ShadowAppearBehaviour : TTBehaviour
	{
		
        public float appearTime = 0.5f;
        public float minScale = 0.01f;
        public EnemyAnimator enemyAnimator;
        public Animator animator;

        private GameObject shadow;
        private GameObject enemyObject;

        public AnimationCurve appearEase;
        private bool initialized = false;

        public event Action<GameObject> ShadowOver = delegate (GameObject go) { };

        /// <summary>
        /// Runs on the first enable only, and the flag keeps the AppearOver handler from being
        /// added twice.
        /// </summary>
        private void Initialize()
        {
            shadow = transform.Find("Shadow").gameObject;
            enemyObject = transform.Find("EnemyObject").gameObject;
            initialized = true;

            enemyAnimator.AppearOver += this.EnemyAnimator_AppearOver;
        }

        private void EnemyAnimator_AppearOver(GameObject obj)
        {
            ShadowOver(gameObject);
        }

        void OnEnable()
        {
            if (!initialized) Initialize();

            // Stops tweens left from an earlier enable, so a reused copy starts from scratch.
            LeanTween.cancel(shadow.gameObject);
            enemyObject.SetActive(false);
            shadow.SetActive(true);
            // The shadow starts at minScale and grows to full size over appearTime.
            shadow.transform.localScale = Vector3.one * minScale;

            StartAppearTween();

        }

        void StartAppearTween()
        {
            LeanTween.scale(shadow.gameObject, Vector3.one, appearTime).setEase(appearEase).setOnComplete(EndAppearTween);

            // Alpha runs from 0 to 0.8 on the same curve and duration as the scale.
            LeanTween.value(shadow.gameObject, UpdateAlpha, 0, 0.8f, appearTime).setEase(appearEase);
        }

        void UpdateAlpha(float a)
        {
            // The shadow stays black, and only its alpha changes.
            shadow.GetComponentInChildren<SpriteRenderer>().color = new Color(0, 0, 0, a);
        }

        void EndAppearTween()
        {
            PlaySound("MonsterPop");
            shadow.SetActive(false);
            enemyObject.SetActive(true);
        }




        void Update()
		{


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
            LeanTween.pause(shadow.gameObject);
        }

        public override void OnRunResume()
        {
            LeanTween.resume(shadow.gameObject);
        }

        public override void OnRunContinue()
        {
            LeanTween.resume(shadow.gameObject);
        }

        public override void OnRunLose()
        {
            LeanTween.pause(shadow.gameObject);
        }

        public override void OnRunStartSwitchLevel()
        {

        }

        public override void OnRunEndSwitchLevel()
        {

        }


    }
}
