/*
 * Lets the player drag this object with a touch. A touch that starts within touchAreaPixelRadius
 * screen pixels of the object marks it draggable and records the offset between the finger and the
 * object. Holding then moves the object to the finger position plus that offset, converted to
 * world space and clamped inside the playerState bounds. Releasing ends the drag. Run start and
 * exit put the object back at startPosition.
 */
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class MoveDragAbility : TTBehaviour
    {
        public InputListener inputListener;

        public float touchAreaPixelRadius = 100;

        /// <summary>
        /// Screen-space offset from the touch point to the object. Adding it back on hold keeps the
        /// object from jumping to sit under the finger.
        /// </summary>
        private Vector3 relativeTouchLocation;

        private bool draggable;

        public float margin = 0.1f;

        public Vector3 startPosition = Vector3.zero;

        void Start()
        {
            SetInputs();
        }

        void SetInputs()
        {
            inputListener = GetComponent<InputListener>();
            // The handlers are attached to the sibling InputListener once, in Start.
            inputListener.TouchScreen += PlayerTouchScreen;
            inputListener.ReleaseScreen += PlayerReleaseScreen;
            inputListener.HoldScreen += PlayerHoldScreen;
        }

        void PlayerTouchScreen(Vector3 mousePosition)
        {
            var position = Camera.main.WorldToScreenPoint(transform.position);
            // Depth is dropped so only the on-screen distance is compared with the radius.
            position = new Vector3(position.x, position.y, 0);

            relativeTouchLocation = position - mousePosition;

            // For example, the object at screen (500, 800) touched at (450, 760) gives an offset
            // of (50, 40), length about 64. That is under 100, so the drag starts. A touch farther
            // away leaves draggable as it was.
            if (relativeTouchLocation.magnitude < touchAreaPixelRadius)
            {
                draggable = true;
            }
        }

        void PlayerReleaseScreen(Vector3 mousePosition)
        {
            draggable = false;
        }

        void PlayerHoldScreen(Vector3 mousePosition)
        {


            if (draggable)
            {
                // Dragging also works during a level switch, not only while playing.
                if (IsPlaying() || IsLevelSwitch())
                {
                    var position = mousePosition + relativeTouchLocation;
                    var worldPos = Camera.main.ScreenToWorldPoint(position);
                    transform.position = new Vector3(Mathf.Clamp(worldPos.x, playerState.minX + margin, playerState.maxX-margin),
                        Mathf.Clamp(worldPos.y, playerState.minY + margin, playerState.maxY-margin),0) ;
                }
            }
        }

        void Update()
        {
            // Once health is 0, the position is clamped back inside the bounds every frame.
            if (playerState.Health == 0)
            {
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, playerState.minX + margin, playerState.maxX - margin),
                      Mathf.Clamp(transform.position.y, playerState.minY + margin, playerState.maxY - margin), 0);
            }
        }

        public override void OnRunEnter()
        {
            // Draggable is set without any touch, so a hold moves the object by the last stored
            // offset until a release clears it.
            draggable = true;
        }

        public override void OnRunExit()
        {
            transform.position = startPosition;
        }

        public override void OnRunStart()
        {
            transform.position = startPosition;
        }

        public override void OnRunEnd()
        {
            // When the run ends, further holds are ignored until OnRunEnter sets draggable again.
            draggable = false;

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
