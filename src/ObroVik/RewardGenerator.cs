/*
 * Spawns pooled coin or energy pickups at its own position and then returns itself to the pool.
 * Each pickup's type and amount come from rewardsData.SelectReward, and RewardHolder.Activate
 * starts the pickup's flight.
 */
using System;
using UnityEngine;


namespace ObroVik
{
    public class RewardGenerator : TTBehaviour
    {

        public GameObject coinPrefab;
        public GameObject energyPrefab;
        public ScriptableRewards rewardsData;

        public void Activate(int lootAmount = 1)
        {

            // A lootAmount of zero or less spawns nothing, but the generator is still despawned.
            for (int i = 0; i < lootAmount; i++)
            {
                ScriptableReward reward = rewardsData.SelectReward();

                // Energy rewards use energyPrefab, and every other type uses coinPrefab.
                GameObject inst = SimplePool.Spawn(reward.type == ScriptableReward.Type.Energy ? energyPrefab : coinPrefab, this.transform.position, Quaternion.identity);

                // RewardHolder.Activate computes its target from the current position, so the
                // pickup must sit here before it is activated.
                inst.transform.position = this.transform.position;

                RewardHolder holder = inst.GetComponent<RewardHolder>();
                holder.Activate(reward.value);
            }

            // The generator is single-use: after Activate it goes back to the pool.
            SimplePool.Despawn(gameObject);

        }


        #region IMPLEMENTED METHODS

        public void FixedUpdate()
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
        }

        public override void OnRunStartSwitchLevel()
        {

        }

        public override void OnRunEndSwitchLevel()
        {

        }

        #endregion

    }
}
