// Options, social, feedback, HUD, windows and the debug panel, from the start.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Most tests start from the lobby, act through taps or direct calls, and then check window state,
/// inventory, settings, server data or captured log text. The static helpers near the end find the
/// open prompts, close a given window, clear sign-in state and read the server over HTTP.
/// </summary>
public class OptionsAndWindowsTests
{
	[Fact]
	public void OptionsWindowOpensWithItsRows()
	{
		Play.ToLobby();
		Play.Tap("BDHudOptions");
		OptionsWindowView options = Play.Find<OptionsWindowView>();
		Assert.NotNull(options);
		// The Google Play row must be shown and the Apple Game Center row hidden.
		Assert.True(options.googlePlayRow.activeSelf);
		Assert.False(options.appleGameCenterRow.activeSelf);
		// This compares against the live sign-in state, so it holds whether or not a session is
		// signed in when the window opens.
		Assert.Equal(Social.localUser.authenticated, options.googlePlayConnectedElements.activeSelf);
		// The debug panel stays hidden with the default server address; the debug panel tests
		// below change that address before opening the window.
		Assert.False(options.debugPanel.activeSelf);
		Assert.False(options.restorePurchasesButton.activeSelf);
		Assert.True(options.promoCodesButton.activeSelf);
		Assert.True(options.accountsSection.activeSelf);
		// The languages panel follows the "use_localization" feature flag, not a fixed value.
		Assert.Equal(Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled("use_localization"), options.languagesPanel.activeSelf);
		Assert.True(options.facebookSection.activeSelf);
		Play.Tap("BDNotificationsToggle", "backgroundOnColor=Green", "backgroundOffColor=Grey");
		// One tap leaves the button on the off colour, Grey, so notifications are on when the
		// window opens.
		Assert.Equal(BPButtonColor.BPButtonColors.Grey, Play.Find<BDNotificationsToggle>().GetComponent<BPUIButton>().backgroundColor);
	}

	[Fact]
	public void AudioToggleMutesTheLayerAcrossARestart()
	{
		Play.ToLobby();
		// This reference is only used before the restart; after Quit and Start the checks read the
		// options again through the new singleton.
		BPAudioManager.Options options = Singleton<BingoPop>.Instance.audioManager.options;
		Assert.False(options.IsAudioLayerMuted(BPAudioManager.Options.AudioLayer.Music));
		Play.Tap("BDAudioToggle", "audioLayer=Music");
		Assert.True(options.IsAudioLayerMuted(BPAudioManager.Options.AudioLayer.Music));
		// Only the tapped layer is muted; SFX is untouched.
		Assert.False(options.IsAudioLayerMuted(BPAudioManager.Options.AudioLayer.SFX));
		EngineHost.Quit();
		// The start reuses Play.DataPath, so the mute must come back from saved data, and
		// SettleFrames lets the start finish before the check.
		Play.Start("lobby", Play.DataPath);
		EngineHost.Frames(Commands.SettleFrames);
		Assert.True(Singleton<BingoPop>.Instance.audioManager.options.IsAudioLayerMuted(BPAudioManager.Options.AudioLayer.Music));
		// A second tap unmutes the layer, which leaves the saved state as the other tests expect
		// it.
		Play.Tap("BDAudioToggle", "audioLayer=Music");
		Assert.False(Singleton<BingoPop>.Instance.audioManager.options.IsAudioLayerMuted(BPAudioManager.Options.AudioLayer.Music));
	}

	// A change of music fades the old music out while the new one fades in, both over the fade's duration.
	[Fact]
	public void MusicCrossfadesOverTheFadeDuration()
	{
		Play.ToLobby();
		BPAudioManager audio = Singleton<BingoPop>.Instance.audioManager;
		// Single throws unless exactly one live source has the BGM category in its object name, so
		// the lobby must be playing one music source.
		AudioSource menu = EngineHost.FindAll<AudioSource>().Single(s => s != null && s.gameObject.name.Contains(BPAudioManager.Category.BGM));
		audio.SetBackgroundMusic("Audio/Music/Victory");
		// The new track gets its own source, found as the other BGM-named one.
		AudioSource victory = EngineHost.FindAll<AudioSource>().Single(s => s != null && s != menu && s.gameObject.name.Contains(BPAudioManager.Category.BGM));
		// This runs half the fade in frames; with a 1 s fade and a 0.02 s step, that is 25 frames.
		EngineHost.Frames((int)(audio.DefaultCrossfadeDuration / 2 / EngineHost.FrameStep));
		// Halfway through, both volumes should be near 0.5, and the 0.4 to 0.6 range absorbs the
		// rounding of the frame count.
		Assert.InRange(menu.volume, 0.4f, 0.6f);
		Assert.InRange(victory.volume, 0.4f, 0.6f);
		// A further full duration takes the total to one and a half fades, well past the end.
		EngineHost.Frames((int)(audio.DefaultCrossfadeDuration / EngineHost.FrameStep));
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
		// see, so this checks that the old source was destroyed.
		Assert.True(menu == null);
		Assert.Equal(1f, victory.volume);
	}

	[Fact]
	public void FeedbackIsPostedAndBadInputRefused()
	{
		Play.ToLobby();
		Play.Tap("BDHudOptions");
		Play.Tap("BDOpenFeedback");
		FeedbackWindowView feedback = Play.Find<FeedbackWindowView>();
		Assert.NotNull(feedback);
		feedback.nameInputField.text = "Ann";
		// This address has no dot after the @, which draws the "valid email" prompt below.
		feedback.emailInputField.text = "ann@mail";
		feedback.feedbackInputField.text = "The cards stick.";
		// Only the index is set here; the submit is refused or accepted on the email and text
		// checks.
		feedback.categoryComboBox.SelectedIndex = 4;
		Play.Tap("BDSubmitFeedback");
		Assert.Contains(Prompts(), p => p.Contains("valid email"));
		// A refused submit leaves the feedback window open, so the later submits reuse the same
		// view.
		Assert.True(feedback.gameObject.activeInHierarchy);
		// Each later submit breaks one field at a time, so every prompt comes from a single rule.
		feedback.emailInputField.text = "";
		Play.Tap("BDSubmitFeedback");
		Assert.Contains(Prompts(), p => p.Contains("email is required"));
		feedback.emailInputField.text = "ann@mail.example";
		// A valid email with empty feedback trips only the length check.
		feedback.feedbackInputField.text = "";
		Play.Tap("BDSubmitFeedback");
		Assert.Contains(Prompts(), p => p.Contains("longer than 5"));
		feedback.feedbackInputField.text = "The cards stick.";
		Play.Tap("BDSubmitFeedback");
		// Prompts() lists every open prompt, so each check asks only that some open prompt carries
		// the text.
		Assert.Contains(Prompts(), p => p.Contains("feedback was sent"));
	}

	[Fact]
	public void PromoCodeGrantsItsItemsOnceAndShowsErrors()
	{
		Play.ToLobby();
		InventoryController inventory = Singleton<BingoPop>.Instance.userController.Inventory;
		// Quantities are read before the window opens, so the checks are deltas and do not depend
		// on the saved starting values.
		int cash = inventory.QuantityOfItem("cash");
		int tokens = inventory.QuantityOfItem("tokens");
		Play.Tap("BDHudOptions");
		Play.Tap("BDPromoCodes");
		PromoCodesView promo = Play.Find<PromoCodesView>();
		Assert.NotNull(promo);
		Redeem(promo, "welcome");
		// Redeeming this code opens two share windows, one after the other; each one must appear
		// within Until's limit of 300 and be closed before the next.
		for (int i = 0; i < 2; i++)
		{
			Assert.True(Play.Until(() => Play.Find<ShareWindowView>() != null, 300));
			Close(Play.Find<ShareWindowView>());
		}
		// Together the two grants come to 2500 cash and 20 tokens.
		Assert.Equal(cash + 2500, inventory.QuantityOfItem("cash"));
		Assert.Equal(tokens + 20, inventory.QuantityOfItem("tokens"));
		// The same code in upper case counts as the one already redeemed, so codes match
		// regardless of case.
		Assert.Contains("already redeemed", Redeem(promo, "WELCOME"));
		Assert.Contains("invalid", Redeem(promo, "NOSUCHCODE"));
		Assert.Contains("expired", Redeem(promo, "OLDNEWS"));
		Assert.Contains("can't be used yet", Redeem(promo, "NEXTYEAR"));
		// None of the refused codes changed the cash.
		Assert.Equal(cash + 2500, inventory.QuantityOfItem("cash"));
	}

	// Types the code and presses the window's redeem button (its prefab calls SubmitPromoCode); returns the error shown.
	static string Redeem(PromoCodesView promo, string code)
	{
		// The code is written straight into the input field; no typing events are sent.
		promo.codeInputField.text = code;
		// Only the ClickCall whose target is this window is tapped, which is the redeem button.
		Steps.TapWhere<ClickCall>(c => c.target == promo);
		EngineHost.Frames(Commands.SettleFrames);
		// A hidden error text gives "", so a successful redemption returns the empty string.
		return promo.errorText.gameObject.activeSelf ? promo.errorText.GetTextComponent().text : "";
	}

	[Fact]
	public void PlayGamesSignsOutAndInAndAsksForTheLeaderboards()
	{
		Play.ToLobby();
		Play.Tap("BDHudOptions");
		OptionsWindowView options = Play.Find<OptionsWindowView>();
		UserController user = Singleton<BingoPop>.Instance.userController;
		// The extra key=value arguments go with the tap; here they ask for a logout without the
		// leaderboard screen.
		Play.Tap("BDGooglePlay", "showLeaderboardUI=false", "logout=true");
		Assert.False(user.googleGameServiceInitialized);
		Assert.False(Social.localUser.authenticated);
		Play.Tap("BDGooglePlay", "logout=false", "login=true");
		Assert.True(user.googleGameServiceInitialized);
		Assert.True(Social.localUser.authenticated);
		// Play.Log captures the log written during the tap, and the check only needs this phrase
		// to appear in it.
		Assert.Contains("leaderboards screen asked for", Play.Log(() => Play.Tap("BDGooglePlay", "showLeaderboardUI=true")));
	}

	[Fact]
	public void RateUsAsksTheRatingPrompt()
	{
		Play.ToLobby();
		Play.Tap("BDHudOptions");
		Assert.Contains("rating prompt asked for", Play.Log(() => Play.Tap("BDRateUs")));
	}

	[Fact]
	public void FacebookConnectLinksTheAccountAndReadsItsProfile()
	{
		// Clears the static login state first, so the connection checked below starts from false.
		SignedOut();
		Play.ToLobby();
		Authenticator auth = Singleton<BingoPop>.Instance.authenticator;
		Assert.False(auth.IsFacebookConnected());
		Play.Tap("BDFacebookConnect");
		Assert.True(auth.IsFacebookConnected());
		Assert.Equal(Authenticator.AuthenticationStatus.FacebookAuthenticated, auth.authenticationStatus);
		FacebookUserData me = Singleton<BingoPop>.Instance.userController.facebookUserData;
		// The profile id read into the user data must match the access token's user id.
		Assert.Equal(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, me.id);
		Assert.False(string.IsNullOrEmpty(me.fullName));
	}

	[Fact]
	public void ShareConnectsFirstThenSharesTheLink()
	{
		SignedOut();
		Play.ToLobby();
		// With no session, one share tap must connect to Facebook first and then post the link
		// with the given title.
		string log = Play.Log(() => Play.Tap("BDShare", "title=Win", "imageURL=http://127.0.0.1/share.png"));
		Assert.True(Singleton<BingoPop>.Instance.authenticator.IsFacebookConnected());
		Assert.Contains("Facebook: shared https://links.example/bp \"Win\"", log);
	}

	[Fact]
	public void LanguageSelectSetsAndKeepsTheCultureAndReloads()
	{
		Play.ToLobby();
		LocalizationManager localization = Singleton<BingoPop>.Instance.localizationManager;
		// The culture starts as "en"; the restart check below shows the change is persisted.
		Assert.Equal("en", localization.CurrentCulture());
		string log = Play.Log(() => Play.Tap("BDLanguageSelect", "languageCode=fr"));
		// Choosing a language reloads into the lobby, so every later read goes through the
		// singleton again.
		Assert.True(Play.Until(() => Play.View is LobbySceneController));
		Assert.Equal("fr", Singleton<BingoPop>.Instance.localizationManager.CurrentCulture());
		// The reload must include a successful server query in the captured log.
		Assert.Contains("NDStages)::QueryServer: request successful", log);
		Play.Tap("BDHudOptions");
		Play.Tap("BDPromoCodes");
		// The refused code's error comes back in French, so the window's strings were reloaded
		// along with the culture.
		Assert.Equal("Oups, ce code n'est pas valide. Vérifiez son format et réessayez.", Redeem(Play.Find<PromoCodesView>(), "NOSUCHCODE"));
		EngineHost.Quit();
		// Restarting on the same data path must keep "fr".
		Play.Start("lobby", Play.DataPath);
		EngineHost.Frames(Commands.SettleFrames);
		Assert.Equal("fr", Singleton<BingoPop>.Instance.localizationManager.CurrentCulture());
	}

	[Fact]
	public void QuitApplicationFlushesAndQuits()
	{
		Play.ToLobby();
		// A cash change of 123 is made so that there is something unsent for the quit to flush.
		Singleton<BingoPop>.Instance.userController.Inventory.Transaction("cash", 123, "test", "test");
		int cash = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("cash");
		string inventory = "/users/" + Singleton<BingoPop>.Instance.userController.id + "/inventory";
		Play.Tap("BDQuitApplication");
		// The host records the quit request instead of ending the process, so the test can go on
		// to poll the server.
		Assert.True(EngineHost.QuitRequested);
		// This polls the server's inventory JSON until it holds the local quantity; for example,
		// cash of 1123 must appear as "quantity":1123.
		Assert.True(Play.Until(() => Get(inventory).Contains("\"quantity\":" + cash), 60));
	}

	[Fact]
	public void DebugPanelButtonsChangeThePlayer()
	{
		Play.ToLobby();
		// A development server's address that still reaches the server stand-in (README: the debug panel).
		VelrilixEnvironment<BingoEnvironment>.Instance.serverBaseUrl = "http://dev-a-tunnel@127.0.0.1:" + Play.Port;
		Play.Tap("BDHudOptions");
		OptionsWindowView options = Play.Find<OptionsWindowView>();
		// After the server address change, the panel shows when the options window opens.
		Assert.True(options.debugPanel.activeSelf);
		QADebugPanel panel = options.debugPanel.GetComponent<QADebugPanel>();
		InventoryController inventory = Singleton<BingoPop>.Instance.userController.Inventory;
		int cash = inventory.QuantityOfItem("cash");
		int tokens = inventory.QuantityOfItem("tokens");
		// Each button is found by its ClickCall's method name on this panel and tapped in order.
		foreach (string button in new[] { "Give1kCoins", "Give10Tokens", "SetToAlmostLevel5" })
		{
			Steps.TapWhere<ClickCall>(c => c.target == panel && c.method == button);
		}
		Assert.Equal(cash + 1000, inventory.QuantityOfItem("cash"));
		Assert.Equal(tokens + 1000, inventory.QuantityOfItem("tokens"));
		// The level button sets xp to 1608 rather than adding to it.
		Assert.Equal(1608, inventory.QuantityOfItem("xp"));
		string id = Singleton<BingoPop>.Instance.userController.id;
		// Below its xp, the mid-level button gives xp, the postcards of every stage it names, cherries and coins.
		string log = Play.Log(() => Steps.TapWhere<ClickCall>(c => c.target == panel && c.method == "SetToMidLevelUser"));
		Assert.DoesNotMatch("(?m)^Exception: ", log);
		// The values pair by position with items: tokens come to 1100 over the start, 1000 from
		// the earlier button plus 100 here, and cash to 51000, 1000 plus 50000.
		int[] expected = { 52000, tokens + 1100, cash + 51000, 3, 3, 3, 3, 2, 3, 2 };
		string[] items = { "xp", "tokens", "cash", "puzzle_stage1_complete", "puzzle_stage2_complete", "puzzle_stage3_complete", "puzzle_stage4_complete", "puzzle_stage14_complete", "puzzle_stage15_complete", "puzzle_stage17_complete" };
		Assert.Equal(expected, items.Select(inventory.QuantityOfItem).ToArray());
		// Each item's quantity on the server is polled until all match the local values, within a
		// limit of 600.
		Assert.True(Play.Until(() => items.Select(i => ServerAndDialogs.ServerQuantity(id, i)).SequenceEqual(expected), 600), "not sent to the server");
		// Wiping the data reloads into the lobby.
		Steps.TapWhere<ClickCall>(c => c.target == panel && c.method == "WipeUserData");
		Assert.True(Play.Until(() => Play.View is LobbySceneController));
		EngineHost.Quit();
		Play.Start("lobby", Play.DataPath);
		EngineHost.Frames(Commands.SettleFrames);
		// After wiping, a restart on the same data path passes the splash screen again and gets a
		// new player id.
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Play.View is LobbySceneController));
		Assert.NotEqual(id, Singleton<BingoPop>.Instance.userController.id);
	}

	[Fact]
	public void DebugPanelTogglesSetTheSettingsAndTheCrashButtonCrashes()
	{
		Play.ToLobby();
		BingoEnvironment settings = VelrilixEnvironment<BingoEnvironment>.Instance;
		settings.serverBaseUrl = "http://dev-a-tunnel@127.0.0.1:" + Play.Port;
		Play.Tap("BDHudOptions");
		OptionsWindowView options = Play.Find<OptionsWindowView>();
		QADebugPanel panel = options.debugPanel.GetComponent<QADebugPanel>();
		// The lambda reads the variable panel, so once panel is reassigned below, toggles()
		// returns the reopened window's toggles.
		Func<Toggle[]> toggles = () => new[] { panel.FastCalls, panel.AutoDaubing, panel.Force70Calls, panel.FailedPayments, panel.SwapButton };
		foreach (Toggle toggle in toggles())
		{
			// Each toggle is tapped once, turning it from off to on.
			Steps.TapWhere<Toggle>(t => t == toggle);
		}
		Assert.Equal(new[] { true, true, true, true, true }, new[] { settings.DebugUseForcedCallInterval, settings.DebugAutoDaubing, settings.DebugOverrideNumberOfCalls, settings.DebugFailedPayments, settings.DebugSwapButton });
		Close(options);
		Play.Tap("BDHudOptions");
		// The window is rebuilt when reopened, so its panel must be found again to show that the
		// settings are read back into the toggles.
		panel = Play.Find<OptionsWindowView>().debugPanel.GetComponent<QADebugPanel>();
		Assert.All(toggles(), t => Assert.True(t.isOn));

		// The panel's other toggle shows the global crash button, which stays on the view on top.
		Assert.Null(Play.Find<BDCrashButtonGlobal>());
		// The remaining toggle is the panel's direct child that is not among the five above.
		Steps.TapWhere<Toggle>(t => t.transform.parent == panel.transform && !toggles().Contains(t));
		Close(Play.Find<OptionsWindowView>());
		// Closing the options window leaves the lobby as the view, which the crash button stays
		// over.
		Assert.True(Play.View is LobbySceneController);
		Assert.NotNull(Play.Find<BDCrashButtonGlobal>());
		string log = Play.Log(() => Play.Tap("BDCrashButtonGlobal"));
		Assert.Contains("CRASH THIS PLANE!", log);
		// The crash must show up as its log line, not as an exception.
		Assert.DoesNotMatch("(?m)^Exception: ", log);
		// The crash loop opens eight windows a frame, frame after frame.
		Assert.True(EngineHost.FindAll<ShareWindowView>().Count() > 8 * 100);
	}

	[Fact]
	public void OnlineOnlyWindowClosesWhenOfflineAndCloseClosesThePrompt()
	{
		Play.ToLobby();
		Play.Tap("BDHudOptions");
		Play.Tap("BDPromoCodes");
		Assert.NotNull(Play.Find<PromoCodesView>());
		BingoEnvironment settings = VelrilixEnvironment<BingoEnvironment>.Instance;
		string status = settings.networkStatusUrl;
		settings.networkStatusUrl = "http://127.0.0.1:1/status"; // the network goes away
		// The timer is reset after each URL change, as in the HUD and log-in tests, so that the
		// wait below sees a check against the new address.
		Singleton<BingoPop>.Instance.networkStatusCentre.ResetTimer();
		Assert.True(Play.Until(() => !Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable(), 600));
		EngineHost.Frames(Commands.SettleFrames);
		// Only the online-only promo window closes; the options window beneath it stays.
		Assert.Null(Play.Find<PromoCodesView>());
		Assert.NotNull(Play.Find<OptionsWindowView>());
		Assert.Contains(Prompts(), p => p.Contains("internet connection"));
		// The status URL is restored before the prompt is closed, so the test does not leave the
		// game offline.
		settings.networkStatusUrl = status;
		// The first active generic window is the offline prompt.
		Close(EngineHost.FindAll<GenericWindowView>().First(g => g.gameObject.activeInHierarchy));
		Assert.Empty(Prompts());
		Assert.NotNull(Play.Find<OptionsWindowView>());
	}

	// The lobby's daily bonus and free scratchers buttons (no scene of this version holds them) call these claims.
	[Fact]
	public void DailyBonusAndFreeScratchersAreClaimedOnce()
	{
		// The daily-bonus data set is started directly, so the splash screen has to be passed here
		// instead of by ToLobby.
		Play.Start("daily-bonus");
		EngineHost.Frames(Commands.SettleFrames);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Play.View is LobbySceneController));
		UserController user = Singleton<BingoPop>.Instance.userController;
		InventoryController inventory = user.Inventory;
		int tokens = inventory.QuantityOfItem("tokens");
		int bonus = user.dailyBonusData.GetNumberOfCherriesAvailable();
		// At the start, the full bonus is available.
		Assert.Equal(user.dailyBonusData.MaximumBonus(), bonus);
		// A successful claim returns true, and the settling frames let the tokens arrive.
		Assert.True(user.dailyBonusData.ClaimDailyBonus());
		EngineHost.Frames(Commands.SettleFrames);
		Assert.Equal(tokens + bonus, inventory.QuantityOfItem("tokens"));
		Assert.Equal(0, user.dailyBonusData.GetNumberOfCherriesAvailable());
		// A second claim must grant nothing; its return value is not checked.
		user.dailyBonusData.ClaimDailyBonus();
		Assert.Equal(tokens + bonus, inventory.QuantityOfItem("tokens"));
		int scratchers = user.freeScratchersData.GetNumberOfRewardsAvailable();
		Assert.True(scratchers > 0);
		// Free scratchers follow the same rule: the first claim grants the available count, and a
		// repeat adds nothing.
		user.freeScratchersData.ClaimReward();
		EngineHost.Frames(Commands.SettleFrames);
		Assert.Equal(scratchers, inventory.QuantityOfItem("bingo_scratcher_free"));
		user.freeScratchersData.ClaimReward();
		Assert.Equal(scratchers, inventory.QuantityOfItem("bingo_scratcher_free"));
	}

	[Fact]
	public void HudCounterFollowsTheInventoryAndBannerTheNetwork()
	{
		Play.ToLobby();
		HudItemView hud = ((LobbySceneController)Play.View).iconTokensHud.GetComponent<HudItemView>();
		EngineHost.Frames(2);
		InventoryController inventory = Singleton<BingoPop>.Instance.userController.Inventory;
		inventory.Transaction("tokens", 7, "test", "test");
		// The counter catches up with the inventory within a limit of 300 frames, not at once.
		Assert.True(Play.Until(() => hud.bottomTextMesh.GetTextComponent().text == inventory.QuantityOfItem("tokens").ToString(), 300));
		Assert.False(hud.offlineBanner.activeSelf);
		BingoEnvironment settings = VelrilixEnvironment<BingoEnvironment>.Instance;
		string status = settings.networkStatusUrl;
		settings.networkStatusUrl = "http://127.0.0.1:1/status"; // the network goes away
		Singleton<BingoPop>.Instance.networkStatusCentre.ResetTimer();
		// The banner follows the network: it appears once the status URL fails and goes once the
		// URL is restored.
		Assert.True(Play.Until(() => hud.offlineBanner.activeSelf, 600));
		settings.networkStatusUrl = status;
		Singleton<BingoPop>.Instance.networkStatusCentre.ResetTimer();
		Assert.True(Play.Until(() => !hud.offlineBanner.activeSelf, 600));
	}

	// A player who went on offline from saved data (the login failed) is logged in when the network comes back.
	[Fact]
	public void ComingBackOnlineLogsIn()
	{
		Play.ToLobby();
		string id = Singleton<BingoPop>.Instance.userController.id;
		EngineHost.Quit();
		// The same data path is restarted with the server out of reach, so the player comes from
		// saved data.
		ServerAndDialogs.StartOffline(Play.DataPath);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby offline; view " + Play.View);
		Authenticator auth = Singleton<BingoPop>.Instance.authenticator;
		// Offline, the player is not guest-authenticated.
		Assert.NotEqual(Authenticator.AuthenticationStatus.GuestAuthenticated, auth.authenticationStatus);
		BingoEnvironment settings = VelrilixEnvironment<BingoEnvironment>.Instance;
		settings.serverBaseUrl = "http://127.0.0.1:" + Play.Port; // the network comes back
		// Both the server and the status URL must point at the live port for the network check and
		// the login to succeed.
		settings.networkStatusUrl = settings.serverBaseUrl + "/status";
		Singleton<BingoPop>.Instance.networkStatusCentre.ResetTimer();
		Assert.True(Play.Until(() => auth.authenticationStatus == Authenticator.AuthenticationStatus.GuestAuthenticated, 600));
		// The login keeps the saved player's id rather than creating a new player.
		Assert.Equal(id, Singleton<BingoPop>.Instance.userController.id);
	}

	[Fact]
	public void QueuedWindowsShowOneAtATime()
	{
		Play.ToLobby();
		GenericWindowView first = GenericWindowView.InstantiateGenericWindowView("First", ViewDescriptionHelper.GetView("PromptView"));
		GenericWindowView second = GenericWindowView.InstantiateGenericWindowView("Second", ViewDescriptionHelper.GetView("PromptView"));
		// The first window closes on confirm, so Close taps its confirm button.
		first.SetAutoCloseOnConfirm(true);
		DialogController.ShowInQueue(first, "test");
		DialogController.ShowInQueue(second, "test");
		EngineHost.Frames(Commands.SettleFrames);
		// Queued windows open in order: the first is shown and the second waits.
		Assert.True(first.view.dialog.activeSelf);
		Assert.False(second.view.dialog.activeSelf);
		Close(first);
		// After the first closes, only the second window's prompt is open.
		Assert.Equal(new[] { "Second" }, Prompts());
		Assert.True(second.view.dialog.activeSelf);
	}

	// The back key closes the top window.
	[Fact]
	public void BackKeyClosesTheTopWindow()
	{
		Play.ToLobby();
		GenericWindowView window = GenericWindowView.InstantiateGenericWindowView("Back", ViewDescriptionHelper.GetView("PromptView"));
		DialogController.ShowInQueue(window, "back-key");
		EngineHost.Frames(Commands.SettleFrames);
		Assert.True(window.view.dialog.activeSelf);
		// Escape is the back key here.
		Commands.Run("key Escape");
		// The window may be destroyed or only hidden; either way it counts as closed.
		Assert.True(window == null || !window.view.dialog.activeSelf);
	}

	// The standard card select's rules tab (a WindowStateButtonDelegate) shows the window's rules state in place of
	// its first one; the back button shows the first again. (The stage list keeps only high-stakes stages, so the stage
	// takes the standard mode, as in Steps.ToBingoCardSelect.)
	[Fact]
	public void CardSelectTabSwitchesTheStateShown()
	{
		Play.ToLobby("standard-mode");
		// The stage's mode is set before the tap so that the stage opens the standard card select.
		Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage1").modeKey = "classic_1";
		Play.Tap("StageView");
		WindowStateController states = Steps.Shown<CardSelectView>().windowStateController;
		WindowState first = states.currentState;
		// Only the state button tied to this controller is tapped.
		Steps.TapWhere<WindowStateButtonDelegate>(b => b.stateController == states);
		Assert.Equal("rules", states.currentState.stateName);
		Assert.True(states.currentState.gameObject.activeInHierarchy);
		Assert.NotNull(states.currentState.windowState);
		Assert.False(first.gameObject.activeSelf);
		Steps.TapWhere<BDWindowStateControllerBackButton>(b => b.controller == states);
		// The back button restores the very state object that was shown first, not a copy of it.
		Assert.Equal(first, states.currentState);
		Assert.True(first.gameObject.activeSelf);
	}

	// Taps the close button that closes this window (its confirm button, where the window closes on confirm).
	static void Close(DialogController window)
	{
		// The index counts only active close buttons, in FindAll order, and "#n" taps the nth of
		// them; if no button belongs to this window's view, FindIndex gives -1.
		Play.Tap("BDCloseButton#" + EngineHost.FindAll<BDCloseButton>().Where(c => c.gameObject.activeInHierarchy).ToList().FindIndex(c => c.dialogView == window.view));
	}

	// No social session left from an earlier run in this process (the sign-in stand-in's and the login's static state).
	static void SignedOut()
	{
		Facebook.Unity.FB.LogOut();
		Authenticator.facebookId = null;
	}

	// The server stand-in's answer to a GET.
	static string Get(string path)
	{
		using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
		{
			// .Result waits for the response, and GetStringAsync throws on a non-success status,
			// which fails the poll in the test that calls it.
			return http.GetStringAsync("http://127.0.0.1:" + Play.Port + path).Result;
		}
	}

	static string[] Prompts()
	{
		// The null check drops destroyed windows, and a window counts as a prompt only while both
		// its object and its dialog are active.
		return EngineHost.FindAll<GenericWindowView>().Where(g => g != null && g.gameObject.activeInHierarchy && g.view.dialog.activeSelf).Select(g => g.messageLabel.GetTextComponent().text).ToArray();
	}

	// BDExit, BDTopBarDismiss and BDQuitConfirm reach the round through gameController.gameSceneController,
	// which only the older bingo round's scene sets (the slots data set has its short call interval): there BDExit
	// puts the top bar in its quit state, BDTopBarDismiss goes back to the state under it, and BDExit then
	// BDQuitConfirm leave the round for the lobby.
	[Fact]
	public void ExitThenQuitConfirmLeavesTheRound()
	{
		// This uses the slots data set with the argument 2, and the round is entered through the
		// shared steps.
		Steps.ToBingoCardSelect("slot-tokens", 2);
		Steps.PlayIntoBingoRound();

		TopBarController topBar = Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController;
		// The state before BDExit is stored, so the dismiss can be checked against it.
		TopBarController.State before = topBar.state;
		Play.Tap("BDExit");
		Assert.Equal(TopBarController.State.Quit, topBar.state);
		Play.Tap("BDTopBarDismiss");
		Assert.Equal(before, topBar.state);
		Play.Tap("BDExit");
		Play.Tap("BDQuitConfirm");
		// The quit confirm leaves the round for the lobby within Until's limit.
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby after quitting; view " + Play.View);
	}
}
