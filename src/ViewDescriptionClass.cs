// The game's window classes (missing from the first commit): what kind of window a ViewDescription names.
public enum ViewDescriptionClass
{
	eViewGeneral,
	eViewStore,
	eViewWarning
}
