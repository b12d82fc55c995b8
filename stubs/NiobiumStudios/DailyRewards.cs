// Stands in for NiobiumStudios Daily Rewards (DailyRewardsCore, DailyRewards, Reward). A small working replacement.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NiobiumStudios
{
    [Serializable]
    public class Reward
    {
        public string unit;
        public int reward;
    }

    public abstract class DailyRewardsCore<T> : MonoBehaviour where T : DailyRewardsCore<T>
    {
        public static T instance;

        protected virtual void Awake() { instance = (T)this; }
    }

    // One claim per calendar day of the host clock. Days count from 1; after the last reward the
    // next claim is day 1 again.
    public class DailyRewards : DailyRewardsCore<DailyRewards>
    {
        public const string KeyLastClaimDate = "NiobiumStudios.DailyRewards.LastClaimDate"; // host: yyyyMMdd as an int, absent before the first claim
        public const string KeyLastReward = "NiobiumStudios.DailyRewards.LastReward";       // host: the day last claimed, 0 before the first

        public delegate void OnClaimPrize(int day);

        public List<Reward> rewards = new List<Reward>();
        [NonSerialized] public OnClaimPrize onClaimPrize;
        public int availableReward; // the day that can be claimed now, 0 when none
        public int lastReward;      // the day last claimed

        static int DateKey(DateTime d) => d.Year * 10000 + d.Month * 100 + d.Day;

        public void CheckRewards()
        {
            lastReward = PlayerPrefs.HasKey(KeyLastReward) ? PlayerPrefs.GetInt(KeyLastReward) : 0;
            bool claimedToday = PlayerPrefs.HasKey(KeyLastClaimDate) && PlayerPrefs.GetInt(KeyLastClaimDate) >= DateKey(DateTime.Today);
            availableReward = claimedToday || rewards.Count == 0 ? 0 : (lastReward >= rewards.Count ? 1 : lastReward + 1);
        }

        void Start() { CheckRewards(); }

        public void ClaimPrize()
        {
            CheckRewards();
            if (availableReward <= 0) return;
            int day = availableReward;
            PlayerPrefs.SetInt(KeyLastClaimDate, DateKey(DateTime.Today));
            PlayerPrefs.SetInt(KeyLastReward, day);
            lastReward = day;
            availableReward = 0;
            onClaimPrize?.Invoke(day);
        }

        public Reward GetReward(int day) => rewards[day - 1];
    }
}
