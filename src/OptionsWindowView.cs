/*
 * Options window. The factory turns the debug panel on only for override or dev/staging server
 * URLs. Start sets the promo codes button, the Google Play and Game Center rows, the accounts
 * section, the language buttons and the Facebook section from game settings, feature flags and
 * build platform. Each connection setter activates exactly one of the four connected/disconnected
 * element groups. SetLanguageButtons creates one button per selectable culture in the grid and
 * sizes the panel to fit the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;


public class OptionsWindowView : WindowController
{
    private const string PrefabPath = "Prefabs/LobbyView/OptionsWindowView";
    private const string LanguageButtonPrefabPath = "Prefabs/LobbyView/Options/LanguageBPButton";
 
    public GameObject debugGridView;
    public GameObject debugPanel;
    public GameObject RateUsButton;
    public GameObject languagesGridView;
    public GameObject languagesPanel;

    public GameObject googlePlayRow;
    public GameObject googlePlayConnectedElements;
    public GameObject googlePlayDisconnectedElements;

    public GameObject appleGameCenterRow;
    public GameObject appleGameCenterConnectedElements;
    public GameObject appleGameCenterDisconnectedElements;

    public GameObject restorePurchasesButton;
    public GameObject promoCodesButton;

    public GameObject accountsSection;

    public GameObject facebookSection;

    /// <summary>
    /// When true, this static flag passes both debug gates regardless of the server URL or the
    /// DisableDebug key.
    /// </summary>
    public static bool overrideDebugBuild = false;

    public static OptionsWindowView InstantiateWindowView()
    {
        OptionsWindowView optionsWindow = (OptionsWindowView)InstantiateWindowView(
                                                                  PrefabPath,
                                                                  ViewDescriptionHelper.GetView("OptionsView"),
                                                                  -1);
        
        // The panel starts hidden; only CreateDebugPanel turns it on.
        optionsWindow.debugPanel.SetActive(false);

        // The panel has to pass two gates: this URL check and IsStagingBuild. A URL containing
        // dev-a-tunnel passes both. One containing only dev-b-tunnel passes here but fails
        // IsStagingBuild, so the panel stays hidden. Any DisableDebug key blocks this path unless
        // overrideDebugBuild is set.
        if (overrideDebugBuild ||
            (!PlayerPrefs.HasKey("DisableDebug") &&
              (VelrilixEnvironment<BingoEnvironment>.Instance.serverBaseUrl.Contains("dev-a") ||
               VelrilixEnvironment<BingoEnvironment>.Instance.serverBaseUrl.Contains("dev-b-tunnel"))))
        {
            optionsWindow.CreateDebugPanel();
        }

        return optionsWindow;
    }

    public static bool IsStagingBuild()
    {
        return overrideDebugBuild ||
               (VelrilixEnvironment<BingoEnvironment>.Instance.serverBaseUrl.Contains("staging")
               || VelrilixEnvironment<BingoEnvironment>.Instance.serverBaseUrl.Contains("dev-a-tunnel"));
    }

    public void CreateDebugPanel()
    {
      if (!IsStagingBuild())
        return;

        debugPanel.SetActive(true);
    }

    public override void Start()
    {
        base.Start();

        // The button stays off unless EnablePromoCodes parses to a positive integer. A missing or
        // non-numeric setting leaves it hidden.
        if (promoCodesButton != null)
        {
            promoCodesButton.SetActive(false);
            if (Singleton<BingoPop>.Instance != null && 
                Singleton<BingoPop>.Instance.userController.gameSettings != null)
            {
                string enablePromoCodesSetting = Singleton<BingoPop>.Instance.userController.gameSettings.GetSetting("EnablePromoCodes");
                int enablePromoCodesInt = 0;
                bool parsed = Int32.TryParse(enablePromoCodesSetting, out enablePromoCodesInt);
                if (parsed && enablePromoCodesInt > 0)
                {
                    promoCodesButton.SetActive(true);
                }
            }
        }

        // Non-Amazon builds show the Google Play row and hide the Game Center row.
        if (!VelrilixSettings.BuildPlatformAmazon)
        {
            googlePlayRow.SetActive(true);
            appleGameCenterRow.SetActive(false);            
        }

        // Amazon builds hide both rows. Otherwise, the Google elements show as connected only when
        // the game service is initialized and the social local user is authenticated.
        if (VelrilixSettings.BuildPlatformAmazon)
        {
            googlePlayRow.SetActive(false);
            appleGameCenterRow.SetActive(false);

        } else if (Singleton<BingoPop>.Instance.userController.googleGameServiceInitialized
                   && Social.localUser.authenticated)
        {
            SetGoogleConnection(true);
        } else {
            SetGoogleConnection(false);
        }

        // With the restore button switched off here, the accounts section hides whenever the promo
        // codes button is also inactive.
        restorePurchasesButton.SetActive(false);
        if (!restorePurchasesButton.activeSelf && !promoCodesButton.activeSelf)
        {
            accountsSection.SetActive(false);
        }

        // Language buttons are built only when the use_localization feature is enabled; otherwise
        // the whole panel is hidden.
        if (Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled("use_localization")) {
            SetLanguageButtons();
        } else {
            languagesPanel.SetActive(false);
        }

        if (facebookSection != null) {
            // The section shows only while Facebook is not connected, and its login component is
            // given this window's view.
            facebookSection.SetActive(!Singleton<BingoPop>.Instance.authenticator.IsFacebookConnected());
            if (facebookSection.activeSelf) {
                var facebookLogin = facebookSection.GetComponentInChildren<FacebookLogin>();
                if (facebookLogin != null) {
                    facebookLogin.dialogView = this.view;
                }
            }
        }
    }

    public void SetAppleGameCenterConnection(bool connected)
    {
        if (connected)
        {
            appleGameCenterConnectedElements.SetActive(true);
            appleGameCenterDisconnectedElements.SetActive(false);
            googlePlayConnectedElements.SetActive(false);
            googlePlayDisconnectedElements.SetActive(false);
        } else
        {
            appleGameCenterConnectedElements.SetActive(false);
            appleGameCenterDisconnectedElements.SetActive(true);
            googlePlayConnectedElements.SetActive(false);
            googlePlayDisconnectedElements.SetActive(false);
            // Disconnecting also hides the whole Game Center row.
            appleGameCenterRow.SetActive(false);
        }
    }

    public void SetGoogleConnection(bool connected)
    {
        if (connected)
        {
            appleGameCenterConnectedElements.SetActive(false);
            appleGameCenterDisconnectedElements.SetActive(false);
            googlePlayConnectedElements.SetActive(true);
            googlePlayDisconnectedElements.SetActive(false);
        } else
        {
            appleGameCenterConnectedElements.SetActive(false);
            appleGameCenterDisconnectedElements.SetActive(false);
            googlePlayConnectedElements.SetActive(false);
            googlePlayDisconnectedElements.SetActive(true);
        }
    }

    public void SetLanguageButtons() {
        // This list is only counted, to work out the row count below.
        List<LanguageData> languageList = new List<LanguageData>();

        foreach(var kvp in Singleton<BingoPop>.Instance.localizationManager.SelectableCultures()) {
            languageList.Add(new LanguageData() {
                languageCode = kvp.Key,
                displayName = kvp.Value
            });

            // Each button is a new prefab instance; its delegate gets the culture key, and it is
            // parented into the grid with its scale reset to 1.
            var languageButtonPrefab = (GameObject)Instantiate(Resources.Load(LanguageButtonPrefabPath));
            var languageButton = languageButtonPrefab.GetComponent<BPUIButton>();

            var selectDelegate = languageButtonPrefab.GetComponent<BDLanguageSelect>();
            selectDelegate.languageCode = kvp.Key;
            // Arabic names go through LM.FixArabic.
            if (kvp.Key == "ar") {
                languageButton.SetText(LM.FixArabic(kvp.Value, true), false);
            } else {
                languageButton.SetText(kvp.Value, false);
            }
            
            languageButton.gameObject.transform.SetParent(languagesGridView.transform);
            languageButton.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        var languagesGridLayoutGroup = languagesGridView.GetComponent<GridLayoutGroup>();
        var languagesGridViewStartPosition = languagesGridView.GetRectTransform().anchoredPosition;

        var languageVertPos = (int)languagesGridViewStartPosition.y;
        var languageButtonHeight = (int)languagesGridLayoutGroup.cellSize.y;
        var languageButtonVertSpacing = (int)languagesGridLayoutGroup.spacing.y;
        var languageColumnCount = languagesGridLayoutGroup.constraintCount;
        // Rows round up: 7 languages over 2 columns gives 4 rows.
        var languageRowCount = Mathf.CeilToInt((float)languageList.Count / (float)languageColumnCount);

        // The height covers the grid's vertical offset, each row with its spacing, and one extra
        // gap. For example, y of -40, cells of 60, spacing of 10 and 4 rows give 40 + 70*4 + 10 =
        // 330.
        languagesPanel.GetComponent<LayoutElement>().minHeight = 
            Mathf.Abs(languageVertPos) 
            + (languageButtonHeight + languageButtonVertSpacing) * languageRowCount 
            + languageButtonVertSpacing;
    }

    public class LanguageData
    {
        public string languageCode;
        public string displayName;
    }
}
