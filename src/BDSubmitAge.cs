/*
 * Button that counts an age-setting attempt, then submits the chosen age to the window.
 */
using UnityEngine;

public class BDSubmitAge : ButtonDelegate
{
    public ConfirmAgeWindowView confirmAgeWindowView;

    public override void OnClick()
    {
        Singleton<BingoPop>.Instance.googlePlayFileController.IncrementTriedSetAge();
        confirmAgeWindowView.SubmitAge();
    }
}
