/*
 * Gives game scripts shared access to the scene's managers: Awake fills the static references, and
 * TTGameFlow.SetState calls the abstract OnRun* handlers on each active subclass. Helpers read the
 * flow state, play sounds, add score and keep the coin count in TTPlayerPrefs. The statics are
 * usable only after some subclass has run Awake.
 */
using UnityEngine;

namespace ObroVik
{
    /// <summary>
    /// Base of the game's scripts: finds the shared managers, receives the run-flow handlers from
    /// TTGameFlow, and gives score, coins and sounds.
    /// </summary>
    public abstract class TTBehaviour : MonoBehaviour
    {
        public static TTDataHolder dataHolder;
        public static PlayerState playerState;
        public static TTGameFlow gameFlow;
        public static TTScoreManager scoreManager;
        public static TTDebugManager debugManager;
        public static TTSkinsManager skinsManager;

        /// <summary>
        /// Each subclass that runs this overwrites all six statics with the same scene lookups. An
        /// override must call base.Awake, or the statics stay as another object left them, or null.
        /// </summary>
        public virtual void Awake()
        {
            dataHolder = FindObjectOfType<TTDataHolder>();
            playerState = FindObjectOfType<PlayerState>();
            gameFlow = FindObjectOfType<TTGameFlow>();
            scoreManager = FindObjectOfType<TTScoreManager>();
            debugManager = FindObjectOfType<TTDebugManager>();
            skinsManager = FindObjectOfType<TTSkinsManager>();
        }

        public virtual void OnDestroy()
        {
        }

        public abstract void OnRunEnter();
        public abstract void OnRunExit();
        public abstract void OnRunStart();
        public abstract void OnRunEnd();
        public abstract void OnRunPause();
        public abstract void OnRunResume();
        public abstract void OnRunContinue();
        public abstract void OnRunLose();
        public abstract void OnRunStartSwitchLevel();
        public abstract void OnRunEndSwitchLevel();

        /// <summary>
        /// These checks read gameFlow.state, which SetState changes before it calls the handlers,
        /// so IsPlaying is already false inside OnRunPause.
        /// </summary>
        protected bool IsPlaying()
        {
            return gameFlow.state == TTGameFlow.State.Playing;
        }

        protected bool IsInMenu()
        {
            return gameFlow.state == TTGameFlow.State.Menu;
        }

        protected bool IsInLoseDialog()
        {
            return gameFlow.state == TTGameFlow.State.LoseDialog;
        }

        protected bool IsLevelSwitch()
        {
            return gameFlow.state == TTGameFlow.State.LevelSwitch;
        }

        /// <summary>
        /// Nothing plays when sound effects are off or soundsData has no clip for the id; the clip
        /// plays at this object's position.
        /// </summary>
        protected void PlaySound(string id)
        {
            if (!TTUserSettings.SfxOn)
                return;

            AudioClip clip = dataHolder.soundsData.GetSound(id);
            if (clip != null)
                AudioSource.PlayClipAtPoint(clip, transform.position);
        }

        protected void GiveScore(int score)
        {
            scoreManager.AddScore(score);
        }

        #region Coins

        /// <summary>
        /// The balance is read from TTPlayerPrefs under "Coins" on each access, and is 0 if it was
        /// never written.
        /// </summary>
        public static int Coins
        {
            get { return TTPlayerPrefs.GetInt("Coins", 0); }
        }

        protected void EarnCurrency(int amount)
        {
            TTPlayerPrefs.SetInt("Coins", Coins + amount);
        }

        protected void PayCurrency(int amount)
        {
            TTPlayerPrefs.SetInt("Coins", Coins - amount);
        }

        /// <summary>
        /// Equal counts pass: with 50 coins, an amount of 50 is affordable.
        /// </summary>
        protected bool CanAffordCurrency(int amount)
        {
            return Coins >= amount;
        }

        #endregion
    }
}
