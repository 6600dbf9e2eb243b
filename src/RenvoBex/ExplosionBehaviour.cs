/*
 * Carries an explosion's damage and duration as inspector-set fields, with defaults of 20 and
 * 0.25. Its enable, update and run-state hooks all have empty bodies, so the class itself does
 * nothing beyond holding these values.
 */
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class ExplosionBehaviour : TTBehaviour
    {
        public float explosionDamage = 20f;
        public float explosionTime = 0.25f;

        void OnEnable()
        {
        }

        void RemoveExplosion()
        {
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
        }

        public override void OnRunResume()
        {
        }

        public override void OnRunContinue()
        {
        }

        public override void OnRunLose()
        {
        }

        public override void OnRunStartSwitchLevel()
        {
        }

        public override void OnRunEndSwitchLevel()
        {
        }
    }
}
