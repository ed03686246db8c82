/*
 * Shows the build version and the current user id on two lines in the attached BPText, refreshing
 * whenever the culture changes. The observer is removed on destroy if the app singleton still
 * exists.
 */
using UnityEngine;

[RequireComponent(typeof(BPText))]
public class VersionTextLabel: MonoBehaviour {
    private void Start() {
        Singleton<BingoPop>.Instance.localizationManager.AddCultureObserver(RefreshText);
        RefreshText();
    }

    private void OnDestroy() {
        if (Singleton<BingoPop>.Instance != null) {
            Singleton<BingoPop>.Instance.localizationManager.RemoveCultureObserver(RefreshText);
        }
    }

    private void RefreshText() {
        gameObject.GetComponent<BPText>().SetText(string.Format("Solitaire Wild Version {0}", VelrilixSettings.BuildVersion) + "\n" + string.Format("User ID: {0}",
            Singleton<BingoPop>.Instance.userController.id));
    }
}
