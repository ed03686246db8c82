/*
 * Shows a 300 by 100 tooltip above this button with the power-up's description, positioned against
 * this button's rect.
 */
using UnityEngine;
using UnityEngine.UI;


public class BDShowPowerUpTooltip : ButtonDelegate {
    public PowerUpQuantityView powerUpQuantityView;

    public override void OnClick() {
		Tooltip t = Tooltip.InstantiateTooltip(new Vector2(300,100));
		t.direction = Tooltip.Direction.Above;
		t.text = powerUpQuantityView.GetPowerUpData().Description(true);
		t.AdjustPosition(this.GetRectTransform());
	}

}
