/*
 * Floats a "+N xp" label up from a card cell and fades it. The text starts half a cell height
 * above the centre and moves to 1.5 cell heights. For example, a cell 100 high gives a move from
 * 50 to 150. parent must carry a CardCellView, which supplies the row and column.
 */
using UnityEngine;

public class RVDaubXp
{
    public static void Visualize(GameObject parent, ContextualGameRewardDataElement reward)
    {
        StageData stage = GameController.CurrentStage();
            
        CardCellView cardCell = parent.GetComponent<CardCellView>();

        GameObject xpTextGO = AnimatedText.TextObject("+" + reward.quantity + " " + LM.Text("BP#xp"), stage.style.fontSpecifierXpReward);
        xpTextGO.transform.SetParent(parent.transform, false);
        xpTextGO.transform.localPosition = new Vector3(0.0f, stage.CellHeight(cardCell.row, cardCell.column) / 2.0f, 0.0f);
        AnimatedText.FloatAndFade(xpTextGO, new Vector3(0.0f, stage.CellHeight(cardCell.row, cardCell.column) * 1.5f, 0.0f), 0.8f);
    }
}
