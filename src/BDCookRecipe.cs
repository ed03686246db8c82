// The game's cook button (missing from the first commit): cooks the named recipe, taking its reagents from
// the inventory and giving its rewards, when the player holds enough of each reagent.
using UnityEngine;

public class BDCookRecipe : ButtonDelegate
{
	public string recipeName;

	protected RecipeData recipeData;

	public override void OnClick()
	{
		Cook();
	}

	// True when the recipe was cooked.
	protected virtual bool Cook()
	{
		recipeData = Singleton<BingoPop>.Instance.userController.recipes.GetRecipe(recipeName);
		if (recipeData == null)
		{
			return false;
		}
		return Singleton<BingoPop>.Instance.userController.recipes.CookRecipe(recipeData);
	}
}
