/*
 * Holds parsed seasonal themes, keyed by theme name, for NDThemes.
 */
using System.Collections.Generic;

public class NDThemesStore : NetworkDataStore
{
    public Dictionary<string, ThemeData> themes = new Dictionary<string, ThemeData>();
}
