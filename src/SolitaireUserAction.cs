using System.Collections.Generic;

public class SolitaireUserAction
{
	/// <summary>
	/// Stores a stack of actions so the controller can undo each one individually if necessary.
	/// Simple user pattern to create more efficent undoing of discarded groups.
	/// </summary>
	public Stack<SolitaireUndoableAction> actions = new Stack<SolitaireUndoableAction>();
}
