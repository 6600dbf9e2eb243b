/*
 * Shows one background prefab at a time under this object, and on a level switch slides a new one
 * in from a random side while the old one slides out the opposite way. bg1 and bg2 are two slots:
 * isCurrentBg1 says which one is visible, and the other slot receives the incoming background.
 * SelectBackground picks the prefab and the entry and exit points. SwitchLevel starts the two
 * tweens. SwitchLevelStep2 runs when the outgoing tween ends; it flips the slots, destroys the old
 * background and reports back to the game flow.
 */
using System;
using System.Collections.Generic;
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class Background : TTBehaviour
    {
        /// <summary>
        /// The side the incoming background enters from; the outgoing one leaves toward the
        /// opposite side. Values 0 to 3 come from casting Random.Range(0, 4).
        /// </summary>
        private enum PositionIndex
        {
            Left = 0,
            Right,
            Up,
            Down
        }

        public float bgWidth = 14.0f;
        public float bgHeight = 30.0f;
        /// <summary>
        /// True when bg1 holds the visible background; it is flipped only in SwitchLevelStep2 and
        /// reset in OnRunExit.
        /// </summary>
        private bool isCurrentBg1 = true;
        /// <summary>
        /// Duration in seconds of both slide tweens; OnRunEnter replaces it with the run's
        /// configured value.
        /// </summary>
        float changeBgTime = 2.0f;
        /// <summary>
        /// Prefab index of the background shown last, used to avoid picking the same prefab twice
        /// in a row.
        /// </summary>
        private int currentIndex;

        public GameObject bg1;
        public GameObject bg2;

        public List<GameObject> backgroundPrefabs;

        private Vector3 nextPosition;
        private Vector3 nextExitPosition;

        public GameObject positionLeft;
        public GameObject positionRight;
        public GameObject positionUp;
        public GameObject positionDown;
        public AnimationCurve wipeCurve;
        PositionIndex positionIndex;

        public override void Awake()
        {
            base.Awake();
        }

        void Start()
        {
            UnityEngine.Time.timeScale = 1.0f;
            transform.localPosition = Vector3.zero; 
            SelectBackground(true);
        }

        public void SelectBackground(bool isFirstTime = false)
        {
            // The first call always uses prefab index 5; later calls draw from 0 to Count - 1,
            // because the integer Random.Range excludes its upper bound.
            int selectedIndex = isFirstTime ? 5 : UnityEngine.Random.Range(0, backgroundPrefabs.Count);

            // A repeat is bumped to the next index and wrapped below; e.g. with 6 prefabs and
            // currentIndex 5, a draw of 5 becomes 6 and then 0.
            if (selectedIndex == currentIndex)
            {
                selectedIndex += 1;
            }

            if (selectedIndex == backgroundPrefabs.Count)
            {
                selectedIndex = 0;
            }

            positionIndex = (PositionIndex)UnityEngine.Random.Range(0, 4);
            switch (positionIndex)
            {
                case PositionIndex.Left:
                    nextPosition = positionLeft.transform.position;
                    nextExitPosition = positionRight.transform.position;
                    break;

                case PositionIndex.Right:
                    nextPosition = positionRight.transform.position;
                    nextExitPosition = positionLeft.transform.position;
                    break;

                case PositionIndex.Up:
                    nextPosition = positionUp.transform.position;
                    nextExitPosition = positionDown.transform.position;
                    break;

                default:
                    nextPosition = positionDown.transform.position;
                    nextExitPosition = positionUp.transform.position;
                    break;
            }



            // The first background sits at the origin in bg1; later ones go into the slot that is
            // not current, placed at the entry point so SwitchLevel can slide them in.
            if (isFirstTime)
            {
                bg1 = Instantiate(backgroundPrefabs[selectedIndex], Vector3.zero , Quaternion.identity);
            }
            else if (isCurrentBg1)
            {
                bg2 = Instantiate(backgroundPrefabs[selectedIndex], nextPosition, Quaternion.identity);
            }
            else
            {
                bg1 = Instantiate(backgroundPrefabs[selectedIndex], nextPosition, Quaternion.identity);
            }

            if (isFirstTime || !isCurrentBg1)
            {
                bg1.transform.SetParent(transform);
            }
            else
            {
                bg2.transform.SetParent(transform);
            }
            isFirstTime = false;
            currentIndex = selectedIndex;
        }

        /// <summary>
        /// Prepares the next background, then moves both backgrounds along the chosen axis only,
        /// over the same duration. The outgoing one moves to the exit coordinate with wipeCurve,
        /// and the incoming one moves to 0 with default easing.
        /// </summary>
        public void SwitchLevel()
        {
            SelectBackground();
            GameObject currentBg = isCurrentBg1 ? bg1 : bg2;
            GameObject nextBg = isCurrentBg1 ? bg2 : bg1;
            switch (positionIndex)
            {
                case PositionIndex.Left:
                case PositionIndex.Right:
                    LTDescr t1 = LeanTween.moveX(currentBg, nextExitPosition.x, changeBgTime).setEase(wipeCurve);
                    LeanTween.moveX(nextBg, 0.0f, changeBgTime);
                    // Only the outgoing tween drives completion, so the old background is
                    // destroyed after it has left.
                    t1.setOnComplete(SwitchLevelStep2);
                    break;
                case PositionIndex.Up:
                case PositionIndex.Down:
                    LTDescr t2 = LeanTween.moveY(currentBg, nextExitPosition.y, changeBgTime).setEase(wipeCurve);
                    LeanTween.moveY(nextBg, 0.0f, changeBgTime);
                    t2.setOnComplete(SwitchLevelStep2);
                    break;
            }
            
        }

        void SwitchLevelStep2()
        {
            isCurrentBg1 = !isCurrentBg1;
            if(isCurrentBg1)
            {
                Destroy(bg2);
            }
            else
            {
                Destroy(bg1);
            }
            TTBehaviour.gameFlow.EndSwitchLevel();
        }
        public override void OnRunEnter()
        {
            changeBgTime = TTBehaviour.dataHolder.currentGeneralData.bgSwitchTime;
        }

        /// <summary>
        /// Replaces the current background with a fresh centred one in bg1, which becomes current.
        /// </summary>
        public override void OnRunExit()
        {
            Destroy(isCurrentBg1 ? bg1 : bg2);
            // Marking bg1 as current matches SelectBackground(true), which always stores the new
            // background in bg1.
            isCurrentBg1 = true;
            SelectBackground(true);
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
            SwitchLevel();
        }

        public override void OnRunEndSwitchLevel()
        {
        }
    }
}
