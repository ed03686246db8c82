using UnityEngine;
using UnityEngine.UI;

public class PowerupCardReward : MonoBehaviour
{
    public UnitySolitairePlayingCard card;
    public Image reward;

    public void Initialize (SolitaireCardRewardData rewardData)
	{
        //init a card with the proper rank corresponding to the powerup.
        card.Initialize(new SolitairePlayingCard(null, Suit.clubs, rewardData.rank));

        //remove the suit image
        card.suitImage.enabled = false;

        //On wild show wild reward image. Throw it over the card or zero out the center
        if (rewardData.rewardType == SolitaireCardRewardType.wild)
        {
            ResourceHelper.LoadSprite(UnitySolitairePlayingCard.wildImagePath, (success, sprite) =>
            {
                reward.sprite = sprite;
            });
        }
        else
        {
            string rewardImagePath = SolitaireCardRewardView.GetImagePath(rewardData);
            reward.sprite = Resources.Load<Sprite>(rewardImagePath);
        }
	}
}
