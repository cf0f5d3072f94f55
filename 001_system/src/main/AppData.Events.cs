using System.Collections.Generic;
using bririlin.unity.form;

namespace main
{
	/// <summary>
	/// Story events (their texts in res/data/event.tsv) and the progress flags. Both are kept
	/// in the game save.
	/// </summary>
	public partial class AppData
	{
		private int flags_;
		private HashSet<int> events_ = new HashSet<int>();
		private string[] eventTexts_ = LoadTexts("event");
		/// <summary>The dialogs of the events run since the last frame began, not yet shown.</summary>
		private List<FormBase> eventForms_ = new List<FormBase>();

		/// <summary>Turns progress flag bits on.</summary>
		public void On(int flags)
		{
			flags_ |= flags;
		}

		public bool Check(int flag)
		{
			return (flags_ & flag) != 0;
		}

		public bool CheckAlreadyEvent(int id)
		{
			return events_.Contains(id);
		}

		/// <summary>Runs a story event: marks it as seen and shows its text, with &lt;0&gt; filled by arg, over the screen its caller opens (PushEvents).</summary>
		public void ExecEvent(int id, string arg, object extra)
		{
			EndEvent(id);
			if (id < eventTexts_.Length && !string.IsNullOrEmpty(eventTexts_[id])) {
				eventForms_.Add(new DialogForm(LibraryFormBase.DIALOG_MESSAGE, "", form.MyFormBase.LT(eventTexts_[id], arg), null));
			}
		}

		/// <summary>At a frame's start, once the top screen has started, shows the events' dialogs over it.</summary>
		public void PushEvents()
		{
			if (!form.FormManager.GetInstance().IsFormChanging()) {
				eventForms_.ForEach(f => Push(f));
				eventForms_.Clear();
			}
		}

		/// <summary>Marks an event as seen without showing it.</summary>
		public void EndEvent(int id)
		{
			events_.Add(id);
		}
	}
}
