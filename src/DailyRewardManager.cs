/*
 * Pays coins for daily-reward claims and offers a button that plays a rewarded video for an extra
 * prize. It needs DailyRewards and DailyRewardsInterface on the same object, subscribes to their
 * events and to AdManager in Start, and unsubscribes in OnDestroy.
 */
using NiobiumStudios;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardManager : MonoBehaviour
{
    public Reward rewardAd;
    public Button buttonAd;
    public GameObject panelAdUnavailable;
    DailyRewards dailyRewards;
    DailyRewardsInterface dailyRewardsInterface;

    private void Awake()
    {
        dailyRewards = GetComponent<DailyRewards>();
        dailyRewardsInterface = GetComponent<DailyRewardsInterface>();
        // The panel stays hidden until ShowAd finds no loaded video.
        panelAdUnavailable.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        dailyRewards.onClaimPrize += OnClaimPrizeDailyRewards; // Creates a method to be called when the player claims a prize.
        AdManager.Instance.OnRewardedVideoClosed += OnRewardedVideoClosed;

        buttonAd.onClick.AddListener(ShowAd);
    }

    public void OnClaimPrizeDailyRewards(int day)
    {
        Reward reward = dailyRewards.GetReward(day);
        MoedaManager.Instance.AddSaldoJogador(reward.reward, true);
    }

    void ShowAd()
    {
        if (AdManager.Instance.IsRewardedVideoLoaded())
        {
            // Game sound is muted for the video and restored in OnRewardedVideoClosed.
            Opcoes.Instance.MutarJogo();
            AdManager.Instance.ShowRewardedVideo();
        }
        else
            panelAdUnavailable.SetActive(true);
    }

    void OnRewardedVideoClosed(bool reward)
    {
        // Sound is restored on every close, whether or not the reward was earned.
        Opcoes.Instance.DesmutarJogo();
        if (reward)
        {
            dailyRewardsInterface.OnClaimPrize(rewardAd);
            // The button is disabled after one reward, so the extra prize can be claimed only once
            // while this object lives.
            buttonAd.interactable = false;
            MoedaManager.Instance.AddSaldoJogador(rewardAd.reward, true);
        }
    }

    private void OnDestroy()
    {
        dailyRewards.onClaimPrize -= OnClaimPrizeDailyRewards;
        AdManager.Instance.OnRewardedVideoClosed -= OnRewardedVideoClosed;
    }

}
