/// <summary>
/// A window controller whose static factory loads a fixed store prefab with the
/// "ProcessingTransctionView" view description and returns it without further setup.
/// </summary>
public class ProcessingTransactionWindowView : WindowController {

    const string Prefab = "Prefabs/LobbyView/Store/ProcessingTransactionWindowView";

    public static ProcessingTransactionWindowView InstantiateWindowView()
    {
        ProcessingTransactionWindowView popupController;
        popupController = (ProcessingTransactionWindowView)WindowController.InstantiateWindowView(Prefab, ViewDescriptionHelper.GetView("ProcessingTransctionView"));
        return popupController;
    }
}
