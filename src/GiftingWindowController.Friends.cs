/*
 * Holds the sprite paths for the gift-sent, gift-unsent and warning icons that the gifting dialogs
 * use.
 */
using fastJSON;

/// Friends list, state
public partial class GiftingWindowController : WindowController {
  public const string FriendIconSent = "Sprites/Dialogs/Modals/sentGift";
  public const string FriendIconUnsent = "Sprites/Dialogs/Modals/uhOh";
  public const string WarningIconName = "Sprites/Dialogs/Modals/somethingWentWrong";
}
