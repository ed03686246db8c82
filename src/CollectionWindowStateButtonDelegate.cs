/// <summary>
/// Handles taps on the collection button, looking up the stage from the collection section's
/// current theme, so that section must already have seen a theme change. Postcard stages always
/// open the window state through the base click. Other stages open it only when unlocked. Locked
/// stages show a message chosen by unlock type: level, postcard star count, or a general lock.
/// </summary>
public class CollectionWindowStateButtonDelegate : WindowStateButtonDelegate
{
    public CardSelectCollectionSection collectionSection;

    public override void OnClick()
    {
        Singleton<BingoPop>.Instance.audioManager.PlaySound("Audio/Menu/buttonPress3");
        var stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(collectionSection.currentTheme);

        if (stage.collectionMode == "collection_mode_postcard")
        {
            base.OnClick();
        } 
        else if (stateController != null && collectionSection != null)
        {
            if(stage.IsStageUnlocked())
            {
                base.OnClick();
            }
            else   
            if (stage.unlockType == "level")
            {
                UnlockWarningHelper.ShowHigherLevelRequiredMessage("BP#You must be a higher level to access this feature!", true);
            }
            else
            if (stage.unlockType == "postcard_star_count")
            {
                UnlockWarningHelper.ShowMorePostcardStarsRequiredMessage("You must have more stars to access this feature!", true);
            }
            else
            {
                UnlockWarningHelper.ShowHigherLevelRequiredMessage("This feature is locked at this time", true);
            }
        }
    }
}
