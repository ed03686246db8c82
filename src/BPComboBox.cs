/*
 * Immediate-mode GUI dropdown for use inside OnGUI. A left mouse release on the label opens it.
 * The open list covers the label from its top edge, one row per entry, so 3 entries of height 20
 * make a box 60 high. The list closes once GUI.changed reports a pick.
 */
using UnityEngine;

public class BPComboBox
{
	public static void List( Rect position, ref bool showList, ref int listEntry, string[] list, GUIStyle listStyle, GUIStyle backgroundStyle) 
	{ 
		if (Event.current.button == 0 && Event.current.type == EventType.MouseUp && position.Contains (Event.current.mousePosition)) 
		{
			if(!showList)
			{
				showList = true;
			}
		}
		
		GUI.Label( position, new GUIContent(list[listEntry].ToString()), listStyle); 
		
		
		
		if (showList) 
		{
			Rect listRect = new Rect( position.x, position.y, position.width, position.height * list.Length); 
			
			GUI.color = new Color( 0.9f, 0.9f, 0.9f);
			GUI.Box (listRect,"", backgroundStyle);
			GUI.color = Color.white;
			
			listEntry = GUI.SelectionGrid( listRect, listEntry, list, 1, listStyle); 
			if (GUI.changed) showList = false; 
		} 
	} 
}
