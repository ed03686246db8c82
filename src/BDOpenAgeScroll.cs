/*
 * Button that opens the age picker's scroll list.
 */
using UnityEngine;

public class BDOpenAgeScroll : ButtonDelegate
{
    public ConfirmAgeWindowView confirmAgeWindowView;

    public override void OnClick()
    {
        confirmAgeWindowView.ageScrollContainer.SetActive(true);
    }
}
