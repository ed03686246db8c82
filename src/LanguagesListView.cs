/*
 * Supplies the language list data: one LanguageData per selectable culture, using the key as the
 * code and the value as the display name. The data is returned as plain objects, along with the
 * item prefab path.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguagesListView : ListView {
    public class LanguageData {
        public string languageCode;
        public string displayName;
    }

    override public List<object> GetList() {
        var data = new List<LanguageData>();

        foreach(var kvp in Singleton<BingoPop>.Instance.localizationManager.SelectableCultures()) {
            data.Add(new LanguageData() {
                languageCode = kvp.Key,
                displayName = kvp.Value
            });
        }

        return ListHelper.CastToObjectList(data);
    }

    override public string PrefabPath() {
        return "Prefabs/LobbyView/LanguageListItem";
    }
}
