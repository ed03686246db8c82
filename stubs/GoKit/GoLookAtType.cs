// Stand-in for the GoKit tween library: where a path tween turns its target to look (the files only pass None).
public enum GoLookAtType
{
	None
}
