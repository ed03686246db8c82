/*
 * Runs the level-up celebration. A static call plays the sound, creates the animation on the view
 * canvas, and credits tokens and cash for every level gained, keeping the totals on the component.
 * A click while the animator is idle opens the reward message, which gets a confirm component
 * pointing back at this animation. From ConfirmLevelUp, a chain of optional popups runs in order:
 * first the purchase-scale window, then a one-time lobby unlock message, with each popup's hide
 * event continuing the chain. The chain ends by triggering Leave, notifying Leave observers, and
 * destroying the object one second later.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelUpAnimation : MonoBehaviour {

	public enum Events
	{
		Leave,
	}

	private static string LevelUpSound = "Audio/Game/LevelUp/levelUpAnimation";
	public static string LevelUpAnimationPrefab = "Prefabs/LobbyView/LevelUpAnimation";
	public int totalTokens;
	public int totalCoins;
	public Animator levelUpAnimator;

	private Dictionary<string, string> lobbyUnlockText = new Dictionary<string, string>();

	/// <summary>
	/// beforeLevel defaults to -1, which means one level below the current level. For example,
	/// beforeLevel 3 at level 5 grants the bonuses for levels 4 and 5.
	/// </summary>
	public static LevelUpAnimation ShowLevelUpAnimation(int beforeLevel = -1) {
		BingoPop.Instance.audioManager.PlaySound(LevelUpSound, "sound_effects", null);
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(LevelUpAnimationPrefab));
		go.transform.SetParent(ViewStackController.GetCanvas().transform, false);

		LevelUpAnimation levelUpAnimation = go.GetComponent<LevelUpAnimation>();

		int userLevel = BingoPop.Instance.userController.Level;
		if (beforeLevel == -1) {
			beforeLevel = userLevel - 1;
		}
		// Rewards are added to the inventory here, when the animation is created and before any
		// click; the totals are kept only for the message and the wallet animation. If beforeLevel
		// is not below the current level, the loop runs zero times.
		for (int i = beforeLevel+1; i <= userLevel; ++i){
			LevelBonusData bonus = BingoPop.Instance.userController.levelBonuses.BonusesForLevel(i);
			int tokens;
			int coins;
			bonus.GetTotalTokensAndCoins(out tokens, out coins);
			levelUpAnimation.totalTokens += tokens;
			levelUpAnimation.totalCoins += coins;
			BingoPop.Instance.userController.Inventory.Transaction("tokens", tokens, "level_up_rewards", "level_up_rewards");
			BingoPop.Instance.userController.Inventory.Transaction("cash", coins, "level_up_rewards", "level_up_rewards");
		}

		return levelUpAnimation;
	}

	void Start(){
		// high_roller is the only lobby given unlock text, so it is the only lobby that can show
		// the unlock popup.
		lobbyUnlockText.Add("high_roller", "Congratulations, you’ve unlocked the High Rollers Bingo path!");
	}
	public KVNotifier kv = new KVNotifier();

	private string betScaleImagePath = "Sprites/MultiBingo/betScaleUnlock";

	public void ClickOn(){
		// A click counts only while base layer 0 is in the Idle state; clicks in any other state
		// do nothing.
		if(levelUpAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle")){
			ShowRewardMessage(this, BingoPop.Instance.networkStatusCentre.IsNetworkAvailable(), totalTokens, totalCoins);
            if (totalTokens > 0)
            {
                // Each currency flies to the wallet from the animator's position, but only if its
                // total is above zero.
                BingoPop.Instance.rewardWalletController.AnimateToRewardWallet("tokens", totalTokens, this.levelUpAnimator.transform.position);
            }
            if (totalCoins > 0)
            {
                BingoPop.Instance.rewardWalletController.AnimateToRewardWallet("cash", totalCoins, this.levelUpAnimator.transform.position);
            }
		}
	}
	
	public static GenericWindowView ShowRewardMessage(LevelUpAnimation levelUpAnimation, bool isOnline, int tokenCount, int cashCount) {
		// The message includes only the token count, and it is marked as not localized right after
		// the dialog is created.
		string message = string.Format("Congratulations!\nYou received {0} cherries\nfor levelling up!", tokenCount);

		GenericWindowView levelView = GenericWindowView.InstantiateGenericWindowView(message, 
		                                                                             ViewDescriptionHelper.GetView("LevelUpView"), 
		                                                                             null, 
		                                                                             false, 
		                                                                             false, 
		                                                                             "BP#Ok", 
		                                                                             null, null, null, 
		                                                                             "Prefabs/Dialogs/GenericWindowView", 
		                                                                             false);
		levelView.localizedMessage = false;

		// The confirm component is added at runtime and is given this animation and the dialog's
		// view.
		BDConfirmLevelUp confirmLevelUp = levelView.confirmButton.gameObject.AddComponent<BDConfirmLevelUp>();
		confirmLevelUp.levelUpAnimation = levelUpAnimation;
		confirmLevelUp.dialogView = levelView.view;
		
		levelView.iconImage.gameObject.SetActive(false);
		levelView.showCloseButton = DialogController.ConditionalBool.False;

		levelView.Show();
		return levelView;
	}

	public void ConfirmLevelUp() {
		// A level that starts a purchase scale shows its window first.
		PurchaseScaleData scale = BingoPop.Instance.userController.purchaseScales.GetCurrentPurchaseScale();
		// The window appears only when the level exactly equals the scale's minimum level; for
		// example, minLevel 10 shows it at level 10 but not at 11. Its hide event resumes the
		// chain.
		if (scale != null && scale.minLevel == BingoPop.Instance.userController.Level) {
			PurchaseScaleWindowView window = PurchaseScaleWindowView.InstantiateWindowView();
			window.hideObservers += OnPurchaseScaleWindowClosed;
			window.Show();
			return;
		}
		// Without the window, the chain continues at once with a null dialog.
		OnPurchaseScaleWindowClosed(null);
	}

	void OnPurchaseScaleWindowClosed(DialogView dialog){
		int settingsValue = System.Convert.ToInt32(BingoPop.Instance.userController.gameSettings.GetSetting("betscaling_unlock_level"));
            OnBetScaleWindowClosed(null);
	}
	
	void OnBetScaleWindowClosed(DialogView dialog){
	    
		// Until the PlayedRiggedGame tutorial step is complete, lobby unlock messages are skipped
		// and the chain goes straight to its end.
		if(!BingoPop.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PlayedRiggedGame)){
			OnLobbyUnlockPopupClosed(null);
			return;
		}


		// Lobbies are checked one at a time, and at most one unlock popup appears per level-up,
		// because the first match returns.
		HashSet<string> allLobbies = BingoPop.Instance.userController.stages.GetAllLobbyKeys("default");
		foreach(string key in allLobbies){

			StageData stage = BingoPop.Instance.userController.stages.GetUnlockStageForLobbyKey(key);
			if (stage == null) {
				continue;
			}
			// A PlayerPrefs flag for each stage makes its unlock message appear once; the flag is
			// saved as soon as the popup is shown.
			string preferenceString = "has_shown_lobby_unlock_for_" + stage.stageRef;
			
			// The popup needs all three conditions: the stage is unlocked, its flag is still 0,
			// and unlock text exists for the lobby key.
			if(stage != null && stage.IsStageUnlocked() && PlayerPrefs.GetInt(preferenceString, 0)==0 && lobbyUnlockText.ContainsKey(key)){
                	
				GenericWindowView levelView = GenericWindowView.InstantiateGenericWindowView(lobbyUnlockText[key], 
				                                                                             ViewDescriptionHelper.GetView("LobbyUnlockView"), 
				                                                                             "Sprites/Icons/iconUnlock.png", 
				                                                                             false, 
				                                                                             true, 
				                                                                             "BP#Ok", 
				                                                                             null, null, null, 
				                                                                             "Prefabs/Dialogs/GenericWindowView", 
				                                                                             false);
				levelView.SetAutoCloseOnConfirm(true);
				levelView.Show();
				PlayerPrefs.SetInt(preferenceString, 1);
				PlayerPrefs.Save();
				// The popup's hide event continues to the end of the chain.
				levelView.hideObservers += OnLobbyUnlockPopupClosed;
				return;
			}
		}
		OnLobbyUnlockPopupClosed(null);
	}
	
	void OnLobbyUnlockPopupClosed(DialogView dialog){
		// Destruction is scheduled one second after the Leave trigger and the observer
		// notification.
		levelUpAnimator.SetTrigger("Leave");
		kv.NotifyEventObservers(this, Events.Leave);
		BPTimerController.ScheduleTimer(1f, () => {Destroy(this.gameObject);});
	}
}
