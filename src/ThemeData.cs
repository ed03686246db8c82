// The game's seasonal theme (missing from the first commit): its name, when it runs and its theme values
// by key.
using System;
using System.Collections.Generic;

public class ThemeData
{
	public string name;
	public DateTime start;
	public DateTime end;
	public Dictionary<string, string> themeDictionary = new Dictionary<string, string>();
}
