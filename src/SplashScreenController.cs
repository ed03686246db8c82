/*
 * Tracks the splash screen's lifecycle in a State value published through a KVNotifier. Initialize
 * sets Loading, LoadContent sets FinishedLoading and starts the menu music, and GoToLobby sets
 * EnteringGame. GoToLobby ignores calls once the state is EnteringGame and can be blocked by an
 * offline check. OnAuthChange sends login analytics for changes in authentication status.
 */
using Velrilix.Framework;

public class SplashScreenController : BaseController
{
    public enum KV
    {
      State
    }

    public enum State
    {
        Loading,
        FinishedLoading,
        EnteringGame,
        NotAuthenticated
    }

    public const string menuMusic = "Audio/Music/MenuMusic";

    public KVNotifier kv = new KVNotifier();

    private State _state;
    public State state
    {
        get { return _state; }
        set
        {
            // Setting the value through UpdateKV lets observers of KV.State be notified of each
            // change.
            kv.UpdateKV(this, KV.State, ref _state, value);
        }
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        
    }

    public override void Initialize()
    {
      base.Initialize();

      state = State.Loading;
    }

    public override void LoadContent()
    {
      base.LoadContent();

      state = State.FinishedLoading;
        
      Singleton<BingoPop>.Instance.audioManager.SetBackgroundMusic(menuMusic);
    }

    public void GoToLobby(bool animated)
    {
      if (state != State.EnteringGame)
      {
        // When the block dialog is shown, the state stays unchanged, so a later call can try
        // again.
        if (EnforceBlockForOldInventory()){
          return;
        }
        state = State.EnteringGame;
        Singleton<BingoPop>.Instance.viewStackController.SetRootViewController("LoadingView", animated);
      }
    }

  private bool EnforceBlockForOldInventory()
  {
    // Looks for this user's inventory file among the files in the persistent data folder; with no
    // user id, the search is skipped and counts as not found.
    string[] array = VelrilixDirectory.GetFiles(FileHelper.PersistentPath());
    bool bMultiName = false;
    if (!string.IsNullOrEmpty(Singleton<BingoPop>.Instance.userController.id)){
        string InventoryName = InventoryController.GetFileName(Singleton<BingoPop>.Instance.userController.id);
        foreach (string name in array)
        {
          if (name == InventoryName)
          {
            bMultiName = true;
            break;
          }
        }
    }
    
    // The offline dialog blocks entry only when no inventory file was found and the network is
    // unavailable; a found file or an available network lets entry continue.
    if (!bMultiName && !Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
    {
      GenericWindowView one = GenericWindowView.InstantiateGenericWindowView(
       "BP#We're sorry, but you must have an internet connection just this once. Sorry for the inconvenience.",
       ViewDescriptionHelper.GetView("EnforceBlockForOldInventory"),
       "Sprites/Icons/iconNoConnection",
       false,
       true,
       "BP#OK");
      one.SetAutoCloseOnConfirm(true);
      one.Show();

      return true;
    }
    
    return false;
  }

    private void OnAuthChange(object sender, object key, Authenticator.AuthenticationStatus value, Authenticator.AuthenticationStatus oldValue)
    {
      LogLogin(value);        
        VelrilixDebug.Log("SplashScreenController::OnAuthChange: authentication changed " + value);
    }

    private void LogLogin(Authenticator.AuthenticationStatus value)
    {
      // Each handled status sends two login events tagged as coming from the splash screen; other
      // statuses send nothing.
      switch(value)
      {
        case Authenticator.AuthenticationStatus.FacebookAuthenticated:
          AnalyticsLogger.Create("login", "user_login_success").EventData("from", "splash").Send();
          AnalyticsLogger.Create("login", "login_login_success").EventData("from", "splash").Send();
          break;
        case Authenticator.AuthenticationStatus.FailedAuthentication:
          AnalyticsLogger.Create("login", "user_login_failure").EventData("from", "splash").Send();
          AnalyticsLogger.Create("login", "login_facebook_failure").EventData("from", "splash").Send();
          break;
        case Authenticator.AuthenticationStatus.GuestAuthenticated:
          AnalyticsLogger.Create("login", "user_login_success").EventData("from", "splash").Send();
          AnalyticsLogger.Create("login", "login_guest_success").EventData("from", "splash").Send();
          break;
      }
    }
}
