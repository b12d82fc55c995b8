// Stands in for NiobiumStudios Daily Rewards' DailyRewardsInterface, with the game's public OnClaimPrize(Reward). A small working replacement.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NiobiumStudios
{
    // The panel: the claim button is usable while a reward is available; a claim shows the prize.
    public class DailyRewardsInterface : MonoBehaviour
    {
        public Button btnClaim;
        public Button btnCloseReward;
        public GameObject panelReward;
        public Text textReward;

        [NonSerialized] DailyRewards dailyRewards;

        void Awake() { dailyRewards = GetComponent<DailyRewards>(); }

        void Start()
        {
            if (btnClaim != null) btnClaim.onClick.AddListener(() => dailyRewards.ClaimPrize());
            if (btnCloseReward != null) btnCloseReward.onClick.AddListener(() => panelReward.SetActive(false));
            dailyRewards.onClaimPrize += day => OnClaimPrize(dailyRewards.GetReward(day));
            if (panelReward != null) panelReward.SetActive(false);
        }

        public void OnClaimPrize(Reward reward)
        {
            if (textReward != null) textReward.text = reward.reward.ToString();
            if (panelReward != null) panelReward.SetActive(true);
        }

        internal override void EngineUpdate()
        {
            if (dailyRewards == null || btnClaim == null) return;
            dailyRewards.CheckRewards();
            btnClaim.interactable = dailyRewards.availableReward > 0;
        }
    }
}
