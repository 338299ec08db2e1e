using System.Collections.Generic;
using Eclipse.Logbook.Types;
namespace Eclipse.Logbook.Core.View.DutyGridView
{
	/// <summary>
	/// Duty setting stack.
	/// </summary>
	/// <remarks>
	/// This kind of stack removes duty settings in LIFO order. Settings pushed while grouping 
	/// is active are kept together in one group, which is removed from the stack once its 
	/// last setting has been popped.
	/// </remarks>
	public class DutyMomentStack
	{
		private Stack<Stack<DutyMoment>> stack;
		private Stack<DutyMoment> commandList;
		private bool grouping;
		public DutyMomentStack()
		{
			stack = new Stack<Stack<DutyMoment>> ();
		}

		/// <summary>
		/// Outside a group each push becomes its own one-item group. After GroupStart, pushes share
		/// the group opened by the first of them until GroupFinish.
		/// </summary>
		public void Push (DutyMoment dutySetting)
		{
			if (commandList == null) {
				commandList = new Stack<DutyMoment> ();
				stack.Push (commandList);
			}
			commandList.Push (dutySetting);
			if (!grouping) {
				commandList = null;
			}
		}

		public DutyMoment Pop ()
		{
			// EndOfGroup is true when this pop empties its group, which is then dropped. Count
			// counts groups, not moments. An empty stack throws InvalidOperationException.
			EndOfGroup = stack.Peek ().Count == 1;
			return (EndOfGroup ? stack.Pop () : stack.Peek ()).Pop ();
		}

		public int Count
		{
			get{ return stack.Count;}
		}

		public void Clear()
		{
			stack.Clear ();
		}

		public void GroupStart()
		{
			grouping = true;
		}

		public void GroupFinish()
		{
			grouping = false;
			commandList = null;
		}

		public bool EndOfGroup {get; private set;}

		public DutyMoment Peek()
		{
			return stack.Peek ().Peek ();
		}
	}
}
