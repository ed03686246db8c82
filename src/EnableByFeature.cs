/*
 * Shows or hides a GameObject on Awake according to a named feature flag from the user controller.
 * reversed inverts the result, and an empty feature name hides the object whatever reversed says.
 */
using UnityEngine;

public class EnableByFeature : MonoBehaviour
  {
    public string featureName;
    public bool reversed;
    public GameObject objectToEnable;

    private void Awake()
    {
      this.EnableObjectBasedOnFeature();
    }

    public void EnableObjectBasedOnFeature()
    {
      if (this.objectToEnable == null)
        return;
      if (string.IsNullOrEmpty(this.featureName))
      {
        this.objectToEnable.SetActive(false);
      }
      else
      {
        bool active = BingoPop.Instance.userController.features.IsFeatureEnabled(this.featureName);
        // XOR: with reversed set, an enabled feature hides the object and a disabled one shows it.
        this.objectToEnable.SetActive(this.reversed ^ active);
      }
    }
  }
