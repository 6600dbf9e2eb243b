/*
 * Runs a five-second revive countdown, showing the seconds left in a child Text and spinning
 * spinnerCenter. StartCount records a wall-clock end time and sets isActive. Each FixedUpdate then
 * measures the time left from DateTime.Now, updates the text when the second changes and advances
 * the spin. When time runs out, gameFlow.ExitRun is called once. StopCount and the enter, exit and
 * continue hooks clear isActive, which halts the countdown without exiting the run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ObroVik
{
    public class ReviveCountdownProgressBar : TTBehaviour
    {
        private bool isActive;
        private System.DateTime timeStart;
        private System.DateTime timeEnd;
        private Text timeLeftText;
        private Image bar;

        public GameObject spinnerCenter;


        private float rotateZ;
        /// <summary>
        /// counterSeconds and counterMiliseconds must describe the same span, 5 s and 5000 ms: the
        /// first sets the end time and the second scales the progress fraction.
        /// </summary>
        private float counterSeconds = 5;
        private float counterMiliseconds = 5000;
        /// <summary>
        /// -1 matches no real second, so the first tick always writes the text.
        /// </summary>
        private int lastSeconds = -1;

        void Start()
        {
            timeLeftText = transform.FindChild("Text").GetComponent<Text>();
            bar = transform.FindChild( "Front" ).GetComponent<Image>(); 
            timeLeftText.text = Mathf.CeilToInt( counterSeconds ).ToString();
            bar.fillAmount = 1;
        }

        #region TTBehaviour overrides

        public override void OnRunEnter()
        {
            isActive = false;
        }

        public override void OnRunExit()
        {
            isActive = false;
        }

        public override void OnRunStart()
        {
            
        }

        public override void OnRunPause()
        {
           
        }

        public override void OnRunResume()
        {
           
        }

        public override void OnRunEnd()
        {
           
        }

        public override void OnRunLose()
        {
           
        }

        public override void OnRunContinue()
        {
            isActive = false;
        }

        public override void OnRunStartSwitchLevel()
        {
            
        }

        public override void OnRunEndSwitchLevel()
        {
            
        }

        #endregion


        public void StartCount()
        {
            isActive = true;
            // FixedUpdate is not called while Time.timeScale is 0, so it is forced to 1 for the
            // countdown to tick; the time left itself comes from the wall clock.
            Time.timeScale = 1; 
            timeStart       = System.DateTime.Now;
            timeEnd         = timeStart.AddSeconds( counterSeconds );
            rotateZ = 0;
        }

        public void StopCount()
        {
            isActive = false;
        }

        private void FixedUpdate()
        {
            if( !isActive )
                return;

            System.TimeSpan timeLeft = timeEnd - System.DateTime.Now;

            // isActive is cleared before ExitRun so the exit happens only once.
            if( timeLeft.TotalMilliseconds < 0 )
            {
                isActive = false; 
                gameFlow.ExitRun();

                return;
            }

            // Fraction of the 5000 ms left: with 3.2 s left, (200 + 3000) / 5000 = 0.64. Only the
            // Seconds and Milliseconds parts are read, which covers spans under a minute.
            float valueProg = ( timeLeft.Milliseconds + timeLeft.Seconds*1000.0f )/ counterMiliseconds;

            // Update text clock if required
            //----------------------------------
            if( lastSeconds != timeLeft.Seconds )
            {
                // Shows the current second plus one: 3.2 s left reads "4" and 0.4 s left reads
                // "1".
                timeLeftText.text = Mathf.Ceil( timeLeft.Seconds + 1.0f ).ToString();
                lastSeconds       = timeLeft.Seconds;

            }
            
            // Rotate spinner around
            //----------------------------------
            rotateZ += ( 720.0f * valueProg ) * Time.fixedDeltaTime;
            // The spin rate falls with the time left: 720 degrees per second at the start, 360 at
            // halfway and near 0 at the end. Only the z angle is replaced.
            Vector3 rot          = spinnerCenter.transform.localEulerAngles;
            spinnerCenter.transform.localEulerAngles = new Vector3( rot.x, rot.y, rotateZ );

        }
    }
}
