/*
 * Shows progress as "value/total" text and a filled image under a "BG" child. SetBar() reads the
 * previous score from scoreManager against a fixed total of 10, and SetBar(value, total) draws any
 * pair. isActive is cleared by StopCount and by the enter, exit and continue hooks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObroVik
{
    public class LevelUnlockProgressBar : TTBehaviour
    {
        private bool isActive;
        private Text text;
        private Image bar;

        void Start()
        {
            // Both lookups need the hierarchy BG/Text and BG/FillPanel; a missing child throws
            // here.
            text = transform.FindChild("BG").FindChild("Text").GetComponent<Text>();
            bar = transform.FindChild("BG").FindChild( "FillPanel" ).GetComponent<Image>(); 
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
            
        }

        public void StopCount()
        {
            isActive = false;
        }

        public void SetBar()
        {
            // The total is fixed at 10 here, so a previous score of 12 shows "12/10" and a fill of
            // 1.2, which the Image clamps to 1.
            int total = 10;
            int value = scoreManager.PreviousScore;
            SetBar( value, total );
        }

        public void SetBar( int value, int total )
        {
            Debug.Log( "Set bar " + value.ToString() + "," + total.ToString() );

            // SetBar may run before Start, so the child lookups are repeated while the references
            // are still null.
            if( text == null )
                text = transform.FindChild("BG").FindChild("Text").GetComponent<Text>();
            
            if( bar == null )
                bar = transform.FindChild("BG").FindChild( "FillPanel" ).GetComponent<Image>(); 
            
            text.text = value.ToString() + "/" + total.ToString();
            // The float cast avoids integer division: value 3 and total 10 give 0.3; a total of 0
            // divides by zero as a float.
            bar.fillAmount = (float)value / total;
        }

        public void FixedUpdate()
        {
            if( !isActive )
                return;
        }
    }
}
