using System;
using System.Runtime.InteropServices;

namespace renviZa
{
	/// <summary>
	/// The control's event interface, which its connection point calls on every sink.
	/// </summary>
	[Guid( "c6df08ef-18c2-4366-90e7-e11fd03bcbad" )]
	public interface __TodayScreen
	{
		void Action();
		void ViewChange();
	}

	public delegate void __TodayScreen_ActionEventHandler();

	public delegate void __TodayScreen_ViewChangeEventHandler();

	/// <summary>
	/// The control's events as add_ and remove_ methods, one pair per event.
	/// </summary>
	public interface __TodayScreen_Event
	{
		void add_Action( __TodayScreen_ActionEventHandler handler );
		void remove_Action( __TodayScreen_ActionEventHandler handler );
		void add_ViewChange( __TodayScreen_ViewChangeEventHandler handler );
		void remove_ViewChange( __TodayScreen_ViewChangeEventHandler handler );
	}
}
