/*
 * Gathers the movement pushed onto an enemy during a frame in velocity and applies it once in
 * Update. The position is then clamped inside the playerState bounds, inset by margin, and z is
 * set to 0. Velocity is reset to zero afterwards, so each contribution moves the object for one
 * frame only.
 */
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class EnemyMover : TTBehaviour
    {
        /// <summary>
        /// Other components add to this during the frame. It is a displacement per frame in world
        /// units, not scaled by time.
        /// </summary>
        public Vector3 velocity;

        public float margin = 0.1f;

        void Start()
        {
        }

        void Update()
        {
            // When not playing, velocity is neither applied nor cleared.
            if (!IsPlaying()) return;

            transform.position += velocity;
            // With margin 0.1 and minX = -3, maxX = 3, an x of 3.4 becomes 2.9.
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, playerState.minX + margin, playerState.maxX - margin),
                Mathf.Clamp(transform.position.y, playerState.minY + margin, playerState.maxY - margin), 0);

            velocity = Vector3.zero;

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
