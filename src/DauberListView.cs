/*
 * Lists the dauber store products, fetching them once from the store and caching them. It turns on
 * asynchronous list building before the base Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class DauberListView : ListView {

    List<object> products;

    protected override void Start()
    {
        asynchronousListBuild = true;
        base.Start();
    }

    public override List<object> GetList()
    {
        if (products == null)
        {
            products = ListHelper.CastToObjectList(Singleton<BingoPop>.Instance.userController.store.GetDauberProducts());
        }
        
        return products;
    }

    public override string PrefabPath()
    {
        return "Prefabs/LobbyView/Store/DauberListViewItem";
    }
	
}
