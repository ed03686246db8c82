/*
 * Button that selects its age entry, then closes the scroll list.
 */
using UnityEngine;

public class BDSelectAge : ButtonDelegate
{
    public AgeView ageView;

    public override void OnClick()
    {
        ageView.SelectAge();

        ageView.confirmAgeWindowView.ageScrollContainer.SetActive(false);
    }
}
