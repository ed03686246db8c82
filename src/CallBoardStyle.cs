/*
 * Fixed layout values for the call board: logo offset and scale, fonts for normal, called and
 * highlighted numbers in full and mini sizes, plus number offsets and column spacing.
 */
using UnityEngine;

public class CallBoardStyle
{
    //logo
    public Vector3 logoOffset;
    public Vector3 logoScale;
    
    //normal balls
    public FontSpecifier fontSpecifierNormal;
    public FontSpecifier fontSpecifierCalled;
    public FontSpecifier fontSpecifierHighlighted;

	//mini balls
	public FontSpecifier fontSpecifierNormalMini;
	public FontSpecifier fontSpecifierCalledMini;
	public FontSpecifier fontSpecifierHighlightedMini;

	//---------------
	//number offset
	//---------------
	public Vector3 NumberOffset(float numberOfColumns)
	{
		//not best practice, but need one particular case overridden.
		if (numberOfColumns == 4f)
		{
			// Only a four-column board gets a horizontal shift of 0.13; every other count gets
			// none. Exact comparison works here because 4f is a whole number.
			return new Vector3(0.13f, 0.0f, 0.0f);
		}

		return Vector3.zero;
	}

	//---------------
	//column spacing
	//---------------
	public float ColumnSpacing()
	{
		return 0.255f;
	}
    
    public Vector3 NumberOffsetMini()
    {
		return Vector3.zero;
    }
    
    
    public float ColumnSpacingMini()
    {
        return 0.25f;
    }
}
